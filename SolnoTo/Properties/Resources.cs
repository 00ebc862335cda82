/*
 * Each property get creates and returns a new blank Bitmap of a fixed size, 107×32 or 16×16.
 */
using System.Drawing;

namespace SolnoTo.Properties
{
    /// <summary>
    /// 画像リソース。元の画像が無いため、同じ大きさの空白の画像（プレースホルダー）を返す。
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap btnImage1
        {
            get { return new Bitmap(107, 32); }
        }

        internal static Bitmap openfolderHS
        {
            get { return new Bitmap(16, 16); }
        }
    }
}
