/*
 * Holds default user-level settings: sound on, normal scroll speed, the other flags off, two
 * nine-entry pattern tables and an eight-entry seconds table.
 */
namespace SolnoTo.SubClass
{
    public class UserLevItem
    {
        public bool Sound { get; set; }
        public ScrollSp Speed { get; set; }
        public bool Direction { get; set; }
        public bool EDamMode { get; set; }
        public bool Splash { get; set; }
        public int[] PatternH { get; set; }
        public int[] PatternL { get; set; }
        public int[] GaibuShowSec { get; set; }

        public UserLevItem()
        {
            Sound = true;
            Speed = ScrollSp.Normal;
            Direction = false;
            EDamMode = false;
            Splash = false;
            PatternH = new int[9];
            PatternL = new int[9];
            GaibuShowSec = new int[8];
            // Both pattern tables start as the sequence 1 to 9, so PatternH[0] is 1 and
            // PatternL[8] is 9.
            for (int i = 0; i < 9; ++i)
            {
                PatternH[i] = i + 1;
                PatternL[i] = i + 1;
            }
            for (int i = 0; i < 8; ++i)
            {
                // All eight entries start at 0.
                GaibuShowSec[i] = 0;
            }
        }
    }
}
