using System;
using System.Windows.Forms;
using System.Xml;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Reflection;
using System.Text;
using System.Drawing;
using System.Drawing.Design;
using System.Collections;
using System.Diagnostics;
using System.Globalization;

using ElveRo.PG5.Messages;
using ElveRo.PG5.HelpManagement;
using ElveRo.PG5.LanguageManagement;

namespace ElveRo.PG5.XmlPropertyGrid
{
	/// <summary>
	/// Summary description for XmlPropertyGrid.
	/// </summary>
	[System.Drawing.ToolboxBitmap(typeof(System.Drawing.Bitmap))]
	public class XmlPropertyGrid : System.Windows.Forms.UserControl, ILanguage
	{
		#region ***** Member variables *****

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		public PropertyGrid property_Grid;
		public Label label_Item;
		private ContextMenu contextMenuPropGrid;
		private MenuItem menuItemSetDefault;
		public XMLPropertiesManager xPropManager;
		private LanguageManager languageManager;
		private HelpManager helpManager;

		private string objectName;

		private Control _gridView;
		private MethodInfo _methodGetLabelWidth;
		private MethodInfo _methodMoveSplitterTo;

		#endregion ***** Member variables *****

		#region ***** Constructor / Destructor *****

		/// <summary>
		/// Constructor. 
		/// </summary>
		public XmlPropertyGrid()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Set multi-language text
			SetLanguage();

			// Instantiate the XML properties manager
			xPropManager = new XMLPropertiesManager(property_Grid);
			// Attach the Refresh method
			xPropManager.gridHandle = this;
			// The manager holds these delegates and calls back into this control to refresh the
			// grid and to raise change events. They must be set before any properties are loaded.
			xPropManager.RefreshGrid = new XMLPropertiesManager.RefreshGridDelegate(RefreshGrid);
			xPropManager.PropertyValueUpdate = new XMLPropertiesManager.PropertyValueUpdateDelegate(PropertyValueHasBeenChanged);
			xPropManager.ActionPropertyValueUpdated = new XMLPropertiesManager.ActionPropertyValueUpdatedDelegate(ActionPropertyValueHasBeenChanged);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#endregion ***** Constructor / Destructor *****

