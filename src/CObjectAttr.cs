using System;
using System.Drawing;

namespace ZenraNor
{
    /// <summary>
    /// A saved state of an object (IObject.states keeps them by name): where it was, how it was
    /// turned and how opaque it was. It is serialized with the object.
    /// </summary>
    [Serializable]
    public class CObjectAttr
    {
        public Rectangle Bound;
        public float Rotation;
        public float Alpha;

        public CObjectAttr()
        {
        }

        public CObjectAttr(IObject obj)
        {
            Bound = obj.Bound;
            Rotation = obj.Rotation;
            Alpha = obj.Alpha;
        }

        /// <summary>
        /// Puts the object back into this state.
        /// </summary>
        public void Apply(IObject obj)
        {
            obj.Bound = Bound;
            obj.Rotation = Rotation;
            obj.Alpha = Alpha;
        }
    }
}
