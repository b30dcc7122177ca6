using System;
using System.ComponentModel;
using System.Linq;

namespace WebCommUtils
{
    /// <summary>
    /// Orders a property grid's properties by their PropertyOrder attribute (no attribute sorts
    /// last), then by name.
    /// </summary>
    public class PropertySorter : ExpandableObjectConverter
    {
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(value, attributes);
            string[] names = properties.Cast<PropertyDescriptor>()
                .OrderBy(p => p.Attributes[typeof(PropertyOrderAttribute)] is PropertyOrderAttribute order ? order.Order : int.MaxValue)
                .ThenBy(p => p.Name)
                .Select(p => p.Name)
                .ToArray();
            return properties.Sort(names);
        }
    }

    /// <summary>
    /// Position of a property in a grid that uses PropertySorter.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class PropertyOrderAttribute : Attribute
    {
        public int Order { get; private set; }

        public PropertyOrderAttribute(int order)
        {
            Order = order;
        }
    }
}
