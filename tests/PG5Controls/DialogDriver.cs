using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Tests.PG5Controls
{
    /// <summary>
    /// Plays the user's part in modal dialogs: each step runs when the message loop is idle and
    /// counts as done when it returns true (e.g. once the dialog it waits for is open).
    /// </summary>
    internal sealed class DialogDriver : IDisposable
    {
        private readonly EventHandler onIdle;
        private readonly Stack<int> running = new Stack<int>();
        private int next;

        /// <summary>
        /// A step that opens a modal dialog returns only when it closes: the steps after it run
        /// meanwhile, in the dialog's own message loop, and wait once that dialog has closed
        /// until the step has returned.
        /// </summary>
        public DialogDriver(params Func<bool>[] steps)
        {
            onIdle = (sender, e) =>
            {
                int step = next;
                if (step >= steps.Length || (running.Count > 0 && Application.OpenForms.Count <= running.Peek()))
                    return;
                next = step + 1;
                running.Push(Application.OpenForms.Count);
                try
                {
                    if (!steps[step]())
                        next = step;
                }
                finally
                {
                    running.Pop();
                }
            };
            Application.Idle += onIdle;
        }

        public void Dispose()
        {
            Application.Idle -= onIdle;
        }

        /// <summary>
        /// The form the user faces, if it is a T: the last one opened and still shown.
        /// </summary>
        public static T Open<T>() where T : Form
        {
            return Application.OpenForms.Cast<Form>().LastOrDefault(form => form.Visible) as T;
        }

        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        /// <summary>
        /// Clicks a button of the form, found by its field name.
        /// </summary>
        public static bool Click<TForm>(string button) where TForm : Form
        {
            TForm form = Open<TForm>();
            if (form == null)
                return false;
            Field<Button>(form, button).PerformClick();
            return true;
        }

        /// <summary>
        /// Answers the open message box with the button whose text holds the answer; false while none is open.
        /// </summary>
        public static bool Answer(string answer)
        {
            Form box = Open<Form>();
            if (box == null || box.GetType().Name != "MessageBoxForm")
                return false;
            box.Controls.OfType<Button>().First(b => b.Text.Replace("&", "") == answer).PerformClick();
            return true;
        }
    }
}
