using System;

namespace ZenraNor
{
    /// <summary>
    /// A saved state of an object, which the objects keep by name in their states; nothing saves
    /// or reads one, so it holds nothing.
    /// </summary>
    [Serializable]
    public class CObjectAttr
    {
    }
}
