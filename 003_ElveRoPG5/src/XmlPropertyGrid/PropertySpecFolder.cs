/*
 * Lets a grid property hold a folder path picked in a folder browser.
 * PropertySpecFolder.RegisterProperty points the property at FolderEditor. The editor finds the
 * spec by display name and opens the browser with the current path, the property's description,
 * and the new-folder option from FolderBrowserParameters.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing.Design;
using System.Windows.Forms;

namespace ElveRo.PG5.XmlPropertyGrid
{
    public class PropertySpecFolder : PropertySpec
    {
        public FolderBrowserParameters browserParameters;
        
        public PropertySpecFolder() : base ()
        {
            this.browserParameters = new FolderBrowserParameters();
        }

        public override void RegisterProperty()
        {
            sDotNetType    = typeof(string).AssemblyQualifiedName;
            // The default object is the default text. Attributes follow the same rules as a file
            // property: hidden gets only BrowsableAttribute(false), visible read-only loses the
            // editor and gets ReadOnlyAttribute, and visible editable keeps earlier attributes.
            defaultValue   =  sDefaultValue;

            EditorTypeName = typeof(FolderEditor).AssemblyQualifiedName;

            if (!bVisible) attributes = new Attribute[] { new BrowsableAttribute(false) };
            else
            {
                if (bReadOnly)
                {
                    EditorTypeName = string.Empty;
                    attributes = new Attribute[] { new ReadOnlyAttribute(true) };
                }
            }
        }
    }

    /// <summary>
    /// This class contains all information to show a folder selection dialog
    /// </summary>
    public class FolderBrowserParameters
    {
        private bool bAddNew;          // allow or not to add new folder
                
        public FolderBrowserParameters()
        {
            this.bAddNew = true;
        }

        public bool AddNew
        {
            get { return bAddNew; }
            set { bAddNew = value; }
        }

        

        /// <summary>
        /// The constructor default is true, but an unrecognised string, null included, is traced
        /// and sets false.
        /// </summary>
        public void SetAddNew(string sAddNew)
        {
            if ((sAddNew == "True") || (sAddNew == "true") || (sAddNew == "1"))
            {
                bAddNew = true;
                return;
            }

            if ((sAddNew == "False") || (sAddNew == "false") || (sAddNew == "0"))
            {
                bAddNew = false;
                return;
            }

            Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceInfo, "Info: Add new folder parameter is not valid => set to false.");
            bAddNew = false;
        }
    }

    /// <summary>
    /// This class is used to open a folder selection dialog
    /// </summary>
    public class FolderEditor : UITypeEditor
    {
        public static IWin32Window parent = null; 

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return false;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // Non-string values come back unchanged; a null value would fail on GetType.
            if (value.GetType() != typeof(string)) return value;

            PropertyTable     props   = (PropertyTable)context.Instance;
            int               index   = props.Properties.IndexOf(context.PropertyDescriptor.DisplayName); // Other props will not work without
            PropertySpecFolder propSpecFolder = props.Properties[index] as PropertySpecFolder;

            if (propSpecFolder != null)
            {
                FolderBrowserDialog fDial = new FolderBrowserDialog();

                fDial.SelectedPath       = (string)value;
                // The browser's caption is the property's description, set through SetInfo or
                // Description.
                fDial.Description        = propSpecFolder.Description;
                fDial.ShowNewFolderButton = propSpecFolder.browserParameters.AddNew;

                // The dialog result is not checked; SelectedPath starts as the current value and
                // is returned either way.
                fDial.ShowDialog(parent);               

                return fDial.SelectedPath;
            }        
            return value;
        }
    }
}
