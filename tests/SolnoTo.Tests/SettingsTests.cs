using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using SolnoTo.SubClass;
using Xunit;

namespace SolnoTo.Tests
{
    public class SettingsTests : TestBase
    {
        private static readonly Encoding Sjis = Encoding.GetEncoding("Shift_JIS");

        private static string Text(DataClass d)
        {
            return AssistClass.GetDataToStr(d).Replace(Environment.NewLine, "\r\n");
        }

        private void SaveSettings(string folder, string line)
        {
            DataClass d = new DataClass();
            Mozi(d.Lines[0], 0, line, MoziColor.Green);
            AssistClass.ImportSegFile();
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, ConfigClass.SettingFile), Text(d), Sjis);
        }

        [Fact]
        public void StartImportsTheDataFilesAndLoadsTheSavedSettings()
        {
            SaveSettings(ConfigClass.SaveFolder, "保");
            ConfigClass.DsFont = null;
            ConfigClass.DsSegment = null;

            OpenMainForm();

            Assert.NotEmpty(ConfigClass.DsFont.TFONT);
            Assert.Equal(5, ConfigClass.DsSegment.TSegType.Rows.Count);
            Assert.NotNull(ConfigClass.DsGaizi);
            Assert.Equal("保", ConfigClass.NowData.Lines[0].Items[0].Mozi);
            Assert.True(ConfigClass.NowChangeData.i_moziLine[39]);
        }

        [Fact]
        public void SettingsWrittenToAFolderReadBackTheSame()
        {
            MainForm f = OpenMainForm();
            DataClass d = ConfigClass.NowData;
            Mozi(d.Lines[3], 0, "ab", MoziColor.Orange).StopPt = StopPoint.Mod2;
            Mozi(d.Lines[3], 1, "漢", MoziColor.Red).EffType = Effect.Blink;
            d.Lines[3].Direct = true;
            d.UserLev.Speed = ScrollSp.Fast;
            string written = Text(d);
            string card = Path.Combine(Temp, "card");

            f.WriteSetting(card);
            byte[] bytes = File.ReadAllBytes(Path.Combine(card, ConfigClass.SettingFile));
            Assert.Equal(written, Sjis.GetString(bytes));
            Assert.Equal(bytes, File.ReadAllBytes(Path.Combine(ConfigClass.SaveFolder, ConfigClass.SettingFile)));

            ConfigClass.NowData = new DataClass();
            f.ReadSetting(Path.Combine(card, ConfigClass.SettingFile));

            Assert.Equal(written, Text(ConfigClass.NowData));
            Assert.True(ConfigClass.NowChangeData.a_PLev && ConfigClass.NowChangeData.l_Gaizi.All(x => x));
        }

        [Fact]
        public void BrokenChecksumLineIsShownWithItsNumber()
        {
            MainForm f = OpenMainForm();
            string[] lines = Text(ConfigClass.NowData).Split(new[] { "\r\n" }, StringSplitOptions.None);
            lines[1] = lines[1].Substring(0, lines[1].LastIndexOf(':')) + ":0x7F";
            string file = Path.Combine(Temp, "broken.txt");
            Directory.CreateDirectory(Temp);
            File.WriteAllText(file, string.Join("\r\n", lines), Sjis);

            var seen = Answering(() => f.ReadSetting(file), Ok);

            Assert.Contains(seen, s => s.Contains("02行目：ユーザーレベル設定のチェックサムが一致しません。"));
        }

        [Fact]
        public void ChosenModeHoldsAfterARestart()
        {
            MainForm f = OpenMainForm();
            var seen = Answering(() => Find<Button>(f, "btnMode").PerformClick(), form =>
            {
                if (form is SDNET_SelectForm)
                {
                    Find<RadioButton>(form, "rbtnNetWork").Checked = true;
                    Find<Button>(form, "btnOK").PerformClick();
                }
                else
                    Ok(form);
            });
            Assert.Contains(seen, s => s.Contains("保存しました"));
            f.Dispose();

            ConfigClass.DataExchange = 0;
            OpenMainForm();
            Assert.Equal(2, ConfigClass.DataExchange);
        }

        [Fact]
        public void RefusedDisconnectKeepsTheBoardAndSavesNoMode()
        {
            MainForm f = OpenMainForm();
            ConnectBoard(f, 1);
            DialogResult result = DialogResult.None;
            Answering(() => Find<Button>(f, "btnMode").PerformClick(), form =>
            {
                if (form is SDNET_SelectForm)
                {
                    Find<Button>(form, "btnOK").PerformClick();
                    result = form.DialogResult;
                    if (result == DialogResult.None)
                        form.DialogResult = DialogResult.Cancel;
                }
                else
                    form.DialogResult = DialogResult.No;
            });

            Assert.NotEqual(DialogResult.OK, result);
            Assert.Single(f._clientList);
            Assert.False(File.Exists(Path.Combine(ConfigClass.SaveFolder, ConfigClass.ModeFile)));
        }

        private List<string> Restore(MainForm f, string folder)
        {
            return Answering(() => Find<Button>(f, "btnRestore").PerformClick(), form =>
            {
                if (form is RestoreForm)
                {
                    Find<TextBox>(form, "txtPath").Text = folder;
                    Find<Button>(form, "btnExportStart").PerformClick();
                    if (form.DialogResult == DialogResult.None)
                        form.DialogResult = DialogResult.Cancel;
                }
                else
                    Ok(form);
            });
        }

        [Fact]
        public void RestoreReplacesTheSettingsFolderAndRefusesAnotherName()
        {
            SaveSettings(ConfigClass.SaveFolder, "旧");
            SaveSettings(Path.Combine(Temp, "backup", "EB-BELTELIO"), "新");
            SaveSettings(Path.Combine(Temp, "other"), "他");
            MainForm f = OpenMainForm();

            Assert.Contains(Restore(f, Path.Combine(Temp, "other")), s => s.StartsWith("フォルダ名エラー"));
            Assert.Equal("旧", ConfigClass.NowData.Lines[0].Items[0].Mozi);

            Restore(f, Path.Combine(Temp, "backup", "EB-BELTELIO"));
            Assert.Equal("新", ConfigClass.NowData.Lines[0].Items[0].Mozi);
            Assert.Contains("{新}", File.ReadAllText(Path.Combine(ConfigClass.SaveFolder, ConfigClass.SettingFile), Sjis));

            // The settings folder itself chosen as the backup keeps its settings.
            Restore(f, ConfigClass.SaveFolder);
            Assert.Contains("{新}", File.ReadAllText(Path.Combine(ConfigClass.SaveFolder, ConfigClass.SettingFile), Sjis));
        }

        [Fact]
        public void EverySectionReadsBackItsFields()
        {
            AssistClass.ImportSegFile();
            DataClass d = new DataClass();
            d.PLevFlag = true;
            d.SerialNo = 0x1234;
            d.ModuleCount = 6;
            d.UserLev.Sound = false;
            d.UserLev.Speed = ScrollSp.VerySlow;
            d.UserLev.Direction = d.UserLev.EDamMode = d.UserLev.Splash = true;
            for (int i = 0; i < 9; i++)
            {
                d.UserLev.PatternH[i] = i + 2;
                d.UserLev.PatternL[i] = 20 - i;
            }
            d.UserLev.GaibuShowSec[7] = 30;
            d.EDamCh[1].RS485ID = 9;
            d.EDamCh[1].Keihou2.LinkNum = 3;
            d.EDamCh[1].Keihou2.EffType = Effect.RevToBack;
            d.EDamCh[1].Keihou2.Color = EffColor.Orange;
            d.NetWorkData.IP_4 = 10;
            d.NetWorkData.DNS2_1 = 8;
            d.NetWorkData.ServerAddressName = "server";
            d.OutPortData.OutPorttype2[0] = 1;
            d.OutPortData.OutPorteNetWork[3] = 1;
            MoziItem m = Mozi(d.Lines[39], 0, "日", MoziColor.Green);
            m.StopPt = StopPoint.Mod6;
            m.StopTm = StopTime.VeryLong;
            m.EffType = Effect.RevToMozi;
            m.EColor = EffColor.Red;
            m.EDamArea = true;
            d.Adms[4].MLineID = 3;
            d.Adms[4].Type = AdmType.EDam2;
            d.Adms[4].EDamID1 = 1;
            d.Adms[4].EDamID2 = 2;
            d.Adms[4].EType = EDamType.Zen;
            d.Adms[4].comma = 1;
            d.Adms[4].NumFSeisu = 15;
            d.Adms[4].NumFSyou = 7;
            d.Adms[4].SegNum = 4;
            d.Patterns[8].Items[19] = 7;

            string err;
            DataClass back = AssistClass.GetStrToData(Text(d), out err);
            back.PLevFlag = true;

            Assert.Equal("", err);
            Assert.Equal(Text(d), Text(back));
            Assert.Equal(StopPoint.Mod6, back.Lines[39].Items[0].StopPt);
        }

        [Fact]
        public void HeaderChecksumAndZeroChecksumRules()
        {
            AssistClass.ImportSegFile();
            string[] lines = Text(new DataClass()).Split(new[] { "\r\n" }, StringSplitOptions.None);
            lines[1] = "0x00,0x04" + lines[1].Substring(9, lines[1].LastIndexOf(':') - 9) + ":0x00";
            lines[2] = lines[2].Replace(":0x", ":0x1");

            string err;
            DataClass d = AssistClass.GetStrToData(string.Join("\r\n", lines), out err);

            Assert.Equal("03行目：ヘッダのチェックサムが一致しません。" + Environment.NewLine, err);
            Assert.False(d.UserLev.Sound);
            Assert.Equal(ScrollSp.VerySlow, d.UserLev.Speed);
        }

        [Fact]
        public void HalfWidthCharactersShareASlot()
        {
            string header = "$STR_DAT,0x01";
            int cs = header.Aggregate(0, (x, c) => x ^ c);
            string s = header + ":0x" + cs.ToString("X2") + "\r\n{a漢bc}:0x00\r\n0x0000" + string.Concat(Enumerable.Repeat(",0x8000", 100)) + ":0x00\r\n";
            string err;
            DataClass d = AssistClass.GetStrToData(s, out err);

            MoziItem[] items = d.Lines[0].Items;
            Assert.Equal("", err);
            Assert.Equal(new[] { "a ", "漢", "bc", null }, items.Take(4).Select(x => x.Mozi));
            Assert.Equal(new[] { 0, 1, 2, -1 }, items.Take(4).Select(x => x.Num));
            Assert.Equal(MoziColor.Red, items[2].MColor);
        }
    }
}
