/*
 * Plain data holders for a device configuration: output-port byte tables, network address numbers,
 * E-DAM channels with their four KeihouItem entries, text items grouped into lines of 100, display
 * address entries, pattern number lists and 32-value Gaizi data. Every class is only fields behind
 * public get/set properties plus a constructor that sets starting values, so nothing here checks
 * ranges or keeps two fields in step. Nesting is by reference: EDamItem holds KeihouItem objects
 * and MoziLineItem holds MoziItem objects. Each constructor creates fresh children, so a new
 * object never shares them with another. Arrays are handed out by reference, so writing into a
 * returned array changes the stored item directly.
 */
using System;

namespace SolnoTo.SubClass
{
    //出力ポート用サブクラス
    public class OutPortItem
    {
        /// <summary>
        /// There are thirteen byte arrays: four type entries, two groups of four channel entries
        /// and one network entry. Each starts as 8 zero bytes, but the setters accept any array, so
        /// the 8-byte length holds only until a caller replaces one.
        /// </summary>
        private byte[] outPortType1;
        private byte[] outPortType2;
        private byte[] outPortType3;
        private byte[] outPortType4;
        private byte[] outPortEDam1Ch1;
        private byte[] outPortEDam1Ch2;
        private byte[] outPortEDam1Ch3;
        private byte[] outPortEDam1Ch4;
        private byte[] outPortEDam2Ch1;
        private byte[] outPortEDam2Ch2;
        private byte[] outPortEDam2Ch3;
        private byte[] outPortEDam2Ch4;
        private byte[] outPortNetWork;

        /// <summary>
        /// Getters return the stored array itself, not a copy, so item.OutPorttype1[0] = 1 changes
        /// this object. A setter also accepts null, and later readers would then get a null array.
        /// </summary>
        public byte[] OutPorttype1 { get => outPortType1; set => outPortType1 = value; }
        public byte[] OutPorttype2 { get => outPortType2; set => outPortType2 = value; }
        public byte[] OutPorttype3 { get => outPortType3; set => outPortType3 = value; }
        public byte[] OutPorttype4 { get => outPortType4; set => outPortType4 = value; }
        public byte[] OutPorteDam1ch_1 { get => outPortEDam1Ch1; set => outPortEDam1Ch1 = value; }
        public byte[] OutPorteDam1ch_2 { get => outPortEDam1Ch2; set => outPortEDam1Ch2 = value; }
        public byte[] OutPorteDam1ch_3 { get => outPortEDam1Ch3; set => outPortEDam1Ch3 = value; }
        public byte[] OutPorteDam1ch_4 { get => outPortEDam1Ch4; set => outPortEDam1Ch4 = value; }
        public byte[] OutPorteDam2ch_1 { get => outPortEDam2Ch1; set => outPortEDam2Ch1 = value; }
        public byte[] OutPorteDam2ch_2 { get => outPortEDam2Ch2; set => outPortEDam2Ch2 = value; }
        public byte[] OutPorteDam2ch_3 { get => outPortEDam2Ch3; set => outPortEDam2Ch3 = value; }
        public byte[] OutPorteDam2ch_4 { get => outPortEDam2Ch4; set => outPortEDam2Ch4 = value; }
        public byte[] OutPorteNetWork { get => outPortNetWork; set => outPortNetWork = value; }

        //コンストラクタ
        public OutPortItem()
        {
            // Each new byte[8] is zero-filled by the runtime, so a fresh item has all 13 × 8 = 104
            // bytes at 0 and no array is null.
            OutPorttype1 = new byte[8];
            OutPorttype2 = new byte[8];
            OutPorttype3 = new byte[8];
            OutPorttype4 = new byte[8];
            OutPorteDam1ch_1 = new byte[8];
            OutPorteDam1ch_2 = new byte[8];
            OutPorteDam1ch_3 = new byte[8];
            OutPorteDam1ch_4 = new byte[8];
            OutPorteDam2ch_1 = new byte[8];
            OutPorteDam2ch_2 = new byte[8];
            OutPorteDam2ch_3 = new byte[8];
            OutPorteDam2ch_4 = new byte[8];
            OutPorteNetWork = new byte[8];
        }
    }

