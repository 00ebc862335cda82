/*
 * Lets the user pick how data is written, by SD card or over the network, and stores the choice in
 * ConfigClass.DataExchange: 1 for SD card, 2 for network, 0 if neither button is checked. When the
 * dialog is shown, the radio buttons are set from that stored value. Pressing OK records the
 * choice, and the OK button's DialogResult then closes the dialog unless the click handler clears
 * it first. Switching to SD card while the main form still has network clients depends on the main
 * form's stop button.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using SolnoTo.SubClass;
using Microsoft.VisualBasic.PowerPacks;

namespace SolnoTo
{
    public class SDNET_SelectForm : Form
    {
        private RadioButton rbtnSD;
        private RadioButton rbtnNetWork;
        private Button btnOK;
        private RectangleShape rectangleShape1;
        private ShapeContainer shapeContainer1;
        private Button btnCancel;
        private Label label1;

        //Form は dispose をオーバーライドしてコンポーネント一覧をクリーンアップします。
        [DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        //Windows フォーム デザイナーで必要です。
        private System.ComponentModel.IContainer components;

        //メモ : 以下のプロシージャは、Windows フォーム デザイナーで必要です。
        //Windows フォーム デザイナーを使用して変更できます。  
        //コード エディターを使って変更しないでください。
        [DebuggerStepThrough()]
        private void InitializeComponent()
        {
            rbtnSD = new RadioButton();
            rbtnNetWork = new RadioButton();
            btnOK = new Button();
            rectangleShape1 = new RectangleShape();
            shapeContainer1 = new ShapeContainer();
            btnCancel = new Button();
            label1 = new Label();
            SuspendLayout();
            // 
            // rbtnSD
            // 
            rbtnSD.AutoSize = true;
            rbtnSD.BackColor = Color.FromArgb(191, 205, 232);
            rbtnSD.Checked = true;
            rbtnSD.Location = new Point(31, 58);
            rbtnSD.Name = "rbtnSD";
            rbtnSD.Size = new Size(78, 16);
            rbtnSD.TabIndex = 1;
            rbtnSD.TabStop = true;
            rbtnSD.Text = "SDカード版";
            rbtnSD.UseVisualStyleBackColor = false;
            // 
            // rbtnNetWork
            // 
            rbtnNetWork.AutoSize = true;
            rbtnNetWork.BackColor = Color.FromArgb(191, 205, 232);
            rbtnNetWork.Location = new Point(31, 89);
            rbtnNetWork.Name = "rbtnNetWork";
            rbtnNetWork.Size = new Size(111, 16);
            rbtnNetWork.TabIndex = 2;
            rbtnNetWork.TabStop = true;
            rbtnNetWork.Text = "ネットワーク対応版";
            rbtnNetWork.UseVisualStyleBackColor = false;
            // 
            // btnOK
            // 
            btnOK.DialogResult = DialogResult.OK;
            btnOK.Location = new Point(148, 140);
            btnOK.Name = "btnOK";
            btnOK.Size = new Size(74, 24);
            btnOK.TabIndex = 3;
            btnOK.Text = "確定";
            btnOK.UseVisualStyleBackColor = true;
            btnOK.Click += btnOK_Click;
            // 
            // rectangleShape1
            // 
            rectangleShape1.BackColor = Color.FromArgb(191, 205, 232);
            rectangleShape1.BackStyle = BackStyle.Opaque;
            rectangleShape1.BorderColor = Color.White;
            rectangleShape1.BorderWidth = 2;
            rectangleShape1.CornerRadius = 10;
            rectangleShape1.Location = new Point(16, 43);
            rectangleShape1.Name = "rectangleShape1";
            rectangleShape1.Size = new Size(201, 78);
            // 
            // shapeContainer1
            // 
            shapeContainer1.Location = new Point(0, 0);
            shapeContainer1.Margin = new Padding(0);
            shapeContainer1.Name = "shapeContainer1";
            shapeContainer1.Shapes.AddRange(new Shape[] { rectangleShape1 });
            shapeContainer1.Size = new Size(251, 178);
            shapeContainer1.TabIndex = 4;
            shapeContainer1.TabStop = false;
            // 
            // btnCancel
            // 
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(67, 140);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(75, 23);
            btnCancel.TabIndex = 29;
            btnCancel.Text = "キャンセル";
            btnCancel.UseVisualStyleBackColor = true;
            btnCancel.Visible = false;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(14, 17);
            label1.Name = "label1";
            label1.Size = new Size(233, 12);
            label1.TabIndex = 30;
            label1.Text = "DSBへデータ書込みする方法を選択して下さい。";
            // 
            // SDNET_SelectForm
            // 
            AcceptButton = this.btnOK;
            AutoScaleDimensions = new SizeF(6.0f, 12.0f);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.FromArgb(119, 149, 198);
            ClientSize = new Size(251, 178);
            ControlBox = false;
            Controls.Add(label1);
            Controls.Add(btnCancel);
            Controls.Add(btnOK);
            Controls.Add(rbtnNetWork);
            Controls.Add(rbtnSD);
            Controls.Add(shapeContainer1);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            Name = "SDNET_SelectForm";
            StartPosition = FormStartPosition.CenterParent;
            Text = "データ書込みモード";
            Shown += SDNET_SelectForm_Shown;
            ResumeLayout(false);
            PerformLayout();
        }

        public SDNET_SelectForm()
        {
            InitializeComponent();
        }

        public SDNET_SelectForm(MainForm mform)
        {
            InitializeComponent();
            _mform = mform;
        }
        /// <summary>
        /// Main form whose client list and stop button are used when SD card is chosen; only the
        /// constructor that takes a MainForm sets it.
        /// </summary>
        private MainForm _mform;

        //---------------
        //      OK
        //--------------
        private void btnOK_Click(object sender, EventArgs e)
        {
            // Holds the user's Yes/No answer to the network-disconnect prompt.
            DialogResult Ret;

            if (rbtnSD.Checked) // / SDカード
            {
                // A non-empty _clientList means network links are open, so switching to SD card
                // goes ahead only if the user agrees to stop them; otherwise the dialog stays open.
                if (_mform._clientList.Count > 0)
                {
                    Ret = MessageBox.Show("ネットワークが接続されています。" + '\r' + '\n' + "接続されたままですと、SDカードへの切り替えは出来ません。" + '\r' + '\n' + "ネットワーク通信を停止してもよろしいでしょうか？", "ネットワーク切断の確認", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    if (Ret == DialogResult.No)
                    {
                        // Clearing DialogResult cancels the close that btnOK's DialogResult.OK
                        // would otherwise cause, so the user stays on this dialog and nothing is
                        // saved.
                        DialogResult = DialogResult.None;
                        return;
                    }
                    // Runs the main form's stop button click handler to end network communication
                    // before SD card mode is recorded.
                    _mform.btnStop.PerformClick();
                }
                ConfigClass.DataExchange = 1;
            }
            else if (rbtnNetWork.Checked) // / ネットワーク 
            {
                ConfigClass.DataExchange = 2;
            }
            else
            {
                // Fallback for the case where neither radio button is checked.
                ConfigClass.DataExchange = 0;
            }
            // The confirmation appears after any of the three values is stored, and the using
            // block disposes the message form once it closes.
            using (var f_m = new MessageForm("保存しました"))
            {
                f_m.ShowDialog();
            }
        }

        private void SDNET_SelectForm_Shown(object sender, EventArgs e)
        {
            //**********************
            //*  初期化
            //**********************
            if (ConfigClass.DataExchange == 2)
            {
                rbtnNetWork.Checked = true;
            }
            else
            {
                // Any stored value other than 2, such as 0 or 1, selects SD card, so the dialog
                // opens with one option checked.
                rbtnSD.Checked = true;
            }
        }

    }
}
