/*
 * Builds one complete settings record with its defaults: flags, a serial number, a module count of
 * 4, nested user-level, output-port and network settings, and fixed-size arrays of channel, line,
 * adm, pattern and gaizi items. The constructor allocates each array and fills every slot with a
 * new item, so no element is null after construction.
 */
namespace SolnoTo.SubClass
{
    public class DataClass
    {
        public bool PLevFlag { get; set; }
        public int SerialNo { get; set; }
        public int ModuleCount { get; set; }
        public UserLevItem UserLev { get; set; }
        public OutPortItem OutPortData { get; set; }
        public NetWorkItem NetWorkData { get; set; }
        public EDamItem[] EDamCh { get; set; }
        public MoziLineItem[] Lines { get; set; }
        public MoziAdmItem[] Adms { get; set; }
        public PatternItem[] Patterns { get; set; }
        public GaiziItem[] GaiziLines { get; set; }

        public DataClass()
        {
            PLevFlag = false;
            SerialNo = 0;
            ModuleCount = 4;
            NetWorkData = new NetWorkItem();
            UserLev = new UserLevItem();
            OutPortData = new OutPortItem();
            EDamCh = new EDamItem[2];
            // Lines holds 41 entries and Adms 40, so Lines[40] (ID 41) has no Adms slot at the
            // same index.
            Lines = new MoziLineItem[41];
            Adms = new MoziAdmItem[40];
            Patterns = new PatternItem[9];
            GaiziLines = new GaiziItem[100];

            // Each loop bound repeats its array's size; changing one without the other leaves null
            // slots or throws IndexOutOfRangeException.
            for (int i = 0; i < 2; ++i)
            {
                EDamCh[i] = new EDamItem();
                // IDs are 1-based: slot i gets i + 1, so EDamCh[1].chID is 2.
                EDamCh[i].chID = i + 1;
            }
            for (int i = 0; i < 41; ++i)
            {
                Lines[i] = new MoziLineItem();
                Lines[i].ID = i + 1;
            }
            for (int i = 0; i < 40; ++i)
            {
                Adms[i] = new MoziAdmItem();
                Adms[i].ID = i + 1;
            }
            for (int i = 0; i < 9; ++i)
            {
                Patterns[i] = new PatternItem();
                Patterns[i].ID = i + 1;
            }
            for (int i = 0; i < 100; ++i)
            {
                GaiziLines[i] = new GaiziItem();
                // Gaizi items number themselves through num rather than ID; GaiziLines[99].num is
                // 100.
                GaiziLines[i].num = i + 1;
            }
        }
    }
}
