/*
 * Carries a property identifier to help-request handlers, which can also replace it.
 */
using System;

namespace ElveRo.PG5.XmlPropertyGrid
{
	public class PropertyHelpEventArgs : EventArgs
	{
		private string sPropertyID;

		public PropertyHelpEventArgs(string sPropertyID)
		{
			this.sPropertyID = sPropertyID;
		}

		public string PropertyID
		{
			get { return sPropertyID; }
			set { sPropertyID = value; }
		}
	}
}
