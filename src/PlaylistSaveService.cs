/*
 * Turns each playlist's song list into M3U text, writes one file per playlist, and returns a
 * multi-line report of the run. SavePlaylistAsync maps the ValueSet display strings to enums, then
 * builds an optional #EXTINF line and a path for each song. The path is either the stored absolute
 * path or a path under Setting.MCenterSongStrageFolder made by GetRelativePath, and
 * ChangeYenToSlash then sets its separator. WritePlaylist picks the file name from the OverWrite
 * mode and AltFilenameDic. Folders used by written relative paths are gathered across playlists
 * and listed above the per-playlist results, under a totals header inserted last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using System.Windows;

namespace MCenterPListSave {
    public class PlaylistSaveService {
        /// <summary>
        /// プレイリスト保存。保存結果の情報テキストを返す。
        /// 連番付きファイル名で書き込んだ場合のファイル名は、AltFilenameDic[プレイリスト名]で確認する。
        /// </summary>
        /// <param name="saveFolder"></param>
        /// <param name="overWrite"></param>
        /// <param name="current"></param>
        /// <param name="playlistInfos"></param>
        /// <param name="AltFilenameDic"></param>
        /// <param name="progress"></param>
        /// <returns></returns>
        public string SavePlaylistAsync(string saveFolder, OverWrite overWrite, ValueSet current, List<(string playlistName, string createTime, List<SongInfo> songInfosPerPlaylist)> playlistInfos, Dictionary<string, string> AltFilenameDic, IProgress<string> progress) {
            // Per-playlist report lines accumulate here across the whole loop. The folder list and
            // the summary header are inserted at index 0 afterwards.
            var eachWriteResult = new StringBuilder();
            // Reused buffer for one playlist's file text. It is cleared and restarted with #EXTM3U
            // at the top of each iteration.
            var playlistAllText = new StringBuilder();
            // Only the exact value "LF" selects "\n"; any other value, including null, gives CRLF.
            string newLine = current.NewLineMark == "LF" ? "\n" : "\r\n";
            // 選択されたValueをEnumに置き換える
            ExtInf extinfCode;
            SongPathType songPathCode;

            // Settings are compared against exact display strings. An unrecognised EXTINF just
            // means no #EXTINF lines, while an unrecognised path type stops before any file is
            // written.
            if (current.EXTINF == "秒数,アーティスト - タイトル") {
                extinfCode = ExtInf.Long;
            }
            else if (current.EXTINF == "秒数,タイトル") {
                extinfCode = ExtInf.Short;
            }
            else {
                extinfCode = ExtInf.None;
            }

            if (current.SongFilePathType == "現在のパス") {
                songPathCode = SongPathType.Raw;
            }
            else if (current.SongFilePathType == @"相対パス 'Music\[アーティスト]\[アルバム]\[曲]'") {
                songPathCode = SongPathType.RelativeWithMusic;
            }
            else if (current.SongFilePathType == @"相対パス '[アーティスト]\[アルバム]\[曲]'") {
                songPathCode = SongPathType.RelativeWithoutMusic;
            }
            else if (current.SongFilePathType == @"指定パス（[アーティスト]より上層のパスを指定）") {
                songPathCode = SongPathType.Original;
            }
            else {
                // Returning "" here produces no report and no progress message, and no playlist
                // has been written yet.
                MessageBox.Show("Error: 曲ファイルパスのタイプに存在しない文字列");
                return "";
            }
            // Computed once because OriginalPath and CappedSeparator do not change per song. Only
            // SongPathType.Original uses the result.
            var adjustedOriginalPath = AdjustOriginalPath(current.OriginalPath, current.CappedSeparator);

            // The header uses writeCount and skipCount, and failures are the remainder. So an
            // Error result adds to neither counter.
            var writeCount = 0;
            var skipCount = 0;
            StringBuilder songWriteResult = new StringBuilder();
            // totalReferredFolders collects folders only from playlists that were actually
            // written. referredFolders is the per-playlist set merged into it on success.
            HashSet<string> totalReferredFolders = new HashSet<string>();
            HashSet<string> referredFolders = new HashSet<string>();
            int processCount = 0;
            foreach (var playlistInfo in playlistInfos) {
                // イテレータ変数(プレイリスト毎ループ用)
                List<SongInfo> songInfosPerPlaylist;
                string playlistName;

                // setup foreach内ループ
                processCount++;
                // Example: with 3 playlists the second iteration reports "2/3".
                progress.Report($"プレイリスト保存中... {processCount}/{playlistInfos.Count}");
                songWriteResult.Clear();
                referredFolders.Clear();
                playlistName = playlistInfo.playlistName;
                songInfosPerPlaylist = playlistInfo.songInfosPerPlaylist;
                playlistAllText.Clear();
                playlistAllText.Append("#EXTM3U" + newLine);
                int validSongCount = 0;
                // Songs whose IsManagedPathStr is "？" are dropped entirely: no entry and no
                // comment line. The report also subtracts them from the song total.
                int songFilePathInvalid = 0;

                foreach (SongInfo eachSong in songInfosPerPlaylist) {
                    // 曲ファイルの存在確認
                    if (eachSong.IsManagedPathStr == "？") {
                        songFilePathInvalid += 1;
                        continue;//========
                    }

                    // 空文字ならコメント書き込みスキップ。
                    string extinfStr;

                    if (extinfCode == ExtInf.Long) {
                        // Example: Minutes 245, ArtistNamesAll "A" and SongName "B" give
                        // "#EXTINF:245,A - B". Minutes is concatenated exactly as stored.
                        extinfStr = "#EXTINF:" + eachSong.Minutes + "," + eachSong.ArtistNamesAll + " - " + eachSong.SongName;
                    }
                    else if (extinfCode == ExtInf.Short) {
                        extinfStr = "#EXTINF:" + eachSong.Minutes + "," + eachSong.SongName;
                    }
                    else {
                        extinfStr = "";
                    }

                    if (songPathCode == SongPathType.Raw) {
                        // 曲ファイルパスの区切り文字を設定に合わせて切り替え
                        (string replaced, string slashedFolderPath, string error) converted = ChangeYenToSlash(eachSong.SongPath, current.FolderSeparator, true);

                        // A non-empty error marks a path that failed conversion. With WriteComment
                        // on, it is emitted only as '#' comment lines, so players ignore it.
                        if (converted.error != "") {
                            songWriteResult.Append($"  {converted.error}: {eachSong.SongPath}\n");
                            if (current.WriteComment && extinfStr != "") {
                                playlistAllText.Append("#" + converted.error + " " + extinfStr + newLine);
                            }
                            if (current.WriteComment) {
                                playlistAllText.Append("#" + converted.error + " " + eachSong.SongPath + newLine);
                            }
                        }
                        else {
                            // The #EXTINF line, when present, is written directly before its path
                            // line, which is how M3U pairs the two.
                            if (extinfStr != "") { playlistAllText.Append(extinfStr + newLine); }
                            playlistAllText.Append(converted.replaced + newLine);
                            validSongCount++;
                        }
                    }
                    else if (songPathCode == SongPathType.RelativeWithMusic 
                        || songPathCode == SongPathType.RelativeWithoutMusic
                        || songPathCode == SongPathType.Original) {

                        // Relative paths need the song to sit under the storage folder, so the
                        // prefix test includes the '\' after the folder name.
                        if (eachSong.SongPath.IndexOf(Setting.MCenterSongStrageFolder.TrimEnd('\\') + "\\") != 0) {
                            songWriteResult.Append($"  相対パスに変換不能: {eachSong.SongPath}\n");
                            if (current.WriteComment && extinfStr != "") {
                                playlistAllText.Append("#相対パスに変換不能 " + extinfStr + newLine);
                            }
                            if (current.WriteComment) {
                                playlistAllText.Append("#相対パスに変換不能 " + eachSong.SongPath + newLine);
                            }
                        }
                        else {
                            // GetRelativePath cuts the storage folder prefix by length, so it
                            // relies on the prefix test just above.
                            string relativePath = GetRelativePath(eachSong.SongPath, songPathCode, adjustedOriginalPath, current.CappedSeparator);
                            (string replaced, string slashedFolderPath, string error) converted = ChangeYenToSlash(relativePath, current.FolderSeparator, false);
                            // An error here means the relative path contained no '\'. Example:
                            // with RelativeWithoutMusic and CappedSeparator off, a song directly
                            // inside the storage folder becomes "s.mp3" and lands here.
                            if (converted.error != "") {
                                songWriteResult.Append($"  {converted.error}: {relativePath}\n");
                                if (current.WriteComment && extinfStr != "") {
                                    playlistAllText.Append("#" + converted.error + " " + extinfStr + newLine);
                                }
                                if (current.WriteComment) {
                                    playlistAllText.Append("#" + converted.error + " " + relativePath + newLine);
                                }
                            }
                            else {
                                if (extinfStr != "") { playlistAllText.Append(extinfStr + newLine); }
                                playlistAllText.Append(converted.replaced + newLine);
                                validSongCount++;
                                // Example: "Music\A\B\s.mp3" with a '/' separator records
                                // "Music/A/B". The set drops duplicates when several songs share a
                                // folder.
                                referredFolders.Add(converted.slashedFolderPath ?? "");
                            }
                        }
                    }
                }
                // setup end.

                string textToAdd;
                // A playlist with no playable entry is not written at all, even if comment lines
                // were built for it. It is reported as NoContents.
                WriteResult result;
                // 有効な曲ファイルパスが0だったらスキップ
                if (validSongCount == 0) {
                    (textToAdd, result) = ("有効な曲ファイルパス無し", WriteResult.NoContents);
                }
                else {
                    // プレイリスト書き込み
                    (textToAdd, result) = WritePlaylist(saveFolder, overWrite, playlistName, AltFilenameDic, current.Extension, playlistAllText.ToString(), current.TextCoding);
                }
                // Only written playlists add their folders and raise writeCount. SkipOverwrite and
                // NoContents count as skips, and Error counts only through the failure remainder.
                switch (result) {
                    // 正常に書き込み完了した場合
                    case WriteResult.WriteNew:
                    case WriteResult.OverwriteSameName:
                        eachWriteResult.Append($"[{playlistName}.{current.Extension}] 書き込み成功●   {textToAdd}\n");
                        // Example: 10 songs, 2 of them "？", and 6 valid give "曲パスの数:8 (有効:6,
                        // 無効:2)".
                        eachWriteResult.Append($"曲パスの数:{songInfosPerPlaylist.Count - songFilePathInvalid} (有効:{validSongCount}, 無効:{songInfosPerPlaylist.Count - songFilePathInvalid - validSongCount})\n");
                        eachWriteResult.Append(songWriteResult.ToString()).Append("\n");
                        totalReferredFolders.UnionWith(referredFolders);
                        writeCount++;
                        break;
                    case WriteResult.WriteAlternativeName:

                        // Shows the numbered name from AltFilenameDic, because that is the file
                        // name WritePlaylist actually wrote.
                        eachWriteResult.Append($"[{AltFilenameDic[playlistName]}.{current.Extension}] 書き込み成功●   {textToAdd}\n");
                        eachWriteResult.Append($"曲パスの数:{songInfosPerPlaylist.Count - songFilePathInvalid} (有効:{validSongCount}, 無効:{songInfosPerPlaylist.Count - songFilePathInvalid - validSongCount})\n");
                        eachWriteResult.Append(songWriteResult.ToString()).Append("\n");
                        totalReferredFolders.UnionWith(referredFolders);
                        writeCount++;
                        break;
                    // 書き込みスキップの場合
                    case WriteResult.SkipOverwrite:
                        eachWriteResult.Append($"[{playlistName}.{current.Extension}] 書き込みスキップ   {textToAdd}\n\n");
                        skipCount++;
                        break;
                    case WriteResult.NoContents:
                        eachWriteResult.Append($"[{playlistName}.{current.Extension}] 書き込みスキップ   {textToAdd}\n");
                        eachWriteResult.Append($"曲パスの数:{songInfosPerPlaylist.Count - songFilePathInvalid} (有効:{validSongCount}, 無効:{songInfosPerPlaylist.Count - songFilePathInvalid - validSongCount})\n");
                        eachWriteResult.Append("\n");
                        skipCount++;
                        break;
                    case WriteResult.Error:
                        eachWriteResult.Append($"[{playlistName}.{current.Extension}] 書き込み失敗×   {textToAdd}\n\n");
                        break;
                }
                //================
            }

            // 参考フォルダ一覧を生成(先頭に挿入するため最初に実行)
            if (totalReferredFolders.Count > 0) {
                // Inserted first so that the header, inserted next at the same index 0, ends up
                // above it.
                eachWriteResult.Insert(0, MakeTotalReferredFoldersText(totalReferredFolders));
            }
            // 保存結果情報ヘッダを先頭に挿入
            eachWriteResult.Insert(0, $"対象プレイリスト数:{playlistInfos.Count}   [書き込み]成功:{writeCount}, スキップ:{skipCount} 失敗:{playlistInfos.Count - writeCount - skipCount}\n\n");
            eachWriteResult.Insert(0, "\n");
            progress.Report($"'プレイリスト保存情報'ウインドウに結果表示");
            return eachWriteResult.ToString();
        }

        /// <summary>
        /// 参考フォルダ一覧を生成する
        /// </summary>
        /// <param name="totalReferredFolders"></param>
        /// <returns></returns>
        private string MakeTotalReferredFoldersText(HashSet<string> totalReferredFolders) {
            var text = new StringBuilder();

            // ヘッダ
            text.Append("（参考）プレイリストの曲ファイルが参照するフォルダ一覧\n");

            // 全フォルダパス。ソート後
            foreach (var f in totalReferredFolders.OrderBy(f => f)) {
                text.Append($"{f}\n");
            }

            text.Append("\n");
            return text.ToString();
        }

        /// <summary>
        /// プレイリストに書き込む曲ファイルパスを相対パスにして返す
        /// 設定に応じて'\'を付ける
        /// </summary>
        /// <param name="source"></param>
        /// <param name="songPathType"></param>
        /// <param name="originalPathAdj"></param>
        /// <param name="cappedSeparator"></param>
        /// <returns></returns>
        private string GetRelativePath(string source, SongPathType songPathType, string originalPathAdj, bool cappedSeparator) {
            // Cuts by the full length of Setting.MCenterSongStrageFolder, so the caller must
            // already have checked the prefix. TrimStart then removes the '\' left when the
            // setting has no trailing one. Example: "D:\Lib" and "D:\Lib\A\B\s.mp3" give
            // "A\B\s.mp3".
            string songPath = source.Substring(Setting.MCenterSongStrageFolder.Length);
            songPath = songPath.TrimStart('\\'); //先頭の'\'を取り除く
            if (songPathType == SongPathType.RelativeWithoutMusic) {//[アーティスト]始まりのファイルパスにする
                if (cappedSeparator == false) {
                    return songPath;
                }
                else {
                    // Example: "A\B\s.mp3" becomes "\A\B\s.mp3".
                    return "\\" + songPath;
                }
            }
            else if (songPathType == SongPathType.RelativeWithMusic) {//Music始まりのファイルパスにする
                if (cappedSeparator == false) {
                    return @"Music\" + songPath;
                }
                else {
                    // Example: "A\B\s.mp3" becomes "Music\A\B\s.mp3", or "\Music\A\B\s.mp3" when
                    // cappedSeparator is on.
                    return @"\Music\" + songPath;
                }
            }
            else {//指定ファイルパスにする
                // cappedSeparator is not checked here, because AdjustOriginalPath already applied
                // it to the prefix. Example: prefix "\Share" gives "\Share\A\B\s.mp3".
                return originalPathAdj + "\\" + songPath;
            }
        }

        /// <summary>
        /// 指定パスの先頭の'\'を、パス区切り文字を先頭に付けるか否かの設定に合わせて調整する
        /// </summary>
        /// <param name="originalPath"></param>
        /// <param name="cappedSeparator"></param>
        /// <returns></returns>
        private string AdjustOriginalPath(string originalPath, bool cappedSeparator) {
            // With the leading separator off, exactly one leading character is removed, and only
            // when Setting.regexLikeRelativePath matches. Otherwise the path is returned
            // unchanged.
            if (cappedSeparator == false) {
                if (Setting.regexLikeRelativePath.IsMatch(originalPath))
                    return originalPath.Remove(0, 1);
                else
                    return originalPath;
            }
            else {//Separatorがｵﾝ
                // With the leading separator on, a path already starting with '\' or matching
                // Setting.regexDriveLetter is kept. Anything else gets '\' prepended, e.g. "Share"
                // becomes "\Share".
                if (originalPath.StartsWith(@"\"))
                    return originalPath;
                else if (Setting.regexDriveLetter.IsMatch(originalPath))//ドライブレター始まりだったらスルー
                    return originalPath;
                else//先頭に'\'を付けてreturn
                    return @"\" + originalPath;
            }
        }

        /// <summary>
        /// 曲ファイルパスの'\'を'/'に置き換えます。
        /// </summary>
        /// <param name="sourcePath"></param>
        /// <param name="separator"></param>
        /// <param name="isAbsolutePath"></param>
        /// <returns>(置換後のファイルパス, 参照フォルダ, 失敗のときはエラー概要)</returns>
        private (string replaced, string slashedFolderPath, string error) ChangeYenToSlash(string sourcePath, string separator, bool isAbsolutePath) {
            // The absolute branch always returns an empty folder and an empty error; only the
            // separator may change.
            if (isAbsolutePath) {//絶対パス
                if (separator == @"\") {
                    return (sourcePath, "", "");
                }
                else {
                    return (sourcePath.Replace('\\', '/'), "", "");
                }
            }
            else {//相対パス
                // The folder is everything before the last '\'. Example: "Music\A\B\s.mp3" gives
                // folder "Music\A\B", and "\s.mp3" gives an empty folder. A path with no '\'
                // returns empty texts plus the error "パスが不整".
                int lastSlashIndex = sourcePath.LastIndexOf('\\');
                if (lastSlashIndex == -1) {
                    return ("", "", "パスが不整");
                }
                else if (separator == @"\") {//'\'区切りで行けるなら
                    return (sourcePath, sourcePath.Substring(0, lastSlashIndex), "");
                }
                else {
                    return (sourcePath.Replace('\\', '/'), sourcePath.Substring(0, lastSlashIndex).Replace('\\', '/'), "");
                }
            }
        }

        /// <summary>
        /// プレイリストファイルを書き込む。
        /// </summary>
        /// <param name="saveFolder"></param>
        /// <param name="overWrite">重複ファイル名で上書きしない？ or する？ or 連番付き？</param>
        /// <param name="playlistFilename"></param>
        /// <param name="altFilenameDic"></param>
        /// <param name="extension"></param>
        /// <param name="playlistContents"></param>
        /// <param name="textCoding"></param>
        /// <returns>(結果の補足テキスト, 書き込み結果のステータス)</returns>
        private (string textToAdd, WriteResult result) WritePlaylist(string saveFolder, OverWrite overWrite, string playlistFilename, Dictionary<string, string> altFilenameDic, string extension, string playlistContents, string textCoding) {
            // 保存ファイル名(重複必要ならAltFilenameに切り替える)
            string saveFilepath = System.IO.Path.Combine(saveFolder, playlistFilename + "." + extension);
            WriteResult writeResult;
            string textToAdd;
            // Serial mode needs playlistFilename as a key in altFilenameDic, otherwise the indexer
            // throws. An empty value is an error, a different value is written as the alternative
            // name, and an equal value is written under the plain name.
            if (overWrite == OverWrite.Serial) {
                if (altFilenameDic[playlistFilename] == "") {//連番付きファイル名を作成できない
                    return ("連番付きファイル作成不可", WriteResult.Error);
                }
                else if (altFilenameDic[playlistFilename] != playlistFilename) {
                    saveFilepath = System.IO.Path.Combine(saveFolder, altFilenameDic[playlistFilename] + "." + extension);
                    writeResult = WriteResult.WriteAlternativeName;
                    textToAdd = "連番付きファイル書き込み";
                }
                else {
                    saveFilepath = System.IO.Path.Combine(saveFolder, playlistFilename + "." + extension);
                    writeResult = WriteResult.WriteNew;
                    textToAdd = "";
                }
            }
            else if (overWrite == OverWrite.No) {
                // No-overwrite mode returns SkipOverwrite without touching an existing file of the
                // same name.
                if (File.Exists(saveFilepath)) {
                    return ("上書きしない", WriteResult.SkipOverwrite);
                }
                else {
                    saveFilepath = System.IO.Path.Combine(saveFolder, playlistFilename + "." + extension);
                    writeResult = WriteResult.WriteNew;
                    textToAdd = "";
                }
            }
            else {
                // Overwrite mode always writes the plain name. The existence check only decides
                // whether the result is OverwriteSameName or WriteNew.
                if (File.Exists(saveFilepath)) {
                    saveFilepath = System.IO.Path.Combine(saveFolder, playlistFilename + "." + extension);
                    writeResult = WriteResult.OverwriteSameName;
                    textToAdd = "上書き実行";
                }
                else {
                    saveFilepath = System.IO.Path.Combine(saveFolder, playlistFilename + "." + extension);
                    writeResult = WriteResult.WriteNew;
                    textToAdd = "";
                }
            }

            try {
                // Only the exact setting "UTF-8（BOM無し）" uses the overload without an encoding,
                // which writes UTF-8 without a byte order mark. Every other value passes
                // Encoding.UTF8, which writes one.
                if (textCoding == "UTF-8（BOM無し）") {
                    File.WriteAllText(saveFilepath, playlistContents);
                }
                else {
                    File.WriteAllText(saveFilepath, playlistContents, System.Text.Encoding.UTF8);
                }

                return (textToAdd, writeResult);
            }
            catch (System.Exception e) {
                // Any write failure, such as a missing folder or denied access, becomes an Error
                // result that carries the exception message into the report.
                return (e.Message ?? "", WriteResult.Error);
            }
        }
    }
}
