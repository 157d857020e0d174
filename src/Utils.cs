/*
 * Pads an integer's decimal text on the left with spaces to a fixed width, and leaves text that is
 * already long enough unchanged.
 */
using System.Text;

namespace MCenterPListSave
{
    internal class Utils
    {
        /// <summary>
        /// 整数 -> 整数スペース埋め
        /// </summary>
        /// <param name="num">整数</param>
        /// <param name="digitNumber">最終的な桁数</param>
        /// <returns>文字列</returns>
        public static string IntToStringSp(int num, int digitNumber)
        {
            string numText = num.ToString();
            int len = numText.Length;
            if (len >= digitNumber)
            {
                return numText;
            }
            else
            {
                // Insert adds digitNumber - len spaces, so (7, 3) gives "  7" while (1234, 3)
                // stays "1234".
                return new StringBuilder().Insert(0, " ", digitNumber - len).Append(numText).ToString();
            }
        }
    }
}
