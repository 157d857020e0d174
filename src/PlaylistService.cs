/*
 * Reads the four record files playlists.db, tracks.db, albums.db and artists.db from
 * Setting.MCenterDataPath, splits each into one JSON record per line and parses them as dynamic
 * objects. The records are then joined by ID: playlist track IDs lead to track records, track IDs
 * lead to album names through album records, and artist IDs lead to artist names. The result is
 * one SongInfo list per playlist. The results go into the static PlaylistInfos and PlaylistUnits,
 * which every instance shares and each call replaces. The returned pair is either a failure
 * message with false, or true with a report of renamed playlists, which is empty when no playlist
 * was renamed.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace MCenterPListSave
{
    public class PlaylistService
    {
        /// <summary>
        /// Filled only in the final linking loop, with playlists that resolve at least one track,
        /// so after any false return it is empty rather than stale.
        /// </summary>
        public static List<(string plistName, string createTime, List<SongInfo> songInfo)> PlaylistInfos; //プレイリスト情報（プレイリスト名, 作成日, 曲情報リスト）
        /// <summary>
        /// Appended in step with PlaylistInfos, so the same index in both collections refers to the
        /// same playlist.
        /// </summary>
        public static ObservableCollection<PlaylistUnit> PlaylistUnits;  //表示用プレイリストのリスト
        /// <summary>
        /// Read while building each song's artist text, and it caps how many known artist names are
        /// joined before the rest are dropped.
        /// </summary>
        public static int ArtistMaxCount = 3;   //曲ごとに表示する最大アーティスト数

        /// <summary>
        ///  保存されているプレイリストを取得
        /// </summary>
        /// <param name="progress">進捗状況を報告するProgressオブジェクト</param>
        /// <returns>取得結果（成功時　空文字やエラー文）, 成否フラグ</returns>
        public (string, bool) GetPlaylists(IProgress<string> progress)
        {
            // Both collections are replaced before anything is read, so every early return leaves
            // them empty and no results from a previous call survive.
            PlaylistInfos = new List<(string, string, List<SongInfo>)>();
            PlaylistUnits = new ObservableCollection<PlaylistUnit>();
            //プレイリストファイル情報（ファイル名, 作成日, 曲IDリスト）
            var playlistFiles = new List<(string, string, List<string>)>();
            //曲トラック情報（曲ID：トラック情報）
            var trackInfos = new Dictionary<string, TrackInfo>();
            //曲アルバム情報（曲ID：アルバムID）
            var albumLogsInfos = new Dictionary<string, string>();
            //アルバム情報（アルバムID：アルバム名）
            var albumInfos = new Dictionary<string, string>();
            //アーティスト情報（アーティストID：アーティスト名）
            var artistInfos = new Dictionary<string, string>();

            //連番付きも含めて重複を含まない保存されているプレイリスト名のセット
            var instPlNames = new HashSet<string>();
            //LoadPlaylists時に使用不可文字を'_'に置換したプレイリスト名のリスト
            var changedNamePls = new List<string>();
            //LoadPlaylists時に連番を付けたプレイリスト名のリスト
            var seqAddPls = new List<string>();

            string sPlaylist, sTrack, sAlbum, sArtist;
            string[] sLogs;
            string[] sTracks;
            string[] sAlbums;
            string[] sArtists;
            List<object> mcsPlaylists = new List<object>();    //m-centerのプレイリスト
            List<object> mcsTracks = new List<object>();       //m-centerのトラック
            List<object> mcAlbumLogs = new List<object>();     //m-centerのアルバムログ
            List<object> mcsArtists = new List<object>();      //m-centerのアーティスト

            //playlists.db等から各ログファイルの文字列を取得
            try
            {
                // progress is required: if it is null, this call throws inside the try and the
                // method returns the read-failure message.
                progress.Report("読み込み中... playlists, tracks, albums, artists");
                // Any missing file or I/O error on any of the four reads is caught below and ends
                // the call with a single generic message.
                sPlaylist = File.ReadAllText(Path.Combine(Setting.MCenterDataPath, "playlists.db"));
                sTrack = File.ReadAllText(Path.Combine(Setting.MCenterDataPath, "tracks.db"));
                sAlbum = File.ReadAllText(Path.Combine(Setting.MCenterDataPath, "albums.db"));
                sArtist = File.ReadAllText(Path.Combine(Setting.MCenterDataPath, "artists.db"));
            }
            catch(Exception)
            {
                return ("プレイリストの読み込みができませんでした。", false);
            }
            // A file that exists but holds only whitespace is treated the same as no playlists.
            if (String.IsNullOrWhiteSpace(sPlaylist) || String.IsNullOrWhiteSpace(sTrack) || String.IsNullOrWhiteSpace(sAlbum) || String.IsNullOrWhiteSpace(sArtist))
            {
                return ("プレイリストが見つかりませんでした。", false);
            }

            //$$dateをdateに置換し、ログを分割して文字列配列にして 生成したオブジェクトをリストに追加
            progress.Report("読み込み中... 変換しています");
            // Only the playlist text is rewritten, because "$$date" is not a valid C# identifier
            // and could not be reached by the dynamic access createdAt.date further down.
            var regDateStrAfterCut = new Regex("\\$\\$date", RegexOptions.Singleline);
            // Splits on a closing brace followed by optional spaces, a line break and optional
            // spaces, so each record must sit on one line. ExplicitCapture keeps the line-break
            // group from being inserted into the Split result. Example: "{\"a\":1}\n{\"b\":2}\n"
            // gives "{\"a\":1", "{\"b\":2" and a trailing "".
            var regSplitLog = new Regex(@"\} *(\r\n|\n|\r) *", RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.ExplicitCapture);

            sPlaylist = regDateStrAfterCut.Replace(sPlaylist, "date");
            sLogs = regSplitLog.Split(sPlaylist);
            sTracks = regSplitLog.Split(sTrack);
            sAlbums = regSplitLog.Split(sAlbum);
            sArtists = regSplitLog.Split(sArtist);

            foreach (var sel in sLogs)
            {
                // The empty piece left after the final line break, and any blank lines, are
                // skipped here.
                if(String.IsNullOrWhiteSpace(sel))
                {
                    continue;
                }
                try
                {
                    // A record that fails to parse is dropped silently. Only the count check after
                    // the loop can turn bad input into a failure.
                    dynamic mcsPlaylist = JsonConvert.DeserializeObject(sel + "}"); //末尾削除された}を戻して変換
                    mcsPlaylists.Add(mcsPlaylist);
                }
                catch(Exception)
                { }
            }
            if(mcsPlaylists.Count == 0)
            {
                return ("プレイリストが見つかりませんでした。", false);
            }

            foreach (var sel in sTracks)
            {
                if (String.IsNullOrWhiteSpace(sel))
                {
                    continue;
                }
                try
                {
                    dynamic mcsTrack = JsonConvert.DeserializeObject(sel + "}"); //末尾削除された}を戻して変換
                    mcsTracks.Add(mcsTrack);
                }
                catch (Exception)
                { }
            }
            if (mcsTracks.Count == 0)
            {
                return ("曲トラック情報が見つかりませんでした。", false);
            }

            foreach (var sel in sAlbums)
            {
                if (String.IsNullOrWhiteSpace(sel))
                {
                    continue;
                }
                try
                {
                    dynamic mcAlbum = JsonConvert.DeserializeObject(sel + "}"); //末尾削除された}を戻して変換
                    mcAlbumLogs.Add(mcAlbum);
                }
                catch (Exception)
                { }
            }
            if (mcAlbumLogs.Count == 0)
            {
                return ("アルバム情報が見つかりませんでした。", false);
            }

            foreach (var sel in sArtists)
            {
                if (String.IsNullOrWhiteSpace(sel))
                {
                    continue;
                }
                try
                {
                    dynamic mcsArtist = JsonConvert.DeserializeObject(sel + "}"); //末尾削除された}を戻して変換
                    mcsArtists.Add(mcsArtist);
                }
                catch (Exception)
                { }
            }
            if (mcsArtists.Count == 0)
            {
                return ("アーティスト情報が見つかりませんでした。", false);
            }

            //プレイリストの各オブジェクトを分類してplaylistsに追加
            progress.Report("読み込み中... Playlistsを分類");
            // Matches a name that already ends in "#" plus three digits, which is the suffix the
            // duplicate-name loop adds and increments.
            var regPlSeq = new Regex(@"#[0-9]{3}$", RegexOptions.Compiled);
            // Any exception inside a record, such as a missing field used in a cast, skips only
            // that record. The return for an exhausted sequence number still ends the whole call.
            foreach (dynamic mcsPlaylist in mcsPlaylists)
            {
                bool isChanged = false;
                try
                {
                    //プレイリスト名 見つからなければスキップ
                    string plTitle = (string)mcsPlaylist.title;
                    if(String.IsNullOrWhiteSpace(plTitle))
                    {
                        continue;
                    }
                    //作成日 取得できなければ空文字
                    string plDate;
                    try
                    {
                        // A missing createdAt makes this access throw, which leaves the date
                        // empty. Example: 1000 gives Setting.dateTimeBase plus one second. In the
                        // format string, "/" becomes the current culture's date separator.
                        long lUnixDateTime = (long)mcsPlaylist.createdAt.date;
                        var dateTime = Setting.dateTimeBase.AddMilliseconds(lUnixDateTime);
                        plDate = dateTime.ToString("yyyy/MM/dd HH:mm:ss");
                    }
                    catch (Exception)
                    {
                        plDate = "";
                    }

                    //曲IDリストの分類
                    List<string> trackIds = new List<string>();
                    // Order and duplicate IDs are kept, and blank IDs are dropped. A playlist left
                    // with no IDs is skipped and does not appear in any report.
                    if (mcsPlaylist._trackIds != null)
                    {
                        foreach (dynamic trackId in mcsPlaylist._trackIds)
                        {
                            string sTrackId = (string)trackId;
                            if(!String.IsNullOrWhiteSpace(sTrackId))
                            {
                                trackIds.Add(sTrackId);
                            }
                        }
                    }
                    if(trackIds.Count == 0)
                    {
                        continue;
                    }

                    //プレイリスト名を 空白削除・禁止文字を置き換える=プレイリスト書き出し先のフォルダ名を生成
                    string plName = plTitle.Trim();
                    plName = Setting.regexNotForFilename.Replace(plName, "_");
                    if (plTitle != plName)
                    {
                        plTitle = plName;
                        isChanged = true;
                    }

                    //プレイリスト名が重複してたら、既存＋連番(002～999)を付与  出来なかったらエラーを返す
                    if (instPlNames.Contains(plTitle))
                    {
                        do
                        {
                            if(!regPlSeq.IsMatch(plTitle))
                            {
                                plTitle += "#002";
                            }
                            else
                            {
                                int num = int.Parse(plTitle.Substring(plTitle.Length - 3, 3));
                                if (num == 999)
                                {
                                    // Running past #999 fails the whole load, not just this
                                    // playlist.
                                    return ("同名の連番付きプレイリストが存在します", false);
                                }
                                else
                                {
                                    plTitle = plTitle.Substring(0, plTitle.Length - 3) + (++num).ToString("000");
                                }
                            }
                        } while (instPlNames.Contains(plTitle));
                        
                        // The leading full-width space indents each entry in the final message.
                        // The name recorded is the final one with its suffix.
                        seqAddPls.Add("　" + plTitle);
                    }
                    // Example: " Rock " trims to "Rock", and if "Rock" is taken it becomes
                    // "Rock#002", which is then listed in both reports.
                    if(isChanged)
                    {
                        changedNamePls.Add("　" + plTitle);
                    }

                    //プレイリスト名をセットに追加してプレイリストを追加
                    instPlNames.Add(plTitle);
                    playlistFiles.Add((plTitle, plDate, trackIds));
                }
                catch(Exception)
                { }
            }

            if(playlistFiles.Count == 0)
            {
                return ("プレイリストが見つかりませんでした。", false);
            }

            //曲トラック情報の各パーツを分類してtracksに追加
            progress.Report("読み込み中... Tracksを分類");
            // Records are skipped when they lack an ID, artists, a title or a path. A missing
            // _artistIds, duration or file throws and is caught, so that record is skipped as
            // well.
            foreach (dynamic mcsTrack in mcsTracks)
            {
                try
                {
                    //曲ID 見つからなければスキップ
                    string trcId = (string)mcsTrack._id;
                    if(String.IsNullOrWhiteSpace(trcId))
                    {
                        continue;
                    }

                    //曲アーティストIDリスト 見つからなければスキップ
                    List<string> artistIds = new List<string>();
                    foreach (dynamic artistId in mcsTrack._artistIds)
                    {
                        string sArtistId = (string)artistId;
                        // A blank artist ID stops collection, so any IDs after it are dropped. It
                        // does not simply skip the blank one.
                        if (String.IsNullOrWhiteSpace(sArtistId))
                        {
                            break;
                        }
                        artistIds.Add(sArtistId);
                    }
                    if (artistIds.Count == 0)
                    {
                        continue;
                    }

                    //曲の再生時間（ミリ秒→秒、1000未満は-1）
                    int time = (int)mcsTrack.duration;
                    if (time < 1000)
                    {
                        time = -1;
                    }
                    else
                    {
                        time /= 1000;
                    }
                    string sTime = time.ToString();

                    //曲名 見つからなければスキップ
                    string trcName = (string)mcsTrack.title;
                    if (String.IsNullOrWhiteSpace(trcName))
                    {
                        continue;
                    }

                    //曲パス 見つからなければスキップ
                    string trcPath = (string)mcsTrack.file.uri;
                    if (String.IsNullOrWhiteSpace(trcPath))
                    {
                        continue;
                    }

                    //曲情報の各パーツを分類してtrackInfosに追加（同じ曲IDは後の更新された記録で上書き）
                    trackInfos[trcId] = new TrackInfo(artistIds.ToArray(), sTime, trcName, trcPath);
                }
                catch (Exception)
                { }
            }

            if(trackInfos.Count == 0)
            {
                return ("曲トラック情報が見つかりませんでした。", false);
            }

            //アルバム情報の各パーツを分類してalbumsに追加
            progress.Report("読み込み中... Albumsを分類");
            foreach (dynamic mcsAlbums in mcAlbumLogs)
            {
                try
                {
                    //アルバムID 見つからなければスキップ
                    string albumId = (string)mcsAlbums._id;
                    if (String.IsNullOrWhiteSpace(albumId))
                    {
                        continue;
                    }

                    //曲IDリスト
                    foreach (dynamic trackId in mcsAlbums._trackIds)
                    {
                        // A blank ID stops reading this album's list. If several albums list the
                        // same track, the album read last wins.
                        string trackId2 = (string)trackId;
                        if(String.IsNullOrWhiteSpace(trackId2))
                        {
                            break;
                        }
                        albumLogsInfos[trackId2] = albumId;
                    }
                    // This checks the whole dictionary, not this album, so it skips only while no
                    // album has mapped any track yet.
                    if(albumLogsInfos.Count == 0)
                    {
                        continue;
                    }

                    //アルバムタイトル 見つからなければ空文字列で代用
                    string albumName = (string)mcsAlbums.title;
                    if (String.IsNullOrWhiteSpace(albumName))
                    {
                        albumName = "";
                    }
                    // An empty title is still stored, so that track later shows an empty album
                    // rather than "（不明）".
                    albumInfos[albumId] = albumName;
                }
                catch (Exception)
                { }
            }
            if (albumInfos.Count == 0)
            {
                return ("アルバム情報が見つかりませんでした。", false);
            }

            //アーティスト情報の各パーツを分類してartistInfosに追加
            foreach (dynamic mcsArtist in mcsArtists)
            {
                try
                {
                    //アーティストID 見つからなければスキップ
                    string artistId = (string)mcsArtist._id;
                    if (String.IsNullOrWhiteSpace(artistId))
                    {
                        continue;
                    }

                    //アーティスト名
                    string artistName = (string)mcsArtist.name;
                    if (String.IsNullOrWhiteSpace(artistName))
                    {
                        artistName = "";
                    }
                    // When an ID repeats, the record read last sets the name, and a blank name is
                    // stored as "".
                    artistInfos[artistId] = artistName;
                }
                catch (Exception)
                { }
            }
            if (artistInfos.Count == 0)
            {
                return ("アーティスト情報が見つかりませんでした。", false);
            }

            //各プレイリストから読み込んだ情報とトラック情報をリンクさせてplInfosに追加
            progress.Report("読み込み中... リンクを作成");
            foreach ((string, string, List<string>) plFile in playlistFiles)
            {
                string plName = plFile.Item1;  //プレイリスト名
                string plDate = plFile.Item2;  //作成日
                List<string> trackIds = plFile.Item3;  //曲IDリスト

                //リンクを作成して保存
                List<SongInfo> plInfo = new List<SongInfo>();
                // The number counts every position, including unresolved IDs, so each song keeps
                // its place in the original playlist order.
                int number = 0;
                int notFoundNum = 0;
                foreach (string trackId in trackIds)
                {
                    //存在しない曲IDならリストに追加して次へ
                    if (!trackInfos.ContainsKey(trackId))
                    {
                        number++;
                        // A placeholder row keeps the numbering intact. notFoundNum is later used
                        // to drop playlists with no resolved song at all.
                        plInfo.Add(new SongInfo("？", Utils.IntToStringSp(number, 3), "（曲情報なし）", "", "", "", ""));
                        notFoundNum++;
                        continue;
                    }

                    //曲情報から曲名とパスを取得
                    string trackName = trackInfos[trackId].SongName;
                    string trackPath = trackInfos[trackId].SongPath;

                    //曲IDとアルバムIDのリンク アルバムIDが存在しなければ不明とする
                    string trackAlbum;
                    // "（不明）" is used both when no album lists the track and when the listed album
                    // has no record.
                    if (!albumLogsInfos.ContainsKey(trackId))
                    {
                        trackAlbum = "（不明）";
                    }
                    else
                    {
                        //アルバムIDのリンク アルバム名が存在しなければ不明とする
                        string albumId = albumLogsInfos[trackId];
                        if (!albumInfos.ContainsKey(albumId))
                        {
                            trackAlbum = "（不明）";
                        }
                        else
                        {
                            trackAlbum = albumInfos[albumId];
                        }
                    }

                    //曲情報からアーティストIDリストを取得
                    StringBuilder sbArtist = new StringBuilder();
                    int foundCount = 0;
                    // Example with ArtistMaxCount 3: IDs a, b, c, d that are all known give "A, B,
                    // C". If b is unknown the text becomes "A, （不明）" and c and d are never looked
                    // at.
                    foreach (string artistId in trackInfos[trackId].ArtistIDs)
                    {
                        //アーティストIDのリンク アーティスト名が存在しなければ不明として次も飛ばす
                        if (!artistInfos.ContainsKey(artistId))
                        {
                            sbArtist.Append("（不明）").Append(", ");
                            break;
                        }
                        else
                        {
                            sbArtist.Append(artistInfos[artistId]).Append(", ");
                            foundCount++;
                            if (foundCount >= PlaylistService.ArtistMaxCount)
                            {
                                break;
                            }
                        }
                    }
                    // Before any break the loop always appends a name and ", ", and tracks enter
                    // trackInfos only with at least one artist ID, so there is always a trailing
                    // separator to cut.
                    string trackArtist = sbArtist.Remove(sbArtist.Length - 2, 2).ToString();

                    //曲情報から曲の長さを取得
                    string trackTime = trackInfos[trackId].Minutes;

                    // The folder is given exactly one trailing backslash, so "D:\Songs" or
                    // "D:\Songs\" matches "D:\Songs\a.mp3" at index 0 but not "D:\SongsOld\a.mp3".
                    // IndexOf(string) compares using the current culture.
                    string invalidFlag;
                    // Songs whose path is not under the storage folder are flagged "外"; the
                    // match is case-sensitive.
                    if (trackPath.IndexOf(Setting.MCenterSongStrageFolder.TrimEnd('\\') + "\\") == 0)
                    {
                        invalidFlag = "";
                    }
                    else
                    {
                        invalidFlag = "外";
                    }

                    //フォルダ内曲番号と一括読み込んだ各情報をプレイリスト情報に追加
                    number++;
                    // Found songs are numbered with the same counter as placeholders and carry the
                    // storage flag worked out above.
                    plInfo.Add(new SongInfo(invalidFlag, Utils.IntToStringSp(number, 3), trackName, trackAlbum, trackArtist, trackTime, trackPath));
                }

                //曲情報がない場合は何もしない、全ての曲情報がない場合はそのプレイリストを無視
                if (plInfo.Count == 0 || plInfo.Count == notFoundNum)
                {
                    // A playlist whose IDs all failed to resolve is dropped here without appearing
                    // in any report message.
                    continue;
                }

                //情報が揃っているプレイリストはPlaylistInfosに追加
                PlaylistInfos.Add((plName, plDate, plInfo));
                // Added together with PlaylistInfos, so both counts stay equal. The check below
                // still tests both.
                PlaylistUnits.Add(new PlaylistUnit(plName, plDate));
            }

            // Playlists can survive classification and still all be dropped during linking, which
            // is why this check comes last.
            if (PlaylistInfos.Count == 0 || PlaylistUnits.Count == 0)
            {
                return ("プレイリストが見つかりませんでした。", false);
            }

            // The two sections are built separately. If both have entries, they are joined with a
            // blank line, renamed names first.
            string reportStr1 = "";
            string reportStr2 = "";
            StringBuilder sb = new StringBuilder();
            if (changedNamePls.Count > 0)
            {
                sb.Clear();
                foreach (string err in changedNamePls)
                {
                    sb.Append(err + "\n");
                }
                reportStr1 = $"使用不可文字を'_'に置換したプレイリスト\n{sb}";
            }
            if (seqAddPls.Count > 0)
            {
                sb.Clear();
                foreach (string err in seqAddPls)
                {
                    sb.Append(err + "\n");
                }
                reportStr2 = $"名前が重複したため、連番を付けたプレイリスト\n{sb}";
            }

            // Clears the progress text before a successful return. Failure paths leave the last
            // stage message shown.
            progress.Report("");
            if (reportStr1 != "")
            {
                if (reportStr2 != "")
                {
                    return (reportStr1 + "\n" + reportStr2, true);
                }
                else
                {
                    return (reportStr1, true);
                }
            }
            else
            {
                if (reportStr2 != "")
                {
                    return (reportStr2, true);
                }
                else
                {
                    // An empty message together with true means every playlist loaded under its
                    // own name.
                    return ("", true);
                }
            }
        }
    }
}
