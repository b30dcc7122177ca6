/*
 * Lets a grid property be edited by a dialog method that lives in a separately loaded editor
 * assembly. PropertySpecCallback.RegisterProperty wires the property to CallbackEditor and
 * CallbackConverter, and in fixed-text mode swaps the real value for a display label.
 * CallbackEditor.EditValue loads the editor type by reflection, calls its public static dialog
 * method (the method name plus "Dialog") with nine arguments, and turns the returned string into
 * grid text. CallbackConverter.ConvertFrom calls the matching "Check" method to validate typed
 * text. Both classes read public static fields, so every instance shares them and they must
 * describe the property being edited before the grid calls in.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing.Design;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using System.Reflection;
using ElveRo.PG5.HelpManagement;

namespace ElveRo.PG5.XmlPropertyGrid
{
    public class PropertySpecCallback : PropertySpec
    {
        /// <summary>
        /// Settings read from the definition. RegisterProperty and CallbackEditor.EditValue both
        /// read them, and EditValue writes PropertyValue back after a dialog.
        /// </summary>
        public CallbackParameters callbackParameters;
        /// <summary>
        /// EditValue passes this instance field, not CallbackEditor.helpManager, as the dialog
        /// method's second argument.
        /// </summary>
        public HelpManager helpManager;

        public PropertySpecCallback()
            : base()
        {
            this.callbackParameters = new CallbackParameters();
        }
        public override void RegisterProperty()
        {          
             // The grid always sees this property as a string, whatever the dialog edits.
             sDotNetType = typeof(string).AssemblyQualifiedName;
                              
            #region Define the property value shown in the property grid 
            
            // In fixed-text mode the cell shows a label instead of the value. Example: default
            // "5", value "5", default label "Standard" and custom label "Custom". The value
            // becomes "Standard", DefaultPropertyValue keeps "5", and defaultValue and
            // DefaultValue become "Standard", so the cell equals its default. With value "7" the
            // cell shows "Custom" instead.
            if (callbackParameters.ShowFixedTextInGrid)
            {
                if (GetValue() == sDefaultValue) SetValue(callbackParameters.DefaultFixedTextToShowInGrid);
                else SetValue(callbackParameters.CustomFixedTextToShowInGrid);
                
                // Must run before DefaultValue is overwritten two lines below; otherwise the real
                // default text would be lost and EditValue could not compare a dialog result
                // against it.
                callbackParameters.DefaultPropertyValue = DefaultValue;
                defaultValue = callbackParameters.DefaultFixedTextToShowInGrid;

                DefaultValue = callbackParameters.DefaultFixedTextToShowInGrid;
            }                       
            else
            {
                // Without a default text, the current value becomes the default, so the grid
                // starts with nothing marked as changed. Read-only properties skip the warning.
                if (!String.IsNullOrEmpty(sDefaultValue)) defaultValue = sDefaultValue;
                else
                {
                    if (!bReadOnly) Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceWarning, String.Format("Warning: '{0}' default value not set => default value is set to the actual value.", Name));
                    defaultValue = GetValue();
                }
            }
            #endregion

            #region Define the editor 
            EditorTypeName = typeof(CallbackEditor).AssemblyQualifiedName;
            #endregion

            #region Define the type converter(always needed in the case of check method)
            ConverterTypeName = typeof(CallbackConverter).AssemblyQualifiedName;
            #endregion

            #region Define the attributes 
            
            // The array is rebuilt here, discarding any attributes assigned before registration.
            if (!bVisible) attributes = new Attribute[] { new BrowsableAttribute(false) };
            else attributes = new Attribute[] { new BrowsableAttribute(true) };

            // The generic read-only flag from SetReadOnly is dropped here; only
            // callbackParameters.ReadOnly decides whether this property is locked.
            bReadOnly = false;

            // CategoryOrProperty grows the one-element array to two, appends ReadOnlyAttribute,
            // clears the editor type name and marks the spec read-only. The General value leaves
            // the property editable and only reaches the dialog method as a boolean argument.
            if (callbackParameters.ReadOnly == CallBackReadOnlyType.CategoryOrProperty)
            {
                Array.Resize<Attribute>(ref attributes, attributes.Length + 1);
                attributes[attributes.Length - 1] = new ReadOnlyAttribute(true);
                EditorTypeName = String.Empty;
                bReadOnly = true;
            }
          
            #endregion
        }
    }

    /// <summary>
    /// Per-property callback settings. The stored method name is combined with fixed suffixes to
    /// name the dialog and check methods in the editor type.
    /// </summary>
    public class CallbackParameters
    {
        private string sMethodName;                 // dans le fichier xpg
        private string sAssemblyNameOfEditor;       // dans le fichier xpg
        private string sEditorType;                 // dans lme fichier xpg
        private bool bAllowModificationWithoutDialog; // dans le fichier xpg

        private bool bShowFixedTextInGrid;           // dans le fichier xpg
        private string sDefaultFixedText;            // dans le fichier xpg
        private string sCustomFixedText;             // dans le fichier xpg
        private object defaultPropertyValue;        // valeur défaut actuel de la propriété
        private string sPropertyValue;              // valeur actuelle de la propriété
        private CallBackReadOnlyType readOnly;        // dans le fichier xpg
        /// <summary>
        /// Suffixes appended to the method name: "Port" gives "PortDialog" and "PortCheck"; with no
        /// name set they are just "Dialog" and "Check".
        /// </summary>
        private readonly string sDIALOGEXTENSION = "Dialog";
        private readonly string sCHECKEXTENSION = "Check";
        
        /// <summary>
        /// The editor assembly and type names stay null, which GetEditorType treats like empty text
        /// and so falls back to the default editor.
        /// </summary>
        public CallbackParameters()
        {
            sMethodName = string.Empty;

            sDefaultFixedText = string.Empty;
            sCustomFixedText = string.Empty;            
            sPropertyValue = string.Empty;
            readOnly = CallBackReadOnlyType.No;
        }

        /// <summary>
        /// Write-only; the name is read back only through DialogMethodName and CheckMethodName.
        /// </summary>
        public string MethodName
        {
            set { sMethodName = value; }
        }

        public string AssemblyNameOfEditor
        {
            get { return sAssemblyNameOfEditor; }
            set { sAssemblyNameOfEditor = value; }
        }

        public string EditorType
        {
            get { return sEditorType; }
            set { sEditorType = value; }
        }

        public string DialogMethodName
        {
            get { return sMethodName + sDIALOGEXTENSION; }
        }

        public string CheckMethodName
        {
            get { return sMethodName + sCHECKEXTENSION; }
        }

        public bool AllowModificationWithoutDialog
        {
            get { return bAllowModificationWithoutDialog; }
            set { bAllowModificationWithoutDialog = value; }
        }

        public bool ShowFixedTextInGrid
        {
            get { return bShowFixedTextInGrid; }
            set { bShowFixedTextInGrid = value; }
        }

        public string CustomFixedTextToShowInGrid
        {
            get { return sCustomFixedText; }
            set { sCustomFixedText = value; }
        }

        public string DefaultFixedTextToShowInGrid
        {
            get { return sDefaultFixedText; }
            set { sDefaultFixedText = value; }
        }

        public object DefaultPropertyValue
        {
            get { return defaultPropertyValue; }
            set { defaultPropertyValue = value; }
        }

        public string PropertyValue
        {
            get { return sPropertyValue; }
            set { sPropertyValue = value; }
        }

        public CallBackReadOnlyType ReadOnly
        {
            get { return readOnly; }
            set { readOnly = value; }
        }

        /// <summary>
        /// Anything other than the six accepted spellings, null included, is traced and treated as
        /// false.
        /// </summary>
        public void SetAllowModificationWithoutDialog(string sAllowModif)
        {
            if ((sAllowModif == "True") || (sAllowModif == "true") || (sAllowModif == "1"))
            {
                bAllowModificationWithoutDialog = true;
                return;
            }

            if ((sAllowModif == "False") || (sAllowModif == "false") || (sAllowModif == "0"))
            {
                bAllowModificationWithoutDialog = false;
                return;
            }

            Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceInfo, String.Format("Info: '{0}' allow Modification Without Dialog parameter is not valid => set to false.", sMethodName));

            bAllowModificationWithoutDialog = false;
        }
    }        
    /// <summary>
    /// Needed to show a dialog
    /// </summary>
    public class CallbackEditor : UITypeEditor
    {
        /// <summary>
        /// Static, so one value is shared by every property using this editor. These must be set
        /// for the property about to be edited before EditValue runs.
        /// </summary>
        public static IWin32Window parentForm = null;
        public static HelpManager helpManager = null;
        public static XmlNode xPropertyNode = null;
        /// <summary>
        /// DefaultPropertyValue goes to the dialog in both modes. PropertyValue is used only in
        /// fixed-text mode, where the cell holds a label rather than the value.
        /// </summary>
        public static object DefaultPropertyValue = null;
        public static object PropertyValue = null;
        public static string sDeviceFilePath = String.Empty;
        public static CallBackReadOnlyType ReadOnly = CallBackReadOnlyType.No;

        /// <summary>
        /// Modal makes the grid offer a button that opens the dialog through EditValue.
        /// </summary>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return false;
        }

        /// <summary>
        /// Returns the new grid text. The incoming value comes back unchanged when the value is not
        /// a string, the matched spec is not a PropertySpecCallback, the editor type cannot be
        /// loaded, the dialog returns null, or the dialog method throws.
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (!(value is string)) return value;

            // The grid's object is the PropertyTable; the spec is found by matching the row's
            // display name in its Properties list.
            PropertyTable props = (PropertyTable)context.Instance;
            int index = props.Properties.IndexOf(context.PropertyDescriptor.DisplayName); // Other props will not work

            PropertySpecCallback propertysspeccallBack = props.Properties[index] as PropertySpecCallback;

            if (propertysspeccallBack != null)
            {
                Type type = GetEditorType(propertysspeccallBack.callbackParameters.AssemblyNameOfEditor, propertysspeccallBack.callbackParameters.EditorType, propertysspeccallBack.Name);
                if (type == null) return value;

                if (propertysspeccallBack.callbackParameters.ShowFixedTextInGrid)
                {
                    XmlPropertiesUpdateIndicator xPropertiesUpdateIndicator = new XmlPropertiesUpdateIndicator();
                    xPropertiesUpdateIndicator.PropertyUpdated = false;
                    // Nine arguments in a fixed order that the dialog method's signature must
                    // match: owner window, help manager, current value, default value, property
                    // name, XML node, device file path, whether ReadOnly is General, and the
                    // update indicator. Here the current value is the static PropertyValue, not
                    // the label shown in the cell.
                    Object[] arglist = { parentForm, propertysspeccallBack.helpManager, (string)PropertyValue, DefaultPropertyValue, propertysspeccallBack.Name, xPropertyNode, sDeviceFilePath, (propertysspeccallBack.callbackParameters.ReadOnly == CallBackReadOnlyType.General), xPropertiesUpdateIndicator };

                    try
                    {
                        string result = (string)type.InvokeMember(propertysspeccallBack.callbackParameters.DialogMethodName,
                                                                              BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Static,
                                                                              null,
                                                                              null,
                                                                              arglist);
                        // The dialog's string is never shown. The cell gets the default label when
                        // the string equals the stored default and the custom label otherwise. A
                        // trailing space is added when the value changed or the indicator was set,
                        // so the returned text differs from the label already in the cell.
                        // Example: default "5", stored "5", dialog returns "7": PropertyValue
                        // becomes "7" and the custom label plus a space is returned.
                        if (result != null)
                        {
                            if ((propertysspeccallBack.callbackParameters.PropertyValue != result) || xPropertiesUpdateIndicator.PropertyUpdated)
                            {
                                propertysspeccallBack.callbackParameters.PropertyValue = result;

                                if ((string)propertysspeccallBack.callbackParameters.DefaultPropertyValue == result) return propertysspeccallBack.callbackParameters.DefaultFixedTextToShowInGrid + " ";
                                else return propertysspeccallBack.callbackParameters.CustomFixedTextToShowInGrid + " ";
                            }
                            else
                            {
                                if ((string)propertysspeccallBack.callbackParameters.DefaultPropertyValue == result) return propertysspeccallBack.callbackParameters.DefaultFixedTextToShowInGrid;
                                else return propertysspeccallBack.callbackParameters.CustomFixedTextToShowInGrid;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // Failures inside the dialog method are traced and the method falls
                        // through to return the old value.
                        Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceError, String.Format("Error: '{0}' unable to show the type editor dialog ({1}).", propertysspeccallBack.Name, e.Message));
                    }
                }
                else
                {
                    XmlPropertiesUpdateIndicator xPropertiesUpdateIndicator = new XmlPropertiesUpdateIndicator();
                    xPropertiesUpdateIndicator.PropertyUpdated = false;
                    // Same arguments as in fixed-text mode, except the current value is the text
                    // already in the cell.
                    Object[] arglist = { parentForm, propertysspeccallBack.helpManager, value.ToString(), DefaultPropertyValue, propertysspeccallBack.Name, xPropertyNode, sDeviceFilePath, (propertysspeccallBack.callbackParameters.ReadOnly == CallBackReadOnlyType.General), xPropertiesUpdateIndicator };
                    
                    try
                    {
                        string result = (string)type.InvokeMember(propertysspeccallBack.callbackParameters.DialogMethodName,
                                                                  BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Static,
                                                                  null,
                                                                  null,
                                                                  arglist);
                        // A null result (for example a cancelled dialog) keeps the old value.
                        if (result == null) return value;
                        // The returned string becomes the stored value.
                        if (propertysspeccallBack.callbackParameters.PropertyValue != result)
                        {
                            propertysspeccallBack.callbackParameters.PropertyValue = result;
                        }
                        else
                        {
                            // The text is the same but the dialog reports an update, so the
                            // trailing space makes the returned string differ from the cell.
                            // Example: stored "A", returned "A" with the flag set gives "A ".
                            if (xPropertiesUpdateIndicator.PropertyUpdated)
                            {
                                propertysspeccallBack.callbackParameters.PropertyValue = result;
                                result += " ";
                            }
                        }

                        return result;
                    }
                    catch (Exception e)
                    {
                        Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceError, String.Format("Error: '{0}' unable to show the type editor dialog ({1}).", propertysspeccallBack.Name, e.Message));
                    }
                }
            }
            return value;
        }

        /// <summary>
        /// Finds the type that holds the dialog method. With either name empty, it takes the
        /// default editor assembly from the application directory and its fixed type name.
        /// Otherwise it loads the named assembly from the folder of the executing assembly and
        /// looks up the named type. It returns null with a trace if loading fails, and
        /// Assembly.GetType also yields null for a type name it cannot find, so callers must check.
        /// </summary>
        private Type GetEditorType(String sAssemblyNameofEditor, String sEditorType, String sPropertyName)
        {
            Type type = null;
            string sFilename;
            string sTypeName;

            if (String.IsNullOrEmpty(sAssemblyNameofEditor) || String.IsNullOrEmpty(sEditorType))
            {
                // CallbackEditor by default ==> in SPropEditors52.dll
                sFilename = LanverexLib.GetLanverexPG5ApplicationDirectory() + "\\SPropEditors52.dll";
                sTypeName = "ElveRo.PG5.PropertyEditor.PropertyEditor";
            }
            else
            {
                // edit the file name
                FileInfo fileInfo = new FileInfo(Assembly.GetExecutingAssembly().Location);
                try
                {
                    sFilename = fileInfo.DirectoryName + "\\" + sAssemblyNameofEditor;
                }
                catch (Exception e)
                {
                    Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceError, String.Format("Error: '{0}' unable to show the type editor dialog ({1}).", sPropertyName, e.Message));
                    return null;
                }
                sTypeName = sEditorType;
            }

            // to load an assembly from a path = Assembly.LoadFile(string)
            Assembly asm;
            try
            {
                // LoadFile needs a full path, which both branches build with a backslash
                // separator.
                asm = Assembly.LoadFile(sFilename);
            }
            catch (Exception e)
            {
                Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceError, String.Format("Error: '{0}' unable to show the type editor dialog ({1}).", sPropertyName, e.Message));
                return null;
            }

            try
            {
                type = asm.GetType(sTypeName);
            }
            catch (Exception e)
            {
                Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceError, String.Format("Error: '{0}' unable to show the type editor dialog ({1}).", sPropertyName, e.Message));
                return null;
            }
            return type;
        }

    }

    /// <summary>
    /// Validates text typed into a callback property's cell. All settings are static, so every
    /// instance shares them and they must be set for the current property before the grid converts
    /// its text.
    /// </summary>
    public class CallbackConverter : StringConverter
    {
        public static String sPropertyName = String.Empty;
        public static bool bAllowModificationWithoutDialog = false;
        public static string sMethodCheckName = String.Empty;
        public static bool bReadOnly = false;
        public static String sAssemblyNameOfEditor = String.Empty;
        public static string sEditorType = String.Empty;

        public CallbackConverter()
            : base()
        {
        }
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return false;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            // Exclusive unless free typing is allowed and the property is not read-only. Allow
            // true with read-only false gives false; allow false gives true whatever read-only is.
            if (!bAllowModificationWithoutDialog || bReadOnly) return true;
            return false;
        }

        /// <summary>
        /// With a check method name set, calls that public static method with the entered text and
        /// throws when it returns false. A missing editor type, a missing method, or an exception
        /// inside the check method is traced and the text is accepted. Every path that does not
        /// throw returns the plain string conversion of the input.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            if (!String.IsNullOrEmpty(sMethodCheckName))
            {
                Object[] arglist = { value.ToString() };

                Type type = GetEditorType(sAssemblyNameOfEditor, sEditorType, sPropertyName);
                if (type == null) return base.ConvertFrom(context, culture, value);

                if (type.GetMethod(sMethodCheckName) != null)
                {
                    // Starts true, so an exception in the check method lets the value through
                    // instead of rejecting it.
                    Boolean enteredValueOk = true;
                    try
                    {
                        enteredValueOk = (Boolean)type.InvokeMember(sMethodCheckName,
                                                                    BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Static,
                                                                    null,
                                                                    null,
                                                                    arglist);
                    }
                    catch (Exception e)
                    {
                        Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceError, String.Format("Error: check method error ({0}).", e.Message));
                    }
                    if (!enteredValueOk)
                    {
                        throw new Exception("Value not valid");
                    }
                }
                else
                {
                    Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceError, String.Format("Error: '{0}' check method not found.", sMethodCheckName));
                }
            }
            return base.ConvertFrom(context, culture, value);
        }

        /// <summary>
        /// Resolves the editor type the same way as CallbackEditor.GetEditorType, so the check
        /// method is looked up in the same type as the dialog method.
        /// </summary>
        private Type GetEditorType(String sAssemblyNameofEditor, String sEditorType, String sPropertyName)
        {
            Type type      = null;
            string sFilename;
            string sTypeName;

            if (String.IsNullOrEmpty(sAssemblyNameofEditor) || String.IsNullOrEmpty(sEditorType))
            {
                // CallbackEditor by default ==> in SPropEditors52.dll
                sFilename = LanverexLib.GetLanverexPG5ApplicationDirectory() + "\\SPropEditors52.dll";
                sTypeName = "ElveRo.PG5.PropertyEditor.PropertyEditor";
            }
            else
            {
                // edit the file name
                FileInfo fileInfo = new FileInfo(Assembly.GetExecutingAssembly().Location);
                try
                {
                    sFilename = fileInfo.DirectoryName + "\\" + sAssemblyNameofEditor;
                }
                catch (Exception e)
                {
                    Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceError, String.Format("Error: '{0}' unable to show the type editor dialog ({1}).", sPropertyName, e.Message));
                    return null;
                }
                sTypeName = sEditorType;
            }

            // to load an assembly from a path = Assembly.LoadFile(string)
            Assembly asm;
            try
            {
                asm = Assembly.LoadFile(sFilename);
            }
            catch(Exception e)
            {
                Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceError, String.Format("Error: '{0}' unable to show the type editor dialog ({1}).", sPropertyName, e.Message));
                return null;
            }
            try
            {
                type = asm.GetType(sTypeName);
            }
            catch (Exception e)
            {
                Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceError, String.Format("Error: '{0}' unable to show the type editor dialog ({1}).", sPropertyName, e.Message));
                return null;
            }
            return type;
        }
    }

    /// <summary>
    /// Mutable flag handed to the dialog method as its last argument. Setting it tells EditValue
    /// that the property changed even when the returned string equals the stored value.
    /// </summary>
    public class XmlPropertiesUpdateIndicator
    {
        private bool bPropertyUpdated;

        public XmlPropertiesUpdateIndicator()
        {
        }

        public bool PropertyUpdated
        {
            get { return bPropertyUpdated; }
            set { bPropertyUpdated = value; }
        }
    }
}
