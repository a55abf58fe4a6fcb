// Stand-in for SFXLib.dll, the player maker's packaging library. It is not the maker's library:
// SFXWrapper is given its path and does not load it (SevenZip writes the archive), so it is a
// library with nothing in it. src/ZenraNor.csproj builds it into SFX/ beside the program; it is
// not part of the program.