    //ネットワーク設定用サブクラス
    public class NetWorkItem
    {
        /// <summary>
        /// Six groups of four ints follow the same _1 to _4 pattern. Nothing limits their range, so
        /// any int, negative ones included, is stored as given.
        /// </summary>
        private int ip1;
        private int ip2;
        private int ip3;
        private int ip4;
        private int mask1;
        private int mask2;
        private int mask3;
        private int mask4;
        private int gateway1;
        private int gateway2;
        private int gateway3;
        private int gateway4;
        private int dns1Part1;
        private int dns1Part2;
        private int dns1Part3;
        private int dns1Part4;
        private int dns2Part1;
        private int dns2Part2;
        private int dns2Part3;
        private int dns2Part4;
        private int serverIp1;
        private int serverIp2;
        private int serverIp3;
        private int serverIp4;
        private string serverAddressName;

        public int IP_1 { get => ip1; set => ip1 = value; }
        public int IP_2 { get => ip2; set => ip2 = value; }
        public int IP_3 { get => ip3; set => ip3 = value; }
        public int IP_4 { get => ip4; set => ip4 = value; }
        public int MASK_1 { get => mask1; set => mask1 = value; }
        public int MASK_2 { get => mask2; set => mask2 = value; }
        public int MASK_3 { get => mask3; set => mask3 = value; }
        public int MASK_4 { get => mask4; set => mask4 = value; }
        public int GATEWAY_1 { get => gateway1; set => gateway1 = value; }
        public int GATEWAY_2 { get => gateway2; set => gateway2 = value; }
        public int GATEWAY_3 { get => gateway3; set => gateway3 = value; }
        public int GATEWAY_4 { get => gateway4; set => gateway4 = value; }
        public int DNS1_1 { get => dns1Part1; set => dns1Part1 = value; }
        public int DNS1_2 { get => dns1Part2; set => dns1Part2 = value; }
        public int DNS1_3 { get => dns1Part3; set => dns1Part3 = value; }
        public int DNS1_4 { get => dns1Part4; set => dns1Part4 = value; }
        public int DNS2_1 { get => dns2Part1; set => dns2Part1 = value; }
        public int DNS2_2 { get => dns2Part2; set => dns2Part2 = value; }
        public int DNS2_3 { get => dns2Part3; set => dns2Part3 = value; }
        public int DNS2_4 { get => dns2Part4; set => dns2Part4 = value; }
        public int ServerIP_1 { get => serverIp1; set => serverIp1 = value; }
        public int ServerIP_2 { get => serverIp2; set => serverIp2 = value; }
        public int ServerIP_3 { get => serverIp3; set => serverIp3 = value; }
        public int ServerIP_4 { get => serverIp4; set => serverIp4 = value; }
        public string ServerAddressName { get => serverAddressName; set => serverAddressName = value; }

        //コンストラクタ
        public NetWorkItem()
        {
            // These assignments repeat the int default of 0, so every group on a new item reads 0,
            // 0, 0, 0 until set.
            IP_1 = 0; IP_2 = 0; IP_3 = 0; IP_4 = 0;
            MASK_1 = 0; MASK_2 = 0; MASK_3 = 0; MASK_4 = 0;
            GATEWAY_1 = 0; GATEWAY_2 = 0; GATEWAY_3 = 0; GATEWAY_4 = 0;
            DNS1_1 = 0; DNS1_2 = 0; DNS1_3 = 0; DNS1_4 = 0;
            DNS2_1 = 0; DNS2_2 = 0; DNS2_3 = 0; DNS2_4 = 0;
            ServerIP_1 = 0; ServerIP_2 = 0; ServerIP_3 = 0; ServerIP_4 = 0;
            // Set to an empty string rather than left at the string default of null, so a fresh
            // item's Length can be read or the value concatenated without a null check.
            ServerAddressName = "";
        }
    }

