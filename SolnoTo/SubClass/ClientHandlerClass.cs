/*
 * Serves one TCP connection from a peer that polls this program with framed binary commands,
 * answering each with a framed reply built from the shared ConfigClass data and from the state the
 * form pushes in. StartRead arms an asynchronous read into a fixed buffer; OnReadComplete checks
 * the frame, binds or checks the peer's serial, dispatches on the command byte to one of the
 * *CommSend methods, and re-arms the read only when one of them returns true, otherwise it asks
 * the form to delete this handler and closes the connection. SendMozi, InSetting, OutSetting and
 * the flag setters change state that later replies report, the status reply through its sequence
 * counters. Every frame built here shares one layout: a leading 1, the command byte, a
 * little-endian word at bytes 6-7 equal to the frame length minus 12, an XOR checksum and CR LF.
 * All form updates go through BeginInvoke because the read callbacks run off the UI thread.
 */
namespace SolnoTo.SubClass
{
    using System;
    using System.Data;
    using System.Diagnostics;
    using System.Net.Sockets;
    using System.Threading;
    using System.Text;
    using System.Windows.Forms;
    using System.Collections;

    using SolnoTo.DataSet;

    /// <summary>
    /// One instance per accepted TcpClient; the form passes itself in so the handler can log,
    /// report message state and remove itself from the form's client set when the connection ends.
    /// </summary>
    public class ClientHandlerClass
    {
        /// <summary>
        /// Set to null by CloseClient; OnReadComplete tests _stream for null to stop work after the
        /// connection was closed.
        /// </summary>
        private TcpClient _client;
        private MainForm _form = null;
        private NetworkStream _stream;

        private const Byte STATUS_ID     =    1; //状態要求
        private const Byte DATA_UP_ID    =   33;
        private const Byte SETOUTPRE_ID  =   49; //出力機器リスト送信
        private const Byte SETOUT_ID     =   50; //出力機器情報送信
        private const Byte SETINPRE_ID   =  129; //外部機器リスト送信
        private const Byte SETIN_ID      =  130; //外部機器情報受信

        /// <summary>
        /// Each read fills this buffer from index 0, so a frame is handled only if it arrives whole
        /// in one read of at most 66 bytes; the *CommSend and Set* methods read their arguments
        /// straight from it, which is why the next BeginRead is issued only after they return.
        /// </summary>
        private byte[] _buf = new byte[66];
        /// <summary>
        /// Running XOR of the received bytes, reset to 0 before every check in OnReadComplete.
        /// </summary>
        private Byte _checkSum = 0;

        /// <summary>
        /// Empty until the first status request arrives, which binds it; from then on every command
        /// whose serial bytes differ from it is refused.
        /// </summary>
        private string _serial = "";
        /// <summary>
        /// Set to the serial when a text or setting-out reply is sent, and cleared on the following
        /// status request from the same serial after the form is told -1 through SendMessage.
        /// </summary>
        private string _MsgSerial = "";
        private string _GenbaNM;
        public string Serial
        {
            get { return _serial; }
        }
        public string MsgSerial
        {
            get { return _MsgSerial; }
        }
        public string GenbaNM
        {
            get { return _GenbaNM; }
        }

        /// <summary>
        /// Sequence counters reported in bytes 17-20 of each status reply; they wrap from 255 back
        /// to 1, so 0 is only seen before the first increment.
        /// </summary>
        private byte _moziSeq1 = 0;
        private byte _moziSeq2 = 0;
        private string _mozi1 = "";
        private string _mozi2 = "";
        private int[] _status1 = null;
        private int[] _status2 = null;
        private byte _setOutSeq = 0;
        private byte _setInSeq = 0;
        /// <summary>
        /// Copied by SendMozi and encoded into bytes 410-411 of the text reply; -1 becomes 0xFFFF.
        /// </summary>
        private int _lifeTime = 0;
        /// <summary>
        /// Any nonzero value sends 1 in byte 412 of the text reply, zero sends 0.
        /// </summary>
        private int _keihou = 0;
        private int _direct = 0;

        private bool _pLevFlag = false;
        public bool ProLevFlag
        {
            set { _pLevFlag = value; }
        }
        private bool _uLevFlag = false;
        public bool UsLevFlag
        {
            set { _uLevFlag = value; }
        }

        private bool _OutPortFlag = false;
        public bool OutPortFlag
        {
            set { _OutPortFlag = value; }
        }

        private bool _netFlag = false;
        public bool NetFlag
        {
            set { _netFlag = value; }
        }
        private bool _eDamCh1Flag = false;
        public bool eDamCh1Flag
        {
            set { _eDamCh1Flag = value; }
        }
        private bool _eDamCh2Flag = false;
        public bool eDamCh2Flag
        {
            set { _eDamCh2Flag = value; }
        }

        /// <summary>
        /// Five bits packed into one byte of the setting-list reply, bit 0 from Seg1Flag up to bit
        /// 4 from Seg5Flag.
        /// </summary>
        private BitArray _segReFlags = new BitArray(5);
        public bool Seg1Flag
        {
            set { _segReFlags[0] = value; }
        }
        public bool Seg2Flag
        {
            set { _segReFlags[1] = value; }
        }
        public bool Seg3Flag
        {
            set { _segReFlags[2] = value; }
        }
        public bool Seg4Flag
        {
            set { _segReFlags[3] = value; }
        }
        public bool Seg5Flag
        {
            set { _segReFlags[4] = value; }
        }

        /// <summary>
        /// Bit sets indexed from 0 whose 1-based setters check only the upper bound; the mozi, adm
        /// and ptn sets are packed eight bits to a byte by GetReFlagNum into the setting-list
        /// reply.
        /// </summary>
        private BitArray _moziReFlags = new BitArray(48);
        private BitArray _admReFlags = new BitArray(40);
        private BitArray _ptnReFlags = new BitArray(40);
        private BitArray _gaiReFlags = new BitArray(104);

        private SequenceDataSet _dsSeq = new SequenceDataSet();

        public ClientHandlerClass()
        {
            _client = null;
            _form = null;
            _stream = null;
        }

        /// <summary>
        /// Takes the stream at once, so the client must already be connected; GetStream throws
        /// otherwise.
        /// </summary>
        public ClientHandlerClass(TcpClient client, MainForm form) : this()
        {
            _client = client;
            _form = form;
            _stream = _client.GetStream();
        }

        /// <summary>
        /// Starts the receive loop; if BeginRead throws, the connection is closed without telling
        /// the form.
        /// </summary>
        public void StartRead()
        {
            try
            {
                _stream.BeginRead(_buf, 0, _buf.Length, new AsyncCallback(this.OnReadComplete), null);
            }
            catch
            {
                CloseClient();
            }

        }

        public void StopRead()
        {
            CloseClient();
        }

