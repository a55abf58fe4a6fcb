using System;

namespace ZenraNor
{
    /// <summary>
    /// Screen-shade settings; Serializable so the whole object, background bitmap included, can be
    /// stored with binary serialization.
    /// </summary>
    [Serializable]
    public class CScreenShade
    {
        public enum HideScreenStyles
        {
            /// <summary>
            /// Hide screen: both left/right and up/down.
            /// </summary>
            LTRB = 0,
            /// <summary>
            /// Hide screen: left/right only.
            /// </summary>
            LR,
            /// <summary>
            /// Hide screen: up/down only.
            /// </summary>
            TB
        }

        public System.Drawing.Rectangle LTRBRectangle = System.Drawing.Rectangle.Empty;
        public System.Drawing.Rectangle LRectangle = System.Drawing.Rectangle.Empty;
        public System.Drawing.Rectangle RRectangle = System.Drawing.Rectangle.Empty;

        /// <summary>
        /// Not set in the constructor, so a new instance starts as LTRB (0).
        /// </summary>
        HideScreenStyles m_HideScreenStyle;
        /// <summary>
        /// Gets or sets the hide screen style.
        /// </summary>
        /// <value>The hide screen style.</value>
        public HideScreenStyles HideScreenStyle
        {
            get { return m_HideScreenStyle; }
            set { m_HideScreenStyle = value; }
        }

        byte m_Alpha = 255;
        /// <summary>
        /// Gets or sets the Alpha value of the screen-hiding background.
        /// </summary>
        /// <value>The Alpha value.</value>
        public byte Alpha
        {
            get
            {
                // Zero is treated as unset: the getter returns 255 instead, so a fully transparent
                // shade is never reported.
                if (m_Alpha == 0) { m_Alpha = 255; }

                return m_Alpha;
            }
            set { m_Alpha = value; }
        }

        System.Drawing.Color m_BackgroundColor = System.Drawing.Color.Empty;

        public System.Drawing.Color BackgroundColor
        {
            get
            {
                // Color.Empty means unset; the first read stores gray (112, 112, 112) in its
                // place.
                if (m_BackgroundColor == System.Drawing.Color.Empty)
                {
                    m_BackgroundColor = System.Drawing.Color.FromArgb(112, 112, 112);
                }
                return m_BackgroundColor;
            }

            set { m_BackgroundColor = value; }
        }

        System.Drawing.Bitmap m_BackgroundImage;
        public System.Drawing.Bitmap BackgroundImage
        {
            get { return m_BackgroundImage; }
            set { m_BackgroundImage = value; }
        }
    }
}
