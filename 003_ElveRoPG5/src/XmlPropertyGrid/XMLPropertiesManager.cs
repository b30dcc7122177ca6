/*
 * Builds the property table shown in a PropertyGrid from an XML properties tree, and writes grid
 * edits back into that tree. SetXMLRootElement loads a tree together with its device tree and slot
 * path, sets up the validation script, clears the undo history and calls RefreshPropertiesTable.
 * That method works out a firmware version, walks every Category and Item element and passes each
 * item to a Set...Property builder chosen by its type attribute; the builder fills propBag. Edits
 * come back through the table's SetValue event into UpdateXmlValue, which snapshots the tree for
 * undo, writes the value, runs the notification script, raises the callbacks and rebuilds the
 * table. The static roots of PropTool and DevTool, and the static limits of the converters and
 * editors, are shared state that this class points at its own data before each use.
 */
using System;
using System.Text;
using System.Xml;
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing;

using ElveRo.PG5.XMLTools;
using ElveRo.PG5.LanguageManagement;

namespace ElveRo.PG5.XmlPropertyGrid
{
/// <summary>
    /// Class that handles the relationship between the xml structure and
    /// the PropertyGrid.
    /// </summary>
    public class XMLPropertiesManager : ILanguage
    {
        /// <summary>
        /// Signature of the PropertyValueUpdate callback. Every call site in this class passes the
        /// live xRoot after a change has been applied and the table rebuilt, so handlers see the
        /// current tree and not a copy.
        /// </summary>
        public delegate void PropertyValueUpdateDelegate(XmlElement xProperties);
        /// <summary>
        /// Signature of the RefreshGrid callback. RefreshPropertiesTable passes propBag after a
        /// rebuild, and SetXMLRootElement passes null when it is given no properties tree, so a
        /// handler has to accept null to mean that nothing is shown.
        /// </summary>
        public delegate void RefreshGridDelegate(object objectProperties);
        /// <summary>
        /// Signature of the ActionPropertyValueUpdated callback. Its argument carries a before
        /// snapshot, an after clone, the slot id, the slot category, the slot full path and the
        /// name of the changed property.
        /// </summary>
        public delegate void ActionPropertyValueUpdatedDelegate(ActionPropertyUpdagtedEventArgs e);

        #region Variables

        /// <summary>
        /// Root of xml tree.
        /// </summary>
        private XmlElement           xRoot;

        /// <summary>
        /// Root of xml device tree.
        /// </summary>
        private XmlElement           xDevice;

        /// <summary>
        /// X-Slot ID of actually edited device slot.
        /// </summary>
        private string               sCurrentSlot;

        /// <summary>
        /// X-Slot category of actually edited device slot.
        /// </summary>
        private string               sCurrentSlotCat;

        /// <summary>
        /// X-Slot full path of actually edited device slot.
        /// </summary>
        private string               sCurrentSlotFullPath;

        /// <summary>
        /// File-Path of PCD-file or Layout-file that is edited.
        /// </summary>
        private string               sDeviceFilePath;
        
        /// <summary>
        /// Collection of property values.
        /// </summary>
        public  PropertyTable        propBag;

        /// <summary>
        /// History facility to undo / redo operations.
        /// </summary>
        private History              history;

        /// <summary>
        /// Property generic validation script.
        /// </summary>
        private ElveRo.PG5.PropertyScript.PropertyScriptManager
                                     validationScript;

        /// <summary>
        /// Flag to set general read-only status of the parameters.
        /// </summary>
        private bool                 bGeneralReadOnly;

        /// <summary>
        /// Manager for multi language support.
        /// </summary>
        private LanguageManager     languageManager;

        /// <summary>
        /// Handle to the PropertyGrid.
        /// </summary>
        private PropertyGrid        propertyGrid;

        /// <summary>
        /// Object to manage the help system.
        /// </summary>
        private HelpManagement.HelpManager
                                    helpManager;

        /// <summary>
        /// Handle to the grid.
        /// Note: public is important here as the binary may be loaded by activator, and not a
        /// strong named object.
        /// </summary>
        public IWin32Window         gridHandle;

        /// <summary>
        /// Callback function to refresh the grid.
        /// </summary>
        public RefreshGridDelegate RefreshGrid;

        /// <summary>
        /// Callback to updated dependend from xml tree.
        /// </summary>
        public
        PropertyValueUpdateDelegate PropertyValueUpdate;

        /// <summary>
        /// Callback to report that action properties have been updated.
        /// </summary>
        public
        ActionPropertyValueUpdatedDelegate ActionPropertyValueUpdated;
        #endregion Variables

        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="propertyGrid">The grid that displays the properties.</param>
        public XMLPropertiesManager(PropertyGrid propertyGrid)
        {
            // Every tree and path starts empty. xRoot stays null until SetXMLRootElement runs, and
            // Undo, Redo, SetDefaultValue and UpdateXmlValue clone xRoot without checking it, so
            // SetXMLRootElement must first be called with a non-null tree.
            xRoot                    = null;
            xDevice                  = null;
            sCurrentSlot             = string.Empty;
            sCurrentSlotCat          = string.Empty;
            sCurrentSlotFullPath     = string.Empty;
            sDeviceFilePath          = string.Empty;
            propBag                  = null;
            // One History lives for the whole life of the manager. SetXMLRootElement clears it on
            // every load, so undo never crosses from one edited object to another.
            history                  = new History();
            validationScript         = null;
            bGeneralReadOnly         = false;
            // The grid reference is used only by propBag_GetValue. It reads SelectedGridItem there
            // to decide whether the static converters should be configured for the property being
            // asked for.
            this.propertyGrid        = propertyGrid;
            // SetLanguage creates the LanguageManager only when none exists yet. The same instance
            // is then handed to font specs, the font converter calls and FontPropEditor.
            SetLanguage();
        }
        
        #endregion Constructor

        #region Methods
        /// <summary>
        /// Property.
        /// Returns the property table that is shown in the grid.
        /// </summary>
        public object ObjectForGrid
        {
            // Exposed as object so that it can be given directly to PropertyGrid.SelectedObject.
            get
            {
                // The value is null until the first rebuild with a non-null tree. After that, the
                // same PropertyTable instance is returned each time, because
                // SetUpOrCleanPropertyBag empties the table and reuses it instead of replacing it.
                return propBag;
            }
        }

        /// <summary>
        /// Property.
        /// Returns true if no change save to performed and Undo should be possible.
        /// </summary>
        public bool CanUndo
        {
            // Asks the History instance directly. It changes only when Store, Undo, Redo or Clear
            // is called on that instance.
            get { return history.CanUndo; }
        }

        /// <summary>
        /// Property.
        /// Returns true if Undo was performed and Redo should be possible.
        /// </summary>
        public bool CanRedo
        {
            get { return history.CanRedo; }
        }
        
        /// <summary>
        /// Property.
        /// Returns or sets bGeneralReadOnly.
        /// bGeneralReadOnly is a general read only setting for all
        ///    parameters in the property grid.
        /// </summary>
        public bool GeneralReadOnly
        {
            // The flag is read only while property specs are built in SetCommonParameter and
            // SetCallbackProperty. Changing it does not rebuild the grid; the new value shows
            // after the next RefreshPropertiesTable. SetXMLRootElement also overwrites it with its
            // bReadOnly argument.
            get { return bGeneralReadOnly; }
            set { bGeneralReadOnly = value; }
        }

        /// <summary>
        /// Property.
        /// Sets a new helpManager.
        /// </summary>
        public HelpManagement.HelpManager HelpManager
        {
            set
            {
                // The setter stores the reference only. It reaches callback specs at their next
                // build, and reaches CallbackEditor whenever a callback property is selected in
                // the grid.
                helpManager = value;
            }
        }

        /// <summary>
        /// This is the value last given to SetXMLRootElement. GetPropertyFromSlotFullPath and
        /// ValidationRequest compare against it.
        /// </summary>
        public string CurrentSlotFullPath
        {
            get { return this.sCurrentSlotFullPath; }
        }

        /// <summary>
        /// This grossly recreates the way that XPGLib creates the grid from xml.
        /// </summary>
        /// <param name="slotFullPath">Full path of the slot.</param>
        /// <returns>Returns the xml that is used to create the grid view.</returns>
        public XmlNode GetPropertyFromSlotFullPath(string slotFullPath)
        {
            // The slot that is being edited returns the live xRoot rather than the XML stored in
            // the device tree. Callers therefore see unsaved grid edits for this slot.
            if (slotFullPath == sCurrentSlotFullPath)
            {
                return xRoot;
            }

            // Without a device tree no other slot can be looked up, so the result is null.
            if (xDevice == null)
            {
                return null;
            }

            // DevTool.xDeviceRoot is a static root that other code also uses. It is pointed at
            // this manager's device only for the lookup and then put back to its previous value.
            XmlElement oldDeviceRoot = DevTool.xDeviceRoot;
            DevTool.xDeviceRoot = xDevice;
            XmlNode     slot         = DevTool.GetSlotObject(slotFullPath);
            DevTool.xDeviceRoot = oldDeviceRoot;
            // An unknown slot path gives null instead of throwing.
            if (slot == null)
            {
                return null;
            }

            // The properties root of another slot is taken as the first child of the slot's first
            // child. The slot must have that nesting, otherwise FirstChild is null and the second
            // access throws.
            return slot.FirstChild.FirstChild;
        }

