// Prism の代役（このパッケージレジストリは Prism を配布していない）。プログラムが呼ぶメンバーだけを持つ。
using System.Collections.Generic;

namespace System.Collections.ObjectModel
{
    public static class CollectionExtensions
    {
        /// <summary>
        /// コレクションに複数の要素を順に追加する
        /// </summary>
        public static Collection<T> AddRange<T>(this Collection<T> collection, IEnumerable<T> items)
        {
            foreach (T item in items)
            {
                collection.Add(item);
            }
            return collection;
        }
    }
}