        /// <summary>
        /// Stores the text and its attributes for the next DATA_UP_ID request and bumps _moziSeq1,
        /// so the next status reply carries a new value; the status array is kept by reference, not
        /// copied.
        /// </summary>
        public void SendMozi(string str, int life, int keihou, int[] status, int direct)
        {
            _mozi1 = str;
            _lifeTime = life;
            _keihou = keihou;
            _status1 = status;
            _direct = direct;

            // Wraps 255 to 1 instead of letting the byte overflow to 0, keeping 0 free to mean no
            // change yet.
            if (_moziSeq1 == 255)
                _moziSeq1 = 1;
            else
                _moziSeq1++;
        }

        /// <summary>
        /// num is 1-based; values above 48 are ignored, but 0 or below reaches the BitArray indexer
        /// and throws ArgumentOutOfRangeException.
        /// </summary>
        public void MoziReFlag(int num, bool f)
        {
            if (num <= 48)
                _moziReFlags[num - 1] = f;
        }

        /// <summary>
        /// Copies only the first 40 of the 48 flags from the current change data; flags 41-48 keep
        /// whatever MoziReFlag last set.
        /// </summary>
        public void SetMoziReFlag()
        {
            for (int i = 0; i < 40; i++)
            {
                _moziReFlags[i] = ConfigClass.NowChangeData.i_moziLine[i];
            }
        }

        /// <summary>
        /// num is 1-based; values above 40 are ignored and values below 1 make the BitArray throw.
        /// </summary>
        public void AdmReFlag(int num, bool f)
        {
            if (num <= 40)
                _admReFlags[num - 1] = f;
        }

        /// <summary>
        /// Refreshes all 40 flags from the current change data.
        /// </summary>
        public void SetAdmReFlag()
        {
            for (int i = 0; i < 40; i++)
            {
                _admReFlags[i] = ConfigClass.NowChangeData.j_moziKanri[i];
            }
        }

        /// <summary>
        /// num is 1-based; values above 40 are ignored and values below 1 make the BitArray throw.
        /// </summary>
        public void PtnReFlag(int num, bool f)
        {
            if (num <= 40)
                _ptnReFlags[num - 1] = f;
        }
        /// <summary>
        /// Copies only the first 8 of the 40 flags; the rest keep their previous values.
        /// </summary>
        public void SetPtnReFlag()
        {
            for (int i = 0; i < 8; i++)
            {
                _ptnReFlags[i] = ConfigClass.NowChangeData.k_Ptn[i];
            }
        }

        /// <summary>
        /// num is 1-based; values above 104 are ignored and values below 1 make the BitArray throw.
        /// </summary>
        public void GaiReFlag(int num, bool f)
        {
            if (num <= 104)
                _gaiReFlags[num - 1] = f;
        }

        /// <summary>
        /// Copies the first 100 of the 104 flags; flags 101-104 keep their previous values.
        /// </summary>
        public void SetGaiReFlag()
        {
            for (int i = 0; i < 100; i++)
            {
                _gaiReFlags[i] = ConfigClass.NowChangeData.l_Gaizi[i];
            }
        }

        /// <summary>
        /// Bumps the counter sent in byte 20 of the status reply, wrapping 255 to 1.
        /// </summary>
        public void InSetting()
        {
            if (_setInSeq == 255)
                _setInSeq = 1;
            else
                _setInSeq++;
        }

        /// <summary>
        /// Bumps the counter sent in byte 19 of the status reply, wrapping 255 to 1.
        /// </summary>
        public void OutSetting()
        {
            if (_setOutSeq == 255)
                _setOutSeq = 1;
            else
                _setOutSeq++;
        }

        /// <summary>
        /// Completion callback for every BeginRead; runs on a thread-pool thread, handles exactly
        /// one frame, then either re-arms the read or tears the connection down, so at most one
        /// read is pending at a time.
        /// </summary>
        private void OnReadComplete(IAsyncResult ar)
        {
            try
            {
                // After CloseClient the pending read still completes; this return ends the loop
                // without touching the closed stream.
                if (_stream == null) return;

                _form.BeginInvoke(new LogMessageDelegate(_form.LogMessage), new object[] { "データの受信....." });
                // A closed connection yields 0 here; length then becomes -3, _buf[-3] throws and
                // the catch block removes the client.
                int recLen = _stream.EndRead(ar);

                //ヘッダ確認
                if (_buf[0] == STATUS_ID)
                {
                    int length;

                    bool sendFlag;

                    _checkSum = 0;

                    // The last three bytes are checksum, CR and LF, so the XOR covers bytes 0 to
                    // recLen-4 and is compared with byte recLen-3; for a 16-byte frame bytes 0-12
                    // are XORed and checked against byte 13.
                    length = recLen - 3;

                    for (int i = 0; i < length; i++)
                    {
                        _checkSum = (byte)(_checkSum ^ _buf[i]);
                    }
                    sendFlag = false;
                    if (_checkSum == _buf[length])
                    {
                        if (STATUS_ID == _buf[1])
                        {
                            // A status request from the serial that got the last text or
                            // setting-out reply closes that exchange: the form receives -1 and the
                            // marker is cleared.
                            if (_serial == _MsgSerial)
                            {
                                _form.BeginInvoke(new SendMessageDelegate(_form.SendMessage), new object[] { -1 });
                                _MsgSerial = "";
                            }

                            _form.BeginInvoke(new LogMessageDelegate(_form.LogMessage), new object[] { "コマンド" + String.Format("{0:X2}", STATUS_ID) + "を受信....." });
                            // A false result means the serial did not match or the write failed;
                            // the state label is set and the connection is then dropped below.
                            sendFlag = StatusCommSend();
                            if (!sendFlag)
                                _form.BeginInvoke(new MethodInvoker(delegate { _form.labState.Text = "止"; }));
                        }
                        else if (DATA_UP_ID == _buf[1])
                        {
                            _form.BeginInvoke(new LogMessageDelegate(_form.LogMessage), new object[] { "コマンド" + String.Format("{0:X2}", DATA_UP_ID) + "を受信....." });
                            // With no text ever stored by SendMozi, sendFlag stays false and the
                            // connection is dropped.
                            if (_status1 != null)
                                sendFlag = MoziCommSend(DATA_UP_ID, _mozi1, _status1);
                        }

                        else if (SETOUTPRE_ID == _buf[1])
                        {
                            _form.BeginInvoke(new LogMessageDelegate(_form.LogMessage), new object[] { "コマンド" + String.Format("{0:X2}", SETOUTPRE_ID) + "を受信....." });
                            sendFlag = SettingListCommSend(SETOUTPRE_ID);
                        }
                        else if (SETOUT_ID == _buf[1])
                        {
                            _form.BeginInvoke(new LogMessageDelegate(_form.LogMessage), new object[] { "コマンド" + String.Format("{0:X2}", SETOUT_ID) + "を受信....." });
                            sendFlag = SettingOutCommSend();
                        }
                        else if (SETINPRE_ID == _buf[1])
                        {
                            _form.BeginInvoke(new LogMessageDelegate(_form.LogMessage), new object[] { "コマンド" + String.Format("{0:X2}", SETINPRE_ID) + "を受信....." });
                            sendFlag = SettingListCommSend(SETINPRE_ID);
                        }
                        else if (SETIN_ID == _buf[1])
                        {
                            _form.BeginInvoke(new LogMessageDelegate(_form.LogMessage), new object[] { "コマンド" + String.Format("{0:X2}", SETIN_ID) + "を受信....." });
                            sendFlag = SettingInCommSend();
                        }
                    }
                    else
                    {
                        _form.BeginInvoke(new LogMessageDelegate(_form.LogMessage), new object[] { "チェックサムの値が違います。" });
                        // MessageBox.Show runs on the callback thread, so this handler waits here
                        // until it is dismissed; sendFlag is still false, so the client is removed
                        // afterwards.
                        MessageBox.Show("ネットワーク通信を切断し、再接続して下さい。");
                    }

                    // A command byte matching none of the branches also leaves sendFlag false and
                    // ends the connection.
                    if (sendFlag)
                        _stream.BeginRead(_buf, 0, _buf.Length, new AsyncCallback(this.OnReadComplete), null);
                    else
                    {
                        // Nothing was answered, so the board is dropped and served again when it
                        // reconnects.
                        _form.BeginInvoke(new DelClientDelegate(_form.DeleteClient), new object[] { this });

                        StopRead();
                    }
                }
                else
                {
                    _form.BeginInvoke(new LogMessageDelegate(_form.LogMessage), new object[] { "データタイプが違います。" });

                    _form.BeginInvoke(new DelClientDelegate(_form.DeleteClient), new object[] { this });

                    StopRead();
                }
            }
            catch
            {
                _form.BeginInvoke(new LogMessageDelegate(_form.LogMessage), new object[] { "例外が発生しました。" });

                _form.BeginInvoke(new DelClientDelegate(_form.DeleteClient), new object[] { this });

                StopRead();
            }

        }

