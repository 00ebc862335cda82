/*
 * Holds the LED font as a single DotTable named TFONT inside a DataSet named FontDataSet. The
 * table's NewRowFromBuilder creates TFONTRow, so enumerating TFONT yields typed rows with SjisID
 * and R0–R15.
 */
using System.Data;

namespace SolnoTo.DataSet
{
    /// <summary>
    /// LED フォント（DotFont.xml）。半角は SjisID = 1バイト、全角は SjisID = 2バイトの Shift_JIS コード。
    /// </summary>
    public class FontDataSet : System.Data.DataSet
    {
        public TFONTDataTable TFONT { get; private set; }

        public FontDataSet()
        {
            DataSetName = "FontDataSet";
            TFONT = new TFONTDataTable();
            Tables.Add(TFONT);
        }

        public class TFONTDataTable : DotTable<TFONTRow>
        {
            public TFONTDataTable() : base("TFONT")
            {
            }

            /// <summary>
            /// Required so that casting each row to TFONTRow succeeds.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new TFONTRow(builder);
            }
        }

        public class TFONTRow : DotRow
        {
            internal TFONTRow(DataRowBuilder rb) : base(rb)
            {
            }
        }
    }
}
