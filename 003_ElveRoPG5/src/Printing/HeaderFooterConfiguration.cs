using System;
using System.Drawing;

namespace ElveRo.PG5.Printing
{
    /// <summary>
    /// Configuration of header and footer. The application can define additional text.
    /// Usage of internal tokens allows to add page number or printing data.
    /// </summary>
    [Serializable]
    public class HeaderFooterConfiguration
    {
        internal string TextLeft;
        internal string TextCenter;
        internal string TextRight;
        internal XmlFont TextFont;
        internal bool PrintSeparator;
        
        public HeaderFooterConfiguration()
        {
            TextLeft=string.Empty;
            TextCenter = string.Empty;
            TextRight = string.Empty;
            // Only family, size, style and unit of this font are kept through XmlFont, so the
            // header font can be serialized.
            TextFont = new XmlFont(new Font("Courier New", 10.0f));
            PrintSeparator = false;
        }
        //allows to define a default Header or footer
        public void SetDefaultHeader() 
        {
            // %f and %D are replaced when printing by the file name and the date.
            TextLeft = "%f";
            TextRight = "%D";
            PrintSeparator = true;
        }

        public void SetDefaultFooter()
        {
            // %P is replaced by the current page number at draw time.
            TextCenter = "%P";
            PrintSeparator = true;
        }
    }

    [Serializable()]
    public struct XmlFont
    {
        private readonly string _fontFamily;
        private readonly GraphicsUnit _graphicsUnit;
        private readonly float _size;
        private readonly FontStyle _style;

        /// <summary>
        /// Keeps only the values needed to rebuild the font, so a serialized configuration holds no
        /// Font object.
        /// </summary>
        public XmlFont(Font f)
        {
            _fontFamily = f.FontFamily.Name;
            _graphicsUnit = f.Unit;
            _size = f.Size;
            _style = f.Style;
        }
        public Font ToFont()
        {
            // A new Font is created on every call; the caller owns it.
            return new Font(_fontFamily, _size, _style, _graphicsUnit);
        }
    }
}
