/*
 * Imports the user32 PostMessage call, which posts a window message to a handle.
 */
using System;
using System.Runtime.InteropServices;

namespace Comm
{
    public class WinAPI
    {
        [DllImport("user32.dll")]
        public static extern bool PostMessage(int hWnd, uint Msg, int wParam, int lParam);
    }
}
