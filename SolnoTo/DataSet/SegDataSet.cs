/*
 * Defines two plain DataTables in a DataSet named SegDataSet. TSegType holds only a SegID, and
 * TSegData pairs a SegID with a SegName. No primary key, unique constraint or DataRelation is
 * declared, so duplicate SegIDs are accepted and matching the two tables is left to callers. Both
 * tables override NewRowFromBuilder so that their rows can be cast to the typed row classes.
 */
using System.Data;

namespace SolnoTo.DataSet
{
    /// <summary>
    /// E-DAM のセグメント（eDamSegment.xml）。TSegType が種類、TSegData がその名前。
    /// </summary>
    public class SegDataSet : System.Data.DataSet
    {
        public TSegTypeDataTable TSegType { get; private set; }
        public TSegDataDataTable TSegData { get; private set; }

        public SegDataSet()
        {
            DataSetName = "SegDataSet";
            TSegType = new TSegTypeDataTable();
            TSegData = new TSegDataDataTable();
            Tables.Add(TSegType);
            Tables.Add(TSegData);
        }

        public class TSegTypeDataTable : DataTable
        {
            public TSegTypeDataTable() : base("TSegType")
            {
                Columns.Add("SegID", typeof(int));
            }

            /// <summary>
            /// Without this override, rows would be plain DataRow instances and casting them to
            /// TSegTypeRow would fail.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new TSegTypeRow(builder);
            }
        }

        public class TSegDataDataTable : DataTable
        {
            public TSegDataDataTable() : base("TSegData")
            {
                Columns.Add("SegID", typeof(int));
                Columns.Add("SegName", typeof(string));
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new TSegDataRow(builder);
            }
        }

        public class TSegTypeRow : DataRow
        {
            internal TSegTypeRow(DataRowBuilder rb) : base(rb)
            {
            }

            /// <summary>
            /// Like the SegName getter below, this cast throws if the cell holds DBNull.
            /// </summary>
            public int SegID { get { return (int)this["SegID"]; } }
        }

        public class TSegDataRow : DataRow
        {
            internal TSegDataRow(DataRowBuilder rb) : base(rb)
            {
            }

            public int SegID { get { return (int)this["SegID"]; } }
            /// <summary>
            /// A (string) cast on a DBNull cell throws InvalidCastException instead of yielding
            /// null.
            /// </summary>
            public string SegName { get { return (string)this["SegName"]; } }
        }
    }
}
