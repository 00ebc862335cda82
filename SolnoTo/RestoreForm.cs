/*
 * Restores a settings folder from a backup folder the user picks. The browse button fills a
 * read-only path box. The start button checks that the path is set and ends with a fixed folder
 * name. It then copies the whole tree to a sibling temporary folder, deletes the settings folder
 * and moves the copy into its place. Finally it clicks button1 from code, which shows the
 * completion message; the static recursive CopyDirectory does all the copying.
 */
using System;
using SolnoTo.SubClass;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using Microsoft.VisualBasic.PowerPacks;

namespace SolnoTo
{
    public class RestoreForm : Form
    {

        /// <summary>
        /// Holds the value given to the one-argument constructor and stays zero with the
        /// parameterless one.
        /// </summary>
        public int _openType = 0;
        //バックアップ処理で作成したフォルダを復元する

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RestoreForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="openType"></param>
        public RestoreForm(int openType)
        {
            InitializeComponent();

            this._openType = openType;
        }

        #region サブルーチン

        /// <summary>
        /// フォルダのコピー
        /// </summary>
        /// <param name="stSourcePath"></param>
        /// <param name="stDestPath"></param>
        public static void CopyDirectory(string stSourcePath, string stDestPath)
        {
            // Passing false keeps files already at the destination, unless the destination folder
            // has to be created.
            CopyDirectory(stSourcePath, stDestPath, false);
        }

        /// <summary>
        /// フォルダのコピー
        /// </summary>
        /// <param name="stSourcePath"></param>
        /// <param name="stDestPath"></param>
        public static void CopyDirectory(string stSourcePath, string stDestPath, bool bOverwrite)
        {
            //コピー先のディレクトリがなければ作成する
            if (System.IO.Directory.Exists(stDestPath) == false)
            {
                System.IO.Directory.CreateDirectory(stDestPath);
                // Copies the source folder's attributes to the new folder, so a hidden source
                // folder gives a hidden copy.
                System.IO.File.SetAttributes(stDestPath, System.IO.File.GetAttributes(stSourcePath));
                // A new folder has nothing to keep, so overwrite is switched on; the recursive
                // call passes it down, so the whole subtree below a new folder is copied in full.
                bOverwrite = true;
            }

            if (bOverwrite == true)
            {
                //コピー元のディレクトリにあるファイルをコピー先に上書きコピー
                foreach (string stFileName in System.IO.Directory.GetFiles(stSourcePath))
                {
                    string stDest = System.IO.Path.Combine(stDestPath, System.IO.Path.GetFileName(stFileName));
                    System.IO.File.Copy(stFileName, stDest, true);
                }
            }
            else
            {
                //コピー元のディレクトリにあるファイルをコピー先にコピー
                foreach (string stFileName in System.IO.Directory.GetFiles(stSourcePath))
                {
                    // In keep mode, a file already at the destination is left as it is, even if
                    // the source file differs.
                    string stDest = System.IO.Path.Combine(stDestPath, System.IO.Path.GetFileName(stFileName));

                    // ファイルが存在しなかったらコピー
                    if (System.IO.File.Exists(stDest) == false)
                        System.IO.File.Copy(stFileName, stDest, false);
                }
            }

            // 再帰的にネストしているディレクトリを処理する
            foreach (string stDirName in System.IO.Directory.GetDirectories(stSourcePath))
            {
                // GetFileName on a folder path returns its last segment, so "src\a\b" maps to
                // stDestPath\b.
                string stDest = System.IO.Path.Combine(stDestPath, System.IO.Path.GetFileName(stDirName));
                CopyDirectory(stDirName, stDest, bOverwrite);
            }
        }
        #endregion

        #region イベント
        private void btnDrSelect_Click(object sender, EventArgs e)
        {
            if (folderBrowserDialog1.ShowDialog() == DialogResult.OK)
            {
                // The path changes only on OK; cancelling keeps the earlier choice.
                txtPath.Text = folderBrowserDialog1.SelectedPath;
            }
        }

