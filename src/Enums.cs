namespace MCenterPListSave
{
    /// <summary>
    /// 同名ファイルの扱い（ParameterService.FileOverWrite の選択肢と同じ順）
    /// </summary>
    public enum OverWrite
    {
        No,         // 上書きしない
        Serial,     // 連番を付けた別名で書き込む
        Yes         // 上書きする
    }

    /// <summary>
    /// #EXTINF行の書式
    /// </summary>
    public enum ExtInf
    {
        None,       // 出力しない
        Short,      // 秒数,タイトル
        Long        // 秒数,アーティスト - タイトル
    }

    /// <summary>
    /// 曲ファイルパスのタイプ
    /// </summary>
    public enum SongPathType
    {
        Raw,                    // 現在のパス
        RelativeWithMusic,      // 相対パス 'Music\[アーティスト]\[アルバム]\[曲]'
        RelativeWithoutMusic,   // 相対パス '[アーティスト]\[アルバム]\[曲]'
        Original                // 指定パス
    }

    /// <summary>
    /// プレイリストファイルの書き込み結果
    /// </summary>
    public enum WriteResult
    {
        WriteNew,               // 新規に書き込んだ
        OverwriteSameName,      // 同名ファイルに上書きした
        WriteAlternativeName,   // 連番付きの別名で書き込んだ
        SkipOverwrite,          // 同名ファイルがあるので書き込まなかった
        NoContents,             // 有効な曲ファイルパスが無いので書き込まなかった
        Error                   // 書き込みに失敗した
    }

    /// <summary>
    /// ソートの方向
    /// </summary>
    public enum Direction
    {
        Ascending,
        Descending
    }
}
