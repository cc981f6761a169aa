using System.Drawing;
using System.Xml.Serialization;

namespace IXNODEX.BalanceConnection.Output
{
    public enum PrintElementType
    {
        Text,
        Shape,
        Image,
        Barcode
    }

    public enum PrintOrientation
    {
        PORTRAIT,
        LANDSCAPE
    }

    public enum PrintShapeTypes
    {
        HorizontalLine,
        VerticalLine,
        Rectangle,
        Circle,
    }




    public class PrintShapeConfiguration
    {
        public PrintShapeTypes ShapeType { get; set; }

        public int Height { get; set; }
        public int Width { get; set; }

        public int LineWidth { get; set; }

        [XmlIgnore]
        public Color ShapeColor { get; set; }

        /// <summary>
        /// Color cannot be written to XML directly, so it is stored as an ARGB integer under the
        /// ShapeColor element name.
        /// </summary>
        [XmlElement(nameof(ShapeColor))]
        public int FontColorAsArgb
        {
            get => ShapeColor.ToArgb();
            set => ShapeColor = Color.FromArgb(value);
        }

        // Default-Konstruktor
        public PrintShapeConfiguration()
        {
            // Standardwerte 
            ShapeType = PrintShapeTypes.HorizontalLine;
            // Default shape: a 10 by 10 black horizontal line with a line width of 2.
            Height = 10; // Default 10 px
            Width = 10; // Default 10 px
            LineWidth = 2; // Default 2px
            ShapeColor = Color.Black; // Default black color
        }
        
        // Custom Konstruktor 
        public PrintShapeConfiguration(PrintShapeTypes type, int height, int weight, int lineWidth, Color shapeColor)
        {
            ShapeType = type;
            Height = height;
            Width = weight;
            LineWidth = lineWidth;
            ShapeColor = shapeColor;
        }

    }
}
