/*
 * Window that lists the songs of one playlist and lets the user play the selected one. The
 * constructor binds the list view to SongInfos and restores the window rectangle and six column
 * widths from ParameterService.pStrage. Window_Closing writes them back and clears the Setting
 * fields for this window. SetData replaces the shown songs, and the menu and double-click handlers
 * all go through OpenMusicFile.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace MCenterPListSave
{
    /// <summary>
    /// SongListWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class SongListWindow : Window
    {
        /// <summary>
        /// Kept as the same instance for the window's life, so the binding set in the constructor
        /// sees later Clear and add calls through change notifications.
        /// </summary>
        private ObservableCollection<SongInfo> SongInfos { get; set; } = new ObservableCollection<SongInfo>();

        public SongListWindow()
        {
            InitializeComponent();

            this.songListView.DataContext = this.SongInfos;

            // Item1 to Item4 are left, top, width and height, the same order Window_Closing stores
            // them in.
            this.Left = ParameterService.pStrage.SongListWindowRect.Item1;
            this.Top = ParameterService.pStrage.SongListWindowRect.Item2;
            this.Width = ParameterService.pStrage.SongListWindowRect.Item3;
            this.Height = ParameterService.pStrage.SongListWindowRect.Item4;

            this.isManagedPathCol.Width =  ParameterService.pStrage.IsManagedPathCol_Width;
            this.indexCol.Width =  ParameterService.pStrage.IndexCol_Width;
            this.songNameCol.Width =  ParameterService.pStrage.SongNameCol_Width;
            this.albumNameCol.Width =  ParameterService.pStrage.AlbumNameCol_Width;
            this.artistNameAllCol.Width =  ParameterService.pStrage.ArtistNameAllCol_Width;
            this.songPathCol.Width =  ParameterService.pStrage.SongPathCol_Width;
        }

        /// <summary>
        /// ウインドウ閉じる時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            Setting.songListWindow = null;
            Setting.songListWindow_playlistName = "";
            // Switching back to Normal first makes Left, Top, Width and Height report the normal
            // window bounds rather than the minimized or maximized ones.
            if (WindowState == WindowState.Minimized || WindowState == WindowState.Maximized)
            {
                WindowState = WindowState.Normal;
            }
            ParameterService.pStrage.SongListWindowRect = (Left, Top, Width, Height);
            // ActualWidth is saved rather than Width, because Width may be NaN for an auto-sized
            // column while ActualWidth is the rendered width.
            ParameterService.pStrage.IsManagedPathCol_Width = this.isManagedPathCol.ActualWidth;
            ParameterService.pStrage.IndexCol_Width = this.indexCol.ActualWidth;
            ParameterService.pStrage.SongNameCol_Width = this.songNameCol.ActualWidth;
            ParameterService.pStrage.AlbumNameCol_Width = this.albumNameCol.ActualWidth;
            ParameterService.pStrage.ArtistNameAllCol_Width = this.artistNameAllCol.ActualWidth;
            ParameterService.pStrage.SongPathCol_Width = this.songPathCol.ActualWidth;
        }

        /// <summary>
        /// 表示内容設定
        /// </summary>
        /// <param name="playlistName"></param>
        /// <param name="songInfos"></param>
        public void SetData(string playlistName, List<SongInfo> songInfos)
        {
            this.Title = playlistName;
            // Clearing first replaces the earlier playlist's songs instead of appending to them.
            this.SongInfos.Clear();
            this.SongInfos.AddRange(songInfos);
        }

        /// <summary>
        /// 再生コンテキストメニュー
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ContextMenuPlay_Click(object sender, RoutedEventArgs e)
        {
            OpenMusicFile(false);
        }

        /// <summary>
        /// 再生（プログラムで開く）コンテキストメニュー
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ContextMenuOpenByProgram_Click(object sender, RoutedEventArgs e)
        {
            OpenMusicFile(true);
        }

        /// <summary>
        /// 再生ダブルクリック時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ListViewItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            OpenMusicFile(false);
        }

        /// <summary>
        /// 楽曲ファイルを再生
        /// </summary>
        /// <param name="openAs"></param>
        private void OpenMusicFile(bool openAs)
        {
            // SelectedIndex is -1 when no row is selected.
            if (this.songListView.SelectedIndex < 0)
            {
                CustomMsgBox.Show(this, "再生する曲が選択されていません", Setting.AppName, MessageBoxButton.OK, MessageBoxImage.None);
                return;
            }
            // The selected index is used directly as the position in SongInfos; openAs is false
            // for plain play and double-click and true for the open-by-program menu.
            string errStr = ProcessStartService.OpenMusicFile(this.SongInfos[this.songListView.SelectedIndex].SongPath, openAs);
            // An empty string means the open succeeded; any other text is shown as the error.
            if (errStr != "")
            {
                CustomMsgBox.Show(this, errStr, Setting.AppName, MessageBoxButton.OK, MessageBoxImage.None);
            }
        }
    }
}