		#region ***** Windows Form Designer generated code *****
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.property_Grid = new System.Windows.Forms.PropertyGrid();
			this.contextMenuPropGrid = new System.Windows.Forms.ContextMenu();
			this.menuItemSetDefault = new System.Windows.Forms.MenuItem();
			this.label_Item = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// property_Grid
			// 
			this.property_Grid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.property_Grid.ContextMenu = this.contextMenuPropGrid;
			this.property_Grid.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.property_Grid.LineColor = System.Drawing.SystemColors.ScrollBar;
			this.property_Grid.Location = new System.Drawing.Point(4, 25);
			this.property_Grid.Name = "property_Grid";
			this.property_Grid.PropertySort = System.Windows.Forms.PropertySort.Categorized;
			this.property_Grid.Size = new System.Drawing.Size(264, 211);
			this.property_Grid.TabIndex = 0;
			this.property_Grid.ToolbarVisible = false;
			// 
			// contextMenuPropGrid
			// 
			this.contextMenuPropGrid.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																								 this.menuItemSetDefault});
			this.contextMenuPropGrid.Popup += new System.EventHandler(this.contextMenuPropGrid_Popup);
			// 
			// menuItemSetDefault
			// 
			this.menuItemSetDefault.Index = 0;
			this.menuItemSetDefault.Text = "&Set Default";
			this.menuItemSetDefault.Click += new System.EventHandler(this.menuItemSetDefault_Click);
			// 
			// label_Item
			// 
			this.label_Item.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.label_Item.BackColor = System.Drawing.SystemColors.Window;
			this.label_Item.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label_Item.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label_Item.Location = new System.Drawing.Point(4, 4);
			this.label_Item.Name = "label_Item";
			this.label_Item.Size = new System.Drawing.Size(264, 16);
			this.label_Item.TabIndex = 1;
			// 
			// XmlPropertyGrid
			// 
			this.Controls.Add(this.label_Item);
			this.Controls.Add(this.property_Grid);
			this.Name = "XmlPropertyGrid";
			this.Size = new System.Drawing.Size(272, 240);
			this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.propertyGrid_HelpRequested);
			this.Validating += new System.ComponentModel.CancelEventHandler(this.propertyGrid_Validating);
			this.ResumeLayout(false);
		}
		#endregion ***** Windows Form Designer generated code *****	
		
		#region ***** Properties *****

		/// <summary>
		/// Validation error event.
		/// </summary>
		public event DelegateValidationErrorHandler ValidationErrorHandler;

		/// <summary>
		/// Property value changed event.
		/// </summary>
		public event DelegatePropertyValueChanged PropertyValueChanged;

		/// <summary>
		/// Action property event.
		/// </summary>
		public event DelegateActionPropertyChanged ActionPropertyValueChanged;

		/// <summary>
		/// Returns if there are changes to undo
		/// </summary>
		public bool CanUndo
		{
			get
			{
				return xPropManager.CanUndo;
			}
		}

		/// <summary>
		/// Returns if there are changes to redo.
		/// </summary>
		public bool CanRedo
		{
			get
			{
				return xPropManager.CanRedo;
			}
		}

		/// <summary>
		/// Sets the help manager for this propertygrid.
		/// </summary>
		public HelpManager HelpManager
		{
			get									{ return helpManager; }
			set
			{
				helpManager = value;
				// The setter can run before the constructor has created the manager, for example
				// when a designer sets it. The value is then only stored here.
				if (xPropManager == null)
					return;

				xPropManager.HelpManager = helpManager;
			}
		}

		#endregion ***** Properties *****

		#region ***** Public methods *****

		/// <summary>
		/// Sets the XML properties. 
		/// </summary>
		/// <param name="sObjectName">Name of the object.</param>
		/// <param name="xProperties">Xml properties.</param>
		public void SetProperties(string sObjectName, XmlElement xProperties)
		{
			// Name only: no slot path, no device element and no device file path, with the
			// properties editable.
			SetProperties(sObjectName, string.Empty, xProperties, null, string.Empty, false);
		}

		/// <summary>
		/// Sets the XML properties. 
		/// </summary>
		/// <param name="sObjectName">Name of the object.</param>
		/// <param name="xProperties">Xml properties.</param>
		/// <param name="bReadOnly">Specifies if the properties are read only.</param>
		public void SetProperties(string sObjectName, XmlElement xProperties, bool bReadOnly)
		{
			SetProperties(sObjectName, string.Empty, xProperties, null, string.Empty, bReadOnly);
		}

		/// <summary>
		/// Sets the XML properties. 
		/// </summary>
		/// <param name="sObjectName">Name of the object.</param>
		/// <param name="sObjectLocation">Full path in tree view.</param>
		/// <param name="xProperties">Xml properties.</param>
		/// <param name="xDevice">Device element.</param>
		/// <param name="sDeviceFilePath">Device file path.</param>
		public void SetProperties(string sObjectName, string sObjectLocation, XmlElement xProperties, XmlElement xDevice, string sDeviceFilePath)
		{
			SetProperties(sObjectName, sObjectLocation, xProperties, xDevice, sDeviceFilePath, false);
		}

		/// <summary>
		/// Sets the XML properties. 
		/// </summary>
		/// <param name="sObjectName">Name of the object.</param>
		/// <param name="sCurrentSlotFullPath">Full path in tree view.</param>
		/// <param name="xProperties">Xml properties.</param>
		/// <param name="xDevice">Device element.</param>
		/// <param name="sDeviceFilePath">Device file path.</param>
		/// <param name="bReadOnly">Specifies if the properties are read only.</param>
		public void SetProperties(string sObjectName, string sCurrentSlotFullPath, XmlElement xProperties, XmlElement xDevice, string sDeviceFilePath, bool bReadOnly)
		{
			// Set object name
			label_Item.Text = sObjectName;
			// The slot path is kept in Tag because validation later reads it back from the label
			// together with the object name.
			label_Item.Tag = sCurrentSlotFullPath;
			// Kept so that action property notifications can be stamped with the name of the
			// object currently shown.
			objectName = sObjectName;

			// Update XML properties
			xPropManager.SetXMLRootElement(xProperties, bReadOnly, sObjectName, xDevice, sCurrentSlotFullPath,  sDeviceFilePath);
		}

		/// <summary>
		/// Sets the focus on the property grid.
		/// </summary>
		public void SetFocus()
		{
			property_Grid.Focus();
		}

		/// <summary>
		/// Undo action.
		/// </summary>
		public void Undo()
		{
			xPropManager.Undo();
			// Undo swaps in a different grid object, so the grid must be pointed at it again or it
			// keeps showing the old values.
			property_Grid.SelectedObject = xPropManager.ObjectForGrid;
		}

		/// <summary>
		/// Redo action.
		/// </summary>
		public void Redo()
		{
			xPropManager.Redo();
			property_Grid.SelectedObject = xPropManager.ObjectForGrid;
		}

		/// <summary>
		/// Selects the property in the property grid.
		/// </summary>
		/// <param name="sPropertyName">Name of the property.</param>
		public void SelectPropertyGridItem(string sPropertyName)
		{
			// Get the description from the property name

			string sPropertyDescription = xPropManager.GetPropertyDescriptionFromName(sPropertyName);

			// Find property grid back end

			FieldInfo infoGridView = property_Grid.GetType().GetField("gridView", BindingFlags.Instance | BindingFlags.NonPublic);

			// The internal grid view is reached through the private gridView field. Mono's grid
			// has no such field; there the grid's public items are searched instead.
			if (infoGridView == null)
			{
				SelectGridItem(sPropertyDescription);
				return;
			}
			object objGridView = infoGridView.GetValue(property_Grid);
			if (objGridView == null)
				return; // unable to select property

			// Get all grid items

			GridItemCollection allItems =(GridItemCollection) objGridView.GetType().InvokeMember("GetAllGridEntries",
				 BindingFlags.Instance | 
				 BindingFlags.NonPublic | 
				 BindingFlags.InvokeMethod,
				 null,
				 objGridView,
				 null);

			if (allItems == null)
				return; // unable to select property

			foreach (GridItem item in allItems)
			{		
				// Is grid item the searched one?
				if (item.Label == sPropertyDescription)
				{
					// Set selected item
					property_Grid.SelectedGridItem = item;
					return; // to get out of the loop
				}
			}
		}

		/// <summary>
		/// Selects the first item with this label through the grid's public items, reached from the
		/// selected one up to the root; the grid selects an item whenever an object is shown.
		/// </summary>
		private void SelectGridItem(string sLabel)
		{
			GridItem root = property_Grid.SelectedGridItem;
			if (root == null)
				return; // unable to select property
			while (root.Parent != null)
				root = root.Parent;

			GridItem item = FindGridItem(root.GridItems, sLabel);
			if (item != null)
				property_Grid.SelectedGridItem = item;
		}

		/// <summary>
		/// First item with this label, categories before their properties.
		/// </summary>
		private static GridItem FindGridItem(GridItemCollection items, string sLabel)
		{
			foreach (GridItem item in items)
			{
				// Is grid item the searched one?
				if (item.Label == sLabel)
					return item;
				GridItem found = FindGridItem(item.GridItems, sLabel);
				if (found != null)
					return found;
			}
			return null;
		}

		public int SplitterPositionPercentage
		{
			// Integer arithmetic truncates, e.g. 38 percent of a grid 264 wide moves the splitter
			// to 100. Reading the percentage back rounds, so the two directions can differ by one.
			set								{	SplitterPosition = property_Grid.Width * value / 100; }
			get
			{
				if (property_Grid.Width == 0)
					return 50;
				// Rounds to the nearest percent by adding half the width before the integer
				// division, e.g. splitter 100 in a grid 264 wide gives (10000 + 132) / 264 = 38. A
				// grid width of zero would divide by zero, so 50 is returned instead.
				return (SplitterPosition * 100 + property_Grid.Width/2) / property_Grid.Width;
			}
		}

		public int SplitterPosition 
		{
			get
			{
				if (MonoGridView != null)
					return (int)MonoGridView.GetType().GetProperty("SplitterLocation", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(MonoGridView, null);
				if (_gridView == null) 
				{
					// Get the field
					Type t = property_Grid.GetType();
					// Walks up from the runtime type to PropertyGrid itself, because the private
					// gridView field is declared on PropertyGrid and a derived grid type would not
					// expose it through GetField with NonPublic.
					while ( t != null && t != typeof(PropertyGrid) ) 
					{
						t = t.BaseType;
					}
					// Reads a private field of the framework control through reflection. A name
					// change in the framework makes fi null and the next line throw, so the result
					// is cached in _gridView after the first lookup.
					FieldInfo fi = t.GetField("gridView", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField);
					// Get the backing value
					_gridView = (Control)fi.GetValue(property_Grid);
				}
				if (_methodGetLabelWidth == null) 
				{
					_gridView.GetType();
					_methodGetLabelWidth = _gridView.GetType().GetMethod("GetLabelWidth", BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod);
				}

				// GetLabelWidth on the internal grid view gives the current label column width in
				// pixels, which is what this property reports as the splitter position.
				return (int)_methodGetLabelWidth.Invoke(_gridView, new object[] {});			
			}

			set
			{
				if (MonoGridView != null)
				{
					MonoGridView.GetType().GetProperty("SplitterPercent", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(MonoGridView, (double)value / MonoGridView.Width, null);
					return;
				}
				if (_gridView == null) 
				{
					// Get the field
					Type t = property_Grid.GetType();
					// The setter repeats the getter's lookup so that either accessor can be used
					// first and both fill the same cached _gridView.
					while ( t != null && t != typeof(PropertyGrid) ) 
					{
						t = t.BaseType;
					}
					FieldInfo fi = t.GetField("gridView", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField);
					// Get the backing value
					_gridView = (Control)fi.GetValue(property_Grid);
				}
				if (_methodMoveSplitterTo == null) 
				{
					Type t = _gridView.GetType();
					// MoveSplitterTo is non-public on the internal grid view, unlike
					// GetLabelWidth, so the binding flags differ between the getter and the
					// setter.
					_methodMoveSplitterTo = t.GetMethod("MoveSplitterTo", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.InvokeMethod);
				}

				_methodMoveSplitterTo.Invoke(_gridView, new object[]{value});			
			}
		}

		/// <summary>
		/// Mono's grid has no gridView field: its view, in property_grid_view, keeps the splitter
		/// as a share of its width. Null on the Windows grid.
		/// </summary>
		private Control MonoGridView
		{
			get
			{
				FieldInfo fi = typeof(PropertyGrid).GetField("property_grid_view", BindingFlags.Instance | BindingFlags.NonPublic);
				return (fi == null) ? null : (Control)fi.GetValue(property_Grid);
			}
		}

		#endregion ***** Public methods *****

		#region ***** Callback functions *****

		/// <summary>
		/// Refresh property grid.
		/// </summary>
		/// <param name="objectProperties">Object properties.</param>
		private void RefreshGrid(object objectProperties)
		{
			GridItem selected = property_Grid.SelectedGridItem;
			property_Grid.SelectedObject = objectProperties;
			// The table is the same object after each refresh, and Mono's grid ignores it set
			// again: the rows are read anew, and the row selected before stays selected. A value
			// typed into the grid is still being committed here: the rows are read once the grid
			// has finished, so that its editor stays on the row.
			MethodInvoker refresh = delegate
			{
				property_Grid.Refresh();
				if (selected != null)
					SelectGridItem(selected.Label);
			};
			if (property_Grid.IsHandleCreated)
				property_Grid.BeginInvoke(refresh);
			else
				refresh();
		}
		/// <summary>
		/// Property value has been changed.
		/// </summary>
		/// <param name="xProperty">Xml property.</param>
		private void PropertyValueHasBeenChanged(XmlElement xProperty)
		{
			// Fire the property value changed event to the parent.				
			if (PropertyValueChanged != null)
			PropertyValueChanged(this, new XmlPropertyChangedEventArgs(xProperty));
		}

		/// <summary>
		/// Action property value has been changed.
		/// </summary>
		/// <param name="args">Action property event arguments.</param>
		private void ActionPropertyValueHasBeenChanged(ActionPropertyUpdagtedEventArgs args)
		{
			if (ActionPropertyValueChanged != null)
			{
				// The object name is filled in only when a listener exists. Without subscribers
				// the arguments are left untouched.
				args.ObjectName = objectName;
				ActionPropertyValueChanged(this, args);
			}
		}

		#endregion ***** Callback functions *****
		
		#region ***** Wndbases function *****

		/// <summary>
		/// Property grid opens the help manager.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="hlpevent"></param>
		private void propertyGrid_HelpRequested(object sender, HelpEventArgs hlpevent)
		{
			if (helpManager == null)
				return;

			// Bubble up
			helpManager.ShowTopic(this, "TPC_PropertyWindow");
			hlpevent.Handled = true;
		}

		/// <summary>
		/// Validate the values in the property grid.
		/// </summary>
		/// <param name="sender">Control calling the function.</param>
		/// <param name="e">Cancelling event arguments.</param>
		private void propertyGrid_Validating(object sender, CancelEventArgs e)
		{
			if (xPropManager != null)
			{
				// Launch the validation request
				MessageList lstMessages = xPropManager.ValidationRequest(label_Item.Text, (string)label_Item.Tag);

				// A null message list means validation passed. Errors are reported only through
				// the event and never cancel the focus change.
				if ((lstMessages != null) && ValidationErrorHandler != null)
				{
					PropertyValidationErrorEventArgs propArgs = new PropertyValidationErrorEventArgs(lstMessages);
					ValidationErrorHandler(this, propArgs);
				}
			}
		}
		
		/// <summary>
		/// Context menu item has been clicked.
		/// </summary>
		/// <param name="sender">Control calling the function.</param>
		/// <param name="e">Event arguments.</param>
		private void menuItemSetDefault_Click(object sender, System.EventArgs e)
		{
			// Get the selected item
			GridItem prop = property_Grid.SelectedGridItem;
			
			if ((prop != null) && (xPropManager != null))
			{
				// Check if the item is a property
				if (prop.GridItemType == GridItemType.Property)
				{
					// Set the property to the default value
					xPropManager.SetDefaultValue(prop.Label);
					// Resetting values builds a new grid object, so the grid is rebound the same
					// way as after undo.
					property_Grid.SelectedObject = xPropManager.ObjectForGrid;
				}
				// Check if the item is a category
				else if(prop.GridItemType == GridItemType.Category)
				{
					// Set the properties of the category to the default value
					xPropManager.SetDefaultValueToCategory(prop.Label);
					property_Grid.SelectedObject = xPropManager.ObjectForGrid;						
				}
			}
		}
		
		/// <summary>
		/// Context menu event.
		/// </summary>
		/// <param name="sender">Control sending the event.</param>
		/// <param name="e">Event arguments.</param>
		private void contextMenuPropGrid_Popup(object sender, System.EventArgs e)
		{
			// The manager is dereferenced here before the null check further down, so that check
			// only guards the remaining code.
			if (xPropManager.GeneralReadOnly)
			{
				// Disable everything
				menuItemSetDefault.Enabled = false;
				return;
			}

			// Get the selected item
			GridItem prop = property_Grid.SelectedGridItem;

			// Check if there is a item selected and an XML element associated
			if ((prop == null) || (xPropManager == null))
			{
				menuItemSetDefault.Enabled = false;
				return;
			}

			#region ***** Property *****

			// Items that are neither a property nor a category, such as the root, keep whatever
			// Enabled state the previous popup left.
			if (prop.GridItemType == GridItemType.Property)
			{
				// Check if the property isn't read only
				menuItemSetDefault.Enabled = !xPropManager.PropertyIsReadOnly(prop.Label);					
			}
			#endregion ***** Property *****

			#region ***** Category *****

			else if (prop.GridItemType == GridItemType.Category)
			{
				// Check if the property isn't read only
				menuItemSetDefault.Enabled = !xPropManager.CategoryIsReadOnly(prop.Label);					
			}
			#endregion ***** Category *****
		}

		#endregion ***** Wndbases functions/messages *****

		#region ***** ILanguage interface *****

		/// <summary>
		/// Sets the multi-language text.
		/// </summary>
		public void SetLanguage()
		{
			// Created lazily because the constructor calls this before the manager and other
			// members exist. Later calls reuse the same language manager.
			if (languageManager == null)
				languageManager = new LanguageManager(this);

			// Update all controlls on all versions
			languageManager.SetControlLanguage(this);

			// The manager is still null during the first call from the constructor, so its texts
			// are translated only on later language changes.
			if (xPropManager != null)
				xPropManager.SetLanguage();
		}

		#endregion ***** ILanguage interface *****

		#region ***** Delegates *****

		public delegate void DelegateValidationErrorHandler(object sender, PropertyValidationErrorEventArgs e);
		public delegate void DelegatePropertyValueChanged(object sender, XmlPropertyChangedEventArgs e);
		public delegate void DelegateActionPropertyChanged(object sender, ActionPropertyUpdagtedEventArgs e);

		#endregion ***** Delegates *****

	}

	#region ***** PropertySpecFont *****
	/// <summary>
	/// Class for font properties.
	/// </summary>
	public class PropertySpecFont : PropertySpec
	{		
		public LanguageManager languageManager;

		/// <summary>
		/// Constructor.
		/// </summary>
		public PropertySpecFont()
		{		
		}

		/// <summary>
		/// Build the PropertySpec class out of the XML tree element.
		/// </summary>
		public override void RegisterProperty()
		{
			// Fonts are stored as strings such as "Arial,10,bold" and not as Font objects, so the
			// grid edits them through the string converter and the dialog editor.
			sDotNetType = typeof(string).AssemblyQualifiedName;
			// If only one of value and default is present it fills the other. If neither is
			// present both take the global default font string.
			if ((sDefaultValue == null) || (sDefaultValue == string.Empty))
			{
				// Set a default default value if there isn't one available.
				if ((sValue == null) || (sValue == string.Empty))
				{
					sValue = XPG_Global.sFONT_DEFAULT;
					sDefaultValue = XPG_Global.sFONT_DEFAULT;
				}
				else
					sDefaultValue = sValue;
			}
			else if ((sValue == null) || (sValue == string.Empty))
				sValue = sDefaultValue;
						
			// Convert to language dependant string
			sDefaultValue = FontPropConverter.FontStringToLanguageDependentString(sDefaultValue, languageManager);
			
			// Set the default value
			defaultValue = sDefaultValue;
		
			// Set the editor
			EditorTypeName = typeof(FontPropEditor).AssemblyQualifiedName;
			ConverterTypeName = typeof(FontPropConverter).AssemblyQualifiedName;

			// Set visible
			if (!bVisible)
			{
				// Hidden properties stop here, so none of the read-only settings below apply to
				// them.
				attributes = new Attribute[] { BrowsableAttribute.No };
				return;
			}

			if (bReadOnly)
			{
				attributes = new Attribute[] { ReadOnlyAttribute.Yes, BrowsableAttribute.Yes };
				// A read-only font keeps its text but loses the dialog editor, so the "..." button
				// cannot change it.
				EditorTypeName = String.Empty;
			}
		}
	}

	/// <summary>
	/// Editor for font properties.
	/// </summary>
	public class FontPropEditor : UITypeEditor
	{
		public static IWin32Window parentForm = null;
		public static object DefaultPropertyValue;
		public static object PopertyValue;
		public static LanguageManager languageManager;
		public static CallBackReadOnlyType ReadOnly;

		/// <summary>
		/// Get edit style.
		/// </summary>
		/// <param name="context">Descriptor context.</param>
		/// <returns>Editor style.</returns>
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			// Modal dialog editor
			return UITypeEditorEditStyle.Modal;
		}

		/// <summary>
		/// Indicates whether this editor supports painting a representation of an object's value for a given object.
		/// </summary>
		/// <param name="context">Editor context.</param>
		/// <returns>True if item value is supported, otherwise false.</returns>
		public override bool GetPaintValueSupported(ITypeDescriptorContext context)
		{
			// No painting
			return false;
		}

		/// <summary>
		/// Edits a property value using an editor style based on the specified context and using the specified service
		/// to get needed services supplied by the containing environment.
		/// </summary>
		/// <param name="context">Editor context.</param>
		/// <param name="provider">Service provider.</param>
		/// <param name="value">Value to be edited.</param>
		/// <returns>New value.</returns>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			// Check if value is available
			if (!(value is string))
				return value;

			PropertyTable propTable = (PropertyTable)context.Instance;
			// The property is found by its display name in the table. If no entry matches, the
			// index is -1 and the indexer below throws before the type check is reached.
			int iPropertyIndex = propTable.Properties.IndexOf(context.PropertyDescriptor.DisplayName);

			PropertySpecFont prop = propTable.Properties[iPropertyIndex] as PropertySpecFont;
			if (prop == null)			
				return value;

			// Show the font editor dialog box.		
			FontDialog font = new FontDialog();
			// The grid shows translated style names, so the text is turned back into invariant
			// words before being parsed into a Font.
			font.Font = FontPropConverter.FontObjectFromString(FontPropConverter.FontStringFromLanguageDependentString((string)value, languageManager));
			font.FontMustExist = true;
			font.AllowScriptChange = false;
			font.ShowColor = false;  
			font.ShowHelp = false;
			if (font.ShowDialog() == DialogResult.OK)
				return FontPropConverter.FontStringToLanguageDependentString(FontPropConverter.FontObjectToString(font.Font), languageManager);	

			return value;
		}
	} // class FontPropEditor

	/// <summary>
	/// Class FontPropConverter is used to convert fonttype properties.
	/// </summary>
	public class FontPropConverter : StringConverter
	{
		public static bool bReadOnly = false;

		/// <summary>
		/// Empty constructor.
		/// </summary>
		public FontPropConverter()
		{
		}

		/// <summary>
		/// Determines whether list includes standard values.
		/// </summary>
		/// <param name="context">Descriptor Context.</param>
		/// <returns>False.</returns>
		/// <remarks>
		/// The standard values are retrieved by calling GetStandardValues.
		/// </remarks>
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			// No standard values supported
			return false;
		}

		/// <summary>
		/// Determines whether list is exclusive.
		/// </summary>
		/// <param name="context">Descriptor Context.</param>
		/// <returns></returns>
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			// No standard values supported
			return true;
		}

		/// <summary>
		/// Converts from.
		/// </summary>
		/// <param name="context">Descriptor Context.</param>
		/// <param name="culture">Culture info.</param>
		/// <param name="value">Object value.</param>
		/// <returns>Object.</returns>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			return base.ConvertFrom(context, culture, value);
		}

		#region ***** Font string *****

		/// <summary>
		/// Converts string containing font information to language dependend string.
		/// </summary>
		/// <param name="sFontString">Font string in a culture independent format, for example "Microsoft Sans Serif,8.25,bold" (font name, size, style-separated by commma).</param>
		/// <param name="languageManager">Language manager.</param>
		/// <returns>Modified font string in a culture depended format for language change given by language manager, for example, "Microsoft Sans Serif,8.25,bold" might be converted into "Microsoft Sans Serif,8.25,fett" for German speaking cultures.</returns>
		public static string FontStringToLanguageDependentString(string sFontString, LanguageManager languageManager)
		{
			if (languageManager == null)
				return sFontString;

			//font name size style

			string[] asArrayFont = sFontString.Split(',');
			// At least three parts are needed, because a name and size alone have no style words
			// to translate. For example "Microsoft Sans Serif,9.75" is returned unchanged.
			if (asArrayFont.Length <= 2)
			{
				Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceWarning, string.Format("Warning: unable to convert font string '{0}'.", sFontString));
				return sFontString;
			}

			StringBuilder sBuilder = new StringBuilder(asArrayFont[0]);
			sBuilder.Append(",");
			sBuilder.Append(asArrayFont[1]);

			for (int i = 2; i < asArrayFont.Length; i++)
			{
				switch (asArrayFont[i])
				{
					// "normal" is dropped rather than translated, because a regular font is
					// written with no style part at all.
					case "normal":
						break;

					case "bold":
						sBuilder.Append(",");
						sBuilder.Append(languageManager.GetMessage("@Font_Bold"));
						break;

					case "italic":
						sBuilder.Append(",");
						sBuilder.Append(languageManager.GetMessage("@Font_Italic"));
						break;

					case "underline":
						sBuilder.Append(",");
						sBuilder.Append(languageManager.GetMessage("@Font_Underline"));
						break;

					case "strikeout":
						sBuilder.Append(",");
						sBuilder.Append(languageManager.GetMessage("@Font_Strikeout"));
						break;

					// Unknown style words are logged and left out of the result, so they are lost
					// from the string.
					default:
						Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceWarning, string.Format("Warning: unable to convert font string parameter '{0}'.", asArrayFont[i]));
						break;
				}
			}

			return sBuilder.ToString();
		}

		/// <summary>
		/// Converts font string containing language dependend information to language independent string.
		/// </summary>
		/// <param name="sFont">Language dependend font string, for example, "Microsoft Sans Serif,8.25,fett" for current language settings.</param>
		/// <param name="languageManager">Language manager.</param>
		/// <returns>Language independent font string, for example, "Microsoft Sans Serif,8.25,bold".</returns>
		public static string FontStringFromLanguageDependentString(string sFont, LanguageManager languageManager)
		{
			if (languageManager == null)
				return sFont;

			//font name size style
			
			string[] asArrayFont = sFont.Split(',');
			if (asArrayFont.Length <= 2)
			{
				Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceWarning, string.Format("Warning: unable to convert font string '{0}'.", sFont));
				return sFont;
			}	 

			StringBuilder sBuilder = new StringBuilder(asArrayFont[0]);
			sBuilder.Append(",");
			sBuilder.Append(asArrayFont[1]);

			for (int i = 2; i < asArrayFont.Length; i++)
			{
				// Each part is compared with every translated style name in turn. A part matching
				// none of them is logged and dropped, as in the forward conversion.
				if (asArrayFont[i] == languageManager.GetMessage("@Font_Bold"))
				{
					sBuilder.Append(",");
					sBuilder.Append("bold");
					continue;
				}
				
				if (asArrayFont[i] == languageManager.GetMessage("@Font_Italic"))
				{
					sBuilder.Append(",");
					sBuilder.Append("italic");
					continue;
				}
				
				if (asArrayFont[i] == languageManager.GetMessage("@Font_Underline"))
				{
					sBuilder.Append(",");
					sBuilder.Append("underline");
					continue;
				}
				
				if (asArrayFont[i] == languageManager.GetMessage("@Font_Strikeout"))
				{
					sBuilder.Append(",");
					sBuilder.Append("strikeout");
					continue;
				}

				Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceWarning, string.Format("Warning: unable to convert font string parameter '{0}'.", asArrayFont[i]));
			}

			return sBuilder.ToString();
		}

		/// <summary>
		/// Converts a font object to string
		/// </summary>
		/// <param name="font">Font object to be converted.</param>
		/// <returns>Font object as a string.</returns>
		public static string FontObjectToString(Font font)
		{
			StringBuilder sBuilder = new StringBuilder(font.Name);
			// The size is written with the invariant culture so that 9.75 is never stored as
			// "9,75", whose comma would split into an extra part.
			sBuilder.Append("," + font.Size.ToString(CultureInfo.InvariantCulture));

			if (font.Bold)
				sBuilder.Append(",bold");

			if (font.Italic)
				sBuilder.Append(",italic");

			if (font.Underline)
				sBuilder.Append(",underline");

			if (font.Strikeout)
				sBuilder.Append(",strikeout");

			return sBuilder.ToString();
		}

		/// <summary>
		/// Converts font string to font object.
		/// </summary>
		/// <param name="sFont">Font string in a culture independent form.</param>
		/// <returns>Font object that equals the given string representation.</returns>
		public static Font FontObjectFromString(string sFont)
		{
			//font name size style
			string[] asArrayFont = sFont.Split(',');
			FontStyle style = FontStyle.Regular;

			if (asArrayFont.Length > 1)
			{
				// The size is parsed with the invariant culture to match FontObjectToString. A
				// non-numeric size throws a FormatException here.
				float fSize = float.Parse(asArrayFont[1], System.Globalization.CultureInfo.InvariantCulture.NumberFormat);

				for (int i = 2; i < asArrayFont.Length; i++)
				{
					// Style words are matched exactly and in lower case. Unknown words are
					// ignored, and repeated ones simply set the same flag again.
					if (asArrayFont[i] == "bold")
						style |= FontStyle.Bold;
					if (asArrayFont[i] == "italic")
						style |= FontStyle.Italic;
					if (asArrayFont[i] == "underline")
						style |= FontStyle.Underline;
					if (asArrayFont[i] == "strikeout")
						style |= FontStyle.Strikeout;
				}          

				return new Font(asArrayFont[0], fSize, style);
			}
		
			Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceWarning, string.Format("Warning : unable to convert the given string to a font object '{0}'.", sFont));
			// A string with no size part, such as a bare font name, gives null. A caller that
			// assigns the result to FontDialog.Font then passes it null.
			return null;
		}

		#endregion ***** Font string *****
	}

	#endregion ***** PropertySpecFont *****

	#region ***** PropertySpecColor *****

	public class PropertySpecColor : PropertySpec
	{
		public PropertySpecColor()
		{
		}

		/// <summary>
		/// Build the PropertySpec class out of the XML tree element.
		/// </summary>
		public override void RegisterProperty()
		{
			sDotNetType = typeof(Color).AssemblyQualifiedName;

			// An empty or missing default falls back to black.
			Color defaultColor = ColorPropConverter.ColorFromXmlText(sDefaultValue, Color.Black);

			defaultValue = defaultColor;
			ConverterTypeName = typeof(ColorConverter).AssemblyQualifiedName;

			if (!bVisible)
			{
				attributes = new Attribute[] { BrowsableAttribute.No };
				return;
			}

			if (bReadOnly)
				attributes = new Attribute[] { ReadOnlyAttribute.Yes };
		}
	}

	public static class ColorPropConverter
	{
		public static Color ColorFromXmlText(string sColor, Color defaultColor)
		{
			//handle null or empty strings
			if (string.IsNullOrEmpty(sColor))
			{
				return defaultColor;
			}

			//try to parse the integer style
			int colorInt;
			// Hex text such as "FF0000FF" is read as a 32-bit ARGB value, so the first two digits
			// are alpha. Six digits like "FF0000" give alpha 0, which is fully transparent.
			if (int.TryParse(sColor, System.Globalization.NumberStyles.AllowHexSpecifier, System.Globalization.CultureInfo.InvariantCulture, out colorInt))
			{
				//successfully parsed
				return Color.FromArgb(colorInt);
			}
			else
			{
				//probably Microsoft Color-style string rep
				return Color.FromName(sColor);
			}


		}
	}

	#endregion ***** PropertySpecColor *****

	#region ***** XPG_Global *****
	/// <summary>
	/// Summary description for XPG_Global.
	/// </summary>
	public sealed class XPG_Global
	{

		#region ***** Constants *****

		#region ***** Special Properties *****

		public const string sPROP_FIRMWARE = @"firmware";
		public const string sPROP_FIRMWAREVERSION = @"firmwareversion";
		public const string sPROP_MAXFIRMWAREVERSION = @"maxfirmwareversion";
		

		public const string sPROP_THIS = "this";
		#endregion ***** Special Properties *****
		
		#region ***** XML - Tags *****
		public const string sTAG_PROPERTYLIST = @"PropertyList";
		public const string sTAG_PROPERTYCATEGORY = @"Category";
		public const string sTAG_CATEGORYDESC = @"Desc";		
		public const string sTAG_PROPERTYITEM = @"Item";		
		public const string sTAG_DESC = @"Desc";		
		public const string sTAG_INFO = @"Info";		
		public const string sTAG_DEFAULT = @"Default";		
		public const string sTAG_VALUE = @"Value";		
		public const string sTAG_RANGE = @"Range";		
		public const string sTAG_LENGTH = @"Length";		
		public const string sTAG_STRINGLIST = @"StringList";		
		public const string sTAG_STRINGITEM = @"StringItem";
		public const string sTAG_SETTINGS = @"Settings";		
		public const string sTAG_CUSTOMTEXT = @"CustomText";		
		public const string sTAG_DEFAULTTEXT = @"DefaultText";
		public const string sTAG_BR = @"br";
		#endregion ***** XML - Tags *****

		#region ***** XML - Attributes *****

		public const string sATTRIBUTE_NAME = @"name";
		public const string sATTRIBUTE_TYPE = @"type";
		public const string sATTRIBUTE_READONLY = @"ro";
		public const string sATTRIBUTE_VISIBLE = @"visible";	
		public const string sATTRIBUTE_SECTION = @"section";
		public const string sATTRIBUTE_SECTION1 = @"section1";
		public const string sATTRIBUTE_SECTION2 = @"section2";
		public const string sATTRIBUTE_SECTION3 = @"section3";
		public const string sATTRIBUTE_ATTRIB = @"attrib";
		public const string sATTRIBUTE_MINFWVER = @"minfwver";
		public const string sATTRIBUTE_MAXFWVER = @"maxfwver";
		public const string sATTRIBUTE_MINFWACCESS = @"minfwacc";
		public const string sATTRIBUTE_MAXFWACCESS = @"maxfwacc";
		public const string sATTRIBUTE_XML_SPACE = @"xml:space";
		public const string sATTRIBUTE_MIN = @"min";
		public const string sATTRIBUTE_MAX = @"max";
		public const string sATTRIBUTE_VALUE = @"value";
		public const string sATTRIBUTE_MASK = @"mask";

		public const string sATTRIBUTE_TITLE = @"title";
		public const string sATTRIBUTE_EXIST = @"fileexist";
		public const string sATTRIBUTE_ADDNEW = @"addnew";
		public const string sATTRIBUTE_METHOD = @"method";
		public const string sATTRIBUTE_FIXEDTEXT = @"fixedtext";
		public const string sATTRIBUTE_DIRECTEDIT = @"directedit";
		public const string sATTRIBUTE_SEPARATOR = @"separator";
		public const string sATTRIBUTE_ASSEMBLYNAME = @"assemblyname";
		public const string sATTRIBUTE_EDITORTYPE = @"editortype";

		#endregion ***** XML - Attributes *****

		#region ***** XML - Types *****
		public const string sTYPE_INT = @"int";
		public const string sTYPE_UINT = @"uint";
		public const string sTYPE_FLOAT = @"float";
		public const string sTYPE_TEXT = @"text";
		public const string sTYPE_STRINGLIST = @"stringlist";
		public const string sTYPE_FILENAME = @"filename";
		public const string sTYPE_FOLDER = @"directory";
		public const string sTYPE_CALLBACK = @"callback";
		public const string sTYPE_UINTPAIR = @"uintpair";
		public const string sTYPE_SYMBOL = @"symbol";
		public const string sTYPE_IPADDRESS = @"ipaddress";
		public const string sTYPE_PASSWORD = @"saiapassword";		
		public const string sTYPE_COLOR = @"color";
		public const string sTYPE_FONT = @"font";
		#endregion ***** XML - Types *****

		#region ***** Default Settings *****

		public const int iSTRINGMINLENGTH = 0;
		public const int iSTRINGMAXLENGTH = 80;

		public const string sOPENFILE_TITLE = "Open file";
		public const string sOPENFILE_FILTER = "All files (*.*)|*.*";
		public const bool bOPENFILE_EXIST = false;
		public const bool bFOLDER_ADDNEW = true;

		public const int iPASSWORD_MAXLENGTH = 25;
		public const string sPASSWORD_DEFAULT = "00000000";
		public const string sPASSWORD_DEFINED = "*****";

		public const string sFONT_DEFAULT = "Microsoft Sans Serif,9.75";
		public const string sFONT_BOLD = "bold";
		public const string sFONT_ITALIC = "italic";
		public const string sFONT_UNDERLINE = "underline";
		public const string sFONT_STRIKEOUT = "strikeout";
		
		public const string sPROPEDITOR_ASSEMBLYNAME = @"SPropEditors52.dll";
		public const string sPROPEDITOR_TYPENAME = @"ElveRo.PG5.PropertyEditor.PropertyEditor";
		#endregion ***** Default Settings *****

		#region ***** History *****

		public const int iHISTORY_DEFAULTCAPACITY = 10;	
	
		#endregion ***** History *****

		#region ***** Help *****

		public const string sHELPTOPIC = @"TPC_PropertyWindow";

		#endregion ***** Help *****

		#region ***** Trace savety switch *****

		public static System.Diagnostics.TraceSwitch XPG_Switch = 
			new System.Diagnostics.TraceSwitch("XPG_TraceSwitch", "XML property grid trace switch");

		#endregion ***** Trace savety switch *****

		#endregion ***** Constants ***** 
	}
	#endregion ***** XPG_Global *****

	#region ***** History *****

	/// <summary>
	/// Storage class for the chaning of properties.
	/// </summary>      
	public class History
	{
		/// <summary>
		/// Local variables
		/// </summary>
		private System.Collections.ArrayList undoStack;
		private System.Collections.ArrayList redoStack;
		private int iStackCapacity;

		/// <summary>
		/// Constructor with default stack size
		/// </summary>
		public History():
			this(XPG_Global.iHISTORY_DEFAULTCAPACITY)
		{
		}
   
		/// <summary>
		/// Constructor with stack size
		/// </summary>
		/// <param name="iStackCapacity">Stack capacity.</param>
		public History(int iStackCapacity)
		{
			this.iStackCapacity = iStackCapacity;
			undoStack = new System.Collections.ArrayList(this.iStackCapacity);
			redoStack = new System.Collections.ArrayList(this.iStackCapacity); 
		}

		/// <summary>
		/// Stores a new history entry + deletes the redo stack
		/// </summary>
		/// <param name="objectToStore">Object to be stored.</param>
		public void Store(object objectToStore)
		{
			// Save the current object in the undo stack
			if (undoStack.Count >= iStackCapacity)
			{
				// When full, the oldest entry at the end is dropped. The newest entries are kept
				// at index 0, so the stack never holds more than iStackCapacity items.
				undoStack.RemoveAt(iStackCapacity - 1);
			}

			// Index 0 is always the most recent state, so Undo and Redo both take from the front.
			undoStack.Insert(0, objectToStore); // To get the lifo structure

			// Remove the redo stack bcs of the new change
			redoStack.Clear();
		}

		/// <summary>
		/// Get the latest history entry + stores the current for redo
		/// </summary>
		/// <param name="objectToUndo">Object to be undone.</param>
		/// <returns>The last entry if available/else null</returns>
		public object Undo(object objectToUndo)
		{
			object objUndo = null;

			// Check if the undo stack is empty
			if (undoStack.Count > 0)
			{
				// The current state is saved for redo before the stored one is taken. The redo
				// stack has no capacity limit, but it can never grow past what undo held.
				redoStack.Insert(0, objectToUndo); // To get the lifo structure
				objUndo = undoStack[0];
				undoStack.RemoveAt(0);				
			}
			// Returns null when nothing is left to undo, so callers must check the result or
			// CanUndo first.
			return objUndo;
		}

		/// <summary>
		/// Redo the latest history entry
		/// </summary>
		/// <param name="objectToRedo">Object to be redone.</param>
		/// <returns></returns>
		public object Redo(object objectToRedo)
		{
			object objRedo = null;

			// Check if the redo stack is empty
			if (redoStack.Count > 0)
			{
				// Save the current object in the undo stack
				if (undoStack.Count >= iStackCapacity)
				{
					// Redo pushes onto the undo stack with the same trimming as Store, but it
					// keeps the remaining redo entries.
					undoStack.RemoveAt(iStackCapacity - 1);
				}

				undoStack.Insert(0, objectToRedo); // To get the lifo structure
				
				objRedo = redoStack[0];
				redoStack.RemoveAt(0);			
			}
			return objRedo;
		}

		/// <summary>
		/// Clears the undo/redo stack
		/// </summary>
		public void Clear()
		{
			undoStack.Clear();
			redoStack.Clear();
		}

		/// <summary>
		/// Return true if undo is possible.
		/// </summary>
		public bool CanUndo
		{
			get
			{
				if (undoStack.Count > 0)
					return true;
				return false;
			}
		}

		/// <summary>
		/// Return true if redo is possible.
		/// </summary>
		public bool CanRedo
		{
			get
			{
				if (redoStack.Count > 0)
					return true;
				return false;
			}
		}
	}

	#endregion ***** History *****

	#region ***** Event Arguments *****
	
	/// <summary>
	/// Property specification event args.
	/// </summary>
	public class PropertySpecEventArgs : EventArgs
	{
		private PropertySpec property;
		private object val;

		public PropertySpecEventArgs(PropertySpec property, object val)
		{
			this.property = property;
			this.val = val;
		}

		public PropertySpec Property
		{
			get { return property; }
		}

		public object Value
		{
			get { return val; }
			set { val = value; }
		}
	}

	#endregion ***** Event Arguments *****
}
