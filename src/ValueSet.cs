/*
 * Holds one named set of playlist output settings. It is read from JSON through its constructor
 * and consumed field by field by SavePlaylistAsync.
 */
using Newtonsoft.Json;

namespace MCenterPListSave {
    /// <summary>
    /// 各種設定
    /// </summary>
    public class ValueSet {
        public string SetName;//セットの加持名
        public string Extension;//保存するファイルの拡張子
        public string TextCoding;//保存するプレイリストのエンコーディング
        public string NewLineMark;//改行コード指定
        /// <summary>
        /// Must equal one of the display strings SavePlaylistAsync checks; any other value writes
        /// no #EXTINF lines.
        /// </summary>
        public string EXTINF;//コメント
        public bool WriteComment;//コメント有り？ or 無し？
        /// <summary>
        /// An unrecognised value makes SavePlaylistAsync show an error and write nothing.
        /// </summary>
        public string SongFilePathType;//曲ファイルパスのタイプ
        public string OriginalPath;//指定ファイルパスにして選んだ場合、セットしていたはずのパス
        /// <summary>
        /// "\" keeps backslashes; any other value turns them into '/', including in Original-type
        /// paths.
        /// </summary>
        public string FolderSeparator;//曲ファイルパス区切り文字。Originalに関係ない
        public bool CappedSeparator;//パス区切り文字が先頭にありか否か。Originalに関係ない。

        /// <summary>
        /// Newtonsoft matches JSON keys to these parameter names ignoring case, so eXTINF binds a
        /// key such as "EXTINF".
        /// </summary>
        [JsonConstructor]
        public ValueSet(string setName, string extension, string textCoding, string newLineMark, string eXTINF, bool writeComment, string songFilePathType, string originalPath, string folderSeparator, bool cappedSeparator) {
            this.SetName = setName;
            this.Extension = extension;
            this.TextCoding = textCoding;
            this.NewLineMark = newLineMark;
            this.EXTINF = eXTINF;
            this.WriteComment = writeComment;
            this.SongFilePathType = songFilePathType;
            this.OriginalPath = originalPath;
            this.FolderSeparator = folderSeparator;
            this.CappedSeparator = cappedSeparator;
        }
    }
}