        /// <summary>
        /// Null checks let this run more than once, which happens when both the read path and a
        /// failed StartRead close the same handler.
        /// </summary>
        private void CloseClient()
        {
            if (_stream != null)
                _stream.Close();

            if (_client != null)
                _client.Close();

            // _stream is cleared first so a read callback fired by the close sees null and returns
            // early.
            _stream = null;
            Thread.Sleep(20);
            _client = null;
        }

        /// <summary>
        /// Packs ba[i] to ba[i+7] into one byte, least significant bit first; with only bits i and
        /// i+3 set the result is 1 + 8 = 9. ba must have at least i+8 bits.
        /// </summary>
        private byte GetReFlagNum(BitArray ba, int i)
        {
            byte ret = Convert.ToByte(ba[i]);

            if (ba[i + 1])
                ret += 2;
            if (ba[i + 2])
                ret += 4;
            if (ba[i + 3])
                ret += 8;
            if (ba[i + 4])
                ret += 16;
            if (ba[i + 5])
                ret += 32;
            if (ba[i + 6])
                ret += 64;
            if (ba[i + 7])
                ret += 128;

            return ret;
        }

        /// <summary>
        /// Binds the serial on the first call, then replies with the current date and time and the
        /// four sequence counters in a 28-byte frame.
        /// </summary>
        private bool StatusCommSend()
        {
            try
            {
                // Serial is the little-endian word in bytes 2-3, printed as five digits with
                // leading zeros: bytes 5 and 0 give "00005", bytes 0x39 and 0x30 give 57 + 48*256
                // = 12345.
                string tSerial = (_buf[2] + (_buf[3] * 256)).ToString("0####");

                // First status request on this connection fixes the serial; later commands are
                // compared with it.
                if (_serial == "")
                {
                    _serial = tSerial;
                }

                if (_serial == tSerial)
                {
                    byte[] sendData = new byte[28];

                    for (int i = 0; i < 28; i++)
                    {
                        sendData[i] = 0x00;
                    }

                    sendData[0] = 1;
                    sendData[1] = STATUS_ID;
                    // 28-byte frame minus 12 gives 16.
                    sendData[6] = 16;

                    //時計用
                    string calData;
                    // Year is reduced to its last two digits and sent in 7 bits; month, day and
                    // day of week (Sunday 0 to Saturday 6) follow in 4, 5 and 3 bits.
                    string yearText = DateTime.Today.Year.ToString();
                    int year = int.Parse(yearText.Substring(2, 2));
                    string yearBits = Convert.ToString(year, 2).PadLeft(7, '0');
                    int month = DateTime.Today.Month;
                    string monthBits = Convert.ToString(month, 2).PadLeft(4, '0');
                    int day = DateTime.Today.Day;
                    string dayBits = Convert.ToString(day, 2).PadLeft(5, '0');
                    int dayOfWeek = (int)DateTime.Today.DayOfWeek;
                    string dayOfWeekBits = Convert.ToString(dayOfWeek, 2).PadLeft(3, '0');

                    // The 19 date bits are padded with 13 zeros to exactly 32 bits so the four
                    // 8-character slices below are always complete.
                    calData = yearBits + monthBits + dayBits + dayOfWeekBits + "0000000000000";

                    sendData[8] = Convert.ToByte(calData.Substring(0, 8), 2);
                    sendData[9] = Convert.ToByte(calData.Substring(8, 8), 2);
                    sendData[10] = Convert.ToByte(calData.Substring(16, 8), 2);
                    sendData[11] = Convert.ToByte(calData.Substring(24, 8), 2);

                    // Hour, minute and second are packed as 5, 6 and 6 bits then padded to 32; for
                    // 13:05:30 the bits are 01101 000101 011110, giving bytes 0x68, 0xAF, 0x00,
                    // 0x00.
                    int hour = DateTime.Now.Hour;
                    string hourBits = Convert.ToString(hour, 2).PadLeft(5, '0');
                    int minute = DateTime.Now.Minute;
                    string minuteBits = Convert.ToString(minute, 2).PadLeft(6, '0');
                    int second = DateTime.Now.Second;
                    string secondBits = Convert.ToString(second, 2).PadLeft(6, '0');

                    string calData2 = hourBits + minuteBits + secondBits + "000000000000000";

                    sendData[12] = Convert.ToByte(calData2.Substring(0, 8), 2);
                    sendData[13] = Convert.ToByte(calData2.Substring(8, 8), 2);
                    sendData[14] = Convert.ToByte(calData2.Substring(16, 8), 2);
                    sendData[15] = Convert.ToByte(calData2.Substring(24, 8), 2);

                    sendData[17] = _moziSeq1;
                    sendData[18] = _moziSeq2;
                    sendData[19] = _setOutSeq;
                    sendData[20] = _setInSeq;

                    Byte csData = 0;
                    // XOR of bytes 0-24 goes in byte 25, matching the receive rule of checksum at
                    // length minus 3.
                    for (int i = 0; i < 25; i++)
                    {
                        csData = (byte)(csData ^ sendData[i]);
                    }
                    sendData[25] = csData;

                    sendData[26] = 0x0D;
                    sendData[27] = 0x0A;

                    _stream.Write(sendData, 0, sendData.Length);

                    _form.BeginInvoke(new LogMessageDelegate(_form.LogMessage), new object[] { "コマンド" + String.Format("{0:X2}", STATUS_ID) + "応答を送信....." });
                    return true;
                }
                else
                {
                    // A different serial from the one bound on this connection returns false,
                    // which makes OnReadComplete drop the client.
                    _form.BeginInvoke(new LogMessageDelegate(_form.LogMessage), new object[] { "シリアル番号が一致しません。" });
                    return false;
                }

            }
            catch
            {
                _form.BeginInvoke(new LogMessageDelegate(_form.LogMessage), new object[] { "コマンド" + String.Format("{0:X2}", STATUS_ID) + "応答を送信中に例外が発生しました。" });
                return false;
            }
        }
            
