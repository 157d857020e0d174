/*
 * A small window for editing a set name in place. ShowEx fills the text box, places the window
 * over the list item and shows it. The edit ends whenever the text box loses keyboard focus, which
 * Enter, Escape and the mouse wheel all force. The window then hides and, unless Escape cleared
 * saveFlag, passes a changed, trimmed, non-blank name to the owning EditValueSetWindow through
 * EndRename. The same instance is reused for each rename.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MCenterPListSave
{
    public partial class RenameWindow : Window
    {
        private bool saveFlag = true;   //	ESCが押されたときfalseにする
        private string SetNameOriginal;    //	リネーム対象の設定セット名

        public RenameWindow()
        {
            InitializeComponent();
        }

		//  変更ウインドウを表示する
		public void ShowEx(Window owner, string setName, Point point, Size size)
        {
            Owner = owner;

            SetNameOriginal = setName;
            saveFlag = true;    //  前回ESCで閉じていても、今回の編集は保存する
            textBox.Text = setName;
            Left = point.X;
            Top = point.Y;
            Width = size.Width;
            Height = size.Height;
            //  カレットをワードの最後へ、フォーカスを当てる
            textBox.Select(textBox.Text.Length, 0);
            textBox.Focus();

            try
            {
                // Show is modeless, so ShowEx returns while editing goes on.
                Show();
            }
            catch(Exception e)
            {
                MessageBox.Show(e.ToString());
            }
        }
        /// <summary>
        /// Any loss of focus ends the edit, including a click elsewhere, and that case saves.
        /// </summary>
        private void TextBox_IsKeyboardFocusedChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!((TextBox)sender).IsKeyboardFocused)
            {
                //	変更ウインドウを消す
                Hide();
                if (saveFlag)
                {
                    SaveSetName();
                }
            }
        }
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if(e.Key == Key.Return)
            {
                saveFlag = true;
                //	フォーカスを外すことで名前を書き換え
                Keyboard.ClearFocus();
            }
            else if(e.Key == Key.Escape)
            {
                saveFlag = false;
                //	フォーカスを外す
                Keyboard.ClearFocus();
            }
        }

		//	マウスホイールを回したときは、変更するように（不具合があるので）
		private void TextBox_MouseWheel(object sender, MouseWheelEventArgs e)
		{
            saveFlag = true;
			//	フォーカスを外すことで名前を書き換え
			Keyboard.ClearFocus();
        }

        //  編集結果をEditValueSetWindowに返す
        private void SaveSetName()
        {
            // An unchanged name is not sent. The owner must be the EditValueSetWindow that ShowEx
            // was given.
            if (textBox.Text == SetNameOriginal) return;
            //  前後の空白は除去しておく
            var tempText = textBox.Text.Trim();
            //  empty or spaceで構成はエラー
            if (string.IsNullOrWhiteSpace(tempText)) return;

            ((EditValueSetWindow)Owner).EndRename(tempText);
        }
    }
}
