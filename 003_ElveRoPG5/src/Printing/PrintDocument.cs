/*
 * Drives paged printing of a document built from header, footer and body elements, on top of the
 * standard print events. OnBeginPrint resets the paging state and rebuilds the header and footer
 * from CommonSettings and the body through SetupBody. OnPrintPage then draws the header at the top
 * of the margins and the footer at the bottom, and fills the space between with body elements. It
 * resumes at the element that ran out of room on the previous page. ReplaceTokens lets header and
 * footer texts show the page number, date, time and print information.
 */
using System;
using System.Collections.Generic;

using System.Drawing;
using System.Drawing.Printing;

namespace ElveRo.PG5.Printing
{
    /// <summary>
    /// PrintDocument, is the enhanced version of standard .NET PrintDocument. 
    /// You have to derive from this class, to force the user to implement SetupBody() method !
    /// This method allows to define the content of the documement.
    /// </summary>
    public abstract class PrintDocument:System.Drawing.Printing.PrintDocument
    {
        public PrintElement Header { get; set; }
        public PrintElement Footer { get; set; }
        public List<PrintElement> BodyElements { get; set; }
        public SpecificPrintSettings SpecificPrintSettings { get; set; }

        private PrintInformation _printInfo;
        public PrintInformation PrintInformation {
            get {
                return _printInfo;
            }
        }

        /// <summary>
        /// Index of the first body element not yet fully printed; it persists between OnPrintPage
        /// calls so printing resumes where the last page stopped.
        /// </summary>
        private int _currentBodyElement;
        private int _pageNumber;
        public int CurrentPageNumber
        {
            get { 
                return(_pageNumber);
            }
        }
        
        public CommonPrintSettings CommonSettings { get; set; }
        
        //first letter UpperCase to allow modifying the brush inside derived class !
        public Brush PrintBrush = Brushes.Black;
        /// <summary>
        /// Constructor of print document. 
        /// </summary>
        protected PrintDocument()
        {
            Header = new PrintElement();
            Footer = new PrintElement();
            _printInfo = new PrintInformation();
        }

        /// <summary>
        ///Setup the documents body passing it one of the file on list ! 
        ///abstract method, implementation to be done by the derived classes !
        /// </summary>
        public abstract void SetupBody(); 
        
        /// <summary>
        /// Allows to replace tokens by basic information as file name, user name, project name for example.
        /// </summary>
        public string ReplaceTokens(string sBuffer)
        {
            // The tokens are case-sensitive, so %P (page number) and %p (project name) are
            // replaced separately.
            sBuffer = sBuffer.Replace("%P", _pageNumber.ToString());
            sBuffer = sBuffer.Replace("%D", DateTime.Now.ToString("dd/MM/yyyy"));
            sBuffer = sBuffer.Replace("%T", DateTime.Now.ToString("HH:mm"));
            sBuffer = sBuffer.Replace("%f", _printInfo.FileName);
            sBuffer = sBuffer.Replace("%u", _printInfo.UserName);
            sBuffer = sBuffer.Replace("%p", _printInfo.ProjectName);
            sBuffer = sBuffer.Replace("%c", _printInfo.CpuName);
            return sBuffer;
        }

        protected override void OnBeginPrint(PrintEventArgs e)
        {
            base.OnBeginPrint(e);
            // Resetting here lets the same document be printed or previewed again from page one.
            _pageNumber = 0;
            _currentBodyElement = 0;

            // CommonSettings must be assigned before printing starts, because both setup methods
            // read it.
            SetupHeader();
            SetupBody();
            SetupFooter();
            //Allow each element to be aware of the printing beginning !
            if (BodyElements != null)
            {
                // Each element resets its own start primitive and fit state so a new print run
                // does not continue from a previous one.
                foreach (PrintElement pptmp in BodyElements)
                {
                    pptmp.OnBeginDraw();
                }
            }
        }

