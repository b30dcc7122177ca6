using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Tests.PG5Controls
{
    /// <summary>
    /// The keyboard and pointer of the X server the tests run on, worked as the user works them.
    /// </summary>
    internal static class XServer
    {
        [DllImport("libX11")]
        private static extern IntPtr XOpenDisplay(IntPtr displayName);
        [DllImport("libX11")]
        private static extern int XSync(IntPtr display, bool discard);
        [DllImport("libX11")]
        private static extern bool XkbLockModifiers(IntPtr display, uint deviceSpec, uint affect, uint values);
        [DllImport("libX11")]
        private static extern byte XKeysymToKeycode(IntPtr display, IntPtr keysym);
        [DllImport("libXtst.so.6")]
        private static extern int XTestFakeKeyEvent(IntPtr display, uint keycode, bool isPress, IntPtr delay);
        [DllImport("libXtst.so.6")]
        private static extern int XTestFakeMotionEvent(IntPtr display, int screen, int x, int y, IntPtr delay);

        public static IntPtr Open()
        {
            return XOpenDisplay(IntPtr.Zero);
        }

        /// <summary>
        /// Locks or unlocks the X keyboard's Caps Lock (the Lock modifier), as the key does.
        /// </summary>
        public static void SetCapsLock(IntPtr display, bool on)
        {
            XkbLockModifiers(display, 0x100, 2, on ? 2u : 0u);
            XSync(display, false);
        }

        public static void MovePointer(IntPtr display, Point screen)
        {
            XTestFakeMotionEvent(display, -1, screen.X, screen.Y, IntPtr.Zero);
            XSync(display, false);
        }

        /// <summary>
        /// Presses and releases each key in turn; the window under the pointer gets them.
        /// </summary>
        public static void Press(IntPtr display, params int[] keysyms)
        {
            foreach (int keysym in keysyms)
            {
                uint keycode = XKeysymToKeycode(display, (IntPtr)keysym);
                XTestFakeKeyEvent(display, keycode, true, IntPtr.Zero);
                XTestFakeKeyEvent(display, keycode, false, IntPtr.Zero);
            }
            XSync(display, false);
        }
    }
}
