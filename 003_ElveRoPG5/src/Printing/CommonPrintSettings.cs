/*
 * Holds the printer, paper and header/footer choices shared by all printed documents, and copies
 * them between a PageSettings object and itself. Set reads the printer name, paper kind and paper
 * source name from page settings so they can be stored. Get writes stored values back into page
 * settings. Get checks the printer first, so a stored printer that is no longer valid leaves the
 * page settings unchanged.
 */
using System;

using System.Drawing.Printing;
using System.Xml.Serialization;


namespace ElveRo.PG5.Printing
{
    /// <summary>
    /// print settings common to all documents printed with the print engine !
    /// </summary>
    [Serializable]
    public class CommonPrintSettings
    {
        /// <summary>
        /// Stored by name only; Get tests it through PrinterSettings.IsValid before using it.
        /// </summary>
        internal string PrinterName { get; set; }
        internal PaperKind PaperKind { get; set; }
        internal string PaperSourceName { get; set; }

        internal HeaderFooterConfiguration HeaderConfig { get; set; }
        internal HeaderFooterConfiguration FooterConfig { get; set; }
        /// <summary>
        /// The header starts with %f on the left and %D on the right, and the footer with %P in the
        /// center, both with a separator line.
        /// </summary>
        public CommonPrintSettings()
        {
            HeaderConfig = new HeaderFooterConfiguration();
            FooterConfig = new HeaderFooterConfiguration();
            HeaderConfig.SetDefaultHeader();
            FooterConfig.SetDefaultFooter();
        }

        public void Get(PageSettings pageSettings)
        {
            // The current name is kept because assigning PrinterName switches the printer before
            // validity can be checked.
            String prevPrinterName = pageSettings.PrinterSettings.PrinterName;
           
            pageSettings.PrinterSettings.PrinterName = PrinterName;
            if (!pageSettings.PrinterSettings.IsValid)
            {
                //Restore the printer name because the printer is wrong !

                pageSettings.PrinterSettings.PrinterName = prevPrinterName;
                return; //we do not modify page settings
            }

            //We have a valid printer :
            foreach (PaperSize paperSize in pageSettings.PrinterSettings.PaperSizes)
            {
                // Paper is matched by kind, and the first size of that kind wins; if none matches,
                // the page keeps its current size. The source loop below works the same way by
                // name.
                if (PaperKind == paperSize.Kind)
                {
                    pageSettings.PaperSize = paperSize;
                    break;
                }
            }
            foreach (PaperSource paperSource in pageSettings.PrinterSettings.PaperSources)
            {
                if (PaperSourceName == paperSource.SourceName)
                {
                    pageSettings.PaperSource = paperSource;
                    break;
                }
            }
        }

        public void Set(PageSettings pageSettings)
        {        
            PrinterName = pageSettings.PrinterSettings.PrinterName;
            PaperKind = pageSettings.PaperSize.Kind;
            PaperSourceName = pageSettings.PaperSource.SourceName;
        }
    }
}