        protected override void OnPrintPage(PrintPageEventArgs e)
        {
            base.OnPrintPage(e);
            // Incremented before the header and footer are drawn, so %P shows 1 on the first page.
            _pageNumber++;
            bool bMorePage = false;

            float headerHeight = Header.CalculateHeight(this, e.Graphics, e.MarginBounds);
            RectangleF textBounds = new RectangleF(e.MarginBounds.Left, e.MarginBounds.Top, e.MarginBounds.Width, headerHeight);
            Header.Draw(this, textBounds.Top, e.Graphics, textBounds);
            
            // The footer is measured and drawn before the body, so its height can be taken off the
            // body area.
            float footerHeight = Footer.CalculateHeight(this, e.Graphics, e.MarginBounds);
            // The footer rectangle and its drawing position both use the footer height.
            RectangleF textBoundsFooter = new RectangleF(e.MarginBounds.Left, e.MarginBounds.Top + e.MarginBounds.Height - footerHeight, e.MarginBounds.Width, footerHeight);
            Footer.Draw(this, (e.MarginBounds.Bottom - footerHeight), e.Graphics, textBoundsFooter);

            // Example: a margin box with top 100 and height 900, a 40-unit header and a 40-unit
            // footer gives a body area with top 140 and height 820.
            RectangleF bodyArea = new RectangleF(
                e.MarginBounds.Left,
                e.MarginBounds.Top + headerHeight,
                e.MarginBounds.Width,
                e.MarginBounds.Height - footerHeight - headerHeight
                );
            
            float realYPos = bodyArea.Top;
            //Draw content for each document part contained in body 
            if (BodyElements != null)
            {
                // idx and _currentBodyElement advance together, so both index the same element;
                // the loop stops at the first element that needs another page.
                for (int idx = _currentBodyElement; idx < BodyElements.Count && !bMorePage; idx++)
                {
                    // Draw returns the y position just below what it printed, which is where the
                    // next element starts.
                    realYPos = BodyElements[_currentBodyElement].Draw(this, realYPos, e.Graphics, bodyArea);
                    // An element that needs more pages stays current, so the next page calls it
                    // again and it resumes from its own stored primitive.
                    if (BodyElements[_currentBodyElement].MorePages == true)
                    {
                        bMorePage = true;
                    }
                    else
                    {
                        _currentBodyElement++;
                        // Example: with the body area top at 140 and the element ending at 300,
                        // the height shrinks by 160 and the next element starts at 300.
                        bodyArea.Height -= realYPos - bodyArea.Y;
                        bodyArea.Y = realYPos;
                    }
                }
            }
            // False when every element is done, or when an element gave up on data that cannot fit
            // even on an empty page.
            e.HasMorePages = bMorePage;
        }

        private void SetupHeader()
        {
            Header.Clear();
            
            // With all three texts empty the header stays empty and has zero height.
            if (!string.IsNullOrEmpty(CommonSettings.HeaderConfig.TextLeft) ||
                !string.IsNullOrEmpty(CommonSettings.HeaderConfig.TextCenter) ||
                !string.IsNullOrEmpty(CommonSettings.HeaderConfig.TextRight))
            {
                // Header order is text, optional rule, then a blank line that separates the header
                // from the body.
                PrintPrimitivHeaderFooterText hft = new PrintPrimitivHeaderFooterText(CommonSettings.HeaderConfig.TextLeft, CommonSettings.HeaderConfig.TextCenter, CommonSettings.HeaderConfig.TextRight, CommonSettings.HeaderConfig.TextFont.ToFont());
                Header.AddPrimitive(hft);
                if (CommonSettings.HeaderConfig.PrintSeparator)
                    Header.AddHorizontalRule();
                Header.AddBlankLine(new Font("Courier New", 10.0f));
            }
        }
        private void SetupFooter()
        {
            Footer.Clear();

            if (!string.IsNullOrEmpty(CommonSettings.FooterConfig.TextLeft) ||
                !string.IsNullOrEmpty(CommonSettings.FooterConfig.TextCenter) ||
                !string.IsNullOrEmpty(CommonSettings.FooterConfig.TextRight))
            {
                PrintPrimitivHeaderFooterText ft = new PrintPrimitivHeaderFooterText(CommonSettings.FooterConfig.TextLeft, CommonSettings.FooterConfig.TextCenter, CommonSettings.FooterConfig.TextRight, CommonSettings.FooterConfig.TextFont.ToFont());
                // The footer mirrors the header: the blank line comes first, so the space sits
                // between the body and the footer text.
                Footer.AddBlankLine(new Font("Courier New", 10.0f));
                if (CommonSettings.FooterConfig.PrintSeparator)
                    Footer.AddHorizontalRule();
                Footer.AddPrimitive(ft);
            }
        }
    }

    public class PrintInformation
    {
        public PrintInformation()
        {
            // Empty strings, not null, so ReplaceTokens can substitute them even when the caller
            // sets nothing.
            FileName = string.Empty;
            ProjectName = string.Empty;
            UserName = string.Empty;
            CpuName = string.Empty;
        }
        public string FileName{ get; set;}
        public string ProjectName{get;set;}
        public string UserName { get; set; }
        public string CpuName { get; set; }
    }
}
