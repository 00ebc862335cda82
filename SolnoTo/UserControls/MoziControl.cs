/*
 * Draws one character, or a pair of half-width characters, as a 16×16 grid of 4-pixel LED dots on
 * a 64×64 control, and keeps the pause data a scrolling display reads for it. MoziCreate does the
 * work: it takes colours from the item, looks up glyph data through FontRowsGet (ordinary font
 * rows, or green and red planes for codes in the gaiji range), draws the main bitmap and, for the
 * blink and reverse effects, the overlay bitmap, and then sets the stop position and stop count.
 * The paint handlers only copy these bitmaps, so drawing happens once per MoziCreate and not on
 * every repaint. Blink toggles the overlay, and Stop counts pause ticks against the count
 * MoziCreate set. Direct, when set before MoziCreate, puts the stop position at 0 and keeps the
 * earlier stop count.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using SolnoTo.SubClass;
using SolnoTo.DataSet;

namespace SolnoTo.UserControls
{
    /// <summary>
    /// Shows one character as a 16×16 LED solnoto on a 64×64 pixel surface. The main bitmap is
    /// painted on the control itself. The blink bitmap is painted on pnlFront, which lies over it
    /// and is shown or hidden to make the blink and reverse effects.
    /// </summary>
    public class MoziControl : UserControl
    {
        /// <summary>
        /// Pixel size of one LED dot: 16 dots × 4 = 64, which is the bitmap width and height.
        /// LineDraw and DotDraw also use fixed 1- and 2-pixel parts in the dot shape, so those
        /// would need changing with this value.
        /// </summary>
        private const int MOZI_SIZE = 4;

        /// <summary>
        /// The overlay starts hidden. Blink flips it, and MoziCreate hides it for effects other
        /// than Blink, RevToBack and RevToMozi.
        /// </summary>
        private Panel pnlFront;

        private MoziItem _moziItem;
        /// <summary>
        /// Slot 0 holds the only glyph, or the left one of two half-width characters. Slot 1 holds
        /// the right one or null, and DrawDotLine picks its row layout by whether slot 1 is null.
        /// </summary>
        private FontDataSet.TFONTRow[] _rows;
        /// <summary>
        /// The two bit planes of a gaiji glyph. A set bit lights that colour at the dot, and both
        /// set together give orange. They are filled only for codes that FontRowsGet classes as
        /// gaiji.
        /// </summary>
        private GaiziDataSet.TGaizi_GreenRow _gGreen;
        private GaiziDataSet.TGaizi_RedRow _gRed;
        /// <summary>
        /// Resolved from the item in MoziCreate before drawing, because DrawDotLine reads both when
        /// it chooses brushes.
        /// </summary>
        private Color _moziCol;
        private Color _effCol;

        /// <summary>
        /// Both are 64×64, made once in the constructor, redrawn by each MoziCreate and released in
        /// Dispose.
        /// </summary>
        private Bitmap _mainBmp;
        private Bitmap _blinkBmp;

        /// <summary>
        /// Pixel offset from GetStopX, or 0 in direct mode. It starts at -1, the same value
        /// GetStopX returns for a stop point it does not match.
        /// </summary>
        private int _stopX;
        /// <summary>
        /// Number of Stop calls one pause lasts, and the running count of those calls. The count
        /// goes back to 0 when it reaches the maximum.
        /// </summary>
        private int _stopMax;
        private int _stopCount;
        private bool _direct;

        private IContainer components = null;

        /// <summary>
        /// Besides the designer components, the two bitmaps are released here, but only on an
        /// explicit dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing)
            {
                this._mainBmp.Dispose();
                this._blinkBmp.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Both paint handlers are hooked here. The overlay panel starts hidden at the origin,
        /// larger than the 64×64 control so it covers all of it.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlFront = new Panel();
            this.SuspendLayout();
            // 
            // pnlFront
            // 
            this.pnlFront.Location = new Point(0, 0);
            this.pnlFront.Margin = new Padding(0);
            this.pnlFront.Name = "pnlFront";
            this.pnlFront.Size = new Size(80, 80);
            this.pnlFront.TabIndex = 0;
            this.pnlFront.Visible = false;
            this.pnlFront.Paint += new PaintEventHandler(this.pnlFront_Paint);
            // 
            // MoziControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.Black;
            this.Controls.Add(this.pnlFront);
            this.Margin = new Padding(0);
            this.Name = "MoziControl";
            this.Size = new Size(64, 64);
            this.Paint += new PaintEventHandler(this.MoziControl_Paint);
            this.ResumeLayout(false);
        }

        #region コンストラクタ

        /// <summary>
        /// Bitmaps are allocated here and reused, so MoziCreate only clears and redraws them.
        /// </summary>
        public MoziControl()
        {
            InitializeComponent();

            this._moziItem = null;
            // Two slots, so two half-width characters can share the 16-dot width.
            this._rows = new FontDataSet.TFONTRow[2];
            this._gGreen = null;
            this._gRed = null;
            this._moziCol = Color.Black;
            this._effCol = Color.Black;
            this._mainBmp = new Bitmap(64, 64);
            this._blinkBmp = new Bitmap(64, 64);
            this._stopX = -1;
            this._stopCount = 0;
            this._stopMax = 0;
            this._direct = false;
        }

        #endregion

        #region 公開メソッド

        /// <summary>
        /// コントロール生成
        /// </summary>
        public void MoziCreate(MoziItem item, ScrollSp sp, bool dFlag)
        {
            // With a null item nothing is redrawn. The bitmaps keep the previous glyph, and the
            // stop values stay unchanged.
            this._moziItem = item;

            if (this._moziItem != null)
            {
                // Colours come first because DrawDotLine uses them to build its brushes.
                this._moziCol = GetMoziColor();
                this._effCol = GetEffColor();

                // This must run before drawing, since it fills _rows or the gaiji planes that the
                // draw methods read.
                var isGaizi = FontRowsGet();

                using (var g = Graphics.FromImage(this._mainBmp))
                {
                    // The clear is needed because the bitmap is reused: DrawGaiLine paints only
                    // lit dots, so without it the earlier glyph would show through.
                    g.Clear(Color.Black);

                    if (isGaizi)
                        DrawGaiLine(dFlag, g);
                    else
                        DrawDotLine(true, dFlag, g);

                    // Queues a repaint, and MoziControl_Paint then copies the new bitmap.
                    Invalidate();
                }

                // Only these effects use the overlay frame. For the others it is hidden, so that no
                // frame of an earlier character covers this one.
                if (this._moziItem.EffType == Effect.Blink ||
                    this._moziItem.EffType == Effect.RevToBack ||
                    this._moziItem.EffType == Effect.RevToMozi)
                {
                    // For a gaiji the overlay frame is only cleared to black, since DrawDotLine is
                    // skipped.
                    using (var g = Graphics.FromImage(this._blinkBmp))
                    {
                        g.Clear(Color.Black);

                        if (!isGaizi)
                            DrawDotLine(false, dFlag, g);

                        this.pnlFront.Invalidate();
                    }
                }
                else
                    this.pnlFront.Visible = false;

                // Direct mode sets the stop position to 0 and leaves _stopMax as the last
                // non-direct call, or the constructor, left it.
                if (this._direct)
                {
                    this._stopX = 0;
                }
                else
                {
                    // Example: StopPt Mod2 with StopTm Short at Normal speed gives _stopX = 64 and
                    // _stopMax = 25.
                    this._stopX = GetStopX(this._moziItem.StopPt);
                    this._stopMax = GetStopTime(this._moziItem.StopTm, sp);
                }
            }
        }

        /// <summary>
        /// 点滅エフェクト用
        /// </summary>
        public void Blink()
        {
            // With Effect.Blink, the hidden overlay shows the main frame in the character colour,
            // and the shown overlay shows the same dots in the effect colour. Each call switches
            // between the two. Other effects are left unchanged.
            if (this._moziItem != null &&
               (this._moziItem.EffType == Effect.Blink ||
                this._moziItem.EffType == Effect.RevToBack ||
                this._moziItem.EffType == Effect.RevToMozi))
                this.pnlFront.Visible = !this.pnlFront.Visible;
        }

        /// <summary>
        /// 停止時間
        /// </summary>
        public bool Stop()
        {
            // Returns true while the pause lasts and false on the call that reaches _stopMax, then
            // starts over. Example: with _stopMax 25, calls 1 to 24 return true and call 25
            // returns false.
            this._stopCount++;

            if (_stopCount == _stopMax)
            {
                this._stopCount = 0;
                return false;
            }
            else
                return true;
        }

        public int StopX 
        {
            get { return this._stopX; }
        }

        /// <summary>
        /// Gives a full-width space when no item has been set.
        /// </summary>
        public string M 
        {
            get 
            {
                if (this._moziItem == null)
                    return "　";
                else
                    return this._moziItem.Mozi;
            }
        }

        public bool Direct
        {
            get { return this._direct; }
            set { this._direct = value; }
        }

        #endregion

        #region プライベート メソッド

        /// <summary>
        /// X軸の座標を取得
        /// </summary>
        private int GetStopX(StopPoint sp)
        {
            // Each stop point is 16 dots, or 64 pixels, further on. Example: Mod3 gives 4 × 32 =
            // 128, two character widths. A value outside Mod1 to Mod6 leaves -1.
            int result = -1;

            switch (sp)
            {
                case StopPoint.Mod1:
                    result = MOZI_SIZE * 0;
                    break;
                case StopPoint.Mod2:
                    result = MOZI_SIZE * 16;
                    break;
                case StopPoint.Mod3:
                    result = MOZI_SIZE * 32;
                    break;
                case StopPoint.Mod4:
                    result = MOZI_SIZE * 48;
                    break;
                case StopPoint.Mod5:
                    result = MOZI_SIZE * 64;
                    break;
                case StopPoint.Mod6:
                    result = MOZI_SIZE * 80;
                    break;
            }

            return result;
        }

        /// <summary>
        /// スクロールの停止時間を取得
        /// </summary>
        private int GetStopTime(StopTime st, ScrollSp sp)
        {
            // The result counts Stop calls, so a faster scroll speed needs more calls for a
            // similar pause. Across speeds, VeryLong is double Long and Short is a tenth of
            // VeryLong. Middle is Long halved and rounded up where needed, so 62.5 becomes 63 and
            // 47.5 becomes 48. Any combination not listed gives 0.
            int result = 0;

            if (st == StopTime.VeryLong)
            {
                switch (sp)
                {
                    case ScrollSp.VeryFast:
                        result = 800;
                        break;
                    case ScrollSp.Fast:
                        result = 400;
                        break;
                    case ScrollSp.Normal:
                        result = 250;
                        break;
                    case ScrollSp.Slow:
                        result = 200;
                        break;
                    case ScrollSp.VerySlow:
                        result = 190;
                        break;
                }
            }
            else if (st == StopTime.Long)
            {
                switch (sp)
                {
                    case ScrollSp.VeryFast:
                        result = 400;
                        break;
                    case ScrollSp.Fast:
                        result = 200;
                        break;
                    case ScrollSp.Normal:
                        result = 125;
                        break;
                    case ScrollSp.Slow:
                        result = 100;
                        break;
                    case ScrollSp.VerySlow:
                        result = 95;
                        break;
                }
            }
            else if (st == StopTime.Middle)
            {
                switch (sp)
                {
                    case ScrollSp.VeryFast:
                        result = 200;
                        break;
                    case ScrollSp.Fast:
                        result = 100;
                        break;
                    case ScrollSp.Normal:
                        result = 63;
                        break;
                    case ScrollSp.Slow:
                        result = 50;
                        break;
                    case ScrollSp.VerySlow:
                        result = 48;
                        break;
                }
            }
            else if (st == StopTime.Short)
            {
                switch (sp)
                {
                    case ScrollSp.VeryFast:
                        result = 80;
                        break;
                    case ScrollSp.Fast:
                        result = 40;
                        break;
                    case ScrollSp.Normal:
                        result = 25;
                        break;
                    case ScrollSp.Slow:
                        result = 20;
                        break;
                    case ScrollSp.VerySlow:
                        result = 19;
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// ドットデータを取得
        /// </summary>
        private bool FontRowsGet()
        {
            // The character is looked up by its Shift_JIS byte code, so glyph lookup depends on
            // this encoding being available.
            var sjis = Encoding.GetEncoding("Shift_JIS");
            var moji = sjis.GetBytes(this._moziItem.Mozi);
            // A lone one-byte character is followed by a zero byte, so that after the reversal
            // moji[1] holds it and asc is read from two bytes.
            if (moji.Length == 1) moji = new byte[] { moji[0], 0 };

            // BitConverter reads the low byte first on little-endian machines, so reversing puts
            // the first Shift_JIS byte in the high half. Example: bytes 0x82 0xA0 become 0xA0
            // 0x82, giving asc = 0x82A0. One byte 0x41 gives asc = 0x4100.
            Array.Reverse(moji);
            var asc = BitConverter.ToUInt16(moji, 0);

            // Codes inside this closed range take the two-colour gaiji tables; all others take the
            // font table.
            bool isGaizi = (asc >= 0xF080 && asc <= 0xF0E3);

            if (isGaizi)
            {
                this._gGreen = AssistClass.GetGaiGreenRow(asc);
                this._gRed = AssistClass.GetGaiRedRow(asc);
            }
            else
            {
                // Two characters, each one byte, share the 16-dot width. Example: bytes 0x41 0x42
                // are reversed to 0x42 0x41, so moji[1] = 0x41 fills the left slot and moji[0] =
                // 0x42 the right.
                if (this._moziItem.Mozi.Length == 2)
                {
                    this._rows[0] = AssistClass.GetFontRow(moji[1]);
                    this._rows[1] = AssistClass.GetFontRow(moji[0]);
                }
                else
                {
                    // 2バイト文字かどうか
                    int length = sjis.GetByteCount(this._moziItem.Mozi);
                    // No right half of an earlier pair is left for a single character.
                    this._rows[1] = null;

                    // A one-byte character is looked up by its own byte, which after the padding
                    // and reversal sits in moji[1]. A two-byte character is looked up by the
                    // combined code asc.
                    if (length == 1)
                        this._rows[0] = AssistClass.GetFontRow(moji[1]);
                    else
                        this._rows[0] = AssistClass.GetFontRow(asc);
                }
            }

            return isGaizi;
        }

        /// <summary>
        /// ドットラインの描画
        /// </summary>
        private void DrawDotLine(bool mainFrame, bool dFlag, Graphics g)
        {
            // Dots marked '1' in a row use mainBrush and the others use effBrush, so both brushes
            // paint every cell of the 16×16 grid.
            Brush mainBrush = null;
            Brush effBrush = null;

            // Main frame: None and Blink draw character-coloured dots on black. Every other effect
            // draws the reversed image: effect-coloured dots on a character-coloured ground.
            if (mainFrame)
            {
                if (this._moziItem.EffType == Effect.None || 
                    this._moziItem.EffType == Effect.Blink)
                {
                    mainBrush = new SolidBrush(this._moziCol);
                    effBrush = new SolidBrush(Color.Black);
                }
                else
                {
                    mainBrush = new SolidBrush(this._effCol);
                    effBrush = new SolidBrush(this._moziCol);
                }
            }
            else
            {
                // Overlay frame: Blink and RevToBack draw effect-coloured dots on black, while
                // RevToMozi draws black dots on a character-coloured ground. Each Blink toggle
                // then swaps between this and the main frame.
                if (this._moziItem.EffType == Effect.Blink)
                {
                    mainBrush = new SolidBrush(this._effCol);
                    effBrush = new SolidBrush(Color.Black);
                }
                else
                {
                    if (this._moziItem.EffType == Effect.RevToMozi)
                    {
                        // 黒
                        mainBrush = new SolidBrush(Color.Black);
                        effBrush = new SolidBrush(this._moziCol);
                    }
                    else
                    {
                        mainBrush = new SolidBrush(this._effCol);
                        effBrush = new SolidBrush(Color.Black);
                    }
                }
            }

            // A null right slot means one glyph fills the full width. Otherwise two 8-dot
            // half-width glyphs are joined side by side.
            if (this._rows[1] == null)
            {
                if (dFlag)
                {
                    // With dFlag set, the glyph is drawn a quarter turn counter-clockwise, using
                    // the rows that GetDirectionZen builds.
                    string[] str = GetDirectionZen();

                    LineDraw(str[0], 0, g, mainBrush, effBrush);
                    LineDraw(str[1], MOZI_SIZE * 1, g, mainBrush, effBrush);
                    LineDraw(str[2], MOZI_SIZE * 2, g, mainBrush, effBrush);
                    LineDraw(str[3], MOZI_SIZE * 3, g, mainBrush, effBrush);
                    LineDraw(str[4], MOZI_SIZE * 4, g, mainBrush, effBrush);
                    LineDraw(str[5], MOZI_SIZE * 5, g, mainBrush, effBrush);
                    LineDraw(str[6], MOZI_SIZE * 6, g, mainBrush, effBrush);
                    LineDraw(str[7], MOZI_SIZE * 7, g, mainBrush, effBrush);
                    LineDraw(str[8], MOZI_SIZE * 8, g, mainBrush, effBrush);
                    LineDraw(str[9], MOZI_SIZE * 9, g, mainBrush, effBrush);
                    LineDraw(str[10], MOZI_SIZE * 10, g, mainBrush, effBrush);
                    LineDraw(str[11], MOZI_SIZE * 11, g, mainBrush, effBrush);
                    LineDraw(str[12], MOZI_SIZE * 12, g, mainBrush, effBrush);
                    LineDraw(str[13], MOZI_SIZE * 13, g, mainBrush, effBrush);
                    LineDraw(str[14], MOZI_SIZE * 14, g, mainBrush, effBrush);
                    LineDraw(str[15], MOZI_SIZE * 15, g, mainBrush, effBrush);
                }
                else
                {
                    // The binary string puts bit 15 first, so it becomes the leftmost dot.
                    // Example: R0 = 0x8001 gives "1000000000000001", which lights columns 0 and
                    // 15. PadLeft keeps short values at 16 places.
                    LineDraw(Convert.ToString(this._rows[0].R0, 2).PadLeft(16, '0'), 0, g, mainBrush, effBrush);
                    LineDraw(Convert.ToString(this._rows[0].R1, 2).PadLeft(16, '0'), MOZI_SIZE * 1, g, mainBrush, effBrush);
                    LineDraw(Convert.ToString(this._rows[0].R2, 2).PadLeft(16, '0'), MOZI_SIZE * 2, g, mainBrush, effBrush);
                    LineDraw(Convert.ToString(this._rows[0].R3, 2).PadLeft(16, '0'), MOZI_SIZE * 3, g, mainBrush, effBrush);
                    LineDraw(Convert.ToString(this._rows[0].R4, 2).PadLeft(16, '0'), MOZI_SIZE * 4, g, mainBrush, effBrush);
                    LineDraw(Convert.ToString(this._rows[0].R5, 2).PadLeft(16, '0'), MOZI_SIZE * 5, g, mainBrush, effBrush);
                    LineDraw(Convert.ToString(this._rows[0].R6, 2).PadLeft(16, '0'), MOZI_SIZE * 6, g, mainBrush, effBrush);
                    LineDraw(Convert.ToString(this._rows[0].R7, 2).PadLeft(16, '0'), MOZI_SIZE * 7, g, mainBrush, effBrush);
                    LineDraw(Convert.ToString(this._rows[0].R8, 2).PadLeft(16, '0'), MOZI_SIZE * 8, g, mainBrush, effBrush);
                    LineDraw(Convert.ToString(this._rows[0].R9, 2).PadLeft(16, '0'), MOZI_SIZE * 9, g, mainBrush, effBrush);
                    LineDraw(Convert.ToString(this._rows[0].R10, 2).PadLeft(16, '0'), MOZI_SIZE * 10, g, mainBrush, effBrush);
                    LineDraw(Convert.ToString(this._rows[0].R11, 2).PadLeft(16, '0'), MOZI_SIZE * 11, g, mainBrush, effBrush);
                    LineDraw(Convert.ToString(this._rows[0].R12, 2).PadLeft(16, '0'), MOZI_SIZE * 12, g, mainBrush, effBrush);
                    LineDraw(Convert.ToString(this._rows[0].R13, 2).PadLeft(16, '0'), MOZI_SIZE * 13, g, mainBrush, effBrush);
                    LineDraw(Convert.ToString(this._rows[0].R14, 2).PadLeft(16, '0'), MOZI_SIZE * 14, g, mainBrush, effBrush);
                    LineDraw(Convert.ToString(this._rows[0].R15, 2).PadLeft(16, '0'), MOZI_SIZE * 15, g, mainBrush, effBrush);
                }
            }
            else
            {
                    // Each half takes 8 places. Example: left 0x3C and right 0x18 give "00111100"
                    // + "00011000", one 16-dot row.
                    LineDraw(Convert.ToString(this._rows[0].R0, 2).PadLeft(8, '0') + Convert.ToString(this._rows[1].R0, 2).PadLeft(8, '0'), 0, g, mainBrush, effBrush);
                    LineDraw(Convert.ToString(this._rows[0].R1, 2).PadLeft(8, '0') + Convert.ToString(this._rows[1].R1, 2).PadLeft(8, '0'), MOZI_SIZE * 1, g, mainBrush, effBrush);
                    LineDraw(Convert.ToString(this._rows[0].R2, 2).PadLeft(8, '0') + Convert.ToString(this._rows[1].R2, 2).PadLeft(8, '0'), MOZI_SIZE * 2, g, mainBrush, effBrush);
                    LineDraw(Convert.ToString(this._rows[0].R3, 2).PadLeft(8, '0') + Convert.ToString(this._rows[1].R3, 2).PadLeft(8, '0'), MOZI_SIZE * 3, g, mainBrush, effBrush);
                    LineDraw(Convert.ToString(this._rows[0].R4, 2).PadLeft(8, '0') + Convert.ToString(this._rows[1].R4, 2).PadLeft(8, '0'), MOZI_SIZE * 4, g, mainBrush, effBrush);
                    LineDraw(Convert.ToString(this._rows[0].R5, 2).PadLeft(8, '0') + Convert.ToString(this._rows[1].R5, 2).PadLeft(8, '0'), MOZI_SIZE * 5, g, mainBrush, effBrush);
                    LineDraw(Convert.ToString(this._rows[0].R6, 2).PadLeft(8, '0') + Convert.ToString(this._rows[1].R6, 2).PadLeft(8, '0'), MOZI_SIZE * 6, g, mainBrush, effBrush);
                    LineDraw(Convert.ToString(this._rows[0].R7, 2).PadLeft(8, '0') + Convert.ToString(this._rows[1].R7, 2).PadLeft(8, '0'), MOZI_SIZE * 7, g, mainBrush, effBrush);
                    LineDraw(Convert.ToString(this._rows[0].R8, 2).PadLeft(8, '0') + Convert.ToString(this._rows[1].R8, 2).PadLeft(8, '0'), MOZI_SIZE * 8, g, mainBrush, effBrush);
                    LineDraw(Convert.ToString(this._rows[0].R9, 2).PadLeft(8, '0') + Convert.ToString(this._rows[1].R9, 2).PadLeft(8, '0'), MOZI_SIZE * 9, g, mainBrush, effBrush);
                    LineDraw(Convert.ToString(this._rows[0].R10, 2).PadLeft(8, '0') + Convert.ToString(this._rows[1].R10, 2).PadLeft(8, '0'), MOZI_SIZE * 10, g, mainBrush, effBrush);
                    LineDraw(Convert.ToString(this._rows[0].R11, 2).PadLeft(8, '0') + Convert.ToString(this._rows[1].R11, 2).PadLeft(8, '0'), MOZI_SIZE * 11, g, mainBrush, effBrush);
                    LineDraw(Convert.ToString(this._rows[0].R12, 2).PadLeft(8, '0') + Convert.ToString(this._rows[1].R12, 2).PadLeft(8, '0'), MOZI_SIZE * 12, g, mainBrush, effBrush);
                    LineDraw(Convert.ToString(this._rows[0].R13, 2).PadLeft(8, '0') + Convert.ToString(this._rows[1].R13, 2).PadLeft(8, '0'), MOZI_SIZE * 13, g, mainBrush, effBrush);
                    LineDraw(Convert.ToString(this._rows[0].R14, 2).PadLeft(8, '0') + Convert.ToString(this._rows[1].R14, 2).PadLeft(8, '0'), MOZI_SIZE * 14, g, mainBrush, effBrush);
                    LineDraw(Convert.ToString(this._rows[0].R15, 2).PadLeft(8, '0') + Convert.ToString(this._rows[1].R15, 2).PadLeft(8, '0'), MOZI_SIZE * 15, g, mainBrush, effBrush);
            }

            // Brushes are created per call and released here, after all 16 rows are drawn.
            mainBrush.Dispose();
            effBrush.Dispose();
        }

        /// <summary>
        /// ラインの描画
        /// </summary>
        private void DrawGaiLine(bool dFlag, Graphics g)
        {
            // Plane rows as 16-place binary strings, bit 15 first, so they index by column like
            // LineDraw input.
            string[] str1 = new string[16];
            string[] str2 = new string[16];

            str1[0] = Convert.ToString(this._gGreen.R0, 2).PadLeft(16, '0');
            str1[1] = Convert.ToString(this._gGreen.R1, 2).PadLeft(16, '0');
            str1[2] = Convert.ToString(this._gGreen.R2, 2).PadLeft(16, '0');
            str1[3] = Convert.ToString(this._gGreen.R3, 2).PadLeft(16, '0');
            str1[4] = Convert.ToString(this._gGreen.R4, 2).PadLeft(16, '0');
            str1[5] = Convert.ToString(this._gGreen.R5, 2).PadLeft(16, '0');
            str1[6] = Convert.ToString(this._gGreen.R6, 2).PadLeft(16, '0');
            str1[7] = Convert.ToString(this._gGreen.R7, 2).PadLeft(16, '0');
            str1[8] = Convert.ToString(this._gGreen.R8, 2).PadLeft(16, '0');
            str1[9] = Convert.ToString(this._gGreen.R9, 2).PadLeft(16, '0');
            str1[10] = Convert.ToString(this._gGreen.R10, 2).PadLeft(16, '0');
            str1[11] = Convert.ToString(this._gGreen.R11, 2).PadLeft(16, '0');
            str1[12] = Convert.ToString(this._gGreen.R12, 2).PadLeft(16, '0');
            str1[13] = Convert.ToString(this._gGreen.R13, 2).PadLeft(16, '0');
            str1[14] = Convert.ToString(this._gGreen.R14, 2).PadLeft(16, '0');
            str1[15] = Convert.ToString(this._gGreen.R15, 2).PadLeft(16, '0');

            str2[0] = Convert.ToString(this._gRed.R0, 2).PadLeft(16, '0');
            str2[1] = Convert.ToString(this._gRed.R1, 2).PadLeft(16, '0');
            str2[2] = Convert.ToString(this._gRed.R2, 2).PadLeft(16, '0');
            str2[3] = Convert.ToString(this._gRed.R3, 2).PadLeft(16, '0');
            str2[4] = Convert.ToString(this._gRed.R4, 2).PadLeft(16, '0');
            str2[5] = Convert.ToString(this._gRed.R5, 2).PadLeft(16, '0');
            str2[6] = Convert.ToString(this._gRed.R6, 2).PadLeft(16, '0');
            str2[7] = Convert.ToString(this._gRed.R7, 2).PadLeft(16, '0');
            str2[8] = Convert.ToString(this._gRed.R8, 2).PadLeft(16, '0');
            str2[9] = Convert.ToString(this._gRed.R9, 2).PadLeft(16, '0');
            str2[10] = Convert.ToString(this._gRed.R10, 2).PadLeft(16, '0');
            str2[11] = Convert.ToString(this._gRed.R11, 2).PadLeft(16, '0');
            str2[12] = Convert.ToString(this._gRed.R12, 2).PadLeft(16, '0');
            str2[13] = Convert.ToString(this._gRed.R13, 2).PadLeft(16, '0');
            str2[14] = Convert.ToString(this._gRed.R14, 2).PadLeft(16, '0');
            str2[15] = Convert.ToString(this._gRed.R15, 2).PadLeft(16, '0');

            // The gaiji colours are fixed and do not use the item's character or effect colours.
            Brush gBrush = new SolidBrush(Color.Lime);
            Brush rBrush = new SolidBrush(Color.Red);
            Brush oBrush = new SolidBrush(Color.Orange);

            if (dFlag)
            {
                // Both planes must be rotated the same way, so their dots still line up cell by
                // cell.
                string[] strR = GetDirectionGai(str1);
                string[] strL = GetDirectionGai(str2);

                for (int y = 0; y < 16; y++)
                    for (int x = 0; x < 16; x++)
                    {
                        // Green alone gives lime, red alone gives red and both give orange. A dot
                        // lit in neither plane is skipped and stays black from the clear in
                        // MoziCreate.
                        if (strR[y][x] == '1' && strL[y][x] == '0')
                            DotDraw(MOZI_SIZE * x, MOZI_SIZE * y, g, gBrush);
                        else if (strR[y][x] == '0' && strL[y][x] == '1')
                            DotDraw(MOZI_SIZE * x, MOZI_SIZE * y, g, rBrush);
                        else if (strR[y][x] == '1' && strL[y][x] == '1')
                            DotDraw(MOZI_SIZE * x, MOZI_SIZE * y, g, oBrush);
                    }
            }
            else
            {
                for (int y = 0; y < 16; y++)
                    for (int x = 0; x < 16; x++)
                    {
                        if (str1[y][x] == '1' && str2[y][x] == '0')
                            DotDraw(MOZI_SIZE * x, MOZI_SIZE * y, g, gBrush);
                        else if (str1[y][x] == '0' && str2[y][x] == '1')
                            DotDraw(MOZI_SIZE * x, MOZI_SIZE * y, g, rBrush);
                        else if (str1[y][x] == '1' && str2[y][x] == '1')
                            DotDraw(MOZI_SIZE * x, MOZI_SIZE * y, g, oBrush);
                    }
            }

            // Released after both loops, so all three brushes stay valid for every dot.
            gBrush.Dispose();
            rBrush.Dispose();
            oBrush.Dispose();
        }

        /// <summary>
        /// 一行描画
        /// </summary>
        private void LineDraw(string str, int y, Graphics g, Brush b1, Brush b2)
        {
            // x moves one cell per character, so index i is drawn at pixel column 4 × i.
            int x = 0;

            for (int i = 0; i < 16; i++)
            {
                if (str[i] == '1')
                {
                    // A 2×4 centre bar plus 1×2 side bars fills the 4×4 cell but leaves its four
                    // corner pixels unpainted, which gives the rounded LED look.
                    g.FillRectangle(b1, x + 1, y, MOZI_SIZE - 2, MOZI_SIZE);
                    g.FillRectangle(b1, x, y + 1, 1, 2);
                    g.FillRectangle(b1, x + (MOZI_SIZE - 1), y + 1, 1, 2);
                }
                else
                {
                    // Unlit dots are still painted, with the background brush, so reversed frames
                    // get a coloured ground with black gaps between dots.
                    g.FillRectangle(b2, x + 1, y, MOZI_SIZE - 2, MOZI_SIZE);
                    g.FillRectangle(b2, x, y + 1, 1, 2);
                    g.FillRectangle(b2, x + (MOZI_SIZE - 1), y + 1, 1, 2);
                }

                x += MOZI_SIZE;
            }
        }

        /// <summary>
        /// ドットの描画
        /// </summary>
        private void DotDraw(int x, int y, Graphics g, Brush b)
        {
            // Same cell shape as LineDraw, but only the given brush is drawn and nothing is
            // painted for an unlit dot.
            g.FillRectangle(b, x + 1, y, MOZI_SIZE -2, MOZI_SIZE);
            g.FillRectangle(b, x, y + 1, 1, 2);
            g.FillRectangle(b, x + (MOZI_SIZE - 1), y + 1, 1, 2);
        }

        /// <summary>
        /// フォントの文字色を取得
        /// </summary>
        private Color GetMoziColor()
        {
            // Green maps to Lime, the full-brightness green. Any value not listed gives black.
            Color result = Color.Black;

            switch (this._moziItem.MColor)
            {
                case MoziColor.Red:
                    result = Color.Red;
                    break;
                case MoziColor.Green:
                    result = Color.Lime;
                    break;
                case MoziColor.Orange:
                    result = Color.Orange;
                    break;
            }

            return result;
        }

        /// <summary>
        /// エフェクトの文字色を取得
        /// </summary>
        private Color GetEffColor()
        {
            // Uses the same mapping as GetMoziColor, but applied to the effect colour. Any value
            // not listed gives black.
            Color result = Color.Black;

            switch (this._moziItem.EColor)
            {
                case EffColor.Red:
                    result = Color.Red;
                    break;
                case EffColor.Green:
                    result = Color.Lime;
                    break;
                case EffColor.Orange:
                    result = Color.Orange;
                    break;
            }

            return result;
        }

        /// <summary>
        /// 漢字を変換
        /// </summary>
        private string[] GetDirectionZen()
        {
            // Reads the 16 rows of slot 0 only, so it serves the full-width case.
            var str = new string[16];

            var r1 = Convert.ToString(this._rows[0].R0, 2).PadLeft(16, '0');
            var r2 = Convert.ToString(this._rows[0].R1, 2).PadLeft(16, '0');
            var r3 = Convert.ToString(this._rows[0].R2, 2).PadLeft(16, '0');
            var r4 = Convert.ToString(this._rows[0].R3, 2).PadLeft(16, '0');
            var r5 = Convert.ToString(this._rows[0].R4, 2).PadLeft(16, '0');
            var r6 = Convert.ToString(this._rows[0].R5, 2).PadLeft(16, '0');
            var r7 = Convert.ToString(this._rows[0].R6, 2).PadLeft(16, '0');
            var r8 = Convert.ToString(this._rows[0].R7, 2).PadLeft(16, '0');
            var r9 = Convert.ToString(this._rows[0].R8, 2).PadLeft(16, '0');
            var r10 = Convert.ToString(this._rows[0].R9, 2).PadLeft(16, '0');
            var r11 = Convert.ToString(this._rows[0].R10, 2).PadLeft(16, '0');
            var r12 = Convert.ToString(this._rows[0].R11, 2).PadLeft(16, '0');
            var r13 = Convert.ToString(this._rows[0].R12, 2).PadLeft(16, '0');
            var r14 = Convert.ToString(this._rows[0].R13, 2).PadLeft(16, '0');
            var r15 = Convert.ToString(this._rows[0].R14, 2).PadLeft(16, '0');
            var r16 = Convert.ToString(this._rows[0].R15, 2).PadLeft(16, '0');

            // Output row i, column j takes input row j, column 15 - i. The top row read right to
            // left becomes the left column read top to bottom. Example: a dot at input row 0,
            // column 0 ends at output row 15, column 0.
            for (int i = 0; i < 16; i++)
            {
                var sb = new StringBuilder();

                sb.Append(r1[15 - i].ToString());
                sb.Append(r2[15 - i].ToString());
                sb.Append(r3[15 - i].ToString());
                sb.Append(r4[15 - i].ToString());
                sb.Append(r5[15 - i].ToString());
                sb.Append(r6[15 - i].ToString());
                sb.Append(r7[15 - i].ToString());
                sb.Append(r8[15 - i].ToString());
                sb.Append(r9[15 - i].ToString());
                sb.Append(r10[15 - i].ToString());
                sb.Append(r11[15 - i].ToString());
                sb.Append(r12[15 - i].ToString());
                sb.Append(r13[15 - i].ToString());
                sb.Append(r14[15 - i].ToString());
                sb.Append(r15[15 - i].ToString());
                sb.Append(r16[15 - i].ToString());

                str[i] = sb.ToString();
            }

            return str;
        }

        /// <summary>
        /// Applies the same quarter turn as GetDirectionZen, to 16 prepared 16-place strings; each
        /// gaiji plane is passed through it separately.
        /// </summary>
        private string[] GetDirectionGai(string[] arr)
        {
            var str = new string[16];

            for (int i = 0; i < 16; i++)
            {
                var sb = new StringBuilder();

                sb.Append(arr[0][15 - i].ToString());
                sb.Append(arr[1][15 - i].ToString());
                sb.Append(arr[2][15 - i].ToString());
                sb.Append(arr[3][15 - i].ToString());
                sb.Append(arr[4][15 - i].ToString());
                sb.Append(arr[5][15 - i].ToString());
                sb.Append(arr[6][15 - i].ToString());
                sb.Append(arr[7][15 - i].ToString());
                sb.Append(arr[8][15 - i].ToString());
                sb.Append(arr[9][15 - i].ToString());
                sb.Append(arr[10][15 - i].ToString());
                sb.Append(arr[11][15 - i].ToString());
                sb.Append(arr[12][15 - i].ToString());
                sb.Append(arr[13][15 - i].ToString());
                sb.Append(arr[14][15 - i].ToString());
                sb.Append(arr[15][15 - i].ToString());

                str[i] = sb.ToString();
            }

            return str;
        }

        /// <summary>
        /// 漢字を変換
        /// </summary>
        private string[] GetDirectionHan()
        {
            // Needs both slots of _rows filled, as they are when the item holds two characters.
            var str = new string[16];

            // Each row joins two 8-place halves before the turn, so the pair rotates as one 16×16
            // block.
            var r1 = Convert.ToString(this._rows[0].R0, 2).PadLeft(8, '0') + Convert.ToString(this._rows[1].R0, 2).PadLeft(8, '0');
            var r2 = Convert.ToString(this._rows[0].R1, 2).PadLeft(8, '0') + Convert.ToString(this._rows[1].R1, 2).PadLeft(8, '0');
            var r3 = Convert.ToString(this._rows[0].R2, 2).PadLeft(8, '0') + Convert.ToString(this._rows[1].R2, 2).PadLeft(8, '0');
            var r4 = Convert.ToString(this._rows[0].R3, 2).PadLeft(8, '0') + Convert.ToString(this._rows[1].R3, 2).PadLeft(8, '0');
            var r5 = Convert.ToString(this._rows[0].R4, 2).PadLeft(8, '0') + Convert.ToString(this._rows[1].R4, 2).PadLeft(8, '0');
            var r6 = Convert.ToString(this._rows[0].R5, 2).PadLeft(8, '0') + Convert.ToString(this._rows[1].R5, 2).PadLeft(8, '0');
            var r7 = Convert.ToString(this._rows[0].R6, 2).PadLeft(8, '0') + Convert.ToString(this._rows[1].R6, 2).PadLeft(8, '0');
            var r8 = Convert.ToString(this._rows[0].R7, 2).PadLeft(8, '0') + Convert.ToString(this._rows[1].R7, 2).PadLeft(8, '0');
            var r9 = Convert.ToString(this._rows[0].R8, 2).PadLeft(8, '0') + Convert.ToString(this._rows[1].R8, 2).PadLeft(8, '0');
            var r10 = Convert.ToString(this._rows[0].R9, 2).PadLeft(8, '0') + Convert.ToString(this._rows[1].R9, 2).PadLeft(8, '0');
            var r11 = Convert.ToString(this._rows[0].R10, 2).PadLeft(8, '0') + Convert.ToString(this._rows[1].R10, 2).PadLeft(8, '0');
            var r12 = Convert.ToString(this._rows[0].R11, 2).PadLeft(8, '0') + Convert.ToString(this._rows[1].R11, 2).PadLeft(8, '0');
            var r13 = Convert.ToString(this._rows[0].R12, 2).PadLeft(8, '0') + Convert.ToString(this._rows[1].R12, 2).PadLeft(8, '0');
            var r14 = Convert.ToString(this._rows[0].R13, 2).PadLeft(8, '0') + Convert.ToString(this._rows[1].R13, 2).PadLeft(8, '0');
            var r15 = Convert.ToString(this._rows[0].R14, 2).PadLeft(8, '0') + Convert.ToString(this._rows[1].R14, 2).PadLeft(8, '0');
            var r16 = Convert.ToString(this._rows[0].R15, 2).PadLeft(8, '0') + Convert.ToString(this._rows[1].R15, 2).PadLeft(8, '0');

            for (int i = 0; i < 16; i++)
            {
                var sb = new StringBuilder();

                sb.Append(r1[15 - i].ToString());
                sb.Append(r2[15 - i].ToString());
                sb.Append(r3[15 - i].ToString());
                sb.Append(r4[15 - i].ToString());
                sb.Append(r5[15 - i].ToString());
                sb.Append(r6[15 - i].ToString());
                sb.Append(r7[15 - i].ToString());
                sb.Append(r8[15 - i].ToString());
                sb.Append(r9[15 - i].ToString());
                sb.Append(r10[15 - i].ToString());
                sb.Append(r11[15 - i].ToString());
                sb.Append(r12[15 - i].ToString());
                sb.Append(r13[15 - i].ToString());
                sb.Append(r14[15 - i].ToString());
                sb.Append(r15[15 - i].ToString());
                sb.Append(r16[15 - i].ToString());

                str[i] = sb.ToString();
            }

            return str;
        }

        /// <summary>
        /// Copies the prepared 64×64 main bitmap to the origin; the glyph is not redrawn on a
        /// repaint.
        /// </summary>
        private void MoziControl_Paint(object sender, PaintEventArgs e)
        {
            if (this._mainBmp != null)
            {
                var srcR = new Rectangle(0, 0, 64, 64);
                e.Graphics.DrawImage(this._mainBmp, 0, 0, srcR, GraphicsUnit.Pixel);
            }
        }

        /// <summary>
        /// Copies the overlay bitmap the same way. The panel is larger than the control, so only
        /// the 64×64 area that matters gets painted.
        /// </summary>
        private void pnlFront_Paint(object sender, PaintEventArgs e)
        {
            if (this._blinkBmp != null)
            {
                var srcR = new Rectangle(0, 0, 64, 64);
                e.Graphics.DrawImage(this._blinkBmp, 0, 0, srcR, GraphicsUnit.Pixel);
            }
        }

        #endregion
    }
}
