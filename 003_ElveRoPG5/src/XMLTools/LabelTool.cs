/*
 * Rewrites the numbering texts held in the property items of one label element, which a caller
 * stores in the shared static field before calling UpdateLabelText with a base address. The slot
 * text is set first, and if no slot item exists nothing else changes. Next, up to 16 input, output
 * or in/out channel texts are renumbered from the base address. Only when none of those changed
 * are the port signal texts rewritten. Warning and info trace messages are gated by
 * LabelToolSwitch.
 */
using System.Xml;
using System.Diagnostics;

namespace ElveRo.PG5.XMLTools
{
    /// <summary>
    /// Class used to update the texts of a label node.
    /// </summary>
    public sealed class LabelTool
    {
        /// <summary>
        /// The node 'Label' on an item.
        /// </summary>
        static public XmlElement xLabel;

        /// <summary>
        /// Updates the slot, I/O and port signal texts of the label.
        /// </summary>
        public static void UpdateLabelText(int iBaseAddress)
        {
            // The label element is shared static state, so it must be assigned before every call;
            // when it is missing nothing is changed.
            if (xLabel == null)
            {
                Trace.WriteLineIf(LabelToolSwitch.TraceWarning, $"Warning : label node not defined.");
                return;
            }

            // Modifies the slot number.
            if (!UpdateLabelSlotNumber(iBaseAddress))
            {
                // A label without a horizontal or vertical slot item is left entirely unchanged.
                Trace.WriteLineIf(LabelToolSwitch.TraceInfo, $"Info : unable to set the label slot number.");
                return;
            }

            // Modifies the texts for IO.
            if (UpdateLabelIOSlotTexts(iBaseAddress))
            {
                // At least one renumbered channel text marks the item as an I/O card, so the port
                // signal texts are skipped.
                return;
            }
            // Modifies the texts for port signal.
            UpdateLabelPortSignalTexts(iBaseAddress);
        }

        /// <summary>
        /// Tries the horizontal slot item, then the vertical one, and returns false only when
        /// neither exists; sSelect keeps the path that matched so the write below reaches the same
        /// item.
        /// </summary>
        static bool UpdateLabelSlotNumber(int iBaseAddress)
        {
            string sSelect = "PropertyList/Category/Item[@name='texthtextslot']";
            XmlNode xNode = xLabel.SelectSingleNode(sSelect);
            if (xNode == null)
            {
                sSelect = "PropertyList/Category/Item[@name='textvtextslot']";
                xNode = xLabel.SelectSingleNode(sSelect);
                if (xNode == null)
                {
                    return false;
                }
            }

            // Integer division gives the slot, so base addresses 48 to 63 all produce "Slot#3".
            string sSlotNumber = $"Slot#{iBaseAddress / 16}";
            if (xNode.InnerText != sSlotNumber)
            {
                xLabel.SelectSingleNode(sSelect).InnerText = sSlotNumber;
            }

            return true;
        }

        /// <summary>
        /// For each channel i from 0 to 15 only the first matching kind (input, output, then
        /// in/out) is renumbered, and the result tells whether any text changed.
        /// </summary>
        static bool UpdateLabelIOSlotTexts(int iBaseAddress)
        {
            bool bResult = false;
            for (int i = 0; i < 16; i++)
            {
                // I
                string sSelect = $"PropertyList/Category/Item[@name='texthtextinput{i}']";
                XmlNode xNode = xLabel.SelectSingleNode(sSelect);
                // The prefix check leaves items holding other texts alone; for example, base 32
                // and i = 5 gives "I37".
                if (xNode != null && xNode.InnerText.StartsWith("I"))
                {
                    // The whole text is replaced rather than appended to, so calling again with
                    // the same address gives the same result.
                    xNode.InnerText = $"I{iBaseAddress + i}";
                    bResult = true;
                    continue;
                }

                // O
                sSelect = $"PropertyList/Category/Item[@name='texthtextoutput{i}']";
                xNode = xLabel.SelectSingleNode(sSelect);
                if (xNode != null && xNode.InnerText.StartsWith("O"))
                {
                    xNode.InnerText = $"O{iBaseAddress + i}";
                    bResult = true;
                    continue;
                }

                // I/O
                sSelect = $"PropertyList/Category/Item[@name='texthtextinout{i}']";
                xNode = xLabel.SelectSingleNode(sSelect);
                if (xNode != null && xNode.InnerText.StartsWith("I/O"))
                {
                    xNode.InnerText = $"I/O{iBaseAddress + i}";
                    bResult = true;
                    continue;
                }
            }
            return bResult;
        }

        static void UpdateLabelPortSignalTexts(int iBaseAddress)
        {
            // Plain digits here, without the "Slot#" prefix used for the slot item.
            string sSlotNumber = (iBaseAddress / 16).ToString();
            // Ports 0 and 1 are handled; the port number becomes the suffix of the item name.
            for (int i = 0; i < 2; i++)
            {
                UpdateLabelTexts(sSlotNumber, i, "texthtexttxdx", "TxD 1");
                UpdateLabelTexts(sSlotNumber, i, "texthtextrxdx", "RxD 1");
                UpdateLabelTexts(sSlotNumber, i, "texthtextstatusx", "Status 1");
                UpdateLabelTexts(sSlotNumber, i, "texthtextrxdtxdlon1x", "RxD/TxD LON 1");
                UpdateLabelTexts(sSlotNumber, i, "texthtextstatusx", "Status 1");
                UpdateLabelTexts(sSlotNumber, i, "texthtextlonserviceledx", "LON Service LED 1");
                UpdateLabelTexts(sSlotNumber, i, "texthtextlonserviceledx", "Service LED 1");
                UpdateLabelTexts(sSlotNumber, i, "texthtextrxdtxdx", "RxD/TxD 1");
                UpdateLabelTexts(sSlotNumber, i, "texthtextrxtxx", "Rx/Tx 1");
            }
        }

        /// <summary>
        /// The item name is sTextName followed by the port number, and a text starting with
        /// sTextContent is replaced by that content plus slot plus port. For example, slot "3",
        /// port 1 and "TxD 1" give "TxD 131". The new text still starts with sTextContent, so
        /// repeated calls match again and rebuild the same value.
        /// </summary>
        static void UpdateLabelTexts(string sSlotNumber, int iPortNumber, string sTextName, string sTextContent)
        {
            string sSelect = string.Format("PropertyList/Category/Item[@name='{0}{1}']", sTextName, iPortNumber);
            XmlNode xNode = xLabel.SelectSingleNode(sSelect);
            if (xNode != null && xNode.InnerText.StartsWith(sTextContent))
            {
                xNode.InnerText = sTextContent + sSlotNumber + iPortNumber;
            }
        }

        /// <summary>
        /// Its Level decides whether the warning and info messages in UpdateLabelText are written.
        /// </summary>
        public static TraceSwitch LabelToolSwitch = new TraceSwitch("LabelToolSwitch", "XML label tools trace switch");
    }
}
