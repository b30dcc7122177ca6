/*
 * Exercises the printing classes on an installed printer. A PrintManager over PartsDocument (a
 * long text, a rule, a blank line and an 80-row bordered table) is previewed, paged, zoomed and
 * given a page setup by DialogDriver steps. A second manager then reads the stored setup back.
 * Other tests measure PrintPrimitiveText and PrimitiveRow against fixed areas: text must be split
 * rather than refused and keep every character, and a row with a tall cell must not be split. A
 * last test checks that printing after a preview draws each page at the printer's resolution.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ElveRo.PG5;
using ElveRo.PG5.Printing;
using Xunit;
using PrintDocument = ElveRo.PG5.Printing.PrintDocument;

namespace Tests.PG5Controls
{
    [Collection("WinForms")]
    public class PrintingTests
    {
        private class PartsDocument : PrintDocument
        {
            public override void SetupBody()
            {
                Font font = new Font("Courier New", 10f);
                PrintElement text = new PrintElement();
                // Joining 60 nulls gives 59 spaces, and each is replaced by the phrase, so the
                // text is the phrase 59 times.
                text.AddText(string.Join(" ", new string[60]).Replace(" ", "Motor pump probe "), font);
                text.AddHorizontalRule();
                text.AddBlankLine(font);
                PrintElementTable table = new PrintElementTable();
                // More rows than a page holds: the rows left over go on the next page.
                for (int i = 0; i < 80; i++)
                {
                    // Two cells, each half of the row width.
                    PrimitiveRow row = new PrimitiveRow(font, new List<PrimitiveCell> { new PrimitiveCell("Motor " + i, 0.5f), new PrimitiveCell("R 100", 0.5f) });
                    row.Border = new PrintElementTable.Border(Color.Black, 1f);
                    table.AddPrimitive(row);
                }
                BodyElements = new List<PrintElement> { text, table };
            }
        }

        private class Manager : PrintManager<PartsDocument, SpecificPrintSettings, CustomPageSetupDialog<SpecificPrintSettings>>
        {
            /// <summary>
            /// The name matches one of the settings files that the preview test deletes.
            /// </summary>
            public Manager() : base(new PartsDocument(), "PG5ControlsTest")
            {
            }
        }

        private static Func<bool> Preview(Func<CoolPrintPreviewDialog, bool> step)
        {
            return () =>
            {
                CoolPrintPreviewDialog preview = DialogDriver.Open<CoolPrintPreviewDialog>();
                // A step acts only once the preview has counted at least one page; && skips it
                // until then.
                return preview != null && DialogDriver.Field<int>(preview, "pageCount") > 0 && step(preview);
            };
        }

        private static Func<bool> Setup(Action<CustomPageSetupDialog<SpecificPrintSettings>> step)
        {
            return () =>
            {
                CustomPageSetupDialog<SpecificPrintSettings> setup = DialogDriver.Open<CustomPageSetupDialog<SpecificPrintSettings>>();
                if (setup == null)
                    return false;
                step(setup);
                return true;
            };
        }

        private static int DarkPixels(ToolStripItem item)
        {
            // The whole strip is drawn because Bounds is relative to it; the pixels inside the
            // item with brightness below 0.3 are counted.
            ToolStrip strip = item.GetCurrentParent();
            using (Bitmap bitmap = new Bitmap(strip.Width, strip.Height))
            {
                strip.DrawToBitmap(bitmap, new Rectangle(Point.Empty, strip.Size));
                return Enumerable.Range(item.Bounds.Left, item.Width).Sum(x =>
                    Enumerable.Range(item.Bounds.Top, item.Height).Count(y => bitmap.GetPixel(x, y).GetBrightness() < 0.3f));
            }
        }

        [Fact]
        public void Preview_PagesThroughTheDocument_PageSetupIsStoredAndReadBack()
        {
            // Fails with this message when no printer is installed.
            Assert.True(new Manager().PrinterInstalled(false), "a printer (CUPS PDF printer) is needed");
            // Settings stored by an earlier run would be read back whether or not this run stores them.
            foreach (string name in new[] { "Common", "PG5ControlsTest" })
                File.Delete(Path.Combine(LanverexLib.GetUserLocalAppDataDir(), name + PE_Global.sINIFILE_EXTENSION));
            string pages = null, pagesAfterSetup = null;
            int labelPixels = 0;
            List<string> zooms = new List<string>();
            Manager manager = new Manager();
            // printed counts the PrintPage calls in a pass; EndPrint moves the count to lastPass
            // and counts the pass. For example, a first layout of 5 pages leaves lastPass at 5 and
            // passes at 1.
            int printed = 0, lastPass = 0, passes = 0;
            manager.Document.PrintPage += delegate { printed++; };
            manager.Document.EndPrint += delegate { lastPass = printed; printed = 0; passes++; };
            // Steps in order: go to the next page, read the page label, and try two zoom entries.
            // Then open page setup, set landscape and a header, and close the preview once a
            // second layout has ended.
            using (Form parent = new Form())
            using (new DialogDriver(
                Preview(preview => { DialogDriver.Field<ToolStripButton>(preview, "buttonNext").PerformClick(); return true; }),
                Preview(preview =>
                {
                    ToolStripLabel label = DialogDriver.Field<ToolStripLabel>(preview, "labelPage");
                    pages = label.Text;
                    labelPixels = DarkPixels(label);
                    return true;
                }),
                Preview(preview =>
                {
                    PrintPreviewControl view = DialogDriver.Field<PrintPreviewControl>(preview, "previewControl");
                    DialogDriver.Field<ToolStripComboBox>(preview, "comboZoom").SelectedIndex = 0;
                    // Entry 0 is expected to turn AutoZoom off at zoom 1, and entry 3 to turn it
                    // on with two columns.
                    zooms.Add(view.AutoZoom + " " + view.Zoom);
                    DialogDriver.Field<ToolStripComboBox>(preview, "comboZoom").SelectedIndex = 3;
                    zooms.Add(view.AutoZoom + " " + view.Columns);
                    return true;
                }),
                Preview(preview => { DialogDriver.Field<ToolStripButton>(preview, "buttonPageSetup").PerformClick(); return true; }),
                Setup(setup =>
                {
                    DialogDriver.Field<RadioButton>(setup, "radioLandscape").Checked = true;
                    HeaderFooterConfiguration header = setup.HeaderConfiguration;
                    // TextLeft is private, so it is set by reflection, and the configuration is
                    // then assigned back through the property.
                    typeof(HeaderFooterConfiguration).GetField("TextLeft", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(header, "Page %P");
                    setup.HeaderConfiguration = header;
                    DialogDriver.Field<Button>(setup, "buttonOK").PerformClick();
                }),
                Preview(preview =>
                {
                    // The page setup lays the document out again.
                    if (passes < 2)
                        return false;
                    pagesAfterSetup = DialogDriver.Field<ToolStripLabel>(preview, "labelPage").Text;
                    preview.Close();
                    return true;
                })))
            {
                // Blocks until the preview closes; the steps run in its message loop.
                manager.ShowPrintPreview(parent);
            }
            // The page count is that of the layout after the page setup, not a sum of all layouts.
            Assert.EndsWith(" / " + lastPass, pagesAfterSetup);
            Assert.StartsWith("2 / ", pages);
            Assert.True(labelPixels > 0, "the page label is painted");
            // Substring(4) skips "2 / ", e.g. "2 / 5" leaves 5.
            Assert.True(int.Parse(pages.Substring(4)) >= 2);
            Assert.Equal(new[] { "False 1", "True 2" }, zooms);

            Manager again = new Manager();
            // A new manager reads the landscape setting stored by the page setup.
            Assert.True(again.Document.DefaultPageSettings.Landscape);
            string headerLeft = null;
            using (new DialogDriver(Setup(setup =>
            {
                headerLeft = (string)typeof(HeaderFooterConfiguration).GetField("TextLeft", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(setup.HeaderConfiguration);
                DialogDriver.Field<Button>(setup, "buttonCancel").PerformClick();
            })))
            {
                // The stored header is read while the setup dialog is open, and then the dialog is
                // cancelled.
                Assert.Equal(DialogResult.Cancel, again.ShowPrintSetup());
            }
            Assert.Equal("Page %P", headerLeft);
        }

        [Fact]
        public void TextThatFillsTheAreaOnThePrinter_IsSplitNotRefused()
        {
            // Refused on a fresh page, the text is dropped with "Too much data to fit on one page".
            PrintPrimitiveText text = new PrintPrimitiveText(string.Join(" ", Enumerable.Repeat("Motor pump probe", 100)), new Font("DejaVu Sans", 9f));
            List<float> refused = new List<float>();
            // StandardPrintController prints without a progress dialog; all the measuring runs
            // inside the single PrintPage call, on the printer's Graphics.
            System.Drawing.Printing.PrintDocument printer = new System.Drawing.Printing.PrintDocument { PrintController = new StandardPrintController() };
            printer.PrintPage += (sender, e) =>
            {
                // About 270 heights, from 100 to just under 200 in steps of 0.37, with OnBeginDraw
                // called before each measurement.
                for (float height = 100; height < 200; height += 0.37f)
                {
                    DrawWithinBounds fit;
                    text.OnBeginDraw();
                    text.CalculateHeight(null, e.Graphics, new RectangleF(0, 0, 600, height), out fit);
                    if (fit == DrawWithinBounds.NotFit)
                        refused.Add(height);
                }
            };
            printer.Print();
            Assert.Empty(refused);
        }

        [Fact]
        public void TextSplitAcrossPages_KeepsEveryCharacter_RowWithATallCellMovesWhole()
        {
            Font font = new Font("DejaVu Sans", 9f);
            string original = string.Concat(Enumerable.Repeat("Motor-pump-probe ", 40));
            PrintPrimitiveText text = new PrintPrimitiveText(original, font);
            PrimitiveRow row = new PrimitiveRow(font, new List<PrimitiveCell> {
                new PrimitiveCell(string.Join(" ", Enumerable.Repeat("Motor pump probe", 30)), 0.5f), new PrimitiveCell("R 100", 0.5f) });
            // A 1×1 bitmap only supplies a Graphics to measure with.
            using (Bitmap bitmap = new Bitmap(1, 1))
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                text.OnBeginDraw();
                string printed = "";
                DrawWithinBounds fit;
                do
                {
                    // Each call places the next piece of text in a 200×40 area. PartialFit means
                    // text is left over for another area, so the loop ends at the first full fit.
                    text.CalculateHeight(null, graphics, new RectangleF(0, 0, 200, 40), out fit);
                    Assert.NotEqual(DrawWithinBounds.NotFit, fit);
                    // _printText holds the piece placed by the last call, and the pieces together
                    // must equal the full text.
                    printed += DialogDriver.Field<string>(text, "_printText");
                } while (fit == DrawWithinBounds.PartialFit);
                Assert.Equal(original, printed);

                // The 30-phrase cell is half of 400 wide and needs more than 40 in height, so the
                // whole row is expected not to fit.
                row.CalculateHeight(null, graphics, new RectangleF(0, 0, 400, 40), out fit);
                Assert.Equal(DrawWithinBounds.NotFit, fit);
            }
        }

        [Fact]
        public void PrintDialog_AfterAPreview_PrintsEveryPageOnThePrinter()
        {
            Manager manager = new Manager();
            Assert.True(manager.PrinterInstalled(false), "a printer (CUPS PDF printer) is needed");
            // The preview is closed at once; it only has to run one layout first.
            using (Form parent = new Form())
            using (new DialogDriver(Preview(preview => { preview.Close(); return true; })))
            {
                manager.ShowPrintPreview(parent);
            }
            // The preview draws at the screen's resolution, the printer at its own.
            List<float> resolutions = new List<float>();
            // The handler is added after the preview, so only the print pass is recorded.
            manager.Document.PrintPage += (sender, e) => resolutions.Add(e.Graphics.DpiX);
            using (new DialogDriver(() =>
            {
                Form dialog = DialogDriver.Open<Form>();
                if (dialog == null)
                    return false;
                // The print dialog is answered with its button labelled OK.
                dialog.Controls.OfType<Button>().First(button => button.Text == "OK").PerformClick();
                return true;
            }))
            {
                manager.ShowPrintDialog();
            }
            // CurrentPageNumber reaching 2 or more shows that printing went past the first page.
            Assert.True(manager.Document.CurrentPageNumber >= 2);
            // Every page must be above 96 dpi; if not, the values are listed in the failure
            // message.
            Assert.True(resolutions.Count >= 2 && resolutions.All(dpi => dpi > 96), string.Join(",", resolutions));
        }
    }
}
