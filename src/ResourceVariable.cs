using System.Resources;

namespace ZenraNor
{
    /// <summary>
    /// Shared resources: EffectIconResource holds the icons of the effect and page-sorter
    /// buttons (Resources/EffectIcon.resx).
    /// </summary>
    public class ResourceVariable
    {
        public ResourceManager EffectIconResource { get; set; } = new ResourceManager("ZenraNor.EffectIcon", typeof(ResourceVariable).Assembly);
    }
}
