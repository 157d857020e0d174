/*
 * Shows a standard WPF MessageBox centred over its owner window. The static Show uses the plain
 * MessageBox when the owner is minimized or has no window yet. Otherwise it creates an instance,
 * and that instance installs a CBT hook on the calling thread and then shows the standard box.
 * HookProc moves the box when it is first activated. The hook handle in hHook is shared by the
 * instance Show and HookProc. HookProc removes the hook after that first activation, so no later
 * window on the thread is moved.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Windows;
using System.Windows.Controls;

namespace MCenterPListSave
{
    /// <summary>
    /// Can only be built through the static Show, so each instance serves one owner and one message
    /// box.
    /// </summary>
    public class CustomMsgBox
    {
        //  ウィンドウへの参照
        private readonly Window ownerWindow;

        //  自らのメゾッド（オーバースタイルに実装）
        public static MessageBoxResult Show(Window owner, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            // A minimized owner, or one with no window yet, has no useful rectangle to centre on,
            // so the plain MessageBox is used.
            if (owner.WindowState == WindowState.Minimized || PresentationSource.FromVisual(owner) == null)
            {
                //  オーナーが最小化されているか、まだ表示されていない場合は表示位置が不定となるので、
                //  位置フックを行わないオリジナルのMessageBoxを表示する。
                return MessageBox.Show(owner, messageBoxText, caption, button, icon);
            }
            else
            {
                //  オーナーが最小化されていない場合は、
                //  位置フックを行うカスタムMessageBoxを表示する。
                CustomMsgBox customMsgBox = new CustomMsgBox(owner);
                return customMsgBox.Show(messageBoxText, caption, button, icon);
            }
        }

        //  Hookのハンドル
        private IntPtr hHook = IntPtr.Zero;

        private CustomMsgBox(Window window)
        {
            this.ownerWindow = window;
        }

        //  オリジナルshowの隠蔽
        private MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            //  対象ウィンドウのインスタンスハンドル（GWL_HINSTANCE）
            IntPtr hInstance = WinAPI.GetWindowLong(((System.Windows.Interop.HwndSource)System.Windows.PresentationSource.FromVisual(ownerWindow)).Handle, -6);
            //  対象スレッドの識別子
            IntPtr threadID = WinAPI.GetCurrentThreadId();
            //  WH_CBTフックを登録する（デリゲートはMessageBoxが閉じるまでGCに回収させない）
            WinAPI.HOOKPROC hookProc = HookProc;
            // The hook covers only the calling thread, so it sees the windows that the modal
            // MessageBox.Show creates on this UI thread while it runs.
            hHook = WinAPI.SetWindowsHookEx(5, hookProc, hInstance, threadID);
            //  オリジナルのMessageBoxを表示
            MessageBoxResult result = MessageBox.Show(ownerWindow, messageBoxText, caption, button, icon);
            // Native code holds only a function pointer to the delegate, so the delegate must stay
            // reachable until the modal box returns.
            GC.KeepAlive(hookProc);
            return result;
        }

        //  位置フックの処理
        private IntPtr HookProc(int nCode, IntPtr wParam, IntPtr lParam)
        {
            // Code 5 is HCBT_ACTIVATE, and for it wParam is the handle of the window about to be
            // activated, which here is the message box.
            if (nCode == 5)
            {
                //  ウィンドウの大きさを取得
                WinAPI.RECT rectWindow;
                WinAPI.GetWindowRect(((System.Windows.Interop.HwndSource)System.Windows.PresentationSource.FromVisual(ownerWindow)).Handle, out rectWindow);

                //  MessageBoxの大きさを取得
                WinAPI.RECT rectMessageBox;
                WinAPI.GetWindowRect(wParam, out rectMessageBox);

                //  ウィンドウの中央にMessageBoxを配置
                int x = rectWindow.Left + (rectWindow.Right - rectWindow.Left) / 2 - (rectMessageBox.Right - rectMessageBox.Left) / 2;
                // Example: an owner with Left 100 and Right 900 and a box 300 wide give x = 100 +
                // 400 - 150 = 350. The y value is found the same way from the heights.
                int y = rectWindow.Top + (rectWindow.Bottom - rectWindow.Top) / 2 - (rectMessageBox.Bottom - rectMessageBox.Top) / 2;
                //  SWP_NOSIZE | SWP_NOZORDER | SWP_NOACTIVATE
                WinAPI.SetWindowPos(wParam, 0, x, y, 0, 0, 0x0001 | 0x0004 | 0x0010);

                //  次へ
                IntPtr ret = WinAPI.CallNextHookEx(hHook, nCode, wParam, lParam);
                //  フック解除
                WinAPI.UnhookWindowsHookEx(hHook);
                // CallNextHookEx runs before the unhook so this activation still reaches any other
                // hooks. The zeroed handle marks the hook as removed.
                hHook = IntPtr.Zero;

                //  戻り値を返す
                return ret;
            }
            // Every other CBT event is passed on unchanged.
            return WinAPI.CallNextHookEx(hHook, nCode, wParam, lParam);
        }

    }
}