        /// <summary>
        /// Sets a new xml structure for the PropertyGrid.
        /// </summary>
        /// <param name="xXmlRootElement">Root of xml tree.</param>
        /// <param name="bReadOnly">If the parameters displayed are read only.</param>
        /// <param name="sObjectName">Identification name of the edited object, used for the validation script.</param>
        /// <param name="xDevice">Root of xml device tree.</param>
        /// <param name="sCurrentSlotFullPath">X-Slot fullpath of current edited device slot.</param>
        /// <param name="sDeviceFilePath">File-Path of PCD-file or Layout-file that is edited.</param>
        public void SetXMLRootElement(XmlElement  xXmlRootElement,
                                           bool   bReadOnly,
                                         string   sObjectName,
                                        XmlElement    xDevice,
                                         string   sCurrentSlotFullPath,
                                         string   sDeviceFilePath)
        {
            // All fields are assigned before SetupValidation and RunNotificationScript are called,
            // because the notification script reads xRoot, xDevice and the slot category, slot id
            // and full path from these fields.
            this.bGeneralReadOnly        = bReadOnly;
            this.xRoot                   = xXmlRootElement;
            this.xDevice                 = xDevice;
            this.sDeviceFilePath         = sDeviceFilePath;

            this.sCurrentSlotFullPath = sCurrentSlotFullPath;

            if (!string.IsNullOrEmpty(sCurrentSlotFullPath))
            {
                // The last two dot-separated segments give the category and the slot id. For
                // example, "a.b.c" splits into three parts, giving category "b" and slot "c". The
                // path needs at least one dot: a single segment makes Length - 2 equal -1 and the
                // index access throws.
                string[] s_slot_path_split = sCurrentSlotFullPath.Split('.');
                this.sCurrentSlotCat      = s_slot_path_split[s_slot_path_split.Length - 2];
                this.sCurrentSlot         = s_slot_path_split[s_slot_path_split.Length - 1];
            }
            else
            {
                // With no slot path, the notification and validation scripts and the update events
                // receive empty strings for category and slot.
                this.sCurrentSlotCat      = string.Empty;
                this.sCurrentSlot         = string.Empty;
            }

            // The history is cleared before any new notification can store anything, so undo only
            // ever returns trees of the object just loaded.
            history.Clear();

            if (xRoot != null)
            {
                // A new validation script is built from the new tree on every load. Errors while
                // it is set up are only traced, so loading continues.
                SetupValidation(xXmlRootElement, sObjectName);
                // An empty property name runs the notification for the tree as a whole.
                // PropertyValueUpdate is raised only if the script reports that it changed values;
                // the grid is rebuilt in either case.
                if (RunNotificationScript(string.Empty))
                {
                    if (PropertyValueUpdate != null)
                    {
                        PropertyValueUpdate(xRoot);
                    }
                }
                // This rebuild fills propBag from the tree, after any changes made by the
                // notification script, and hands it to RefreshGrid.
                RefreshPropertiesTable();
            }
            else
            {
                // A null tree clears the grid. RefreshGrid is invoked here without a null check,
                // so it must be assigned before a null root is passed.
                RefreshGrid(null);
            }
        }

        /// <summary>
        /// Undoes the last change (or changes).
        /// </summary>
        public void Undo()
        {
            // A clone of the current tree is handed to History, which returns the tree to go back
            // to, or null when there is nothing to undo. In the null case nothing changes and no
            // event is raised.
            XmlElement xNew = (XmlElement)history.Undo(xRoot.Clone());

            if (xNew != null)
            {
                xRoot = xNew;
                // The static device root is pointed at this device again because other code may
                // have moved it since the last refresh. RefreshPropertiesTable then sets it once
                // more before it reads firmware values.
                DevTool.xDeviceRoot = this.xDevice;
                // The table is rebuilt from the restored tree before PropertyValueUpdate runs, so
                // handlers and the grid agree. Undo does not run the notification script or raise
                // ActionPropertyValueUpdated.
                RefreshPropertiesTable();
                if (PropertyValueUpdate != null)
                {
                    PropertyValueUpdate(xRoot);
                }
            }
        }

        /// <summary>
        /// Redoes the last change (or changes).
        /// </summary>
        public void Redo()
        {
            // This mirrors Undo. History receives the current clone and returns the tree to move
            // forward to, or null when there is none.
            XmlElement xNew = (XmlElement)history.Redo(xRoot.Clone());

            if (xNew != null)
            {
                xRoot = xNew;
                // The redone tree is shown and reported in the same order as in Undo: table
                // rebuild first, then PropertyValueUpdate.
                RefreshPropertiesTable();
                if (PropertyValueUpdate != null)
                {
                    PropertyValueUpdate(xRoot);
                }
            }
        }

        /// <summary>
        /// Sets the default value for the given property.
        /// </summary>
        /// <param name="sPropertyDescription">Property description or property name.</param>
        public void SetDefaultValue(string sPropertyDescription)
        {
            // The snapshot is taken before anything is changed. It becomes the undo entry and the
            // "before" side of the event, but only if a default is actually applied.
            XmlElement xCurrent  = (XmlElement)xRoot.Clone();
                bool   bOperate  = false;
                string sProperty = string.Empty;

            try
            {
                // PropTool works on a static root, so it must point at this tree before any
                // lookup. Another manager may have moved it in the meantime.
                PropTool.xPropertiesRoot = xRoot;
                // The argument may be either a description or a name. An empty result means that
                // nothing is found, and then bOperate stays false.
                sProperty = PropTool.GetPropertyNameFromDescription(sPropertyDescription);
                if (!string.IsNullOrEmpty(sProperty))
                {
                    bOperate = PropTool.SetDefaultPropertyValue(sProperty, false);
                }
            }
            catch
            {
                // Any exception from the lookup or the write turns the call into a no-op. No
                // history entry, notification or event follows.
                bOperate = false;     // do nothing if property was not found nor set
            }

            if (bOperate)
            {
                // On success the order is: store the undo snapshot, run the notification for the
                // property, raise ActionPropertyValueUpdated with before and after trees, rebuild
                // the grid, then raise PropertyValueUpdate. The rebuild comes after the script so
                // that changes made by the script appear in the grid.
                history.Store(xCurrent);
                RunNotificationScript(sProperty);
                if (ActionPropertyValueUpdated != null)
                {
                    ActionPropertyUpdagtedEventArgs e;

                    // The "after" tree is a deep clone taken after the notification script ran.
                    // Handlers get a copy that includes the script's changes and can keep it
                    // without seeing later edits.
                    e = new ActionPropertyUpdagtedEventArgs(xCurrent,
                                                            (XmlElement)xRoot.Clone(),
                                                            sCurrentSlot,
                                                            sCurrentSlotCat,
                                                            sCurrentSlotFullPath,
                                                            sProperty);
                    this.ActionPropertyValueUpdated(e);
                }
                RefreshPropertiesTable();
                if (PropertyValueUpdate != null)
                {
                    PropertyValueUpdate(xRoot);
                }
            }
        }

        /// <summary>
        /// Sets the default value for all property of a category.
        /// </summary>
        /// <param name="sCategoryDescription">Category description or category name.</param>
        public void SetDefaultValueToCategory(string sCategoryDescription)
        {
            // This works like SetDefaultValue but for a whole category, so a single undo step
            // reverts every default applied here.
            XmlElement xCurrent  = (XmlElement)xRoot.Clone();
                bool   bOperate  = false;
                string sProperty = null;

            try
            {
                PropTool.xPropertiesRoot = xRoot;
                // The category is resolved from its description or name. An empty result skips the
                // reset.
                string sCategory = PropTool.GetCategoryNameFromDescription(sCategoryDescription);
                if (!string.IsNullOrEmpty(sCategory))
                {
                    // PropTool reports through the out parameter which property name to use in the
                    // event. The event names only that one property, even though several may have
                    // changed.
                    bOperate = PropTool.SetDefaultPropertyValueToCategory(sCategory, true, out sProperty);
                }
            }
            catch
            {
                bOperate = false;     // do nothing if property was not found nor set
            }

            if (bOperate)
            {
                history.Store(xCurrent);
                // Null is passed because no single property is named. What the script does with
                // that is up to the script manager.
                RunNotificationScript(null);
                if (ActionPropertyValueUpdated != null)
                {
                    ActionPropertyUpdagtedEventArgs e;

                    e = new ActionPropertyUpdagtedEventArgs(xCurrent,
                                                            (XmlElement)xRoot.Clone(),
                                                            sCurrentSlot,
                                                            sCurrentSlotCat,
                                                            sCurrentSlotFullPath,
                                                            sProperty);
                    this.ActionPropertyValueUpdated(e);
                }
                RefreshPropertiesTable();
                if (PropertyValueUpdate != null)
                {
                    PropertyValueUpdate(xRoot);
                }
            }
        }

