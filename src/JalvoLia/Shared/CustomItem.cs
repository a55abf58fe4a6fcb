/*
 * Holds one entry of a selectable list: one identifier (integer, GUID or string), a display
 * description, an optional class name and tag, and a selected flag. Each constructor fills one
 * identifier kind and strips CRLF pairs from the description. ToString returns the description, so
 * list controls display it.
 */
using System;

namespace JalvoLia.Shared
{
    /// <summary>
    /// Generic base item class for a custom list. You may inherit from this to add more properties.
    /// e.g. Item Price 
    /// </summary>
    public class CustomItem
    {
        public int IntegerID;
        public string Description = "";
        public string StringID = "";
        /// <summary>
        /// Stays Guid.Empty unless a GUID constructor is used; the other identifier fields likewise
        /// keep their defaults when not set.
        /// </summary>
        public Guid UniqueID = Guid.Empty;
        public object Tag;
        public string ClassName = "";
        public bool Selected;

        //constructors
        public CustomItem(int integerID, string description, bool selected)
        {
            IntegerID = integerID;
            Description =  CleanText(description); 
            Selected = selected;
        }
        public CustomItem(Guid uniqueID, string description, bool selected)
        {
            UniqueID = uniqueID;
            Description = CleanText(description);
            Selected = selected;
        }
        public CustomItem(string stringID, string description, bool selected)
        {
            StringID = stringID;
            Description = CleanText(description);
            Selected = selected;
        }
        public CustomItem(string stringID, string description, bool selected, string className)
        {
            StringID = stringID;
            Description = CleanText(description);
            ClassName = className;
            Selected = selected;
        }
        public CustomItem(Guid uniqueID, string description, bool selected, string className)
        {
            UniqueID = uniqueID;
            Description = CleanText(description);
            ClassName = className;
            Selected = selected;
        }

        private string CleanText(string textToClean)
        {
            // Only the two-character CRLF pair is removed, so "a\r\nb" becomes "ab" while a lone
            // \r or \n stays. A null description throws here.
            return textToClean.Replace("\r\n", "");
        }
        public override string ToString()
        {
           
            return this.Description;
        }
    }
}
