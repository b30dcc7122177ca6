/*
 * Runs a five-page wizard (device, source, target, generate, result) on a tab control whose tab
 * headers are hidden, so pages change only through Next, Back, the owner-drawn side list or the
 * end of generation. All paths go through SelectPage, and the resulting tab change calls the
 * matching update*PageControls method, which copies the shared _wizardManager.Pg5Device model into
 * the controls. Control events write user input back into that model. Every DeviceException is
 * routed to displayError, which shows the message and marks the control tied to its error code.
 * The code casts between tab indexes and Pages values, so tab order and those values must match.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZALRIVO.PG5.Addon.EasyUpdateWizard.Model;
using ZALRIVO.PG5.Addon.EasyUpdateWizard.Properties;
using System.IO;


namespace ZALRIVO.PG5.Addon.EasyUpdateWizard
{
    /// <summary>
    /// EasyUpdate Wizard main dialog.
    /// </summary>
    public partial class mainFrm : Form
    {
        /// <summary>
        /// Help manager whose language is set in the constructor and set again, along with the help
        /// files, on every ShowHelp call.
        /// </summary>
        ElveRo.PG5.HelpManagement.HelpManager _helpMan = new ElveRo.PG5.HelpManagement.HelpManager();

        /// <summary>
        /// Index of the page the wizard treats as current; Next, Back, the side list and the end of
        /// generation change it, and SelectPage may refuse the new value.
        /// </summary>
        int _currentpage;
        /// <summary>
        /// Set once a page at or past the Generate page (TabCount - 2) has been shown and never
        /// cleared; until then the side list is disabled, so pages cannot be skipped by clicking
        /// it.
        /// </summary>
        bool _enablejump;
        /// <summary>
        /// Created on first use in SetLanguage and passed to the wizard manager, so it must exist
        /// before that manager is built.
        /// </summary>
        ElveRo.PG5.LanguageManagement.LanguageManager _languageManager;

        //modal support class which handles device settings
        private WizardManager _wizardManager; 

        //! \brief Constructor.
        public mainFrm(string[] args)
        {
            // Must come first: SetLanguage translates the controls this call creates.
            InitializeComponent();
            
            // Runs before the wizard manager is created because the manager takes _languageManager
            // in its constructor.
            SetLanguage();

            //prepare the wizard manager with the language text object
            _wizardManager = new WizardManager( _languageManager );

            //parse command line 
            try
            {
                // Arguments can name a device to load; a DeviceException here would otherwise
                // abort construction.
                _wizardManager.ParseCommandLine(args);
            }
            catch (DeviceException ex)
            {
                // Shown once the form is up, as the device page shows errors of a typed device.
                Shown += (sender, e) => displayError(txPG5Device, ex);
            }

            // Help must use the same language the language manager applied to the controls.
            _helpMan.Language = this._languageManager.CurrentLanguage;
           
        }

        /// <summary>
        /// Creates the language manager only on the first call, so later calls reapply texts with
        /// the same instance.
        /// </summary>
        public void SetLanguage()
        {
            if (_languageManager == null)
                _languageManager = new ElveRo.PG5.LanguageManagement.LanguageManager(this);

            // Set before SetControlLanguage so that call may create a new language file.
            _languageManager.CanCreateNewFile = true;

            // Replaces control texts with translated ones; page titles and texts are set again per
            // page in SelectPage.
            _languageManager.SetControlLanguage(this);
        }

        //! \brief Event handler for form loading. 
        private void mainFrm_Load(object sender, EventArgs e)
        {
            // _currentpage is still 0 here, so the wizard always opens on the device page.
            SelectPage(_currentpage);
            tabPages.Appearance = TabAppearance.FlatButtons;
            // A fixed item height of 1 hides the tab headers, which leaves navigation to the
            // buttons and the side list.
            tabPages.ItemSize = new Size(0, 1);
            tabPages.SizeMode = TabSizeMode.Fixed;

            //restore settings from Settings
            _wizardManager.RestoreSettings();
            // Runs after RestoreSettings so the device page shows whatever device the restored
            // settings loaded.
            updateDevicePageControls();
        }



        //! \brief Event handler for listbox item draw.
        private void listStatus_DrawItem(object sender, DrawItemEventArgs e)
        {
            // Owner-draws each side list entry: white text on SteelBlue normally, and black text
            // on the control colour when selected, so the current step stands out against the blue
            // panel.
            ListBox lb = (ListBox)sender;

            e.DrawBackground();

            Brush brItemText = Brushes.White;
            Brush brSelectBg = Brushes.SteelBlue;

            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
            {
                brItemText = Brushes.Black;
                brSelectBg = new SolidBrush(SystemColors.Control);
            }

            // The fill is done here because DrawBackground alone would paint the system highlight
            // colour for the selected item.
            e.Graphics.FillRectangle(brSelectBg, e.Bounds);
            StringFormat sFormat = new StringFormat();
            sFormat.LineAlignment = StringAlignment.Center;
            sFormat.Alignment = StringAlignment.Center;

            e.Graphics.DrawString(lb.Items[e.Index].ToString(), e.Font, brItemText, e.Bounds,
                                    sFormat);
        }

        //! \brief Event handler for listbox item draw.
        private void listStatus_MeasureItem(object sender, MeasureItemEventArgs e)
        {
            // Matches the ItemHeight of 24 set in the designer.
            e.ItemHeight = 24;
        }

        //! \brief Event handler for list items selected.
        private void listStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Keeps the old page so a refused jump can be undone.
            int tmp = _currentpage;
            _currentpage = listStatus.SelectedIndex;

            // SelectPage refuses only the Result page before a package exists. Example: from page
            // 2, clicking Result sets the index back to 2, which raises this handler again and
            // moves _currentpage back to 2.
            if (!SelectPage(listStatus.SelectedIndex))
            {
                listStatus.SelectedIndex = tmp;
            }
        }

        //! \brief Event handler for cancel button click.
        private void btnCancel_Click(object sender, EventArgs e)
        {           
            // On the last page this button is labelled Finish, but it still just closes the form.
            Close();
        }

        //! \brief Select tab page by index and update controls.
        private bool SelectPage( int index )
        {
            // The Result page can be reached only once PackageGenerated is set; in that case
            // nothing changes and the caller gets false.
            if( index == (int)Pages.Result )
                if (!_wizardManager.Pg5Device.PackageGenerated)
                    return false;
      
           
            // When the index changes, this raises tabPages_SelectedIndexChanged, which refreshes
            // the controls of the new page.
            this.tabPages.SelectTab(index);
            // Keeps the side list in step with the tab. Assigning the index it already has raises
            // no further change event.
            this.listStatus.SelectedIndex = index;
            // Keys are built from the index, e.g. page 2 uses "@PAGETITLE2" and "@PAGETEXT2".
            lbTitle.Text = _languageManager.GetMessage(String.Format("@PAGETITLE{0}", index));
            txTitle.Text = _languageManager.GetMessage(String.Format("@PAGETEXT{0}", index));
            
            // With five tabs, TabCount - 2 is 3, the Generate page. Reaching it unlocks free
            // jumping.
            if (index >= tabPages.TabCount - 2)
                _enablejump = true;
           
            listStatus.Enabled = _enablejump;

            // Next reads Generate on page 3 and is hidden on page 4. Back is hidden on page 0, and
            // Cancel becomes Finish on page 4.
            btNext.Text = index == tabPages.TabCount - 2 ? "&Generate" : "&Next >"; 

            btNext.Visible = index != tabPages.TabCount - 1;
            btBack.Visible = index > 0;
            btnCancel.Text = index == tabPages.TabCount - 1 ? "&Finish" : "&Cancel";
            
            return true;
        }

        //! \brief Event handler for next button click.
        private void btNext_Click(object sender, EventArgs e)
        {
            // Validates the page the user is leaving. No control is passed to displayError, so the
            // error code picks the control to mark.
            try
            {
                errorProvider1.Clear();
                _wizardManager.Pg5Device.Validate(tabPages.SelectedIndex);
            }
            catch (DeviceException ex) 
            {
                displayError(null, ex);
                return;
            }

            // On the Generate page Next does not advance. It asks before overwriting an existing
            // output file, saves settings, starts generation and marks the package generated. The
            // move to Result happens in Pg5Device_GenerateFinished.
            if (_currentpage == (int)Pages.Generate) //!< Review page. Start generation process.
            {
                if (File.Exists(txOutput.Text))
                    if (MessageBox.Show(this, _languageManager.GetMessage("@OverwriteTargetFile"), _languageManager.GetMessage("@Title"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                        return;

                //save settings
                _wizardManager.SaveSettings();

                _wizardManager.Pg5Device.GenerateUpdatePackage();
                _wizardManager.Pg5Device.GenerateFinished += new EventHandler(Pg5Device_GenerateFinished);
                _wizardManager.Pg5Device.PackageGenerated = true;
               
                // Wait cursor stays until Pg5Device_GenerateFinished resets it.
                this.Cursor = Cursors.WaitCursor;
                return;
            }

            // When leaving the device page while the manager's Restored flag is set, the stored
            // settings are applied again before the source page shows.
            if (this._currentpage == (int)Pages.Device) //!< Restore device settings.
                if (_wizardManager.Restored)
                    _wizardManager.RestoreSettings();

            // Stops at the last index so Next can never go past the Result page.
            if (_currentpage < tabPages.TabCount - 1) 
                _currentpage++;


            SelectPage(_currentpage);
        }

        //! \brief Event handler for package generation finish.
        void Pg5Device_GenerateFinished(object sender, EventArgs e)
        {
            // Generation end: the cursor is restored, then the wizard moves to Result, which
            // SelectPage accepts because PackageGenerated was set before generation returned.
            this.Cursor = Cursors.Default;

            _currentpage = (int)Pages.Result;
            SelectPage(_currentpage);
        }
       
        //! \brief Event handler for back button click.
        private void btBack_Click(object sender, EventArgs e)
        {
            // Stops at 0; SelectPage then hides Back on the first page.
            if (_currentpage > 0) _currentpage--;

            SelectPage(_currentpage);
        }

        private void tabPages_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Every page change refreshes that page from the model, so the controls show current
            // values even after jumps through the side list.
            switch ((Pages)tabPages.SelectedIndex)
            {
                case  Pages.Device:
                    updateDevicePageControls();
                    break;

                case Pages.Source:
                    updateSourcePageControls();
                    break;

                case Pages.Target:
                    updateTargetPageControls();
                    break;

                case Pages.Generate:
                    updateGeneratePageControls();
                    break;

                case Pages.Result:
                    updateResultPageControls();
                    break;
            }
        }

        private void pnlHeader_Paint(object sender, PaintEventArgs e)
        {

        }

        /*** EVENTS FOR DEVICE PAGE ****/

        private string BrowseForFile(string sDefault, string filter, string title, bool opendlg)
        {
            // Returns the chosen path, or null if the dialog is not confirmed. opendlg picks an
            // Open dialog (true) or a Save dialog (false). RestoreDirectory keeps the process
            // working folder unchanged.
            FileDialog dlg;

            if (opendlg)
                dlg = new OpenFileDialog();
            else
                dlg = new SaveFileDialog();

            dlg.Title = title;
            dlg.InitialDirectory = sDefault;
            dlg.Filter = filter;
            // FilterIndex is 1-based, so the first (and only) filter built by formatFilter is
            // active.
            dlg.FilterIndex = 1;
            dlg.RestoreDirectory = true;

            if (dlg.ShowDialog() == DialogResult.OK) 
                return dlg.FileName;
            
            return null;
        }

        //! \brief enables the NEXT button if the device is loaded	 
        private void enableNextBt()
        {
            // Next is enabled whenever any device object is loaded; other pages tighten this, e.g.
            // updateSourcePageControls.
            btNext.Enabled = _wizardManager.Pg5Device != null;
        }

        //! \brief returns a file type for open file dialog
        private string formatFilter(string title, string extension)
        {
            // Builds one dialog filter entry with a translated title. Example: a title translating
            // to "Files" and extension ".abc" give "Files (*.abc)|*.abc", so the extension must
            // include its dot.
            return string.Format("{0} (*{1})|*{1}", _languageManager.GetMessage(title), extension);
        }

        //! \brief opens a stadard open file dialog to choose PG5 Device
		private void btDeviceBrowse_Click(object sender, EventArgs e)
		{
			// The dialog starts in the default project folder supplied by Device.
			string defaultName = Device.GetPG5ProjectFolder();
			string filter = formatFilter(Device.Title, Device.Extension);
			string title = _languageManager.GetMessage("@SelectPG5Device");

            string filename = BrowseForFile(defaultName, filter, title, true);

			if (filename == null)
				return;

			// Only a confirmed choice reaches setDevice; a cancelled dialog leaves the current
			// device as is.
			setDevice(filename);
		}

        //! \brief detects a control based on the error type
        private Control getControlFromError(DeviceException.ErrorCodes error)
        {
            // Maps an error code to the control that holds the bad input. Codes not listed return
            // null, so only the message box is shown.
            switch (error)
            {
                case DeviceException.ErrorCodes.PasswordLen:
                case DeviceException.ErrorCodes.PasswordLowerCharMissing:
                case DeviceException.ErrorCodes.PasswordNumberMissing:
                case DeviceException.ErrorCodes.PasswordSpecialCharMissing:
                case DeviceException.ErrorCodes.PasswordUpperCharMissing:
                    return txPassword;
                    
				case DeviceException.ErrorCodes.NotSupportedVersion: 
                case DeviceException.ErrorCodes.EmptyFileName:
				case DeviceException.ErrorCodes.MissingFile:
                    return txPG5Device;

				case DeviceException.ErrorCodes.EmptyFwFileName:
                case DeviceException.ErrorCodes.InvalidFw:
				case DeviceException.ErrorCodes.MissingFwFile:
					return txFirmware;

                case DeviceException.ErrorCodes.EmptyWebFileName:
                case DeviceException.ErrorCodes.MissingWebFile:
                    return cbWebProjectList;

                case DeviceException.ErrorCodes.MissingServiceKey:
                    return txServiceKey;

                case DeviceException.ErrorCodes.EmptyPackageFileName:
                    return txOutput;

                case DeviceException.ErrorCodes.InvalidHost:
                    return txHostIp;
            }

            return null;
        }

        //! \brief shows a message box if there is any error 
        private void displayError( Control ctrl, DeviceException ex)
        {
            // A null exception only clears the error marks, without showing a message.
            if (ex == null)
            {
                errorProvider1.Clear();
                return;
            }

            // The same translated text is used for the message box and for the error icon's
            // tooltip.
            string msg = ex.ToString(_languageManager);
            System.Windows.Forms.MessageBox.Show(msg, Settings.Default.Title, MessageBoxButtons.OK, MessageBoxIcon.Warning);

            // A control passed by the caller takes precedence over the mapping by error code.
            if (ctrl == null)
                ctrl = getControlFromError(ex.GetErrorCode());

            if (ctrl != null)
            {
                ctrl.Focus();
                errorProvider1.SetError(ctrl, msg);
            }
        }

        //! \brief event handler for device text changed
        private void txPG5Device_TextChanged(object sender, EventArgs e)
        {
            // A text change tries to load the device once the text names an existing file.
            // updateDevicePageControls writes FileName back into this box, which raises this
            // handler again only if the text differs.
            if (!File.Exists(txPG5Device.Text))
                return;
            setDevice(txPG5Device.Text);
        }

        //! \brief load project device to update and call update control call
        private void setDevice(string deviceFile)
        {
            try
            {
                // On failure the error is shown against the device box; the controls are refreshed
                // either way, so they show whatever device the manager now holds.
                _wizardManager.LoadDevice(deviceFile);
            }
            catch (DeviceException ex)
            {
                displayError(txPG5Device, ex);
            }

            updateDevicePageControls();
        }

        //! \brief updates controls for the device page
        private void updateDevicePageControls()
		{
			// Runs first so Next follows whether a device is loaded, even when the labels below
			// stay hidden.
			enableNextBt();

            // With no device, all detail fields are hidden together instead of showing stale
            // values.
            lbDeviceDescription.Visible = lbDevice.Visible = lbPCD.Visible = lbStation.Visible 
                = lbDeviceVersion.Visible = (_wizardManager.Pg5Device != null);

            if (_wizardManager.Pg5Device != null)
            {
                // Mono raises TextChanged for a null text even when the box is already empty.
                txPG5Device.Text = _wizardManager.Pg5Device.FileName ?? "";
                // Turns literal backslash-n pairs into line breaks, so a description "A\nB" shows
                // as two lines in the multiline box.
                lbDeviceDescription.Text = (_wizardManager.Pg5Device.Description ?? "").Replace(@"\n", "\r\n");
                lbDevice.Text = _wizardManager.Pg5Device.DeviceInfo;
                lbPCD.Text = _wizardManager.Pg5Device.PcdInfo;
				lbStation.Text = _wizardManager.Pg5Device.StationInfo;
				lbDeviceVersion.Text = _wizardManager.Pg5Device.Version;
            }  
            else
                txPG5Device.Text = "";
		}


        /*** EVENTS FOR SOURCE PAGE ****/

        private void setFirmwareFile(string filename)
        {
            // Assumes a loaded device; the source page is reached only after Next, which requires
            // one. A valid file clears earlier error marks.
            try
            {
                _wizardManager.Pg5Device.SetFirmware(filename);
                errorProvider1.Clear();
            }
            catch (DeviceException ex)
            {
                displayError( txFirmware, ex);
            }

            // Refreshes even after an error, so the box shows the model's current firmware file
            // name.
            updateSourcePageControls();
        }

        //! \brief opens a standard open file dialog to select firmware
        private void btFwBrowse_Click(object sender, EventArgs e)
        {
            string defaultName = DeviceFirmware.GetFirmwareFolder();
            string filter = formatFilter(DeviceFirmware.Title, DeviceFirmware.Extension);
            string title = _languageManager.GetMessage("SelectPCDFirmware");

            string filename = BrowseForFile(defaultName, filter, title, true);

			if (filename == null)
				return;

            setFirmwareFile(filename);
        }

        //! \brief fires when the focus leaves firmware text box
        private void txFirmware_Leave(object sender, EventArgs e)
        {
            // Commits the typed path every time focus leaves the box, whether or not the text
            // changed.
            setFirmwareFile(txFirmware.Text);
        }

        //! \brief event handler for web editor include checkbox
		private void cbWebEditor_CheckStateChanged(object sender, EventArgs e)
		{
			// The model is written first because updateSourcePageControls sets cbWebEditor.Checked
			// from it; that assignment raises this handler again only if the value changes.
			_wizardManager.Pg5Device.WebFiles.Selected = (cbWebEditor.CheckState == CheckState.Checked);
            updateSourcePageControls();
		}

        //! \brief event handler for firmware include checkbox
		private void cbFirmware_CheckStateChanged(object sender, EventArgs e)
		{
			_wizardManager.Pg5Device.Firmware.Selected = (cbFirmware.CheckState == CheckState.Checked);
            updateSourcePageControls();
		}

        //! \brief event handler for device include checkbox
        private void cbDevice_CheckStateChanged(object sender, EventArgs e)
        {
            // The device checkbox is disabled in the designer, so while disabled it is forced back
            // to checked and the device stays selected. Setting CheckState re-enters this handler,
            // which then takes the early return.
            if (!cbDevice.Enabled)
            {
                //force the device to be always checked
                if (cbDevice.CheckState == CheckState.Checked && _wizardManager.Pg5Device.Selected)
                    return;

                _wizardManager.Pg5Device.Selected = true;
                cbDevice.CheckState = CheckState.Checked;
                return;
            }

            // Reached only if cbDevice is ever enabled; the checkbox then decides inclusion
            // freely.
            _wizardManager.Pg5Device.Selected = cbDevice.CheckState == CheckState.Checked;
            updateSourcePageControls();
        }

        //! \brief updates GUI controls according to user actios
		private void updateSourcePageControls()
		{
			// Assigning Checked raises cbDevice_CheckStateChanged when the value differs.
			cbDevice.Checked = _wizardManager.Pg5Device.Selected;
			lbDeviceDescr.Text = _wizardManager.Pg5Device.DeviceInfo;

			// The web project list is rebuilt only when the model flags it. Projects whose
			// PG5DevicePath equals the loaded device file (case-insensitive) are listed; if none
			// match, every project is listed.
			if (_wizardManager.Pg5Device.WebFiles.UpdateRequired)
			{
				cbWebProjectList.Items.Clear();
				List<WebProject> webProjects = _wizardManager.Pg5Device.GetWebProjectList();
				
				if (webProjects != null)
				{
					// Example: with three projects and one matching the device, the box holds one
					// entry; with no match it holds all three.
					bool found = false;
					foreach (WebProject webProject in webProjects)
					{
						if (String.Compare(webProject.PG5DevicePath, _wizardManager.Pg5Device.FileName, StringComparison.OrdinalIgnoreCase) == 0)
						{
							cbWebProjectList.Items.Add(String.Format(_languageManager.GetMessage("@WebList"), webProject.SolutionName, webProject.ProjectName, webProject.ConfigName));
							found = true;
						}
					}

					if (!found)
						foreach (WebProject webProject in webProjects)
							cbWebProjectList.Items.Add(String.Format(_languageManager.GetMessage("@WebList"),webProject.SolutionName, webProject.ProjectName, webProject.ConfigName));

					// The flag is cleared before selecting item 0, because that selection calls
					// LoadWebProject and re-enters this method; the cleared flag stops the list
					// from being rebuilt again.
					_wizardManager.Pg5Device.WebFiles.UpdateRequired = false;
					if (cbWebProjectList.Items.Count > 0) cbWebProjectList.SelectedIndex = 0;
				}
			}

            // Web titles and the include checkbox are usable only when at least one project is
            // listed.
            lbWebDescrTitle.Enabled
            = lbWebVersionTitle.Enabled
            = cbWebEditor.Enabled = (cbWebProjectList.Items.Count > 0);

            cbWebEditor.Checked = cbWebProjectList.Enabled =
                (_wizardManager.Pg5Device.WebFiles.Selected && cbWebProjectList.Items.Count > 0);

            cbWebProjectList.Enabled = (cbWebProjectList.Items.Count > 0);

            // Null description or version hides its label and leaves the old text unchanged.
            lbWebDescr.Visible = _wizardManager.Pg5Device.WebFiles.Description != null;
            if (_wizardManager.Pg5Device.WebFiles.Description != null) 
                lbWebDescr.Text = _wizardManager.Pg5Device.WebFiles.Description;

            lbWebVersion.Visible = _wizardManager.Pg5Device.WebFiles.Version != null;
            if (_wizardManager.Pg5Device.WebFiles.Version != null) 
                lbWebVersion.Text = _wizardManager.Pg5Device.WebFiles.Version;

            // Firmware path box and Browse button are usable only while firmware is included.
            cbFirmware.Checked = _wizardManager.Pg5Device.Firmware.Selected;
            txFirmware.Enabled = cbFirmware.Checked;
            txFirmware.Text = _wizardManager.Pg5Device.Firmware.FileName;
            btFwBrowse.Enabled = cbFirmware.Checked;

            // Next needs a device and at least one included part (web pages, firmware or device).
            btNext.Enabled = _wizardManager.Pg5Device != null && (cbWebEditor.Checked || cbFirmware.Checked || cbDevice.Checked);
        }

        //! \brief  event handler to select a particular web project
        private void cbWebProjectList_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The combo index is passed to LoadWebProject as is.
            _wizardManager.Pg5Device.LoadWebProject(cbWebProjectList.SelectedIndex);
            updateSourcePageControls();
        }


        /*** EVENTS FOR TARGET PAGE  ****/

        //! \brief updates connection type from combo box
        private void cbPort_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The combo index is cast straight to ConnType, so the item order USB, HTTP must match
            // that enum's values.
            _wizardManager.Pg5Device.ConnectionSettings.ConnectionType = (Connection.ConnType)cbPort.SelectedIndex;
            updateTargetPageControls();
        }


        //! \brief enables show password characters accepted
        private void btShowServiceKey_MouseDown(object sender, MouseEventArgs e)
        {
            // Key text is shown only while the button is held; MouseUp masks it again.
            txServiceKey.UseSystemPasswordChar = false;
        }


        private void txHostIp_Leave(object sender, EventArgs e)
        {
            try
            {
                // Host text is checked when focus leaves; an invalid host marks the box and leaves
                // the value to the model's handling.
                _wizardManager.Pg5Device.SetHostAddress(txHostIp.Text);
            }
            catch (DeviceException ex)
            {
                displayError(txHostIp, ex);
            }
        }

        //! \brief disables show password characters
        private void btShowServiceKey_MouseUp(object sender, MouseEventArgs e)
        {
            txServiceKey.UseSystemPasswordChar = true;
        }

        private void cbDeviceProgram_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Both media combos use the same item list, and the index is cast to Device.Medias, so
            // the item order must match the enum.
            _wizardManager.Pg5Device.TargetMedia = (Device.Medias)cbDeviceProgram.SelectedIndex;
        }

        private void cbWebProject_SelectedIndexChanged(object sender, EventArgs e)
        {
            _wizardManager.Pg5Device.ConnectionSettings.TargetMedia = (Device.Medias)cbWebProject.SelectedIndex;
        }

        private void cbClean_CheckStateChanged(object sender, EventArgs e)
        {
            // Each target option writes straight into the connection settings;
            // updateTargetPageControls reads them back.
            _wizardManager.Pg5Device.ConnectionSettings.DeleteFiles = cbClean.Checked;
        }

        private void cbUserDb_CheckStateChanged(object sender, EventArgs e)
        {
            _wizardManager.Pg5Device.ConnectionSettings.DownloadUserDb = cbUserDb.Checked;
        }

        //! \brief update service key in Connections With Device
        private void txServiceKey_TextChanged(object sender, EventArgs e)
        {
            _wizardManager.Pg5Device.ConnectionSettings.ServiceKey = txServiceKey.Text;
            // Show is usable only while there is key text to reveal.
            btShowServiceKey.Enabled = txServiceKey.Text.Length > 0;
        }

        //! \brief allows only digits and dots
        private void txHostIp_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Filters host input. Control keys pass, and other characters other than digits and
            // dots are rejected. A dot is rejected at the start or right after another dot. A
            // digit typed right after three parsable characters first gets a dot inserted.
            string ip = txHostIp.Text;
            int selPosition =txHostIp.SelectionStart;


            if (!char.IsControl(e.KeyChar))
            {
                if ('0' <= e.KeyChar && e.KeyChar <= '9')
                {
                    int val;
                    // Example: "192" with the caret at 3 and '1' typed: "192" parses, so a dot is
                    // inserted and the caret moves to 4, and the key then gives "192.1". ".16"
                    // does not parse as an int, so no dot is added there.
                    if (selPosition > 2 && int.TryParse(ip.Substring(selPosition - 3, 3), out val))   
                    {
                        txHostIp.Text = txHostIp.Text.Insert(selPosition, ".");
                        txHostIp.SelectionStart = selPosition + 1;
                    }
                }

                else if (e.KeyChar == '.')
                {
                    if (selPosition == 0 || ip[selPosition - 1] == '.')
                        e.Handled = true;
                }
                else //!< Not allowed char.
                    e.Handled = true;
            }
        }

        //! \brief updates control states for target page
        private void updateTargetPageControls()
        {
            // This assignment can raise cbPort_SelectedIndexChanged, which calls this method
            // again. The nested call assigns the same index, raises no further event and ends the
            // recursion.
            cbPort.SelectedIndex = (int)_wizardManager.Pg5Device.ConnectionSettings.ConnectionType;
            lbHost.Visible = txHostIp.Visible = (_wizardManager.Pg5Device.ConnectionSettings.ConnectionType == Connection.ConnType.HTTP);

            // Host text is written only for HTTP; for USB the box is hidden and keeps its old
            // text.
            if (_wizardManager.Pg5Device.ConnectionSettings.ConnectionType == Connection.ConnType.HTTP)
				txHostIp.Text = _wizardManager.Pg5Device.ConnectionSettings.Host.ToString();

            txServiceKey.Text = _wizardManager.Pg5Device.ConnectionSettings.ServiceKey;
            btShowServiceKey.Enabled = !String.IsNullOrEmpty(_wizardManager.Pg5Device.ConnectionSettings.ServiceKey);

            cbUserDb.Checked = _wizardManager.Pg5Device.ConnectionSettings.DownloadUserDb;
            cdDeleteWebPageFolder.Checked = _wizardManager.Pg5Device.ConnectionSettings.DeleteWebPageFolder;
            cbClean.Checked = _wizardManager.Pg5Device.ConnectionSettings.DeleteFiles;

            // Device media can be chosen only while the device is included. Web media, cleanup and
            // user database options need the web files to be included.
            cbDeviceProgram.Enabled = _wizardManager.Pg5Device.Selected;
            cbUserDb.Enabled = cbClean.Enabled = cbWebProject.Enabled = _wizardManager.Pg5Device.WebFiles.Selected;

            // Combo selections come from the model, which may raise their change handlers and
            // write the same values back.
            cbDeviceProgram.SelectedIndex = (int)_wizardManager.Pg5Device.TargetMedia;
            cbWebProject.SelectedIndex = (int)_wizardManager.Pg5Device.ConnectionSettings.TargetMedia;

            enableNextBt();
        }


        private String limitFileName( String path )
        {
            // Only the file name part is shown, e.g. "C:\fw\a.blk" gives "a.blk".
            return Path.GetFileName(path);
        }

        /*** EVENTS FOR GENERATE PAGE  ****/

        //! \brief updates controls for the generate page
        private void updateGeneratePageControls()
        {
            // Summary shows each part's info, or the translated "None" when the part is not
            // included.
            txOutput.Text = _wizardManager.Pg5Device.Package.FileName;

            lbPrevPrj.Text = _wizardManager.Pg5Device.Selected ? 
                _wizardManager.Pg5Device.DeviceInfo : _languageManager.GetMessage("None");
            
            lbPrevWeb.Text = _wizardManager.Pg5Device.WebFiles.Selected ?
                _wizardManager.Pg5Device.WebProjectInfo : _languageManager.GetMessage("None");
            
            lbPrevFw.Text = _wizardManager.Pg5Device.Firmware.Selected ? 
                limitFileName(_wizardManager.Pg5Device.Firmware.FileName)  : _languageManager.GetMessage("None");

            // Setting the text raises txPassword_TextChanged, which stores the password again and
            // updates the strength display.
            txPassword.Text = _wizardManager.Pg5Device.Package.Password;
            btShowPwd.Enabled = !string.IsNullOrEmpty(_wizardManager.Pg5Device.Package.Password);
            enableNextBt();
        }

        //! \brief opens a save file dialog to choose the package file
        private void btOutputBrowse_Click(object sender, EventArgs e)
        {
            // Dialog starts in the folder supplied by the device for update files.
            string defaultName = _wizardManager.Pg5Device.GetUpdateFileFolder();
            string filter = formatFilter(UpdatePackage.Title, UpdatePackage.Extension);
            string title = _languageManager.GetMessage("@SelectUpdate");
 
            string filename = BrowseForFile(defaultName, filter, title, false);

			if (filename == null)
				return;

            // The box then shows the value read back from the model, not the raw dialog result.
            _wizardManager.Pg5Device.Package.FileName = filename;
            txOutput.Text = _wizardManager.Pg5Device.Package.FileName;
        }

        //! \brief saves the new entered package filename
        private void txOutput_Leave(object sender, EventArgs e)
        {
            // A typed path is committed when focus leaves; an existing file is confirmed with the
            // user only when Generate is pressed.
            _wizardManager.Pg5Device.Package.FileName = txOutput.Text;
        }

        //! \brief enables show password characters accepted
        private void btShowPwd_MouseDown(object sender, MouseEventArgs e)
        {
            txPassword.UseSystemPasswordChar = false;
        }

        //! \brief event handler for text changed 
        private void txPassword_TextChanged(object sender, EventArgs e)
        {
            // Each edit stores the password, rates it with CheckPassword and clears the error
            // marks.
            _wizardManager.Pg5Device.Package.Password = txPassword.Text;
            setStrength(_wizardManager.Pg5Device.Package.CheckPassword());
            errorProvider1.Clear();

            btShowPwd.Enabled = txPassword.Text.Length > 0;
        }

        //! \brief shows the password strength
        private void setStrength(PasswordStrength strength)
		{
			// The strength value indexes this colour table: 0 is the plain control colour, 1 red
			// up to 5 light green. Larger values keep the old colour but still update the text.
			Color[] colors = new Color[] { SystemColors.Control, Color.Red, Color.Orange, Color.Yellow, Color.YellowGreen, Color.LightGreen };
			if ((int)strength < colors.Length)
				txSecurity.BackColor = colors[(int)strength];

            // Text key is "@" plus the strength's enum name.
            txSecurity.Text = _languageManager.GetMessage("@" + strength.ToString());
        }

        //! \brief disables show password characters
        private void btShowPwd_MouseUp(object sender, MouseEventArgs e)
        {
            txPassword.UseSystemPasswordChar = true;
        }

        //! \brief generates a random password
		private void btCreatePwd_Click(object sender, EventArgs e)
        {
            // Goes through txPassword_TextChanged, so the new password is stored and rated like
            // typed input.
            txPassword.Text = UpdatePackage.CreatePassword();
        }


        /*** EVENTS FOR RESULT PAGE ****/

        //! \brief Method invoked by download process when it is completed.
        public void UpdateResult(int code)
        {
            // Can be called from a thread other than the UI thread; Invoke reruns this method on
            // the UI thread and waits for it to finish.
            if (txResult.InvokeRequired)
            {
                this.Invoke(new ProcessResultDelegate(this.UpdateResult), new object[] { code });
                return;
            }

            // The code is read as an error code whose name picks the message key, e.g. NO_ERROR
            // gives "@ResultNO_ERROR" and is shown in green; every other code is shown in red.
            var errorCode = (EasyUpdate.Program.ErrorCodes)code;
            var error = errorCode.ToString();
            var result = _languageManager.GetMessage(String.Format("@Result{0}", error));
            
            txResult.WordWrap = true;
            
            txResult.Clear();
            txResult.AppendText(_wizardManager.Pg5Device.ResultText);
            txResult.AppendText("\r\n\r\n");
            // The caret goes to the end so SelectionColor applies only to the result text appended
            // next; the colour is then reset for later text.
            txResult.SelectionStart = txResult.TextLength;
            txResult.SelectionLength = 0;
            txResult.SelectionColor = errorCode == EasyUpdate.Program.ErrorCodes.NO_ERROR ? Color.Green : Color.Red;
            txResult.AppendText( result );
            txResult.SelectionColor = txResult.ForeColor;
        }

        //! \brief starts the update
        private void btStart_Click(object sender, EventArgs e)
        {
            // The factory reset choice is copied to the model before StartUpdate, which reports
            // back through UpdateResult.
            _wizardManager.Pg5Device.Factory = chkFactory.Checked;
            _wizardManager.Pg5Device.StartUpdate(new ProcessResultDelegate(UpdateResult));
        }

        //! \brief updates controls for the result page
		private void updateResultPageControls()
        {
            // Command line depends on the PCD type and on factory reset, which is why
            // chkFactory_CheckedChanged calls this method again.
            txCommand.Text = _wizardManager.Pg5Device.Package.GetCommandLine(!_wizardManager.Pg5Device.IsClassicPcdType(), chkFactory.Checked);
			txResult.Text = _wizardManager.Pg5Device.ResultText;
            txResult.SelectionStart = 0;
            txResult.SelectionLength = 0;
            
            // Start, the command line and its caption are shown only after a successful
            // generation.
            lbResult.Text = _languageManager.GetMessage( _wizardManager.Pg5Device.Result ? "@outgenerated" : "@outfailed");
			lbResult.ForeColor = _wizardManager.Pg5Device.Result ? Color.Black : Color.Red;
            btStart.Visible = txCommand.Visible = lbDownloadTitle.Visible = _wizardManager.Pg5Device.Result;
        }

        /*** CONTEXT MENU EVENTS ***/

        //! \brief event handler for Copy menu
        private void mnuCopy_Click(object sender, EventArgs e)
        {
            // One context menu serves both masked boxes; the current page decides whether Copy
            // uses the password (Generate) or the service key (Target).
            if (tabPages.SelectedIndex == (int)Pages.Generate && !String.IsNullOrEmpty(txPassword.Text))
                Clipboard.SetText(txPassword.Text);
            if (tabPages.SelectedIndex == (int)Pages.Target && !String.IsNullOrEmpty(txServiceKey.Text))
                Clipboard.SetText(txServiceKey.Text);
        }

        //! \brief event handler for Paste menu
        private void mnuPaste_Click(object sender, EventArgs e)
        {
            // Pasting sets the box text, so the TextChanged handler stores the value in the model.
            if (tabPages.SelectedIndex == (int)Pages.Generate)
                txPassword.Text = Clipboard.GetText();
            if (tabPages.SelectedIndex == (int)Pages.Target)
                txServiceKey.Text = Clipboard.GetText();
        }

		//! \brief event handler for occuring menu items
		private void cmnuPassword_Opening(object sender, CancelEventArgs e)
        {
            // Paste is enabled only while the clipboard holds text; Copy is enabled only while the
            // current page's box has text.
            mnuPaste.Enabled = Clipboard.ContainsText();

			if (tabPages.SelectedIndex == (int)Pages.Generate)
				mnuCopy.Enabled = txPassword.Text.Length > 0;

            if (tabPages.SelectedIndex == (int)Pages.Target)
                mnuCopy.Enabled = txServiceKey.Text.Length > 0;
        }

        private void cdDeleteWebPageFolder_CheckStateChanged(object sender, EventArgs e)
        {
            // Stored only; updateTargetPageControls reads it back but never changes this
            // checkbox's Enabled state.
            _wizardManager.Pg5Device.ConnectionSettings.DeleteWebPageFolder = cdDeleteWebPageFolder.Checked;
        }

        /*** HELP EVENTS ***/


        private void ShowHelp()
        {
            // Help files and language are reloaded on every call, so the help follows the current
            // settings.
            _helpMan.HelpFiles = Settings.Default.HelpFile;
            _helpMan.Language = this._languageManager.CurrentLanguage;

            // Topic name is the current page's enum name, so help topics must use the same names.
            string controlToHelp = ((Pages)tabPages.SelectedIndex).ToString();

            _helpMan.ShowTopic(this, controlToHelp);
        }

        //! \brief event handler for help button click.
        private void btHelp_Click(object sender, EventArgs e)
        {
            // Help button, title bar "?" button and F1 all open the same page-based topic.
            ShowHelp();
        }

        //! \brief event handler to events that fire ? button click 
		private void mainFrm_HelpButtonClicked(object sender, CancelEventArgs e)
		{
            ShowHelp();
		}

		//! \brief event handler to events that fire F1 button click
		private void mainFrm_HelpRequested(object sender, HelpEventArgs hlpevent)
		{
            ShowHelp();
		}

        //! \brief F1 raises HelpRequested itself, as Mono sends no help message for the key
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Only F1 is taken here; all other keys go to the normal command key handling.
            if (keyData != Keys.F1)
                return base.ProcessCmdKey(ref msg, keyData);

            // Returning true marks the key as handled after help has been raised.
            OnHelpRequested(new HelpEventArgs(MousePosition));
            return true;
        }

        private void chkFactory_CheckedChanged(object sender, EventArgs e)
        {
            // Factory reset changes the command line, so the result page is rebuilt on each
            // toggle.
            updateResultPageControls();
        }

    }
}
