using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;
using DsbBoard;
using SolnoTo.SubClass;
using Xunit;

namespace SolnoTo.Tests
{
    public class BoardTests : TestBase
    {
        [Fact]
        public void BoardConnectsPollsAndIsDroppedWhenTheServerStops()
        {
            MainForm f = OpenMainForm();
            ConnectBoard(f, 123);

            Assert.Equal("00123", f._clientList[0].Serial);
            Assert.Equal("稼働中", f.labState.Text);

            f.btnStop.PerformClick();
            Assert.Empty(f._clientList);
            Assert.Equal("停止中", f.labState.Text);
        }

        [Fact]
        public void SolnoToConsHandsItsMessageToTheBoardWithThatSerial()
        {
            MainForm f = OpenMainForm();
            Board board = ConnectBoard(f, 123);

            string cons = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "SolnoToCons.exe");
            using (Process p = Process.Start(new ProcessStartInfo("mono", "\"" + cons + "\" 00123 \"工事中ABC\" O 1 1 30 1") { UseShellExecute = false }))
                p.WaitForExit();

            Assert.True(Wait(() => { board.Poll(); return board.Text != ""; }));
            Assert.Equal("工事中ABC", board.Text);
            Assert.Equal(0xC000 | 0x0080, board.Color);
            Assert.Equal(0x8000, board.Direct);
            Assert.Equal(30, board.Life);
            Assert.Equal(1, board.Alarm);

            Label message = Find<Label>(f, "labMessage");
            Assert.True(Wait(() => message.Text.Contains("工事中ABC")));
            board.Poll();
            Assert.True(Wait(() => message.Text == ""));
        }

        private static void SetSettings()
        {
            DataClass d = ConfigClass.NowData;
            d.SerialNo = 5;
            d.UserLev.Speed = ScrollSp.Slow;
            d.UserLev.Splash = true;
            d.UserLev.GaibuShowSec[7] = 9;
            d.EDamCh[0].RS485ID = 7;
            d.EDamCh[0].Keihou1.EffType = Effect.Blink;
            d.EDamCh[0].Keihou1.Color = EffColor.Red;
            Mozi(d.Lines[0], 0, "工", MoziColor.Red);
            Mozi(d.Lines[0], 1, "事", MoziColor.Green);

            ChangeStateClass ch = ConfigClass.NowChangeData;
            ch.a_PLev = ch.b_ULev = ch.e_OPort = true;
            ch.d_eDam[0] = ch.i_moziLine[0] = ch.j_moziKanri[0] = ch.k_Ptn[0] = true;
            ConfigClass.DataExchange = 2;
        }

        [Fact]
        public void WriteSendsTheChangedSettingsToTheBoard()
        {
            SetSettings();
            MainForm f = OpenMainForm();
            Board board = ConnectBoard(f, 123);

            Find<Button>(f, "btnWrite").PerformClick();
            board.Poll();

            Assert.Equal(new[] { 0x101, 0x201, 0x401, 0x501, 0xB01, 0xD01, 0xE01 }, board.Received.Keys);
            Assert.Equal("工事", Encoding.GetEncoding("Shift_JIS").GetString(board.Received[0xB01], 12, 4));
            Assert.Equal((byte)ScrollSp.Slow, board.Received[0x201][13]);
            Assert.True(Wait(() => Find<Label>(f, "labMessage").Text.Contains("14")));
        }

        [Fact]
        public void ReadBringsBackWhatTheBoardHolds()
        {
            SetSettings();
            MainForm f = OpenMainForm();
            Board board = ConnectBoard(f, 123);
            Find<Button>(f, "btnWrite").PerformClick();
            board.Poll();

            ConfigClass.NowData = new DataClass();
            Find<Button>(f, "btnRead").PerformClick();
            board.Poll();

            DataClass d = ConfigClass.NowData;
            Assert.Equal(5, d.SerialNo);
            Assert.Equal(4, d.ModuleCount);
            Assert.Equal(ScrollSp.Slow, d.UserLev.Speed);
            Assert.True(d.UserLev.Splash);
            Assert.Equal(9, d.UserLev.GaibuShowSec[7]);
            Assert.Equal(7, d.EDamCh[0].RS485ID);
            Assert.Equal(Effect.Blink, d.EDamCh[0].Keihou1.EffType);
            Assert.Equal(EffColor.Red, d.EDamCh[0].Keihou1.Color);
        }

        private static bool Logged(MainForm f, string message)
        {
            return Find<ListBox>(f, "lstLog").Items.Cast<string>().Any(x => x.EndsWith(" " + message));
        }

        private static void Send(NetworkStream s, byte type, byte comm, int serial)
        {
            byte[] f = new byte[16];
            f[0] = type;
            f[1] = comm;
            f[2] = (byte)serial;
            for (int i = 0; i < 13; i++)
                f[13] ^= f[i];
            f[14] = 0x0D;
            f[15] = 0x0A;
            s.Write(f, 0, f.Length);
        }

        [Fact]
        public void FrameOfAnotherDataTypeDropsTheBoard()
        {
            MainForm f = OpenMainForm();
            ConnectBoard(f, 1);
            using (TcpClient raw = new TcpClient("127.0.0.1", ConfigClass.Port))
            {
                Assert.True(Wait(() => f._clientList.Count == 2));
                Send(raw.GetStream(), 2, 1, 1);

                Assert.True(Wait(() => f._clientList.Count == 1));
                raw.GetStream().ReadTimeout = 5000;
                Assert.Equal(0, raw.GetStream().Read(new byte[28], 0, 28));
            }
            Assert.True(Wait(() => Logged(f, "データタイプが違います。")));
        }

        [Fact]
        public void StatusFromAnotherSerialStopsTheConnection()
        {
            MainForm f = OpenMainForm();
            Find<Button>(f, "btnStart").PerformClick();
            using (TcpClient raw = new TcpClient("127.0.0.1", ConfigClass.Port))
            {
                Assert.True(Wait(() => f._clientList.Count == 1));
                Send(raw.GetStream(), 1, 1, 1);
                Assert.Equal(28, raw.GetStream().Read(new byte[28], 0, 28));

                Send(raw.GetStream(), 1, 1, 2);
                Assert.True(Wait(() => f.labState.Text == "止"));

                // The board is dropped, so it is served again when it reconnects.
                raw.GetStream().ReadTimeout = 5000;
                Assert.Equal(0, raw.GetStream().Read(new byte[28], 0, 28));
                Assert.True(Wait(() => f._clientList.Count == 0));
            }
            Assert.True(Wait(() => Logged(f, "シリアル番号が一致しません。")));
        }
    }
}
