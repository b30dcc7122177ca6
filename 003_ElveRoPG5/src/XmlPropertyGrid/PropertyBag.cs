using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;

namespace ElveRo.PG5.XmlPropertyGrid
{
	/// <summary>
	/// A set of PropertySpec shown by a PropertyGrid as if they were the properties of one object.
	/// The values are not kept here: the grid reads and writes them through the GetValue and
	/// SetValue events (PropertyTable keeps them in a table).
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

			public int IndexOf(PropertySpec value)
			{
				return List.IndexOf(value);
			}

			/// <summary>
			/// Index of the first spec with this Name, -1 if there is none.
			/// </summary>
			public int IndexOf(string name)
			{
				for (int i = 0; i < List.Count; i++)
				{
					if (this[i].Name == name)
						return i;
				}
				return -1;
			}

			public void Remove(PropertySpec value)
			{
				List.Remove(value);
			}
		}

		/// <summary>
		/// Describes one spec to the grid; the grid row is named by PropertySpec.Name.
		/// </summary>
		private class PropertySpecDescriptor : PropertyDescriptor
		{
			private PropertyBag bag;
			private PropertySpec item;

			public PropertySpecDescriptor(PropertySpec item, PropertyBag bag, Attribute[] attrs)
				: base(item.Name, attrs)
			{
				this.bag = bag;
				this.item = item;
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
				object value = GetValue(component);
				return item.DefaultObject != null && value != null && item.DefaultObject.ToString() != value.ToString();
			}

			public override object GetValue(object component)
			{
				PropertySpecEventArgs e = new PropertySpecEventArgs(item, null);
				bag.OnGetValue(e);
				return e.Value;
			}

			/// <summary>
			/// Typed text goes through the property's converter, so its checks refuse a bad value
			/// (Mono's grid hands text on unconverted when the property is a string).
			/// </summary>
			public override void SetValue(object component, object value)
			{
				if (value is string)
					value = Converter.ConvertFrom(value);
				bag.OnSetValue(new PropertySpecEventArgs(item, value));
			}
		}

		private PropertySpecCollection properties;

		public event PropertySpecEventHandler GetValue;
		public event PropertySpecEventHandler SetValue;

		public PropertyBag()
		{
			properties = new PropertySpecCollection();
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

		public override PropertyDescriptorCollection GetProperties()
		{
			return GetProperties(new Attribute[0]);
		}

		/// <summary>
		/// One descriptor per spec, with its category, description, editor, converter and own
		/// attributes (e.g. ReadOnly, Browsable).
		/// </summary>
		public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
		{
			ArrayList props = new ArrayList();
			foreach (PropertySpec spec in properties)
			{
				ArrayList attrs = new ArrayList();
				attrs.Add(new CategoryAttribute(spec.Category));
				attrs.Add(new DescriptionAttribute(spec.Description));
				if (!string.IsNullOrEmpty(spec.EditorTypeName))
					attrs.Add(new EditorAttribute(spec.EditorTypeName, typeof(UITypeEditor)));
				if (!string.IsNullOrEmpty(spec.ConverterTypeName))
					attrs.Add(new TypeConverterAttribute(spec.ConverterTypeName));
				if (spec.Attributes != null)
					attrs.AddRange(spec.Attributes);

				props.Add(new PropertySpecDescriptor(spec, this, (Attribute[])attrs.ToArray(typeof(Attribute))));
			}
			return new PropertyDescriptorCollection((PropertyDescriptor[])props.ToArray(typeof(PropertyDescriptor)));
		}

		public override object GetPropertyOwner(PropertyDescriptor pd)
		{
			return this;
		}

		#endregion
	}
}
