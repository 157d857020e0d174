/*
 * Opens a song file with its associated program. It falls back to the Windows "Open with" dialog
 * through rundll32 when openAs is set or the association launch throws. It returns "" on success,
 * or a message for a missing file or a failed launch.
 */
using System.Diagnostics;
using System.IO;

namespace MCenterPListSave {
    public class ProcessStartService {
        public static string OpenMusicFile(string songPath, bool openAs) {
            if (!File.Exists(songPath)) {
                return "選択した曲ファイルが存在しません。";
            }
            // 関連付けで開こうとして失敗したら、openAsを使って開いてみる。
            if (!openAs) {
                try {
                    Process.Start(songPath);
                    return "";//========
                }
                catch (System.Exception) {

                }
            }

            try {
                Process.Start("RUNDLL32.EXE", "SHELL32.DLL,OpenAs_RunDLL " + songPath);
                return "";//======
            }
            catch (System.Exception e) {
                return "選択した曲ファイルが開けません\n\n" + e.Message;
            }
        }
    }
}
