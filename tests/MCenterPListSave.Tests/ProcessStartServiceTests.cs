/*
 * Checks that OpenMusicFile returns the missing-file message for a path that does not exist.
 */
using System.IO;
using Xunit;

namespace MCenterPListSave.Tests
{
    /// <summary>
    /// 曲リストウィンドウからの曲の再生
    /// </summary>
    public class ProcessStartServiceTests
    {
        [Fact]
        public void OpenMusicFile_MissingFile_ReturnsMessage()
        {
            // A random name in the temp folder makes an existing file unlikely.
            string missing = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".mp3");

            Assert.Equal("選択した曲ファイルが存在しません。", ProcessStartService.OpenMusicFile(missing, false));
        }
    }
}