        /// <summary>
        /// Builds the 420-byte text reply from the stored text and attributes, and records the
        /// serial so the next status request triggers SendMessage(-1).
        /// </summary>
        private bool MoziCommSend(Byte comm, string str, int[] status)
        {
            try
            {
                string tSerial = (_buf[2] + (_buf[3] * 256)).ToString("0####");

                if (_serial == tSerial)
                {
                    // Tells the form with 0 that a text reply is going out to this serial.
                    _form.BeginInvoke(new SendMessageDelegate(_form.SendMessage), new object[] { 0 });
                    _MsgSerial = tSerial;

                    byte[] sendData = new byte[420];

                    for (int j = 0; j < 420; j++)
                    {
                        sendData[j] = 0x00;
                    }

                    sendData[0] = 1;
                    sendData[1] = comm;
                    // 420 minus 12 is 408, sent little-endian as 152 + 1*256.
                    sendData[6] = 152;
                    sendData[7] = 1;

                    Encoding enc = Encoding.GetEncoding("Shift_JIS");
                    byte[] data = enc.GetBytes(str);

                    // Shift_JIS text starts at byte 8; text longer than 200 bytes runs into the
                    // attribute area and is overwritten there, and beyond byte 411 the index
                    // throws and false is returned.
                    for (int i = 0; i < data.Length; i++)
                    {
                        sendData[i + 8] = data[i];
                    }

                    // Each 16-bit value goes through a four-digit hex string, low byte first;
                    // _direct 300 gives "012C", so byte 208 is 0x2C and byte 209 is 0x01.
                    string dStr = _direct.ToString("X").PadLeft(4, '0');
                    sendData[209] = Convert.ToByte(dStr.Substring(0, 2), 16);
                    sendData[208] = Convert.ToByte(dStr.Substring(2, 2), 16);

                    // Entry a lands at bytes 210+2a and 211+2a, so 100 entries fill 210-409;
                    // status 0x1234 gives 0x34 then 0x12.
                    for (int a = 0; a < status.Length; a++)
                    {
                        string stStr = status[a].ToString("X").PadLeft(4, '0');
                        sendData[a * 2 + 210] = Convert.ToByte(stStr.Substring(2, 2), 16);
                        sendData[a * 2 + 211] = Convert.ToByte(stStr.Substring(0, 2), 16);
                    }

                    // -1 is sent as 0xFFFF instead of going through the hex string.
                    if (_lifeTime == -1)
                    {
                        sendData[410] = 0xFF;
                        sendData[411] = 0xFF;
                    }
                    else
                    {
                        string lStr = _lifeTime.ToString("X").PadLeft(4, '0');
                        sendData[411] = Convert.ToByte(lStr.Substring(0, 2), 16);
                        sendData[410] = Convert.ToByte(lStr.Substring(2, 2), 16);
                    }
                    if (_keihou == 0)
                        sendData[412] = 0x00;
                    else
                        sendData[412] = 0x01;

                    Byte csData = 0;
                    // XOR of bytes 0-416 goes in byte 417; bytes 413-416 stay zero.
                    for (int i = 0; i < 417; i++)
                    {
                        csData = (byte)(csData ^ sendData[i]);
                    }
                    sendData[417] = csData;

                    sendData[418] = 0x0D;
                    sendData[419] = 0x0A;

                    _stream.Write(sendData, 0, sendData.Length);

                    _form.BeginInvoke(new LogMessageDelegate(_form.LogMessage), new object[] { "コマンド" + String.Format("{0:X}", comm) + "応答を送信....." });
                    return true;
                }
                else
                {
                    _form.BeginInvoke(new LogMessageDelegate(_form.LogMessage), new object[] { "シリアル番号が一致しません。" });
                    return false;
                }
            }
            catch
            {
                _form.BeginInvoke(new LogMessageDelegate(_form.LogMessage), new object[] { "コマンド" + String.Format("{0}", comm) + "応答を送信中に例外が発生しました。" });
                return false;
            }
        }

        /// <summary>
        /// Answers both list requests with the same 60-byte frame, echoing the command byte it was
        /// asked with.
        /// </summary>
        private bool SettingListCommSend(Byte comm)
        {
            try
            {
                string tSerial = (_buf[2] + (_buf[3] * 256)).ToString("0####");

                if (_serial == tSerial)
                {
                    byte[] sendData = new byte[60];

                    for (int i = 0; i < 60; i++)
                    {
                        sendData[i] = 0x00;
                    }

                    sendData[0] = 1;
                    sendData[1] = comm;
                    sendData[6] = 48;
                    // Convert.ToByte on a bool gives 1 for true and 0 for false.
                    sendData[8] = Convert.ToByte(_pLevFlag);
                    sendData[9] = Convert.ToByte(_uLevFlag);
                    sendData[10] = Convert.ToByte(_netFlag);

                    // Both channel flags share byte 11: bit 0 for channel 1, bit 1 for channel 2,
                    // so both set gives 3.
                    byte c = Convert.ToByte(_eDamCh1Flag);
                    if (_eDamCh2Flag) c += 0x2;
                    sendData[11] = c;

                    sendData[12] = Convert.ToByte(_OutPortFlag);

                    byte d = Convert.ToByte(_segReFlags[0]);
                    if (_segReFlags[1]) d += 0x2;
                    if (_segReFlags[2]) d += 0x4;
                    if (_segReFlags[3]) d += 0x8;
                    if (_segReFlags[4]) d += 0x10;

                    sendData[15] = d;
                    // 48 flags become bytes 16-21, 40 adm flags bytes 24-28 and 40 ptn flags bytes
                    // 32-36, eight per byte, lowest index in bit 0; bytes left between the groups
                    // stay zero.
                    sendData[16] = GetReFlagNum(_moziReFlags, 0);
                    sendData[17] = GetReFlagNum(_moziReFlags, 8);
                    sendData[18] = GetReFlagNum(_moziReFlags, 16);
                    sendData[19] = GetReFlagNum(_moziReFlags, 24);
                    sendData[20] = GetReFlagNum(_moziReFlags, 32);
                    sendData[21] = GetReFlagNum(_moziReFlags, 40);

                    sendData[24] = GetReFlagNum(_admReFlags, 0);
                    sendData[25] = GetReFlagNum(_admReFlags, 8);
                    sendData[26] = GetReFlagNum(_admReFlags, 16);
                    sendData[27] = GetReFlagNum(_admReFlags, 24);
                    sendData[28] = GetReFlagNum(_admReFlags, 32);

                    sendData[32] = GetReFlagNum(_ptnReFlags, 0);
                    sendData[33] = GetReFlagNum(_ptnReFlags, 8);
                    sendData[34] = GetReFlagNum(_ptnReFlags, 16);
                    sendData[35] = GetReFlagNum(_ptnReFlags, 24);
                    sendData[36] = GetReFlagNum(_ptnReFlags, 32);

                    Byte csData = 0;
                    // XOR of bytes 0-56 goes in byte 57.
                    for (int i = 0; i < 57; i++)
                    {
                        csData = (byte)(csData ^ sendData[i]);
                    }
                    sendData[57] = csData;

                    sendData[58] = 0x0D;
                    sendData[59] = 0x0A;

                    _stream.Write(sendData, 0, sendData.Length);

                    Debug.WriteLine(BitConverter.ToString(sendData));

                    for (int i = 0; i < sendData.Length; i++)
                    {
                        Debug.WriteLine("31[" + i.ToString() + "]" + sendData[i].ToString());
                    }

                    _form.BeginInvoke(new LogMessageDelegate(_form.LogMessage), new object[] { "コマンド" + String.Format("{0:X}", comm) + "応答を送信....." });
                    return true;
                }
                else
                {
                    _form.BeginInvoke(new LogMessageDelegate(_form.LogMessage), new object[] { "シリアル番号が一致しません。" + _serial + "<>" + tSerial });
                    return false;
                }
            }
            catch
            {
                _form.BeginInvoke(new LogMessageDelegate(_form.LogMessage), new object[] { "コマンド" + String.Format("{0:X}", comm) + "応答を送信中に例外が発生しました。" });
                return false;
            }
        }
            
