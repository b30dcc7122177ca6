using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Globalization;
using System.Reflection;

using ElveRo.PG5.Properties;

namespace ElveRo.PG5.LanverexPropertyBag
{
	/// <summary>
	/// Modal style makes the grid show an ellipsis button. Without a host handler the edit leaves
	/// the value unchanged.
	/// </summary>
	public class PropertyBagModalEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

	    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			PropertyBag bag = PropertyBagUtils.GetPropertyBag(context);
			// If implemented, call the editor handler, else just return value unchanged.
			if (bag != null && bag.ModalEditorHandler != null)
				return bag.ModalEditorHandler(context, provider, value);
			else
				return value;
		}
	}

	public class PropertyBagEnumConverter : EnumConverter
	{
		protected string[] m_sValues;
		private ITypeDescriptorContext m_context;
		
		public PropertyBagEnumConverter(Type type) : base(type)
		{
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
		{
			return destType == typeof(string);
		}
		
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, Object value, Type destType)
		{
			// Save context for possible future use when context is null.
			if (context != null && m_context == null)
				m_context = context;
			// The grid may call with a null context. The first non-null context is reused so the
			// host string lookup still has a context.
			if (context == null)
				context = m_context;
		    
			// Default for null or not valid, (-1), value is empty string.
			if (value == null || ((Int32)value < 0))
				return string.Empty;
			
			// Fetch array of member strings from PropertyBag, first time through. Note that since the
			// PropertyBag instance is shared by each property, this will only occur once per property.
			if (context != null)
			{
				PropertyBag bag = PropertyBagUtils.GetPropertyBag(context);
				// The handler is asked only while m_sValues is null, so a cached list is never
				// refreshed. A rejected or empty list means the host is asked again on the next
				// call.
				if (m_sValues == null && bag != null && bag.GetStringHandler != null)
				{
					string names = bag.GetStringHandler(context, value);
					
					if (!string.IsNullOrEmpty(names))
					{
						// The host returns all display names in one string separated by
						// semicolons. The array is kept only if it has one entry per enum member.
						// GetFields also returns the enum's instance field, hence the count minus
						// one. For a three-member enum, "A;B;C" is kept and "A;B" is dropped.
						m_sValues = names.Split(new char[] { ';' });
						// Clear array if it doesn't have the proper number of members.
						if (m_sValues.Length != EnumType.GetFields().Length - 1)
							m_sValues = null;
					}
				}
			}

			// If we have an array of strings, return the value member directly.
			if (m_sValues != null && ((Int32)value < m_sValues.Length))
				return m_sValues[(Int32)value];

			// Otherwise fetch string from Description attribute.
			DescriptionAttribute descr = (DescriptionAttribute)Attribute.GetCustomAttribute
				(EnumType.GetField(Enum.GetName(EnumType, value)), typeof(DescriptionAttribute));
			if (descr != null)
				return descr.Description;
			else
				return value.ToString();
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type srcType)
		{
			return srcType == typeof(string);
		}
		
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, Object value)
		{
			// Matching order is host strings, then Description text, then the member name. A
			// host-string match returns the index as an Int32, not the enum value.
			if (m_sValues != null)
				for (int iIndex = 0; iIndex < m_sValues.Length; iIndex++)
					if ((string)value == m_sValues[iIndex])
						return iIndex;
			
			foreach(FieldInfo fi in EnumType.GetFields())
			{
				DescriptionAttribute descr = (DescriptionAttribute)Attribute.GetCustomAttribute(fi, typeof(DescriptionAttribute));
				if (descr != null && (string)value == descr.Description)
				    return Enum.Parse(EnumType, fi.Name);
			}
			// Text that matches nothing throws ArgumentException, and the grid shows that as its
			// error dialog.
			return Enum.Parse(EnumType, (string)value);
		}
	}

	// Because the PG5 interface does not support design-mode properties without
	// a valid UI service, this class provides a basic service to allow dialog
	// boxes to display. If ShowDialog is called for the .NET Framework property
	// grid error dialog, intercept it for custom processing. Otherwise call the
	// default implementation.
	
	class PropertyBagUIService : System.Windows.Forms.Design.IUIService
	{
		private PropertyGrid propertyGrid;	// Active property grid
		private IDictionary styles;			// Styles dictionary

		// Construct with specified PropertyGrid as owner for dialogs.
		public PropertyBagUIService(PropertyGrid grid)
		{
			propertyGrid = grid;
		}
		
		// Ignore requests.
		public bool CanShowComponentEditor(object component)
		{
			return false;
		}

		public IWin32Window GetDialogOwnerWindow()
		{
			return propertyGrid;
		}
		
		public void SetUIDirty()
		{
			// Only dialog display, the owner window and Styles are supported. Other IUIService
			// calls throw NotSupportedException.
			throw new NotSupportedException();
		}

		public bool ShowComponentEditor(object component, IWin32Window parent)
		{
			throw new NotSupportedException();
		}

		public DialogResult ShowDialog(Form form)
		{
			// This should never occur, but just in case, avoid crashing.
			if (form == null)
				return DialogResult.Cancel;
		    // Check type name to see if this is indeed an error dialog and only then use the custom handler.
		    if (form.GetType().FullName == "System.Windows.Forms.PropertyGridInternal.GridErrorDlg")
		    {
		        // The failing property is taken to be the selected grid item. Only properties
		        // built by PropertyBagConverter carry a bag and reach the host handler.
		        PropertyBag.PropertySpecDescriptor pDescr = propertyGrid.SelectedGridItem.PropertyDescriptor 
		            as PropertyBag.PropertySpecDescriptor;
		        if (pDescr != null)
		        {
		            PropertyBag bag = pDescr.Bag;
		            if (bag.ShowErrorHandler != null)
		            {
		                string details = "";
		                // Extract details text from dialog window if possible.
		                FieldInfo fieldinfo = form.GetType().GetField("details",
		                                                              BindingFlags.Instance | BindingFlags.NonPublic);
		                // This reads a private field of the framework dialog. If the field or text
		                // box is absent, the handler gets an empty details string.
		                if (fieldinfo != null)
		                {
		                    TextBox box = fieldinfo.GetValue(form) as TextBox;
		                    if (box != null)
		                        details = box.Text;
		                }
		                return bag.ShowErrorHandler(propertyGrid, details, pDescr);
		            }
		        }
		    }
		    // Other dialogs, or a bag without an error handler, show normally with the grid as
		    // owner.
		    return form.ShowDialog(propertyGrid);
		}

		public void ShowError(Exception ex, String message)
		{
			throw new NotSupportedException();
		}

		public void ShowError(Exception ex)
		{
			throw new NotSupportedException();
		}

		public void ShowError(string message)
		{
			throw new NotSupportedException();
		}

		public DialogResult ShowMessage(string message, string caption, MessageBoxButtons buttons)
		{
			throw new NotSupportedException();
		}

		public void ShowMessage(string message, string caption)
		{
			throw new NotSupportedException();
		}

		public void ShowMessage(string message)
		{
			throw new NotSupportedException();
		}

		public bool ShowToolWindow(Guid toolWindow)
		{
			throw new NotSupportedException();
		}

		// Lazily create dictionary.
		public IDictionary Styles
		{
			get { if (styles == null) styles = new Hashtable(); return styles; }
		}
	}

	// Service provider to return UI service.
	class PropertyBagUIServiceProvider : IServiceProvider
	{
		private PropertyBagUIService service;

		// Save owner property grid with service instance.
		public PropertyBagUIServiceProvider(PropertyGrid grid)
		{
			service = new PropertyBagUIService(grid);
		}

		// Return service for UI requests.
		public Object GetService(Type serviceType)
		{
			// Only IUIService is supplied. Every other request gets null, so callers fall back to
			// their defaults.
			if (serviceType == typeof(System.Windows.Forms.Design.IUIService))
				return service;
			else
				return null;
		}
	}

	public class PropertyBagConverter : ExpandableObjectConverter
	{
		//Called to get the properties of a value type.
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, Object value, Attribute[] attributes)
		{
			// The value must be a PropertyBag, otherwise the cast throws InvalidCastException.
			PropertyBag bag = (PropertyBag)value;
			ArrayList props = new ArrayList();
			ArrayList attrs = new ArrayList();
			foreach (PropertySpec spec in bag.Properties)
			{
				// One list is reused for every spec. ToArray takes a copy before the next
				// iteration clears it.
				attrs.Clear();
				// We could create TypeConverter and Editor attributes based on the strings provided here,
				// however, there's no easy way to include the Tag property. The design choice here is to
				// allocate these based on the types in the PropertySpec, not the type name strings.
				attrs.Add(new CategoryAttribute(spec.Category));
				attrs.Add(new DisplayNameAttribute(spec.DisplayName));
				attrs.Add(new DescriptionAttribute(spec.Description));
				// Editor and converter are given by type name. They are resolved only when the
				// grid needs them.
				if (spec.EditorTypeName != null)
					attrs.Add(new EditorAttribute(spec.EditorTypeName, typeof(UITypeEditor)));
				if (spec.ConverterTypeName != null)
					attrs.Add(new TypeConverterAttribute(spec.ConverterTypeName));
				if (spec.Attributes != null && spec.Attributes.Length > 0)
					attrs.AddRange(spec.Attributes);

				Attribute[] attrArray = (Attribute[])attrs.ToArray(typeof(Attribute));
				// Type.GetType needs an assembly-qualified name for types outside mscorlib and
				// this assembly. Otherwise it returns null.
				PropertySpec propertyCopy = new PropertySpec(spec.Name, Type.GetType(spec.TypeName));
				propertyCopy.Value = spec.Value;
				propertyCopy.DefaultValue = spec.DefaultValue;
				propertyCopy.Tag = spec.Tag;
				PropertyBag.PropertySpecDescriptor descr = new PropertyBag.PropertySpecDescriptor(propertyCopy, bag, propertyCopy.Name, attrArray);
				props.Add(descr);
			}

			return new PropertyDescriptorCollection((PropertyDescriptor[])props.ToArray(typeof(PropertyDescriptor)));
		}

		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return false;
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType)
		{
			if (destType == typeof(string) && value is PropertyBag)
			{
				PropertyBag.PropertySpecDescriptor pDescr = context.PropertyDescriptor as PropertyBag.PropertySpecDescriptor;
				if (pDescr != null)
				{
					// If hook implemented, return string. Otherwise use name.
					PropertyBag bag = pDescr.Bag;
					if (bag.GetStringHandler != null)
					{
						string s = bag.GetStringHandler(context, value);
						if (!string.IsNullOrEmpty(s))
							return s;
					}
					// If there is no hook, or it returns empty, the property name is shown instead
					// of the type name.
					return pDescr.Name;
				}
			}
			return base.ConvertTo (context, culture, value, destType);

		}
	}
}
