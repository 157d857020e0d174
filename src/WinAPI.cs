/*
 * Declares the user32 and kernel32 calls needed to hook a thread's window events and to read and
 * move a window. A caller gets the current thread id and installs a hook for that thread with
 * SetWindowsHookEx. Inside the hook procedure it reads a window's rectangle or styles, moves the
 * window with SetWindowPos and passes the event on with CallNextHookEx. Afterwards it removes the
 * hook with UnhookWindowsHookEx.
 */
using System;
using System.Runtime.InteropServices;

namespace MCenterPListSave
{
    /// <summary>
    /// CustomMsgBox が使う Win32 API（user32, kernel32）の宣言
    /// </summary>
    public class WinAPI
    {
        //  フックプロシージャ
        public delegate IntPtr HOOKPROC(int nCode, IntPtr wParam, IntPtr lParam);

        //  ウィンドウの矩形
        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        //  ウィンドウの情報を取得（64ビットではGetWindowLongPtrを使う）
        public static IntPtr GetWindowLong(IntPtr hWnd, int nIndex)
        {
            // IntPtr.Size is 8 only in a 64-bit process. 32-bit user32 exports no
            // GetWindowLongPtrW, so there the 32-bit result is widened into an IntPtr instead.
            return IntPtr.Size == 8 ? GetWindowLongPtr64(hWnd, nIndex) : new IntPtr(GetWindowLong32(hWnd, nIndex));
        }

        [DllImport("user32.dll", EntryPoint = "GetWindowLongW")]
        private static extern int GetWindowLong32(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll", EntryPoint = "GetWindowLongPtrW")]
        private static extern IntPtr GetWindowLongPtr64(IntPtr hWnd, int nIndex);

        //  現在のスレッドの識別子
        public static IntPtr GetCurrentThreadId()
        {
            // The id is wrapped in an IntPtr because SetWindowsHookEx below declares its threadId
            // parameter as IntPtr.
            return new IntPtr(GetCurrentThreadId32());
        }

        [DllImport("kernel32.dll", EntryPoint = "GetCurrentThreadId")]
        private static extern int GetCurrentThreadId32();

        /// <summary>
        /// The delegate passed as lpfn is called from native code, so the caller must keep a
        /// reference to it until UnhookWindowsHookEx, or the garbage collector may free it while
        /// the hook is still installed.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern IntPtr SetWindowsHookEx(int idHook, HOOKPROC lpfn, IntPtr hInstance, IntPtr threadId);

        [DllImport("user32.dll")]
        public static extern IntPtr CallNextHookEx(IntPtr hHook, int nCode, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        public static extern bool UnhookWindowsHookEx(IntPtr hHook);

        [DllImport("user32.dll")]
        public static extern bool GetWindowRect(IntPtr hWnd, out RECT lpRect);

        /// <summary>
        /// hWndInsertAfter is an int here, so the special handles such as HWND_TOP (0) can be
        /// passed as plain numbers.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool SetWindowPos(IntPtr hWnd, int hWndInsertAfter, int x, int y, int cx, int cy, uint uFlags);
    }
}
