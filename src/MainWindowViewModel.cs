/*
 * Backs the main window of a playlist-saving tool with bindable state for its combo boxes, check
 * boxes, data grid and status line, and exposes commands for window events. OnLoaded fills each
 * option list from ParameterService and restores the saved selections from
 * ParameterService.pStrage. It then looks up the song storage folder and awaits LoadPlaylist,
 * which fetches playlists on a worker thread while reporting progress into StatusText. IsEnabled
 * and IsUIEnabled decide whether the commands can execute. IsComboSelectionChangedEnabled blocks
 * selection handling while PickFolderName or ComboBox_SelectionChanged reorders the save-folder
 * list through ReOrderComboBox. A missing storage folder or a failed load sets Setting.MustClose
 * and closes the main window.
 */
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;

namespace MCenterPListSave
{
    /// <summary>
    /// Derives from Prism's BindableBase, so each setter's SetProperty stores the value and raises
    /// PropertyChanged only when the new value differs from the old one.
    /// </summary>
    public class MainWindowViewModel : BindableBase
    {
        #region コントロールの状態を制御するバインダブルプロパティ
        /// <summary>
        /// 全UIのユーザー操作の可否
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return this._isEnabled;
            }
            set
            {
                SetProperty(ref this._isEnabled, value);
            }
        }
        /// <summary>
        /// Starts true, so LoadedCommand and AppShutDownCommand are executable as soon as the view
        /// model is built.
        /// </summary>
        private bool _isEnabled = true;

        /// <summary>
        /// ボタン等のユーザー操作の可否（いずれかのデータグリッド行をダブルクリックされたらfalseになる）
        /// </summary>
        public bool IsUIEnabled
        {
            get
            {
                return this._isUIEnabled;
            }
            set
            {
                SetProperty(ref this._isUIEnabled, value);
                // Copies the value into the static Setting.IsUIEnabled, so code without a
                // reference to this view model can read it. This copy is written even when
                // SetProperty saw no change.
                Setting.IsUIEnabled = value;
            }
        }
        /// <summary>
        /// Starts true, so the combo and folder-dialog commands are enabled until LoadPlaylist
        /// switches this off for the duration of the load.
        /// </summary>
        private bool _isUIEnabled = true;

        /// <summary>
        /// デバッグ用のチェックマーク
        /// </summary>
        public bool UIEnableChangeCheck
        {
            get
            {
                return this._uIEnableChangeCheck;
            }
            set
            {
                SetProperty(ref this._uIEnableChangeCheck, value);
                // Goes through IsUIEnabled rather than its field, so toggling the check box also
                // updates Setting.IsUIEnabled and re-evaluates every command that observes
                // IsUIEnabled.
                IsUIEnabled = value;
            }
        }
        private bool _uIEnableChangeCheck = true;

        /// <summary>
        /// コンボボックス選択値変更イベントの実行可否
        /// </summary>
        public bool IsComboSelectionChangedEnabled
        {
            get
            {
                return this._isComboSelectionChangedEnabled;
            }
            set
            {
                SetProperty(ref this._isComboSelectionChangedEnabled, value);
            }
        }
        /// <summary>
        /// Guards against re-entry. It is false while ReOrderComboBox edits the save-folder list,
        /// because removing, inserting or selecting items can make the bound combo box raise
        /// SelectionChanged again.
        /// </summary>
        private bool _isComboSelectionChangedEnabled = true;

        /// <summary>
        /// 「指定パス（[アーティスト]より上層のパスを指定）」への入力欄の表示状態。「Visible」→可視、「Collapsed」→不可視（値の取得のため）とする。
        /// </summary>
        public string VisibilityOfOriginalPath
        {
            get
            {
                return this._visibilityOfOriginalPath;
            }
            set
            {
                SetProperty(ref this._visibilityOfOriginalPath, value);
            }
        }
        /// <summary>
        /// Holds a WPF Visibility name as a string. It starts as Visible and is rewritten each time
        /// SongFilePathTypesSelectedItem is set.
        /// </summary>
        private string _visibilityOfOriginalPath = "Visible";

        /// <summary>
        /// アプリケーションのウインドウタイトル
        /// </summary>
        public string Title
        {
            get
            {
                return this._title;
            }
            set
            {
                SetProperty(ref this._title, value);
            }
        }
        /// <summary>
        /// Taken from Setting.AppName when the view model is constructed.
        /// </summary>
        private string _title = Setting.AppName;
        #endregion
        #region コントロールの表示内容に紐づくバインダブルプロパティ
        /// <summary>
        /// データグリッドのItemsSource
        /// </summary>
        public ObservableCollection<PlaylistUnit> PlaylistUnits
        {
            get
            {
                return this._playlistUnits;
            }
            set
            {
                SetProperty(ref this._playlistUnits, value);
            }
        }
        /// <summary>
        /// Stays null until LoadPlaylist succeeds. It is then set to whatever
        /// PlaylistService.PlaylistUnits holds.
        /// </summary>
        private ObservableCollection<PlaylistUnit> _playlistUnits;    // DataGrid用。

        /// <summary>
        /// 選択できるプレイリスト保存フォルダーの一覧
        /// </summary>
        public ObservableCollection<string> PlaylistSaveFolders
        {
            get
            {
                return this._playlistSaveFolders;
            }
            set
            {
                SetProperty(ref this._playlistSaveFolders, value);
            }
        }
        /// <summary>
        /// Created up front because OnLoaded clears this collection and appends to it instead of
        /// replacing it. Index 0 is reserved for Setting.DesktopPlaylistPath.
        /// </summary>
        private ObservableCollection<string> _playlistSaveFolders = new ObservableCollection<string>();   //MainのComboBox「保存先フォルダー」用

        /// <summary>
        /// プレイリスト保存フォルダーの選択項目
        /// </summary>
        public string PlaylistSaveSelectedItem
        {
            get
            {
                return this._playlistSaveSelectedItem;
            }
            set
            {
                SetProperty(ref this._playlistSaveSelectedItem, value);
            }
        }
        private string _playlistSaveSelectedItem;     //MainのComboBox「保存先フォルダー」の選択項目名

        /// <summary>
        /// プレイリスト保存フォルダーの「...」ボタン
        /// </summary>
        public DelegateCommand<string> FolderDialogCommand { get; set; }

        /// <summary>
        /// 選択できるファイルの処理の一覧
        /// </summary>
        public ObservableCollection<string> FileOverWrite_Items
        {
            get
            {
                return this._fileOverWrite_Items;
            }
            set
            {
                SetProperty(ref this._fileOverWrite_Items, value);
            }
        }
        private ObservableCollection<string> _fileOverWrite_Items;    //MainのComboBox「ファイルの処理」用

        /// <summary>
        /// ファイルの処理の選択項目
        /// </summary>
        public string FileOverWrite_SelectedItem
        {
            get
            {
                return this._fileOverWrite_SelectedItem;
            }
            set
            {
                SetProperty(ref this._fileOverWrite_SelectedItem, value);
            }
        }
        private string _fileOverWrite_SelectedItem;   //MainのComboBox「ファイルの処理」の選択項目名

        /// <summary>
        /// プレイリストの拡張子の一覧
        /// </summary>
        public ObservableCollection<string> Ext_Items
        {
            get
            {
                return this._ext_Items;
            }
            set
            {
                SetProperty(ref this._ext_Items, value);
            }
        }
        private ObservableCollection<string> _ext_Items;

        /// <summary>
        /// プレイリストの拡張子の選択項目
        /// </summary>
        public string Ext_SelectedItem
        {
            get
            {
                return this._ext_SelectedItem;
            }
            set
            {
                SetProperty(ref this._ext_SelectedItem, value);
            }
        }
        private string _ext_SelectedItem;

        /// <summary>
        /// プレイリストのテキストコーディングの一覧
        /// </summary>
        public ObservableCollection<string> Code_Items
        {
            get
            {
                return this._code_Items;
            }
            set
            {
                SetProperty(ref this._code_Items, value);
            }
        }
        private ObservableCollection<string> _code_Items;    //MainのComboBox「テキストコーディング」用

        /// <summary>
        /// プレイリストのテキストコーディングの選択項目
        /// </summary>
        public string Code_SelectedItem
        {
            get
            {
                return this._code_SelectedItem;
            }
            set
            {
                SetProperty(ref this._code_SelectedItem, value);
            }
        }
        private string _code_SelectedItem;   //MainのComboBox「テキストコーディング」

        /// <summary>
        /// プレイリストの改行記号の一覧
        /// </summary>
        public ObservableCollection<string> NewLine_Items
        {
            get
            {
                return this._newLine_Items;
            }
            set
            {
                SetProperty(ref this._newLine_Items, value);
            }
        }
        private ObservableCollection<string> _newLine_Items;    //MainのComboBox「改行記号」用

        /// <summary>
        /// プレイリストの改行記号の選択項目
        /// </summary>
        public string NewLine_SelectedItem
        {
            get
            {
                return this._newLine_SelectedItem;
            }
            set
            {
                SetProperty(ref this._newLine_SelectedItem, value);
            }
        }
        private string _newLine_SelectedItem;   //MainのComboBox「改行記号」

        /// <summary>
        /// プレイリストのEXTINF記載形式の一覧
        /// </summary>
        public ObservableCollection<string> EXTINF_Items
        {
            get
            {
                return this._eXTINF_Items;
            }
            set
            {
                SetProperty(ref this._eXTINF_Items, value);
            }
        }
        private ObservableCollection<string> _eXTINF_Items;

        /// <summary>
        /// プレイリストのEXTINF記載形式の選択項目
        /// </summary>
        public string EXTINF_SelectedItem
        {
            get
            {
                return this._eXTINF_SelectedItem;
            }
            set
            {
                SetProperty(ref this._eXTINF_SelectedItem, value);
            }
        }
        private string _eXTINF_SelectedItem;

        /// <summary>
        /// プレイリスト内の曲行の「#コメント」
        /// </summary>
        public bool WriteComment
        {
            get
            {
                return this._writeComment;
            }
            set
            {
                SetProperty(ref this._writeComment, value);
            }
        }
        private bool _writeComment;

        /// <summary>
        /// プレイリストの曲ファイルパス種別の一覧
        /// </summary>
        public ObservableCollection<string> SongFilePathTypes
        {
            get
            {
                return this._songFilePathTypes;
            }
            set
            {
                SetProperty(ref this._songFilePathTypes, value);
            }
        }
        private ObservableCollection<string> _songFilePathTypes;

        /// <summary>
        /// プレイリストの曲ファイルパス種別の選択項目
        /// </summary>
        public string SongFilePathTypesSelectedItem
        {
            get
            {
                return this._songFilePathTypesSelectedItem;
            }
            set
            {
                // Compares against the exact display text of one path-type option. Only that
                // option shows the original-path input; any other value, including null, collapses
                // it.
                if (value == "指定パス（[アーティスト]より上層のパスを指定）")
                {
                    VisibilityOfOriginalPath = "Visible";
                }
                else
                {
                    VisibilityOfOriginalPath = "Collapsed";
                }
                // Visibility is updated before the selection is stored, so its change notification
                // is raised first. It is recomputed even when the same selection is set again.
                SetProperty(ref this._songFilePathTypesSelectedItem, value);
            }
        }
        private string _songFilePathTypesSelectedItem;

        /// <summary>
        /// 「指定パス」を選んだ場合に、任意で入力する値
        /// </summary>
        public string OriginalPath
        {
            get
            {
                return this._originalPath;
            }
            set
            {
                SetProperty(ref this._originalPath, value);
            }
        }
        private string _originalPath;

        /// <summary>
        /// プレイリストの曲ファイルパスの区切りの一覧
        /// </summary>
        public ObservableCollection<string> FolderSeparator
        {
            get
            {
                return this._folderSeparator;
            }
            set
            {
                SetProperty(ref this._folderSeparator, value);
            }
        }
        private ObservableCollection<string> _folderSeparator;

        /// <summary>
        /// プレイリストの曲ファイルパスの区切りの選択項目
        /// </summary>
        public string FolderSeparatorSelectedItem
        {
            get
            {
                return this._folderSeparatorSelectedItem;
            }
            set
            {
                SetProperty(ref this._folderSeparatorSelectedItem, value);
            }
        }
        private string _folderSeparatorSelectedItem;

        /// <summary>
        /// プレイリストの曲ファイルパスの区切りの円記号を、デフォルトのままにするかどうか
        /// </summary>
        public bool CapSeparator
        {
            get
            {
                return this._capSeparator;
            }
            set
            {
                SetProperty(ref this._capSeparator, value);
            }
        }
        private bool _capSeparator;

        /// <summary>
        /// 出力結果のステータス
        /// </summary>
        public string StatusText
        {
            get
            {
                return this._statusText;
            }
            set
            {
                SetProperty(ref this._statusText, value);
            }
        }
        private string _statusText = "";
        #endregion
        #region コントロールのイベントハンドラ
        /// <summary>
        /// Bound to the window's Loaded event and executable only while IsEnabled is true.
        /// </summary>
        public DelegateCommand LoadedCommand { get; private set; }     // Loadedイベント用。

        /// <summary>
        /// Receives the tag of the combo box that changed. It observes IsUIEnabled, so it is
        /// disabled while playlists load.
        /// </summary>
        public DelegateCommand<string> ComboSelectionChangedCommand { get; set; }

        public DelegateCommand AppShutDownCommand { get; set; }
        #endregion
        #region コンストラクタ
        public MainWindowViewModel()
        {
            // ObservesCanExecute makes Prism re-query CanExecute whenever the named property
            // raises PropertyChanged, so no manual RaiseCanExecuteChanged calls are needed.
            LoadedCommand = new DelegateCommand(OnLoaded).ObservesCanExecute(() => IsEnabled);                            // Loaded

            ComboSelectionChangedCommand = new DelegateCommand<string>(ComboBox_SelectionChanged).ObservesCanExecute(() => IsUIEnabled);        // ComboBox

            // Closes Application.Current.MainWindow, the same call the load-failure paths use.
            AppShutDownCommand = new DelegateCommand(() => Application.Current.MainWindow.Close()).ObservesCanExecute(() => IsEnabled);

            // The string parameter is the tag of the button that opened the dialog. It is passed
            // on to ReOrderComboBox.
            FolderDialogCommand = new DelegateCommand<string>(PickFolderName).ObservesCanExecute(() => IsUIEnabled);
        }
        #endregion
        #region イベントメソッド
        /// <summary>
        /// 起動時の処理
        /// </summary>
        private async void OnLoaded()
        {
            // プレイリスト保存先パス
            PlaylistSaveFolders.Clear();
            // The desktop path is added first and stays at index 0. ReOrderComboBox inserts at
            // index 1, so this entry is never displaced.
            PlaylistSaveFolders.Add(Setting.DesktopPlaylistPath);
            // Saved folders follow the desktop entry in their stored order.
            PlaylistSaveFolders.AddRange(ParameterService.pStrage.PlaylistSaveFolders);
            // The saved selection is restored only after the list is filled, so the item already
            // exists when the combo box looks for it.
            PlaylistSaveSelectedItem = ParameterService.pStrage.PlaylistSaveSelectedItem;

            // ファイルの処理
            FileOverWrite_Items = new ObservableCollection<string>(ParameterService.FileOverWrite.Item1);
            // Each option list takes Item1 of a ParameterService tuple as its display strings. The
            // selection is then restored from pStrage in the same way.
            FileOverWrite_SelectedItem = ParameterService.pStrage.FileOverWrite_SelectedItem;

            // 送出する拡張子とテキストファイルのエンコード
            Ext_Items = new ObservableCollection<string>(ParameterService.Extension.Item1);
            Ext_SelectedItem = ParameterService.pStrage.Ext_SelectedItem;

            Code_Items = new ObservableCollection<string>(ParameterService.TextCoding.Item1);
            Code_SelectedItem = ParameterService.pStrage.Code_SelectedItem;

            NewLine_Items = new ObservableCollection<string>(ParameterService.NewLineMark.Item1);
            NewLine_SelectedItem = ParameterService.pStrage.NewLine_SelectedItem;

            // EXTINF行
            EXTINF_Items = new ObservableCollection<string>(ParameterService.EXTINF.Item1);
            EXTINF_SelectedItem = ParameterService.pStrage.EXTINF_SelectedItem;

            // #コメント
            WriteComment = ParameterService.pStrage.WriteComment;

            // 曲ファイルパスの階層
            SongFilePathTypes = new ObservableCollection<string>(ParameterService.SongFilePathType.Item1);
            // Assigning this runs the visibility logic in its setter, so the original-path box
            // appears or collapses to match the restored choice.
            SongFilePathTypesSelectedItem = ParameterService.pStrage.SongFilePathTypesSelectedItem;
            OriginalPath = ParameterService.pStrage.OriginalPath;

            // 曲ファイルパスの区切り記号
            FolderSeparator = new ObservableCollection<string>(ParameterService.FolderSeparator.Item1);
            FolderSeparatorSelectedItem = ParameterService.pStrage.FolderSeparatorSelectedItem;
            // The pStrage member is named CappedSeparator, while the view model property is
            // CapSeparator.
            CapSeparator = ParameterService.pStrage.CappedSeparator;

            // public変数に「曲ファイルの保管場所」を代入する
            Setting.MCenterSongStrageFolder = FileStorageFindService.GetSongStorageFolder();
            // 「曲ファイルの保管場所」が取得できているかを検証する
            if (Setting.MCenterSongStrageFolder == "")
            {
                // An empty string means GetSongStorageFolder found no folder. The user is told,
                // and the app shuts down instead of loading playlists.
                CustomMsgBox.Show(Application.Current.MainWindow, "Music Center for PCの、曲ファイルの保管場所を特定できませんでした。"
                    + "\n\nアプリケーションを終了します。", Setting.AppName, MessageBoxButton.OK, MessageBoxImage.None);
                // Set before Close, so code reacting to the close can see that the app is already
                // shutting down for a reason.
                Setting.MustClose = true;
                Application.Current.MainWindow.Close();
                // Returning skips LoadPlaylist. OnLoaded is async void, so nothing awaits this
                // exit.
                return;
            }

            // プレイリストを読み込む
            await LoadPlaylist();
        }

        /// <summary>
        /// Music Center for PCで保有しているプレイリストのデータを読み込む
        /// </summary>
        private async Task LoadPlaylist()
        {
            // Disables the combo and folder commands for the whole load. Only the success branch
            // turns them back on.
            IsUIEnabled = false;
            // UIを更新する際は、IProgress<string>を介して非同期処理の外側で行う。
            var progress = new Progress<string>(s =>
            {
                // Progress<T> captures the synchronization context of the thread that creates it,
                // here the UI thread. This lambda therefore runs on that thread even though
                // GetPlaylists reports from a pool thread.
                StatusText = s;
            });

            // The service is created per load. The loaded playlists are read back afterwards from
            // its static PlaylistUnits property.
            var playListService = new PlaylistService();

            // ローカル変数の宣言と代入
            (string message, bool isSucceeded) p = await Task.Run(() => { return playListService.GetPlaylists(progress); });

            // GetPlaylists runs on the thread pool and returns a message with a success flag. On
            // failure the message gives the reason; on success a non-empty message is a warning.
            if (p.isSucceeded == false)
            {
                // The load failure message is followed by a notice that the app will close.
                // IsUIEnabled is left false on this path.
                CustomMsgBox.Show(Application.Current.MainWindow, p.message + "\n\nアプリケーションを終了します。", Setting.AppName, MessageBoxButton.OK, MessageBoxImage.None);
                Setting.MustClose = true;
                Application.Current.MainWindow.Close();
            }
            else
            {
                // PlaylistUnitsを参照渡し。
                PlaylistUnits = PlaylistService.PlaylistUnits;

                // アラート文がある場合はmessageBoxで出力する
                if (p.message != "")
                {
                    // Only a non-empty message is shown, so a clean load opens no dialog.
                    CustomMsgBox.Show(Application.Current.MainWindow, p.message, Setting.AppName, MessageBoxButton.OK, MessageBoxImage.None);
                }

                // 出力結果のステータス
                StatusText = "プレイリスト数: " + PlaylistUnits.Count.ToString();

                // Re-enables the commands only after the grid source and status text are in place.
                IsUIEnabled = true;
            }
        }

        /// <summary>
        /// 「フォルダ選択」ダイアログを実行
        /// </summary>
        /// <param name="parameter">XAMLから渡されるパラメーター。ここではComboボックスとボタンのxamlタグから渡されるタグIDと同じ文字列が渡される。</param>
        private void PickFolderName(string parameter)
        {
            // The WinForms FolderBrowserDialog is disposed by the using block whether or not a
            // folder is picked.
            using (var fbd = new System.Windows.Forms.FolderBrowserDialog
            {
                Description = "フォルダーを選択してください。"
            })
            {
                if (fbd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // Picking the desktop Playlist folder is ignored. That folder is fixed at
                    // index 0 and would otherwise be duplicated at index 1.
                    if (fbd.SelectedPath == Setting.DesktopPlaylistPath)
                    {
                        return;
                    }
                    // Suppresses ComboBox_SelectionChanged while the list is edited. It is
                    // restored right after ReOrderComboBox returns.
                    IsComboSelectionChangedEnabled = false;
                    // ReOrderComboBox acts only when the parameter is playlistFolderButton. For
                    // any other tag this call leaves the list unchanged.
                    ReOrderComboBox(parameter, fbd.SelectedPath);
                    IsComboSelectionChangedEnabled = true;
                }
            }
        }

        private void ComboBox_SelectionChanged(string parameter)
        {
            // Ignores selection changes raised while this view model is editing the list itself.
            if (IsComboSelectionChangedEnabled == false)
            {
                return;
            }
            // Cleared before handling and set again at the end, so changes the handler causes do
            // not recurse into it.
            IsComboSelectionChangedEnabled = false;

            // Only the save-folder combo's tag is handled; selection changes from the other combo
            // boxes fall through with no action.
            if (parameter == "savePlistComboBox")
            {
                ReOrderComboBox(parameter, PlaylistSaveSelectedItem);
            }

            IsComboSelectionChangedEnabled = true;
        }
        #endregion
        #region 個別名メソッド
        #region プレイリスト保存先
        /// <summary>
        /// Keeps the save-folder list in most-recently-chosen order under index 0. Only the
        /// playlistFolderButton target is acted on.
        /// </summary>
        private void ReOrderComboBox(string target, string itemStr)
        {
            // プレイリスト保存先
            if (target == "playlistFolderButton")
            {
                if (PlaylistSaveFolders.Contains(itemStr))
                {
                    // Removing an existing copy first keeps each path in the list once. Choosing a
                    // folder already listed just moves it up.
                    PlaylistSaveFolders.Remove(itemStr);
                }
                // Uses index 1, not 0, because index 0 holds the desktop path. This needs at least
                // one item in the list, which OnLoaded provides.
                PlaylistSaveFolders.Insert(1, itemStr);  // 首位付近に持っていく
                // Selecting the moved item updates the bound combo box. The guard flag keeps this
                // from re-entering ComboBox_SelectionChanged.
                PlaylistSaveSelectedItem = itemStr;

                // Example with MaxComboBoxItemCount at 100: a full list of 100 that gains a new
                // path has 101 items, and RemoveAt(100) drops the last, oldest entry. A path that
                // was already present leaves the count unchanged, so nothing is removed.
                if (PlaylistSaveFolders.Count > Setting.MaxComboBoxItemCount)
                {
                    PlaylistSaveFolders.RemoveAt(Setting.MaxComboBoxItemCount);
                }
            }
        }
        #endregion プレイリスト保存先
        #endregion 個別名メソッド
    }
}
