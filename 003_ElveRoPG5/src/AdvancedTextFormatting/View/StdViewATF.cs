/*
 * Builds a dialog for editing the format string held by an AtfStringManager, showing each object
 * value's original text on the left of a split container and its evaluated result on the right.
 * Typing in the format box writes AtfString back to the manager, whose OnAtfStringChange event
 * re-evaluates only while the auto checkbox is checked; otherwise the Evaluate button triggers
 * evaluation. Each AtfObjectValue raises result and validity events that update the right-hand
 * text box at its index. The Shown handler re-lays out the top row once, and Dispose detaches the
 * handlers hooked to the manager, its values and the inputs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ElveRo.PG5.AdvancedTextFormatting.View {
    /// <summary>
    /// Displays a UI for defining the text format
    /// </summary>
    public partial class StdViewATF : Form {
        // <value>Store data for the selected text</value>
        private AtfStringManager atfStringManager;
        private bool bIsWrongCall;
        /// <summary>
        /// Intialise a new instance of <see cref="StdViewATF"/> class 
        /// </summary>
        /// <param name="atfStringManager">Object containing atf meta data</param>
        public StdViewATF(AtfStringManager atfStringManager) {


            // Must run first, because everything below sets properties on the controls it creates.
            InitializeComponent();

            this.atfStringManager = atfStringManager;
            bIsWrongCall = false;

            // Visible texts come from GetMessage, keyed by the "StdViewATF" section and the
            // control name.
            LanguageManagement.LanguageManager lm = new LanguageManagement.LanguageManager(this);

            SuspendLayout();
            panelMain.SuspendLayout();

            // Running counter that assigns tab order in the sequence controls are configured
            // below, including the per-row text boxes, replacing the designer's indices.
            int id = 0;

            labelFormat.TabIndex = id++;
            labelFormat.Text = lm.GetMessage("StdViewATF", "labelFormat");

            textBoxFormat.TabIndex = id++;
            textBoxFormat.Text = atfStringManager.AtfString;
            // The handler is attached after Text is set, so filling the box from the manager does
            // not immediately write the same string back.
            textBoxFormat.TextChanged += new EventHandler(On_TextBoxFormat_TextChanged);

            labelMeta.TabIndex = id++;
            labelMeta.Text = lm.GetMessage("StdViewATF", "labelMeta");
            comboBoxMeta.TabIndex = id++;
            int metaNb = atfStringManager.MetaDatas.Length;
            for (int i = 0; i < metaNb; i++) {
                // Each meta data name is listed wrapped in percent signs, for example a name Date
                // appears as %Date%.
                comboBoxMeta.Items.Add(string.Format("%{0}%", atfStringManager.MetaDatas[i].Name));
            }

            labelFunc.TabIndex = id++;
            comboBoxFunc.TabIndex = id++;
            foreach (KeyValuePair<string, Func> pair in atfStringManager.DicoName2Func) {
                // Each function contributes its template text, in the dictionary's enumeration
                // order.
                comboBoxFunc.Items.Add(pair.Value.GetTemplate());
            }

            checkBoxAuto.TabIndex = id++;
            checkBoxAuto.CheckedChanged += new EventHandler(On_CheckBoxAuto_CheckedChanged);

            buttonEvaluate.TabIndex = id++;
            buttonEvaluate.Text = lm.GetMessage("StdViewATF", "buttonEvaluate");
            buttonEvaluate.Click += new EventHandler(On_ButtonEvaluate_Click);

            panelMain.TabIndex = id++;

            splitContainer1.TabIndex = id++;
            panelOriginalBG.TabIndex = id++;

            metaNb = atfStringManager.ObjectValue.Length;
            // Width of every row text box, so a row fills the left panel up to the splitter; for
            // example, with a splitter width of 4, 298 - 2 - 2 gives 294.
            int delta = splitContainer1.SplitterDistance - splitContainer1.SplitterWidth / 2 - 2;
            // One row per object value, rows 14 px apart starting at y = i * 14 + 1, so row 2 sits
            // at y = 29 on both sides.
            for (int i = 0; i < metaNb; i++) {
                TextBox t = new TextBox();
                t.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                t.BorderStyle = BorderStyle.None;
                t.Location = new Point(1, i * 14 + 1);
                t.Size = new Size(delta, 13);
                t.TabIndex = id++;
                t.Text = atfStringManager.ObjectValue[i].OriginalValue;
                t.ReadOnly = true;
                panelOriginalBG.Controls.Add(t);

                // Result boxes are added to Panel2 in the same order as ObjectValue, and the value
                // event handlers find their box by the value's index in Panel2.Controls, so the
                // two orders must match.
                t = new TextBox();
                t.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                t.BorderStyle = BorderStyle.None;
                t.Location = new Point(1, i * 14 + 1);
                t.Size = new Size(delta, 13);
                t.TabIndex = id++;
                t.Text = atfStringManager.ObjectValue[i].ResultValue;
                splitContainer1.Panel2.Controls.Add(t);

                atfStringManager.ObjectValue[i].OnResultValueChange += new EventHandler(On_OnResultValueChange);
                atfStringManager.ObjectValue[i].OnIsValueValideChange += new EventHandler(On_IsValideChange);
            }
            // Grey background panel sized to cover exactly the rows; three values give a height of
            // 3 * 14 + 1 = 43.
            panelOriginalBG.Size = new Size(delta + 2, metaNb * 14 + 1);

            buttonHelp.TabIndex = id++;
            buttonHelp.Text = lm.GetMessage("StdViewATF", "buttonHelp");

            buttonCancel.TabIndex = id++;
            buttonCancel.Text = lm.GetMessage("StdViewATF", "buttonCancel");
            // DialogResult sera OK ou Cancel.

            buttonOK.TabIndex = id++;
            buttonOK.Text = lm.GetMessage("StdViewATF", "buttonOK");

            panelMain.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();

            // Provisional limit; the width is recomputed in the Shown handler once real control
            // sizes are known.
            MinimumSize = new Size(300, 141);

            // Both scrolling and resizing of the result panel re-align the left panel, keeping the
            // original values beside their results.
            splitContainer1.Panel2.Scroll += new ScrollEventHandler(On_Panel_SizeChanged);
            splitContainer1.Panel2.SizeChanged += new EventHandler(On_Panel_SizeChanged);

            this.atfStringManager.OnAtfStringChange += new EventHandler(On_AtfStringChange);

            // The first evaluation runs before display, so result texts and validity colours
            // arrive through the value events already hooked above.
            this.atfStringManager.EvaluatValue();

            // Layout fixes are deferred to Shown, when the auto-sized labels and buttons have
            // their localized widths.
            Shown += new EventHandler(On_StdViewATF_Shown);
        }
        void On_StdViewATF_Shown(object sender, EventArgs e) {
            // Unsubscribes itself so the re-layout runs only on the first showing.
            Shown -= new EventHandler(On_StdViewATF_Shown);
            // The format box starts 6 px after the wider of the two left labels, and the meta
            // combo is aligned under it.
            int maxLengthLabel = labelFormat.Width > labelMeta.Width ? labelFormat.Width : labelMeta.Width;
            textBoxFormat.Location = new Point(labelFormat.Location.X + maxLengthLabel + 6, textBoxFormat.Location.Y);
            textBoxFormat.Size = new Size(ClientSize.Width - maxLengthLabel - 30, textBoxFormat.Size.Height);

            comboBoxMeta.Location = new Point(textBoxFormat.Location.X, comboBoxMeta.Location.Y);

            labelFunc.Location = new Point(comboBoxMeta.Location.X + comboBoxMeta.Width + 12, labelFunc.Location.Y);
            comboBoxFunc.Location = new Point(labelFunc.Location.X + labelFunc.Width + 6, comboBoxFunc.Location.Y);

            // The designer width is 75; when the localized text widens the button, the checkbox is
            // moved to stay 6 px to its left.
            if (buttonEvaluate.Size.Width > 75)
                checkBoxAuto.Location = new Point(buttonEvaluate.Location.X - checkBoxAuto.Width - 6, checkBoxAuto.Location.Y);

            if (buttonOK.Size.Width > 75)
                buttonCancel.Location = new Point(buttonOK.Location.X - buttonCancel.Size.Width - 6, buttonCancel.Location.Y);

            // Minimum width keeps the function combo, checkbox and Evaluate button on one row,
            // with 12 px gaps and margins.
            MinimumSize = new Size((
                comboBoxFunc.Location.X
                + comboBoxFunc.Width
                + 12
                + checkBoxAuto.Width
                + 6
                + buttonEvaluate.Width
                + 12
                + 12)
                , MinimumSize.Height);
        }
        void On_Panel_SizeChanged(object sender, EventArgs e) {
            // When Panel2 scrolls, its first box's Y goes negative; the left panel takes that Y
            // minus 1 because rows start at y = 1, so a scroll of 28 puts the first box at -27 and
            // the panel at -28.
            if (splitContainer1.Panel2.Controls.Count > 0)
                panelOriginalBG.Location = new Point(panelOriginalBG.Location.X, splitContainer1.Panel2.Controls[0].Location.Y - 1);
        }

        void On_TextBoxFormat_TextChanged(object sender, EventArgs e) {
            if (bIsWrongCall) {
                return;
            }
            // The typed text reaches the manager only through this assignment; whether it is
            // evaluated depends on the OnAtfStringChange handler.
            atfStringManager.AtfString = textBoxFormat.Text;
        }

        /// <summary>
        /// Atf will be evaluated as soon as the atf string is changed
        /// </summary>
        public bool AutoEvaluate {
            get {
                return checkBoxAuto.Checked;
            }
            set {
                checkBoxAuto.Checked = value;
            }
        }

        void On_CheckBoxAuto_CheckedChanged(object sender, EventArgs e) {
            // Auto mode disables the manual button, and switching it on evaluates at once, so
            // results catch up with edits made while it was off.
            buttonEvaluate.Enabled = !checkBoxAuto.Checked;
            if (checkBoxAuto.Checked)
                atfStringManager.EvaluatValue();
        }

        /// <summary>
        /// Raised by the manager when AtfString changes; evaluation happens here only in auto mode.
        /// </summary>
        void On_AtfStringChange(object sender, EventArgs e) {
            if (checkBoxAuto.Checked) {
                atfStringManager.EvaluatValue();
            }
        }

        void On_ButtonEvaluate_Click(object sender, EventArgs e) {
            atfStringManager.EvaluatValue();
        }

        void On_OnResultValueChange(object sender, EventArgs e) {
            splitContainer1.Panel2.Controls[(sender as AtfObjectValue).index].Text = (sender as AtfObjectValue).ResultValue;
        }

        void On_IsValideChange(object sender, EventArgs e) {
            AtfObjectValue aov = sender as AtfObjectValue;
            // Valid results use normal window colours; invalid ones switch to the active caption
            // colours so they stand out.
            if (aov.IsValueValide) {
                splitContainer1.Panel2.Controls[aov.index].BackColor = SystemColors.Window;
                splitContainer1.Panel2.Controls[aov.index].ForeColor = SystemColors.WindowText;
            } else {
                splitContainer1.Panel2.Controls[aov.index].BackColor = SystemColors.ActiveCaption;
                splitContainer1.Panel2.Controls[aov.index].ForeColor = SystemColors.ActiveCaptionText;
            }
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            // Detaches the handlers added in the constructor, so events raised by the manager and
            // its values no longer reach this disposed form.
            atfStringManager.OnAtfStringChange -= new EventHandler(On_AtfStringChange);
            checkBoxAuto.CheckedChanged -= new EventHandler(On_CheckBoxAuto_CheckedChanged);
            textBoxFormat.TextChanged -= new EventHandler(On_TextBoxFormat_TextChanged);
            buttonEvaluate.Click -= new EventHandler(On_ButtonEvaluate_Click);
            for (int i = 0; i < atfStringManager.ObjectValue.Length; i++) {
                atfStringManager.ObjectValue[i].OnResultValueChange -= new EventHandler(On_OnResultValueChange);
                atfStringManager.ObjectValue[i].OnIsValueValideChange -= new EventHandler(On_IsValideChange);
            }
            base.Dispose(disposing);
        }
    }
}
