/*
 * Holds a window's location, size and state, and is marked serializable. The constructor fills
 * them with the PE_Global print-preview defaults and Normal state.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace ElveRo.PG5.Printing
{
	[Serializable]
	public class FormSettings
	{
		public Point WindowLocation;
		public Size WindowSize;
		public FormWindowState WindowState;

		public FormSettings()
		{
			WindowLocation = new Point(PE_Global.iPrintPreviewX, PE_Global.iPrintPreviewY);
			WindowSize = new Size(PE_Global.iPrintPreviewWidth, PE_Global.iPrintPreviewHeight);
			WindowState = FormWindowState.Normal;
		}
	}
}
