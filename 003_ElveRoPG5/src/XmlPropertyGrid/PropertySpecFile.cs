/*
 * Lets a grid property hold a file path chosen in an open-file dialog.
 * PropertySpecFile.RegisterProperty points the property at FileNameEditor. The editor finds the
 * spec again by its display name, opens the dialog with the title, filter and existence check from
 * its FileDialogParameters, and returns the dialog's file name as the new value.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing.Design;
using System.Windows.Forms;

namespace ElveRo.PG5.XmlPropertyGrid
{
    /// <summary>
    /// This class is used if editor FileNameEditor is used. Namely, file selection dialog
    /// </summary>
    public class PropertySpecFile : PropertySpec
    {
        /// <summary>
        /// Dialog settings filled from the definition and read by FileNameEditor.EditValue each
        /// time the dialog opens.
        /// </summary>
        public FileDialogParameters dialogParameters;

        public PropertySpecFile()
            : base()
        {
            this.dialogParameters = new FileDialogParameters();
        }

        public override void RegisterProperty()
        {
            sDotNetType = typeof(string).AssemblyQualifiedName;
            // The default object is the default text, so the grid compares any other path against
            // it.
            defaultValue = sDefaultValue;

            EditorTypeName = typeof(FileNameEditor).AssemblyQualifiedName;

            // A hidden property gets only BrowsableAttribute(false) and keeps the editor. A
            // visible read-only one loses the editor and gets ReadOnlyAttribute. A visible
            // editable one keeps whatever attributes were already set.
            if (!bVisible) attributes = new Attribute[] { new BrowsableAttribute(false) };
            else
            {
                if(bReadOnly)
                {
                    EditorTypeName=string.Empty;
                    attributes = new Attribute[] { new ReadOnlyAttribute(true) };
                }
            }
        }
    }

    public class FileDialogParameters
    {
        private string sWindowTitle;       // Dialog Window title
        private string sFilter;            // defines the selectable files, can be many at the same time
        private bool bCheckFileExists;     // can only used with existing files
        
        /// <summary>
        /// Defaults used when the definition gives nothing: a generic title, every file type, and
        /// the existence check on.
        /// </summary>
        public FileDialogParameters()
        {
            sWindowTitle = "Open file";
            sFilter = "All files (*.*)|*.*";
            bCheckFileExists = true;
        }

        public string WindowTitle
        {
            get { return sWindowTitle; }
            set 
            {
                // Null or empty text is ignored with a trace, so the previous title stays.
                if (!String.IsNullOrEmpty(value)) sWindowTitle = value;
                else Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceInfo, "Info: title may not be an empty string.");
            }
        }

        public string Filter
        {
            get { return sFilter; }
            set 
            {
                if (!String.IsNullOrEmpty(value)) sFilter = value; 
                else Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceWarning, "Warning: filter may not be an empty string.");
            }
        }

        public bool CheckFileExists
        {
            get { return bCheckFileExists; }
            set { bCheckFileExists = value; }
        }

        /// <summary>
        /// Unlike the constructor's default of true, an unrecognised string, null included, is
        /// traced and sets false.
        /// </summary>
        public void SetCheckFileExists(string sFileExists)
        {
            if ((sFileExists == "True") || (sFileExists == "true") || (sFileExists == "1"))
            {
                bCheckFileExists = true;
                return;
            }

            if ((sFileExists == "False") || (sFileExists == "false") || (sFileExists == "0"))
            {
                bCheckFileExists = false;
                return;
            }

            Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceInfo, "Info: file exist check flag is not valid => set by default to false");
            bCheckFileExists = false;
        }
    }                    

    /// <summary>
    /// This class is used to open a file selection dialog
    /// </summary>
    public class FileNameEditor : UITypeEditor
    {
        /// <summary>
        /// Owner window for the dialog, shared by every property using this editor.
        /// </summary>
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
            // Only string values are edited; others are returned unchanged. The value must not be
            // null, since GetType is called on it.
            if (value.GetType() != typeof(string)) return value;

            PropertyTable props = (PropertyTable)context.Instance;
            int               index = props.Properties.IndexOf(context.PropertyDescriptor.DisplayName); // Other props will not work without
            PropertySpecFile  propSpecFile = props.Properties[index] as PropertySpecFile;

            if (propSpecFile != null)
            {
                OpenFileDialog oDial    = new OpenFileDialog();

                oDial.Title             = propSpecFile.dialogParameters.WindowTitle;
                oDial.FileName          = (string)value;
                oDial.Filter            = propSpecFile.dialogParameters.Filter;
                oDial.CheckFileExists   = propSpecFile.dialogParameters.CheckFileExists; 

                // The dialog's result is not checked; FileName, which starts as the current value
                // set above, is returned either way.
                oDial.ShowDialog(parent);

                return oDial.FileName;
            }
            return value;
        }
    }
}