        /// <summary>
        /// Sends the configuration block selected by byte 8 of the request, using byte 9 as a
        /// 1-based index for the kinds that have several entries.
        /// </summary>
        private bool SettingOutCommSend()
        {
            // Has no try/catch, so a write failure or bad index escapes to OnReadComplete, which
            // removes the client.
            string tSerial = (_buf[2] + (_buf[3] * 256)).ToString("0####");

            if (_serial == tSerial)
            {
                byte[] sendData = null;

                for (int i = 0; i < _buf.Length; i++)
                {
                    Debug.WriteLine("[" + i.ToString() + "]" + _buf[i].ToString());
                }
                // The form is told which kind was requested before the reply is built.
                _form.BeginInvoke(new SendMessageDelegate(_form.SendMessage), new object[] { _buf[8] });
                _MsgSerial = tSerial;

                // Kinds not listed leave sendData null, so nothing is written but the method still
                // logs and returns true.
                switch (_buf[8])
                {
                    case 1:
                        sendData = GetProLevComm();
                        break;
                    case 2:
                        sendData = GetUserLevComm();
                        break;
                    case 4:
                        // Index 0 in byte 9 makes num - 1 equal -1 inside the builders and throws.
                        sendData = GetEDamComm(_buf[9]);
                        break;
                    case 5:
                        sendData = GetOutPortComm();
                        break;
                    case 11:
                        sendData = GetMoziLineComm(_buf[9]);
                        break;
                    case 13:
                        sendData = GetAdmComm(_buf[9]);
                        break;
                    case 14:
                        sendData = GetPtnComm(_buf[9]);
                        break;
                }

                if (sendData != null)
                    _stream.Write(sendData,0,sendData.Length);

                _form.BeginInvoke(new LogMessageDelegate(_form.LogMessage), new object[] { "コマンド" + String.Format("{0:X}", SETOUT_ID) + "応答を送信....." });
            }
            return true;
        }

        /// <summary>
        /// Writes the values carried in the request into ConfigClass.NowData for kinds 1, 2 and 4,
        /// then acknowledges every matching-serial request with the same 16-byte frame.
        /// </summary>
        private bool SettingInCommSend()
        {
            string tSerial = (_buf[2] + (_buf[3] * 256)).ToString("0####");

            if (_serial == tSerial)
            {
                // The listed kinds 11 to 15 and any other kind change nothing but are still
                // acknowledged.
                switch (_buf[8])
                {
                    case 1:
                        SetProLevComm();
                        break;
                    case 2:
                        SetUserLevComm();
                        break;
                    case 4:
                        SetEDamComm(_buf[9]);
                        break;
                    case 11:
                        break;
                    case 12:
                        break;
                    case 13:
                        break;
                    case 14:
                        break;
                    case 15:
                        break;
                }

            }
            else
                return false;

            byte[] Buffer = new byte[16];

            for (int i = 0; i < 16; i++)
            {
                Buffer[i] = 0x00;
            }
            Buffer[0] = 1;
            Buffer[1] = SETIN_ID;
            // 16-byte frame minus 12 gives 4.
            Buffer[6] = 4;
            Buffer[8] = 6;

            Byte csData = 0;
            // XOR of bytes 0-12 goes in byte 13.
            for (int i = 0; i < 13; i++)
            {
                csData = (byte)(csData ^ Buffer[i]);
            }
            Buffer[13] = csData;

            Buffer[14] = 0x0D;
            Buffer[15] = 0x0A;

            _stream.Write(Buffer, 0, Buffer.Length);

            return true;
        }

        /// <summary>
        /// Kind 1 reply: SerialNo split into two 2-bit fields and ModuleCount, mirrored by
        /// SetProLevComm.
        /// </summary>
        private byte[] GetProLevComm()
        {
            byte[] Buffer = new byte[32];

            for (int i = 0; i < 32; i++)
            {
                Buffer[i] = 0x00;
            }
            Buffer[0] = 1;
            Buffer[1] = SETOUT_ID;
            Buffer[6] = 20;

            Buffer[8] = 1;
            Buffer[9] = 1;

            // SerialNo 9 is "1001", so byte 12 gets "10" = 2 and byte 13 gets "01" = 1.
            string sr = Convert.ToString(ConfigClass.NowData.SerialNo, 2).PadLeft(4, '0');
            Buffer[12] = Convert.ToByte(sr.Substring(0, 2), 2);
            Buffer[13] = Convert.ToByte(sr.Substring(2, 2), 2);

            // Padding does not change the value; ModuleCount above 255 makes Convert.ToByte throw.
            string mmc = Convert.ToString(ConfigClass.NowData.ModuleCount, 2).PadLeft(2, '0');
            Buffer[14] = Convert.ToByte(mmc, 2);

            Byte csData = 0;
            for (int i = 0; i < 29; i++)
            {
                csData = (byte)(csData ^ Buffer[i]);
            }
            Buffer[29] = csData;

            Buffer[30] = 0x0D;
            Buffer[31] = 0x0A;

            return Buffer;
        }

