using System;

namespace SolnoTo.SubClass
{
    //スクロール速度
    public enum ScrollSp { VeryFast, Fast, Normal, Slow, VerySlow }

    //文字色
    public enum MoziColor { None, Red, Green, Orange }

    //エフェクト色
    public enum EffColor { None, Red, Green, Orange }

    //停止位置（モジュール）
    public enum StopPoint { None, Mod1, Mod2, Mod3, Mod4, Mod5, Mod6 }

    //停止時間
    public enum StopTime { Short, Middle, Long, VeryLong }

    //エフェクト
    public enum Effect { None, Blink, Reverse, RevToMozi, RevToBack }

    //表示種別
    public enum AdmType { Mozi, EDam1, EDam2 }

    //E-DAMエリアタイプ
    public enum EDamType { None, Han, Zen, Seg }

    /// <summary>
    /// 1文字のステータスワードのビット。AssistClass の *ToNum が書くビットと同じ。
    /// </summary>
    [Flags]
    public enum StatusBit
    {
        EDamArea = 0x0001,
        EGreen = 0x0008,
        ERed = 0x0010,
        /// <summary>
        /// EOrange is EGreen | ERed (0x08 + 0x10), so HasFlag(EGreen) is also true for orange. The
        /// text colour is the two bits together.
        /// </summary>
        EOrange = 0x0018,
        Reverse = 0x0040,
        RevToBack = 0x0060,
        Blink = 0x0080,
        /// <summary>
        /// RevToMozi (0xC0) is Reverse | Blink, and MOrange is MGreen | MRed, so a single-bit test
        /// can match more than one value.
        /// </summary>
        RevToMozi = 0x00C0,
        Middle = 0x0200,
        Long = 0x0400,
        Mod1 = 0x0800,
        Mod2 = 0x1000,
        Mod4 = 0x2000,
        MGreen = 0x4000,
        MRed = 0x8000,
        MOrange = 0xC000,
    }
}
