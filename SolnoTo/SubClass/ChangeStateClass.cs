/*
 * Holds a set of true/false flags for other code to set and read: five single flags and six
 * arrays. Each property reads or writes its backing field directly, with no checks. The
 * constructor sets every single flag to false and gives each array a fixed length. A new array's
 * elements also start false. Arrays come back by reference, so writing an element through a getter
 * changes this object's own array. A setter can replace an array with one of any length, or with
 * null.
 */
namespace SolnoTo.SubClass
{
    public class ChangeStateClass
    {
        private bool __a_PLev;

        public bool a_PLev
        {
            get
            {
                return __a_PLev;
            }

            set
            {
                __a_PLev = value;
            }
        }

        private bool __b_ULev;

        public bool b_ULev
        {
            get
            {
                return __b_ULev;
            }

            set
            {
                __b_ULev = value;
            }
        }

        private bool __c_Net;

        public bool c_Net
        {
            get
            {
                return __c_Net;
            }

            set
            {
                __c_Net = value;
            }
        }

        /// <summary>
        /// Two elements after construction, so index 0 or 1.
        /// </summary>
        private bool[] __d_eDam;

        public bool[] d_eDam
        {
            get
            {
                return __d_eDam;
            }

            set
            {
                __d_eDam = value;
            }
        }

        private bool __e_OPort;

        public bool e_OPort
        {
            get
            {
                return __e_OPort;
            }

            set
            {
                __e_OPort = value;
            }
        }

        /// <summary>
        /// Five elements after construction, so indexes 0 to 4.
        /// </summary>
        private bool[] __h_Seg;     // / 座標

        public bool[] h_Seg
        {
            get
            {
                return __h_Seg;
            }

            set
            {
                __h_Seg = value;
            }
        }

        /// <summary>
        /// This backing field is exposed as i_moziLine, so it can't be found by searching for the
        /// property name.
        /// </summary>
        private bool[] __moziLine;      // / 文字行

        public bool[] i_moziLine
        {
            get
            {
                return __moziLine;
            }

            set
            {
                __moziLine = value;
            }
        }

        private bool[] __moziKanri; // / 文字管理テーブル

        public bool[] j_moziKanri
        {
            get
            {
                return __moziKanri;
            }

            set
            {
                __moziKanri = value;
            }
        }

        private bool[] __Ptn;           // / パターン情報

        public bool[] k_Ptn
        {
            get
            {
                return __Ptn;
            }

            set
            {
                __Ptn = value;
            }
        }

        private bool[] __Gaizi;         // / 外字情報

        public bool[] l_Gaizi
        {
            get
            {
                return __Gaizi;
            }

            set
            {
                __Gaizi = value;
            }
        }

        /// <summary>
        /// Assigning false only restates the bool default. The arrays, however, must be created
        /// here, or every array property would return null.
        /// </summary>
        public ChangeStateClass() : base()
        {
            a_PLev = false;
            b_ULev = false;
            c_Net = false;
            d_eDam = new bool[2];
            e_OPort = false;
            h_Seg = new bool[5];
            // / 10個×4
            i_moziLine = new bool[40];
            j_moziKanri = new bool[40];     // / 文字変化なし
            k_Ptn = new bool[8];            // / パターン変化なし
            // One hundred elements, so indexes 0 to 99.
            l_Gaizi = new bool[100];
        }
    }
}
