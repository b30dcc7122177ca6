using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Printing;

using ElveRo.PG5.LanguageManagement;

namespace ElveRo.PG5.Printing
{
    /// <summary>
    /// An element that can be added to the print documents.
    /// The element is composed of print primitives.
    /// </summary>
    public class PrintElement
    {
        private readonly ArrayList _printPrimitives =new ArrayList();
        /// <summary>
        /// Index of the first primitive still to draw; it lets an element continue on the next page
        /// where it stopped.
        /// </summary>
        private int _primitiveStartNumber=0;

        /// <summary>
        /// Result of the previous primitive, used to tell a primitive too big for any page from one
        /// that just needs a fresh page.
        /// </summary>
        private DrawWithinBounds _fit = DrawWithinBounds.FullFit;
        
        public bool MorePages { get; private set; }
        private LanguageManager _languageManager = null;
        
        /// <summary>
        /// Clears the array containing print primitives !
        /// </summary>
        public void Clear()
        {
            _printPrimitives.Clear();
        }

        /// <summary>
        /// Add a print primitive of type PrintPrimitivShortText.
        /// </summary>
        public void AddShortText(String sText, Font printFont)
        {
            AddPrimitive(new PrintPrimitivShortText(sText, printFont));
        }

        /// <summary>
        /// Add a print primitive of type PrintPrimitiveText.
        /// The text is automatically split into several lines, if needed.
        /// </summary>
        public void AddText(String sText, Font printFont)
        {
            AddPrimitive(new PrintPrimitiveText(sText, printFont));
        }

        /// <summary>
        /// Add a generic print primitive.
        /// </summary>
        /// <param name="primitive"></param>
        public void AddPrimitive(IPrintPrimitive primitive)
        {
            _printPrimitives.Add(primitive);
        }

        /// <summary>
        /// Add a primitive of type PrintPrimitiveRule.
        /// Shows an horizontal rule.
        /// </summary>
        public void AddHorizontalRule()
        {
            AddPrimitive(new PrintPrimitiveRule());
        }

        /// <summary>
        /// An empty short text gives one line of spacing at the height of the given font.
        /// </summary>
        public void AddBlankLine(Font printFont)
        {
            AddShortText("", printFont);
        }

        /// <summary>
        /// Adds the heights of all primitives without checking fit; header and footer use this to
        /// reserve their area.
        /// </summary>
        public float CalculateHeight(PrintDocument document, Graphics graphics, RectangleF pageBounds)
        {
            float height = 0;
            foreach (IPrintPrimitive pp in _printPrimitives) //all print primitives contained in the list !
            {
                DrawWithinBounds pieceWithinBounds;
                height += pp.CalculateHeight(document, graphics, pageBounds, out pieceWithinBounds);
            }
            return(height);
        }

        /// <summary>
        /// Must run before the first page so primitives restart from their full text and the
        /// element from its first primitive.
        /// </summary>
        public virtual void OnBeginDraw()
        {
            _primitiveStartNumber = 0;
            _fit = DrawWithinBounds.FullFit;
            foreach (IPrintPrimitive pp in _printPrimitives)
            {
                pp.OnBeginDraw();
            }
        }

        public virtual float Draw(PrintDocument document, float fYPos, Graphics graphics, RectangleF elementBounds)
        {
            MorePages = false;
            for (int idx = _primitiveStartNumber; idx < _printPrimitives.Count; idx++)
            {
                IPrintPrimitive pp= (IPrintPrimitive)(_printPrimitives[idx]);
                DrawWithinBounds pieceWithinBounds;
                float height = pp.CalculateHeight(document, graphics, elementBounds, out pieceWithinBounds);
                if (pieceWithinBounds == DrawWithinBounds.FullFit)
                {
                    pp.Draw(document, fYPos, graphics, elementBounds);
                    // After a full fit the bounds shrink by the height used, so the next primitive
                    // is measured against the space left.
                    fYPos += height ;
                    elementBounds.Y = fYPos;
                    elementBounds.Height -= height;
                    _fit = DrawWithinBounds.FullFit;
                }
                else if (pieceWithinBounds == DrawWithinBounds.PartialFit)
                {
                    pp.Draw(document, fYPos, graphics, elementBounds);
                    //Store the current number because the element is not completely drawn and will be processed on the next OnNewPage call
                    _primitiveStartNumber = idx;
                    MorePages = true;
					_fit=DrawWithinBounds.PartialFit;
                    break;
                }
                else //if the text is too big to fit on a page
                {
                    //Store the current number because the element is not completely drawn and will be processed on the next OnNewPage call
                    _primitiveStartNumber = idx;
                    // NotFit again on the fresh page asked for last time means even an empty area
                    // cannot hold it; printing stops with a message instead of adding pages forever.
                    if (_fit == DrawWithinBounds.NotFit)
                    {
                        if (_languageManager == null) _languageManager = new LanguageManager(this);
                        MessageBox.Show(_languageManager.GetMessage("@Print_ToManyDataInOnePage"));
                        MorePages = false; // switch off the flag to avoid an infinite loop where all elements return NotFit
                        break;
					}
					else
					{
                        // NotFit after a fit asks for a new page and retries the same primitive
                        // there.
                        _fit = DrawWithinBounds.NotFit;
                        MorePages = true;
						break;
					}
                }
            }
            return(fYPos);
        }        
    }
}
