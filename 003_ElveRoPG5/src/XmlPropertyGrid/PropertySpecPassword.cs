/*
 * Registers a password as a string property whose default is empty. After registration its value
 * is either empty, when no password is set, or the XPG_Global.sPASSWORD_DEFINED marker, so the
 * spec's value does not carry the password text.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;

namespace ElveRo.PG5.XmlPropertyGrid
{
    /// <summary>
    /// Specification for a password property
    /// </summary>
    public class PropertySpecPassword : PropertySpec
    {
        public PropertySpecPassword()
            : base()
        {
        }

        public override void RegisterProperty()
        {
            sDotNetType = typeof(string).AssemblyQualifiedName;
            SetDefaultValue(string.Empty);

            // A value equal to sPASSWORD_DEFAULT counts the same as an empty one, meaning no
            // password.
            if ((GetValue() == XPG_Global.sPASSWORD_DEFAULT) || 
                String.IsNullOrEmpty(GetValue())) SetValue(string.Empty);
            else SetValue(XPG_Global.sPASSWORD_DEFINED);
                       
            ConverterTypeName = typeof(PasswordConverter).AssemblyQualifiedName;

            if (!bVisible) attributes = new Attribute[] { new BrowsableAttribute(false) };
            else
            {
                if (bReadOnly) attributes = new Attribute[] { new ReadOnlyAttribute(true) };
            }              
        }
    }
}
