// Stand-in for the LED sign board, a device that is not rebuilt here. Written from the program's
// ClientHandlerClass alone: it connects to the program as a board with the given serial number and
// speaks the frames that OnReadComplete reads and the Get*Comm methods write (byte 0 = 1, byte 1 =
// command, bytes 2-3 = serial low/high, XOR checksum of all bytes before it, then CR LF). About once
// a second it asks for the status and follows the sequence numbers in the reply: a new message is
// fetched with 0x21, new settings with 0x31 and 0x32, and a settings request is answered with 0x81
// and 0x82 uploads of what it last received.
// Usage: mono DsbBoard.exe host port serial
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace DsbBoard
{
    public class Board
    {
        private readonly Stream _stream;
        private readonly int _serial;
        private readonly Encoding _sjis = Encoding.GetEncoding("Shift_JIS");

        // Sequence numbers of the last status reply: message, settings out, settings in.
        private byte _moziSeq;
        private byte _outSeq;
        private byte _inSeq;

        // Settings it holds, uploaded (0x82) in the layout it was sent them, by item * 256 + number.
        private readonly Dictionary<int, byte[]> _uploads = new Dictionary<int, byte[]>();

        // The last message (0x21) and the setting frames (0x32) it was sent, by item * 256 + number.
        public string Text = "";
        public int Color, Direct, Life, Alarm;
        public readonly Dictionary<int, byte[]> Received = new Dictionary<int, byte[]>();

        public Board(Stream stream, int serial)
        {
            _stream = stream;
            _serial = serial;
            _uploads[0x101] = new byte[32];
            _uploads[0x201] = new byte[56];
            _uploads[0x401] = new byte[48];
            _uploads[0x402] = new byte[48];
        }

        public static void Main(string[] args)
        {
            try
            {
                using (TcpClient client = new TcpClient(args[0], int.Parse(args[1])))
                {
                    NetworkStream stream = client.GetStream();
                    stream.ReadTimeout = 10000;
                    Board board = new Board(stream, int.Parse(args[2]));
                    Console.WriteLine("接続しました。シリアル番号 {0:00000}", int.Parse(args[2]));
                    while (true)
                    {
                        board.Poll();
                        Thread.Sleep(1000);
                    }
                }
            }
            catch (Exception ex) when (ex is IOException || ex is SocketException)
            {
                Console.WriteLine("通信が切れました。" + ex.Message);
                Environment.Exit(1);
            }
        }

        /// <summary>One status request and whatever its sequence numbers ask for.</summary>
        public void Poll()
        {
            byte[] status = Exchange(Frame(0x01, 16, 0, 0));

            if (status[17] != _moziSeq)
            {
                _moziSeq = status[17];
                ShowMessage(Exchange(Frame(0x21, 16, 0, 0)));
            }
            if (status[19] != _outSeq)
            {
                _outSeq = status[19];
                SettingsOut();
            }
            if (status[20] != _inSeq)
            {
                _inSeq = status[20];
                SettingsIn();
            }
        }

        private void ShowMessage(byte[] r)
        {
            int end = Array.IndexOf(r, (byte)0, 8, 200);
            Text = _sjis.GetString(r, 8, (end < 0 ? 208 : end) - 8);
            Direct = r[208] + r[209] * 256;
            Color = r[210] + r[211] * 256;
            Life = r[410] + r[411] * 256;
            Alarm = r[412];
            Console.WriteLine("0x21 文字「{0}」 色 0x{1:X4} 方向 0x{2:X4} 表示時間 {3} 警報 {4}", Text, Color, Direct, Life, Alarm);
        }

        private void SettingsOut()
        {
            byte[] list = Exchange(Frame(0x31, 16, 0, 0));

            // Only the items that the program's SettingOutCommSend answers are asked for.
            if (list[8] != 0) Request(1, 1);
            if (list[9] != 0) Request(2, 1);
            for (int n = 1; n <= 2; n++)
                if ((list[11] >> (n - 1) & 1) != 0) Request(4, n);
            if (list[12] != 0) Request(5, 1);
            RequestFlagged(list, 16, 48, 11);
            RequestFlagged(list, 24, 40, 13);
            RequestFlagged(list, 32, 40, 14);
        }

        private void RequestFlagged(byte[] list, int offset, int count, int item)
        {
            for (int i = 0; i < count; i++)
                if ((list[offset + i / 8] >> (i % 8) & 1) != 0) Request(item, i + 1);
        }

        private void Request(int item, int num)
        {
            byte[] r = Exchange(Frame(0x32, 16, item, num));
            Received[item * 256 + num] = r;

            if (_uploads.ContainsKey(item * 256 + num))
                _uploads[item * 256 + num] = r;

            if (item == 11)
            {
                int end = Array.IndexOf(r, (byte)0, 12, 200);
                Console.WriteLine("0x32 項目 {0} 番号 {1}「{2}」", item, num, _sjis.GetString(r, 12, (end < 0 ? 212 : end) - 12));
            }
            else
                Console.WriteLine("0x32 項目 {0} 番号 {1} {2}", item, num, BitConverter.ToString(r, 12, r.Length - 15));
        }

        private void SettingsIn()
        {
            Exchange(Frame(0x81, 16, 0, 0));
            foreach (KeyValuePair<int, byte[]> upload in _uploads)
            {
                byte[] f = Frame(0x82, upload.Value.Length, upload.Key >> 8, upload.Key & 0xFF);
                Array.Copy(upload.Value, 12, f, 12, upload.Value.Length - 15);
                Exchange(f);
                Console.WriteLine("0x82 項目 {0} 番号 {1} を送りました", upload.Key >> 8, upload.Key & 0xFF);
            }
        }

        private byte[] Frame(byte comm, int size, int item, int num)
        {
            byte[] f = new byte[size];
            f[0] = 1;
            f[1] = comm;
            f[2] = (byte)(_serial & 0xFF);
            f[3] = (byte)(_serial >> 8);
            f[8] = (byte)item;
            f[9] = (byte)num;
            return f;
        }

        /// <summary>Sends one frame and reads the reply, whose bytes 6-7 hold its length less 12.</summary>
        private byte[] Exchange(byte[] f)
        {
            byte cs = 0;
            for (int i = 0; i < f.Length - 3; i++)
                cs ^= f[i];
            f[f.Length - 3] = cs;
            f[f.Length - 2] = 0x0D;
            f[f.Length - 1] = 0x0A;
            _stream.Write(f, 0, f.Length);

            byte[] head = ReadExactly(8);
            byte[] reply = new byte[12 + head[6] + head[7] * 256];
            head.CopyTo(reply, 0);
            ReadExactly(reply.Length - 8).CopyTo(reply, 8);

            cs = 0;
            for (int i = 0; i < reply.Length - 3; i++)
                cs ^= reply[i];
            if (cs != reply[reply.Length - 3])
                Console.WriteLine("0x{0:X2} の応答のチェックサムが違います", reply[1]);
            return reply;
        }

        private byte[] ReadExactly(int count)
        {
            byte[] buf = new byte[count];
            for (int got = 0; got < count; )
            {
                int n = _stream.Read(buf, got, count - got);
                if (n == 0)
                    throw new IOException("切断されました");
                got += n;
            }
            return buf;
        }
    }
}
