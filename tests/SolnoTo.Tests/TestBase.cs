using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using DsbBoard;
using SolnoTo.SubClass;
using Xunit;

namespace SolnoTo.Tests
{
    [CollectionDefinition("UI", DisableParallelization = true)]
    public class UiCollection : ICollectionFixture<StartupFiles>
    {
    }

    /// <summary>
    /// The program reads its data files beside the exe that runs it; under the test host that is
    /// the host's folder, so the built files are put there for the run.
    /// </summary>
    public class StartupFiles : IDisposable
    {
        private readonly List<string> _placed = new List<string>();

        public StartupFiles()
        {
            foreach (string name in new[] { "DotFont.xml", "eDamSegment.xml" })
            {
                string dest = Path.Combine(Application.StartupPath, name);
                if (!File.Exists(dest))
                {
                    File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name), dest);
                    _placed.Add(dest);
                }
            }
        }

        public void Dispose()
        {
            foreach (string file in _placed)
                File.Delete(file);
        }
    }

    [Collection("UI")]
    public abstract class TestBase : IDisposable
    {
        protected readonly string Temp = Path.Combine(Path.GetTempPath(), "solnoto-test-" + Guid.NewGuid().ToString("N"));
        private readonly List<IDisposable> _owned = new List<IDisposable>();

        protected TestBase()
        {
            ConfigClass.SaveFolder = Path.Combine(Temp, "EB-BELTELIO");
            ConfigClass.DataExchange = 0;
            ConfigClass.NowData = new DataClass();
            ConfigClass.NowChangeData = new ChangeStateClass();
        }

        public void Dispose()
        {
            foreach (IDisposable d in Enumerable.Reverse(_owned))
                d.Dispose();
            if (Directory.Exists(Temp))
                Directory.Delete(Temp, true);
        }

        protected MainForm OpenMainForm()
        {
            MainForm f = new MainForm();
            _owned.Add(f);
            f.Show();
            Application.DoEvents();
            return f;
        }

        protected static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true)[0];
        }

        /// <summary>Pumps the message loop until done() holds; false when the time runs out.</summary>
        protected static bool Wait(Func<bool> done, int ms = 10000)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (!done())
            {
                if (sw.ElapsedMilliseconds > ms)
                    return false;
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return true;
        }

        /// <summary>
        /// Runs action while answering each dialog that opens: answer gets the form once and runs
        /// outside the timer. Returns the caption and label texts of every dialog seen.
        /// </summary>
        protected static List<string> Answering(Action action, Action<Form> answer)
        {
            List<string> seen = new List<string>();
            HashSet<Form> known = new HashSet<Form>(Application.OpenForms.Cast<Form>());
            using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 })
            {
                timer.Tick += delegate
                {
                    foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
                    {
                        if (!f.Visible || !known.Add(f))
                            continue;
                        seen.Add(f.Text + "|" + string.Join("|", f.Controls.OfType<Label>().Select(l => l.Text)));
                        f.BeginInvoke(new MethodInvoker(() => answer(f)));
                    }
                };
                timer.Start();
                action();
            }
            return seen;
        }

        /// <summary>Closes a message dialog, as its OK button does.</summary>
        protected static void Ok(Form f)
        {
            f.DialogResult = DialogResult.OK;
        }

        /// <summary>Starts the server and connects a board stand-in that has polled once.</summary>
        protected Board ConnectBoard(MainForm f, int serial)
        {
            Find<Button>(f, "btnStart").PerformClick();
            TcpClient client = new TcpClient("127.0.0.1", ConfigClass.Port);
            _owned.Add(client);
            client.GetStream().ReadTimeout = 10000;
            Assert.True(Wait(() => f._clientList.Count == 1));

            Board board = new Board(client.GetStream(), serial);
            board.Poll();
            return board;
        }

        /// <summary>One character slot as the settings reader fills it.</summary>
        protected static MoziItem Mozi(MoziLineItem line, int slot, string text, MoziColor color)
        {
            MoziItem item = line.Items[slot];
            item.Mozi = text;
            item.Num = slot;
            item.MColor = color;
            return item;
        }

        protected static Bitmap Draw(Control c)
        {
            Bitmap bmp = new Bitmap(c.Width, c.Height);
            c.DrawToBitmap(bmp, new Rectangle(0, 0, c.Width, c.Height));
            return bmp;
        }
    }
}
