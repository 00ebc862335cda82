/*
 * Holds two dot tables with the same columns, TGaizi_Red and TGaizi_Green, in one DataSet named
 * GaiziDataSet. Each table builds its own row subclass through NewRowFromBuilder, and the two
 * tables otherwise share DotTable's layout. Nothing here links the two tables; a red row and a
 * green row can only be paired through their SjisID values.
 */
using System.Data;

namespace SolnoTo.DataSet
{
    /// <summary>
    /// 外字（GaiziRedFont.xml / GaiziGreenFont.xml）。赤と緑の2面で3色の文字を作る。
    /// </summary>
    public class GaiziDataSet : System.Data.DataSet
    {
        public TGaizi_RedDataTable TGaizi_Red { get; private set; }
        public TGaizi_GreenDataTable TGaizi_Green { get; private set; }

        public GaiziDataSet()
        {
            DataSetName = "GaiziDataSet";
            TGaizi_Red = new TGaizi_RedDataTable();
            TGaizi_Green = new TGaizi_GreenDataTable();
            // Red is added before green, so Tables[0] is the red plane and Tables[1] is the green
            // plane.
            Tables.Add(TGaizi_Red);
            Tables.Add(TGaizi_Green);
        }

        public class TGaizi_RedDataTable : DotTable<TGaizi_RedRow>
        {
            public TGaizi_RedDataTable() : base("TGaizi_Red")
            {
            }

            /// <summary>
            /// Each table overrides NewRowFromBuilder with its own row class. This keeps DotTable's
            /// cast to the matching TRow valid.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new TGaizi_RedRow(builder);
            }
        }

        public class TGaizi_GreenDataTable : DotTable<TGaizi_GreenRow>
        {
            public TGaizi_GreenDataTable() : base("TGaizi_Green")
            {
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new TGaizi_GreenRow(builder);
            }
        }

        public class TGaizi_RedRow : DotRow
        {
            internal TGaizi_RedRow(DataRowBuilder rb) : base(rb)
            {
            }
        }

        public class TGaizi_GreenRow : DotRow
        {
            internal TGaizi_GreenRow(DataRowBuilder rb) : base(rb)
            {
            }
        }
    }
}
