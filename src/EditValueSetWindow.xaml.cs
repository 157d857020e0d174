/*
 * Edits the list of setting sets in a dialog. A working list, ValueSets, holds the built-in sets
 * followed by the user's stored sets, and the ListBox shows one item per entry at the same index.
 * Add, remove, move and rename each change ValueSets and the ListBox together. The built-in
 * entries at the front can't be removed or renamed, and no move can pass them. Renaming goes
 * through a reused RenameWindow placed over the selected item, which calls EndRename back with the
 * new name. Only OK writes the user part of ValueSets back to ParameterService.pStrage and
 * rebuilds the main window's submenu; Cancel just closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace MCenterPListSave
{
    public partial class EditValueSetWindow : Window
    {
        private MainWindow mainWindow;

        /// <summary>
        /// Entry i must match ListBox item i. Every operation here keeps the two in step, with the
        /// built-in sets at the front.
        /// </summary>
        private List<ValueSet> ValueSets = new List<ValueSet>();    //　追加・削除・移動の操作対象としているリスト
        /// <summary>
        /// Add builds the new set from this set's values and also writes the new name into it.
        /// </summary>
        private ValueSet CurrentSet;   //  追加用

        //  インスタンスを使い回す
        private RenameWindow renameWindow = new RenameWindow();

        /// <summary>
        /// The owner is cast to MainWindow, so passing any other window throws.
        /// </summary>
        public EditValueSetWindow(Window owner, ValueSet currentSet)
        {
            InitializeComponent();
            Owner = owner;
            mainWindow = (MainWindow)owner;
            CurrentSet = currentSet;

            //  既定と登録分を結合して新たなリストに格納
            ValueSets.AddRange(ParameterService.ValueSetsCopy(ParameterService.DefaultValueSets));
            // User sets come after the built-in ones, so an index below DefaultValueSetsCount
            // marks a built-in set.
            ValueSets.AddRange(ParameterService.ValueSetsCopy(ParameterService.pStrage.ValueSets));
            //  リストボックスの内容を構築
            ReBuildListBox();
        }

        //  ウィンドウが閉じられるとき
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (renameWindow != null) renameWindow.Close();
        }

        //  ウィンドウの状態が変更されたとき
        //  最小化最大化はさせない（反応なし）
        private void Window_StateChanged(object sender, EventArgs e)
        {
            if (WindowState == WindowState.Minimized || WindowState == WindowState.Maximized)
            {
                WindowState = WindowState.Normal;
            }
        }

        //  ListBoxを再構築する
        private void ReBuildListBox()
        {
            // Selection is cleared because every item is replaced. Callers that need a selection
            // set it again after the rebuild.
            valueSetListBox.SelectedIndex = -1;
            valueSetListBox.Items.Clear();
            for (int i = 0; i < ValueSets.Count; i++)
            {
                ListBoxItem lbi = new ListBoxItem()
                {
                    Content = ValueSets[i].SetName
                };
                //	既定の設定セットは特別の色で装飾しておく
                if (i < ParameterService.DefaultValueSetsCount)
                {
                    // Marks the built-in sets, which the other commands refuse to change.
                    lbi.Background = Brushes.LemonChiffon;
                }
                valueSetListBox.Items.Add(lbi);
            }
        }

        //  ListBoxがロードされたとき
        private void ListBox_Loaded(object sender, RoutedEventArgs e)
        {
            //  scrollViewerを取得する
            Border border = (Border)VisualTreeHelper.GetChild(valueSetListBox, 0);
            // Relies on the ListBox template having a Border as its first child with the
            // ScrollViewer inside. Any other layout makes these casts throw.
            ScrollViewer scrollViewer = (ScrollViewer)VisualTreeHelper.GetChild(border, 0);
            //  スクロールしたときのイベントハンドラを登録
            scrollViewer.ScrollChanged += delegate (object s, ScrollChangedEventArgs arg)
           {
               //  ステータスバーのメッセージを消す
               statusBar.Content = "";
				//  スクロールしたときに矛盾が起こるので、renameWindowが表示中ならフォーカスを戻す
				if(renameWindow.IsLoaded)
				{
					// Scrolling moves the item out from under the rename box, so focus goes back
					// to the selected list item.
					Keyboard.ClearFocus();
					if(valueSetListBox.SelectedItem != null)
					{
						((ListBoxItem)valueSetListBox.SelectedItem).Focus();
					}
				}
			};
        }

        //  OKボタンがクリックされたとき
        private void OK_Clicked(object sender, RoutedEventArgs e)
        {
            ParameterService.pStrage.ValueSets.Clear();
            // The stored list is cleared and then refilled with only the entries after the
            // built-in ones, so no user set is stored twice and no built-in set is stored.
            ParameterService.pStrage.ValueSets.AddRange(ValueSets.Skip(ParameterService.DefaultValueSetsCount));

            // The main window rebuilds its set submenu from the updated storage.
            mainWindow.MakeValueSetSubMenu();

            this.Close();
        }

        //  キャンセルボタンがクリックされたとき
        private void Cancel_Clicked(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        //  コンテキストメニューが開かれるとき（不要なメッセージを消すため）
        private void ListBox_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
             statusBar.Content = "";
        }

        //  コンテクストメニューで「追加」が選択されたとき
        private void ContextMenuValueSetAdd_Click(object sender, RoutedEventArgs e)
        {
            //  ここで、新しく設定セットの名称を決定する。あとはデフォルトセットをコピーして登録する
            if (ValueSets.Count >= Setting.MaxValueSetCount)
            {
                // The limit counts built-in and user sets together.
                statusBar.Content = "設定セットは、これ以上作成できません";
                return;
            }
            //  確認のメッセージを出す
            MessageBoxResult result = CustomMsgBox.Show(this, "現在の設定内容を、新しい設定セットとして追加します。\n\nよろしいですか？", Setting.AppName, MessageBoxButton.OKCancel, MessageBoxImage.None);
            if (result == MessageBoxResult.Cancel) return;

            //  名前を決定する（数字２桁で）
            string setName = "";
            // Tries two-digit suffixes from 01 upward and keeps the first unused one. For example,
            // with 01 and 02 taken, the name ends in 03.
            for (int i = 1; i < Setting.MaxValueSetCount - 1; i++)
            {
                if (ValueSets.All(v => v.SetName != "新しい設定セット" + i.ToString("00")))
                {
                    setName = "新しい設定セット" + i.ToString("00");
                    break;
                }
            }
            // No free number within the loop's range leaves the name empty, and nothing is added.
            if (setName == "")
            {
                statusBar.Content = "新しい設定セットの名前が既に存在します";
                return;
            }

            //  新しい設定セットを作成
            CurrentSet.SetName = setName;
            // The new set takes CurrentSet's values under the new name.
            ValueSet valueSet = new ValueSet(setName, string.Copy(CurrentSet.Extension), string.Copy(CurrentSet.TextCoding), string.Copy(CurrentSet.NewLineMark), string.Copy(CurrentSet.EXTINF), CurrentSet.WriteComment, string.Copy(CurrentSet.SongFilePathType), string.Copy(CurrentSet.OriginalPath), string.Copy(CurrentSet.FolderSeparator), CurrentSet.CappedSeparator);
            ValueSets.Add(valueSet);

            //  ListBoxに新しい項目を追加して選択する
            ListBoxItem lbi = new ListBoxItem() { Content = setName };
            // The new set is appended to both the list and the ListBox, so indexes stay matched
            // without a rebuild.
            valueSetListBox.Items.Add(lbi);
            valueSetListBox.SelectedItem = lbi;
            valueSetListBox.ScrollIntoView(lbi);
        }

        //  コンテクストメニューで「削除」が選択されたとき
        private void ContextMenuValueSetRemove_Click(object sender, RoutedEventArgs e)
        {
            Remove();
        }

        //  Removeメゾッド
        private void Remove()
        {
            if (valueSetListBox.SelectedItem == null)
            {
                statusBar.Content = "削除する設定セットを選択してください";
                return;
            }
            int index = valueSetListBox.SelectedIndex;
            //  元の設定セットは削除できないようにする
            if (index < ParameterService.DefaultValueSets.Count)
            {
                statusBar.Content = "既定の設定セットは削除できません";
                return;
            }
            //  確認のメッセージを出す
            MessageBoxResult result = CustomMsgBox.Show(this, "選択された設定セットを削除します。\n\nよろしいですか？", Setting.AppName, MessageBoxButton.OKCancel, MessageBoxImage.None);
			if (result == MessageBoxResult.Cancel) return;

			//  削除する
			ValueSets.RemoveAt(index);
            // Removing the same index from both keeps them matched.
            valueSetListBox.Items.RemoveAt(index);
			//  選択項目を移動する（最後の項目まで削除された場合は、一つ前の項目に）
			if (valueSetListBox.Items.Count - 1 < index)
            {
                // Example: with five items, deleting index 4 leaves four, so 3 < 4 and index 3 is
                // selected. Otherwise the item that slid into the deleted place is selected.
                valueSetListBox.SelectedIndex = index - 1;
            }
            else
            {
                valueSetListBox.SelectedIndex = index;
            }
        }

        //  コンテクストメニューで「上へ移動」が選択されたとき
        private void ContextMenuValueSetUp_Click(object sender, RoutedEventArgs e)
        {
            // "Mouse" makes a refused move report on the status bar. Keyboard calls pass "Key" and
            // fail silently.
            MoveUp("Mouse");
        }

        //  コンテクストメニューで「下へ移動」が選択されたとき
        private void ContextMenuValueSetDown_Click(object sender, RoutedEventArgs e)
        {
            MoveDown("Mouse");
        }

        //  MoveUpメゾッド
        private void MoveUp(string device)
        {
            if (valueSetListBox.SelectedItem == null)
            {
                if (device == "Mouse") statusBar.Content = "移動する設定セットを選択してください";
                return;
            }
            int index = valueSetListBox.SelectedIndex;
            //  既定の設定セットの上には移動できない
            if (index < ParameterService.DefaultValueSets.Count + 1)
            {
				// Example: with three built-in sets, index 3 is the first user set and can't move
				// up, while index 4 swaps with index 3.
				if (device == "Mouse") statusBar.Content = "移動ができない位置です";
				return;
            }
            // The selected entry is taken out and reinserted one place higher.
            ValueSet valueSet = ParameterService.ValueSetCopy(ValueSets[index]);
            ValueSets.RemoveAt(index);
            ValueSets.Insert(index - 1, valueSet);

            // The rebuild clears the selection, so it is restored at the new index below.
            ReBuildListBox();   //  リストボックスを再構築

            //  ListBoxで該当セットが選択されているようにする。ListBox.selectedItemがフォーカスされているようにする。スクロールさせる
            valueSetListBox.SelectedIndex = index - 1;
            ((ListBoxItem)valueSetListBox.SelectedItem).Focus();
            valueSetListBox.ScrollIntoView(valueSetListBox.SelectedItem);
        }

        //  MoveDownメゾッド
        private void MoveDown(string device)
        {
            if (valueSetListBox.SelectedItem == null)
            {
                if (device == "Mouse") statusBar.Content = "移動する設定セットを選択してください";
                return;
            }
            int index = valueSetListBox.SelectedIndex;
            //  既定の設定セットの中には移動できない
            //  選択項目が最下点にいるときも移動できない
            if (index < ParameterService.DefaultValueSets.Count || index == valueSetListBox.Items.Count - 1)
            {
                // Built-in entries and the last entry are refused: moving the last one down would
                // leave the list.
                if (device == "Mouse") statusBar.Content = "移動ができない位置です";
                return;
            }
            // Lifting the next entry into the selected place moves the selected entry down one.
            ValueSet valueSet = ParameterService.ValueSetCopy(ValueSets[index + 1]);
            ValueSets.RemoveAt(index + 1);
            ValueSets.Insert(index, valueSet);

            ReBuildListBox();   //  リストボックスを再構築

            //  ListBoxで該当セットが選択されているようにする。ListBox.selectedItemがフォーカスされているようにする。スクロールさせる
            valueSetListBox.SelectedIndex = index + 1;
            ((ListBoxItem)valueSetListBox.SelectedItem).Focus();
            valueSetListBox.ScrollIntoView(valueSetListBox.SelectedItem);
        }

        //  コンテクストメニューで「名前の変更」が選択されたとき
        private void ContextMenuValueSetRename_Click(object sender, RoutedEventArgs e)
        {
            BeginRename();
        }

        //  名前変更を始める
        private void BeginRename()
        {
            if (valueSetListBox.SelectedItem == null)
            {
                statusBar.Content = "名前を変更する設定セットを選択してください";
                return;
            }
            var index = valueSetListBox.SelectedIndex;
            //  元の設定セットの名前は変更できない
            if (index < ParameterService.DefaultValueSets.Count)
            {
                statusBar.Content = "既定の設定セットの名前は変更できません";
                return;
            }
            var item = (ListBoxItem)this.valueSetListBox.Items[index];
            // The window is placed at the item's top-left corner in screen coordinates with the
            // item's size, so its text box covers the item.
            Point posOnScreen = item.PointToScreen(new Point(0, 0));  //  nativeFormの座標系
            var size = new Size(item.ActualWidth, item.ActualHeight);

            // ShowEx returns at once. The new name arrives later through EndRename.
            renameWindow.ShowEx(this, item.Content.ToString(), posOnScreen, size);
        }

        //  メニューの名前変更が終了したとき（名前変更ウィンドウから）
        public void EndRename(string renamedSetName)
        {
            // Rejecting any existing name keeps set names unique. ListBoxItem_ToolTipOpening
            // depends on that to find a set by its shown name.
            if (ValueSets.Any(v => v.SetName == renamedSetName))
            {
                statusBar.Content = "既に存在する設定セット名です";
                return;
            }
            // Writes to the current selection, which must still be the item BeginRename started
            // on.
            ValueSets[valueSetListBox.SelectedIndex].SetName = renamedSetName;
            ((ListBoxItem)valueSetListBox.SelectedItem).Content = renamedSetName;
        }

        //  リストボックスのアイテムにマウスを重ねたとき（重ねていたとき？）にToolTipで説明を表示する
        private void ListBoxItem_ToolTipOpening(object sender, ToolTipEventArgs e)
        {
            string setName = ((ListBoxItem)sender).Content.ToString();
            // First throws when no set has the shown name.
            ValueSet valueSet = ValueSets.First(v => v.SetName == setName);
            //	ツールチップを10秒間表示
            ToolTipService.SetShowDuration((ListBoxItem)sender, 10000);
            //	ツールチップを設定
            ToolTipService.SetToolTip((ListBoxItem)sender, ParameterService.ValueSetToString(valueSet));
        }

        //  リストボックスでKeyDownがあったとき
        //  SHIFT-Up/DownでMoveUp and MoveDown
        //  Delキーで削除
        //  Shiftで選択項目にフォーカスを戻す
        private void ListBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            //  ステータスバーのメッセージを消す
            statusBar.Content = "";
            if (e.Key == Key.Up)
            {
                if (Keyboard.Modifiers == ModifierKeys.Shift)
                {
                    // Marked handled so the ListBox doesn't also move its selection.
                    e.Handled = true;
                    MoveUp("Key");
                }
            }
            else if (e.Key == Key.Down)
            {
                if (Keyboard.Modifiers == ModifierKeys.Shift)
                {
                    e.Handled = true;
                    MoveDown("Key");
                }
            }
            else if (e.Key == Key.Delete)
            {
                // Delete is always handled here. Remove still asks for confirmation before
                // anything is deleted.
                e.Handled = true;
                Remove();
            }
			else if (e.Key == Key.LeftShift || e.Key == Key.RightShift)
			{
                //  上下矢印を使うと、リストボックスがスクロールしてしまうが、ShiftフラグがTrueになってしまう
                //  バグとしか考えられないが、あるときまでは問題が起こらなかった。対処方法は下記のようにフォーカスを戻すこと
                //  本当に気に入らない、納得できない
				e.Handled = true;
				if (valueSetListBox.SelectedItem != null)
				{
					((ListBoxItem)valueSetListBox.SelectedItem).Focus();
				}
			}
		}

        /// <summary>
        /// Shift release gets the same focus handling as Shift press in ListBox_PreviewKeyDown.
        /// </summary>
        private void ListBox_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.LeftShift || e.Key == Key.RightShift)
            {
                //  上下矢印を使うと、リストボックスがスクロールしてしまうが、ShiftフラグがTrueになってしまう
                //  バグとしか考えられないが、あるときまでは問題が起こらなかった。対処方法は下記のようにフォーカスを戻すこと
                //  本当に気に入らない、納得できない
                e.Handled = true;
                if (valueSetListBox.SelectedItem != null)
                {
                    ((ListBoxItem)valueSetListBox.SelectedItem).Focus();
                }
            }
        }

        //  リストボックスでダブルクリックがあったとき
        //  ダブルクリックで設定セット名の変更
        //  ただし、スクロールでアイテムが隠れている場合はダメ
        private void ListBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var item = valueSetListBox.SelectedItem as ListBoxItem;
            if (item == null) return;
            // p.Y is the item's top edge within the ListBox.
            Point p = item.TranslatePoint(new Point(), valueSetListBox);
			// Example: a ListBox 200 high with an item at 190 that is 20 high leaves 10 < 20. A
			// partly hidden item is not renamed, because the rename box would cover the hidden
			// part.
			if (valueSetListBox.ActualHeight - p.Y < item.ActualHeight) return;

			//  ステータスバーのメッセージを消す
			statusBar.Content = "";
            //  名前を変更する
            BeginRename();
        }

    }
}
