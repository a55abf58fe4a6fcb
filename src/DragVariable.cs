namespace ZenraNor
{
    /// <summary>
    /// The fish-eye item objects are dragged over or dropped on, and since when (TickCount).
    /// </summary>
    public class DragVariable
    {
        public CFishEyeItem DragItem { get; set; }
        public int DragTickCount { get; set; }
    }
}
