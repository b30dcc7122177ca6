using System;

namespace ElveRo.PG5.XmlPropertyGrid {
    /// <summary>
    /// Delegate called when a property need to be validate.
    /// </summary>
    public delegate void PropertySpecEventHandler(object sender, PropertySpecEventArgs e);
}