        /// <summary>
        /// Kind 2 reply with offsets mirrored by SetUserLevComm: 12 Sound, 13 Speed, 14 Direction,
        /// 15 EDamMode, 16-17 the first PatternH and PatternL, 18-25 PatternH[1..8], 26-33
        /// PatternL[1..8], 34-41 GaibuShowSec, 42 Splash.
        /// </summary>
        private byte[] GetUserLevComm()
        {
            byte[] Buffer = new byte[56];

            for (int i = 0; i < 56; i++)
            {
                Buffer[i] = 0x00;
            }
            Buffer[0] = 1;
            Buffer[1] = SETOUT_ID;
            Buffer[6] = 44;

            Buffer[8] = 2;
            Buffer[9] = 1;

            Buffer[12] = Convert.ToByte(ConfigClass.NowData.UserLev.Sound);
            Buffer[13] = (Byte)ConfigClass.NowData.UserLev.Speed;
            Buffer[14] = Convert.ToByte(ConfigClass.NowData.UserLev.Direction);

            Buffer[15] = Convert.ToByte(ConfigClass.NowData.UserLev.EDamMode);

            Buffer[16] = (Byte)ConfigClass.NowData.UserLev.PatternH[0];
            Buffer[17] = (Byte)ConfigClass.NowData.UserLev.PatternL[0];

            int num = 18;
            for (int i = 1; i < 9; i++)
            {
                Buffer[num] = (Byte)ConfigClass.NowData.UserLev.PatternH[i];
                num++;
            }
            for (int i = 1; i < 9; i++)
            {
                Buffer[num] = (Byte)ConfigClass.NowData.UserLev.PatternL[i];
                num++;
            }

            for (int i = 0; i < 8; i++)
            {
                Buffer[34 + i] = (Byte)ConfigClass.NowData.UserLev.GaibuShowSec[i];
            }

            Buffer[42] = Convert.ToByte(ConfigClass.NowData.UserLev.Splash);

            Byte csData = 0;
            for (int i = 0; i < 53; i++)
            {
                csData = (byte)(csData ^ Buffer[i]);
            }
            Buffer[53] = csData;

            Buffer[54] = 0x0D;
            Buffer[55] = 0x0A;

            Debug.WriteLine(BitConverter.ToString(Buffer));

            for (int i = 0; i < Buffer.Length; i++)
            {
                Debug.WriteLine("Y[" + i.ToString() + "]" + Buffer[i].ToString("X"));
            }

            return Buffer;
        }

        /// <summary>
        /// Kind 5 reply: port settings mapped to numbers by AssistClass at bytes 12-15, 20-27 and
        /// 28; bytes 16-19 and 29-32 stay zero.
        /// </summary>
        private byte[] GetOutPortComm()
        {
            byte[] Buffer = new byte[36];

            for (int i = 0; i < 36; i++)
            {
                Buffer[i] = 0x00;
            }
            Buffer[0] = 1;
            Buffer[1] = SETOUT_ID;
            Buffer[6] = 24;

            Buffer[8] = 5;
            Buffer[9] = 1;

            Debug.WriteLine(ConfigClass.NowData.OutPortData.OutPorttype1);

            Buffer[12] = (Byte)AssistClass.OutPortToNum(ConfigClass.NowData.OutPortData.OutPorttype1);
            Buffer[13] = (Byte)AssistClass.OutPortToNum(ConfigClass.NowData.OutPortData.OutPorttype2);
            Buffer[14] = (Byte)AssistClass.OutPortToNum(ConfigClass.NowData.OutPortData.OutPorttype3);
            Buffer[15] = (Byte)AssistClass.OutPortToNum(ConfigClass.NowData.OutPortData.OutPorttype4);
            Buffer[20] = (Byte)AssistClass.OutPortToNum(ConfigClass.NowData.OutPortData.OutPorteDam1ch_1);
            Buffer[21] = (Byte)AssistClass.OutPortToNum(ConfigClass.NowData.OutPortData.OutPorteDam1ch_2);
            Buffer[22] = (Byte)AssistClass.OutPortToNum(ConfigClass.NowData.OutPortData.OutPorteDam1ch_3);
            Buffer[23] = (Byte)AssistClass.OutPortToNum(ConfigClass.NowData.OutPortData.OutPorteDam1ch_4);
            Buffer[24] = (Byte)AssistClass.OutPortToNum(ConfigClass.NowData.OutPortData.OutPorteDam2ch_1);
            Buffer[25] = (Byte)AssistClass.OutPortToNum(ConfigClass.NowData.OutPortData.OutPorteDam2ch_2);
            Buffer[26] = (Byte)AssistClass.OutPortToNum(ConfigClass.NowData.OutPortData.OutPorteDam2ch_3);
            Buffer[27] = (Byte)AssistClass.OutPortToNum(ConfigClass.NowData.OutPortData.OutPorteDam2ch_4);
            Buffer[28] = (Byte)AssistClass.OutPortToNum(ConfigClass.NowData.OutPortData.OutPorteNetWork);
            Buffer[32] = 0;

            Byte csData = 0;
            for (int i = 0; i < 33; i++)
            {
                csData = (byte)(csData ^ Buffer[i]);
            }
            Buffer[33] = csData;

            Buffer[34] = 0x0D;
            Buffer[35] = 0x0A;

            for (int i = 0; i < Buffer.Length; i++)
            {
                Debug.WriteLine("OP[" + i.ToString() + "]" + Buffer[i].ToString());
            }

            return Buffer;
        }

