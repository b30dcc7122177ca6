/*
 * A user control with a text box and a "+" button. The button opens a context menu, and each menu
 * item appends a percent placeholder code to the text box, with the item labels spelling out what
 * each code means. Text reads and writes the text box directly, so the control's text is whatever
 * the user typed plus the appended codes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ElveRo.PG5.Printing
{
	public class SubstituteSymbol : System.Windows.Forms.UserControl
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		private System.Windows.Forms.Button button;
		private System.Windows.Forms.TextBox textBox;
		private System.Windows.Forms.ContextMenu contextMenuSubstituteSymbol;
		private System.Windows.Forms.MenuItem menuFileName;
		private System.Windows.Forms.MenuItem menuPageNumber;
		private System.Windows.Forms.MenuItem menuPrintDate;
		private System.Windows.Forms.MenuItem menuPrintTime;
		private System.Windows.Forms.MenuItem menuUserName;
		private System.Windows.Forms.MenuItem menuProjectName;
		private System.Windows.Forms.MenuItem menuCPUName;


		public SubstituteSymbol()
		{

			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}


		/// <summary>
		/// Browsable(true) lists the overridden Text in the designer's property grid. Values pass
		/// straight through to the inner text box.
		/// </summary>
		[Browsable(true)]
		public override string Text
		{
			get
			{
				return textBox.Text;
			}
			set
			{
				textBox.Text = value;
			}
		}

		private void button_Click(object sender, EventArgs e)
		{
			// The position is relative to the button: x equals its width and y is 0, so the menu
			// opens at its top-right corner.
			contextMenuSubstituteSymbol.Show((Control)sender, new Point(((Button)sender).Width, 0));
		}

		/// <summary>
		/// Each handler appends at the end of the text, not at the caret. Codes are case-sensitive:
		/// %P is page number, %p is project name.
		/// </summary>
		private void menuFileName_Click(object sender, EventArgs e)
		{
			textBox.Text += "%f";
		}

		private void menuPageNumber_Click(object sender, EventArgs e)
		{
			textBox.Text += "%P";
		}

		private void menuPrintDate_Click(object sender, EventArgs e)
		{
			textBox.Text += "%D";
		}

		private void menuPrintTime_Click(object sender, EventArgs e)
		{
			textBox.Text += "%T";
		}

		private void menuUserName_Click(object sender, EventArgs e)
		{
			textBox.Text += "%u";
		}

		private void menuProjectName_Click(object sender, EventArgs e)
		{
			textBox.Text += "%p";
		}

		private void menuCPUName_Click(object sender, EventArgs e)
		{
			textBox.Text += "%c";
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Designer components are released only on an explicit Dispose, not during
			// finalization.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.button = new System.Windows.Forms.Button();
            this.textBox = new System.Windows.Forms.TextBox();
            this.contextMenuSubstituteSymbol = new System.Windows.Forms.ContextMenu();
            this.menuFileName = new System.Windows.Forms.MenuItem();
            this.menuPageNumber = new System.Windows.Forms.MenuItem();
            this.menuPrintDate = new System.Windows.Forms.MenuItem();
            this.menuPrintTime = new System.Windows.Forms.MenuItem();
            this.menuUserName = new System.Windows.Forms.MenuItem();
            this.menuProjectName = new System.Windows.Forms.MenuItem();
            this.menuCPUName = new System.Windows.Forms.MenuItem();
            this.SuspendLayout();
            // 
            // button
            // 
            this.button.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.button.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.button.Location = new System.Drawing.Point(217, 1);
            this.button.Name = "button";
            this.button.Size = new System.Drawing.Size(20, 20);
            this.button.TabIndex = 2;
            this.button.Text = "+";
            this.button.Click += new System.EventHandler(this.button_Click);
            // 
            // textBox
            // 
            this.textBox.Location = new System.Drawing.Point(9, 1);
            this.textBox.Name = "textBox";
            this.textBox.Size = new System.Drawing.Size(200, 20);
            this.textBox.TabIndex = 1;
            // 
            // contextMenuSubstituteSymbol
            // 
            this.contextMenuSubstituteSymbol.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuFileName,
            this.menuPageNumber,
            this.menuPrintDate,
            this.menuPrintTime,
            this.menuUserName,
            this.menuProjectName,
            this.menuCPUName});
            // 
            // menuFileName
            // 
            this.menuFileName.Index = 0;
            this.menuFileName.Text = "%f = File name";
            this.menuFileName.Click += new System.EventHandler(this.menuFileName_Click);
            // 
            // menuPageNumber
            // 
            this.menuPageNumber.Index = 1;
            this.menuPageNumber.Text = "%P = Page number";
            this.menuPageNumber.Click += new System.EventHandler(this.menuPageNumber_Click);
            // 
            // menuPrintDate
            // 
            this.menuPrintDate.Index = 2;
            this.menuPrintDate.Text = "%D = Print date";
            this.menuPrintDate.Click += new System.EventHandler(this.menuPrintDate_Click);
            // 
            // menuPrintTime
            // 
            this.menuPrintTime.Index = 3;
            this.menuPrintTime.Text = "%T = Print time";
            this.menuPrintTime.Click += new System.EventHandler(this.menuPrintTime_Click);
            // 
            // menuUserName
            // 
            this.menuUserName.Index = 4;
            this.menuUserName.Text = "%u = Registered user name";
            this.menuUserName.Click += new System.EventHandler(this.menuUserName_Click);
            // 
            // menuProjectName
            // 
            this.menuProjectName.Index = 5;
            this.menuProjectName.Text = "%p = Project name";
            this.menuProjectName.Click += new System.EventHandler(this.menuProjectName_Click);
            // 
            // menuCPUName
            // 
            this.menuCPUName.Index = 6;
            this.menuCPUName.Text = "%c = Device name";
            this.menuCPUName.Click += new System.EventHandler(this.menuCPUName_Click);
            // 
            // SubstituteSymbol
            // 
            this.Controls.Add(this.button);
            this.Controls.Add(this.textBox);
            this.Name = "SubstituteSymbol";
            this.Size = new System.Drawing.Size(247, 22);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
	}
}