        /// <summary>
        /// Returns a property's name from its description.
        /// </summary>
        /// <param name="sPropertyDesc">Property description.</param>
        /// <returns>Property ID.</returns>
        public string GetPropertyNameFromDescription(string sPropertyDesc)
        {
            // The static root is pointed at this tree before the lookup. Any exception, such as an
            // unknown description, gives an empty string instead of propagating.
            PropTool.xPropertiesRoot = xRoot;

            try
            {
                return PropTool.GetPropertyNameFromDescription(sPropertyDesc);
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns a property's description from its name.
        /// </summary>
        /// <param name="sPropertyName">Property name.</param>
        /// <returns>Property Description.</returns>
        public string GetPropertyDescriptionFromName(string sPropertyName)
        {
            // Same pattern as GetPropertyNameFromDescription: the static root is set first and
            // failures give an empty string, so callers cannot tell a missing property from an
            // empty description.
            PropTool.xPropertiesRoot = xRoot;

            try
            {
                return PropTool.GetPropertyDescription(sPropertyName);
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns true if the asked property is readonly.
        /// If the property doesn't exist true is returned.
        /// </summary>
        /// <param name="sPropertyDesc">Property description.</param>
        /// <returns>Returns true is the asked property is readonly.</returns>
        public bool PropertyIsReadOnly(string sPropertyDesc)
        {
            // Any failure, including an unknown description or a null tree, is traced and falls
            // through to true. Callers therefore treat properties they cannot check as not
            // editable.
            try
            {
                PropTool.xPropertiesRoot = xRoot;
                return PropTool.GetReadOnlyPropertyFromDescription(sPropertyDesc);
            }
            catch
            {
                Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceError,
                                  string.Format("Error: in checking '{0}' property readonly status.",
                                  sPropertyDesc));
            }
            return true;
        }

        /// <summary>
        /// Returns true if the asked category is readonly.
        /// If the category doesn't exist true is returned.
        /// </summary>
        /// <param name="sCategoryDesc">Category description.</param>
        /// <returns>Returns true is the asked category is readonly.</returns>
        public bool CategoryIsReadOnly(string sCategoryDesc)
        {
            // Categories follow the same rule as properties: a failed lookup is traced and
            // reported as read-only.
            try
            {
                PropTool.xPropertiesRoot = xRoot;
                return PropTool.GetReadOnlyCategoryFromDescription(sCategoryDesc);
            }
            catch
            {
                Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceError,
                                  string.Format("Error: in checking '{0}' category readonly status.",
                                  sCategoryDesc));
            }
            return true;
        }

        /// <summary>
        /// Asks for a test of the given item (property).
        /// The script is called with the property id and the property value.
        /// </summary>
        /// <param name="sItem">ID of property to be validated.</param>
        /// <param name="sItemLocation">If Composite Config Dialog is in Codeblock or Config Mode.</param>
        /// <returns>Validation messages.</returns>
        public ElveRo.PG5.Messages.MessageList ValidationRequest(string sItem, string sItemLocation)
        {
            // Validation needs both a script and a tree. Otherwise null is returned, so callers
            // must expect null as well as a message list.
            if ((validationScript != null) && (xRoot != null))
            {
                // The item's location has to be a suffix of the current slot path. For example,
                // with current path "x.y.z", location "y.z" or "z" is validated and "y" gives
                // null. An empty location is a suffix of every path and always passes.
                if (this.sCurrentSlotFullPath.EndsWith(sItemLocation))    // if is in the same slot
                {
                    return validationScript.RunValidation(xRoot, sItem, sItemLocation, this.sCurrentSlotFullPath);
                }
            }
            return null;
        }
        #endregion Methods

        #region Application Specific

        /// <summary>
        /// Sets the common properties between all types.
        /// Returns false if the property will not be inserted.
        /// </summary>
        /// <param name="xProperty">Xml node.</param>
        /// <param name="category">Category.</param>
        /// <param name="sType">Type of the property.</param>
        /// <param name="propSpec">Property object.</param>
        /// <returns>If the property should be inserted.</returns>
        private bool SetCommonParameter(XmlNode         xProperty,
                                        XMLPropertyCategory category,
                                        string                sType,
                                        PropertySpec           propSpec)
        {
            // Get properties:
            XmlAttribute xPropertyName = xProperty.Attributes["name"];

            // An item without a non-empty name attribute cannot be identified, so it is skipped.
            // The caller then adds nothing to propBag for it.
            if ((xPropertyName == null) || (String.IsNullOrEmpty(xPropertyName.InnerText)))
            {
                Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceError,
                                  string.Format("Error: Property name not set in '{0}' category; the property will not be defined", category.CategoryName));
                return false;
            }

            // A missing Value element also skips the item, because the grid would have nothing to
            // show or write back.
            XmlNode xValue = xProperty.SelectSingleNode("Value");
            if (xValue == null)
            {
                Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceError,
                                  string.Format("Error: '{0}' property value is not set; the property will not be displayed.", xPropertyName.InnerText));
                return false;
            }

            // Category, id and type are set first. The id is the XML name that UpdateXmlValue
            // later uses to find the Value node again.
            propSpec.SetCategory(category.CategoryName);
            propSpec.SetID      (xPropertyName.InnerText);
            propSpec.SetType    (sType);

            // The general flag or the category's read-only flag overrides the item. Only when
            // neither is set does the item's ro attribute decide, and its text is passed as it
            // stands; when the attribute is absent the property is editable.
            if (bGeneralReadOnly || category.ReadOnly)
            {
                propSpec.SetReadOnly(bool.TrueString);
            }
            else
            {
                XmlAttribute xPropertyRO = xProperty.Attributes["ro"];
                if (xPropertyRO != null)
                {
                    propSpec.SetReadOnly(xPropertyRO.InnerText);
                }
                else
                {
                    propSpec.SetReadOnly(bool.FalseString);
                }
            }

            // Desc becomes the name shown in the grid and the key used in propBag. Without Desc,
            // the XML name is shown instead and a warning is traced.
            XmlNode xDesc = xProperty.SelectSingleNode("Desc");
            if (xDesc != null)
            {
                propSpec.SetName(xDesc.InnerText);
            }
            else
            {
                Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceWarning,
                                  string.Format("Warning: '{0}' property description not defined.", propSpec.GetID()));
                propSpec.SetName(xPropertyName.InnerText);
            }

            XmlNode xInfo = xProperty.SelectSingleNode("Info");
            if (xInfo != null)
            {
                StringBuilder infoRoot = new StringBuilder();
                // Text and CDATA children are joined in document order, and each br element,
                // matched in any letter case, adds a newline. Any other child element is skipped
                // with its content. For example, Info "Line one<br/>Line two" gives two lines.
                foreach (XmlNode xInfoOrCData in xInfo.ChildNodes)
                {
                    if (xInfoOrCData.NodeType == XmlNodeType.Text ||
                        xInfoOrCData.NodeType == XmlNodeType.CDATA)
                    {
                        infoRoot.Append(xInfoOrCData.InnerText);
                    }
                    else if (xInfoOrCData.NodeType == XmlNodeType.Element && xInfoOrCData.LocalName.ToLower() == "br")
                    {
                        infoRoot.AppendLine();
                    }
                }
                propSpec.SetInfo(infoRoot.ToString());
            }
            else
            {
                Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceInfo,
                                  string.Format("Info: '{0}' property info not defined.", propSpec.Name));
                propSpec.SetInfo(string.Empty);
            }

