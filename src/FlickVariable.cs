namespace ZenraNor
{
    /// <summary>
    /// The "FlickEffect" setting: objects that may be flicked glide on after a move.
    /// </summary>
    public class FlickVariable
    {
        public bool FlickEffect { get; set; }
    }
}
