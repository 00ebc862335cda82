/*
 * Draws a 16x16 two-colour dot glyph into a 32x32 offscreen bitmap and paints it onto the control.
 * GaiziCreate reads 32 values from the item: the first 16 are red rows and the next 16 are green
 * rows, one bit per pixel. Paint then copies part of that bitmap, so a glyph appears only after
 * GaiziCreate has run.
 */
namespace SolnoTo.UserControls
{
    using static SolnoTo.DataSet.GaiziDataSet;
    using SolnoTo.SubClass;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class GaiziControl : UserControl
    {
        private Bitmap _GaiziBmp;
        private TGaizi_RedRow[] _rows;
        private GaiziItem _GaiziItem;
        private IContainer components = null;

        public GaiziControl()
        {
            this.InitializeComponent();
            this._GaiziBmp = new Bitmap(32, 32);
            this._rows = new TGaizi_RedRow[1];
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            if (disposing)
            {
                // The control creates the bitmap and releases it here, only when disposing.
                this._GaiziBmp.Dispose();
            }
            base.Dispose(disposing);
        }

        private void DotDraw(string str, string str2, int y, Graphics g)
        {
            Brush brush;
            int x = 0;
            for (int index = 0; index < 16; index++)
            {
                // Each 16-digit binary string gives one column per character. Red and green both
                // set gives orange, one alone gives its own colour, and neither leaves the white
                // background.
                int red = int.Parse(str.Substring(index, 1));
                int green = int.Parse(str2.Substring(index, 1));
                if (red == 1)
                {
                    if (green == 1)
                    {
                        brush = new SolidBrush(Color.Orange);
                    }
                    else
                    {
                        brush = new SolidBrush(Color.Red);
                    }
                    g.FillRectangle(brush, x + 1, y, 1, 1);
                    brush.Dispose();
                }
                else if (green == 1)
                {
                    brush = new SolidBrush(Color.Green);
                    g.FillRectangle(brush, x + 1, y, 1, 1);
                    brush.Dispose();
                }
                x++;
            }
        }

        private void DrawDotLine(Graphics g)
        {
            for (int i = 0; i < 16; i++)
            {
                // Base-2 text padded to 16 digits puts the high bit first, so 5 becomes
                // "0000000000000101" and lights only the two rightmost columns.
                this.DotDraw(Convert.ToString(this._GaiziItem.Items[i], 2).PadLeft(16, '0'), Convert.ToString(this._GaiziItem.Items[i + 16], 2).PadLeft(16, '0'), i, g);
            }
        }

        private void GaiziControl_Paint(object sender, PaintEventArgs e)
        {
            // A source starting at -1,-1 and spanning 18 pixels covers the glyph area plus a
            // one-pixel border.
            Rectangle srcRect = new Rectangle(-1, -1, 18, 18);
            e.Graphics.DrawImage(this._GaiziBmp, 0, 0, srcRect, GraphicsUnit.Pixel);
        }

        public void GaiziCreate(GaiziItem item)
        {
            this._GaiziItem = item;
            // A null item is still stored, but the old bitmap is kept and nothing is repainted.
            if (this._GaiziItem != null)
            {
                using (Graphics graphics = Graphics.FromImage(this._GaiziBmp))
                {
                    graphics.Clear(Color.White);
                    this.DrawDotLine(graphics);
                    base.Invalidate();
                }
            }
        }

        private void InitializeComponent()
        {
            base.SuspendLayout();
            base.AutoScaleDimensions = new SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.BackColor = SystemColors.ActiveCaption;
            base.Name = "GaiziControl";
            base.Size = new Size(20, 20);
            base.Paint += new PaintEventHandler(this.GaiziControl_Paint);
            base.ResumeLayout(false);
        }
    }
}
