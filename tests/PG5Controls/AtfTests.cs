/*
 * Checks template evaluation: AtfStringManager applies a template of %meta% placeholders,
 * $functions and quoted text to each AtfObjectValue and stores the ResultValue. StdViewATF lists
 * those results in its second split panel. Once AutoEvaluate is on, it evaluates them again
 * whenever the format text box changes. Private controls are reached through DialogDriver.Field.
 */
using System.Linq;
using System.Windows.Forms;
using ElveRo.PG5.AdvancedTextFormatting;
using ElveRo.PG5.AdvancedTextFormatting.View;
using Xunit;

namespace Tests.PG5Controls
{
    [Collection("WinForms")]
    public class AtfTests
    {
        [Fact]
        public void Template_GivesEachValueItsText_TheEditorShowsAndFollowsIt()
        {
            AtfObjectValue[] values = { new AtfObjectValue("Motor", null, true), new AtfObjectValue("Pump", null, true) };
            // %original% is the value's text and %position% its index counted from 0. $lpad(x,3,0)
            // pads x on the left with 0 to three characters, so Motor at 0 gives Motor_000 and
            // Pump at 1 gives Pump_001.
            AtfStringManager manager = new AtfStringManager("%original%_$lpad(%position%,3,0)", values,
                new[] { AtfMetaData.AtfMetaOrignialValue("name"), AtfMetaData.AtfMetaPosition("index") });

            manager.EvaluatValue();
            Assert.Equal(new[] { "Motor_000", "Pump_001" }, values.Select(v => v.ResultValue));

            using (StdViewATF editor = new StdViewATF(manager))
            {
                editor.Show();
                SplitContainer results = DialogDriver.Field<SplitContainer>(editor, "splitContainer1");
                Assert.Equal(new[] { "Motor_000", "Pump_001" }, results.Panel2.Controls.Cast<Control>().Select(c => c.Text));

                editor.AutoEvaluate = true;
                DialogDriver.Field<TextBox>(editor, "textBoxFormat").Text = "$lpad(%position%,2,0)-%original%";
                Assert.Equal(new[] { "00-Motor", "01-Pump" }, results.Panel2.Controls.Cast<Control>().Select(c => c.Text));
                // Editing the text box also writes the template back to manager.AtfString.
                Assert.Equal("$lpad(%position%,2,0)-%original%", manager.AtfString);
            }
        }

        [Fact]
        public void TemplateTypedUpToABracket_KeepsTheLastResults()
        {
            AtfObjectValue[] values = { new AtfObjectValue("Motor", null, true) };
            AtfStringManager manager = new AtfStringManager("%original%_1", values, new[] { AtfMetaData.AtfMetaOrignialValue("name") });
            using (StdViewATF editor = new StdViewATF(manager))
            {
                editor.Show();
                editor.AutoEvaluate = true;
                // A template that ends in an open bracket leaves the last result, Motor_1, in
                // place.
                foreach (string typed in new[] { "%original%[", "$lpad(%original%[" })
                {
                    DialogDriver.Field<TextBox>(editor, "textBoxFormat").Text = typed;
                    Assert.Equal("Motor_1", values[0].ResultValue);
                }
            }
        }

        [Fact]
        public void Template_QuotedTextBracketUnknownMetaAndFunctionStayLiteral()
        {
            AtfObjectValue[] values = { new AtfObjectValue("Motor", null, true) };
            // Trace: '%original%' prints the quoted text without quotes, and $lpad(Motor,7,-)
            // gives --Motor. An unknown meta or function stays as typed, and %original%[A] gives
            // Motor[A]. '' gives one quote, and the unclosed 'open stays literal.
            AtfStringManager manager = new AtfStringManager("'%original%' $lpad(%original%,7,-) %unknown% $nofunc(1) %original%[A] '' 'open", values,
                new[] { AtfMetaData.AtfMetaOrignialValue("name") });
            manager.EvaluatValue();
            Assert.Equal("%original% --Motor %unknown% $nofunc(1) Motor[A] ' 'open", values[0].ResultValue);
        }
    }
}