        /// <summary>
        /// Kind 4 reply for the 1-based channel num; each of the four entries sends LinkNum at
        /// 20-23 and a 16-bit word at 28-35 that adds the effect number and color number, low byte
        /// first.
        /// </summary>
        private byte[] GetEDamComm(Byte num)
        {
            byte[] Buffer = new byte[48];

            for (int i = 0; i < 48; i++)
            {
                Buffer[i] = 0x00;
            }
            Buffer[0] = 1;
            Buffer[1] = SETOUT_ID;
            Buffer[6] = 36;

            Buffer[8] = 4;
            Buffer[9] = num;

            Buffer[12] = (Byte)ConfigClass.NowData.EDamCh[num - 1].RS485ID;

            Buffer[20] = (Byte)ConfigClass.NowData.EDamCh[num - 1].Keihou1.LinkNum;
            Buffer[21] = (Byte)ConfigClass.NowData.EDamCh[num - 1].Keihou2.LinkNum;
            Buffer[22] = (Byte)ConfigClass.NowData.EDamCh[num - 1].Keihou3.LinkNum;
            Buffer[23] = (Byte)ConfigClass.NowData.EDamCh[num - 1].Keihou4.LinkNum;

            // The sum is split like the other words: 0x105 becomes "0105", giving 0x05 then 0x01.
            int x1 = AssistClass.EffectToNum(ConfigClass.NowData.EDamCh[num - 1].Keihou1.EffType) + AssistClass.EffColorToNum(ConfigClass.NowData.EDamCh[num - 1].Keihou1.Color);
            string st1 = x1.ToString("X").PadLeft(4, '0');
            Buffer[28] = Convert.ToByte(st1.Substring(2, 2), 16);
            Buffer[29] = Convert.ToByte(st1.Substring(0, 2), 16);

            int x2 = AssistClass.EffectToNum(ConfigClass.NowData.EDamCh[num - 1].Keihou2.EffType) + AssistClass.EffColorToNum(ConfigClass.NowData.EDamCh[num - 1].Keihou2.Color);
            string st2 = x2.ToString("X").PadLeft(4, '0');
            Buffer[30] = Convert.ToByte(st2.Substring(2, 2), 16);
            Buffer[31] = Convert.ToByte(st2.Substring(0, 2), 16);

            int x3 = AssistClass.EffectToNum(ConfigClass.NowData.EDamCh[num - 1].Keihou3.EffType) + AssistClass.EffColorToNum(ConfigClass.NowData.EDamCh[num - 1].Keihou3.Color);
            string st3 = x3.ToString("X").PadLeft(4, '0');
            Buffer[32] = Convert.ToByte(st3.Substring(2, 2), 16);
            Buffer[33] = Convert.ToByte(st3.Substring(0, 2), 16);

            int x4 = AssistClass.EffectToNum(ConfigClass.NowData.EDamCh[num - 1].Keihou4.EffType) + AssistClass.EffColorToNum(ConfigClass.NowData.EDamCh[num - 1].Keihou4.Color);
            string st4 = x4.ToString("X").PadLeft(4, '0');
            Buffer[34] = Convert.ToByte(st4.Substring(2, 2), 16);
            Buffer[35] = Convert.ToByte(st4.Substring(0, 2), 16);

            Byte csData = 0;
            for (int i = 0; i < 45; i++)
            {
                csData = (byte)(csData ^ Buffer[i]);
            }
            Buffer[45] = csData;

            Buffer[46] = 0x0D;
            Buffer[47] = 0x0A;

            Debug.WriteLine(BitConverter.ToString(Buffer));

            for (int i = 0; i < Buffer.Length; i++)
            {
                Debug.WriteLine("E[" + i.ToString() + "]" + Buffer[i].ToString("X"));
            }
            return Buffer;
        }

        /// <summary>
        /// XORs the Shift_JIS bytes of str and returns the result as unpadded uppercase hex, so
        /// 0x0A becomes "A" and 0 becomes "0".
        /// </summary>
        private static string CheckSumZen(string str)
        {
            Encoding sjisEnc = Encoding.GetEncoding("Shift_JIS");
            Byte csData = 0;
            Byte[] data = sjisEnc.GetBytes(str);
            foreach (Byte b in data)
                csData ^= b;
            return csData.ToString("X");
        }

        /// <summary>
        /// Kind 11 reply for the 1-based line num: all item texts joined, a direction word and one
        /// attribute word per item.
        /// </summary>
        private byte[] GetMoziLineComm(Byte num)
        {
            byte[] Buffer = new byte[420];

            for (int i = 0; i < 420; i++)
            {
                Buffer[i] = 0x00;
            }
            Buffer[0] = 1;
            Buffer[1] = SETOUT_ID;
            Buffer[6] = 152;
            Buffer[7] = 1;

            Buffer[8] = 11;
            Buffer[9] = num;
            StringBuilder sb = new StringBuilder();
            foreach (MoziItem mi in ConfigClass.NowData.Lines[num - 1].Items)
            {
                sb.Append(mi.Mozi);
            }

            Encoding enc = Encoding.GetEncoding("Shift_JIS");
            // Text starts at byte 12 here, because bytes 8-9 carry the kind and index; it has 200
            // bytes before the direction word.
            Byte[] data = enc.GetBytes(sb.ToString());
            for (int i = 0; i < data.Length; i++)
            {
                Buffer[i + 12] = data[i];
            }

            // Direct sets bit 15 of the little-endian word at 212-213.
            if (ConfigClass.NowData.Lines[num - 1].Direct)
            {
                Buffer[212] = 0x00;
                Buffer[213] = 0x80;
            }
            else
            {
                Buffer[212] = 0x00;
                Buffer[213] = 0x00;
            }

            // Each item takes two bytes from 214 on; an item with Num -1 is left as zeros but
            // still uses its slot, so slot positions follow the item order and 100 items end at
            // 413.
            int n = 214;
            foreach (MoziItem mi in ConfigClass.NowData.Lines[num - 1].Items)
            {
                if (mi.Num != -1)
                {
                    // The word is the sum of six AssistClass numbers, then split low byte first as
                    // in GetEDamComm.
                    int x = AssistClass.MoziColorToNum(mi.MColor) + AssistClass.StopPtToNum(mi.StopPt) + AssistClass.StopTmToNum(mi.StopTm) + AssistClass.EffectToNum(mi.EffType) + AssistClass.EffColorToNum(mi.EColor) + AssistClass.EDamAreaToNum(mi.EDamArea);
                    string st = x.ToString("X").PadLeft(4, '0');

                    Buffer[n] = Convert.ToByte(st.Substring(2, 2), 16);
                    Buffer[n + 1] = Convert.ToByte(st.Substring(0, 2), 16);
                }

                n++;
                n++;
            }

            Buffer[414] = 0x00;
            Buffer[415] = 0x00;
            Buffer[416] = 0x00;

            Byte csData = 0;
            // XOR of bytes 0-416 goes in byte 417.
            for (int i = 0; i < 417; i++)
            {
                csData = (byte)(csData ^ Buffer[i]);
            }
            Buffer[417] = csData;

            Buffer[418] = 0x0D;
            Buffer[419] = 0x0A;

            for (int i = 0; i < Buffer.Length; i++)
            {
                Debug.WriteLine("S[" + i.ToString() + "]" + Buffer[i].ToString("X"));
            }

            return Buffer;
        }

        /// <summary>
        /// Kind 13 reply for the 1-based entry num, with line ID, type, two IDs, EDam type, number
        /// format and segment count.
        /// </summary>
        private byte[] GetAdmComm(Byte num)
        {
            byte[] Buffer = new byte[32];

            for (int i = 0; i < 32; i++)
            {
                Buffer[i] = 0x00;
            }
            Buffer[0] = 1;
            Buffer[1] = SETOUT_ID;
            Buffer[6] = 20;

            Buffer[8] = 13;
            Buffer[9] = num;

            Buffer[12] = (Byte)ConfigClass.NowData.Adms[num - 1].MLineID;

            Buffer[13] = (Byte)AssistClass.AdmTypeToNum(ConfigClass.NowData.Adms[num - 1].Type);

            Buffer[14] = ConfigClass.NowData.Adms[num - 1].EDamID1;
            Buffer[15] = ConfigClass.NowData.Adms[num - 1].EDamID2;

            Buffer[18] = (Byte)AssistClass.EDamTypeToNum(ConfigClass.NowData.Adms[num - 1].EType);

            // For Seg entries byte 19 stays 0; other types send the format computed from comma and
            // the two digit counts.
            if (ConfigClass.NowData.Adms[num - 1].EType != EDamType.Seg)
            {
                Buffer[19] = (Byte)AssistClass.NumFormatToNum(ConfigClass.NowData.Adms[num - 1].comma, ConfigClass.NowData.Adms[num - 1].NumFSeisu, ConfigClass.NowData.Adms[num - 1].NumFSyou);
            }

            Buffer[20] = ConfigClass.NowData.Adms[num - 1].SegNum;

            Byte csData = 0;
            for (int i = 0; i < 29; i++)
            {
                csData = (byte)(csData ^ Buffer[i]);
            }
            Buffer[29] = csData;

            Buffer[30] = 0x0D;
            Buffer[31] = 0x0A;

            Debug.WriteLine(BitConverter.ToString(Buffer));

            for (int i = 0; i < Buffer.Length; i++)
            {
                Debug.WriteLine("A[" + i.ToString() + "]" + Buffer[i].ToString("X"));
            }

            return Buffer;
        }

