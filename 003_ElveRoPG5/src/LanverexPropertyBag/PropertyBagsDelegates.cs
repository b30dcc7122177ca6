using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using PropertyBagDefine = ElveRo.PG5.LanverexPropertyBag.PropertyBag;

namespace ElveRo.PG5.LanverexPropertyBag {
    /// <summary>
    /// Represents a method that can access a property specification value
    /// </summary>
    public delegate void PropertySpecValueDelegate(object sender, PropertySpecEventArgs e);
}
