/*
 * Runs the main window. It listens for boards over TCP and keeps one ClientHandlerClass per
 * connection. Messages from SolnoToCons arrive over IPC remoting and go to every board whose
 * serial matches. Settings are written and read either over the network or as a Shift_JIS text
 * file. Socket and remoting callbacks hand their work to the UI thread with BeginInvoke, so
 * _clientList and the controls are changed there. Loading replaces ConfigClass.NowData, marks
 * everything changed, saves a copy in the settings folder and rebuilds the preview, which timer1
 * scrolls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Text;
using System.Windows.Forms;
using RemoteSolnoToObject;
using SolnoTo.SubClass;
using SolnoTo.UserControls;

namespace SolnoTo
{
    /// <summary>
    /// These signatures match LogMessage, SendMessage and DeleteClient below.
    /// </summary>
    public delegate void LogMessageDelegate(string msg);
    public delegate void SendMessageDelegate(int n);
    public delegate void DelClientDelegate(ClientHandlerClass client);

    /// <summary>
    /// メイン画面。ボードとの通信（サーバ）、SolnoToCons からのメッセージ、設定の書込みと読込み、
    /// 表示のプレビューを受け持ちます。
    /// </summary>
    public class MainForm : Form
    {
        //接続中のボード
        public List<ClientHandlerClass> _clientList = new List<ClientHandlerClass>();

        /// <summary>
        /// _listener is null while the server is stopped; StopServer stops it and clears it.
        /// </summary>
        private TcpListener _listener = null;
        private IpcServerChannel _ipcChannel;
        /// <summary>
        /// Dispose uses a non-null _info as its sign that remoting teardown has not run yet.
        /// </summary>
        private SolnoToInfo _info;
        /// <summary>
        /// Keeps the last message text so that SendMessage(0) can display it.
        /// </summary>
        private string _sendMozi = "";
        /// <summary>
        /// Every settings and mode file is read and written with this encoding.
        /// </summary>
        private Encoding _sjis = Encoding.GetEncoding("Shift_JIS");

        public MainForm()
        {
            InitializeComponent();

            // The combo box gets one entry per display line, labelled from 1, so entry index i
            // maps to NowData.Lines[i].
            for (int i = 1; i <= ConfigClass.NowData.Lines.Length; i++)
                cmbLine.Items.Add(i.ToString());

            // SolnoToCons からのメッセージを受け付けます（ipc://dotmatixremote/message）
            _ipcChannel = new IpcServerChannel("dotmatixremote");
            // The second argument turns channel security on under .NET Framework and off when the
            // Mono runtime type exists.
            ChannelServices.RegisterChannel(_ipcChannel, Type.GetType("Mono.Runtime") == null);
            _info = new SolnoToInfo();
            _info.OnTrance += new SolnoToInfo.CallEventHandler(Info_OnTrance);
            // Publishes _info under the URI "message". Calls from SolnoToCons reach it through the
            // channel rather than on the UI thread.
            RemotingServices.Marshal(_info, "message");

            AssistClass.ImportFontFile();
            AssistClass.ImportGaiziFile();
            AssistClass.ImportSegFile();
            AssistClass.ImportXmlFile();

            // This runs after the imports. It applies the saved mode and settings, then draws the
            // preview.
            LoadSaveFolder();
        }

        #region ClientHandlerClass から呼ばれるメソッド

        public void LogMessage(string msg)
        {
            lstLog.Items.Add(DateTime.Now.ToString("HH:mm:ss ") + msg);
            // Setting TopIndex to the last item keeps the newest log line in view.
            lstLog.TopIndex = lstLog.Items.Count - 1;
        }

        /// <summary>
        /// 送信中の内容を表示します。0:メッセージ、1以上:設定項目、-1:ボードが受け取ったので消去
        /// </summary>
        public void SendMessage(int n)
        {
            // Any negative n clears the label, not just -1.
            if (n == 0)
                labMessage.Text = "メッセージ送信中：" + _sendMozi;
            else if (n > 0)
                labMessage.Text = "設定送信中：項目 " + n.ToString();
            else
                labMessage.Text = "";
        }

        public void DeleteClient(ClientHandlerClass client)
        {
            // If the client is no longer in the list, for example after StopServer cleared it,
            // Remove does nothing.
            _clientList.Remove(client);
        }

        #endregion

        #region サーバ

        private void btnStart_Click(object sender, EventArgs e)
        {
            // Listens on every local address at ConfigClass.Port. If Start throws, for example
            // because the port is in use, the buttons and the state label stay unchanged.
            _listener = new TcpListener(IPAddress.Any, ConfigClass.Port);
            _listener.Start();
            // This starts the accept loop, which OnAccept keeps going.
            _listener.BeginAcceptTcpClient(new AsyncCallback(OnAccept), _listener);

            labState.Text = "稼働中";
            btnStart.Enabled = false;
            btnStop.Enabled = true;
            LogMessage("サーバを開始しました。ポート " + ConfigClass.Port.ToString());
        }

        private void OnAccept(IAsyncResult ar)
        {
            TcpListener listener = (TcpListener)ar.AsyncState;
            TcpClient client;

            try
            {
                // After Stop, EndAcceptTcpClient throws. Returning here without calling
                // BeginAcceptTcpClient again ends the loop.
                client = listener.EndAcceptTcpClient(ar);
            }
            catch
            {
                // 停止ボタンで閉じられました
                return;
            }

            // The handler is created, listed and started on the UI thread, which owns _clientList
            // and lstLog.
            BeginInvoke(new MethodInvoker(delegate
            {
                ClientHandlerClass handler = new ClientHandlerClass(client, this);
                _clientList.Add(handler);
                handler.StartRead();
                LogMessage("ボードが接続しました。");
            }));
            // Re-arms the accept so the next board can connect. The handler work queued above may
            // still be pending at this point.
            listener.BeginAcceptTcpClient(new AsyncCallback(OnAccept), listener);
        }

        private void btnStop_Click(object sender, EventArgs e)
        {
            StopServer();

            labState.Text = "停止中";
            btnStart.Enabled = true;
            btnStop.Enabled = false;
            LogMessage("サーバを停止しました。");
        }

        private void StopServer()
        {
            // The null check lets Dispose call this even if the server was never started.
            if (_listener != null)
                _listener.Stop();
            _listener = null;

            // Each handler gets StopRead before the list is emptied, so a later write or read
            // click no longer reaches it.
            foreach (ClientHandlerClass client in _clientList)
                client.StopRead();
            _clientList.Clear();
        }

        #endregion

        #region メッセージ（SolnoToCons）

        private void Info_OnTrance(SolnoToInfo.SolnoToInfoEventArg e)
        {
            // Runs off the UI thread. BeginInvoke queues SendMozi on the UI thread and does not
            // wait for it.
            BeginInvoke(new SolnoToInfo.CallEventHandler(SendMozi), e);
        }

        private void SendMozi(SolnoToInfo.SolnoToInfoEventArg e)
        {
            // 1文字ごとのステータス：文字色と、点滅指定があれば点滅
            int[] status = new int[100];
            // All 100 entries get the same value. It is the colour alone, or the colour plus
            // EffectToNum(Effect.Blink) when TFlag is set.
            for (int i = 0; i < status.Length; i++)
                status[i] = e.MColor + (e.TFlag ? AssistClass.EffectToNum(Effect.Blink) : 0);

            // Stored before sending so that SendMessage(0) shows this text.
            _sendMozi = e.Mozi;
            LogMessage("メッセージを受け付けました。" + e.Serial + "：" + e.Mozi);

            foreach (ClientHandlerClass client in _clientList)
            {
                // Only boards whose Serial equals e.Serial receive the message; with no match the
                // message is just logged. Keihou is sent as 1 or 0, and DFlag as 0x8000 or 0.
                if (client.Serial == e.Serial)
                    client.SendMozi(e.Mozi, e.Life, e.Keihou ? 1 : 0, status, e.DFlag ? 0x8000 : 0);
            }
        }

        #endregion

        #region 設定の書込みと読込み

        private void btnWrite_Click(object sender, EventArgs e)
        {
            // Mode 2 sends over the network. Modes 0 and 1 both go to the folder dialog and a file
            // write.
            if (ConfigClass.DataExchange == 2)
            {
                ChangeStateClass ch = ConfigClass.NowChangeData;

                foreach (ClientHandlerClass client in _clientList)
                {
                    // Copies the current change flags onto each handler and sets the four re-send
                    // flags. OutSetting is called last, after all of these are set.
                    client.ProLevFlag = ch.a_PLev;
                    client.UsLevFlag = ch.b_ULev;
                    client.NetFlag = ch.c_Net;
                    client.eDamCh1Flag = ch.d_eDam[0];
                    client.eDamCh2Flag = ch.d_eDam[1];
                    client.OutPortFlag = ch.e_OPort;
                    client.Seg1Flag = ch.h_Seg[0];
                    client.Seg2Flag = ch.h_Seg[1];
                    client.Seg3Flag = ch.h_Seg[2];
                    client.Seg4Flag = ch.h_Seg[3];
                    client.Seg5Flag = ch.h_Seg[4];
                    client.SetMoziReFlag();
                    client.SetAdmReFlag();
                    client.SetPtnReFlag();
                    client.SetGaiReFlag();
                    client.OutSetting();
                }
                LogMessage("設定の送信を開始しました。");
            }
            else if (folderBrowserDialog1.ShowDialog(this) == DialogResult.OK)
            {
                WriteSetting(folderBrowserDialog1.SelectedPath);
            }
        }

        private void btnRead_Click(object sender, EventArgs e)
        {
            // Mode 2 asks every connected board for its settings; the other modes read one file
            // instead.
            if (ConfigClass.DataExchange == 2)
            {
                foreach (ClientHandlerClass client in _clientList)
                    client.InSetting();
                LogMessage("設定の受信を開始しました。");
            }
            else if (openFileDialog1.ShowDialog(this) == DialogResult.OK)
            {
                ReadSetting(openFileDialog1.FileName);
            }
        }

        /// <summary>
        /// 設定ファイルをフォルダ（SDカード）と設定フォルダに書き込みます。
        /// </summary>
        public void WriteSetting(string folder)
        {
            // The same text goes to the chosen folder and to the settings folder, so
            // LoadSaveFolder finds this copy at the next start.
            string text = GetSettingText();

            SaveText(folder, ConfigClass.SettingFile, text);
            SaveText(ConfigClass.SaveFolder, ConfigClass.SettingFile, text);
            LogMessage("設定を書き込みました。" + Path.Combine(folder, ConfigClass.SettingFile));
        }

        /// <summary>
        /// 設定ファイルを読み込んで現在のデータにし、設定フォルダにも保存します。
        /// </summary>
        public void ReadSetting(string file)
        {
            // err is empty when parsing reported nothing. Otherwise it is shown, but the parsed
            // data is still saved, displayed and logged.
            string err = LoadSetting(file);

            if (err != "")
            {
                using (MessageForm mf = new MessageForm(err))
                {
                    mf.ShowDialog(this);
                }
            }
            // The loaded data is serialized again rather than copying the file, so the saved copy
            // always has CR LF line ends.
            SaveText(ConfigClass.SaveFolder, ConfigClass.SettingFile, GetSettingText());
            ShowData();
            LogMessage("設定を読み込みました。" + file);
        }

        /// <summary>
        /// On Windows, NewLine is already CR LF and Replace changes nothing. Under Mono on Unix,
        /// each LF becomes CR LF.
        /// </summary>
        private string GetSettingText()
        {
            // 改行は CR LF にします（GetStrToData は CR LF でしか分けません）
            return AssistClass.GetDataToStr(ConfigClass.NowData).Replace(Environment.NewLine, "\r\n");
        }

        private void SaveText(string folder, string name, string text)
        {
            // CreateDirectory does nothing if the folder exists, and WriteAllText replaces any
            // existing file.
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, name), text, _sjis);
        }

        private string LoadSetting(string file)
        {
            string err;
            // NowData is replaced even when err is not empty.
            ConfigClass.NowData = AssistClass.GetStrToData(File.ReadAllText(file, _sjis), out err);

            // 読み込んだ設定は全て変更ありとします
            ChangeStateClass ch = new ChangeStateClass();
            // The chained assignment sets four single flags. The arrays are then filled in place,
            // so every line, pattern and gaiji entry counts as changed for the next network write.
            ch.a_PLev = ch.b_ULev = ch.c_Net = ch.e_OPort = true;
            foreach (bool[] flags in new bool[][] { ch.d_eDam, ch.h_Seg, ch.i_moziLine, ch.j_moziKanri, ch.k_Ptn, ch.l_Gaizi })
            {
                for (int i = 0; i < flags.Length; i++)
                    flags[i] = true;
            }
            // Replaces the previous change flags entirely, so older pending changes are not merged
            // in.
            ConfigClass.NowChangeData = ch;

            return err;
        }

        /// <summary>
        /// 設定フォルダから書込みモードと設定を読み込みます。
        /// </summary>
        private void LoadSaveFolder()
        {
            string mode = Path.Combine(ConfigClass.SaveFolder, ConfigClass.ModeFile);
            string setting = Path.Combine(ConfigClass.SaveFolder, ConfigClass.SettingFile);

            // A missing mode file leaves DataExchange unchanged, which is 0 at first start. A
            // missing settings file keeps the current NowData.
            if (File.Exists(mode))
                ConfigClass.DataExchange = int.Parse(File.ReadAllText(mode));
            if (File.Exists(setting))
                LoadSetting(setting);

            // Runs whether or not either file existed, so the preview always matches NowData.
            ShowData();
        }

        #endregion

        #region モードと復元

        private void btnMode_Click(object sender, EventArgs e)
        {
            using (SDNET_SelectForm f = new SDNET_SelectForm(this))
            {
                // Saved only on OK. The value stored is whatever ConfigClass.DataExchange holds
                // once the dialog closes.
                if (f.ShowDialog(this) == DialogResult.OK)
                    SaveText(ConfigClass.SaveFolder, ConfigClass.ModeFile, ConfigClass.DataExchange.ToString());
            }
        }

        private void btnRestore_Click(object sender, EventArgs e)
        {
            using (RestoreForm f = new RestoreForm())
            {
                // On OK, mode and settings are reloaded from the settings folder and the preview
                // is redrawn.
                if (f.ShowDialog(this) == DialogResult.OK)
                    LoadSaveFolder();
            }
        }

        #endregion

        #region プレビュー

        /// <summary>
        /// Rebuilds the gaiji strip, then redraws the selected line. It must run after any change
        /// to NowData.
        /// </summary>
        private void ShowData()
        {
            // 外字
            while (pnlGaizi.Controls.Count > 0)
                pnlGaizi.Controls[0].Dispose();
            // Disposing a control removes it from its parent, so the loop above ends with pnlGaizi
            // empty before the new controls are added in order.
            foreach (GaiziItem item in ConfigClass.NowData.GaiziLines)
            {
                GaiziControl gc = new GaiziControl();
                gc.GaiziCreate(item);
                pnlGaizi.Controls.Add(gc);
            }

            // Setting SelectedIndex to its current value raises no SelectedIndexChanged, so index
            // 0 is redrawn directly. Any other index is set to 0, and the event calls ShowLine.
            if (cmbLine.SelectedIndex == 0)
                ShowLine();
            else
                cmbLine.SelectedIndex = 0;
        }

        private void cmbLine_SelectedIndexChanged(object sender, EventArgs e)
        {
            ShowLine();
        }

        private void ShowLine()
        {
            // Depends on cmbLine having a selection, and on its index matching a position in
            // Lines.
            MoziLineItem line = ConfigClass.NowData.Lines[cmbLine.SelectedIndex];
            int x = 0;

            while (pnlRow.Controls.Count > 0)
                pnlRow.Controls[0].Dispose();
            foreach (MoziItem item in line.Items)
            {
                // Items with Num -1 get no control and add no width.
                if (item.Num == -1)
                    continue;

                MoziControl mc = new MoziControl();
                mc.Direct = line.Direct;
                mc.MoziCreate(item, ConfigClass.NowData.UserLev.Speed, ConfigClass.NowData.UserLev.Direction);
                // Characters sit side by side, so x ends as the total row width.
                mc.Location = new Point(x, 0);
                pnlRow.Controls.Add(mc);
                x += mc.Width;
            }

            // For example, 4 modules give 256 px, the designer default. A non-direct row then
            // starts at Left 256, just past the right edge, and scrolls in.
            pnlDisplay.Width = ConfigClass.NowData.ModuleCount * 64;
            pnlRow.Width = x;
            pnlRow.Left = line.Direct ? 0 : pnlDisplay.Width;
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // Runs every 50 ms. A direct line stays at Left 0 and only blinks.
            bool direct = ConfigClass.NowData.Lines[cmbLine.SelectedIndex].Direct;
            bool hold = false;

            foreach (MoziControl mc in pnlRow.Controls)
            {
                mc.Blink();

                // 停止位置に来た文字は停止時間の間止めます
                if (!direct && pnlRow.Left + mc.Left == mc.StopX && mc.Stop())
                    hold = true;
            }
            // One held character stops the whole row for this tick. The equality test only matches
            // when the row's 4-pixel steps land exactly on StopX.
            if (direct || hold)
                return;

            // Example: for a 256-px display and a 100-px row starting at Left 256, Right reaches 0
            // after 89 ticks, about 4.45 s. The row then restarts at the right edge.
            pnlRow.Left -= 4;
            if (pnlRow.Right <= 0)
                pnlRow.Left = pnlDisplay.Width;
        }

        #endregion

        #region デザイナ

        private Button btnStart;
        public Button btnStop;
        public Label labState;
        private Label labMessage;
        private Button btnWrite;
        private Button btnRead;
        private Button btnMode;
        private Button btnRestore;
        private Label label1;
        private ComboBox cmbLine;
        private Panel pnlDisplay;
        private Panel pnlRow;
        private FlowLayoutPanel pnlGaizi;
        private ListBox lstLog;
        private Timer timer1;
        private FolderBrowserDialog folderBrowserDialog1;
        private OpenFileDialog openFileDialog1;
        private IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            // Clearing _info makes this teardown run at most once. The server stops before the
            // channel is unregistered and the object is disconnected.
            if (disposing && _info != null)
            {
                StopServer();
                ChannelServices.UnregisterChannel(_ipcChannel);
                RemotingServices.Disconnect(_info);
                _info = null;
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            this.btnStart = new Button();
            this.btnStop = new Button();
            this.labState = new Label();
            this.labMessage = new Label();
            this.btnWrite = new Button();
            this.btnRead = new Button();
            this.btnMode = new Button();
            this.btnRestore = new Button();
            this.label1 = new Label();
            this.cmbLine = new ComboBox();
            this.pnlDisplay = new Panel();
            this.pnlRow = new Panel();
            this.pnlGaizi = new FlowLayoutPanel();
            this.lstLog = new ListBox();
            this.timer1 = new Timer(this.components);
            this.folderBrowserDialog1 = new FolderBrowserDialog();
            this.openFileDialog1 = new OpenFileDialog();
            this.pnlDisplay.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnStart
            // 
            this.btnStart.Location = new Point(12, 12);
            this.btnStart.Name = "btnStart";
            this.btnStart.Size = new Size(75, 23);
            this.btnStart.TabIndex = 0;
            this.btnStart.Text = "開始";
            this.btnStart.UseVisualStyleBackColor = true;
            this.btnStart.Click += new EventHandler(this.btnStart_Click);
            // 
            // btnStop
            // 
            this.btnStop.Enabled = false;
            this.btnStop.Location = new Point(93, 12);
            this.btnStop.Name = "btnStop";
            this.btnStop.Size = new Size(75, 23);
            this.btnStop.TabIndex = 1;
            this.btnStop.Text = "停止";
            this.btnStop.UseVisualStyleBackColor = true;
            this.btnStop.Click += new EventHandler(this.btnStop_Click);
            // 
            // labState
            // 
            this.labState.AutoSize = true;
            this.labState.Location = new Point(178, 17);
            this.labState.Name = "labState";
            this.labState.Size = new Size(41, 12);
            this.labState.TabIndex = 2;
            this.labState.Text = "停止中";
            // 
            // btnWrite
            // 
            this.btnWrite.Location = new Point(300, 12);
            this.btnWrite.Name = "btnWrite";
            this.btnWrite.Size = new Size(75, 23);
            this.btnWrite.TabIndex = 3;
            this.btnWrite.Text = "書込み";
            this.btnWrite.UseVisualStyleBackColor = true;
            this.btnWrite.Click += new EventHandler(this.btnWrite_Click);
            // 
            // btnRead
            // 
            this.btnRead.Location = new Point(381, 12);
            this.btnRead.Name = "btnRead";
            this.btnRead.Size = new Size(75, 23);
            this.btnRead.TabIndex = 4;
            this.btnRead.Text = "読込み";
            this.btnRead.UseVisualStyleBackColor = true;
            this.btnRead.Click += new EventHandler(this.btnRead_Click);
            // 
            // btnMode
            // 
            this.btnMode.Location = new Point(462, 12);
            this.btnMode.Name = "btnMode";
            this.btnMode.Size = new Size(110, 23);
            this.btnMode.TabIndex = 5;
            this.btnMode.Text = "書込みモード";
            this.btnMode.UseVisualStyleBackColor = true;
            this.btnMode.Click += new EventHandler(this.btnMode_Click);
            // 
            // btnRestore
            // 
            this.btnRestore.Location = new Point(578, 12);
            this.btnRestore.Name = "btnRestore";
            this.btnRestore.Size = new Size(110, 23);
            this.btnRestore.TabIndex = 6;
            this.btnRestore.Text = "設定の復元";
            this.btnRestore.UseVisualStyleBackColor = true;
            this.btnRestore.Click += new EventHandler(this.btnRestore_Click);
            // 
            // labMessage
            // 
            this.labMessage.AutoSize = true;
            this.labMessage.Location = new Point(12, 46);
            this.labMessage.Name = "labMessage";
            this.labMessage.Size = new Size(0, 12);
            this.labMessage.TabIndex = 7;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(12, 74);
            this.label1.Name = "label1";
            this.label1.Size = new Size(41, 12);
            this.label1.TabIndex = 8;
            this.label1.Text = "表示行";
            // 
            // cmbLine
            // 
            this.cmbLine.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbLine.Location = new Point(64, 70);
            this.cmbLine.Name = "cmbLine";
            this.cmbLine.Size = new Size(80, 20);
            this.cmbLine.TabIndex = 9;
            this.cmbLine.SelectedIndexChanged += new EventHandler(this.cmbLine_SelectedIndexChanged);
            // 
            // pnlDisplay
            // 
            this.pnlDisplay.BackColor = Color.Black;
            this.pnlDisplay.Controls.Add(this.pnlRow);
            this.pnlDisplay.Location = new Point(12, 100);
            this.pnlDisplay.Name = "pnlDisplay";
            this.pnlDisplay.Size = new Size(256, 64);
            this.pnlDisplay.TabIndex = 10;
            // 
            // pnlRow
            // 
            this.pnlRow.BackColor = Color.Black;
            this.pnlRow.Location = new Point(0, 0);
            this.pnlRow.Name = "pnlRow";
            this.pnlRow.Size = new Size(0, 64);
            this.pnlRow.TabIndex = 0;
            // 
            // pnlGaizi
            // 
            this.pnlGaizi.AutoScroll = true;
            this.pnlGaizi.Location = new Point(12, 176);
            this.pnlGaizi.Name = "pnlGaizi";
            this.pnlGaizi.Size = new Size(676, 100);
            this.pnlGaizi.TabIndex = 11;
            // 
            // lstLog
            // 
            this.lstLog.FormattingEnabled = true;
            this.lstLog.Location = new Point(12, 288);
            this.lstLog.Name = "lstLog";
            this.lstLog.Size = new Size(676, 196);
            this.lstLog.TabIndex = 12;
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Interval = 50;
            this.timer1.Tick += new EventHandler(this.timer1_Tick);
            // 
            // folderBrowserDialog1
            // 
            this.folderBrowserDialog1.Description = "SDカードのフォルダを指定して下さい。";
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.Filter = "設定ファイル|*.TXT;*.txt|すべてのファイル|*.*";
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(700, 496);
            this.Controls.Add(this.lstLog);
            this.Controls.Add(this.pnlGaizi);
            this.Controls.Add(this.pnlDisplay);
            this.Controls.Add(this.cmbLine);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.labMessage);
            this.Controls.Add(this.btnRestore);
            this.Controls.Add(this.btnMode);
            this.Controls.Add(this.btnRead);
            this.Controls.Add(this.btnWrite);
            this.Controls.Add(this.labState);
            this.Controls.Add(this.btnStop);
            this.Controls.Add(this.btnStart);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "MainForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "DSB 表示設定";
            this.pnlDisplay.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
