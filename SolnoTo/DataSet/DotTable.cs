/*
 * Defines the shared shape of the 16×16 dot glyph tables. Each table has an int SjisID column
 * followed by sixteen int columns R0 to R15. DotRow gives read-only typed access to those cells.
 * Concrete tables pair a DotTable<TRow> subclass with a DotRow subclass and override
 * NewRowFromBuilder to build that row type, which is what makes the casts in GetEnumerator hold.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

namespace SolnoTo.DataSet
{
    /// <summary>
    /// 16×16 ドットの文字テーブル（SjisID と行データ R0～R15）。フォントと外字が使う。
    /// </summary>
    public abstract class DotTable<TRow> : DataTable, IEnumerable<TRow> where TRow : DotRow
    {
        /// <summary>
        /// The columns are added in a fixed order, SjisID then R0 to R15, for 17 columns in all,
        /// and the row getters look them up by these exact names.
        /// </summary>
        protected DotTable(string name) : base(name)
        {
            Columns.Add("SjisID", typeof(int));
            for (int i = 0; i < 16; i++)
                Columns.Add("R" + i, typeof(int));
        }

        /// <summary>
        /// Reports TRow as the row class to DataTable. Each subclass must still override
        /// NewRowFromBuilder to actually construct a TRow.
        /// </summary>
        protected override Type GetRowType()
        {
            return typeof(TRow);
        }

        /// <summary>
        /// Casts every row in Rows to TRow. This holds only because the subclass builds every row
        /// as TRow.
        /// </summary>
        public IEnumerator<TRow> GetEnumerator()
        {
            foreach (DataRow row in Rows)
                yield return (TRow)row;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// Each getter unboxes the cell with an (int) cast. A cell holding DBNull therefore throws
    /// InvalidCastException rather than returning 0.
    /// </summary>
    public abstract class DotRow : DataRow
    {
        protected DotRow(DataRowBuilder rb) : base(rb)
        {
        }

        public int SjisID { get { return (int)this["SjisID"]; } }
        public int R0 { get { return (int)this["R0"]; } }
        public int R1 { get { return (int)this["R1"]; } }
        public int R2 { get { return (int)this["R2"]; } }
        public int R3 { get { return (int)this["R3"]; } }
        public int R4 { get { return (int)this["R4"]; } }
        public int R5 { get { return (int)this["R5"]; } }
        public int R6 { get { return (int)this["R6"]; } }
        public int R7 { get { return (int)this["R7"]; } }
        public int R8 { get { return (int)this["R8"]; } }
        public int R9 { get { return (int)this["R9"]; } }
        public int R10 { get { return (int)this["R10"]; } }
        public int R11 { get { return (int)this["R11"]; } }
        public int R12 { get { return (int)this["R12"]; } }
        public int R13 { get { return (int)this["R13"]; } }
        public int R14 { get { return (int)this["R14"]; } }
        public int R15 { get { return (int)this["R15"]; } }
    }
}
