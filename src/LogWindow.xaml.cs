/*
 * Shows log text in a window whose position and size are read from
 * ParameterService.pStrage.LogWindowRect. Closing only hides it unless Setting.MustCloseLogWindow
 * is set. A real close clears Setting.logWindow and stores the window's rectangle back.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace MCenterPListSave
{
    public partial class LogWindow : Window
    {
        public string LogText;

        public LogWindow(string logText)
        {
            InitializeComponent();
            // Held until Window_Loaded puts it into the text box.
            LogText = logText;
            //  Windowの位置は、初期化の直接で起こらないと、受け渡しで問題が起こる
            Left = ParameterService.pStrage.LogWindowRect.Item1;
            Top = ParameterService.pStrage.LogWindowRect.Item2;
            Width = ParameterService.pStrage.LogWindowRect.Item3;
            Height = ParameterService.pStrage.LogWindowRect.Item4;
        }

        //  ウィンドウがロードされたとき
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //  テキストボックスにログテキストを入れる
            logTextBox.Text = LogText;
            //  行頭にキャレットを移動し、フォーカスを当てる
            logTextBox.Select(0, 0);
            logTextBox.Focus();
        }

        //  ウィンドウが閉じられるとき
        //  最小化は行わず、隠すだけ。終了はクローズイベントを起こす。アプリケーションが終了するときは、終了するにしたまま隠す
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (!Setting.MustCloseLogWindow)
            {
                // Cancelling the close keeps this instance and its text, so it can be shown again.
                e.Cancel = true;
                Hide();
                return;
            }
            //  ログウィンドウのインスタンスを消す
            Setting.logWindow = null;
            // Returning to the normal state first makes the stored rectangle describe the normal
            // window rather than a minimized or maximized one.
            if (WindowState == WindowState.Minimized || WindowState == WindowState.Maximized)
            {
                WindowState = WindowState.Normal;
            }
            //  ログウィンドウのサイズを戻すためにセットが必要
            ParameterService.pStrage.LogWindowRect = (Left, Top, Width, Height);
        }
    }
}