            // A missing Default element gives an empty default, which is what SetDefaultValue
            // would later restore.
            XmlNode xDefault = xProperty.SelectSingleNode("Default");
            if (xDefault != null)
            {
                propSpec.SetDefaultValue(xDefault.InnerText);
            }
            else
            {
                Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceWarning,
                                  string.Format("Warning: '{0}' property default value not defined.", propSpec.Name));
                propSpec.SetDefaultValue(string.Empty);
            }

            // The raw text of Value is stored. Each typed builder converts it only when it seeds
            // propBag, as the color and font builders do.
            propSpec.SetValue(xValue.InnerText);

            // A hidden category hides all its items whatever their own attribute says. In a
            // visible category an item's visible text is passed as it stands, and items without
            // the attribute are visible.
            if (category.Visible)
            {
                XmlAttribute xVisible = xProperty.Attributes["visible"];
                if (xVisible != null)
                {
                    propSpec.SetVisible(xVisible.InnerText);
                }
                else
                {
                    propSpec.SetVisible(bool.TrueString);
                }
            }
            else
            {
                propSpec.SetVisible(bool.FalseString);
            }
            return true;
        }

        /// <summary>
        /// Sets Integer property to the grid.
        /// </summary>
        /// <param name="xProperty">Xml node.</param>
        /// <param name="category">Category</param>
        private void SetIntProperty(XmlNode xProperty, XMLPropertyCategory category)
        {
            // Each builder follows the same steps: common parameters, type-specific limits,
            // RegisterProperty, adding the spec to propBag.Properties, then seeding propBag's
            // value under the display name. If SetCommonParameter returns false, none of the later
            // steps run and the item is absent from the grid.
            PropertySpecInt propSpec = new PropertySpecInt();

            try
            {
                if (SetCommonParameter(xProperty, category, "int", propSpec))
                {
                    // Defaults cover the full Int32 range, from -2147483648 to 2147483647, and are
                    // replaced separately by the min and max attributes of Range. For example,
                    // Range min="0" with no max gives 0 to 2147483647.
                    propSpec.range.Max = int.MaxValue.ToString();
                    propSpec.range.Min = int.MinValue.ToString();

                    XmlNode xRange = xProperty.SelectSingleNode("Range");
                    if (xRange != null)
                    {
                        XmlAttribute xPropertyRangeMin = xRange.Attributes["min"];
                        if (xPropertyRangeMin != null)
                        {
                            propSpec.range.Min = xPropertyRangeMin.InnerText;
                        }
                        else if (!propSpec.IsReadOnly)
                        {
                            Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceInfo,
                                              string.Format("Info: '{0}' min range value not defined.", propSpec.Name));
                        }

                        XmlAttribute xPropertyRangeMax = xRange.Attributes["max"];
                        if (xPropertyRangeMax != null)
                        {
                            propSpec.range.Max = xPropertyRangeMax.InnerText;
                        }
                        else if (!propSpec.IsReadOnly)
                        {
                            Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceInfo,
                                              string.Format("Info: '{0}' max range value not defined.", propSpec.Name));
                        }
                    }
                    else if (!propSpec.IsReadOnly)
                    {
                        Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceInfo,
                                          string.Format("Info: '{0}' range not defined.", propSpec.Name));
                    }
                    // RegisterProperty runs after all settings are made, and before the spec is
                    // added to the table and its value seeded.
                    propSpec.RegisterProperty();
                    propBag.Properties.Add(propSpec);
                    // The value is keyed by the display name, not the XML id. propBag_GetValue
                    // matches the selected grid item by that same Name.
                    propBag[propSpec.Name] = propSpec.GetValue();
                }
            }
            catch (Exception e)
            {
                Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceError, "Error: set integer property: " + e.Message);
                // Only the message is carried into the new exception. RefreshPropertiesTable wraps
                // it again, so a caller sees the builder prefix followed by the original message.
                throw new Exception("Set integer property: " + e.Message);
            }
        }

        /// <summary>
        /// Sets unsigned integer property to the grid.
        /// </summary>
        /// <param name="xProperty">Xml node.</param>
        /// <param name="category">Category</param>
        private void SetUintProperty(XmlNode xProperty, XMLPropertyCategory category)
        {
            PropertySpecUInt propSpec = new PropertySpecUInt();

            try
            {
                if (SetCommonParameter(xProperty, category, "uint", propSpec))
                {
                    // Defaults are 0 to 4294967295. The Range attribute strings replace either
                    // bound independently of the other.
                    propSpec.range.Min = ((uint)(0)).ToString();
                    propSpec.range.Max = uint.MaxValue.ToString();

                    XmlNode xRange = xProperty.SelectSingleNode("Range");
                    if (xRange != null)
                    {
                        XmlAttribute xPropertyRangeMin = xRange.Attributes["min"];
                        if (xPropertyRangeMin != null)
                        {
                            propSpec.range.Min = xPropertyRangeMin.InnerText;
                        }
                        else if (!propSpec.IsReadOnly)
                        {
                            Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceInfo,
                                              string.Format("Info: '{0}' min range value not defined.", propSpec.Name));
                        }

                        XmlAttribute xPropertyRangeMax = xRange.Attributes["max"];
                        if (xPropertyRangeMax != null)
                        {
                            propSpec.range.Max = xPropertyRangeMax.InnerText;
                        }
                        else if (!propSpec.IsReadOnly)
                        {
                            Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceInfo,
                                              string.Format("Info: '{0}' max range value not defined.", propSpec.Name));
                        }
                    }
                    else if (!propSpec.IsReadOnly)
                    {
                        Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceInfo,
                                          string.Format("Info: '{0}' range not defined.", propSpec.Name));
                    }
                    propSpec.RegisterProperty();
                    propBag.Properties.Add(propSpec);
                    // As with int, the value is seeded under the display name, which
                    // propBag_GetValue later compares to the selected grid label.
                    propBag[propSpec.Name] = propSpec.GetValue();
                }
            }
            catch (Exception e)
            {
                Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceError,
                                  "Error: Set unsigned integer property: " + e.Message);
                throw new Exception("Set unsigned integer property: " + e.Message);
            }
        }

        /// <summary>
        /// Sets floating point property to the grid.
        /// </summary>
        /// <param name="xProperty">Xml node.</param>
        /// <param name="category">Category</param>
        private void SetFloatProperty(XmlNode xProperty, XMLPropertyCategory category)
        {
            PropertySpecSingle propSpec = new PropertySpecSingle();

            try
            {
                if (SetCommonParameter(xProperty, category, "float", propSpec))
                {
                    // No defaults are assigned here, unlike the int and uint builders. Any bound
                    // that Range does not give keeps whatever value the new spec starts with.
                    XmlNode xRange = xProperty.SelectSingleNode("Range");
                    if (xRange != null)
                    {
                        XmlAttribute xPropertyRangeMin = xRange.Attributes["min"];
                        if (xPropertyRangeMin != null)
                        {
                            propSpec.range.Min = xPropertyRangeMin.InnerText;
                        }
                        else if (!propSpec.IsReadOnly)
                        {
                            Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceInfo,
                                              string.Format("Info: '{0}' min range value not defined.", propSpec.Name));
                        }

                        XmlAttribute xPropertyRangeMax = xRange.Attributes["max"];
                        if (xPropertyRangeMax != null)
                        {
                            propSpec.range.Max = xPropertyRangeMax.InnerText;
                        }
                        else if (!propSpec.IsReadOnly)
                        {
                            Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceInfo,
                                              string.Format("Info: '{0}' max range value not defined.", propSpec.Name));
                        }
                    }
                    else if (!propSpec.IsReadOnly)
                    {
                        Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceInfo,
                                          string.Format("Info: '{0}' range not defined.", propSpec.Name));
                    }
                    propSpec.RegisterProperty();
                    propBag.Properties.Add(propSpec);
                    // The float spec is added and seeded in the same way as the integer types.
                    propBag[propSpec.Name] = propSpec.GetValue();
                }
            }
            catch (Exception e)
            {
                Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceError,
                                  string.Format("Error: Set float property, {0}",
                                  e.Message));
                throw new Exception("Set float property: " + e.Message);
            }
        }

        /// <summary>
        /// Sets text property to the grid.
        /// </summary>
        /// <param name="xProperty">Xml node.</param>
        /// <param name="category">Category</param>
        private void SetTextProperty(XmlNode xProperty, XMLPropertyCategory category)
        {
            PropertySpecString propSpec = new PropertySpecString();

            try
            {
                if (SetCommonParameter(xProperty, category, "text", propSpec))
                {
                    // Length limits are optional strings. propBag_GetValue later reads them
                    // through GetMinLength and GetMaxLength into StringLimitedConverter.
                    XmlNode xLength = xProperty.SelectSingleNode("Length");
                    if (xLength != null)
                    {
                        XmlAttribute xPropertyLengthMin = xLength.Attributes["min"];
                        if (xPropertyLengthMin != null)
                        {
                            propSpec.stringLength.MinLength = xPropertyLengthMin.InnerText;
                        }
                        else if (!propSpec.IsReadOnly)
                        {
                            Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceInfo,
                                              string.Format("Info: '{0}' string min length not defined.", propSpec.Name));
                        }

                        XmlAttribute xPropertyLengthMax = xLength.Attributes["max"];
                        if (xPropertyLengthMax != null)
                        {
                            propSpec.stringLength.MaxLength = xPropertyLengthMax.InnerText;
                        }
                        else if (!propSpec.IsReadOnly)
                        {
                            Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceInfo,
                                              string.Format("Info: '{0}' string max length not defined.", propSpec.Name));
                        }
                    }
                    else if (!propSpec.IsReadOnly)
                    {
                        // A missing Length element is traced at warning level, although the
                        // message text says Info.
                        Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceWarning,
                                          string.Format("Info: '{0}' string min and max length not defined.", propSpec.Name));
                    }
                    propSpec.RegisterProperty();
                    propBag.Properties.Add(propSpec);
                    // Text properties are seeded with the raw Value text.
                    propBag[propSpec.Name] = propSpec.GetValue();
                }
            }
            catch (Exception e)
            {
                Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceError,
                                  string.Format("Error: Set text property, {0}",
                                  e.Message));
                throw new Exception("Set text property: " + e.Message);
            }
        }

        /// <summary>
        /// Sets string list property to the grid.
        /// </summary>
        /// <param name="xProperty">Xml node.</param>
        /// <param name="category">Category</param>
        private void SetStringListProperty(XmlNode xProperty, XMLPropertyCategory category)
        {
            PropertySpecStringList propSpec = new PropertySpecStringList();

            try
            {
                if (SetCommonParameter(xProperty, category, "stringlist", propSpec))
                {
                    // String list.
                    // Add items to list.

                    XmlNodeList xStringItemList = xProperty.SelectNodes("StringList/StringItem");

                    // The counter decides whether the list is shown at all, so it counts only the
                    // entries actually added.
                    uint uiNbStringItem = 0;

                    foreach (XmlNode xStringItem in xStringItemList)
                    {
                        XmlAttribute xValue   = xStringItem.Attributes["value"];
                        XmlAttribute xVisible = xStringItem.Attributes["visible"];
                        // An entry is visible when its visible attribute is absent or exactly
                        // "true". The comparison is case-sensitive, so "True" hides the entry.
                        bool bVisible         = xVisible == null || xVisible.InnerText == "true";

                        if (xValue != null)
                        {
                            // An entry needs a non-empty value attribute and non-empty display
                            // text. The pair is stored as value and text, so that UpdateXmlValue
                            // can map the text picked in the grid back to the value written to
                            // XML.
                            if (bVisible && !string.IsNullOrEmpty(xValue.InnerText) && !string.IsNullOrEmpty(xStringItem.InnerText))
                            {
                                propSpec.stringList.AddStringListItem(xValue.InnerText, xStringItem.InnerText);
                                ++uiNbStringItem;
                            }
                            else
                            {
                                Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceWarning,
                                                  string.Format("Warning: '{0}' string list entry not defined.", propSpec.Name));
                            }
                        }
                        else
                        {
                            Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceWarning,
                                              string.Format("Warning: '{0}' string list entry not defined.", propSpec.Name));
                        }
                    }

                    // If no item has been defined,
                    // don't display the property in the grid.
                    if (uiNbStringItem > 0)
                    {
                        propSpec.RegisterProperty();
                        propBag.Properties.Add(propSpec);
                        // The seed value here is the spec's own GetValue. How a stored value maps
                        // to a display entry is up to PropertySpecStringList.
                        propBag[propSpec.Name] = propSpec.GetValue();
                    }
                    else
                    {
                        Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceWarning,
                                          string.Format("Warning: '{0}' no item defined for string list property.", propSpec.Name));
                    }
                }
            }
            catch (Exception e)
            {
                Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceError,
                                  string.Format("Error: Set stringlist property: {0}",
                                   e.Message));
                throw new Exception("Set stringlist property: " + e.Message);
            }
        }

        /// <summary>
        /// Sets filename property to the grid.
        /// </summary>
        /// <param name="xProperty">Xml node.</param>
        /// <param name="category">Category</param>
        private void SetFileProperty(XmlNode xProperty, XMLPropertyCategory category)
        {
            PropertySpecFile propSpec = new PropertySpecFile();

            try
            {
                if (SetCommonParameter(xProperty, category, "filename", propSpec))
                {
                    // All three Settings attributes are optional. mask becomes the open-file
                    // dialog filter, title the window title, and fileexist the check-file-exists
                    // flag; the last is passed as text.
                    XmlNode xSettings = xProperty.SelectSingleNode("Settings");
                    if (xSettings != null)
                    {
                        XmlAttribute xFilter = xSettings.Attributes["mask"];
                        if (xFilter != null)
                        {
                            propSpec.dialogParameters.Filter = xFilter.Value;
                        }
                        else if (!propSpec.IsReadOnly)
                        {
                            Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceWarning,
                                              string.Format("Warning: '{0}' file filter is not defined.", propSpec.Name));
                        }

                        XmlAttribute xTitle = xSettings.Attributes["title"];
                        if (xTitle != null)
                        {
                            propSpec.dialogParameters.WindowTitle = xTitle.Value;
                        }
                        else if (!propSpec.IsReadOnly)
                        {
                            Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceInfo,
                                              string.Format("Info: '{0}' open file dialog title is not defined.", propSpec.Name));
                        }

                        XmlAttribute xFileExist = xSettings.Attributes["fileexist"];
                        if (xFileExist != null)
                        {
                            propSpec.dialogParameters.SetCheckFileExists(xFileExist.Value);
                        }
                        else if (!propSpec.IsReadOnly)
                        {
                            Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceInfo,
                                              string.Format("Info: '{0}' check file exist flag is not set.", propSpec.Name));
                        }
                    }
                    else if (!propSpec.IsReadOnly)
                    {
                        Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceWarning,
                                          string.Format("Warning: '{0}' open file settings not defined.", propSpec.Name));
                    }
                    // The file spec is registered even when Settings is missing, leaving the
                    // dialog parameters as the spec creates them.
                    propSpec.RegisterProperty();
                    propBag.Properties.Add(propSpec);
                    propBag[propSpec.Name] = propSpec.GetValue();
                }
            }
            catch (Exception e)
            {
                Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceError, string.Format("Error: Set file property: {0}", e.Message));
                throw new Exception("Set file property: " + e.Message);
            }
        }

        /// <summary>
        /// Sets folder property to the grid.
        /// </summary>
        /// <param name="xProperty">Xml node.</param>
        /// <param name="category">Category.</param>
        private void SetFolderProperty(XmlNode xProperty, XMLPropertyCategory category)
        {
            PropertySpecFolder propSpec = new PropertySpecFolder();

            try
            {
                if (SetCommonParameter(xProperty, category, "directory", propSpec))
                {
                    XmlNode xSettings = xProperty.SelectSingleNode("Settings");
                    if (xSettings != null)
                    {
                        // addnew is always set: from the attribute when present, otherwise
                        // "false". This holds whether the attribute or the whole Settings element
                        // is missing.
                        XmlAttribute xAddNew = xSettings.Attributes["addnew"];
                        if (xAddNew != null)
                        {
                            propSpec.browserParameters.SetAddNew(xAddNew.Value);
                        }
                        else
                        {
                            if (!propSpec.IsReadOnly)
                            {
                                Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceInfo,
                                                  string.Format("Info: '{0}' addNew setting not defined.", propSpec.Name));
                            }
                            propSpec.browserParameters.SetAddNew("false");
                        }
                    }
                    else
                    {
                        if (!propSpec.IsReadOnly)
                        {
                            Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceInfo,
                                              string.Format("Info: '{0}' settings not defined.", propSpec.Name));
                        }
                        propSpec.browserParameters.SetAddNew("false");
                    }
                    // The folder spec is registered and seeded in the same way as the other
                    // builders.
                    propSpec.RegisterProperty();
                    propBag.Properties.Add(propSpec);
                    propBag[propSpec.Name] = propSpec.GetValue();
                }
            }
            catch (Exception e)
            {
                Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceError, string.Format("Error: Set folder property: {0}", e.Message));
                throw new Exception("Set folder property: " + e.Message);
            }
        }
        
        /// <summary>
        /// Sets callback property to the grid.
        /// </summary>
        /// <param name="xProperty">Xml node.</param>
        /// <param name="category">Category.</param>
        private void SetCallbackProperty(XmlNode xProperty, XMLPropertyCategory category)
        {
            PropertySpecCallback propSpec = new PropertySpecCallback();

            try
            {
                if (SetCommonParameter(xProperty, category, "callback", propSpec))
                {
                    // read only as attribute is highest priority
                    bool bReadOnly = false;
                    // The ro attribute is read again here because the callback editor needs to
                    // know where read-only comes from. It counts as set when its text is "true" in
                    // any case or exactly "1"; for example, ro="1" gives CategoryOrProperty even
                    // when the general flag is also set.
                    XmlAttribute xPropertyRO = xProperty.Attributes["ro"];
                    if (xPropertyRO != null)
                    {
                        bReadOnly = string.Compare(xPropertyRO.InnerText,
                                                   bool.TrueString,
                                                   true) == 0 || xPropertyRO.InnerText == "1";
                    }

                    // Item or category read-only takes priority over the general flag. The general
                    // flag is used only when neither of the other two applies.
                    if (bReadOnly || category.ReadOnly)
                    {
                        propSpec.callbackParameters.ReadOnly = CallBackReadOnlyType.CategoryOrProperty;
                    }
                    else if (bGeneralReadOnly)
                    {
                        propSpec.callbackParameters.ReadOnly = CallBackReadOnlyType.General;
                    }
                    else
                    {
                        propSpec.callbackParameters.ReadOnly = CallBackReadOnlyType.No;
                    }

                    // Settings holds the callback's method name, the assembly of its editor and
                    // the editor type. Each missing attribute is only traced and the spec keeps
                    // its initial value.
                    XmlNode xSettings = xProperty.SelectSingleNode("Settings");
                    if (xSettings != null)
                    {
                        XmlAttribute xMethodName = xSettings.Attributes["method"];
                        if (xMethodName != null)
                        {
                            propSpec.callbackParameters.MethodName = xMethodName.Value;
                        }
                        else
                        {
                            Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceWarning,
                                              string.Format("Warning: {0}: Callback method name is not defined.", propSpec.Name));
                        }

                        XmlAttribute xAssemblyNameOfEditor = xSettings.Attributes["assemblyname"];
                        if (xAssemblyNameOfEditor != null)
                        {
                            propSpec.callbackParameters.AssemblyNameOfEditor = xAssemblyNameOfEditor.Value;
                        }
                        else
                        {
                            Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceInfo,
                                              string.Format("Info: {0}: Assembly name of property editor not defined.", propSpec.Name));
                        }

                        XmlAttribute xEditorType = xSettings.Attributes["editortype"];
                        if (xEditorType != null)
                        {
                            propSpec.callbackParameters.EditorType = xEditorType.Value;
                        }
                        else
                        {
                            Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceInfo,
                                              string.Format("Info: {0}: Editor type for property editor not defined.", propSpec.Name));
                        }

                        XmlAttribute xUseFixedText = xSettings.Attributes["fixedtext"];
                        // Fixed-text mode applies only when fixedtext is exactly "true". The grid
                        // then shows a text instead of the value, and direct editing is switched
                        // off.
                        if (xUseFixedText != null && xUseFixedText.Value == "true")
                        {
                            propSpec.callbackParameters.ShowFixedTextInGrid = true;

                            XmlNode xDefaultText = xSettings.SelectSingleNode("DefaultText");
                            if (xDefaultText != null)
                            {
                                propSpec.callbackParameters.DefaultFixedTextToShowInGrid = xDefaultText.InnerText;
                            }
                            else
                            {
                                Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceWarning,
                                                  string.Format("Warning: {0}: Callback default fixed text is not defined.", propSpec.Name));
                            }

                            // Without CustomText, the default fixed text is copied, and that may
                            // itself be unset if DefaultText was missing.
                            XmlNode xCustomText = xSettings.SelectSingleNode("CustomText");
                            if (xCustomText != null)
                            {
                                propSpec.callbackParameters.CustomFixedTextToShowInGrid = xCustomText.InnerText;
                            }
                            else
                            {
                                Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceWarning,
                                                  string.Format("Warning: {0}: Callback fixed text is not defined.", propSpec.Name));
                                propSpec.callbackParameters.CustomFixedTextToShowInGrid =
                                    propSpec.callbackParameters.DefaultFixedTextToShowInGrid;
                            }

                            // The current and default values are captured here. propBag_GetValue
                            // later hands them to CallbackEditor, and UpdateXmlValue writes
                            // PropertyValue back when direct edits are not taken.
                            propSpec.callbackParameters.PropertyValue = propSpec.GetValue();
                            propSpec.callbackParameters.DefaultPropertyValue = propSpec.DefaultValue;
                            propSpec.callbackParameters.SetAllowModificationWithoutDialog("false");
                        }
                        else
                        {
                            // Outside fixed-text mode, directedit decides whether the grid text
                            // can be edited without opening the dialog. When it is absent, the
                            // flag stays at the spec's initial value.
                            propSpec.callbackParameters.ShowFixedTextInGrid = false;
                            XmlAttribute xAllowModificationWithoutDialog = xSettings.Attributes["directedit"];
                            if (xAllowModificationWithoutDialog != null)
                            {
                                propSpec.callbackParameters.SetAllowModificationWithoutDialog(xAllowModificationWithoutDialog.Value);
                            }
                            else
                            {
                                Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceInfo,
                                                  string.Format("Info: '{0}' flag defining if the value can be edited without the dialog is not defined.", propSpec.Name));
                            }
                            propSpec.callbackParameters.PropertyValue = propSpec.GetValue();
                        }
                        // The help manager is attached only when Settings exists, using whatever
                        // HelpManager was last set.
                        propSpec.helpManager = helpManager;
                    }
                    else
                    {
                        Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceWarning,
                                          string.Format("Warning: '{0}' callback settings not defined.", propSpec.Name));
                    }
                    // A callback without Settings is still registered and shown, with its callback
                    // parameters left as initialized.
                    propSpec.RegisterProperty();
                    propBag.Properties.Add(propSpec);
                    propBag[propSpec.Name] = propSpec.GetValue();
                }
            }
            catch (Exception e)
            {
                Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceError, string.Format("Error: Set callback property: {0}", e.Message));
                throw new Exception("Set callback property: " + e.Message);
            }
        }

        /// <summary>
        /// Sets UintPair property to the grid.
        /// </summary>
        /// <param name="xProperty">Xml node.</param>
        /// <param name="category">Category.</param>
        private void SetUintPairProperty(XmlNode xProperty, XMLPropertyCategory category)
        {
            PropertySpecUIntPair propSpec = new PropertySpecUIntPair();

            try
            {
                // The separator is read before SetCommonParameter. The traces in this block
                // therefore print propSpec.Name before the Desc has been assigned to it.
                XmlNode xSettings = xProperty.SelectSingleNode("Settings");
                if (xSettings != null)
                {
                    XmlAttribute xPropertySeparator = xSettings.Attributes["separator"];
                    if (xPropertySeparator != null)
                    {
                        // Each character of the attribute becomes a separator character; for
                        // example, "-/" gives '-' and '/'. UIntPairLimitedConverter receives this
                        // array in propBag_GetValue.
                        propSpec.rangeAndSeparator.Separator = xPropertySeparator.Value.ToCharArray();
                    }
                    else
                    {
                        Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceInfo,
                                          string.Format("Info: '{0}' separator not defined.", propSpec.Name));
                    }
                }
                else
                {
                    Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceInfo,
                                      string.Format("Info: '{0}' settings not defined (separator).", propSpec.Name));
                }

                if (SetCommonParameter(xProperty, category, "uintpair", propSpec))
                {
                    // The pair's limits come from Range, with no defaults set here, in the same
                    // way as the float builder.
                    XmlNode xRange = xProperty.SelectSingleNode("Range");
                    if (xRange != null)
                    {
                        XmlAttribute xPropertyRangeMin = xRange.Attributes["min"];
                        if (xPropertyRangeMin != null)
                        {
                            propSpec.rangeAndSeparator.Min = xPropertyRangeMin.InnerText;
                        }
                        else if (!propSpec.IsReadOnly)
                        {
                            Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceInfo,
                                              string.Format("Info: '{0}' min range value not defined.", propSpec.Name));
                        }

                        XmlAttribute xPropertyRangeMax = xRange.Attributes["max"];
                        if (xPropertyRangeMax != null)
                        {
                            propSpec.rangeAndSeparator.Max = xPropertyRangeMax.InnerText;
                        }
                        else if (!propSpec.IsReadOnly)
                        {
                            Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceInfo,
                                              string.Format("Info: '{0}' max range value not defined.", propSpec.Name));
                        }
                    }
                    else if (!propSpec.IsReadOnly)
                    {
                        Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceInfo,
                                          string.Format("Info: '{0}' range not defined.", propSpec.Name));
                    }
                    propSpec.RegisterProperty();
                    propBag.Properties.Add(propSpec);
                    // The uint pair spec is added and seeded in the same way as the other numeric
                    // builders.
                    propBag[propSpec.Name] = propSpec.GetValue();
                }
            }
            catch (Exception e)
            {
                Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceError, string.Format("Error: Set callback property: {0}", e.Message));
                throw new Exception("Set callback property: " + e.Message);
            }
        }

        /// <summary>
        /// Sets symbol property to the grid.
        /// </summary>
        /// <param name="xProperty">Xml node.</param>
        /// <param name="category">Category.</param>
        private void SetSymbolProperty(XmlNode xProperty, XMLPropertyCategory category)
        {
            PropertySpecSymbol propSpec = new PropertySpecSymbol();

            try
            {
                // Symbol properties have no type-specific settings beyond the common parameters.
                if (SetCommonParameter(xProperty, category, "symbol", propSpec))
                {
                    propSpec.RegisterProperty();
                    propBag.Properties.Add(propSpec);
                    propBag[propSpec.Name] = propSpec.GetValue();
                }
            }
            catch (Exception e)
            {
                Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceError, string.Format("Error: Set symbol property: {0}", e.Message));
                throw new Exception("Set symbol property: " + e.Message);
            }
        }

        /// <summary>
        /// Sets IP address property to the grid.
        /// </summary>
        /// <param name="xProperty">Xml node.</param>
        /// <param name="category">Category.</param>
        private void SetIPAddressProperty(XmlNode xProperty, XMLPropertyCategory category)
        {
            PropertySpecIPAddress propSpec = new PropertySpecIPAddress();

            try
            {
                // The IP address spec takes only the common parameters. It passes "symbol" as its
                // type string.
                if (SetCommonParameter(xProperty, category, "symbol", propSpec))
                {
                    propSpec.RegisterProperty();
                    propBag.Properties.Add(propSpec);
                    propBag[propSpec.Name] = propSpec.GetValue();
                }
            }
            catch (Exception e)
            {
                Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceError, string.Format("Error: Set IP address property: {0}", e.Message));
                throw new Exception("Set IP address property: " + e.Message);
            }
        }

        /// <summary>
        /// Sets password property to the grid.
        /// </summary>
        /// <param name="xProperty">Xml node.</param>
        /// <param name="category">Category.</param>
        private void SetPasswordProperty(XmlNode xProperty, XMLPropertyCategory category)
        {
            PropertySpecPassword propSpec = new PropertySpecPassword();

            try
            {
                // Password properties take only the common parameters. How the stored value
                // appears in the grid is handled by PropertySpecPassword.
                if (SetCommonParameter(xProperty, category, "saiapassword", propSpec))
                {
                    propSpec.RegisterProperty();
                    propBag.Properties.Add(propSpec);
                    propBag[propSpec.Name] = propSpec.GetValue();
                }
            }
            catch (Exception e)
            {
                Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceError, string.Format("Error: Set password property: {0}", e.Message));
                throw new Exception("Set password property: " + e.Message);
            }
        }

        /// <summary>
        /// Sets color property to the grid.
        /// </summary>
        /// <param name="xProperty">Xml node.</param>
        /// <param name="category">Category.</param>
        private void SetColorProperty(XmlNode xProperty, XMLPropertyCategory category)
        {
            PropertySpecColor propSpec = new PropertySpecColor();

            try
            {
                if (SetCommonParameter(xProperty, category, "color", propSpec))
                {
                    propSpec.RegisterProperty();
                    propBag.Properties.Add(propSpec);
                    // The bag holds a Color, not the XML text. Text that ColorFromXmlText cannot
                    // convert falls back to black, and UpdateXmlValue writes the color's Name back
                    // when an edit arrives.
                    Color value = ColorPropConverter.ColorFromXmlText(propSpec.GetValue(), Color.Black);
                    propBag[propSpec.Name] = value;
                }
            }
            catch (Exception e)
            {
                Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceError, string.Format("Error: Set color property: {0}", e.Message));
                throw new Exception("Set color property: " + e.Message);
            }
        }

        /// <summary>
        /// Sets font property to the grid.
        /// </summary>
        /// <param name="xProperty">Xml node.</param>
        /// <param name="category">Category.</param>
        private void SetFontProperty(XmlNode xProperty, XMLPropertyCategory category)
        {
            PropertySpecFont propSpec = new PropertySpecFont();

            try
            {
                if (SetCommonParameter(xProperty, category, "font", propSpec))
                {
                    // The language manager is set before RegisterProperty so the spec has it from
                    // the start.
                    propSpec.languageManager = languageManager;
                    propSpec.RegisterProperty();
                    propBag.Properties.Add(propSpec);
                    // The stored font string is converted to its language-dependent form for
                    // display. UpdateXmlValue reverses this with
                    // FontStringFromLanguageDependentString.
                    propBag[propSpec.Name] = FontPropConverter.FontStringToLanguageDependentString(propSpec.GetValue(),
                                                                                                   languageManager);
                }
            }
            catch (Exception e)
            {
                Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceError, string.Format("Error: Set color property: {0}", e.Message));
                throw new Exception("Set font property: " + e.Message);
            }
        }

        /// <summary>
        /// Gets the category that the parameters belong to.
        /// </summary>
        /// <param name="xCategory">Node with category definition.</param>
        /// <returns>Property category object.</returns>
        private XMLPropertyCategory GetCategory(XmlElement xCategory)
        {
            // Members are assigned straight onto default(XMLPropertyCategory), which works only
            // for a value type. The category is returned as a copy and passed by value to the
            // builders.
            XMLPropertyCategory category = default(XMLPropertyCategory);
            category.CategoryName = string.Empty;

            XmlNode xCategoryDesc = xCategory.SelectSingleNode("Desc");
            if (xCategoryDesc != null)
            {
                // The category's Desc is the name the grid groups by. Without it, every such
                // category shares the empty name.
                category.CategoryName = xCategoryDesc.InnerText;
            }
            else
            {
                Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceInfo, "Info: Category Desc not defined");
            }

            XmlAttribute xCategoryRO = xCategory.Attributes["ro"];
            if (xCategoryRO != null)
            {
                // Both ro and visible are parsed by the category's own setters. Missing attributes
                // make the category editable and visible.
                category.SetReadOnly(xCategoryRO.InnerText);
            }
            else
            {
                category.ReadOnly = false;
            }

            XmlAttribute xCategoryVisible = xCategory.Attributes["visible"];
            if (xCategoryVisible != null)
            {
                category.SetVisible(xCategoryVisible.InnerText);
            }
            else
            {
                category.Visible = true;
            }

            return category;
        }

        /// <summary>
        /// Refreshes the PropertyGrid control based on the xml loaded.
        /// </summary>
        public void RefreshPropertiesTable()
        {
            // With no tree there is nothing to build. The grid is left as it is; SetXMLRootElement
            // clears it separately.
            if (this.xRoot == null)
            {
                return;
            }
            // DevTool and PropTool work on static roots, so they are pointed at this device and at
            // the properties shown before the firmware version is looked up.
            DevTool.xDeviceRoot = this.xDevice;
            // PropTool is pointed at this manager's properties. Both roots must be set before the
            // firmware lookups below, which go through these static tools.
            PropTool.xPropertiesRoot = this.xRoot;

            // get actual firmware version from device
            VersionEx firmwareVersion = new VersionEx();
            // Three sources are tried in turn: the firmwareversion property of this tree, the
            // firmware category of the device's own slot, and a fixed fallback version. Without a
            // device tree, the default-constructed version is used.
            if (this.xDevice != null)
            {
                if (PropTool.IsPropertyDefined("firmwareversion"))
                {
                    // 1. take the firmware version set in the properties
                    string sFirmwareVersion = PropTool.GetPropertyValueString("firmwareversion");
                    // Versions are parsed with '.' as the separator, and the same separator is
                    // used for every minfwacc and maxfwacc attribute below.
                    firmwareVersion = VersionEx.Parse(sFirmwareVersion, '.');

                    // 2. determinate
                    string sMaxFirmwareVersion     = string.Empty;
                    // Both StringItem queries begin with //, so they search the whole document
                    // that the firmwareversion node belongs to, not only that node's own list.
                    XmlNode xFirmwareVersionProperty  = PropTool.GetPropertyNode("firmwareversion");
                    // 2.1 take actual value
                    XmlNode xFirmwareVersion       = xFirmwareVersionProperty.SelectSingleNode($"//StringItem[@value='{sFirmwareVersion}']");
                    // 2.2. is possible to be that the actual version is not in possililty 
                    //      => set default version from Firmware
                    if(xFirmwareVersion == null)
                    {
                        // If the stored firmware version is not among the listed items, the
                        // firmware category goes back to its defaults, and the version and the
                        // lookup are taken again from that value.
                        PropTool.SetDefaultPropertyValueToCategory("firmware", false);
                        // After the category reset, the version and the lookup are read again from
                        // the restored value.
                        sFirmwareVersion        = PropTool.GetPropertyValueString("firmwareversion");
                        firmwareVersion         = VersionEx.Parse(sFirmwareVersion, '.');
                        xFirmwareVersion        = xFirmwareVersionProperty.SelectSingleNode($"//StringItem[@value='{sFirmwareVersion}']");
                    }
                    // 2.3. If next node is found be need to increment 
                    //      to next position 
                    xFirmwareVersion            = xFirmwareVersion.SelectSingleNode("following-sibling::StringItem");
                    if (xFirmwareVersion != null)
                    {
                        // 2.4 get version from text
                        sMaxFirmwareVersion     = xFirmwareVersion.Attributes["value"].Value;
                    }
                    // 3. set new max firmware Version
                    PropTool.SetPropertyValueString("maxfirmwareversion", sMaxFirmwareVersion);

                    // 4. Update values in the slot
                    XmlNode slotobj_dev = DevTool.GetSlotObject("this", "this");
                    // The same two values are written to the device's own slot ("this", "this") so
                    // that the device tree matches the properties tree.
                    DevTool.SetPropertyValueStringOfSlot(slotobj_dev, "firmwareversion",    sFirmwareVersion);
                    DevTool.SetPropertyValueStringOfSlot(slotobj_dev, "maxfirmwareversion", sMaxFirmwareVersion);
                }
                else if (DevTool.IsPropertyDefined("this", "this", "firmware", "firmwareversion"))
                {
                    // When the properties tree has no firmwareversion, the version stored in the
                    // device slot's firmware category is used.
                    firmwareVersion = VersionEx.Parse(DevTool.GetStringProperty("this", "this", "firmware", "firmwareversion"), '.');
                }
                else
                {
                    // Valid firmware version for supporting each device
                    firmwareVersion = new VersionEx(0, 0, 0, 01);
                }
            }
            // The overload does the actual rebuild with the version found here.
            this.RefreshPropertiesTable(firmwareVersion);
        }
        /// <summary>
        /// Rebuilds propBag from xRoot and filters by firmware. An item outside its supported
        /// firmware range is replaced by a read-only text entry that explains the requirement, and
        /// is not dropped.
        /// </summary>
        private void RefreshPropertiesTable(VersionEx firmwareVersion)
        {
            // The existing table is emptied and reused, so the grid's reference to it and the
            // event hooks stay valid.
            SetUpOrCleanPropertyBag();

            string      sPropertyType    = string.Empty;
            VersionEx   PropertyVersion  = new VersionEx();
            VersionEx   CategoryVersionMax = VersionEx.MaxVersion;
            VersionEx   PropertyVersionMax = new VersionEx();

            // Initializes Variables for minFirmwareVersion and maxFirmware Version.
            VersionEx minFirmwareVersion = CategoryVersionMax.Clone() as VersionEx;

            // The version values are inserted with string.Format, so their text is whatever
            // VersionEx formats to.
            const string message_min_firmware = "Need Firmware >= V{0}";
            const string message_max_firmware = "Need a Firmware < V{0}";

            try
            {
                // GetElementsByTagName finds Category elements at any depth, in document order.
                // Each one is read fresh, so the category limits below are reset for every
                // category.
                XmlNodeList xCategoryList = xRoot.GetElementsByTagName("Category");
                if (xCategoryList.Count > 0)
                {
                    foreach (XmlNode xCategoryNode in xCategoryList)
                    {
                        XMLPropertyCategory category = GetCategory((XmlElement)xCategoryNode);
                        XmlAttribute xCategoryAttributeMin = xCategoryNode.Attributes["minfwacc"];
                        XmlNode property;
                        if (xCategoryAttributeMin != null)
                        {
                            // An attribute's FirstChild is its text node, so this reads the
                            // attribute text. A category without minfwacc gets the
                            // default-constructed version as its lower bound.
                            PropertyVersion = VersionEx.Parse(xCategoryAttributeMin.FirstChild.Value, '.');
                        }
                        else
                        {
                            PropertyVersion = new VersionEx();
                        }

                        XmlAttribute xCategoryAttributeMax = xCategoryNode.Attributes["maxfwacc"];
                        if (xCategoryAttributeMax != null)
                        {
                            // A category without maxfwacc has no upper bound (MaxVersion).
                            CategoryVersionMax = VersionEx.Parse(xCategoryAttributeMax.FirstChild.Value, '.');
                        }
                        else
                        {
                            CategoryVersionMax = VersionEx.MaxVersion;
                        }

                        foreach (XmlNode xItemNode in ((XmlElement)xCategoryNode).GetElementsByTagName("Item"))
                        {
                            XmlNode xPropertyNode = xItemNode;
                            // An item's own minfwacc overrides the category minimum. Otherwise the
                            // category value is cloned, so later changes cannot affect it.
                            xCategoryAttributeMin = xPropertyNode.Attributes["minfwacc"];
                            if (xCategoryAttributeMin != null)
                            {
                                minFirmwareVersion = VersionEx.Parse(xCategoryAttributeMin.FirstChild.Value, '.');
                            }
                            else
                            {
                                minFirmwareVersion = PropertyVersion.Clone() as VersionEx;
                            }

                            xCategoryAttributeMax = xPropertyNode.Attributes["maxfwacc"];
                            if (xCategoryAttributeMax != null)
                            {
                                // An item's maxfwacc that parses equal to a default-constructed
                                // version is treated as no upper limit, unlike the same value on a
                                // category.
                                PropertyVersionMax = VersionEx.Parse(xCategoryAttributeMax.FirstChild.Value, '.');
                                if (PropertyVersionMax == new VersionEx())
                                {
                                    PropertyVersionMax = VersionEx.MaxVersion;
                                }
                            }
                            else
                            {
                                PropertyVersionMax = CategoryVersionMax.Clone() as VersionEx;
                            }
                            
                            // The range is half-open: supported when min <= firmware < max. For
                            // example, with min 2.0, max 3.0 and firmware 1.5 the item is blocked
                            // by its minimum; with firmware 3.0 it is blocked by its maximum.
                            if (firmwareVersion < minFirmwareVersion ||
                                PropertyVersionMax <= firmwareVersion)
                            {
                                // The item is deep-cloned so that the stored XML keeps its real
                                // type and value. Only the clone used to build the grid entry is
                                // rewritten.
                                xPropertyNode = xPropertyNode.CloneNode(true);
                                XmlAttribute propType = xPropertyNode.Attributes["type"];
                                if (propType == null)
                                {
                                    propType = xPropertyNode.OwnerDocument.CreateAttribute("type");
                                    xPropertyNode.Attributes.Append(propType);
                                }
                                // The blocked item becomes a read-only text entry. Length is
                                // removed so that string-length limits do not apply to the
                                // message.
                                propType.Value = "text";

                                XmlAttribute propReadonly = xPropertyNode.Attributes["ro"];
                                if (propReadonly == null)
                                {
                                    propReadonly = xPropertyNode.OwnerDocument.CreateAttribute("ro");
                                    xPropertyNode.Attributes.Append(propReadonly);
                                }
                                propReadonly.Value = bool.TrueString;

                                XmlNode xLength = xPropertyNode.SelectSingleNode("Length");
                                if (xLength != null)
                                {
                                    xPropertyNode.RemoveChild(xLength);
                                }

                                // Default and Value, each with a text node, are created when
                                // missing so that both can be set to the message.
                                // SetCommonParameter needs Value to exist, otherwise the entry
                                // would be skipped.
                                property = xPropertyNode.SelectSingleNode("Default");
                                if (property == null)
                                {
                                    property = xPropertyNode.OwnerDocument.CreateElement("Default");
                                    xPropertyNode.AppendChild(property);
                                }
                                XmlNode propValue = property.FirstChild;
                                if (propValue == null)
                                {
                                    propValue = property.OwnerDocument.CreateTextNode("");
                                    property.AppendChild(propValue);
                                }

                                property = xPropertyNode.SelectSingleNode("Value");
                                if (property == null)
                                {
                                    property = xPropertyNode.OwnerDocument.CreateElement("Value");
                                    xPropertyNode.AppendChild(property);
                                }
                                XmlNode actualPropertyValue = property.FirstChild;
                                if (actualPropertyValue == null)
                                {
                                    actualPropertyValue = property.OwnerDocument.CreateTextNode("");
                                    property.AppendChild(actualPropertyValue);
                                }

                                // The maximum is checked first, so when an item fails both bounds
                                // the "Need a Firmware <" message is shown.
                                if (PropertyVersionMax <= firmwareVersion)
                                {
                                    propValue.Value = string.Format(message_max_firmware, PropertyVersionMax);
                                }
                                else
                                {
                                    propValue.Value = string.Format(message_min_firmware, minFirmwareVersion);
                                }

                                // The value is given the same text as the default, so resetting it
                                // to default shows the same message.
                                actualPropertyValue.Value = propValue.Value;
                            }

                            // A missing type attribute falls back to text, with a warning trace.
                            XmlAttribute xPropertyType = xPropertyNode.Attributes["type"];
                            if (xPropertyType != null)
                            {
                                sPropertyType = xPropertyNode.Attributes["type"].InnerText;
                            }
                            else
                            {
                                Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceWarning,
                                                  string.Format("Warning: {0}: No property type defined => the default is 'string'.", xPropertyNode.InnerText));

                                sPropertyType = "text";
                            }

                            // The type string picks the builder. An unknown type is traced and the
                            // item is left out, and building continues with the next item.
                            switch (sPropertyType)
                            {
                                case "int":
                                    SetIntProperty(xPropertyNode, category);
                                    break;
                                case "uint":
                                    SetUintProperty(xPropertyNode, category);
                                    break;
                                case "float":
                                    SetFloatProperty(xPropertyNode, category);
                                    break;
                                case "text":
                                    SetTextProperty(xPropertyNode, category);
                                    break;
                                case "stringlist":
                                    SetStringListProperty(xPropertyNode, category);
                                    break;
                                case "filename":
                                    SetFileProperty(xPropertyNode, category);
                                    break;
                                case "directory":
                                    SetFolderProperty(xPropertyNode, category);
                                    break;
                                case "callback":
                                    SetCallbackProperty(xPropertyNode, category);
                                    break;
                                case "uintpair":
                                    SetUintPairProperty(xPropertyNode, category);
                                    break;
                                case "symbol":
                                    SetSymbolProperty(xPropertyNode, category);
                                    break;
                                case "ipaddress":
                                    SetIPAddressProperty(xPropertyNode, category);
                                    break;
                                case "saiapassword":
                                    SetPasswordProperty(xPropertyNode, category);
                                    break;
                                case "color":
                                    SetColorProperty(xPropertyNode, category);
                                    break;
                                case "font":
                                    SetFontProperty(xPropertyNode, category);
                                    break;
                                default:
                                    Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceError, string.Format("Error : '{0}' is not a valid property type.", sPropertyType));
                                    break;
                            }
                        }
                    }
                }

                // RefreshGrid is only called when it is assigned. It receives the same table
                // instance every time.
                if (RefreshGrid != null)
                {
                    RefreshGrid(propBag);
                }
            }
            catch (Exception e)
            {
                // Any builder failure ends the whole rebuild. Only the message is kept, and
                // propBag may be left partly filled.
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Runs notification script.
        /// </summary>
        /// <param name="sModifiedPropertyName">Name of modified property.</param>
        /// <returns>True, if values are changed by the notification script.</returns>
        public bool RunNotificationScript(string sModifiedPropertyName)
        {
            // Without a script or a tree, the call reports that nothing changed.
            if ((validationScript == null) || (xRoot == null))
            {
                return false;
            }

            // The script receives the live tree and the device tree, so it can change values in
            // place. Its boolean result is returned so that callers can decide whether to raise
            // PropertyValueUpdate.
            return validationScript.RunNotification(xRoot,
                                                    sModifiedPropertyName,
                                                    xDevice,
                                                    this.sCurrentSlotCat,
                                                    this.sCurrentSlot,
                                                    this.sCurrentSlotFullPath);
        }

        /// <summary>
        /// Sets the PropertyBag up or cleans it if exists.
        /// </summary>
        private void SetUpOrCleanPropertyBag()
        {
            // When the table already exists, only its specs are cleared, so the value handlers
            // hooked at creation are not added a second time.
            if (propBag != null)        // exists
            {
                if (propBag.Properties.Count > 0)
                {
                    propBag.Properties.Clear();
                }
            }
            else
            {
                propBag = new PropertyTable();
                // Both handlers are hooked only when the table is first created. Grid reads and
                // writes go through propBag_GetValue and propBag_SetValue for the whole lifetime
                // of this manager.
                propBag.SetValue += new PropertySpecEventHandler(propBag_SetValue);
                propBag.GetValue += new PropertySpecEventHandler(propBag_GetValue);
            }
        }

        /// <summary>
        /// Updates the xml value for the given property.
        /// </summary>
        /// <param name="property">Property to set.</param>
        /// <param name="Value">New value.</param>
        private void UpdateXmlValue(PropertySpec property, object Value)
        {
            // The snapshot is taken before the value is written. It becomes the undo entry and the
            // "before" tree of the event.
            XmlElement xCurrent = (XmlElement)xRoot.Clone();
            bool   bOperate      = false;

            PropTool.xPropertiesRoot = xRoot;
            // The Value node is looked up by the XML id, not the display name. When it is not
            // found, bOperate stays false and the method throws below.
            XmlNode xPropertyValue   = PropTool.GetPropertyValueNode(property.GetID());
            if (xPropertyValue != null)
            {
                try
                {
                    if (property is PropertySpecStringList)
                    {
                        // The grid hands back the display text, which is mapped to the stored
                        // value through the list built in SetStringListProperty.
                        xPropertyValue.InnerText = ((PropertySpecStringList)property).stringList.GetValueFromItem((string)Value);
                    }
                    else if (property is PropertySpecPassword)
                    {
                        // A value equal to the five-asterisk placeholder leaves the stored text
                        // unchanged. Any other text is converted by PasswordToUInt32 and written
                        // as eight upper-case hex digits. bOperate is still set in both cases, so
                        // history and the notification run either way.
                        if (Value.ToString() != "*****")           // if not obfuscated
                        {
                            xPropertyValue.InnerText = WelriLia.PasswordToUInt32(Value.ToString()).ToString("X8");
                        }
                    }
                    else if (property is PropertySpecCallback)
                    {
                        PropertySpecCallback callback = property as PropertySpecCallback;
                        string valueAsString = Value as string;
                        // A direct edit is written only when it is allowed and its text, with
                        // trailing blanks trimmed, differs from the captured PropertyValue. For
                        // example, "abc  " against "abc" is equal after trimming, so the captured
                        // value is written again.
                        if (callback.callbackParameters.AllowModificationWithoutDialog &&
                            valueAsString.TrimEnd() != callback.callbackParameters.PropertyValue)
                        {
                            xPropertyValue.InnerText = valueAsString.TrimEnd();
                        }
                        else
                        {
                            xPropertyValue.InnerText = callback.callbackParameters.PropertyValue;
                        }
                    }
                    else if (property is PropertySpecColor)
                    {
                        // The bag holds a Color, and its Name is written. For known colors this is
                        // the color's name; for other colors it is the hex ARGB text.
                        xPropertyValue.InnerText = ((Color)Value).Name;
                    }
                    else if (property is PropertySpecFont)
                    {
                        // The displayed language-dependent font text is turned back into the
                        // stored form.
                        xPropertyValue.InnerText = FontPropConverter.FontStringFromLanguageDependentString((string)Value,
                                                                                                            languageManager);
                    }
                    else
                    {
                        // All other types are stored with ToString, which uses the current culture
                        // for numbers.
                        xPropertyValue.InnerText = Value.ToString();
                    }
                    bOperate = true;
                }
                catch
                {
                    // A failed cast or conversion writes nothing, and the exception below reports
                    // it.
                    bOperate = false;
                }
            }
    
            if (bOperate)
            {
                // The steps run in the same order as in SetDefaultValue, except that
                // PropertyValueUpdate is not raised here. propBag_SetValue raises it after this
                // method returns.
                this.history.Store(xCurrent);
                RunNotificationScript(property.GetID());
                if (ActionPropertyValueUpdated != null)
                {
                    ActionPropertyUpdagtedEventArgs e;

                    e = new ActionPropertyUpdagtedEventArgs(xCurrent,
                                                            (XmlElement)xRoot.Clone(),
                                                            sCurrentSlot,
                                                            sCurrentSlotCat,
                                                            sCurrentSlotFullPath,
                                                            property.GetID());
                    this.ActionPropertyValueUpdated(e);
                }
                // The rebuild shows any changes made by the notification script and re-runs the
                // firmware filtering.
                RefreshPropertiesTable();
            }
            else
            {
                // The exception goes back through propBag_SetValue to the grid's caller, and
                // PropertyValueUpdate is not raised.
                throw new Exception("Unable to update the property value");
            }
        }

        /// <summary>
        /// Updates the xml value for the given property.
        /// </summary>
        /// <param name="property">Property to set.</param>
        /// <param name="Value">New value.</param>
        private void UpdatePropertyValue(PropertySpec property, object Value)
        {
            // This is the single entry point from the SetValue handler to the XML write.
            UpdateXmlValue(property, Value);
        }

        /// <summary>
        /// Setups the validation script.
        /// </summary>
        /// <param name="xXmlRootElement">Device property xml element.</param>
        /// <param name="sScriptIdentification">Identification name (for debugging).'</param>
        private void SetupValidation(XmlElement xXmlRootElement,
                                     string    sScriptIdentification)
        {
            // A new script manager replaces the old one on every load. It is assigned before
            // setup, so even if SetScript throws and the error is only traced, the object is still
            // used by later validation and notification calls.
            validationScript = new ElveRo.PG5.PropertyScript.PropertyScriptManager();

            try
            {
                validationScript.Name = sScriptIdentification;
                validationScript.SetScript(xXmlRootElement);
            }
            catch (Exception e)
            {
                Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceError,
                                  string.Format("Error: setup validation script, {0}",
                                  e.Message));
            }
        }

        /// <summary>
        /// Sets elements of the grid.
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="e">The event argument passed to the grid using thing.</param>
        private void propBag_SetValue(object sender, PropertySpecEventArgs e)
        {
            // The write happens first, including the table rebuild. The PropertyValueUpdate
            // callback then receives the updated tree.
            this.UpdatePropertyValue(e.Property, e.Value);
            if (null != PropertyValueUpdate)
            {
                PropertyValueUpdate(xRoot);
            }
        }

        /// <summary>
        /// Gets elements of the grid.
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="e">The event argument passed to the grid using thing.</param>
        private void propBag_GetValue(object sender, PropertySpecEventArgs e)
        {
            // check if this thing is actually the thing that is currently selected in the grid view.
            GridItem itm = propertyGrid.SelectedGridItem;
            // The converters and editors keep their limits in static fields shared by all
            // properties. So they are set only for the item the grid has selected, matched by its
            // label against the display name; reads for other items return without changing them.
            if (itm == null || itm.Label != e.Property.Name)
            {
                return;
            }

            if (e.Property is PropertySpecUInt)
            {
                // The range strings are converted by the spec's GetMin and GetMax and copied into
                // the converter, which then bounds the edit of this property.
                UInt32LimitedConverter.iMinValue =
                    ((PropertySpecUInt)e.Property).range.GetMin();
                UInt32LimitedConverter.iMaxValue =
                    ((PropertySpecUInt)e.Property).range.GetMax();
            }
            else if (e.Property is PropertySpecInt)
            {
                Int32LimitedConverter.iMinValue =
                    ((PropertySpecInt)e.Property).range.GetMin();
                Int32LimitedConverter.iMaxValue =
                    ((PropertySpecInt)e.Property).range.GetMax();
            }
            else if (e.Property is PropertySpecSingle)
            {
                SingleLimitedConverter.fMinValue =
                    ((PropertySpecSingle)e.Property).range.GetMin();
                SingleLimitedConverter.fMaxValue =
                    ((PropertySpecSingle)e.Property).range.GetMax();
            }
            else if (e.Property is PropertySpecString)
            {
                StringLimitedConverter.iMinLength =
                    ((PropertySpecString)e.Property).stringLength.GetMinLength();
                StringLimitedConverter.iMaxLength =
                    ((PropertySpecString)e.Property).stringLength.GetMaxLength();
            }
            else if (e.Property is PropertySpecStringList)
            {
                // The string-list converter receives the display texts that the grid offers in its
                // drop-down.
                StringListConverter.sStringList =
                    ((PropertySpecStringList)e.Property).stringList.TextList;
            }
            else if (e.Property is PropertySpecCallback)
            {
                PropertySpecCallback callback = e.Property as PropertySpecCallback;

                CallbackConverter.bAllowModificationWithoutDialog = callback.callbackParameters.AllowModificationWithoutDialog;
                // The editor is read-only when either kind of read-only was set while building.
                // Only CallBackReadOnlyType.No allows editing.
                CallbackConverter.bReadOnly = callback.callbackParameters.ReadOnly == CallBackReadOnlyType.General ||
                                              callback.callbackParameters.ReadOnly == CallBackReadOnlyType.CategoryOrProperty;
                CallbackConverter.sMethodCheckName = callback.callbackParameters.CheckMethodName;
                CallbackConverter.sPropertyName = callback.Name;
                CallbackConverter.sAssemblyNameOfEditor = callback.callbackParameters.AssemblyNameOfEditor;
                CallbackConverter.sEditorType = callback.callbackParameters.EditorType;

                // The editor is parented to gridHandle, which the host must assign because this
                // class never sets it.
                CallbackEditor.parentForm = this.gridHandle;
                CallbackEditor.helpManager = helpManager;
                // In fixed-text mode the editor gets both captured values. Otherwise only the
                // default is set, and PropertyValue keeps whatever was last assigned to it.
                if (callback.callbackParameters.ShowFixedTextInGrid)
                {
                    CallbackEditor.DefaultPropertyValue = callback.callbackParameters.DefaultPropertyValue;
                    CallbackEditor.PropertyValue = callback.callbackParameters.PropertyValue;
                }
                else
                {
                    CallbackEditor.DefaultPropertyValue = callback.DefaultValue;
                }

                // The editor receives the whole properties tree and the edited file's path, not
                // just this property's node.
                CallbackEditor.xPropertyNode = xRoot;
                CallbackEditor.sDeviceFilePath = sDeviceFilePath;
                CallbackEditor.ReadOnly = callback.callbackParameters.ReadOnly;
            }
            else if (e.Property is PropertySpecFile)
            {
                // File and folder dialogs are parented to the same grid handle.
                FileNameEditor.parent = gridHandle;
            }
            else if (e.Property is PropertySpecFolder)
            {
                FolderEditor.parent = gridHandle;
            }
            else if (e.Property is PropertySpecUIntPair)
            {
                UIntPairLimitedConverter.iMinValue =
                    ((PropertySpecUIntPair)e.Property).rangeAndSeparator.GetMin();
                UIntPairLimitedConverter.iMaxValue =
                    ((PropertySpecUIntPair)e.Property).rangeAndSeparator.GetMax();
                // The pair converter receives both bounds and the separator characters set up in
                // SetUintPairProperty.
                UIntPairLimitedConverter.cSeparator =
                    ((PropertySpecUIntPair)e.Property).rangeAndSeparator.Separator;
            }
            else if (e.Property is PropertySpecFont)
            {
                // The font editor gets the same language manager used when building and writing
                // font values.
                FontPropEditor.languageManager = this.languageManager;
            }
        }

        
        #endregion Application Specific
        #region Language Specific
        /// <summary>
        /// Passes this object as the ILanguage to a new LanguageManager only once. Later calls keep
        /// the existing manager, so font conversions always use the same instance.
        /// </summary>
        public void SetLanguage()
        {
            if (null == languageManager)
            {
                languageManager = new LanguageManager(this);
            }
        }
        #endregion Language Specific
    }
}
