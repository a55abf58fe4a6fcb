namespace ZenraNor
{
    /// <summary>
    /// The screen recorder's state. The recorder is a program of its own (ScreenRecord.exe) and
    /// its settings live in RuntimeVariable, so nothing is kept here.
    /// </summary>
    public class RecorderVariable
    {
    }
}
