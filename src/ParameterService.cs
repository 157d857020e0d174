/*
 * Holds the application's persisted settings and the fixed choice lists that limit them. Each
 * string[] option tuple keeps its allowed values in Item1, the value of the "既定値" set and the
 * validation fallback in Item2, and the value of the "Xperia用" set in Item3; the bool and
 * OriginalPath pairs hold those two sets' values. DefaultValueSets is built from these tuples, so
 * it must stay declared after them, because static initializers run in textual order.
 * LoadParameter fills the shared static pStrage from a JSON file, ValidateParameter repairs it,
 * and SaveParameter writes it back. The remaining classes are data holders for settings, songs,
 * playlists and tracks; PlaylistUnit raises change notifications for binding.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;

namespace MCenterPListSave
{
    /// <summary>
    /// パラメータを保存、読込するクラス
    /// </summary>
    public class ParameterService
    {
        /// <summary>
        /// タブ選択肢
        /// </summary>
        public static (string[], string example) PlaylistSaveFolders = (new string[] { Setting.DesktopPlaylistPath }, Setting.DesktopPlaylistPath);

        /// <summary>
        /// Smallest width and height accepted for the song list, usage and log window rectangles in
        /// ValidateParameter; the main window uses its own MinWidth and MinHeight instead.
        /// </summary>
        public static System.Windows.Size windowMinimum = new System.Windows.Size(400, 300);

        /// <summary>
        /// ファイル書込モード選択肢
        /// </summary>
        public static (string[], string) FileOverWrite = (new string[] { "上書きしない", "連番を付けた別名で書き込む", "上書きする" }, "連番を付けた別名で書き込む");

        /// <summary>
        /// 拡張子選択肢
        /// </summary>
        public static (string[], string, string) Extension = (new string[] { "m3u", "m3u8" }, "m3u", "m3u");

        /// <summary>
        /// 文字コード選択肢
        /// </summary>
        public static (string[], string, string) TextCoding = (new string[] { "UTF-8（BOM付き）", "UTF-8（BOM無し）" }, "UTF-8（BOM付き）", "UTF-8（BOM無し）");

        /// <summary>
        /// 改行コード選択肢
        /// </summary>
        public static (string[], string, string) NewLineMark = (new string[] { "LF", "CR + LF" }, "CR + LF", "LF");

        /// <summary>
        /// 拡張情報(#EXTINF)選択肢
        /// </summary>
        public static (string[], string, string) EXTINF = (new string[] { "(出力しない)", "秒数,タイトル", "秒数,アーティスト - タイトル" }, "(出力しない)", "(出力しない)");

        /// <summary>
        /// コメント行出力
        /// </summary>
        public static (bool, bool) WriteComment = (true, true);

        /// <summary>
        /// 曲ファイルパス選択肢
        /// </summary>
        public static (string[], string, string) SongFilePathType = (new string[] { "現在のパス", "相対パス 'Music\\[アーティスト]\\[アルバム]\\[曲]'", "相対パス '[アーティスト]\\[アルバム]\\[曲]'", "指定パス（[アーティスト]より上層のパスを指定）" }, "現在のパス", "相対パス 'Music\\[アーティスト]\\[アルバム]\\[曲]'");

        /// <summary>
        /// 指定パス
        /// </summary>
        public static (string, string) OriginalPath = ("", "");

        /// <summary>
        /// フォルダー区切り文字選択肢
        /// </summary>
        public static (string[], string, string) FolderSeparator = (new string[] { "\\", "/" }, "\\", "/");

        /// <summary>
        /// 先頭に区切り文字
        /// </summary>
        public static (bool, bool) CappedSeparator = (false, false);

        /// <summary>
        /// 既定の設定セット
        /// </summary>
        public static List<ValueSet> DefaultValueSets = new List<ValueSet> {
            new ValueSet("既定値", Extension.Item2, TextCoding.Item2, NewLineMark.Item2, EXTINF.Item2, WriteComment.Item1, SongFilePathType.Item2, OriginalPath.Item1, FolderSeparator.Item2, CappedSeparator.Item1),
            new ValueSet("Xperia用", Extension.Item3, TextCoding.Item3, NewLineMark.Item3, EXTINF.Item3, WriteComment.Item2, SongFilePathType.Item3, OriginalPath.Item2, FolderSeparator.Item3, CappedSeparator.Item2)
        };

        // 既定の設定セットの個数
        public static int DefaultValueSetsCount = DefaultValueSets.Count;

        /// <summary>
        /// パラメータの保存
        /// </summary>
        public static void SaveParameter()
        {
            // inf ファイルのパスを作成
            string infPath = Path.Combine(Setting.AppFolder, Setting.InfFileName);

            // 保存数値ファイルに情報を書き込む
            using (StreamWriter sw = new StreamWriter(infPath, false, System.Text.Encoding.UTF8))
            using (JsonTextWriter writer = new JsonTextWriter(sw))
            {
                // Indented output keeps the settings file readable; the serializer writes through
                // the JsonTextWriter into the StreamWriter, which opens infPath to overwrite
                // rather than append.
                JsonSerializer serializer = new JsonSerializer()
                {
                    Formatting = Formatting.Indented
                };
                try
                {
                    // The whole ParameterStrage graph is written, including ValueSets; tuple
                    // properties such as MainWindowRect are ValueTuples whose element names exist
                    // only at compile time, so they appear in the JSON as Item1 to Item4.
                    serializer.Serialize(writer, pStrage);
                    // Flushing pushes any buffered JSON through to the StreamWriter before the
                    // writer is closed; the using blocks dispose both writers afterwards either
                    // way.
                    writer.Flush();
                    writer.Close();
                }
                catch (Exception ex)
                {
                    // A failure is shown to the user with the main window as owner and then
                    // swallowed, so callers continue normally whether or not the file was written.
                    CustomMsgBox.Show(
                        Application.Current.MainWindow,
                        $"設定ファイルの保存に失敗しました。\n\n{ex.Message}",
                        Setting.AppName,
                        MessageBoxButton.OK,
                        MessageBoxImage.None
                    );
                }
            }
        }

        /// <summary>
        /// 設定ファイルから情報を読み込む
        /// </summary>
        public static void LoadParameter()
        {
            // inf ファイルのパスを作成
            string infPath = Path.Combine(Setting.AppFolder, Setting.InfFileName);

            // When no settings file exists yet, pStrage keeps whatever it already held, which is
            // null before any load; ValidateParameter then builds a fresh ParameterStrage.
            if (File.Exists(infPath))
            {
                // 保存数値ファイルを読み込む
                using (FileStream fs = new FileStream(infPath, FileMode.Open))
                using (StreamReader sr = new StreamReader(fs, System.Text.Encoding.UTF8))
                using (JsonTextReader reader = new JsonTextReader(sr))
                {
                    // Default serializer settings are enough for reading; JSON property names are
                    // matched to ParameterStrage members, and members missing from the file keep
                    // the initializer values of a newly constructed ParameterStrage.
                    JsonSerializer serializer = new JsonSerializer();
                    try
                    {
                        // On success pStrage is replaced as a whole; when an exception is thrown
                        // it keeps its previous value, and a null result, as from an empty file,
                        // is replaced later by ValidateParameter.
                        pStrage = serializer.Deserialize<ParameterStrage>(reader);
                    }
                    catch (Exception ex)
                    {
                        // Read errors, such as malformed JSON, are shown and swallowed in the same
                        // way as save errors, so the program continues on the previous or default
                        // values.
                        CustomMsgBox.Show(
                            Application.Current.MainWindow,
                            $"設定ファイルの読み込みに失敗しました。\n\n{ex.Message}",
                            Setting.AppName,
                            MessageBoxButton.OK,
                            MessageBoxImage.None
                        );
                    }
                }
            }
        }

        /// <summary>
        /// Single shared settings instance; ValidateParameter must run after LoadParameter, because
        /// loading can leave it null or holding out-of-range values.
        /// </summary>
        public static ParameterStrage pStrage;

        /// <summary>
        /// 個々の保存値が無効な値でないか検証
        /// </summary>
        public static void ValidateParameter()
        {
            // Validation needs Application.Current.MainWindow to exist already, because the main
            // window rectangle is clamped against that window's MinWidth and MinHeight.
            if (pStrage == null)
            {
                // A fresh instance starts with empty strings, zero widths and zero rectangles, so
                // the checks below fill in the defaults and minimum sizes.
                pStrage = new ParameterStrage();
            }

            // ウィンドウの位置とサイズを検証
            pStrage.MainWindowRect = ValidateWindowRectangle(pStrage.MainWindowRect, new Size(Application.Current.MainWindow.MinWidth, Application.Current.MainWindow.MinHeight));

            // DataGEidの列幅を補正
            pStrage.SaveCheckedCol_Width = pStrage.SaveCheckedCol_Width <= 0 ? 30 : pStrage.SaveCheckedCol_Width;
            // Widths come back as 0 when the JSON lacks them, since these doubles have no
            // initializer; any width of 0 or less becomes the fixed default, so 0 becomes 200 here
            // while 180 is kept.
            pStrage.PlistNameCol_Width = pStrage.PlistNameCol_Width <= 0 ? 200 : pStrage.PlistNameCol_Width;
            pStrage.CreateTimeCol_Width = pStrage.CreateTimeCol_Width <= 0 ? 120 : pStrage.CreateTimeCol_Width;

            // プレイリスト保存先を検証
            pStrage.PlaylistSaveFolders = ValidatePlaylistSaveFolders(pStrage.PlaylistSaveFolders);

            // タブを検証
            if (string.IsNullOrWhiteSpace(pStrage.PlaylistSaveSelectedItem) || pStrage.PlaylistSaveSelectedItem != PlaylistSaveFolders.Item2 && !pStrage.PlaylistSaveFolders.Contains(pStrage.PlaylistSaveSelectedItem))
            {
                // Because && binds tighter than ||, the selection is reset to the desktop path
                // when it is blank, or when it is neither the desktop path nor one of the saved
                // folders; the folder list was cleaned just above, so a folder dropped there also
                // loses the selection here.
                pStrage.PlaylistSaveSelectedItem = PlaylistSaveFolders.Item2;
            }

            // ファイル書込モードを検証
            if (string.IsNullOrWhiteSpace(pStrage.FileOverWrite_SelectedItem) || !FileOverWrite.Item1.Contains(pStrage.FileOverWrite_SelectedItem))
            {
                // Any value outside the fixed choice list, including hand-edited text, falls back
                // to Item2, here "連番を付けた別名で書き込む".
                pStrage.FileOverWrite_SelectedItem = FileOverWrite.Item2;
            }

            // 拡張子を検証
            if (string.IsNullOrWhiteSpace(pStrage.Ext_SelectedItem) || !Extension.Item1.Contains(pStrage.Ext_SelectedItem))
            {
                // Each remaining choice follows the same pattern: blank or unknown values are
                // replaced by the tuple's Item2, the value the "既定値" set uses.
                pStrage.Ext_SelectedItem = Extension.Item2;
            }

            // 文字コードを検証
            if (string.IsNullOrWhiteSpace(pStrage.Code_SelectedItem) || !TextCoding.Item1.Contains(pStrage.Code_SelectedItem))
            {
                pStrage.Code_SelectedItem = TextCoding.Item2;
            }

            // 改行コードを検証
            if (string.IsNullOrWhiteSpace(pStrage.NewLine_SelectedItem) || !NewLineMark.Item1.Contains(pStrage.NewLine_SelectedItem))
            {
                pStrage.NewLine_SelectedItem = NewLineMark.Item2;
            }

            // 拡張情報(#EXTINF)を検証
            if (string.IsNullOrWhiteSpace(pStrage.EXTINF_SelectedItem) || !EXTINF.Item1.Contains(pStrage.EXTINF_SelectedItem))
            {
                pStrage.EXTINF_SelectedItem = EXTINF.Item2;
            }

            // 曲ファイルパスを検証
            if (string.IsNullOrWhiteSpace(pStrage.SongFilePathTypesSelectedItem) || !SongFilePathType.Item1.Contains(pStrage.SongFilePathTypesSelectedItem))
            {
                pStrage.SongFilePathTypesSelectedItem = SongFilePathType.Item2;
            }

            // 指定パスを検証
            if (string.IsNullOrWhiteSpace(pStrage.OriginalPath))
            {
                // Only blank text is rejected; any non-blank path is kept as written, and
                // whitespace-only text collapses to the empty string held in OriginalPath.Item1.
                pStrage.OriginalPath = OriginalPath.Item1;
            }

            // フォルダー区切り文字を検証
            if (string.IsNullOrWhiteSpace(pStrage.FolderSeparatorSelectedItem) || !FolderSeparator.Item1.Contains(pStrage.FolderSeparatorSelectedItem))
            {
                pStrage.FolderSeparatorSelectedItem = FolderSeparator.Item2;
            }

            // WindowのRectを検証
            pStrage.SongListWindowRect = ValidateWindowRectangle(pStrage.SongListWindowRect, windowMinimum);

            // DataGEidの列幅を補正
            pStrage.IsManagedPathCol_Width = pStrage.IsManagedPathCol_Width <= 0 ? 30 : pStrage.IsManagedPathCol_Width;
            // Song list columns follow the same rule as the playlist columns above: values of 0 or
            // less take the fixed defaults.
            pStrage.IndexCol_Width = pStrage.IndexCol_Width <= 0 ? 30 : pStrage.IndexCol_Width;
            pStrage.SongNameCol_Width = pStrage.SongNameCol_Width <= 0 ? 150 : pStrage.SongNameCol_Width;
            pStrage.AlbumNameCol_Width = pStrage.AlbumNameCol_Width <= 0 ? 50 : pStrage.AlbumNameCol_Width;
            pStrage.ArtistNameAllCol_Width = pStrage.ArtistNameAllCol_Width <= 0 ? 50 : pStrage.ArtistNameAllCol_Width;
            pStrage.SongPathCol_Width = pStrage.SongPathCol_Width <= 0 ? 100 : pStrage.SongPathCol_Width;

            // WindowのRectを検証
            pStrage.UsageWindowRect = ValidateWindowRectangle(pStrage.UsageWindowRect, windowMinimum);

            // WindowのRectを検証
            pStrage.LogWindowRect = ValidateWindowRectangle(pStrage.LogWindowRect, windowMinimum);

            // ValueSetsを検証
            if (pStrage.ValueSets == null)
            {
                // After validation the list is never null.
                pStrage.ValueSets = new List<ValueSet>();
            }
            else
            {
                if (pStrage.ValueSets.Count > 0)
                {
                    // Survivors are gathered in a separate list because changing pStrage.ValueSets
                    // while the foreach enumerates it would throw.
                    List<ValueSet> tmpValueSets = new List<ValueSet>();
                    // Names already kept, so only the first set with a given name survives.
                    HashSet<string> addedSetNameList = new HashSet<string>();
                    foreach (ValueSet set in pStrage.ValueSets)
                    {
                        // A set is dropped when it is null, has a blank name, reuses the name of a
                        // built-in set in DefaultValueSets, or repeats a kept name; for example
                        // [A, 既定値, A, null] leaves only the first A.
                        if (set != null && !string.IsNullOrWhiteSpace(set.SetName) && !DefaultValueSets.Any(v => v.SetName == set.SetName) && !addedSetNameList.Contains(set.SetName))
                        {
                            // 拡張子を検証
                            if (string.IsNullOrWhiteSpace(set.Extension) || !Extension.Item1.Contains(set.Extension))
                            {
                                // Within a kept set each string field is repaired in place with
                                // the same Item2 fallbacks as the top-level selections; the two
                                // bool fields need no check.
                                set.Extension = Extension.Item2;
                            }

                            // 文字コードを検証
                            if (string.IsNullOrWhiteSpace(set.TextCoding) || !TextCoding.Item1.Contains(set.TextCoding))
                            {
                                set.TextCoding = TextCoding.Item2;
                            }

                            // 改行コードを検証
                            if (string.IsNullOrWhiteSpace(set.NewLineMark) || !NewLineMark.Item1.Contains(set.NewLineMark))
                            {
                                set.NewLineMark = NewLineMark.Item2;
                            }

                            // 拡張情報(#EXTINF)を検証
                            if (string.IsNullOrWhiteSpace(set.EXTINF) || !EXTINF.Item1.Contains(set.EXTINF))
                            {
                                set.EXTINF = EXTINF.Item2;
                            }

                            // 曲ファイルパスを検証
                            if (string.IsNullOrWhiteSpace(set.SongFilePathType) || !SongFilePathType.Item1.Contains(set.SongFilePathType))
                            {
                                set.SongFilePathType = SongFilePathType.Item2;
                            }

                            // 指定パスを検証
                            if (string.IsNullOrWhiteSpace(set.OriginalPath))
                            {
                                // Whitespace-only paths become empty, which ValueSetToString shows
                                // as なし and which keeps null away from ValueSetCopy.
                                set.OriginalPath = "";
                            }

                            // フォルダー区切り文字を検証
                            if (string.IsNullOrWhiteSpace(set.FolderSeparator) || !FolderSeparator.Item1.Contains(set.FolderSeparator))
                            {
                                set.FolderSeparator = FolderSeparator.Item2;
                            }

                            tmpValueSets.Add(set);
                            addedSetNameList.Add(set.SetName);
                        }
                    }
                    // Clearing and refilling keeps the same list instance instead of assigning a
                    // new one, so any holder of the existing reference sees the filtered sets.
                    pStrage.ValueSets.Clear();
                    pStrage.ValueSets.AddRange(tmpValueSets);
                }
            }
        }

        /// <summary>
        /// ウィンドウの位置とサイズを確認し、整える
        /// </summary>
        /// <param name="windowRect">ウィンドウの位置</param>
        /// <param name="minimum"></param>
        /// <returns></returns>
        public static (double, double, double, double) ValidateWindowRectangle((double, double, double, double) windowRect, Size minimum)
        {
            // Left must lie between 0 and the primary display's work area width; for example -50,
            // or 5000 on a 1920-wide work area, becomes 2.
            if (windowRect.Item1 < 0 || windowRect.Item1 > SystemParameters.WorkArea.Width)
            {
                windowRect.Item1 = 2;
            }
            // Top gets the same treatment against the work area height.
            if (windowRect.Item2 < 0 || windowRect.Item2 > SystemParameters.WorkArea.Height)
            {
                windowRect.Item2 = 2;
            }
            // Width and height are only raised, never lowered: with a minimum of 400 by 300, a
            // stored 100 by 800 becomes 400 by 800.
            if (windowRect.Item3 < minimum.Width)
            {
                windowRect.Item3 = minimum.Width;
            }
            if (windowRect.Item4 < minimum.Height)
            {
                windowRect.Item4 = minimum.Height;
            }
            // The tuple is a value type, so the parameter is a copy; callers must assign the
            // returned value for the corrections to take effect.
            return windowRect;
        }

        /// <summary>
        /// プレイリスト保存先を検証
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public static List<string> ValidatePlaylistSaveFolders(List<string> list)
        {
            if (list == null)
            {
                return new List<string>();
            }

            // One null or empty entry discards the whole list, not just that entry, and the caller
            // receives a new empty list.
            if (list.Any(text => string.IsNullOrEmpty(text)))
            {
                return new List<string>();
            }

            if (list.Count == 0)
            {
                return list;
            }

            // Duplicates are removed with the default ordinal, case-sensitive string comparison,
            // so paths that differ only in letter case both remain.
            list = list.Distinct().ToList();

            // Desktop のパスを除外
            for (int i = list.Count - 1; i >= 0; i--)
            {
                // The desktop path is excluded because the static PlaylistSaveFolders always
                // offers it; walking backwards keeps RemoveAt from shifting indices not yet
                // visited, so [D:\a, desktop, D:\a] becomes [D:\a].
                if (list[i] == Setting.DesktopPlaylistPath)
                {
                    list.RemoveAt(i);
                }
            }

            return list;
        }

        /// <summary>
        /// 設定セットのディープコピー
        /// </summary>
        /// <param name="valueSets"></param>
        /// <returns></returns>
        public static List<ValueSet> ValueSetsCopy(List<ValueSet> valueSets)
        {
            List<ValueSet> retValueSets = new List<ValueSet>();
            foreach (ValueSet set in valueSets)
            {
                // Each set is copied through ValueSetCopy, so edits to the returned sets leave the
                // originals untouched; a null list or a null entry makes this throw.
                retValueSets.Add(ValueSetCopy(set));
            }
            return retValueSets;
        }

        /// <summary>
        /// 個々の設定セットのディープコピー
        /// </summary>
        /// <param name="set"></param>
        /// <returns></returns>
        public static ValueSet ValueSetCopy(ValueSet set)
        {
            // string.Copy throws on null, so every string field of the set must be non-null;
            // ValidateParameter ensures this for the sets it keeps, and DefaultValueSets are built
            // from non-null tuple values.
            return new ValueSet(
                string.Copy(set.SetName),
                string.Copy(set.Extension),
                string.Copy(set.TextCoding),
                string.Copy(set.NewLineMark),
                string.Copy(set.EXTINF),
                set.WriteComment,       // bool は参照先無
                string.Copy(set.SongFilePathType),
                string.Copy(set.OriginalPath),
                string.Copy(set.FolderSeparator),
                set.CappedSeparator     // bool は参照先無
            );
        }

        /// <summary>
        /// 設定セットを文字列化
        /// </summary>
        /// <param name="set"></param>
        /// <returns></returns>
        public static string ValueSetToString(ValueSet set)
        {
            // Builds a ten-line readable summary, each line a label, a full-width space and the
            // value, separated by \n with no newline after the last line.
            StringBuilder sb = new StringBuilder();
            sb.Append("設定セット名:　" + set.SetName + "\n");
            sb.Append("拡張子:　" + set.Extension + "\n");
            sb.Append("文字コード:　" + set.TextCoding + "\n");
            sb.Append("改行コード:　" + set.NewLineMark + "\n");
            sb.Append("拡張情報(#EXTINF):　" + set.EXTINF + "\n");
            // Bools are shown as する/しない here and as あり/なし for the leading separator.
            sb.Append("コメント行を出力:　" + (set.WriteComment ? "する" : "しない") + "\n");
            sb.Append("曲ファイルパス:　" + set.SongFilePathType + "\n");
            // An empty OriginalPath is shown as なし instead of a blank value.
            sb.Append("指定パス:　" + (set.OriginalPath == "" ? "なし" : set.OriginalPath) + "\n");
            sb.Append("フォルダー区切り文字:　" + set.FolderSeparator + "\n");
            sb.Append("先頭に区切り文字:　" + (set.CappedSeparator ? "あり" : "なし"));
            return sb.ToString();
        }
    }

    /// <summary>
    /// パラメータの格納先クラス
    /// </summary>
    public class ParameterStrage
    {

        /// <summary>
        /// メインウィンドウの位置・サイズ
        /// </summary>
        public (double left, double top, double width, double height) MainWindowRect { get; set; } = (0, 0, 0, 0);

        /// <summary>
        /// タブの内容
        /// </summary>
        public List<string> PlaylistSaveFolders { get; set; } = new List<string>();

        /// <summary>
        /// 選択中タブ
        /// </summary>
        public string PlaylistSaveSelectedItem { get; set; } = "";

        /// <summary>
        /// ファイル書込モードの選択肢
        /// </summary>
        public string FileOverWrite_SelectedItem { get; set; } = "";

        /// <summary>
        /// 拡張子の選択肢
        /// </summary>
        public string Ext_SelectedItem { get; set; } = "";

        /// <summary>
        /// 文字コードの選択肢
        /// </summary>
        public string Code_SelectedItem { get; set; } = "";

        /// <summary>
        /// 改行コードの選択肢
        /// </summary>
        public string NewLine_SelectedItem { get; set; } = "";

        /// <summary>
        /// 拡張情報(#EXTINF)の選択肢
        /// </summary>
        public string EXTINF_SelectedItem { get; set; } = "";

        /// <summary>
        /// コメント行を出力
        /// </summary>
        public bool WriteComment { get; set; } = true;

        /// <summary>
        /// 曲ファイルパスのの選択肢
        /// </summary>
        public string SongFilePathTypesSelectedItem { get; set; } = "";

        /// <summary>
        /// 指定パス
        /// </summary>
        public string OriginalPath { get; set; } = "";

        /// <summary>
        /// フォルダー区切り文字の選択肢
        /// </summary>
        public string FolderSeparatorSelectedItem { get; set; } = "";

        /// <summary>
        /// 先頭に区切り文字
        /// </summary>
        public bool CappedSeparator { get; set; }

        /// <summary>
        /// 曲リスト画面の位置・サイズ
        /// </summary>
        public (double left, double top, double width, double height) SongListWindowRect { get; set; } = (0, 0, 0, 0);

        /// <summary>
        /// 曲リストの「保存」チェック列の幅
        /// </summary>
        public double SaveCheckedCol_Width { get; set; }

        /// <summary>
        /// 曲リストの「プレイリスト名」列の幅
        /// </summary>
        public double PlistNameCol_Width { get; set; }

        /// <summary>
        /// 曲リストの「作成日時」列の幅
        /// </summary>
        public double CreateTimeCol_Width { get; set; }

        /// <summary>
        /// 曲リストの「管理下」列の幅
        /// </summary>
        public double IsManagedPathCol_Width { get; set; }

        /// <summary>
        /// 曲リストの「No.」列の幅
        /// </summary>
        public double IndexCol_Width { get; set; }

        /// <summary>
        /// 曲リストの「曲名」列の幅
        /// </summary>
        public double SongNameCol_Width { get; set; }

        /// <summary>
        /// 曲リストの「アルバム名」列の幅
        /// </summary>
        public double AlbumNameCol_Width { get; set; }

        /// <summary>
        /// 曲リストの「アーティスト名（全件）」列の幅
        /// </summary>
        public double ArtistNameAllCol_Width { get; set; }

        /// <summary>
        /// 曲リストの「曲パス」列の幅
        /// </summary>
        public double SongPathCol_Width { get; set; }

        /// <summary>
        /// 操作説明画面の位置・サイズ
        /// </summary>
        public (double left, double top, double width, double height) UsageWindowRect { get; set; } = (0, 0, 0, 0);

        /// <summary>
        /// ログ画面の位置・サイズ
        /// </summary>
        public (double left, double top, double width, double height) LogWindowRect { get; set; } = (0, 0, 0, 0);

        /// <summary>
        /// 設定セット（一覧)
        /// </summary>
        public List<ValueSet> ValueSets { get; set; } = new List<ValueSet>();
    }

    /// <summary>
    /// 曲情報
    /// </summary>
    public class SongInfo
    {
        /// <summary>
        /// 管理下
        /// </summary>
        public string IsManagedPathStr { get; set; }

        /// <summary>
        /// No.
        /// </summary>
        public string Index { get; set; }

        /// <summary>
        /// 曲名
        /// </summary>
        public string SongName { get; set; }

        /// <summary>
        /// アルバム名
        /// </summary>
        public string AlbumName { get; set; }

        /// <summary>
        /// アーティスト名（全件）
        /// </summary>
        public string ArtistNamesAll { get; set; }

        /// <summary>
        /// 時間
        /// </summary>
        public string Minutes { get; set; }

        /// <summary>
        /// 曲パス
        /// </summary>
        public string SongPath { get; set; }

        /// <summary>
        /// Stores the seven values exactly as given, without checks.
        /// </summary>
        public SongInfo(string isManagedPathStr, string index, string songName, string albumName, string artistNamesAll, string minutes, string songPath)
        {
            IsManagedPathStr = isManagedPathStr;
            Index = index;
            SongName = songName;
            AlbumName = albumName;
            ArtistNamesAll = artistNamesAll;
            Minutes = minutes;
            SongPath = songPath;
        }
    }

    /// <summary>
    /// プレイリスト情報
    /// </summary>
    public class PlaylistUnit : Prism.Mvvm.BindableBase
    {
        /// <summary>
        /// Backing field for SaveChecked; it has no initializer, and the constructor sets it
        /// explicitly through the property.
        /// </summary>
        private bool _saveChecked;

        /// <summary>
        /// プレイリスト名
        /// </summary>
        private string _plistName = "";

        /// <summary>
        /// 作成日時
        /// </summary>
        private string _createTime = "";
        /// <summary>
        /// New units start unchecked; assigning through the properties goes through SetProperty,
        /// which raises PropertyChanged only when the value actually differs.
        /// </summary>
        public PlaylistUnit(string plistName, string createTime)
        {
            SaveChecked = false;
            PlistName = plistName;
            CreateTime = createTime;
        }

        /// <summary>
        /// 保存チェック
        /// </summary>
        public bool SaveChecked
        {
            get { return _saveChecked; }
            // SetProperty stores the value and notifies bound views, so a view bound to this
            // property and the unit stay in step.
            set { SetProperty(ref _saveChecked, value); }
        }

        /// <summary>
        /// プレイリスト名
        /// </summary>
        public string PlistName
        {
            get { return _plistName; }
            set { SetProperty(ref _plistName, value); }
        }

        /// <summary>
        /// 作成日時
        /// </summary>
        public string CreateTime
        {
            get { return _createTime; }
            set { SetProperty(ref _createTime, value); }
        }
    }

    /// <summary>
    /// 曲リストの取得対象
    /// </summary>
    public class TrackInfo
    {
        /// <summary>
        /// アーティストIDs
        /// </summary>
        public string[] ArtistIDs;

        /// <summary>
        /// 時間
        /// </summary>
        public string Minutes;

        /// <summary>
        /// 曲名
        /// </summary>
        public string SongName;

        /// <summary>
        /// 曲パス
        /// </summary>
        public string SongPath;

        /// <summary>
        /// The array reference is stored as given, not copied, so later changes to the caller's
        /// array show through ArtistIDs.
        /// </summary>
        public TrackInfo(string[] artistIDs, string minutes, string songName, string songPath)
        {
            ArtistIDs = artistIDs;
            Minutes = minutes;
            SongName = songName;
            SongPath = songPath;
        }
    }
}