        /// <summary>
        /// Kind 14 reply: the first 20 items of pattern num, one byte each, at bytes 12-31; fewer
        /// than 20 items makes the indexer throw.
        /// </summary>
        private byte[] GetPtnComm(Byte num)
        {
            byte[] Buffer = new byte[36];

            for (int i = 0; i < 36; i++)
            {
                Buffer[i] = 0x00;
            }
            Buffer[0] = 1;
            Buffer[1] = SETOUT_ID;
            Buffer[6] = 24;

            Buffer[8] = 14;
            Buffer[9] = num;

            for (int i = 0; i < 20; i++)
            {
                Buffer[i + 12] = (Byte)ConfigClass.NowData.Patterns[num - 1].Items[i];
            }
            Byte csData = 0;
            for (int i = 0; i < 33; i++)
            {
                csData = (byte)(csData ^ Buffer[i]);
            }
            Buffer[33] = csData;

            Buffer[34] = 0x0D;
            Buffer[35] = 0x0A;

            for (int i = 0; i < Buffer.Length; i++)
            {
                Debug.WriteLine("P[" + i.ToString() + "]" + Buffer[i].ToString("X"));
            }

            return Buffer;
        }

        /// <summary>
        /// Inverse of GetProLevComm: each byte is written as at least two binary digits and joined,
        /// so bytes 2 and 1 give "1001" = 9. Round trip holds for SerialNo 0-15.
        /// </summary>
        private void SetProLevComm()
        {
            string sr1 = Convert.ToString(_buf[12], 2).PadLeft(2, '0');
            string sr2 = Convert.ToString(_buf[13], 2).PadLeft(2, '0');
            string sr = sr1 + sr2;
            ConfigClass.NowData.SerialNo = Convert.ToInt32(sr, 2);

            ConfigClass.NowData.ModuleCount = _buf[14];
        }

        /// <summary>
        /// Reads the same offsets GetUserLevComm writes; any nonzero byte becomes true.
        /// </summary>
        private void SetUserLevComm()
        {
            ConfigClass.NowData.UserLev.Sound = Convert.ToBoolean(_buf[12]);
            ConfigClass.NowData.UserLev.Speed = (ScrollSp)_buf[13];
            ConfigClass.NowData.UserLev.Direction = Convert.ToBoolean(_buf[14]);
            ConfigClass.NowData.UserLev.EDamMode = Convert.ToBoolean(_buf[15]);
            ConfigClass.NowData.UserLev.PatternH[0] = _buf[16];
            ConfigClass.NowData.UserLev.PatternL[0] = _buf[17];
            ConfigClass.NowData.UserLev.Splash = Convert.ToBoolean(_buf[42]);

            int num = 18;
            for (int i = 1; i < 9; i++)
            {
                ConfigClass.NowData.UserLev.PatternH[i] = _buf[num];
                num++;
            }
            for (int i = 1; i < 9; i++)
            {
                ConfigClass.NowData.UserLev.PatternL[i] = _buf[num];
                num++;
            }
            for (int i = 0; i < 8; i++)
            {
                ConfigClass.NowData.UserLev.GaibuShowSec[i] = _buf[34 + i];
            }
        }

        /// <summary>
        /// Inverse of GetEDamComm for channel num; each effect word is rebuilt from its low and
        /// high bytes.
        /// </summary>
        private void SetEDamComm(Byte num)
        {
            ConfigClass.NowData.EDamCh[num - 1].RS485ID = _buf[12];

            ConfigClass.NowData.EDamCh[num - 1].Keihou1.LinkNum = _buf[20];
            ConfigClass.NowData.EDamCh[num - 1].Keihou2.LinkNum = _buf[21];
            ConfigClass.NowData.EDamCh[num - 1].Keihou3.LinkNum = _buf[22];
            ConfigClass.NowData.EDamCh[num - 1].Keihou4.LinkNum = _buf[23];

            string st1_1 = Convert.ToString(_buf[28], 2).PadLeft(8, '0');
            string st1_2 = Convert.ToString(_buf[29], 2).PadLeft(2, '0');
            // PadLeft never shortens, so the result is high * 256 + low for any byte; 0x05 and
            // 0x01 give "01" + "00000101" = 261.
            int st1 = Convert.ToInt32(st1_2 + st1_1, 2);
            // The same combined number goes to both conversions, matching how GetEDamComm added
            // the effect and color numbers.
            ConfigClass.NowData.EDamCh[num - 1].Keihou1.EffType = AssistClass.NumToEffect(st1);
            ConfigClass.NowData.EDamCh[num - 1].Keihou1.Color = AssistClass.NumToEffColor(st1);

            string st2_1 = Convert.ToString(_buf[30], 2).PadLeft(8, '0');
            string st2_2 = Convert.ToString(_buf[31], 2).PadLeft(2, '0');
            int st2 = Convert.ToInt32(st2_2 + st2_1, 2);
            ConfigClass.NowData.EDamCh[num - 1].Keihou2.EffType = AssistClass.NumToEffect(st2);
            ConfigClass.NowData.EDamCh[num - 1].Keihou2.Color = AssistClass.NumToEffColor(st2);

            string st3_1 = Convert.ToString(_buf[32], 2).PadLeft(8, '0');
            string st3_2 = Convert.ToString(_buf[33], 2).PadLeft(2, '0');
            int st3 = Convert.ToInt32(st3_2 + st3_1, 2);
            ConfigClass.NowData.EDamCh[num - 1].Keihou3.EffType = AssistClass.NumToEffect(st3);
            ConfigClass.NowData.EDamCh[num - 1].Keihou3.Color = AssistClass.NumToEffColor(st3);

            string st4_1 = Convert.ToString(_buf[34], 2).PadLeft(8, '0');
            string st4_2 = Convert.ToString(_buf[35], 2).PadLeft(2, '0');
            int st4 = Convert.ToInt32(st4_2 + st4_1, 2);
            ConfigClass.NowData.EDamCh[num - 1].Keihou4.EffType = AssistClass.NumToEffect(st4);
            ConfigClass.NowData.EDamCh[num - 1].Keihou4.Color = AssistClass.NumToEffColor(st4);
        }
    }
}
