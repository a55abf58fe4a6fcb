namespace ZenraNor
{
    /// <summary>
    /// One undoable step: what to do and what undoes it, each told whether to repaint, with the
    /// objects and values they need in Tag.
    /// </summary>
    public class CCommand
    {
        public object Tag { get; set; }
        public MyAction1<bool> DoOperation { get; set; }
        public MyAction1<bool> UndoOperation { get; set; }

        public void Do(bool repaint)
        {
            if (DoOperation != null)
            {
                DoOperation(repaint);
            }
        }
    }
}
