namespace ElveRo.PG5.LanverexPropertyBag
{
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Windows.Forms.Design;
	using ElveRo.PG5.XmlPropertyGrid;

	/// <summary>
	/// Summary description for PropertySpec.
	/// </summary>
	public class PropertySpec
	{
		private string						name;
		private string						type;
		private string						displayName;
		private string						category;
		private string						description;
		private object						value;
		private object						defaultValue;
		private string						editor;
		private string						typeConverter;
		private Attribute[]					attributes;
		private string[]					standardValues;
		/// <summary>
		/// Read by GetStandardValuesExclusive. When false, the grid allows only the listed values.
		/// </summary>
		public bool							IsEditable;

		private object						tag;

		/// <summary>
		/// DisplayName starts equal to name. The type is kept only as its assembly-qualified name
		/// string.
		/// </summary>
		public PropertySpec(string name, Type type)
		{
			this.name = name;
			this.displayName = name;
			this.type = type.AssemblyQualifiedName;
		}

		/// <summary>
		/// When set, these take precedence over the owner's GetStringHandler as the drop-down list.
		/// </summary>
		public string[] StandardValues
		{
			get
			{
				return standardValues;
			}
			set
			{
				standardValues = value;
			}
		}

		public string Name
		{
			get
			{
				return this.name;
			}
			set
			{
				this.name = value;
			}
		}

		public object Value
		{
			get
			{
				return value;
			}
			set
			{
				this.value = value;
			}
		}

		public Attribute[] Attributes
		{
			get
			{
				return attributes;
			}
			set
			{
				attributes = value;
			}
		}

		public string Category
		{
			get
			{
				return category;
			}
			set
			{
				category = value;
			}
		}

		public string ConverterTypeName
		{
			get
			{
				return typeConverter;
			}
			set
			{
				typeConverter = value;
			}
		}

		public object DefaultValue
		{
			get
			{
				return defaultValue;
			}
			set
			{
				defaultValue = value;
			}
		}

		public string Description
		{
			get
			{
				return description;
			}
			set
			{
				description = value;
			}
		}

		public string EditorTypeName
		{
			get
			{
				return editor;
			}
			set
			{
				editor = value;
			}
		}

		public string DisplayName
		{
			get
			{
				return displayName;
			}
			set
			{
				displayName = value;
			}
		}

		public string TypeName
		{
			get	{ return type; }
			set	{ type = value; }
		}

