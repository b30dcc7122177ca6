using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;

using ElveRo.PG5.Serialization;
using ElveRo.PG5.HelpManagement;
using ElveRo.PG5.LanguageManagement;

namespace ElveRo.PG5.Printing
{
    /// <summary>
    /// Manager for print, allows to link a document deriving from PrintDocument (type TD) with the print preview form, the dialog print settings ! 
    /// The print manager allows to centralize the different settings (page settings, header/footer settings, printer settings and configuration.
    /// </summary>
    public class PrintManager<TD, TS, TSd> : IPrintManager where TD : PrintDocument where TS : SpecificPrintSettings, new() where TSd : CustomPageSetupDialog<TS>, new()
    {
        /// <summary>
        /// TD is the document, TS its specific settings and TSd the dialog that edits them; TS and
        /// TSd need parameterless constructors so they can be created here.
        /// </summary>
        public TD Document { get; set; }
        public CommonPrintSettings CommonSettings { get; set; }
        public TS SpecificPrintSettings { get; set; }
        private HelpManager _helpManager = null;
        //A list of body elements that will be printed...
        public List<PrintElement> BodyElements { get; set; }
        public PrintInformation PrintInfo {
            get {
                return (Document.PrintInformation);
            }
        }

       
        public HelpManager HelpManager {
            set {
                _helpManager = value;
            }
        }
        private LanguageManager _languageManager = null;
        private string _specificSettingsFilename;
        /// <summary>
        /// Allows to associate this printing manager with a document.
        /// </summary>
        /// <param name="document"></param>
        public PrintManager(TD document, string specificSettingsFilename)
        {
			// The document must be set before reading specific settings, which are applied to its
			// page settings.
			Document = document;
			_specificSettingsFilename=specificSettingsFilename;
			//attempt to read specific print settings
			//if settings file doesn't exist we are configured with default values !
			InitilizeSpecificSettings();
        }
        
        /// <summary>
        /// Shows up the print preview window with default settings.
        /// </summary>
        /// <param name="parentForm"></param>
        public void ShowPrintPreview(Form parentForm)
        {
            //When the preview page shows up with the user specific size and location we do not 
            //handle pages more extensively
            ShowPrintPreview(parentForm, SpecificPrintSettings.PrintPreviewFormSettings);
            // Saves the preview window placement collected by the overload below.
            StoreSpecificSettings();
        }
       
