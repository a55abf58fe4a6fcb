using System.Resources;

namespace ZenraNor
{
    /// <summary>
    /// Shared resources: EffectIconResource holds the icons of the page sorter's buttons
    /// (Resources/EffectIcon.resx).
    /// </summary>
    public class ResourceVariable
    {
        public ResourceManager EffectIconResource { get; } = new ResourceManager("ZenraNor.EffectIcon", typeof(ResourceVariable).Assembly);
    }
}
