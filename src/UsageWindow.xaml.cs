/*
 * Shows the usage text from the resources. The window rectangle is restored from
 * ParameterService.pStrage.UsageWindowRect and the caret from Setting.UsageCursorPosition. Closing
 * writes both back and clears Setting.usageWindow.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace MCenterPListSave
{
    public partial class UsageWindow : Window
    {
        public UsageWindow()
        {
            InitializeComponent();

            //  Windowの位置は、初期化の直接で起こらないと、受け渡しで問題が起こる
            Left = ParameterService.pStrage.UsageWindowRect.Item1;
            Top = ParameterService.pStrage.UsageWindowRect.Item2;
            Width = ParameterService.pStrage.UsageWindowRect.Item3;
            Height = ParameterService.pStrage.UsageWindowRect.Item4;
        }

        //  ウィンドウがロードされたとき
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //  テキストボックスに使い方を入れる
            usage.Text = Properties.Resources.Usage;
            //  保存された位置にカレットを移動し、フォーカスを当てる
            usage.Select(Setting.UsageCursorPosition, 0);
            usage.Focus();
        }

        //  ウィンドウが閉じられるとき
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            //  マニュアルウィンドウのインスタンスを消す
            Setting.usageWindow = null;
            // Normal state first, so the stored rectangle is the normal window's.
            if (WindowState == WindowState.Minimized || WindowState == WindowState.Maximized)
            {
                WindowState = WindowState.Normal;
            }
            //  マニュアルウィンドウのサイズを戻すためにセットが必要
            ParameterService.pStrage.UsageWindowRect = (Left, Top, Width, Height);
            //  カレットの位置
            Setting.UsageCursorPosition = usage.SelectionStart;
        }
    }
}