        private void btnExportStart_Click(object sender, EventArgs e)
        {
            string strTextPath;     //  復元対象フォルダ
            // The chosen path must end with this name, as label3 tells the user.
            string strFolderName = "EB-BELTELIO"; //  規定値フォルダ名

            strTextPath = txtPath.Text;

            // The box is read-only, so it is empty only until the browser dialog first returns OK.
            if (strTextPath == "")
            {

                    MessageBox.Show("復元対象フォルダが選択されていません。", "フォルダ未設定", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    txtPath.Focus();
                    return;

            }
            // Only the end of the path is compared, case-sensitively. "D:\bk\EB-BELTELIO" passes,
            // but a path ending in a separator fails.
            if (strTextPath.EndsWith(strFolderName) == false)
            {

                
                    MessageBox.Show("復元対象フォルダ名が違います。\r\nフォルダ名は【" + strFolderName + "】を指定して下さい。", "フォルダ名エラー", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    txtPath.Focus();
                    return;

            }

            /*
             * 復元対象フォルダを初期化する
             */
            string strSource = txtPath.Text;
            string strDestPath = ConfigClass.SaveFolder;
            // For example, a settings folder "C:\data\cfg" gives "C:\data\cfg.restore".
            string strTempPath = strDestPath + ".restore";

            // The backup is copied beside the settings folder first, so a copy that fails, or the
            // settings folder itself chosen as the backup, leaves the settings as they were.
            if (System.IO.Directory.Exists(strTempPath))
                System.IO.Directory.Delete(strTempPath, true);
            // With true, every file of the backup is written to the temporary folder.
            RestoreForm.CopyDirectory(strSource, strTempPath, true);
            if (System.IO.Directory.Exists(ConfigClass.SaveFolder))
            {
                // The settings folder is then removed so that files missing from the backup do
                // not survive, and the copy takes its place.
                System.IO.Directory.Delete(ConfigClass.SaveFolder, true);
            }
            // Directory.Move needs the target not to exist, which the delete above ensures.
            System.IO.Directory.Move(strTempPath, strDestPath);

            // button1 has DialogResult OK, so the click also sets the form's result to OK and
            // closes the form when it was shown modally, after the message appears.
            button1.PerformClick();
        }
        #endregion




        private void button1_Click(object sender, EventArgs e)
        {
            // The message form is disposed once its modal dialog closes.
            using (MessageForm mf = new MessageForm("復元が完了しました"))
            {

                mf.ShowDialog();

            }
        }

        private void label3_Click(object sender, EventArgs e)
        { 
        }

        #region デザイナ

        private RectangleShape rectangleShape1;
        private ShapeContainer shapeContainer1;
        private TextBox txtPath;
        private Button btnExportStart;
        private Button btnDrSelect;
        private Label label1;
        private FolderBrowserDialog folderBrowserDialog1;
        /// <summary>
        /// Has no Click handler; its Cancel DialogResult closes a modal form.
        /// </summary>
        private Button btnClose;
        /// <summary>
        /// Sits at y 207, below the 205-pixel client area, so it is reached through PerformClick.
        /// </summary>
        private Button button1;
        private Label label3;
        private IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and places the controls between SuspendLayout and ResumeLayout, so layout runs
        /// once at the end.
        /// </summary>
        private void InitializeComponent()
        {
            this.rectangleShape1 = new RectangleShape();
            this.shapeContainer1 = new ShapeContainer();
            this.txtPath = new TextBox();
            this.btnExportStart = new Button();
            this.btnDrSelect = new Button();
            this.label1 = new Label();
            this.folderBrowserDialog1 = new FolderBrowserDialog();
            this.btnClose = new Button();
            this.button1 = new Button();
            this.label3 = new Label();
            this.SuspendLayout();
            // 
            // rectangleShape1
            // 
            this.rectangleShape1.BackColor = Color.FromArgb(205, 220, 241);
            this.rectangleShape1.BackStyle = BackStyle.Opaque;
            this.rectangleShape1.BorderColor = Color.FromArgb(205, 220, 241);
            this.rectangleShape1.CornerRadius = 10;
            this.rectangleShape1.Enabled = false;
            this.rectangleShape1.Location = new Point(14, 17);
            this.rectangleShape1.Name = "rectangleShape1";
            this.rectangleShape1.Size = new Size(585, 140);
            // 
            // shapeContainer1
            // 
            this.shapeContainer1.Location = new Point(0, 0);
            this.shapeContainer1.Margin = new Padding(0);
            this.shapeContainer1.Name = "shapeContainer1";
            this.shapeContainer1.Shapes.AddRange(new Shape[] {
            this.rectangleShape1});
            this.shapeContainer1.Size = new Size(612, 205);
            this.shapeContainer1.TabIndex = 0;
            this.shapeContainer1.TabStop = false;
            // 
            // txtPath
            // 
            this.txtPath.Location = new Point(29, 63);
            this.txtPath.Name = "txtPath";
            this.txtPath.ReadOnly = true;
            this.txtPath.Size = new Size(489, 19);
            this.txtPath.TabIndex = 19;
            // 
            // btnExportStart
            // 
            this.btnExportStart.BackgroundImage = SolnoTo.Properties.Resources.btnImage1;
            this.btnExportStart.Cursor = Cursors.Hand;
            this.btnExportStart.Font = new Font("MS UI Gothic", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(128)));
            this.btnExportStart.ForeColor = Color.White;
            this.btnExportStart.Location = new Point(478, 105);
            this.btnExportStart.Name = "btnExportStart";
            this.btnExportStart.Size = new Size(107, 32);
            this.btnExportStart.TabIndex = 18;
            this.btnExportStart.Text = "復元開始";
            this.btnExportStart.UseVisualStyleBackColor = true;
            this.btnExportStart.Click += new EventHandler(this.btnExportStart_Click);
            // 
            // btnDrSelect
            // 
            this.btnDrSelect.Cursor = Cursors.Hand;
            this.btnDrSelect.Image = SolnoTo.Properties.Resources.openfolderHS;
            this.btnDrSelect.Location = new Point(524, 61);
            this.btnDrSelect.Name = "btnDrSelect";
            this.btnDrSelect.Size = new Size(61, 23);
            this.btnDrSelect.TabIndex = 17;
            this.btnDrSelect.Text = "参照";
            this.btnDrSelect.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.btnDrSelect.UseVisualStyleBackColor = true;
            this.btnDrSelect.Click += new EventHandler(this.btnDrSelect_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = Color.FromArgb(205, 220, 241);
            this.label1.Font = new Font("MS UI Gothic", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(128)));
            this.label1.Location = new Point(27, 37);
            this.label1.Name = "label1";
            this.label1.Size = new Size(198, 12);
            this.label1.TabIndex = 16;
            this.label1.Text = "復元対象フォルダを指定してください。";
            // 
            // folderBrowserDialog1
            // 
            this.folderBrowserDialog1.Description = "復元ファイル場所を指定して下さい。";
            this.folderBrowserDialog1.RootFolder = Environment.SpecialFolder.MyComputer;
            this.folderBrowserDialog1.SelectedPath = "EB-BELTELIO";
            this.folderBrowserDialog1.ShowNewFolderButton = false;
            // 
            // btnClose
            // 
            this.btnClose.DialogResult = DialogResult.Cancel;
            this.btnClose.Font = new Font("MS UI Gothic", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.btnClose.ImageAlign = ContentAlignment.MiddleLeft;
            this.btnClose.Location = new Point(510, 172);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(75, 23);
            this.btnClose.TabIndex = 21;
            this.btnClose.Text = "閉じる";
            this.btnClose.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.btnClose.UseVisualStyleBackColor = true;
            // 
            // button1
            // 
            this.button1.DialogResult = DialogResult.OK;
            this.button1.Location = new Point(429, 207);
            this.button1.Name = "button1";
            this.button1.Size = new Size(75, 23);
            this.button1.TabIndex = 22;
            this.button1.Text = "button1";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new EventHandler(this.button1_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.BackColor = Color.FromArgb(205, 220, 241);
            this.label3.Location = new Point(27, 105);
            this.label3.Name = "label3";
            this.label3.Size = new Size(240, 12);
            this.label3.TabIndex = 25;
            this.label3.Text = "※復元対象のフォルダ名は【EB-BELTELIO】になります。";
            this.label3.Click += new EventHandler(this.label3_Click);
            // 
            // RestoreForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(119, 149, 198);
            this.ClientSize = new Size(612, 205);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.txtPath);
            this.Controls.Add(this.btnExportStart);
            this.Controls.Add(this.btnDrSelect);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.shapeContainer1);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Name = "RestoreForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "設定ファイルの復元";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
