/*
 * Holds a category's name and its read-only and visible flags, and can parse either flag from a
 * string.
 */
namespace ElveRo.PG5.XmlPropertyGrid
{
	public struct XMLPropertyCategory
	{
		private string sCategoryName;
		private bool bReadOnly;
		private bool bVisible;

		public XMLPropertyCategory(string sCategoryName, bool bReadOnly, bool bVisible)
		{
			this.sCategoryName = sCategoryName;
			this.bReadOnly = bReadOnly;
			this.bVisible = bVisible;
		}

		public string CategoryName
		{
			get { return sCategoryName; }
			set { sCategoryName = value;}
		}

		public bool ReadOnly
		{
			get { return bReadOnly; }
			set { bReadOnly = value; }
		}

		public bool Visible
		{
			get { return bVisible; }
			set { bVisible = value; }
		}

		public void SetReadOnly(string sReadOnly)
		{
			// Only the exact strings "True", "true" or "1" set read-only, so null, "TRUE" or "yes"
			// all leave it false.
			bReadOnly = false;
			if ((sReadOnly == "True") || ((sReadOnly == "true")) || (sReadOnly == "1"))
				bReadOnly = true;
		}

		public void SetVisible(string sVisible)
		{
			// Visibility defaults to true, and only "False", "false" or "0" hide the category, so
			// null or an unrecognized string keeps it visible.
			bVisible = true;
			if ((sVisible == "False") || ((sVisible == "false")) || (sVisible == "0"))
				bVisible = false;
		}
	}
}
