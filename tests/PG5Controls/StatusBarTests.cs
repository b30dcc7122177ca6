using System;
using System.Drawing;
using System.Runtime.InteropServices;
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

        [DllImport("libX11")]
        private static extern IntPtr XOpenDisplay(IntPtr displayName);
        [DllImport("libX11")]
        private static extern bool XkbLockModifiers(IntPtr display, uint deviceSpec, uint affect, uint values);
        [DllImport("libX11")]
        private static extern int XSync(IntPtr display, bool discard);

        /// <summary>
        /// Locks or unlocks the X keyboard's Caps Lock (the Lock modifier), as the key does.
        /// </summary>
        private static void SetCapsLock(IntPtr display, bool on)
        {
            XkbLockModifiers(display, 0x100, 2, on ? 2u : 0u);
            XSync(display, false);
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
                Assert.Equal(0, RedPixels(bar));
                bar.SetMessage("Connection lost", true);
                Assert.Equal("Connection lost", bar.Panels[0].Text);
                Assert.True(RedPixels(bar) > 0);

                Application.RaiseIdle(System.EventArgs.Empty);
                Assert.Equal(Control.IsKeyLocked(Keys.CapsLock) ? "CAP" : "", bar.Panels[1].Text);
                Assert.Equal(Control.IsKeyLocked(Keys.NumLock) ? "NUM" : "", bar.Panels[2].Text);

                // Mono on X11 does not know a lock toggled outside its windows; the bar reads the keyboard's lights.
                IntPtr display = XOpenDisplay(IntPtr.Zero);
                SetCapsLock(display, true);
                try
                {
                    Application.RaiseIdle(EventArgs.Empty);
                    Assert.Equal("CAP", bar.Panels[1].Text);
                }
                finally
                {
                    SetCapsLock(display, false);
                }
                Application.RaiseIdle(EventArgs.Empty);
                Assert.Equal("", bar.Panels[1].Text);
            }
        }
    }
}
