/*
 * Checks the status bar's message panel and its lock-key panels on a shown form, reading colour
 * from a rendered bitmap and driving Caps Lock through the X server.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using StatusBar = ElveRo.PG5.StatusBarControl.StatusBar;
using Xunit;

namespace Tests.PG5Controls
{
    [Collection("WinForms")]
    public class StatusBarTests
    {
        private static int RedPixels(Control control)
        {
            // Renders the control off screen and counts only pixels exactly equal to pure red, so
            // edge pixels in another shade are not counted.
            using (Bitmap bitmap = new Bitmap(control.Width, control.Height))
            {
                control.DrawToBitmap(bitmap, new Rectangle(Point.Empty, control.Size));
                int red = 0;
                for (int x = 0; x < bitmap.Width; x++)
                    for (int y = 0; y < bitmap.Height; y++)
                        if (bitmap.GetPixel(x, y).ToArgb() == Color.Red.ToArgb())
                            red++;
                return red;
            }
        }

        [Fact]
        public void SetMessage_ShowsTheTextInRedForAnError_LockKeysPolledOnIdle()
        {
            using (Form form = new Form())
            {
                StatusBar bar = new StatusBar();
                form.Controls.Add(bar);
                form.Show();

                bar.SetMessage("Connected", false);
                Assert.Equal("Connected", bar.Panels[0].Text);
                // A normal message draws no red, so the count is zero; the error message that
                // follows must add some.
                Assert.Equal(0, RedPixels(bar));
                bar.SetMessage("Connection lost", true);
                Assert.Equal("Connection lost", bar.Panels[0].Text);
                Assert.True(RedPixels(bar) > 0);

                Application.RaiseIdle(System.EventArgs.Empty);
                // Idle is raised by hand so the bar polls the lock keys, and the expected text
                // follows whatever state the keyboard is in now.
                Assert.Equal(Control.IsKeyLocked(Keys.CapsLock) ? "CAP" : "", bar.Panels[1].Text);
                Assert.Equal(Control.IsKeyLocked(Keys.NumLock) ? "NUM" : "", bar.Panels[2].Text);

                // Mono on X11 does not know a lock toggled outside its windows; the bar reads the keyboard's lights.
                IntPtr display = XServer.Open();
                XServer.SetCapsLock(display, true);
                try
                {
                    Application.RaiseIdle(EventArgs.Empty);
                    Assert.Equal("CAP", bar.Panels[1].Text);
                }
                finally
                {
                    // Caps Lock is turned off again even when the assertion fails, so later tests
                    // and the session do not keep it on.
                    XServer.SetCapsLock(display, false);
                }
                Application.RaiseIdle(EventArgs.Empty);
                Assert.Equal("", bar.Panels[1].Text);
            }
        }
    }
}
