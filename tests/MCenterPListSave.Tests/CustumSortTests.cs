/*
 * Sorts four PlaylistUnit items with CustumSort, either by name or by creation time, in both
 * directions and checks the resulting order. It also checks that ties on the chosen key are broken
 * by the other field.
 */
using System.Collections;
using System.Linq;
using Xunit;

namespace MCenterPListSave.Tests
{
    /// <summary>
    /// プレイリスト一覧のソート規則（見出しクリックで MainWindow が ListCollectionView.CustomSort に渡す比較）
    /// </summary>
    public class CustumSortTests
    {
        /// <summary>
        /// Two items share the name B and two share the day 01, so each sort key has a tie for the
        /// other field to break.
        /// </summary>
        private static ArrayList Units() => new ArrayList
        {
            new PlaylistUnit("B", "2020/01/02 00:00:00"),
            new PlaylistUnit("A", "2020/01/03 00:00:00"),
            new PlaylistUnit("B", "2020/01/01 00:00:00"),
            new PlaylistUnit("C", "2020/01/01 00:00:00"),
        };

        private static string[] Sorted(string headerName, int direction)
        {
            var units = Units();
            units.Sort(new CustumSort(headerName, direction));
            // Substring(8, 2) takes the day from the yyyy/MM/dd text, so "2020/01/02 00:00:00"
            // gives "02".
            return units.Cast<PlaylistUnit>().Select(u => u.PlistName + " " + u.CreateTime.Substring(8, 2)).ToArray();
        }

        [Fact]
        public void ByName_BothDirections_TieBrokenOnDate()
        {
            Assert.Equal(new[] { "A 03", "B 01", "B 02", "C 01" }, Sorted("plistName", 1));
            // With -1 the tie-break is reversed as well: B 02 comes before B 01.
            Assert.Equal(new[] { "C 01", "B 02", "B 01", "A 03" }, Sorted("plistName", -1));
        }

        [Fact]
        public void ByDate_BothDirections_TieBrokenOnName()
        {
            // Both B and C fall on day 01, so they are ordered by name; with -1 the order becomes
            // C 01 before B 01.
            Assert.Equal(new[] { "B 01", "C 01", "B 02", "A 03" }, Sorted("createTime", 1));
            Assert.Equal(new[] { "A 03", "B 02", "C 01", "B 01" }, Sorted("createTime", -1));
        }
    }
}
