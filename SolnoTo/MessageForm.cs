/*
 * Shows one message with an OK button that closes the dialog with DialogResult.OK. The constructor
 * sizes the form to the text after InitializeComponent.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SolnoTo
{
    /// <summary>
    /// メッセージを表示して OK で閉じるだけのダイアログ。
    /// </summary>
    public class MessageForm : Form
    {
        public MessageForm(string msg)
        {
            InitializeComponent();

            // 文の長さに合わせて OK ボタンと画面の大きさを決めます
            this.labMessage.Text = msg;
            // The label is AutoSize, so once Text is set its Bottom and Right follow the text. For
            // example, Right 300 gives a width of 324 and a button Left of (324-75)/2 = 124.
            this.btnOK.Top = this.labMessage.Bottom + 16;
            this.ClientSize = new Size(Math.Max(260, this.labMessage.Right + 24), this.btnOK.Bottom + 12);
            this.btnOK.Left = (this.ClientSize.Width - this.btnOK.Width) / 2;
        }

        #region デザイナ

        private Label labMessage;
        private Button btnOK;
        private IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.labMessage = new Label();
            this.btnOK = new Button();
            this.SuspendLayout();
            // 
            // labMessage
            // 
            this.labMessage.AutoSize = true;
            this.labMessage.Location = new Point(24, 24);
            this.labMessage.Name = "labMessage";
            this.labMessage.Size = new Size(0, 12);
            this.labMessage.TabIndex = 0;
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new Point(92, 52);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // MessageForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(260, 87);
            this.ControlBox = false;
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.labMessage);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "MessageForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "メッセージ";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
