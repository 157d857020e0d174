/*
 * Reads the JSON text at Setting.MCenterRegistryFilePath, rewrites two keys into valid C# member
 * names, and reads _private.library.package_root_dir through a dynamic Newtonsoft object. Each
 * failure on the way returns an empty string, so callers only need to test for empty: an
 * unreadable file, blank text, invalid JSON, a missing member or a blank value.
 */
using System.IO;
using System.Text.RegularExpressions;
using Newtonsoft.Json;

namespace MCenterPListSave {
    class FileStorageFindService {
        /// <summary>
        /// M-Centerのストレージフォルダパスを返す。
        /// </summary>
        /// <returns></returns>
        public static string GetSongStorageFolder() {
            string mcenterJsonStr;

            try {
                mcenterJsonStr = File.ReadAllText(Setting.MCenterRegistryFilePath);
            }
            catch (System.Exception) {
                return "";
            }
            if (string.IsNullOrWhiteSpace(mcenterJsonStr)) {
                return "";
            }
            // "private"でDynamicObjectがC#からは使えないので、
            // 上記Rootobject構造体の変数のように、先頭'_'の名前に置き換える。
            mcenterJsonStr = Regex.Replace(mcenterJsonStr, "\"private\":", "\"_private\":", RegexOptions.Singleline);
            // The hyphenated key is rewritten for the same reason as "private". Both replacements
            // are plain text matches, so the same quoted text inside a value would be rewritten
            // too.
            mcenterJsonStr = Regex.Replace(mcenterJsonStr, "\"package-root-dir\"", "\"package_root_dir\"", RegexOptions.Singleline);
            dynamic mcenterJson;
            try {
                mcenterJson = JsonConvert.DeserializeObject(mcenterJsonStr);
            }
            catch (System.Exception) {
                return "";
            }
            string maybeSongStorageFolder;
            try {
                // Member access on the dynamic object binds at run time. If _private or library is
                // absent, the lookup yields null and the next dereference throws, which the catch
                // below turns into "".
                var root = mcenterJson._private.library;
                maybeSongStorageFolder = root.package_root_dir;
            }
            catch (System.Exception) {
                // _private.library が無い場合も空文字を返す
                return "";
            }
            if (string.IsNullOrWhiteSpace(maybeSongStorageFolder)) {
                return "";
            }

            return maybeSongStorageFolder;
        }

    }
}
