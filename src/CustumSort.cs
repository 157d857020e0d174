/*  机上でリサーチした
 *  ListView.ItemSource(Array or List) <-- CollectionViewSource.GetDefaultView(ItemSource).Sort = new CustumComparer
 *  But ItemSource must implement IComparable or Sort implemented
 *  改めてgoogleで調べた（引用：https://ja.stackoverflow.com/questions/48193/icomparable%E3%82%92%E4%BD%BF%E3%81%A3%E3%81%9F%E5%80%A4%E4%B8%80%E8%A6%A7%E3%81%AE%E4%BB%BB%E6%84%8F%E3%81%AE%E3%82%AB%E3%83%A9%E3%83%A0%E8%A1%A8%E7%A4%BA%E3%82%BD%E3%83%BC%E3%83%88）
 */

using System;
using System.Collections.Generic;

namespace MCenterPListSave
{
    /// <summary>
    /// Orders two PlaylistUnit rows for a list sort, choosing the key from the header name given at
    /// construction. Both arguments are cast, so any other object type throws InvalidCastException.
    /// </summary>
    public class CustumSort : System.Collections.IComparer
    {
        /// <summary>
        /// Multiplies each result, so -1 reverses the order: a pair that string.Compare ranks as -1
        /// becomes 1.
        /// </summary>
        private int direction;
        private string headerName;
        public CustumSort(string headerName, int direction)
        {
            this.direction = direction;
            this.headerName = headerName;
        }

        //  ソートのための手段
        public int Compare(object x, object y)
        {
            //  ヘッダーに書かれている、一致した文字列を元にソートする
            if (this.headerName == "plistName")
            {
                // Names that compare equal fall back to CreateTime, compared as strings, with the
                // same direction applied.
                var cr = string.Compare(((PlaylistUnit)x).PlistName, ((PlaylistUnit)y).PlistName) * this.direction;
                //  ソート結果が0の場合は日付でソートする
                if (cr == 0) return string.Compare(((PlaylistUnit)x).CreateTime, ((PlaylistUnit)y).CreateTime) * this.direction;
                return cr;
            }
            else if (this.headerName == "createTime")
            {
                var cr = string.Compare(((PlaylistUnit)x).CreateTime, ((PlaylistUnit)y).CreateTime) * this.direction;
                //  ソート結果が0の場合はプレイリストの名前でソートする
                if (cr == 0) return string.Compare(((PlaylistUnit)x).PlistName, ((PlaylistUnit)y).PlistName) * this.direction;
                return cr;
            }
            // Any other header name ranks every pair as equal.
            return 0;
        }


    }
}