        /// <summary>
        /// show the print preview window with specific settings.
        /// </summary>
        /// <param name="parentForm"></param>
        /// <param name="previewDlgSettings"></param>
        public void ShowPrintPreview(Form parentForm, FormSettings previewDlgSettings)
        {
            if (PrinterInstalled(true) == false) return;
            // Common settings are reloaded from disk before each preview, print or page setup.
            InitializeSettings();

            CoolPrintPreviewDialog pp = new CoolPrintPreviewDialog((IPrintManager)this);
            try
            {

                Document.CommonSettings = CommonSettings;
                Document.SpecificPrintSettings = SpecificPrintSettings;
                pp.Document = Document;

                //Coolprint preview can be resized by standard title bar !!!!
                pp.Icon = parentForm.Icon;
                pp.MaximizeBox = true;

                //set specific setting from previous passs !
                pp.Location = previewDlgSettings.WindowLocation;
                pp.Size = previewDlgSettings.WindowSize;
                pp.WindowState = previewDlgSettings.WindowState;
                // Changed position and size are read back below even after an error in the dialog.
                pp.ShowDialog();
            }
            catch (Exception ex)
            {
                Trace.WriteLineIf(PE_Global.PrintEngineSwitch.TraceError, string.Format("Error: print preview ({0})", ex.Message));
				if(_languageManager==null)
                    _languageManager=new LanguageManager(this);
                _languageManager.Show(null, ex.Message, "@PrintManager", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            //get setting from this pass and store them for the next pass
            previewDlgSettings.WindowState = pp.WindowState;
            // Only a normal window reports its real bounds; otherwise RestoreBounds holds the size
            // to come back to.
            if (pp.WindowState == FormWindowState.Normal)
            {
                //If coolprintPreviewDialog is Maximized, just switch to normal it will restore previous normal size and location
                previewDlgSettings.WindowLocation = pp.Location;
                previewDlgSettings.WindowSize = pp.Size;
            }
            else
            {
                //If coolprintPreviewDialog is Minimized or Maximised, we have to take the location and size in the restore bounds
                previewDlgSettings.WindowLocation = pp.RestoreBounds.Location;
                previewDlgSettings.WindowSize = pp.RestoreBounds.Size;
            }
        }
        public void ShowPrintDialog()
        {
            ShowPrintDialog(false, false);
        }
        /// <summary>
        /// Shows printing dialog.
        /// </summary>
        public void ShowPrintDialog(bool bAllowSomePages)
        {
            ShowPrintDialog(bAllowSomePages, false);
        }
        
        /// <summary>
        /// Shows printing dialog.
        /// </summary>
        public void ShowPrintDialog(bool bAllowSomePages, bool bAllowSelection)
        {
            if (PrinterInstalled(true)==false) return;
            InitializeSettings();
            
            Document.CommonSettings = CommonSettings;
            Document.SpecificPrintSettings = SpecificPrintSettings;
            PrintDialog pd = new PrintDialog();
            try
            {
                // The dialog starts with the document's printer and the user's choice is copied
                // back only on OK.
                pd.PrinterSettings = Document.DefaultPageSettings.PrinterSettings;
                pd.Document = Document;

                //Enable extended print dialog !
                pd.UseEXDialog = true;

                if (pd.ShowDialog() == DialogResult.OK)
                {
                    Document.DefaultPageSettings.PrinterSettings = pd.PrinterSettings;
                    Document.Print();
                }
                // Settings are stored also after Cancel; the page settings then keep their
                // previous values.
                StoreCommonSettings();
                StoreSpecificSettings();
            }
            catch (Exception ex)
            {
                Trace.WriteLineIf(PE_Global.PrintEngineSwitch.TraceError, string.Format("Error: {0}", ex.Message));
                if (_languageManager == null)
                    _languageManager = new LanguageManager(this);
                _languageManager.Show(null, ex.Message, "@PrintEngine", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        
        /// <summary>
        /// Shows up the page setup dialog !
        /// </summary>
        public DialogResult ShowPrintSetup()
        {
            if (PrinterInstalled(true) == false) return DialogResult.Abort;
            InitializeSettings();
            // Creating TSd by its type parameter lets each document supply its own page setup
            // dialog.
            CustomPageSetupDialog<TS> psd = new TSd();
            Cursor.Current = Cursors.WaitCursor;
            //configure page setup dialog with current settings from document !
            psd.StandardPageSettings = Document.DefaultPageSettings;
            psd.HeaderConfiguration = CommonSettings.HeaderConfig;
            psd.FooterConfiguration = CommonSettings.FooterConfig;
            psd.HelpManager = _helpManager;
            psd.SpecificSettings = SpecificPrintSettings;
            Document.SpecificPrintSettings = SpecificPrintSettings;
            
            psd.Location = SpecificPrintSettings.setupDialogLocation;
            DialogResult userChoice = psd.ShowDialog();
            if (userChoice == DialogResult.OK)
            {
                // Only on OK do the dialog values replace the document and common settings.
                Document.DefaultPageSettings = psd.StandardPageSettings;
                CommonSettings.HeaderConfig = psd.HeaderConfiguration;
                CommonSettings.FooterConfig = psd.FooterConfiguration;
                
                //provide the new settings to the document and we are done in WYSIWIG !
               
                Document.CommonSettings = CommonSettings;
                StoreCommonSettings();
                
                SpecificPrintSettings = psd.SpecificSettings;
                try
                {
                    StoreSpecificSettings();
                }
                catch (Exception ex)
                {
                    // A failure writing specific settings only warns, because the common settings
                    // are already saved.
                    MessageBox.Show(ex.Message,"Print setup", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                Cursor.Current = Cursors.Default;
            }
            else
            {
                Cursor.Current = Cursors.Default;
            }
            //Store location
            SpecificPrintSettings.setupDialogLocation = psd.Location;

            return (userChoice);
        }

        /// <summary>
        /// Check if a printer is installed !
        /// </summary>
        /// <returns>true if installed</returns>
        public bool PrinterInstalled(bool bShowMessage)
        {

            // With no printer installed every entry point returns before touching the document.
            if (PrinterSettings.InstalledPrinters.Count > 0) return true;
            
            if (bShowMessage)
            {
                if (_languageManager == null)
                    _languageManager = new LanguageManager(this);
                _languageManager.Show(null,"@NoPrinter","@PrintEngine",MessageBoxButtons.OK,MessageBoxIcon.Warning);
            }
            return false;            
        }
        
        /// <summary>
        /// Stores the common print settings through serialization.
        /// </summary>
        public void StoreCommonSettings()
        {
            // The current page settings are copied in first so the file reflects the document's
            // printer and paper.
            CommonSettings.Set(Document.DefaultPageSettings);
            try
            {
                // Saving is per user in local application data; a failed write is traced and
                // otherwise ignored.
                Serializer.Serialize(Path.Combine(LanverexLib.GetUserLocalAppDataDir(), PE_Global.CommonIniFileName), CommonSettings);
            }
            catch (Exception ex)
            {
                Trace.WriteLineIf(PE_Global.PrintEngineSwitch.TraceError, string.Format("Error : Serialization failed {0}.", ex.Message)); //for  logger
            }
        }

        private void InitializeSettings()
        {
            try
            {
                string fileName = Path.Combine(LanverexLib.GetUserLocalAppDataDir(), PE_Global.CommonIniFileName);
                // A missing or unreadable file is traced and then replaced by defaults below.
                CommonSettings = (CommonPrintSettings)Serializer.Deserialize(fileName);
            }
            catch (Exception ex)
            {
                Trace.WriteLineIf(PE_Global.PrintEngineSwitch.TraceWarning, string.Format("Warning: unable to open Common IniFile ({0})", ex.Message));
            }

            if (CommonSettings != null)
            {
                // Values read from disk are applied to the document's page settings; defaults
                // leave them as they are.
                CommonSettings.Get(Document.DefaultPageSettings);
            }
            else
            {
                Trace.WriteLineIf(PE_Global.PrintEngineSwitch.TraceWarning, "Warning: unable to open Common IniFile.");
                CommonSettings = new CommonPrintSettings();
            }
        }

        /// <summary>
        /// Specific settings allows to store multiple configuration about Standard page setup dialog for example
        /// </summary>
        protected void InitilizeSpecificSettings()
        {
			//try to read specific settings file
            try
            {
                // The file name is the document-given name plus ".saiaprint", so each kind of
                // document keeps its own file.
                SpecificPrintSettings=(TS)Serializer.Deserialize(Path.Combine(LanverexLib.GetUserLocalAppDataDir(), _specificSettingsFilename + PE_Global.sINIFILE_EXTENSION));
            }
            catch (Exception ex)
            {
                Trace.WriteLineIf(PE_Global.PrintEngineSwitch.TraceWarning, string.Format("Warning: unable to open specific settings file ({0})", ex.Message));
            }
			//if read failed we create a new one
			if(SpecificPrintSettings!=null)
				SpecificPrintSettings.UpdatePageSettingsWithSpecificSettings(Document.DefaultPageSettings);
			else
			{
                Trace.WriteLineIf(PE_Global.PrintEngineSwitch.TraceWarning, "Warning: unable to open specific IniFile.");
				// A new TS carries default values and is written only by a later store.
				SpecificPrintSettings=new TS();
			}
        }
        
        /// <summary>
        /// Stores the specific print settings through serialization
        /// </summary>
        protected void StoreSpecificSettings()
        {
            SpecificPrintSettings.UpdateSpecificSettingWithPageSettings(Document.DefaultPageSettings);
            try
            {
                Serializer.Serialize(Path.Combine(LanverexLib.GetUserLocalAppDataDir(), _specificSettingsFilename + PE_Global.sINIFILE_EXTENSION), SpecificPrintSettings);
            }
            catch (Exception ex)
            {
                // Unlike the common settings, a failed write here reaches the caller, with only
                // the message kept.
                throw new Exception(ex.Message);
            }
        }
	}
}