    //E-DAM設定用サブクラス
    public class EDamItem
    {
        /// <summary>
        /// Both ids start at 0 and are stored without any range check.
        /// </summary>
        private int channelId;
        private int rs485Id;
        private KeihouItem keihou1;
        private KeihouItem keihou2;
        private KeihouItem keihou3;
        private KeihouItem keihou4;

        public int chID { get => channelId; set => channelId = value; }
        public int RS485ID { get => rs485Id; set => rs485Id = value; }
        public KeihouItem Keihou1 { get => keihou1; set => keihou1 = value; }
        public KeihouItem Keihou2 { get => keihou2; set => keihou2 = value; }
        public KeihouItem Keihou3 { get => keihou3; set => keihou3 = value; }
        public KeihouItem Keihou4 { get => keihou4; set => keihou4 = value; }

        //コンストラクタ
        public EDamItem()
        {
            chID = 0;
            RS485ID = 0;
            // Four separate KeihouItem instances are created, so Keihou1 to Keihou4 are not null
            // on a new item and changing one does not affect the others. A setter can still assign
            // null or one instance shared by two slots.
            Keihou1 = new KeihouItem();
            Keihou2 = new KeihouItem();
            Keihou3 = new KeihouItem();
            Keihou4 = new KeihouItem();
        }
    }

    /// <summary>
    /// Holds a link number with an Effect and an EffColor, and EDamItem owns four of these.
    /// </summary>
    public class KeihouItem
    {
        private int linkNum;
        private Effect effType;
        private EffColor color;

        public int LinkNum { get => linkNum; set => linkNum = value; }
        public Effect EffType { get => effType; set => effType = value; }
        public EffColor Color { get => color; set => color = value; }

        //コンストラクタ
        public KeihouItem()
        {
            // Starting values are LinkNum 0 and the None member of both enums.
            LinkNum = 0;
            EffType = Effect.None;
            Color = EffColor.None;
        }
    }

    //文字アドレス用サブクラス
    public class MoziItem
    {
        /// <summary>
        /// Mozi is not set by the constructor, so it stays null until assigned, unlike
        /// NetWorkItem.ServerAddressName, which starts as an empty string.
        /// </summary>
        private string mozi;
        private MoziColor mColor;
        private StopPoint stopPt;
        private StopTime stopTm;
        private Effect effType;
        private EffColor eColor;
        private bool eDamArea;
        private int num;

        public string Mozi { get => mozi; set => mozi = value; }
        public MoziColor MColor { get => mColor; set => mColor = value; }
        public StopPoint StopPt { get => stopPt; set => stopPt = value; }
        public StopTime StopTm { get => stopTm; set => stopTm = value; }
        public Effect EffType { get => effType; set => effType = value; }
        public EffColor EColor { get => eColor; set => eColor = value; }
        public bool EDamArea { get => eDamArea; set => eDamArea = value; }
        public int Num { get => num; set => num = value; }

        //コンストラクタ
        public MoziItem()
        {
            MColor = MoziColor.None;
            StopPt = StopPoint.None;
            // StopTm is the one enum field of this class not set to a None member; it starts at
            // StopTime.Short.
            StopTm = StopTime.Short;
            EffType = Effect.None;
            EColor = EffColor.None;
            EDamArea = false;
            // Num starts at -1, not the int default of 0, so a check such as Num >= 0 is false for
            // a fresh item.
            Num = -1;
        }
    }

    //行表示用サブクラス
    public class MoziLineItem
    {
        /// <summary>
        /// ID starts at 0 and Direct starts at false.
        /// </summary>
        private int id;
        private bool direct;
        private MoziItem[] items;

