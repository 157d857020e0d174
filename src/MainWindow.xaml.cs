/*
 * Exports playlists to files and, at construction, restores the window geometry, column widths and
 * option selections from ParameterService.pStrage, writing them back once a close is confirmed.
 * Header clicks sort the playlist list view through a custom sort. Double-click, Enter or a menu
 * item sends the songs of the one selected playlist to a single song list window held in Setting.
 * Value-set menus copy values between the option controls and ValueSet objects from the default
 * and user lists. Saving checks the checked playlists and the target folder, can compute numbered
 * file names, then runs the export on a pool thread and shows its log in a new LogWindow.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace MCenterPListSave
{
    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MainWindow()
        {
            // InitializeComponent must run first so the named controls exist. Parameters are
            // loaded and validated before any value is read from pStrage. MakeValueSetSubMenu at
            // the end also depends on pStrage.ValueSets being loaded.
            InitializeComponent();

            ParameterService.LoadParameter();
            ParameterService.ValidateParameter();

            // メインウィンドウの位置とサイズの復元
            Left = ParameterService.pStrage.MainWindowRect.left;
            Top = ParameterService.pStrage.MainWindowRect.top;
            Width = ParameterService.pStrage.MainWindowRect.width;
            Height = ParameterService.pStrage.MainWindowRect.height;

            // プレイリスト情報リストビュー行のサイズの復元
            saveCheckedCol.Width = ParameterService.pStrage.SaveCheckedCol_Width;
            plistNameCol.Width = ParameterService.pStrage.PlistNameCol_Width;
            createTimeCol.Width = ParameterService.pStrage.CreateTimeCol_Width;

            // 値セットのサブメニュー作成
            MakeValueSetSubMenu();
        }

        /// <summary>
        /// ウィンドウのロード（起動時の処理をViewModelで実行）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Hands start-up work to the view model once the window has loaded. The cast assumes
            // DataContext is a MainWindowViewModel, and the command runs only when its CanExecute
            // allows it.
            var loadedCommand = ((MainWindowViewModel)DataContext).LoadedCommand;
            if (loadedCommand.CanExecute())
            {
                loadedCommand.Execute();
            }
        }

        #region フィールド
        /// <summary>
        /// Marks appended to a sortable header's label. The label text is itself the sort state:
        /// GridViewColumnHeader_Click reads it back by comparing against these exact strings.
        /// </summary>
        private readonly Dictionary<Direction, string> directionStr = new Dictionary<Direction, string>()
        {
            {Direction.Ascending, " △"},
            {Direction.Descending, " ▽"},
        };
        /// <summary>
        /// Plain header labels; these must equal the headers' initial Content. Any other starting
        /// text falls to the else branch, so the first click would sort descending.
        /// </summary>
        private readonly string plistNameStr = "プレイリスト名";
        private readonly string createTimeStr = "登録日時";
        #endregion

        #region 終了
        /// <summary>
        /// ウィンドウの終了
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainWindow_Closing(object sender, CancelEventArgs e)
        {
            // MustClose skips both checks below and forces the close without asking. Otherwise a
            // close is refused while IsUIEnabled is false, and it then needs OK from the user.
            if (!Setting.MustClose)
            {   // 正常な終了
                if (!Setting.IsUIEnabled)
                {
                    e.Cancel = true;
                    return;
                }
                if (CustomMsgBox.Show(this, Setting.AppName + "を終了します。\n\nよろしいですか？",
                                Setting.AppName,
                                MessageBoxButton.OKCancel,
                                MessageBoxImage.None) == MessageBoxResult.Cancel)
                {
                    e.Cancel = true;
                    return;
                }
            }

            // Settings are captured only once the close is certain, before the child windows close
            // and before the parameters are written to storage.
            SaveMainWindowParameter();

            // 曲リストウィンドウを閉じる
            if (Setting.songListWindow != null)
            {
                Setting.songListWindow.Close();
            }
            // 使用方法ウィンドウを閉じる
            if (Setting.usageWindow != null)
            {
                Setting.usageWindow.Close();
            }
            // プレイリスト保存情報ウィンドウを閉じる
            if (Setting.logWindow != null)
            {
                // The flag is raised before this Close; SavePlaylistSub raises the same flag
                // around its own Close of the log window.
                Setting.MustCloseLogWindow = true;
                Setting.logWindow.Close();
            }

            // Written last, so the values SaveMainWindowParameter just placed in pStrage are
            // included.
            ParameterService.SaveParameter();
        }

        /// <summary>
        /// メインウィンドウのパラメータを保存する
        /// </summary>
        public void SaveMainWindowParameter()
        {
            //メインウィンドウの位置サイズ情報を保存
            if (WindowState == WindowState.Minimized || WindowState == WindowState.Maximized)
            {   // メインウィンドウの状態を元に戻す
                // Returning to Normal first means the Left, Top, Width and Height read next are
                // normal-state bounds. A minimized or maximized window is therefore saved, and
                // later restored, at its normal size and place.
                WindowState = WindowState.Normal;
            }
            ParameterService.pStrage.MainWindowRect = (Left, Top, Width, Height);

            //プレイリスト情報リストビューの列の幅を保存
            ParameterService.pStrage.SaveCheckedCol_Width = saveCheckedCol.ActualWidth;
            // These use ActualWidth, the rendered width after any drag by the user; the
            // constructor restores them into Width.
            ParameterService.pStrage.PlistNameCol_Width = plistNameCol.ActualWidth;
            ParameterService.pStrage.CreateTimeCol_Width = createTimeCol.ActualWidth;

            // プレイリスト保存先をパラメーターに保存する
            ParameterService.pStrage.PlaylistSaveFolders.Clear();
            // Item 0 of savePlistComboBox is the sample entry and is never stored; with fewer than
            // two items the list stays empty after the Clear above. Example: items [sample, A, B]
            // save [A, B].
            if (savePlistComboBox.Items.Count >= 2)
            {   // 見本以外の保存先を記録する
                for (int i = 1; i < savePlistComboBox.Items.Count; i++)
                {
                    ParameterService.pStrage.PlaylistSaveFolders.Add(savePlistComboBox.Items[i].ToString());
                }
            }
            // 前回選択した保存先を記録する
            if (savePlistComboBox.SelectedIndex == -1)
            {   // 見本選択
                // No selection (SelectedIndex -1) is recorded as the example marker from
                // ParameterService rather than as a folder path.
                ParameterService.pStrage.PlaylistSaveSelectedItem = ParameterService.PlaylistSaveFolders.example;
            }
            else
            {   // 見本以外を選択
                ParameterService.pStrage.PlaylistSaveSelectedItem = (string)savePlistComboBox.SelectedItem;
            }

            // 上書き選択
            ParameterService.pStrage.FileOverWrite_SelectedItem = (string)fileOverWriteComboBox.SelectedItem;
            ParameterService.pStrage.Ext_SelectedItem = (string)extensionComboBox.SelectedItem;
            ParameterService.pStrage.Code_SelectedItem = (string)textCodingComboBox.SelectedItem;

            // 改行コードの記録を別コンボボックス化
            ParameterService.pStrage.NewLine_SelectedItem = (string)newLineMarkComboBox.SelectedItem;

            ParameterService.pStrage.EXTINF_SelectedItem = (string)EXTINFComboBox.SelectedItem;
            // IsChecked is a nullable bool, and this cast expects the check box to hold true or
            // false.
            ParameterService.pStrage.WriteComment = (bool)writeCommentCheckBox.IsChecked;
            ParameterService.pStrage.SongFilePathTypesSelectedItem = (string)songFilePathTypesComboBox.SelectedItem;
            ParameterService.pStrage.OriginalPath = originalPathTextBox.Text;
            ParameterService.pStrage.FolderSeparatorSelectedItem = (string)folderSeparatorComboBox.SelectedItem;
            ParameterService.pStrage.CappedSeparator = (bool)cappedSeparator.IsChecked;
        }
        #endregion

        #region プレイリスト情報リストビューヘッダークリック：ソート
        /// <summary>
        /// プレイリスト情報リストビューヘッダークリック（プレイリスト名、登録日時でソート）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            // Only real column header clicks go on. Clicks whose source is not a header are
            // ignored, as are headers with no Column, such as the padding header.
            if (!(e.OriginalSource is GridViewColumnHeader headerClicked) || headerClicked.Column == null)
                return;

            // The default view is cast to ListCollectionView because that type offers CustomSort;
            // assigning CustomSort re-sorts the view at once.
            ListCollectionView cv = (ListCollectionView)CollectionViewSource.GetDefaultView(playListView.ItemsSource);

            // Headers are told apart by Name. That name also goes to CustumSort as its first
            // argument, with 1 for ascending or -1 for descending.
            if (headerClicked.Name == "plistName")
            {   // plistNameカラムをクリックした場合のソート
                // A plain or descending label means the next state is ascending, and an ascending
                // label flips to descending. Example: the first click shows 'プレイリスト名 △', the
                // second 'プレイリスト名 ▽', the third △ again.
                if ((string)plistName.Content == plistNameStr ||
                    (string)plistName.Content == plistNameStr + directionStr[Direction.Descending])
                {   // plistNameカラムを昇順にする場合
                    plistName.Content = plistNameStr + directionStr[Direction.Ascending];
                    // The other header is reset to its plain label, so only one column shows a
                    // mark and a later click on it starts from ascending.
                    createTime.Content = createTimeStr;
                    // ソートの方法を昇順に指定
                    cv.CustomSort = new CustumSort(headerClicked.Name, 1);
                }
                else
                {   // plistNameカラムを降順にする場合
                    plistName.Content = plistNameStr + directionStr[Direction.Descending];
                    createTime.Content = createTimeStr;
                    // ソートの方法を降順に指定
                    cv.CustomSort = new CustumSort(headerClicked.Name, -1);
                }
            }
            else if (headerClicked.Name == "createTime")
            {   // createTimeカラムをクリックした場合のソート
                // The same toggle for the registration time column, which resets the playlist name
                // header instead.
                if ((string)createTime.Content == createTimeStr ||
                    (string)createTime.Content == createTimeStr + directionStr[Direction.Descending])
                {   // createTimeカラムを昇順にする場合
                    plistName.Content = plistNameStr;
                    createTime.Content = createTimeStr + directionStr[Direction.Ascending];
                    // ソートの方法を昇順に指定
                    cv.CustomSort = new CustumSort(headerClicked.Name, 1);
                }
                else
                {   // createTimeカラムを降順にする場合
                    plistName.Content = plistNameStr;
                    createTime.Content = createTimeStr + directionStr[Direction.Descending];
                    // ソートの方法を降順に指定
                    cv.CustomSort = new CustumSort(headerClicked.Name, -1);
                }
            }
        }
        #endregion

        #region 曲情報リストのダブルクリック（=:表示）

        /// <summary>
        /// プレイリスト情報リストビューの左ダブルクリックの反応
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ListViewItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double-click and Enter both go through DisplaySongList. The string tells it which
            // input fired, and only "Menu" triggers the deferred Activate.
            DisplaySongList("Mouse");
        }

        private void ListViewItem_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Return opens the song list; other keys are left untouched.
            if (e.Key == Key.Return)
            {
                DisplaySongList("Key");
            }
        }
        #endregion

        #region ListViewItemのContextMenu操作
        /// <summary>
        /// ListViewItemのContextMenu操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ContextMenu_Opening(object sender, ContextMenuEventArgs e)
        {
            // For a sender that is not a ListView, the menu opens unchanged.
            ListView listView = sender as ListView;
            if (listView != null)
            {
                //リストビューの部分をクリックされたとき
                if (!MainWindow.GetVisualParent<ListViewItem>(e.OriginalSource))
                {   // ここでフラグを立てないと、空白部分でContextMenuが表示
                    // Marking the event handled cancels the menu, so it opens only when the
                    // right-click lands inside a ListViewItem and not on empty space or headers.
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// ビジュアルツリーを遡り、指定した型の親が存在するか調べる
        /// </summary>
        /// <typeparam name="T">探す型</typeparam>
        /// <param name="childObject">起点となる要素</param>
        /// <returns>見つかった場合はtrue</returns>
        public static bool GetVisualParent<T>(object childObject)
        {
            // The search starts from the clicked element itself, so a T there counts as found. A
            // source that is not a DependencyObject gives null and so false.
            DependencyObject parent = childObject as DependencyObject;
            while (parent != null && !(parent is T))
            {
                // Climbs one visual parent per pass until it finds a T or passes the root, whose
                // parent is null.
                parent = VisualTreeHelper.GetParent(parent);
            }
            return parent != null;
        }

        /// <summary>
        /// ListViewItemの右クリックメニュー（チェック）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ContextMenuCheck_Click(object sender, RoutedEventArgs e)
        {
            // ListViewで選択された行のチェックをONにする
            foreach (PlaylistUnit selectedPlist in playListView.SelectedItems)
            {
                // Changes apply to every selected row, not only the one right-clicked. SaveChecked
                // is what SavePlaylist later reads to choose playlists.
                selectedPlist.SaveChecked = true;
            }
        }

        /// <summary>
        /// ListViewItemの右クリックメニュー（チェック外す）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ContextMenuUnCheck_Click(object sender, RoutedEventArgs e)
        {
            // ListViewで選択された行のチェックをOFFにする
            foreach (PlaylistUnit selectedPlist in playListView.SelectedItems)
            {
                // Mirror of the check command: it clears SaveChecked on every selected row.
                selectedPlist.SaveChecked = false;
            }
        }

        /// <summary>
        /// ListViewで全行選択
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ContextMenuSelectAll_Click(object sender, RoutedEventArgs e)
        {
            // Selects rows only and leaves SaveChecked alone; following it with the check command
            // marks every playlist.
            playListView.SelectAll();
        }
        #endregion

        #region プレイリストの保存先フォルダーを開く
        /// <summary>
        /// プレイリストの保存先フォルダーを開く（ボタンで）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OpenFolderButton_Click(object sender, RoutedEventArgs e)
        {
            // An index below zero means no folder entry is selected, so there is nothing to open.
            if (savePlistComboBox.SelectedIndex < 0)
            {
                return;
            }

            // The wait cursor covers the whole attempt. It is cleared after the try whether
            // Explorer started, the folder was missing or an exception message was shown.
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                string folder = (string)savePlistComboBox.SelectedItem;
                if (Directory.Exists(folder))
                {
                    // The path is wrapped in quotes so a folder name with spaces reaches Explorer
                    // as one argument.
                    Process.Start("explorer.exe", "\"" + folder + "\"");
                }
                else
                {
                    CustomMsgBox.Show(this, "プレイリストの保存先フォルダーが存在しません",
                    Setting.AppName,
                    MessageBoxButton.OK,
                    MessageBoxImage.None);
                }
            }
            catch (Exception exception)
            {
                CustomMsgBox.Show(this, "プレイリストの保存先フォルダーが開けません\n\n" + exception.Message,
                    Setting.AppName,
                    MessageBoxButton.OK,
                    MessageBoxImage.None);
            }
            Mouse.OverrideCursor = null;
        }
        #endregion

        #region プレイリストの曲リストを表示（メニューで）
        private void DisplaySongList_Click(object sender, RoutedEventArgs e)
        {
            // Menu route; only for this sender does DisplaySongList activate the song window
            // afterwards.
            DisplaySongList("Menu");
        }
        #endregion

        #region プレイリストの曲リストを表示（:ダブルクリックで）
        private void DisplaySongList(string sender)
        {
            // Exactly one row must be selected; zero rows and several rows get the same message.
            if (playListView.SelectedItems.Count != 1)
            {
                CustomMsgBox.Show(this, "プレイリストの行を一つ選択してください",
                    Setting.AppName,
                    MessageBoxButton.OK,
                    MessageBoxImage.None);
                return;
            }

            //曲リストのウィンドウが存在しない場合
            if (Setting.songListWindow == null)
            {
                // Only one song list window exists at a time, kept in Setting.songListWindow. It
                // is created on first use, and a minimized one is restored and activated instead.
                Setting.songListWindow = new SongListWindow();
                Setting.songListWindow.Show();
            }
            //曲リストのウィンドウが存在する場合
            else if (Setting.songListWindow.WindowState == WindowState.Minimized)
            {
                Setting.songListWindow.WindowState = WindowState.Normal;
                Setting.songListWindow.Activate();
            }

            // The selected row's name is the key: songs come from the first PlaylistInfos entry
            // with the same plistName.
            string playlistName = ((PlaylistUnit)playListView.SelectedItem).PlistName;
            // Setting.songListWindow_playlistName holds the playlist already shown. Choosing the
            // same one again skips SetData and only brings the window forward for the menu route.
            if (playlistName == Setting.songListWindow_playlistName)
            {
                if (sender == "Menu")
                {
                    // Activate is queued on the dispatcher rather than called now, so it runs
                    // after the current click handling finishes.
                    this.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        Setting.songListWindow.Activate();
                    }));
                }

                return;
            }

            // 選択されたプレイリスト名に対するSongInforsを取得し、曲リストウィンドウに渡す
            Setting.songListWindow.SetData(playlistName,
                PlaylistService.PlaylistInfos.First(p => p.plistName == playlistName).songInfo);
            // Recorded after SetData so the skip check above matches the playlist now on screen.
            Setting.songListWindow_playlistName = playlistName;

            if (sender == "Menu")
            {
                // The same deferred activation, now after the new data is loaded.
                this.Dispatcher.BeginInvoke((Action)(() =>
                {
                    Setting.songListWindow.Activate();
                }));
            }
        }
        #endregion

        #region プレイリスト保存情報を表示
        /// <summary>
        /// プレイリスト保存情報表示（メニューで）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DisplayLog_Click(object sender, RoutedEventArgs e)
        {
            // The log window is created only by a save, so before the first save there is nothing
            // to show.
            if (Setting.logWindow == null)
            {
                CustomMsgBox.Show(this, "プレイリスト保存情報が存在しません",
                    Setting.AppName,
                    MessageBoxButton.OK,
                    MessageBoxImage.None);
                return;
            }
            // Resetting the state and showing the window brings back a log window that
            // SavePlaylist hid or that is minimized.
            Setting.logWindow.WindowState = WindowState.Normal;
            Setting.logWindow.Show();
        }
        #endregion

        #region 使い方ヘルプを表示
        /// <summary>
        /// 使い方ヘルプ表示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Usage_Click(object sender, RoutedEventArgs e)
        {
            // The usage window is created once and kept; later clicks restore and activate the
            // same instance.
            if (Setting.usageWindow == null)
            {
                Setting.usageWindow = new UsageWindow();
                Setting.usageWindow.Show();
                return;
            }
            Setting.usageWindow.WindowState = WindowState.Normal;
            Setting.usageWindow.Activate();
        }
        #endregion

        #region バージョン情報
        /// <summary>
        /// バージョン情報（メニューで）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Version_Click(object sender, RoutedEventArgs e)
        {
            // Modal, with this window as owner, so it blocks the main window until it closes.
            var win = new VersionWindow
            {
                Owner = this
            };
            win.ShowDialog();
        }
        #endregion

        #region アプリパス表示

        /// <summary>
        /// アプリパス表示
        /// </summary>
        private void ApplicationPath_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The path is the app base directory plus the app name and .exe. If no file by
                // exactly that name exists there, the not-found message is shown instead.
                string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Setting.AppName + ".exe");
                if (!File.Exists(path))
                {
                    CustomMsgBox.Show(this, Setting.AppName + "のパスが見つかりません。",
                        Setting.AppName,
                        MessageBoxButton.OK,
                        MessageBoxImage.Asterisk);
                    return;
                }

                CustomMsgBox.Show(this, "このアプリケーションの場所：\n\n" + path,
                    Setting.AppName,
                    MessageBoxButton.OK,
                    MessageBoxImage.None);

            }
            catch (Exception exception)
            {
                CustomMsgBox.Show(this, Setting.AppName + "のパスが見つかりません。\n\n" + exception.Message,
                    Setting.AppName,
                    MessageBoxButton.OK,
                    MessageBoxImage.Asterisk);
            }
        }
        #endregion

        #region 値セット編集ウィンドウ表示
        /// <summary>
        /// 値セット編集ウィンドウ表示
        /// </summary>
        private void EditValueSetMenu_Click(object sender, RoutedEventArgs e)
        {
            // The edit window gets this window and a snapshot of the current options; ShowDialog
            // blocks until it closes.
            ValueSet currentSet = MakeCurrentSet();
            new EditValueSetWindow(this, currentSet).ShowDialog();
        }

        /// <summary>
        /// 現在の値セットを作る
        /// </summary>
        /// <returns>現在のオプション状態を返します</returns>
        private ValueSet MakeCurrentSet()
        {
            // The set name is empty because this set only describes the options on screen.
            // string.Copy gives each field its own string instance rather than the combo box item
            // itself.
            return new ValueSet("",
                    string.Copy((string)extensionComboBox.SelectedItem),
                    string.Copy((string)textCodingComboBox.SelectedItem),
                    string.Copy((string)newLineMarkComboBox.SelectedItem),
                    string.Copy((string)EXTINFComboBox.SelectedItem),
                    (bool)writeCommentCheckBox.IsChecked,
                    string.Copy((string)songFilePathTypesComboBox.SelectedItem),
                    string.Copy(originalPathTextBox.Text),
                    string.Copy((string)folderSeparatorComboBox.SelectedItem),
                    (bool)cappedSeparator.IsChecked);
        }
        #endregion

        #region 「値セットの呼び出し」ウィンドウを開く
        /// <summary>
        /// オプション設定にメニュー値をコピーする
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ValueSetSubMenu_Click(object sender, RoutedEventArgs e)
        {
            // The clicked item's Header is the set name, as written by MakeValueSetSubMenu_Sub.
            string setName = ((MenuItem)sender).Header as string;

            // デフォルトの値セットのリストから探す
            ValueSet valueSet = ParameterService.DefaultValueSets.FirstOrDefault(v => v.SetName == setName);
            // デフォルトの値セットのリストから見つからなかったら、ユーザー値セットのリストから探す
            if (valueSet == null)
            {
                // Default sets are searched first, so a user set that shares a default set's name
                // is never picked here. First expects the name to exist in one of the two lists.
                valueSet = ParameterService.pStrage.ValueSets.First(v => v.SetName == setName);
            }

            // Values go straight into the controls; setting originalPathTextBox.Text runs its
            // TextChanged formatting on the loaded path.
            extensionComboBox.SelectedItem = valueSet.Extension;
            textCodingComboBox.SelectedItem = valueSet.TextCoding;
            newLineMarkComboBox.SelectedItem = valueSet.NewLineMark;
            EXTINFComboBox.SelectedItem = valueSet.EXTINF;
            writeCommentCheckBox.IsChecked = valueSet.WriteComment;
            songFilePathTypesComboBox.SelectedItem = valueSet.SongFilePathType;
            originalPathTextBox.Text = valueSet.OriginalPath;
            folderSeparatorComboBox.SelectedItem = valueSet.FolderSeparator;
            cappedSeparator.IsChecked = valueSet.CappedSeparator;
        }
        #endregion

        #region 「値セットの呼び出し」のサブメニューを作る
        /// <summary>
        /// 値セットのサブメニューを作る
        /// </summary>
        public void MakeValueSetSubMenu()
        {
            // Both menus get identical entries, so they are rebuilt together whenever the set
            // lists change.
            MakeValueSetSubMenu_Sub(AdoptValueSetMenu);
            MakeValueSetSubMenu_Sub(AdoptValueSetMenuQuick);
        }

        /// <summary>
        /// サブメニューを作る
        /// </summary>
        /// <param name="parentMenu">作りたいサブメニューを含む親メニュー</param>
        public void MakeValueSetSubMenu_Sub(MenuItem parentMenu)
        {
            // Clearing first lets repeated calls rebuild the menu without duplicates. Default sets
            // come first, then user sets from pStrage, and each item is wired to
            // ValueSetSubMenu_Click.
            parentMenu.Items.Clear();
            foreach (ValueSet valueSet in ParameterService.DefaultValueSets)
            {
                var subMenu = new MenuItem
                {
                    Header = valueSet.SetName
                };
                subMenu.Click += ValueSetSubMenu_Click;

                parentMenu.Items.Add(subMenu);
            }
            foreach (ValueSet valueSet in ParameterService.pStrage.ValueSets)
            {
                var subMenu = new MenuItem
                {
                    Header = valueSet.SetName
                };
                subMenu.Click += ValueSetSubMenu_Click;

                parentMenu.Items.Add(subMenu);
            }
        }
        #endregion

        #region 値セット（ToolTip用のパラメーター）を作る
        /// <summary>
        /// 値セット：ToolTip
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuItem_ToolTipOpening(object sender, ToolTipEventArgs e)
        {
            // The tooltip is built just before it opens, so it shows the set's current values; the
            // lookup order matches ValueSetSubMenu_Click.
            var str = ((MenuItem)sender).Header.ToString();

            // デフォルトの値セットのリストから探す
            ValueSet valueSet = ParameterService.DefaultValueSets.FirstOrDefault(v => v.SetName == str);
            // デフォルトの値セットのリストから見つからなかったら、ユーザー値セットのリストから探す
            if (valueSet == null)
            {
                valueSet = ParameterService.pStrage.ValueSets.FirstOrDefault(v => v.SetName == str);
            }
            // Neither list has the name, so the tooltip is suppressed.
            if (valueSet == null)
            {
                e.Handled = true;
                return;
            }

            // 10000 ms keeps the tooltip up for 10 seconds; the text comes from
            // ParameterService.ValueSetToString.
            ToolTipService.SetShowDuration((MenuItem)sender, 10000);
            ToolTipService.SetToolTip((MenuItem)sender, ParameterService.ValueSetToString(valueSet));
        }
        #endregion

        #region Music Center for PCの保存先を表示する

        /// <summary>
        /// Music Center for PCの保存先を表示する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MCenterSavePlaceMenu_Click(object sender, RoutedEventArgs e)
        {
            // Wait cursor; each of the three exits below resets it to null.
            Mouse.OverrideCursor = Cursors.Wait;


            // フォルダーが存在しない場合
            if (!Directory.Exists(Setting.MCenterSongStrageFolder))
            {
                CustomMsgBox.Show(this, "Music Center for PCの'ファイルの保存場所'が開けません",
                    Setting.AppName,
                    MessageBoxButton.OK,
                    MessageBoxImage.None);
                Mouse.OverrideCursor = null;
                return;
            }

            // Music Center for PCの保存先を開く
            try
            {
                // Quoted for the same reason as the save folder: a path with spaces stays one
                // Explorer argument.
                Process.Start("explorer.exe", "\"" + Setting.MCenterSongStrageFolder + "\"");

                Mouse.OverrideCursor = null;

            }
            catch (Exception exception)
            {
                CustomMsgBox.Show(this, "Music Center for PCの'ファイルの保存場所'が開けません\n\n" + exception.Message,
                    Setting.AppName,
                    MessageBoxButton.OK,
                    MessageBoxImage.None);
                Mouse.OverrideCursor = null;
            }

        }
        #endregion


        #region 曲情報パス
        /// <summary>
        /// 曲情報パスのフォーマット（ユーザー入力後）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OriginalPathTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Reentrancy guard. Assigning Text below raises TextChanged again, and the flag makes
            // that nested call return at once. The flag is cleared before each return, and
            // TextBox_IsKeyboardFocusedChanged also checks it.
            if (Setting.OriginalTextChanging)
            {
                return;
            }
            Setting.OriginalTextChanging = true;
            // Three cases are tried in order, and the first that applies returns:
            // regexDriveLetterTwo, then regexDriveLetter, then regexNotForFilenameButYen anywhere
            // in the text.
            if (Setting.regexDriveLetterTwo.IsMatch(originalPathTextBox.Text))
            {   // ドライブレターとコロンで始まる場合、ドライブレターのみの後のバックスラッシュ補正とフォーマットする文字列がない場合は考慮しない
                // A missing backslash at index 2 is inserted. Example: 'D:' becomes 'D:\' and
                // 'D:Music' becomes 'D:\Music', with the caret placed right after the new
                // backslash.
                if (originalPathTextBox.Text.Length == 2 ||
                   (originalPathTextBox.Text.Length >= 3 && originalPathTextBox.Text.Substring(2, 1) != @"\"))
                {   // ドライブレターがバックスラッシュで終わっていない場合、バックスラッシュを補足する
                    originalPathTextBox.Text = originalPathTextBox.Text.Insert(2, @"\");
                    originalPathTextBox.Select(3, 0);  // 挿入符を補足したバックスラッシュの後に置く
                }
                // 後の2文字目(0からカウント)以外を削除フォーマット（<>:"/|?*は使えない
                if (originalPathTextBox.Text.Length >= 4 &&
                    Setting.regexNotForFilenameButYen.IsMatch(originalPathTextBox.Text, 3))
                {
                    // Matching and removal start at index 3, so the first three characters are
                    // kept, and Replace removes at most 100 matches. Example, taking ':' as one of
                    // the characters the message names: 'D:\a:b' becomes 'D:\ab' and the message
                    // is shown.
                    originalPathTextBox.Text =
                        Setting.regexNotForFilenameButYen.Replace(originalPathTextBox.Text, "", 100, 3);
                    CustomMsgBox.Show(this, "<>:\"/|?*は使えません",
                    Setting.AppName,
                    MessageBoxButton.OK,
                    MessageBoxImage.None);
                    originalPathTextBox.Select(originalPathTextBox.Text.Length, 0);     // 挿入符を末尾に置く
                }
                Setting.OriginalTextChanging = false;
                return;
            }
            if (Setting.regexDriveLetter.IsMatch(originalPathTextBox.Text))
            {   // ドライブレターのみ、または2文字目以外の文字列がドライブレターに続く場合
                // 後の2文字目(0からカウント)以外を削除フォーマット（<>:"/|?*は使えない
                if (originalPathTextBox.Text.Length >= 4 &&
                    Setting.regexNotForFilenameButYen.IsMatch(originalPathTextBox.Text, 3))
                {
                    // The same index-3 cleanup as the branch above, without inserting a backslash.
                    originalPathTextBox.Text =
                        Setting.regexNotForFilenameButYen.Replace(originalPathTextBox.Text, "", 100, 3);

                    CustomMsgBox.Show(this, "<>:\"/|?*は使えません",
                    Setting.AppName,
                    MessageBoxButton.OK,
                    MessageBoxImage.None);
                    originalPathTextBox.Select(originalPathTextBox.Text.Length, 0);     // 挿入符を末尾に置く
                }

                Setting.OriginalTextChanging = false;
                return;
            }
            // No prefix is protected here: every match anywhere in the text is removed.
            if (Setting.regexNotForFilenameButYen.IsMatch(originalPathTextBox.Text))
            {   // ドライブレターがない場合
                // バックスラッシュを含めて全ての文字でフォーマット。<>:"/|?*は使えない
                originalPathTextBox.Text = Setting.regexNotForFilenameButYen.Replace(originalPathTextBox.Text, "");
                CustomMsgBox.Show(this, "<>:\"/|?*は使えません",
                Setting.AppName,
                MessageBoxButton.OK,
                MessageBoxImage.None);
                originalPathTextBox.Select(originalPathTextBox.Text.Length, 0);     // 挿入符を末尾に置く

                Setting.OriginalTextChanging = false;
                return;
            }
            // No change was needed; the guard is released so the next edit is checked.
            Setting.OriginalTextChanging = false;
        }

        /// <summary>
        /// 曲情報パス
        /// 入力ボックスからフォーカスが外れた場合のデータフォーマット
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="d"></param>
        private void TextBox_IsKeyboardFocusedChanged(object sender, DependencyPropertyChangedEventArgs d)
        {   // 入力ボックスからフォーカス（カーソル）が無くなった場合、両端のスペースを削除
            // Runs on focus loss only and not during a TextChanged reformat. Assigning the
            // regexTrimSpaceYen result raises TextChanged, so the trimmed text is checked again
            // there.
            if (!((TextBox)sender).IsKeyboardFocused && !Setting.OriginalTextChanging)
            {
                originalPathTextBox.Text = Setting.regexTrimSpaceYen.Replace(originalPathTextBox.Text, "");
            }
        }
        #endregion

        #region プレイリストの保存
        private void SavePlaylist_Click(object sender, RoutedEventArgs e)
        {
            SavePlaylist();
        }

        /// <summary>
        /// async void, so callers cannot await it. Every check runs on the UI thread, and each
        /// failing check returns before the UI is disabled.
        /// </summary>
        private async void SavePlaylist()
        {
            string saveFolder;
            OverWrite overWrite;
            ValueSet current;
            Dictionary<string, string> AltFilenameDic = new Dictionary<string, string>();
            List<(string plistName, string createTime, List<SongInfo> songInfo)> playlistInfos;

            // オプション情報の取得
            saveFolder = (string)savePlistComboBox.SelectedItem;
            // The enum is cast from the combo box index, so the order of fileOverWriteComboBox
            // items must match the order of the OverWrite members.
            overWrite = (OverWrite)fileOverWriteComboBox.SelectedIndex;
            // The options are snapshot once, so later changes in the controls do not affect this
            // save.
            current = MakeCurrentSet();
            playlistInfos = new List<(string plistName, string createTime, List<SongInfo> songInfo)>();

            #region 保存前のエラーチェック群
            // チェックされたプレイリストがあるか調べる
            for (int i = 0; i < PlaylistService.PlaylistUnits.Count; i++)
            {
                // PlaylistUnits and PlaylistInfos must stay index-aligned: the check on row i
                // selects info i.
                if (PlaylistService.PlaylistUnits[i].SaveChecked)
                {
                    playlistInfos.Add(PlaylistService.PlaylistInfos[i]);
                }
            }
            if (playlistInfos.Count == 0)
            {
                CustomMsgBox.Show(this, "プレイリストがチェックされていません",
                    Setting.AppName,
                    MessageBoxButton.OK,
                    MessageBoxImage.None);
                return;
            }

            // 曲情報パスが指定パスで、内容が空
            if (current.SongFilePathType == "指定パス（[アーティスト]より上層のパスを指定）" &&
                originalPathTextBox.Text == "")
            {
                // Only the specified-path type needs a path, and the type literal above must equal
                // the combo box item text exactly.
                CustomMsgBox.Show(this, "指定パスが入力されていません",
                    Setting.AppName,
                    MessageBoxButton.OK,
                    MessageBoxImage.None);
                return;
            }

            // 保存先のフォルダーチェック
            if (saveFolder == Setting.DesktopPlaylistPath)
            {   // プレイリストの保存先がDesktopPlaylistPathを選択してある場合
                // Only the desktop Playlist folder may be created on the fly, and only after the
                // user agrees; any other chosen folder must already exist.
                if (!Directory.Exists(Setting.DesktopPlaylistPath))
                {   // デスクトップPlaylistフォルダーが存在しない場合に作るか決める
                    if (CustomMsgBox.Show(this, "プレイリストの保存先フォルダー（デスクトップのPlaylist)を作成します。\n\nよろしいですか？",
                        Setting.AppName,
                        MessageBoxButton.OKCancel,
                        MessageBoxImage.Asterisk) == MessageBoxResult.Cancel)
                    {
                        return;
                    }
                    try
                    {
                        Directory.CreateDirectory(Setting.DesktopPlaylistPath);
                    }
                    catch (Exception e)
                    {
                        CustomMsgBox.Show(this, "フォルダーが作成できませんでした。\n\n" + e.Message,
                        Setting.AppName,
                        MessageBoxButton.OK,
                        MessageBoxImage.None);
                        return;
                    }
                }
            }
            else if (!Directory.Exists(saveFolder))
            {   // プレイリストの選択したフォルダー（デスクトップPlaylistではない）が存在しない場合
                CustomMsgBox.Show(this, "プレイリストの保存先フォルダーが存在しません",
                    Setting.AppName,
                    MessageBoxButton.OK,
                    MessageBoxImage.None);
                return;
            }

            // Last chance to cancel; the only change so far can be a newly created desktop folder.
            if (CustomMsgBox.Show(this, "プレイリストを保存（エクスポート）します。\n\nよろしいですか？",
                Setting.AppName,
                MessageBoxButton.OKCancel,
                MessageBoxImage.Asterisk) == MessageBoxResult.Cancel)
            {   // キャンセルの場合
                return;
            }
            #endregion

            #region 保存前準備
            // 選択したオプションによって、保存中と保存後が表示するものを決める
            if (Setting.logWindow != null)
            {   // 使いまわすので、プレイリスト保存情報ウィンドウを一先ず隠す
                // Hidden, not closed; SavePlaylistSub closes it and opens a new one once the save
                // is done.
                Setting.logWindow.Hide();
            }

            // This sets the window Cursor, not Mouse.OverrideCursor. It goes back to Arrow on the
            // error return below and before the save starts.
            Cursor = Cursors.Wait;
            #endregion

            #region プレイリスト別名の設定
            // Numbered names are computed only in Serial mode; in every other mode AltFilenameDic
            // stays empty and is passed on as it is.
            if (overWrite == OverWrite.Serial)
            {
                var altResult = MakeAltPlaylistFilenames(saveFolder, current.Extension, playlistInfos);
                AltFilenameDic = altResult.altnames;
                string errMessage = altResult.message;
                // A non-empty message means the folder could not be listed, and the save is
                // abandoned.
                if (errMessage != "")
                {
                    this.Cursor = Cursors.Arrow;
                    CustomMsgBox.Show(this, errMessage, Setting.AppName, MessageBoxButton.OK, MessageBoxImage.None);
                    return;
                }
            }
            #endregion

            // Arrow before the await; progress then appears in the status bar.
            this.Cursor = Cursors.Arrow;

            // UIスレッドでloggerを使ってしまうので、PlaylistSaveServiceに引き渡してUIスレッドとは分割開始する
            await SavePlaylistSub(saveFolder, overWrite, current, playlistInfos, AltFilenameDic);
        }

        /// <summary>
        /// プレイリストの保存
        /// 別スレッドでプレイリストを保存し、保存後に保存情報ウィンドウを表示する
        /// </summary>
        /// <param name="saveFolder">保存先フォルダー</param>
        /// <param name="overWrite">同名ファイルの扱い</param>
        /// <param name="current">現在の値セット</param>
        /// <param name="playlistInfos">保存するプレイリスト情報</param>
        /// <param name="AltFilenameDic">プレイリスト名と保存ファイル名の対応</param>
        private async Task SavePlaylistSub(string saveFolder,
            OverWrite overWrite,
            ValueSet current,
            List<(string plistName, string createTime, List<SongInfo> songInfo)> playlistInfos,
            Dictionary<string, string> AltFilenameDic)
        {
            #region プレイリスト保存の作業をする子スレッドの作成
            // Progress<T> created here captures the UI context, so each report from the pool
            // thread updates statusBar on the UI thread.
            var progress = new Progress<string>(s => statusBar.Content = s);
            // Unchecked for the whole save and checked again afterwards, whatever string comes
            // back.
            UIEnableCodeBehind.IsChecked = false;

            #region PlaylistSaveServiceクラスでプレイリスト保存
            PlaylistSaveService saveService = new PlaylistSaveService();
            // Task.Run unwraps the task returned by SavePlaylistAsync, so the await yields its
            // string, the log text handed to LogWindow. An empty string shows a message, but the
            // log window is still opened.
            string loggerMsg =
                await Task.Run(() => saveService.SavePlaylistAsync(saveFolder, overWrite, current, playlistInfos, AltFilenameDic, progress));
            if (loggerMsg == "")
            {   //論理上は絶対ない
                CustomMsgBox.Show(this, "起こり得ないエラー", Setting.AppName, MessageBoxButton.OK, MessageBoxImage.None);
            }
            #endregion

            UIEnableCodeBehind.IsChecked = true;

            // プレイリスト保存情報ウィンドウが開いていたら閉じる
            if (Setting.logWindow != null)
            {   // プレイリスト保存情報ウィンドウを新しく保存後情報に更新する
                // The close flag is raised only for this Close and lowered again, so the window
                // created next starts without it.
                Setting.MustCloseLogWindow = true;
                Setting.logWindow.Close();
                Setting.MustCloseLogWindow = false;
            }
            // Each save replaces the log window with a new one holding that save's log.
            Setting.logWindow = new LogWindow(loggerMsg);
            Setting.logWindow.Show();
            #endregion
        }

        /// <summary>
        /// 保存先に同名ファイルがある場合の連番付きプレイリスト名を設定する
        /// </summary>
        /// <param name="saveFolder">保存先フォルダー</param>
        /// <param name="extension">拡張子</param>
        /// <param name="playlistInfos">保存するプレイリスト情報</param>
        private (Dictionary<string, string> altnames, string message) MakeAltPlaylistFilenames(
            string saveFolder, string extension, List<(string plistName, string createTime, List<SongInfo> songInfo)> playlistInfos)
        {
            // Maps each playlist name to the file name, without extension, to save under; an empty
            // value means no free numbered name was found.
            Dictionary<string, string> altnames = new Dictionary<string, string>();
            HashSet<string> targetFolder;
            bool isSerialFinish;
            // Only files in the top folder with this extension are listed. Later lookups build
            // paths with Path.Combine on the same saveFolder, so the strings line up with the
            // listed paths, compared without regard to case.
            try
            {
                // The set holds full paths exactly as the enumeration returns them.
                // Windows のファイル名は大文字小文字を区別しないので、比較も区別しない
                targetFolder = new HashSet<string>(Directory.EnumerateFiles(saveFolder, "*." + extension, SearchOption.TopDirectoryOnly), StringComparer.OrdinalIgnoreCase);
            }
            catch (Exception e)
            {
                // A listing failure returns an empty map plus the message; SavePlaylist shows it
                // and stops.
                return (new Dictionary<string, string>(), "ファイルが読み込めませんでした。\n" + e.Message);
            }

            foreach (var playlistInfo in playlistInfos)
            {
                // Names chosen earlier in this batch are also in the set, so a later playlist
                // cannot claim the same file.
                if (targetFolder.Contains(Path.Combine(saveFolder, playlistInfo.plistName + "." + extension)))
                {
                    isSerialFinish = false;
                    // Tries ' (2)' through ' (9)' and takes the first free one. Example: with
                    // 'Rock.m3u' and 'Rock (2).m3u' present, Rock maps to 'Rock (3)' and 'Rock
                    // (3).m3u' is reserved.
                    for (int i = 2; i <= 9; i++)
                    {
                        if (!targetFolder.Contains(Path.Combine(saveFolder,
                            string.Format("{0} ({1}).{2}", playlistInfo.plistName, i, extension))))
                        {
                            targetFolder.Add(Path.Combine(saveFolder,
                                string.Format("{0} ({1}).{2}", playlistInfo.plistName, i, extension)));
                            altnames.Add(playlistInfo.plistName, string.Format("{0} ({1})", playlistInfo.plistName, i));
                            isSerialFinish = true;
                            break;
                        }
                    }
                    if (!isSerialFinish)
                    {   // ファイル名が付かなかった場合
                        // All eight numbered names are taken, so this playlist gets an empty name
                        // in the map.
                        altnames.Add(playlistInfo.plistName, "");
                        continue;
                    }
                }
                else
                {
                    targetFolder.Add(Path.Combine(saveFolder, playlistInfo.plistName + "." + extension));
                    // A free name: the playlist keeps its own name, now reserved in the set.
                    altnames.Add(playlistInfo.plistName, playlistInfo.plistName);
                }
            }

            // The empty message tells SavePlaylist the listing succeeded.
            return (altnames, "");
        }
        #endregion
    }
}