		public object Tag
		{
			get	{ return tag; }
			set	{ tag = value; }
		}
	}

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
			get
			{
				return property;
			}
		}

		public object Value
		{
			get
			{
				return val;
			}
			set
			{
				val = value;
			}
		}
	}

	/// <summary>
	/// A named set of PropertySpec shown by a PropertyGrid as if they were the properties of one
	/// object. Values go through the GetValue and SetValue events; texts, modal editing and error
	/// messages are left to the host's handlers.
	/// </summary>
	public class PropertyBag : CustomTypeDescriptor
	{
		/// <summary>
		/// The specs of a bag, found by index or by their Name.
		/// </summary>
		public class PropertySpecCollection : CollectionBase
		{
			public PropertySpec this[int index]
			{
				get { return (PropertySpec)List[index]; }
				set { List[index] = value; }
			}

			public int Add(PropertySpec value)
			{
				return List.Add(value);
			}

			/// <summary>
			/// Index of the first spec with this Name, -1 if there is none.
			/// </summary>
			public int IndexOf(string name)
			{
				int index = 0;
				foreach (PropertySpec spec in List)
				{
					if (spec.Name == name)
						return index;
					index++;
				}
				return -1;
			}

			public void Remove(PropertySpec value)
			{
				List.Remove(value);
			}
		}

		/// <summary>
		/// Describes one spec of a bag to the grid; the grid row is named by the spec's Name.
		/// </summary>
		public class PropertySpecDescriptor : PropertyDescriptor
		{
			private PropertyBag bag;
			private PropertySpec item;

			public PropertySpecDescriptor(PropertySpec item, PropertyBag bag, string name, Attribute[] attrs)
				: base(name, attrs)
			{
				this.bag = bag;
				this.item = item;
			}

			public PropertyBag Bag
			{
				get { return bag; }
			}

			public PropertySpec PropertySpec
			{
				get { return item; }
			}

			public string[] StandardValues
			{
				get { return item.StandardValues; }
			}

			public override Type ComponentType
			{
				get { return item.GetType(); }
			}

			public override bool IsReadOnly
			{
				get { return Attributes.Matches(ReadOnlyAttribute.Yes); }
			}

			public override Type PropertyType
			{
				get { return Type.GetType(item.TypeName); }
			}

			public override bool CanResetValue(object component)
			{
				return false;
			}

			public override void ResetValue(object component)
			{
			}

			/// <summary>
			/// A value other than the spec's default is shown in bold.
			/// </summary>
			public override bool ShouldSerializeValue(object component)
			{
				return item.DefaultValue != null && !item.DefaultValue.Equals(GetValue(component));
			}

			public override object GetValue(object component)
			{
				PropertySpecEventArgs e = new PropertySpecEventArgs(item, item.Value);
				bag.OnGetValue(e);
				return e.Value;
			}

			public override void SetValue(object component, object value)
			{
				bag.OnSetValue(new PropertySpecEventArgs(item, value));
			}
		}

		private string name;
		private PropertySpecCollection properties = new PropertySpecCollection();

		public GetStringDelegate GetStringHandler;
		public ModalEditorDelegate ModalEditorHandler;
		public ShowErrorDelegate ShowErrorHandler;

		public event PropertySpecValueDelegate GetValue;
		public event PropertySpecValueDelegate SetValue;

		public PropertyBag(string name)
		{
			this.name = name;
		}

		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		public PropertySpecCollection Properties
		{
			get { return properties; }
		}

		protected virtual void OnGetValue(PropertySpecEventArgs e)
		{
			if (GetValue != null)
				GetValue(this, e);
		}

		protected virtual void OnSetValue(PropertySpecEventArgs e)
		{
			if (SetValue != null)
				SetValue(this, e);
		}

		#region CustomTypeDescriptor

		/// <summary>
		/// The bag's Name is what the grid shows for the selected object.
		/// </summary>
		public override string GetComponentName()
		{
			return name;
		}

		public override PropertyDescriptorCollection GetProperties()
		{
			return GetProperties(new Attribute[0]);
		}

		/// <summary>
		/// One descriptor per spec, built as PropertyBagConverter builds them but on the spec
		/// itself, so its StandardValues and IsEditable reach the converters.
		/// </summary>
		public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
		{
			ArrayList props = new ArrayList();
			foreach (PropertySpec spec in properties)
			{
				ArrayList attrs = new ArrayList();
				attrs.Add(new CategoryAttribute(spec.Category));
				attrs.Add(new DisplayNameAttribute(spec.DisplayName));
				attrs.Add(new DescriptionAttribute(spec.Description));
				if (spec.EditorTypeName != null)
					attrs.Add(new EditorAttribute(spec.EditorTypeName, typeof(System.Drawing.Design.UITypeEditor)));
				if (spec.ConverterTypeName != null)
					attrs.Add(new TypeConverterAttribute(spec.ConverterTypeName));
				if (spec.Attributes != null)
					attrs.AddRange(spec.Attributes);

				props.Add(new PropertySpecDescriptor(spec, this, spec.Name, (Attribute[])attrs.ToArray(typeof(Attribute))));
			}
			return new PropertyDescriptorCollection((PropertyDescriptor[])props.ToArray(typeof(PropertyDescriptor)));
		}

		public override object GetPropertyOwner(PropertyDescriptor pd)
		{
			return this;
		}

		#endregion
	}

	public class PropertyTable : PropertyBag
	{
		/// <summary>
		/// Values are keyed by PropertySpec.Name. A name never set reads back as null.
		/// </summary>
		private Hashtable  propValues;

		public PropertyTable(string name) : base(name)
		{
			propValues = new Hashtable();
		}

		public object this[string key]
		{
			get
			{
				return propValues[key];
			}
			set
			{
				propValues[key] = value;
			}
		}
		
		protected override void OnGetValue(PropertySpecEventArgs e)
		{
			// The stored value is filled in before the base call, so base handlers see it and may
			// replace it.
			e.Value = propValues[e.Property.Name];
			base.OnGetValue(e);
		}

		protected override void OnSetValue(PropertySpecEventArgs e)
		{
		   // Stored before the base call, so base handlers run with the table already updated.
		   propValues[e.Property.Name] = e.Value;	
			base.OnSetValue(e);
		}
	}

	public class PropertyBagUtils
	{
		/// <summary>
		/// This sets the private serviceProvider field of the grid's internal PropertyGridView by
		/// reflection. If that field isn't found, GetField returns null and SetValue throws. Only
		/// the first view found is changed.
		/// </summary>
		public static void InitPropertyGrid(PropertyGrid propertyGrid)
		{
			propertyGrid.PropertySort = PropertySort.Categorized;
			propertyGrid.ToolbarVisible = false;

			foreach (Control c in propertyGrid.Controls)
			{
				if (c.GetType().FullName == "System.Windows.Forms.PropertyGridInternal.PropertyGridView")
				{
					c.GetType().GetField("serviceProvider", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(c, (IServiceProvider)(new PropertyBagUIServiceProvider(propertyGrid)));
					return;
				}
			}
		}

		/// <summary>
		/// Returns false when DocComment, PropertyGridView or the userSized field can't be found,
		/// and then nothing is changed.
		/// </summary>
		public static bool SetDescriptionHeight(PropertyGrid propertyGrid, int height)
		{
			Control docComment = null;
			Type docCommentType = null;
			Control propValuesView = null;

			//## get the 2 controls of the propertyGrid
			foreach (Control c in propertyGrid.Controls)
			{
				Type controlType = c.GetType();
				if (controlType.Name == "DocComment")
				{
					docComment = c;
					docCommentType = controlType;
				}
				else if (controlType.Name == "PropertyGridView")
				{
					propValuesView = c;
				}
			}

			if (docComment == null || propValuesView == null) return false;

			// get the base "userSized" flag
			System.Reflection.FieldInfo userSizedField = docCommentType.BaseType.GetField("userSized", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
			if (userSizedField == null) return false;
			
			//## this flag must be defined as false to be able to modify the initial height of the doc comment (in DocComment.OnFontChanged()).
			//## but this flag is true when the user uses the grip (extreme right bottom corner of the doc comment) to resize manually.
			//## so force this flag to true.
			userSizedField.SetValue(docComment, true);

			//## this is the hack : maximize the size of the bottom pane we don't want to be cut
			int padding = height - docComment.Height;
			// For example, height 100 with a current height of 60 gives padding 40. The
			// description moves up 40, and the grid view loses 40, only if the description's top
			// would stay below the view's top. A smaller height gives a negative padding and
			// reverses the move.
			if (docComment.Top - padding > propValuesView.Top)
			{
				docComment.Height = height;
				docComment.Top -= padding;
				propValuesView.Height -= padding;
				propValuesView.Refresh();
			}

			return true;
		}

		/// <summary>
		/// Returns -1 when the grid has no DocComment control.
		/// </summary>
		public static int GetDescriptionHeight(PropertyGrid propertyGrid)
		{
			foreach (Control c in propertyGrid.Controls)
			{
				if (c.GetType().Name == "DocComment")
				{
					return c.Height;
				}
			}

			return -1;
		}

		/// <summary>
		/// Returns null for a null context or instance, or when the instance isn't a PropertyBag.
		/// With a multiple selection, only the first selected object's bag is used.
		/// </summary>
		public static PropertyBag GetPropertyBag(ITypeDescriptorContext context)
		{
			if (context == null || context.Instance == null)
				return null;

			// normally, NetComponentEditor.Instance is a PropertyBag, but when we select multiple items, it is object[]; so we need to handle this case
			PropertyBag propertyBag = null;

			if (IsMergedProperty(context))
				propertyBag = ((object[])context.Instance)[0] as PropertyBag;
			else
				propertyBag = context.Instance as PropertyBag;

			return propertyBag;
		}

		public static bool IsMergedProperty(ITypeDescriptorContext context)
		{
			if (context == null) return false;

			// Detection relies on the runtime type name of the grid's internal entry class.
			return context.GetType().Name == "MultiPropertyDescriptorGridEntry";
		}
	}

	public class PropertyBagStandardValuesConverter : StringConverter
	{
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		/// <summary>
		/// Sources are tried in order: the spec's StandardValues, then GetStringHandler's text
		/// split on ';'. For example, "A;B;C" gives three entries. An empty or null result leaves
		/// the list empty.
		/// </summary>
		public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			PropertyBag onwer = PropertyBagUtils.GetPropertyBag(context);

			string[] arr = null;

			if (PropertyBagUtils.IsMergedProperty(context))
			{
				PropertyDescriptor selProperty = context.PropertyDescriptor;
				// For a multiple selection, the spec is looked up by descriptor name in the first
				// selected bag.
				int index = onwer.Properties.IndexOf(selProperty.Name);
				arr = onwer.Properties[index].StandardValues;
			}
			else
			{
				PropertyBag.PropertySpecDescriptor propDscrptr = context.PropertyDescriptor as PropertyBag.PropertySpecDescriptor;
				if (propDscrptr != null)
					arr = propDscrptr.StandardValues;
			}

			if (arr == null)
			{
				if (onwer.GetStringHandler != null)
				{
					string values = onwer.GetStringHandler.Invoke(context, null);
					if (!string.IsNullOrEmpty(values))
					{
						arr = values.Split(';');
					}
				}
			}

			return new TypeConverter.StandardValuesCollection(arr);
		}

		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			// Descriptors that aren't a PropertySpecDescriptor, including merged ones, are always
			// exclusive. Free text is only accepted for a single spec with IsEditable set.
			PropertyBag.PropertySpecDescriptor propertySpec = context.PropertyDescriptor as PropertyBag.PropertySpecDescriptor;
			if (propertySpec == null)
				return true;
			return !propertySpec.PropertySpec.IsEditable;
		}
	}
}
