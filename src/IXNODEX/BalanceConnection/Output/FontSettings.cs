using System;
using System.Xml.Serialization;
using System.Drawing;
using System.Drawing.Imaging;


namespace IXNODEX.BalanceConnection.Output
{
    [Serializable]
    public class FontSettings
    {
        public string Name { get; set; }
        public float Size { get; set; }
        public FontStyle Style { get; set; }
        public bool Underline { get; set; }
        public bool Strikeout { get; set; }
        /// <summary>
        /// Color is left out of XML serialization, so it reverts to the constructor default, blue,
        /// after a reload.
        /// </summary>
        [XmlIgnore]
        public Color Color { get; set; }
        public string Script { get; set; }

        public FontSettings()
        {
            Name = "Arial";
            Size = 8;
            Color = Color.Blue;
        }
    }
}
