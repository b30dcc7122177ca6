using System.Drawing;
using System.Windows.Forms;

namespace ElveRo.PG5.Printing {
    /// <summary>
    /// Interface for element that Manage printing action
    /// </summary>
    public interface IPrintable {
        /// <summary>
        /// Launch printing a PrintElement
        /// </summary>
        /// <param name="element"></param>
        void Print(PrintElement element);
    }

    /// <summary>
    /// Defines a primitive that can be printed
    /// </summary>
    public interface IPrintPrimitive {
        /// <summary>
        /// Returns the height needed within the bounds and reports through the out value how much
        /// of it fits.
        /// </summary>
        float CalculateHeight(PrintDocument document, Graphics graphics, RectangleF elementBounds, out DrawWithinBounds elementDrawWithinBounds);
        /// <summary>
        /// Called before drawing starts.
        /// </summary>
        void OnBeginDraw();
        /// <summary>
        /// Draws the primitive at vertical position y inside the bounds.
        /// </summary>
        void Draw(PrintDocument document, float y, Graphics graphics, RectangleF elementBounds);
    }

    /// <summary>
    /// Interface to launch windows printing dialogs
    /// </summary>
    public interface IPrintManager {
        /// <summary>
        /// Shows the print setup dialog and returns the user's choice.
        /// </summary>
        DialogResult ShowPrintSetup();
    }
}
