using System;
using System.Drawing;
using System.Drawing.Printing;

namespace ElveRo.PG5.Printing
{
	/// <summary>
	/// Print settings kept per kind of document (file given to PrintManager): page orientation and
	/// margins, and where the preview and page setup windows were last shown. A document that needs
	/// more derives from this class; it is stored with a SoapFormatter, so no generic fields.
	/// </summary>
	[Serializable]
	public class SpecificPrintSettings
	{
		public FormSettings PrintPreviewFormSettings = new FormSettings();
		public Point setupDialogLocation;

		/// <summary>
		/// Null until page settings have been stored once; the page settings then stay as they are.
		/// </summary>
		public Margins Margins;
		public bool Landscape;

		public virtual void UpdatePageSettingsWithSpecificSettings(PageSettings pageSettings)
		{
			if (Margins == null)
				return;
			pageSettings.Landscape = Landscape;
			pageSettings.Margins = (Margins)Margins.Clone();
		}

		public virtual void UpdateSpecificSettingWithPageSettings(PageSettings pageSettings)
		{
			Landscape = pageSettings.Landscape;
			Margins = (Margins)pageSettings.Margins.Clone();
		}
	}
}
