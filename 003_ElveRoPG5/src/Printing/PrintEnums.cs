/*
 * Enumerations for print preview zoom modes and how an element fits its bounds.
 */
namespace ElveRo.PG5.Printing {
    internal enum ZoomMode {
        ActualSize,
        FullPage,
        PageWidth,
        TwoPages,
        Custom
    }
}

namespace ElveRo.PG5.Printing {
    public enum DrawWithinBounds {
        NotFit = 0,
        PartialFit = 1,
        FullFit = 2
    }
}
