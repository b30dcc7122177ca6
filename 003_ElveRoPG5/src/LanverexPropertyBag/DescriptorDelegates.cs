using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using PropertyBagDefine = ElveRo.PG5.LanverexPropertyBag.PropertyBag;

namespace ElveRo.PG5.LanverexPropertyBag {
    /// <summary>
    /// Used to alter a object wit a modal editor
    /// </summary>
    public delegate object ModalEditorDelegate(ITypeDescriptorContext context, IServiceProvider provider, object value);
    /// <summary>
    /// Returns a string of the value.
    /// </summary>
    public delegate string GetStringDelegate(ITypeDescriptorContext context, object value);
    /// <summary>
    /// Occurs when the descriptor is showing an error message
    /// </summary>
    public delegate DialogResult ShowErrorDelegate(object sender, string errorMessage,
        PropertyBagDefine.PropertySpecDescriptor descriptor);
}