        public int ID { get => id; set => id = value; }
        public bool Direct { get => direct; set => direct = value; }
        public MoziItem[] Items { get => items; set => items = value; }

        //コンストラクタ
        public MoziLineItem()
        {
            ID = 0;
            Direct = false;
            // A new line starts with exactly 100 slots, indexed 0 to 99. The setter can replace
            // the array with one of another length, so code reading it cannot rely on 100 after a
            // set.
            Items = new MoziItem[100];
            // A new MoziItem per slot makes each slot a separate object with Num -1, so
            // Items[5].Mozi = "x" changes only slot 5. Without this loop every slot would be null.
            for (int i = 0; i < 100; i++)
                Items[i] = new MoziItem();
        }
    }

    //表示アドレス用のサブクラス
    public class MoziAdmItem
    {
        /// <summary>
        /// ID keeps the int default of 0, since the constructor sets every field except this one.
        /// </summary>
        private int id;
        private int mLineId;
        private AdmType type;
        /// <summary>
        /// This and the other byte fields hold only 0 to 255. Assigning an int needs a cast, and an
        /// unchecked cast wraps; for example, (byte)300 gives 44.
        /// </summary>
        private byte eDamId1;
        private byte eDamId2;
        private EDamType eType;
        private byte segNum;
        private byte commaValue;
        private byte numFSeisu;
        private byte numFSyou;
        //ID
        public int ID { get => id; set => id = value; }
        //文字列ID
        public int MLineID { get => mLineId; set => mLineId = value; }
        //表示種別
        public AdmType Type { get => type; set => type = value; }
        //D1エリアID
        public byte EDamID1 { get => eDamId1; set => eDamId1 = value; }
        //D2エリアID
        public byte EDamID2 { get => eDamId2; set => eDamId2 = value; }
        //エリアタイプ
        public EDamType EType { get => eType; set => eType = value; }
        //セグメント数
        public byte SegNum { get => segNum; set => segNum = value; }
        //小数点
        public byte comma { get => commaValue; set => commaValue = value; }
        //数値下桁
        public byte NumFSeisu { get => numFSeisu; set => numFSeisu = value; }
        //数値上桁
        public byte NumFSyou { get => numFSyou; set => numFSyou = value; }

        //コンストラクタ
        public MoziAdmItem()
        {
            MLineID = 0;
            // Type starts at AdmType.Mozi and EType at EDamType.None, while all numeric fields
            // start at 0.
            Type = AdmType.Mozi;
            EDamID1 = 0;
            EDamID2 = 0;
            EType = EDamType.None;
            SegNum = 0;
            comma = 0;
            NumFSeisu = 0;
            NumFSyou = 0;
        }
    }

    //パターンアドレスクラス
    public class PatternItem
    {
        /// <summary>
        /// ID is not set by the constructor and stays 0.
        /// </summary>
        private int id;
        private int[] items;

        //ID
        public int ID { get => id; set => id = value; }
        //パターン番号
        public int[] Items { get => items; set => items = value; }

        //コンストラクタ
        public PatternItem()
        {
            // A fresh pattern has 20 entries, indexed 0 to 19, all holding 0; new int[20] already
            // zero-fills them before the loop runs.
            Items = new int[20];
            for (int i = 0; i < 20; i++)
                Items[i] = 0;
        }
    }

    //外字アドレスクラス
    public class GaiziItem
    {
        /// <summary>
        /// num is not set by the constructor and stays 0.
        /// </summary>
        private int number;
        private int[] items;

        //外字番号
        public int num { get => number; set => number = value; }
        //外字データ
        public int[] Items { get => items; set => items = value; }

        //コンストラクタ
        public GaiziItem()
        {
            // A new item has 32 ints, all 0. As with the other arrays here, the setter can replace
            // it with an array of another length, or with null.
            Items = new int[32];
            for (int i = 0; i < 32; i++)
                Items[i] = 0;
        }
    }
}
