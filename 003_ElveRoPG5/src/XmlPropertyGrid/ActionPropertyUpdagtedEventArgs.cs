/*
 * Carries the details of one property update to event handlers: the old and new property XML
 * elements, the slot, its category and full path, and the property name. All of these are fixed by
 * the constructor and exposed read-only.
 */
using System;
using System.Xml;

namespace ElveRo.PG5.XmlPropertyGrid
{
	public class ActionPropertyUpdagtedEventArgs : EventArgs
	{
		private XmlElement xOldProperties;
		private XmlElement xNewProperty;
		private string slot;
		private string slotCategory;
		private string slotFullPath;
		private string propertyName;
		private string objectName;

		public ActionPropertyUpdagtedEventArgs(
			XmlElement xOldProperties,
			XmlElement xNewProperties,
			string slot,
			string slotCategory,
			string slotFullPath,
			string propertyName)
		{
			this.xOldProperties = xOldProperties;
			this.xNewProperty = xNewProperties;
			this.slot = slot;
			this.slotCategory = slotCategory;
			this.slotFullPath = slotFullPath;
			this.propertyName = propertyName;
			// ObjectName is not a constructor argument, so it starts null and is the only value
			// that can be assigned after construction.
			this.objectName = null;
		}

		public XmlElement OldProperties
		{
			get { return xOldProperties; }
		}

		public XmlElement NewProperties
		{
			get { return xNewProperty; }
		}

		public string Slot
		{
			get { return slot; }
		}

		public string SlotCategory
		{
			get { return slotCategory; }
		}

		public string SlotFullPath
		{
			get { return slotFullPath; }
		}

		public string PropertyName
		{
			get { return propertyName; }
		}

		public string ObjectName
		{
			get { return objectName; }
			set { objectName = value; }
		}
	}
}
