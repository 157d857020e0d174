using System;
using System.IO;
using System.Text.RegularExpressions;

namespace MCenterPListSave
{
    /// <summary>
    /// アプリケーションレベルの変数、関数を設定する場所
    /// </summary>
    public class Setting
    {
        #region アプリケーションレベルの定数
        /// <summary>
        /// アプリケーションの名称
        /// </summary>
        public static string AppName = "MCenterPListSave";
        /// <summary>
        /// アプリケーションの実行フォルダ
        /// </summary>
        public static string AppFolder = Environment.CurrentDirectory;
        /// <summary>
        /// ユーザーパラメーターのINIファイル名
        /// </summary>
        public static string InfFileName = "MCenterPListSave.inf";
        /// <summary>
        /// 何らかの理由で、アプリケーション終了に移行中であることを示すフラグ
        /// </summary>
        public static bool MustClose = false;
        /// <summary>
        /// UNIXタイム代わりの基準日
        /// </summary>
        public static DateTime dateTimeBase = DateTime.Parse("1970/1/1 9:0:0");
        /// <summary>
        /// Music Center for PCの、曲ファイルの保管場所
        /// </summary>
        public static string MCenterSongStrageFolder = "";
        // Music Center for PCの、曲ファイルの保管場所特定のための定数
        // playlists.db, tracks.db, albums.db, artists.db のあるフォルダ
        public static string MCenterDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
            @"Sony\Music Center\db\");
        // registry.json のあるフォルダ
        public static string MCenterRegistryFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
            @"Sony\Music Center\config\registry.json");
        /// <summary>
        /// 保存フォルダー用ボタンの押下とユーザーパラメーターが無いかった場合の、一番上の保存先フォルダ
        /// </summary>
        public static string DesktopPlaylistPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), "Playlist");
        #endregion
        #region アプリケーションレベルの変数
        /// <summary>
        /// UIが生成されたかどうか
        /// </summary>
        public static bool IsUIEnabled = false;
        /// <summary>
        /// UIがアクティブでコンボボックスの選択値がサイドエフェクトの発端となった時に、そのコンボボックスの選択値に改変をするかどうかのフラグ
        /// </summary>
        public static bool OriginalTextChanging = false;
        /// <summary>
        /// コンボボックスの項目数の限界値。これを超えて先頭要素を追加したら、末尾から削除する。
        /// </summary>
        public static int MaxComboBoxItemCount = 100;
        /// <summary>
        /// 「ファイルの保存」(テキストボックスの入力に [カウンター名] が指定されている場合の起動回数)の限界値
        /// </summary>
        public static int MaxValueSetCount = 100;
        #endregion
        #region 正規表現
        /// <summary>
        /// ファイル名を正規化するために使用する正規表現
        /// </summary>
        internal static Regex regexNotForFilename = new Regex(@"[\x00-\x1f<>:\x22/\x5C\|\?\*]", RegexOptions.Compiled);

        /// <summary>
        /// ファイル名を正規化するために使用する正規表現
        /// </summary>
        internal static Regex regexNotForFilenameButYen = new Regex(@"[\x00-\x1f<>:\x22/\|\?\*]", RegexOptions.Compiled);

        /// <summary>
        /// 文字列の先頭と末尾の半角空白と円記号を除去する正規表現
        /// </summary>
        internal static Regex regexTrimSpaceYen = new Regex(@"^ +|[ \\]+$", RegexOptions.Compiled);

        /// <summary>
        /// ドライブレターの正規表現。
        /// C:\に何かが続く入力の場合はtrue
        /// </summary>
        internal static Regex regexDriveLetter = new Regex(@"^[a-zA-Z]:\\", RegexOptions.Compiled);

        /// <summary>
        /// ドライブレターの正規表現（2文字目まで）
        /// </summary>
        internal static Regex regexDriveLetterTwo = new Regex(@"^[a-zA-Z]:", RegexOptions.Compiled);

        /// <summary>
        /// 相対パスを解釈したときに意図しない値を示す文字列の正規表現。
        /// 先頭に円記号が付くが、他の文字が続く入力の場合はtrue
        /// </summary>
        internal static Regex regexLikeRelativePath = new Regex(@"^\\\w", RegexOptions.Compiled);
        #endregion

        #region ウインドウレベルの変数
        #region SongListWindowレベルの変数
        /// <summary>
        /// 曲リストウインドウ
        /// </summary>
        public static SongListWindow songListWindow = null;
        /// <summary>
        /// 曲リストウインドウのウインドウタイトルに使用するテキスト
        /// </summary>
        public static string songListWindow_playlistName = "";
        #endregion
        #region UsageWindowレベルの変数
        /// <summary>
        /// 使用方法ウインドウ
        /// </summary>
        public static UsageWindow usageWindow = null;
        /// <summary>
        /// 使用方法ウインドウのカーソル位置
        /// </summary>
        public static int UsageCursorPosition = 0;
        #endregion
        #region LogWindowレベルの変数
        /// <summary>
        /// ログウインドウ
        /// </summary>
        public static LogWindow logWindow = null;
        /// <summary>
        /// LogWindowの終了を求めるフラグ。MainWindow ⇔ LogWindow のアプリケーション終了に移行していることを伝えるとき、他ウインドウからLogWindowのプロパティ値を操作できないのを回避するため。
        /// </summary>
        public static bool MustCloseLogWindow = false;
        #endregion
        #endregion
    }
}
