/*
 * Converts a DataClass configuration to and from a line-based text format, loads the XML tables
 * kept beside the executable, and maps enum settings to the bit fields of that format.
 * GetDataToStr calls one private builder per section. Each builder writes a '$NAME,0xID' header
 * line and one data line (two for STR_DAT), and every line ends in ':0xNN', an XOR checksum.
 * GetStrToData walks the text, checks each header with CheckSum and hands the following line to
 * the matching *Set method, which checks it with CheckSumZen and fills a new DataClass; errors are
 * collected rather than stopping the parse. Each builder writes field positions that its *Set
 * reader indexes, so the two must change together, and several methods read or write shared
 * ConfigClass state.
 */
namespace SolnoTo.SubClass {
    using System;
    using System.Data;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Windows.Forms;

    using SolnoTo.DataSet;

    /// <summary>
    /// All members are static; the only state involved is the ConfigClass members that the methods
    /// read and write.
    /// </summary>
    internal static class AssistClass {

        /// <summary>
        /// Sections are written in this order: PSYSTEM, USYSTEM, every EDAMBOX, NETWORK, OUTPORT,
        /// every STR_DAT, SEG_DAT, ADM_DAT, GAI_DAT and PTN_DAT. GetStrToData picks the branch from
        /// each header's name rather than its position, so reading does not depend on this order.
        /// </summary>
        public static string GetDataToStr(DataClass d) {

            StringBuilder b = new StringBuilder();

            // PSYSTEM is written only when PLevFlag is set; GetStrToData fills SerialNo and
            // ModuleCount only when the text contains that section.
            if (d.PLevFlag) b.Append(GetPLevel(d.SerialNo, d.ModuleCount));

            b.Append(GetULevel(d.UserLev));
            b.Append(GetEDam(d.EDamCh));
            b.Append(GetNetWork(d.NetWorkData));
            b.Append(GetOutPort(d.OutPortData));
            b.Append(GetMoziLine(d.Lines));
            // SEG_DAT sections come from ConfigClass.DsSegment rather than from d, so the output
            // depends on which segment file was imported. GetStrToData has no branch for SEG_DAT
            // and reads none of it back.
            b.Append(eDamSegment());
            b.Append(GetAdmLine(d.Adms));
            b.Append(GetGaiziLine(d.GaiziLines));
            b.Append(GetMoziPattern(d.Patterns));

            return b.ToString();
        }

        /// <summary>
        /// Returns a DataClass filled from the sections that pass their checksums. Every problem is
        /// reported through err as a two-digit 1-based line number and a message, and an empty err
        /// means none was found. Parsing continues after a bad section, so the result can be partly
        /// filled. Line numbers count only non-empty lines, because the split drops empty entries.
        /// </summary>
        public static DataClass GetStrToData(string s, out string err) {

            DataClass data = new DataClass();
            StringBuilder error = new StringBuilder();

            // Splitting on CRLF matches the Environment.NewLine endings that AppendLine produces
            // in GetDataToStr on Windows; text with bare LF endings stays as one long line.
            string[] line = s.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);

            for (var i = 0; i < line.Length; i++) {

                // Only '$' lines are treated as headers here; the branch that owns a header
                // consumes its data lines. Any other line is skipped, for example a SEG_DAT
                // '{name}' line or the data line after a header whose checksum failed.
                if (line[i][0] == '$') {

                    // For a header such as '$STR_DAT,0x03:0xNN', header[0] is '$STR_DAT,0x03' and
                    // header[1] is the checksum digits; a '$' line without ':' makes header[1]
                    // throw IndexOutOfRangeException.
                    string[] header = line[i].Split(':');

                    // Headers are checked with CheckSum, not CheckSumZen; for ASCII header text
                    // the two give the same value. A SEG_DAT header passes this check but matches
                    // none of the branches below.
                    if (CheckSum(header[0]) == ":" + header[1]) {


                        // プロレベル設定を取得します
                        if (header[0].Contains("$PSYSTEM")) {

                            // Each branch moves i onto its data line before parsing, so the loop's
                            // own increment lands on the line after it. A header on the last line
                            // leaves line[i] out of range and throws.
                            i++;
                            string result = PLevelSet(data, line[i]);

                            if (result != "") {
                                // Example: a failure with i == 4 after the increment is reported
                                // as '05', which is the data line's position rather than the
                                // header's.
                                error.Append((i + 1).ToString("0#"));
                                error.AppendLine("行目：" + result);
                            }


                        // ユーザーレベル設定のデータを格納します
                        } else if (header[0].Contains("$USYSTEM")) {

                            i++;
                            string result = ULevelSet(data, line[i]);

                            if (result != "") {
                                error.Append((i + 1).ToString("0#"));
                                error.AppendLine("行目：" + result);
                            }


                        // ボックス設定のデータを格納します
                        } else if (header[0].Contains("$EDAMBOX")) {

                            i++;
                            // GetId reads the channel number from the header, and EDamSet stores
                            // it at EDamCh[id - 1], so channel ids start at 1.
                            string result = EDamSet(data, line[i], GetId(header[0]));

                            if (result != "") {
                                error.Append((i + 1).ToString("0#"));
                                error.AppendLine("行目：" + result);
                            }


                            // ネットワーク設定のデータを格納します
                        } else if (header[0].Contains("$NETWORK")) {

                            i++;
                            string result = NetWorkSet(data, line[i]);

                            if (result != "") {
                                error.Append((i + 1).ToString("0#"));
                                error.AppendLine("行目：" + result);
                            }


                            // 出力ポート設定のデータを格納します
                        } else if (header[0].Contains("$OUTPORT")) {

                            i++;
                            string result = OutPortSet(data, line[i]);

                            if (result != "") {
                                error.Append((i + 1).ToString("0#"));
                                error.AppendLine("行目：" + result);
                            }

                            // 行テーブルの文字列を取得します
                        } else if (header[0].Contains("$STR_DAT")) {

                            // 行ID
                            int id = GetId(header[0]);

                            // STR_DAT owns two data lines: the '{text}' line at i and the status
                            // line at i + 1. The second increment below steps past the status line
                            // so the main loop does not see it.
                            i++;
                            string result = MoziLineSet(data, line[i], line[i + 1], id);

                            if (result != "") {
                                // The reported span covers both data lines, e.g. 05～06 followed by
                                // the message.
                                error.Append((i + 1).ToString("0#") + "～");
                                error.Append((i + 2).ToString("0#"));
                                error.AppendLine("行目：" + result);

                                Debug.WriteLine(error);
                            }

                            // Steps past the status line whether or not MoziLineSet succeeded.
                            i++;


                            // 文字（行）管理を取得します
                        } else if (header[0].Contains("$ADM_DAT")) {

                            // 行ID
                            int id = GetId(header[0]);

                            i++;
                            // AdmLineSet writes Adms[id - 1], so the header id chooses the entry,
                            // not the section's position in the text.
                            string result = AdmLineSet(data, line[i], id);

                            if (result != "") {
                                error.Append((i + 1).ToString("0#"));
                                error.AppendLine("行目：" + result);
                            }


                            // 文字（行）パターンのデータを格納します
                        } else if (header[0].Contains("$PTN_DAT")) {

                            // 行ID
                            int id = GetId(header[0]);

                            i++;
                            // Pattern ids above 9 are accepted here, but MoziPatternSet stores
                            // nothing for them.
                            string result = MoziPatternSet(data, line[i], id);

                            if (result != "") {
                                error.Append((i + 1).ToString("0#"));
                                error.AppendLine("行目：" + result);
                            }


                            // 外字パターンのデータを格納します
                        } else if (header[0].Contains("$GAI_DAT")) {

                            // 行ID
                            int id = GetId(header[0]);

                            i++;
                            // GAI_DAT headers carry the 1-based position that GetGaiziLine writes,
                            // which GaiziLineSet turns into GaiziLines[id - 1].
                            string result = GaiziLineSet(data, line[i], id);

                            if (result != "") {
                                error.Append((i + 1).ToString("0#"));
                                error.AppendLine("行目：" + result);
                            }
                        }
                    } else {

                        // A header with a bad checksum is reported but its data line is not
                        // consumed; because that line does not start with '$', the next pass skips
                        // it.
                        error.Append((i + 1).ToString("0#"));
                        error.AppendLine("行目：ヘッダのチェックサムが一致しません。");
                    }
                }
            }

            // Both values are returned even when err is non-empty, leaving the caller to decide
            // whether to use partly filled data.
            err = error.ToString();
            return data;
        }

        /// <summary>
        /// Returns the first TFONT row whose SjisID equals the code, found through
        /// DataTable.Select, or null when no row matches. ConfigClass.DsFont must already have been
        /// loaded by ImportFontFile.
        /// </summary>
        public static FontDataSet.TFONTRow GetFontRow(int sjis) {

            FontDataSet.TFONTRow row = null;
            DataRow[] rows = ConfigClass.DsFont.TFONT.Select("SjisID = " + sjis);

            if (rows.Length > 0) row = (FontDataSet.TFONTRow)rows[0];
            return row;
        }

        /// <summary>
        /// Same lookup as GetFontRow, in the green Gaizi table; returns null when no row has the
        /// code.
        /// </summary>
        public static GaiziDataSet.TGaizi_GreenRow GetGaiGreenRow(int sjis) {

            GaiziDataSet.TGaizi_GreenRow row = null;
            DataRow[] rows = ConfigClass.DsGaizi.TGaizi_Green.Select("SjisID = " + sjis);

            if (rows.Length > 0) row = (GaiziDataSet.TGaizi_GreenRow)rows[0];
            return row;
        }

        /// <summary>
        /// Same lookup as GetFontRow, in the red Gaizi table; returns null when no row has the
        /// code.
        /// </summary>
        public static GaiziDataSet.TGaizi_RedRow GetGaiRedRow(int sjis) {

            GaiziDataSet.TGaizi_RedRow row = null;
            DataRow[] rows = ConfigClass.DsGaizi.TGaizi_Red.Select("SjisID = " + sjis);

            if (rows.Length > 0) row = (GaiziDataSet.TGaizi_RedRow)rows[0];
            return row;
        }

        /// <summary>
        /// Stores RedGrnData at item RedGrnNum of GaiziLines[count] in the current data. It returns
        /// true only when the stored value actually changed, so the caller marks only the lines
        /// that were modified.
        /// </summary>
        private static bool Set_Gaizi(int count, int RedGrnData, int RedGrnNum) {
            
            if (ConfigClass.NowData.GaiziLines[count].Items[RedGrnNum] != RedGrnData) {
                ConfigClass.NowData.GaiziLines[count].Items[RedGrnNum] = RedGrnData;
                return true;
            } else {
                return false;
            }
        }

        /// <summary>
        /// Rebuilds ConfigClass.DsGaizi from GaiziRedFont.xml and GaiziGreenFont.xml in the startup
        /// folder, then copies rows into ConfigClass.NowData.GaiziLines by position. Red row k
        /// fills items 0-15 of line k, and green row k fills items 16-31 of the same line. This
        /// gives the 32 values per line that GetGaiziLine writes. Either table having more rows
        /// than GaiziLines makes the indexing throw.
        /// </summary>
        public static void ImportGaiziFile() {

            string RedFile = Path.Combine(Application.StartupPath, "GaiziRedFont.xml");
            string GreenFile = Path.Combine(Application.StartupPath, "GaiziGreenFont.xml");

            // A new, empty dataset is created even when neither file exists, so earlier Gaizi rows
            // are dropped and the loops below do nothing.
            ConfigClass.DsGaizi = new GaiziDataSet();

            // Each file is read only if it exists, so the green rows still load when the red file
            // is missing.
            if (File.Exists(RedFile)) ConfigClass.DsGaizi.TGaizi_Red.ReadXml(RedFile);

            if (File.Exists(GreenFile)) ConfigClass.DsGaizi.TGaizi_Green.ReadXml(GreenFile);
            
            int count;

            count = 0;

            // count is the row's position in the table and selects GaiziLines[count], regardless
            // of the row's SjisID.
            foreach(var row in ConfigClass.DsGaizi.TGaizi_Red ){

                // num is first set from the red row's SjisID; the green loop then sets it again
                // from the green row at the same position, so the green value is kept when both
                // tables have row k.
                ConfigClass.NowData.GaiziLines[count].num = row.SjisID;

                 // Column Rn goes to item n. l_Gaizi[count] is only ever set to true here and
                 // never cleared, so change marks made earlier are kept.
                 if (Set_Gaizi(count, row.R0, 0)) ConfigClass.NowChangeData.l_Gaizi[count] = true;
                 if (Set_Gaizi(count, row.R1, 1)) ConfigClass.NowChangeData.l_Gaizi[count] = true;
                 if (Set_Gaizi(count, row.R2, 2)) ConfigClass.NowChangeData.l_Gaizi[count] = true;
                 if (Set_Gaizi(count, row.R3, 3)) ConfigClass.NowChangeData.l_Gaizi[count] = true;
                 if (Set_Gaizi(count, row.R4, 4)) ConfigClass.NowChangeData.l_Gaizi[count] = true;
                 if (Set_Gaizi(count, row.R5, 5)) ConfigClass.NowChangeData.l_Gaizi[count] = true;
                 if (Set_Gaizi(count, row.R6, 6)) ConfigClass.NowChangeData.l_Gaizi[count] = true;
                 if (Set_Gaizi(count, row.R7, 7)) ConfigClass.NowChangeData.l_Gaizi[count] = true;
                 if (Set_Gaizi(count, row.R8, 8)) ConfigClass.NowChangeData.l_Gaizi[count] = true;
                 if (Set_Gaizi(count, row.R9, 9)) ConfigClass.NowChangeData.l_Gaizi[count] = true;
                 if (Set_Gaizi(count, row.R10, 10)) ConfigClass.NowChangeData.l_Gaizi[count] = true;
                 if (Set_Gaizi(count, row.R11, 11)) ConfigClass.NowChangeData.l_Gaizi[count] = true;
                 if (Set_Gaizi(count, row.R12, 12)) ConfigClass.NowChangeData.l_Gaizi[count] = true;
                 if (Set_Gaizi(count, row.R13, 13)) ConfigClass.NowChangeData.l_Gaizi[count] = true;
                 if (Set_Gaizi(count, row.R14, 14)) ConfigClass.NowChangeData.l_Gaizi[count] = true;
                 if (Set_Gaizi(count, row.R15, 15)) ConfigClass.NowChangeData.l_Gaizi[count] = true;

                count++;
                
            }

            count = 0;

            // The green table uses the same column names R0 to R15, but its values go to items 16
            // to 31, an offset of 16.
            foreach (var row in ConfigClass.DsGaizi.TGaizi_Green) {

                ConfigClass.NowData.GaiziLines[count].num = row.SjisID;

                if (Set_Gaizi(count, row.R0, 16)) ConfigClass.NowChangeData.l_Gaizi[count] = true;
                if (Set_Gaizi(count, row.R1, 17)) ConfigClass.NowChangeData.l_Gaizi[count] = true;
                if (Set_Gaizi(count, row.R2, 18)) ConfigClass.NowChangeData.l_Gaizi[count] = true;
                if (Set_Gaizi(count, row.R3, 19)) ConfigClass.NowChangeData.l_Gaizi[count] = true;
                if (Set_Gaizi(count, row.R4, 20)) ConfigClass.NowChangeData.l_Gaizi[count] = true;
                if (Set_Gaizi(count, row.R5, 21)) ConfigClass.NowChangeData.l_Gaizi[count] = true;
                if (Set_Gaizi(count, row.R6, 22)) ConfigClass.NowChangeData.l_Gaizi[count] = true;
                if (Set_Gaizi(count, row.R7, 23)) ConfigClass.NowChangeData.l_Gaizi[count] = true;
                if (Set_Gaizi(count, row.R8, 24)) ConfigClass.NowChangeData.l_Gaizi[count] = true;
                if (Set_Gaizi(count, row.R9, 25)) ConfigClass.NowChangeData.l_Gaizi[count] = true;
                if (Set_Gaizi(count, row.R10, 26)) ConfigClass.NowChangeData.l_Gaizi[count] = true;
                if (Set_Gaizi(count, row.R11, 27)) ConfigClass.NowChangeData.l_Gaizi[count] = true;
                if (Set_Gaizi(count, row.R12, 28)) ConfigClass.NowChangeData.l_Gaizi[count] = true;
                if (Set_Gaizi(count, row.R13, 29)) ConfigClass.NowChangeData.l_Gaizi[count] = true;
                if (Set_Gaizi(count, row.R14, 30)) ConfigClass.NowChangeData.l_Gaizi[count] = true;
                if (Set_Gaizi(count, row.R15, 31)) ConfigClass.NowChangeData.l_Gaizi[count] = true;

                count++;
            }
        }

        /// <summary>
        /// ConfigClass.DsSegment is replaced only when eDamSegment.xml exists; otherwise the
        /// earlier value stays. eDamSegment reads this dataset directly.
        /// </summary>
        public static void ImportSegFile() {

            string segFile = Path.Combine(Application.StartupPath, "eDamSegment.xml");

            if (File.Exists(segFile)) {
                ConfigClass.DsSegment = new SegDataSet();
                ConfigClass.DsSegment.ReadXml(segFile);
                
            }
        }

        /// <summary>
        /// ConfigClass.DsFont is replaced only when DotFont.xml exists; otherwise the earlier value
        /// stays.
        /// </summary>
        public static void ImportFontFile() {

            string fontFile = Path.Combine(Application.StartupPath, "DotFont.xml");

            if (File.Exists(fontFile)) {
                ConfigClass.DsFont = new FontDataSet();
                ConfigClass.DsFont.ReadXml(fontFile);
            }
        }

        /// <summary>
        /// ConfigClass.DsKizai is replaced only when KizaiConfig.xml exists; otherwise the earlier
        /// value stays.
        /// </summary>
        public static void ImportXmlFile() {

            string xmlFile = Path.Combine(Application.StartupPath, "KizaiConfig.xml");

            if (File.Exists(xmlFile)) {
                ConfigClass.DsKizai = new KizaiDataSet();
                ConfigClass.DsKizai.ReadXml(xmlFile);
            }
        }

        /// <summary>
        /// Builds the PSYSTEM section: a header with id 1, then the serial number as four hex
        /// digits, the module count as two, and 13 zero fields. Example: serial 4779 with count 3
        /// gives '0x12AB,0x03,0x00,...'. PadLeft only pads, so a serial above 0xFFFF gets more than
        /// four digits.
        /// </summary>
        private static string GetPLevel(int serial, int count) {

            StringBuilder b = new StringBuilder();

            b.Append("$PSYSTEM,0x01");
            b.AppendLine(CheckSum("$PSYSTEM,0x01"));

            string s = "0x" + serial.ToString("X").PadLeft(4, '0') +
                        ",0x" + count.ToString("X").PadLeft(2, '0') +
                        ",0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00";

            b.Append(s);
            b.AppendLine(CheckSum(s));

            return b.ToString();
        }

        /// <summary>
        /// Builds the 40-field USYSTEM line: Sound, Speed, Direction, EDamMode, PatternH[0],
        /// PatternL[0], PatternH[1..8], PatternL[1..8], GaibuShowSec[0..7], Splash and nine zeros.
        /// Booleans become 0x01 or 0x00. ULevelSet reads the same positions, e.g. PatternL[1] is
        /// field 14.
        /// </summary>
        private static string GetULevel(UserLevItem item) {

            StringBuilder b = new StringBuilder();

            b.Append("$USYSTEM,0x01");
            b.AppendLine(CheckSum("$USYSTEM,0x01"));

            StringBuilder sb = new StringBuilder();

            sb.Append("0x");
            sb.Append(Convert.ToInt32(item.Sound).ToString("X").PadLeft(2, '0'));
            sb.Append(",0x");
            sb.Append(((int)item.Speed).ToString("X").PadLeft(2, '0'));
            sb.Append(",0x");
            sb.Append(Convert.ToInt32(item.Direction).ToString("X").PadLeft(2, '0'));
            sb.Append(",0x");
            sb.Append(Convert.ToInt32(item.EDamMode).ToString("X").PadLeft(2, '0'));
            sb.Append(",0x");
            sb.Append(item.PatternH[0].ToString("X").PadLeft(2, '0'));
            sb.Append(",0x");
            sb.Append(item.PatternL[0].ToString("X").PadLeft(2, '0'));

            // Index 0 of each pattern array was written above, so these loops start at 1; each
            // array needs at least nine entries.
            for (int i = 1; i < 9; i++) { 
                sb.Append(",0x");
                sb.Append(item.PatternH[i].ToString("X").PadLeft(2, '0')); 
            }

            for (int i = 1; i < 9; i++) { 
                sb.Append(",0x");
                sb.Append(item.PatternL[i].ToString("X").PadLeft(2, '0')); 
            }
            for (int i = 0; i < 8; i++) { 
                sb.Append(",0x");
                sb.Append(item.GaibuShowSec[i].ToString("X").PadLeft(2, '0')); 
            }

            sb.Append(",0x");
            sb.Append(Convert.ToInt32(item.Splash).ToString("X").PadLeft(2, '0'));
            sb.Append(",0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00");

            b.Append(sb.ToString());
            b.AppendLine(CheckSum(sb.ToString()));

            return b.ToString();
        }

        /// <summary>
        /// Builds the NETWORK line: two zero fields, then six four-byte groups in the order IP,
        /// mask, gateway, DNS1, DNS2 and server IP, each byte as two hex digits, and finally
        /// ServerAddressName as plain text in field 26.
        /// </summary>
        private static string GetNetWork(NetWorkItem item) {

            StringBuilder b = new StringBuilder();

            b.Append("$NETWORK,0x01");
            b.AppendLine(CheckSum("$NETWORK,0x01"));

            StringBuilder sb = new StringBuilder();

            // These two leading fields are always zero, and NetWorkSet skips them.
            sb.Append("0x00,0x00");

            sb.Append(",0x");
            sb.Append(item.IP_1.ToString("X").PadLeft(2, '0'));
            sb.Append(",0x");
            sb.Append(item.IP_2.ToString("X").PadLeft(2, '0'));
            sb.Append(",0x");
            sb.Append(item.IP_3.ToString("X").PadLeft(2, '0'));
            sb.Append(",0x");
            sb.Append(item.IP_4.ToString("X").PadLeft(2, '0'));

            sb.Append(",0x");
            sb.Append(item.MASK_1.ToString("X").PadLeft(2, '0'));
            sb.Append(",0x");
            sb.Append(item.MASK_2.ToString("X").PadLeft(2, '0'));
            sb.Append(",0x");
            sb.Append(item.MASK_3.ToString("X").PadLeft(2, '0'));
            sb.Append(",0x");
            sb.Append(item.MASK_4.ToString("X").PadLeft(2, '0'));

            sb.Append(",0x");
            sb.Append(item.GATEWAY_1.ToString("X").PadLeft(2, '0'));
            sb.Append(",0x");
            sb.Append(item.GATEWAY_2.ToString("X").PadLeft(2, '0'));
            sb.Append(",0x");
            sb.Append(item.GATEWAY_3.ToString("X").PadLeft(2, '0'));
            sb.Append(",0x");
            sb.Append(item.GATEWAY_4.ToString("X").PadLeft(2, '0'));

            sb.Append(",0x");
            sb.Append(item.DNS1_1.ToString("X").PadLeft(2, '0'));
            sb.Append(",0x");
            sb.Append(item.DNS1_2.ToString("X").PadLeft(2, '0'));
            sb.Append(",0x");
            sb.Append(item.DNS1_3.ToString("X").PadLeft(2, '0'));
            sb.Append(",0x");
            sb.Append(item.DNS1_4.ToString("X").PadLeft(2, '0'));

            sb.Append(",0x");
            sb.Append(item.DNS2_1.ToString("X").PadLeft(2, '0'));
            sb.Append(",0x");
            sb.Append(item.DNS2_2.ToString("X").PadLeft(2, '0'));
            sb.Append(",0x");
            sb.Append(item.DNS2_3.ToString("X").PadLeft(2, '0'));
            sb.Append(",0x");
            sb.Append(item.DNS2_4.ToString("X").PadLeft(2, '0'));

            sb.Append(",0x");
            sb.Append(item.ServerIP_1.ToString("X").PadLeft(2, '0'));
            sb.Append(",0x");
            sb.Append(item.ServerIP_2.ToString("X").PadLeft(2, '0'));
            sb.Append(",0x");
            sb.Append(item.ServerIP_3.ToString("X").PadLeft(2, '0'));
            sb.Append(",0x");
            sb.Append(item.ServerIP_4.ToString("X").PadLeft(2, '0'));

            sb.Append(",");
            // The name is padded with spaces to 30 Shift_JIS bytes, where a full-width character
            // counts as two bytes. A name of 30 bytes or more is written unchanged, neither padded
            // nor cut. Example: 'abc' gets 27 spaces, while ten full-width characters get 10.
            string str = item.ServerAddressName;
            Encoding encoding = Encoding.GetEncoding("Shift_JIS");
            int num = 30 - encoding.GetByteCount(str);
            string padding = "";
            for (int i = 0; i < num; i++) {
                padding += " ";
            }
            sb.Append(item.ServerAddressName + padding);

            b.Append(sb.ToString());
            b.AppendLine(CheckSumZen(sb.ToString()));

            return b.ToString();
        }

        /// <summary>
        /// Builds the 20-field OUTPORT line. Ports 1-4 are fields 0-3, followed by four zeros. eDam
        /// channel 1 outputs are fields 8-11, channel 2 outputs are 12-15, the network output is
        /// 16, and three zeros close the line. OutPortSet restores only elements 0-3 of each bit
        /// array.
        /// </summary>
        private static string GetOutPort(OutPortItem item) {

            StringBuilder b = new StringBuilder();

            b.Append("$OUTPORT,0x01");
            b.AppendLine(CheckSum("$OUTPORT,0x01"));

            StringBuilder sb = new StringBuilder();

            sb.Append("0x");
            // Each OutPort setting is an eight-element 0/1 array that OutPortFormatToNum packs
            // into one byte, with element 0 as the lowest bit.
            sb.Append(OutPortFormatToNum(item.OutPorttype1).ToString("X").PadLeft(2, '0'));
            sb.Append(",0x");
            sb.Append(OutPortFormatToNum(item.OutPorttype2).ToString("X").PadLeft(2, '0'));
            sb.Append(",0x");
            sb.Append(OutPortFormatToNum(item.OutPorttype3).ToString("X").PadLeft(2, '0'));
            sb.Append(",0x");
            sb.Append(OutPortFormatToNum(item.OutPorttype4).ToString("X").PadLeft(2, '0'));

            sb.Append(",0x00,0x00,0x00,0x00");

            sb.Append(",0x");
            sb.Append(OutPortFormatToNum(item.OutPorteDam1ch_1).ToString("X").PadLeft(2, '0'));
            sb.Append(",0x");
            sb.Append(OutPortFormatToNum(item.OutPorteDam1ch_2).ToString("X").PadLeft(2, '0'));
            sb.Append(",0x");
            sb.Append(OutPortFormatToNum(item.OutPorteDam1ch_3).ToString("X").PadLeft(2, '0'));
            sb.Append(",0x");
            sb.Append(OutPortFormatToNum(item.OutPorteDam1ch_4).ToString("X").PadLeft(2, '0'));

            sb.Append(",0x");
            sb.Append(OutPortFormatToNum(item.OutPorteDam2ch_1).ToString("X").PadLeft(2, '0'));
            sb.Append(",0x");
            sb.Append(OutPortFormatToNum(item.OutPorteDam2ch_2).ToString("X").PadLeft(2, '0'));
            sb.Append(",0x");
            sb.Append(OutPortFormatToNum(item.OutPorteDam2ch_3).ToString("X").PadLeft(2, '0'));
            sb.Append(",0x");
            sb.Append(OutPortFormatToNum(item.OutPorteDam2ch_4).ToString("X").PadLeft(2, '0'));

            sb.Append(",0x");
            sb.Append(OutPortFormatToNum(item.OutPorteNetWork).ToString("X").PadLeft(2, '0'));

            sb.Append(",0x00,0x00,0x00");

            b.Append(sb.ToString());
            b.AppendLine(CheckSum(sb.ToString()));

            return b.ToString();
        }

        /// <summary>
        /// Writes one EDAMBOX section per channel, with item.chID as the header id. Field 0 is
        /// RS485ID, then seven zeros, the four LinkNum values at fields 8-11, four zeros, the four
        /// effect words at 16-19 and four zero words. EDamSet reads back the same positions.
        /// </summary>
        private static string GetEDam(EDamItem[] items) {

            StringBuilder b = new StringBuilder();

            foreach (var item in items) {
               
                string header = "$EDAMBOX,0x" + (item.chID).ToString("X").PadLeft(2, '0');
                b.Append(header);
                b.AppendLine(CheckSum(header));

                StringBuilder sb = new StringBuilder();

                sb.Append("0x");
                sb.Append(item.RS485ID.ToString("X").PadLeft(2, '0'));
                // The literal ends in '0x' so that the first LinkNum digits follow directly and
                // form field 8.
                sb.Append(",0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x");
                sb.Append(item.Keihou1.LinkNum.ToString("X").PadLeft(2, '0'));
                sb.Append(",0x");
                sb.Append(item.Keihou2.LinkNum.ToString("X").PadLeft(2, '0'));
                sb.Append(",0x");
                sb.Append(item.Keihou3.LinkNum.ToString("X").PadLeft(2, '0'));
                sb.Append(",0x");
                sb.Append(item.Keihou4.LinkNum.ToString("X").PadLeft(2, '0'));
                sb.Append(",0x00,0x00,0x00,0x00,0x");
                
                // Effect bits (0x0040 to 0x00C0) and effect colour bits (0x0008 to 0x0018) do not
                // overlap, so adding them equals OR-ing them. Example: Blink with Orange gives
                // 0x0080 + 0x0018 = 0x0098, written as '0098'.
                int num1 = EffectToNum(item.Keihou1.EffType) + EffColorToNum(item.Keihou1.Color);
                sb.Append(num1.ToString("X").PadLeft(4, '0'));
                sb.Append(",0x");
                int num2 = EffectToNum(item.Keihou2.EffType) + EffColorToNum(item.Keihou2.Color);
                sb.Append(num2.ToString("X").PadLeft(4, '0'));
                sb.Append(",0x");
                int num3 = EffectToNum(item.Keihou3.EffType) + EffColorToNum(item.Keihou3.Color);
                sb.Append(num3.ToString("X").PadLeft(4, '0'));
                sb.Append(",0x");
                int num4 = EffectToNum(item.Keihou4.EffType) + EffColorToNum(item.Keihou4.Color);
                sb.Append(num4.ToString("X").PadLeft(4, '0'));
                sb.Append(",0x0000,0x0000,0x0000,0x0000");
                
                b.Append(sb.ToString());
                b.AppendLine(CheckSum(sb.ToString()));
            }


            return b.ToString();
        }

        /// <summary>
        /// Each line becomes a STR_DAT header carrying item.ID, a '{text}' line made by joining
        /// every item's Mozi, and a status line. The status line holds a direction word and then
        /// one four-digit word per item. MoziLineSet reads status fields 1 to 100, so it expects
        /// 100 items per line.
        /// </summary>
        private static string GetMoziLine(MoziLineItem[] items) {

            StringBuilder b = new StringBuilder();

            foreach (var item in items) {

                string header = "$STR_DAT,0x" + item.ID.ToString("X").PadLeft(2, '0');
                b.Append(header);
                b.AppendLine(CheckSum(header));

                // The braces are included in the checksummed text, and MoziLineSet skips them when
                // splitting the text back into items.
                StringBuilder s = new StringBuilder("{");

                foreach (var mozi in item.Items) {

                    s.Append(mozi.Mozi);
                }

                s.Append("}");
                b.Append(s.ToString());
                b.AppendLine(CheckSumZen(s.ToString()));

                StringBuilder sb = new StringBuilder();

                // 0x8000 marks Direct as true; the reader treats any non-zero first field as true.
                if (item.Direct) sb.Append("0x8000"); else sb.Append("0x0000");

                foreach (var mozi in item.Items) {

                    sb.Append(",0x");
                    // The bit groups do not overlap: colour 15-14, stop point 13-11, stop time
                    // 10-9, effect 7-5, effect colour 4-3 and eDam area bit 0, so the sum equals a
                    // bitwise OR. Example: Red, Mod2, Middle, Blink, Green and area give 0x8000 +
                    // 0x1000 + 0x0200 + 0x0080 + 0x0008 + 0x0001 = 0x9289.
                    int num = MoziColorToNum(mozi.MColor) + StopPtToNum(mozi.StopPt) + StopTmToNum(mozi.StopTm) + EffectToNum(mozi.EffType) + EffColorToNum(mozi.EColor) + EDamAreaToNum(mozi.EDamArea);
                    sb.Append(num.ToString("X").PadLeft(4, '0'));
                }

                b.Append(sb.ToString());
                b.AppendLine(CheckSum(sb.ToString()));

            }

            return b.ToString();
        }

        /// <summary>
        /// Writes one 16-field ADM_DAT section per entry: MLineID, type, EDamID1, EDamID2, two
        /// zeros, the EDamType code, the number-format byte, SegNum and seven zeros. AdmLineSet
        /// reads fields 0-3 and 6-8.
        /// </summary>
        private static string GetAdmLine(MoziAdmItem[] items) {

            StringBuilder b = new StringBuilder();

            int count = 0;
            string header = "";

            foreach (var item in items) {

                count++;

                // An ID of 0 falls back to the entry's 1-based position, so the third entry with
                // ID 0 gets '$ADM_DAT,0x03'.
                if (item.ID != 0) header = "$ADM_DAT,0x" + item.ID.ToString("X").PadLeft(2, '0');
                else header = "$ADM_DAT,0x" + count.ToString("X").PadLeft(2, '0');

                b.Append(header);
                b.AppendLine(CheckSum(header));

                StringBuilder sb = new StringBuilder();

                sb.Append("0x");
                sb.Append(item.MLineID.ToString("X").PadLeft(2, '0'));
                sb.Append(",0x");
                sb.Append(AdmTypeToNum(item.Type).ToString("X").PadLeft(2, '0'));
                sb.Append(",0x");
                sb.Append(item.EDamID1.ToString("X").PadLeft(2, '0'));
                sb.Append(",0x");
                sb.Append(item.EDamID2.ToString("X").PadLeft(2, '0'));
                sb.Append(",0x00,0x00,0x");
                sb.Append(EDamTypeToNum(item.EType).ToString("X").PadLeft(2, '0'));

                // 数値合成タイプと，合成数値フォーマットの設定

                sb.Append(",0x");
                // Seg entries always write 00 here, so their comma and digit settings are not
                // stored. For every other type, NumFormatToNum packs those settings into one byte.
                if (item.EType == EDamType.Seg) sb.Append("00"); 
                else sb.Append(NumFormatToNum(item.comma, item.NumFSeisu, item.NumFSyou).ToString("X").PadLeft(2, '0'));
                sb.Append(",0x");
                sb.Append(item.SegNum.ToString("X").PadLeft(2, '0'));
                sb.Append(",0x00,0x00,0x00,0x00,0x00,0x00,0x00");

                b.Append(sb.ToString());
                b.AppendLine(CheckSum(sb.ToString()));

            }

            return b.ToString();
        }

        /// <summary>
        /// Each PTN_DAT section holds 20 two-digit fields from item.Items, so Items needs at least
        /// 20 entries.
        /// </summary>
        private static string GetMoziPattern(PatternItem[] items) {

            StringBuilder b = new StringBuilder();

            foreach (var item in items) {

                string header = "$PTN_DAT,0x" + item.ID.ToString("X").PadLeft(2, '0');
                b.Append(header);
                b.AppendLine(CheckSum(header));

                StringBuilder sb = new StringBuilder();

                sb.Append("0x");
                sb.Append(item.Items[0].ToString("X").PadLeft(2, '0'));

                // Items[0] is written before the loop so that every later field starts with its
                // own comma and there is no leading comma.
                for (int i = 1; i < 20; i++) {
                    sb.Append(",0x");
                    sb.Append(item.Items[i].ToString("X").PadLeft(2, '0'));
                }

                b.Append(sb.ToString());
                b.AppendLine(CheckSum(sb.ToString()));
            }

            return b.ToString();
        }

        /// <summary>
        /// GAI_DAT headers use the array position rather than an ID. Each section carries 32
        /// four-digit words: items 0-15 and 16-31 are where ImportGaiziFile puts the red and green
        /// table values.
        /// </summary>
        private static string GetGaiziLine(GaiziItem[] items) {

            StringBuilder b = new StringBuilder();

            int count = 0;

            foreach (var item in items) {

                count++;

                // count is increased before use, so the first header is 0x01.
                string header = "$GAI_DAT,0x" + count.ToString("X").PadLeft(2, '0');
                b.Append(header);
                b.AppendLine(CheckSum(header));

                StringBuilder sb = new StringBuilder();

                sb.Append("0x");
                // PadLeft does not cut, so a value above 0xFFFF gets more than four digits.
                sb.Append(item.Items[0].ToString("X").PadLeft(4, '0'));

                for (int i = 1; i < 32; i++) {
                    sb.Append(",0x");
                    sb.Append(item.Items[i].ToString("X").PadLeft(4, '0'));
                }

                b.Append(sb.ToString());
                b.AppendLine(CheckSum(sb.ToString()));
            }
          
            return b.ToString();
        }

        /// <summary>
        /// For each TSegType row, writes a SEG_DAT header with its SegID, then one '{SegName}' line
        /// for each TSegData row that has the same SegID. The inner loop scans all data rows for
        /// every type. The method reads ConfigClass.DsSegment directly and so relies on
        /// ImportSegFile having loaded it.
        /// </summary>
        private static string eDamSegment() {

            StringBuilder b = new StringBuilder();

            foreach (var type in ConfigClass.DsSegment.TSegType.Rows) {

                var row = (SegDataSet.TSegTypeRow)type;
                string header = "$SEG_DAT,0x" + row.SegID.ToString("X").PadLeft(2, '0');
                b.Append(header);
                b.AppendLine(CheckSum(header));

                foreach (var data in ConfigClass.DsSegment.TSegData.Rows) {

                    var dataRow = (SegDataSet.TSegDataRow)data;

                    if (row.SegID == dataRow.SegID) {
                        StringBuilder s = new StringBuilder();
                        s.Append("{" + dataRow.SegName + "}");
                        // AppendLine places the checksum and the line ending right after the
                        // braced name.
                        s.AppendLine(CheckSumZen(s.ToString()));
                        b.Append(s.ToString());
                    } else {
                        // Rows belonging to other types are only traced to the debug output, not
                        // written.
                        Debug.WriteLine(dataRow.SegName);
                    }

                }

            }


            return b.ToString();
        }

        /// <summary>
        /// Like every *Set method, accepts the data line when its checksum matches CheckSumZen or
        /// when the checksum field is 0x00, whatever the content. Only the serial number and the
        /// module count, fields 0 and 1, are read back.
        /// </summary>
        private static string PLevelSet(DataClass d, string s) {

            string[] header = s.Split(':');

            if (CheckSumZen(header[0]) == ":" + header[1] || ":0x00" == ":" + header[1]) {
                // ヘッダのチェックサムが全て正しい場合

                // チェックサムを削除します
                string[] nums = header[0].Split(',');

                // Convert.ToInt32 with base 16 accepts the '0x' prefix, so '0x12AB' parses to
                // 4779. A field that is not hex throws FormatException, which is not caught here.
                d.SerialNo = Convert.ToInt32(nums[0], 16);
                d.ModuleCount = Convert.ToInt32(nums[1], 16);

            } else {
                return "プロレベル設定のチェックサムが一致しません。";
            }
            return "";
        }

        /// <summary>
        /// Reverses GetULevel. Fields 0, 2, 3 and 30 are booleans, true only for the value 1. Field
        /// 1 is cast to ScrollSp, and the pattern and GaibuShowSec arrays come from fields 4-29.
        /// </summary>
        private static string ULevelSet(DataClass d, string s) {

            string[] header = s.Split(':');

            if (CheckSumZen(header[0]) == ":" + header[1] || ":0x00" == ":" + header[1]) {
                // ヘッダのチェックサムが全て正しい場合

                // チェックサムを削除します
                string[] nums = header[0].Split(',');

                d.UserLev.Sound = Convert.ToInt32(nums[0], 16) == 1;
                d.UserLev.Speed = (ScrollSp)Convert.ToInt32(nums[1], 16);
                d.UserLev.Direction = Convert.ToInt32(nums[2], 16) == 1;
                d.UserLev.EDamMode = Convert.ToInt32(nums[3], 16) == 1;
                d.UserLev.PatternH[0] = Convert.ToInt32(nums[4], 16);
                d.UserLev.PatternL[0] = Convert.ToInt32(nums[5], 16);

                // Offsets follow GetULevel's layout: PatternH[i] is field i + 5 (6-13),
                // PatternL[i] is field i + 13 (14-21), and GaibuShowSec[i - 1] is field i + 21
                // (22-29).
                for (int i = 1; i < 9; i++) { d.UserLev.PatternH[i] = Convert.ToInt32(nums[i + 5], 16); }
                for (int i = 1; i < 9; i++) { d.UserLev.PatternL[i] = Convert.ToInt32(nums[i + 13], 16); }
                for (int i = 1; i < 9; i++) { d.UserLev.GaibuShowSec[i - 1] = Convert.ToInt32(nums[i + 21], 16); }

                d.UserLev.Splash = Convert.ToInt32(nums[30], 16) == 1;

            } else {

                return "ユーザーレベル設定のチェックサムが一致しません。";
            }
            return "";
        }

        private static string NetWorkSet(DataClass d, string s) {

            string[] header = s.Split(':');

            if (CheckSumZen(header[0]) == ":" + header[1] || ":0x00" == ":" + header[1]) {
                // ヘッダのチェックサムが全て正しい場合

                // チェックサムを削除します
                string[] nums = header[0].Split(',');

                // Fields 0 and 1 are skipped; fields 2 to 25 fill the six four-byte groups in the
                // order GetNetWork wrote them.
                d.NetWorkData.IP_1 = Convert.ToInt32(nums[2], 16);
                d.NetWorkData.IP_2 = Convert.ToInt32(nums[3], 16);
                d.NetWorkData.IP_3 = Convert.ToInt32(nums[4], 16);
                d.NetWorkData.IP_4 = Convert.ToInt32(nums[5], 16);
                d.NetWorkData.MASK_1 = Convert.ToInt32(nums[6], 16);
                d.NetWorkData.MASK_2 = Convert.ToInt32(nums[7], 16);
                d.NetWorkData.MASK_3 = Convert.ToInt32(nums[8], 16);
                d.NetWorkData.MASK_4 = Convert.ToInt32(nums[9], 16);
                d.NetWorkData.GATEWAY_1 = Convert.ToInt32(nums[10], 16);
                d.NetWorkData.GATEWAY_2 = Convert.ToInt32(nums[11], 16);
                d.NetWorkData.GATEWAY_3 = Convert.ToInt32(nums[12], 16);
                d.NetWorkData.GATEWAY_4 = Convert.ToInt32(nums[13], 16);
                
                d.NetWorkData.DNS1_1 = Convert.ToInt32(nums[14], 16);
                d.NetWorkData.DNS1_2 = Convert.ToInt32(nums[15], 16);
                d.NetWorkData.DNS1_3 = Convert.ToInt32(nums[16], 16);
                d.NetWorkData.DNS1_4 = Convert.ToInt32(nums[17], 16);
                
                d.NetWorkData.DNS2_1 = Convert.ToInt32(nums[18], 16);
                d.NetWorkData.DNS2_2 = Convert.ToInt32(nums[19], 16);
                d.NetWorkData.DNS2_3 = Convert.ToInt32(nums[20], 16);
                d.NetWorkData.DNS2_4 = Convert.ToInt32(nums[21], 16);
                
                d.NetWorkData.ServerIP_1= Convert.ToInt32(nums[22], 16);
                d.NetWorkData.ServerIP_2= Convert.ToInt32(nums[23], 16);
                d.NetWorkData.ServerIP_3= Convert.ToInt32(nums[24], 16);
                d.NetWorkData.ServerIP_4= Convert.ToInt32(nums[25], 16);

                // The name keeps the trailing pad spaces that GetNetWork added, so a saved 'abc'
                // comes back followed by 27 spaces.
                d.NetWorkData.ServerAddressName = nums[26];
                

            } else {

                return "ネットワーク設定のチェックサムが一致しません。";
            }
            return "";
        }

        /// <summary>
        /// Fields 4-7 and 17-19 are the zero fields that GetOutPort writes, and they are not read.
        /// </summary>
        private static string OutPortSet(DataClass d, string s) {

            string[] header = s.Split(':');

            if (CheckSumZen(header[0]) == ":" + header[1] || ":0x00" == ":" + header[1]) {
                // ヘッダのチェックサムが全て正しい場合

                // チェックサムを削除します
                string[] nums = header[0].Split(',');

                // NumToNumFormatOutPort(v, 7) returns bit 0 of v, 6 returns bit 1, 5 returns bit 2
                // and 4 returns bit 3, so element k gets bit k, as OutPortFormatToNum packed it.
                // Example: 0x05 gives elements 1, 0, 1, 0. Elements 4 to 7 keep their previous
                // values.
                d.OutPortData.OutPorttype1[0] = NumToNumFormatOutPort(Convert.ToInt32(nums[0], 16), 7);
                d.OutPortData.OutPorttype1[1] = NumToNumFormatOutPort(Convert.ToInt32(nums[0], 16), 6);
                d.OutPortData.OutPorttype1[2] = NumToNumFormatOutPort(Convert.ToInt32(nums[0], 16), 5);
                d.OutPortData.OutPorttype1[3] = NumToNumFormatOutPort(Convert.ToInt32(nums[0], 16), 4);
                
                d.OutPortData.OutPorttype2[0] = NumToNumFormatOutPort(Convert.ToInt32(nums[1], 16), 7);
                d.OutPortData.OutPorttype2[1] = NumToNumFormatOutPort(Convert.ToInt32(nums[1], 16), 6);
                d.OutPortData.OutPorttype2[2] = NumToNumFormatOutPort(Convert.ToInt32(nums[1], 16), 5);
                d.OutPortData.OutPorttype2[3] = NumToNumFormatOutPort(Convert.ToInt32(nums[1], 16), 4);

                d.OutPortData.OutPorttype3[0] = NumToNumFormatOutPort(Convert.ToInt32(nums[2], 16), 7);
                d.OutPortData.OutPorttype3[1] = NumToNumFormatOutPort(Convert.ToInt32(nums[2], 16), 6);
                d.OutPortData.OutPorttype3[2] = NumToNumFormatOutPort(Convert.ToInt32(nums[2], 16), 5);
                d.OutPortData.OutPorttype3[3] = NumToNumFormatOutPort(Convert.ToInt32(nums[2], 16), 4);

                d.OutPortData.OutPorttype4[0] = NumToNumFormatOutPort(Convert.ToInt32(nums[3], 16), 7);
                d.OutPortData.OutPorttype4[1] = NumToNumFormatOutPort(Convert.ToInt32(nums[3], 16), 6);
                d.OutPortData.OutPorttype4[2] = NumToNumFormatOutPort(Convert.ToInt32(nums[3], 16), 5);
                d.OutPortData.OutPorttype4[3] = NumToNumFormatOutPort(Convert.ToInt32(nums[3], 16), 4);

                d.OutPortData.OutPorteDam1ch_1[0] = NumToNumFormatOutPort(Convert.ToInt32(nums[8], 16), 7);
                d.OutPortData.OutPorteDam1ch_1[1] = NumToNumFormatOutPort(Convert.ToInt32(nums[8], 16), 6);
                d.OutPortData.OutPorteDam1ch_1[2] = NumToNumFormatOutPort(Convert.ToInt32(nums[8], 16), 5);
                d.OutPortData.OutPorteDam1ch_1[3] = NumToNumFormatOutPort(Convert.ToInt32(nums[8], 16), 4);

                d.OutPortData.OutPorteDam1ch_2[0] = NumToNumFormatOutPort(Convert.ToInt32(nums[9], 16), 7);
                d.OutPortData.OutPorteDam1ch_2[1] = NumToNumFormatOutPort(Convert.ToInt32(nums[9], 16), 6);
                d.OutPortData.OutPorteDam1ch_2[2] = NumToNumFormatOutPort(Convert.ToInt32(nums[9], 16), 5);
                d.OutPortData.OutPorteDam1ch_2[3] = NumToNumFormatOutPort(Convert.ToInt32(nums[9], 16), 4);

                d.OutPortData.OutPorteDam1ch_3[0] = NumToNumFormatOutPort(Convert.ToInt32(nums[10], 16), 7);
                d.OutPortData.OutPorteDam1ch_3[1] = NumToNumFormatOutPort(Convert.ToInt32(nums[10], 16), 6);
                d.OutPortData.OutPorteDam1ch_3[2] = NumToNumFormatOutPort(Convert.ToInt32(nums[10], 16), 5);
                d.OutPortData.OutPorteDam1ch_3[3] = NumToNumFormatOutPort(Convert.ToInt32(nums[10], 16), 4);

                d.OutPortData.OutPorteDam1ch_4[0] = NumToNumFormatOutPort(Convert.ToInt32(nums[11], 16), 7);
                d.OutPortData.OutPorteDam1ch_4[1] = NumToNumFormatOutPort(Convert.ToInt32(nums[11], 16), 6);
                d.OutPortData.OutPorteDam1ch_4[2] = NumToNumFormatOutPort(Convert.ToInt32(nums[11], 16), 5);
                d.OutPortData.OutPorteDam1ch_4[3] = NumToNumFormatOutPort(Convert.ToInt32(nums[11], 16), 4);

                d.OutPortData.OutPorteDam2ch_1[0] = NumToNumFormatOutPort(Convert.ToInt32(nums[12], 16), 7);
                d.OutPortData.OutPorteDam2ch_1[1] = NumToNumFormatOutPort(Convert.ToInt32(nums[12], 16), 6);
                d.OutPortData.OutPorteDam2ch_1[2] = NumToNumFormatOutPort(Convert.ToInt32(nums[12], 16), 5);
                d.OutPortData.OutPorteDam2ch_1[3] = NumToNumFormatOutPort(Convert.ToInt32(nums[12], 16), 4);

                d.OutPortData.OutPorteDam2ch_2[0] = NumToNumFormatOutPort(Convert.ToInt32(nums[13], 16), 7);
                d.OutPortData.OutPorteDam2ch_2[1] = NumToNumFormatOutPort(Convert.ToInt32(nums[13], 16), 6);
                d.OutPortData.OutPorteDam2ch_2[2] = NumToNumFormatOutPort(Convert.ToInt32(nums[13], 16), 5);
                d.OutPortData.OutPorteDam2ch_2[3] = NumToNumFormatOutPort(Convert.ToInt32(nums[13], 16), 4);

                d.OutPortData.OutPorteDam2ch_3[0] = NumToNumFormatOutPort(Convert.ToInt32(nums[14], 16), 7);
                d.OutPortData.OutPorteDam2ch_3[1] = NumToNumFormatOutPort(Convert.ToInt32(nums[14], 16), 6);
                d.OutPortData.OutPorteDam2ch_3[2] = NumToNumFormatOutPort(Convert.ToInt32(nums[14], 16), 5);
                d.OutPortData.OutPorteDam2ch_3[3] = NumToNumFormatOutPort(Convert.ToInt32(nums[14], 16), 4);

                d.OutPortData.OutPorteDam2ch_4[0] = NumToNumFormatOutPort(Convert.ToInt32(nums[15], 16), 7);
                d.OutPortData.OutPorteDam2ch_4[1] = NumToNumFormatOutPort(Convert.ToInt32(nums[15], 16), 6);
                d.OutPortData.OutPorteDam2ch_4[2] = NumToNumFormatOutPort(Convert.ToInt32(nums[15], 16), 5);
                d.OutPortData.OutPorteDam2ch_4[3] = NumToNumFormatOutPort(Convert.ToInt32(nums[15], 16), 4);

                

                d.OutPortData.OutPorteNetWork[0] = NumToNumFormatOutPort(Convert.ToInt32(nums[16], 16), 7);
                d.OutPortData.OutPorteNetWork[1] = NumToNumFormatOutPort(Convert.ToInt32(nums[16], 16), 6);
                d.OutPortData.OutPorteNetWork[2] = NumToNumFormatOutPort(Convert.ToInt32(nums[16], 16), 5);
                d.OutPortData.OutPorteNetWork[3] = NumToNumFormatOutPort(Convert.ToInt32(nums[16], 16), 4);
                

            } else {

                return "出力ポート設定のチェックサムが一致しません。";
            }
            return "";
        }

        private static string EDamSet(DataClass d, string s, int id) {

            string[] header = s.Split(':');

            // id comes from the EDAMBOX header, so channel 1 is stored at EDamCh[0].
            int num = id-1;

            if (CheckSumZen(header[0]) == ":" + header[1] || ":0x00" == ":" + header[1]) {
                // ヘッダのチェックサムが全て正しい場合

                // チェックサムを削除します
                string[] nums = header[0].Split(',');

                // Only fields 0, 8-11 and 16-19 are read; the zero fields between them are
                // ignored.
                d.EDamCh[num].RS485ID = Convert.ToInt32(nums[0], 16);
                Debug.WriteLine(d.EDamCh[num].RS485ID);
                d.EDamCh[num].Keihou1.LinkNum = Convert.ToInt32(nums[8], 16);
                d.EDamCh[num].Keihou2.LinkNum = Convert.ToInt32(nums[9], 16);
                d.EDamCh[num].Keihou3.LinkNum = Convert.ToInt32(nums[10], 16);
                d.EDamCh[num].Keihou4.LinkNum = Convert.ToInt32(nums[11], 16);
                // NumToEffect and NumToEffColor each pick their own bits out of the same word,
                // undoing the sum built in GetEDam.
                d.EDamCh[num].Keihou1.EffType = NumToEffect(Convert.ToInt32(nums[16], 16));
                d.EDamCh[num].Keihou1.Color = NumToEffColor(Convert.ToInt32(nums[16], 16));

                d.EDamCh[num].Keihou2.EffType = NumToEffect(Convert.ToInt32(nums[17], 16));
                d.EDamCh[num].Keihou2.Color = NumToEffColor(Convert.ToInt32(nums[17], 16));

                d.EDamCh[num].Keihou3.EffType = NumToEffect(Convert.ToInt32(nums[18], 16));
                d.EDamCh[num].Keihou3.Color = NumToEffColor(Convert.ToInt32(nums[18], 16));

                d.EDamCh[num].Keihou4.EffType = NumToEffect(Convert.ToInt32(nums[19], 16));
                d.EDamCh[num].Keihou4.Color = NumToEffColor(Convert.ToInt32(nums[19], 16));

            } else {

                return "eDam設定のチェックサムが一致しません。";
            }
            return "";
        }

        /// <summary>
        /// s1 is the '{text}' line and s2 the status line of one STR_DAT section. The text is
        /// checked first; if it fails, the status line is not examined. For ids above 40 both loops
        /// break at once, so nothing is stored and no error is returned.
        /// </summary>
        private static string MoziLineSet(DataClass d, string s1, string s2, int id) {

            string[] header = s1.Split(':');
            string[] status = s2.Split(':');

            int num = id - 1;

            if (CheckSumZen(header[0]) == ":" + header[1] || ":0x00" == ":" + header[1]) {
                // ヘッダのチェックサムが全て正しい場合

                Encoding e = Encoding.GetEncoding("Shift_JIS");
                bool buff = false;
                int count = 0;

                // 文字を格納します
                for (int j = 0; j < header[0].Length; j++) {

                    // Characters are taken one UTF-16 unit at a time; braces are skipped wherever
                    // they appear, and at most 100 items are filled.
                    string mozi = header[0][j].ToString();

                    if (mozi != "{" && mozi != "}" && count < 100) {

                        if(num >= 40) break;

                        // The Shift_JIS byte count decides the kind of character: 1 byte means
                        // half-width, 2 bytes means full-width.
                        int byteCount = e.GetByteCount(mozi);
                        
                        // aとかの半角文字です
                        if (byteCount == 1) {

                            // Half-width characters are packed two to an item: the first starts
                            // the item and sets buff, and the second is appended and moves on to
                            // the next item. Example: '{ab漢c}' gives items 'ab', '漢' and 'c', and
                            // the lone 'c' leaves count unchanged.
                            if (buff) {
                            d.Lines[num].Items[count].Mozi += mozi;
                            count++;

                            buff = false;
                            
                            } else {
                                // Num records the item's position within the line.
                                d.Lines[num].Items[count].Mozi = mozi;
                                d.Lines[num].Items[count].Num = count;
                                buff = true;
                            }
                        }
                        // 日本語の全角文字です
                        else {
                            // A waiting lone half-width character is completed with a space, and
                            // then the full-width character takes an item of its own; e.g. 'a漢'
                            // gives 'a ' and '漢'.
                            if (buff) {
                                d.Lines[num].Items[count].Mozi += " ";
                                count++;

                                buff = false;
                            }
                                d.Lines[num].Items[count].Mozi = mozi;
                                d.Lines[num].Items[count].Num = count;
                                count++;
                            
                            
                          }
                        
                       
                    }
                }
                
                // The status checksum is checked only after the text is stored, so a bad status
                // line still leaves the text items written.
                if (CheckSumZen(status[0]) == ":" + status[1] || ":0x00" == ":" + status[1]) {
                    // ヘッダのチェックサムが全て正しい場合

                    // チェックサムを削除します
                    string[] nums = status[0].Split(',');

                    

                        // Needs at least 101 fields, the direction word plus one word for each of
                        // 100 items; fewer fields throw IndexOutOfRangeException.
                        for (int j = 0; j < 100; j++) {

                            if(num >= 40) break;

                            // Direct is set again on every pass, always from the same field 0.
                            if (Convert.ToInt32(nums[0], 16) == 0) d.Lines[num].Direct = false; else d.Lines[num].Direct = true;

                            // Each decoder below picks its own bit group out of this one word,
                            // reversing the sum built in GetMoziLine.
                            int number = Convert.ToInt32(nums[j + 1], 16);

                            d.Lines[num].Items[j].MColor = NumToMoziColor(number);
                            d.Lines[num].Items[j].StopPt = NumToStopPt(number);
                            d.Lines[num].Items[j].StopTm = NumToStopTm(number);
                            d.Lines[num].Items[j].EffType = NumToEffect(number);
                            d.Lines[num].Items[j].EColor = NumToEffColor(number);
                            d.Lines[num].Items[j].EDamArea = NumToEDamArea(number);


                        }
                    
                } else {

                    return "文字列（ステータス）のチェックサムが一致しません。";
                }

            } else {

                return "文字列（文字）のチェックサムが一致しません。";
            }
            return "";
        }

        /// <summary>
        /// Reverses GetAdmLine. Fields 0-3 give MLineID, the type and the two eDam ids; field 6
        /// gives the EDamType code. Field 7 is split into comma, NumFSeisu and NumFSyou, and field
        /// 8 gives SegNum. Convert.ToByte throws OverflowException for a field above 0xFF.
        /// </summary>
        private static string AdmLineSet(DataClass d, string s, int id) {

            string[] header = s.Split(':');

            int num = id - 1;

            if (CheckSumZen(header[0]) == ":" + header[1] || ":0x00" == ":" + header[1]) {
                // ヘッダのチェックサムが全て正しい場合

                // チェックサムを削除します
                string[] nums = header[0].Split(',');

                

                d.Adms[num].MLineID = Convert.ToInt32(nums[0], 16);
                d.Adms[num].Type = NumToAdmType(Convert.ToInt32(nums[1], 16));
                d.Adms[num].EDamID1 = Convert.ToByte(nums[2], 16);
                d.Adms[num].EDamID2 = Convert.ToByte(nums[3], 16);
                d.Adms[num].EType = NumToEDamType(Convert.ToInt32(nums[6], 16));
                // Example: field 7 '0xAA' gives comma 1, NumFSeisu 5 and NumFSyou 2, the reverse
                // of NumFormatToNum(1, 5, 2).
                d.Adms[num].comma = NumToComma(Convert.ToInt32(nums[7], 16));
                d.Adms[num].NumFSeisu = NumToNumFormatSe(Convert.ToInt32(nums[7], 16));
                d.Adms[num].NumFSyou = NumToNumFormatSy(Convert.ToInt32(nums[7], 16));
                d.Adms[num].SegNum = Convert.ToByte(nums[8], 16);



            } else {

                return "文字列管理のチェックサムが一致しません。";
            }
            return "";
        }

        /// <summary>
        /// Copies the 20 fields into Patterns[id - 1].Items. For ids of 10 and above the loop
        /// breaks at once, so nothing is stored and no error is reported.
        /// </summary>
        private static string MoziPatternSet(DataClass d, string s, int id) {

            string[] header = s.Split(':');

            int num = id - 1;

            if (CheckSumZen(header[0]) == ":" + header[1] || ":0x00" == ":" + header[1]) {
                // ヘッダのチェックサムが全て正しい場合

                // チェックサムを削除します
                string[] nums = header[0].Split(',');

                for (int i = 0; i < 20; i++) {

                    if(num >= 9) break;

                    d.Patterns[num].Items[i] = Convert.ToInt32(nums[i], 16);
                    
                }

            } else {

                return "文字パターンのチェックサムが一致しません。";
            }
            return "";
        }

        /// <summary>
        /// Needs 32 fields on the line, and id 1 maps to GaiziLines[0].
        /// </summary>
        private static string GaiziLineSet(DataClass d, string s, int id) {

            string[] header = s.Split(':');

            int num = id - 1;

            if (CheckSumZen(header[0]) == ":" + header[1] || ":0x00" == ":" + header[1]) {
                // ヘッダのチェックサムが全て正しい場合

                // チェックサムを削除します
                string[] nums = header[0].Split(',');

                for (int i = 0; i < 32; i++) {
                    d.GaiziLines[num].Items[i] = Convert.ToInt32(nums[i], 16);

                    d.GaiziLines[num].Items[i] = ConfigClass.NowData.GaiziLines[num].Items[i];

                }

            } else {

                return "外字データのチェックサムが一致しません。";
            }
            return "";
        }

        /// <summary>
        /// XORs the UTF-16 code of every character and returns ':0x' followed by at least two hex
        /// digits. Example: '0x01' gives 0x30 ^ 0x78 ^ 0x30 ^ 0x31 = 0x49, so ':0x49'. For ASCII
        /// text the result equals CheckSumZen, and an empty string gives ':0x00'.
        /// </summary>
        private static string CheckSum(string str) {


            int result = 0;
            foreach (char c in str) result ^= c;

            return ":0x" + result.ToString("X").PadLeft(2, '0');
        }

        /// <summary>
        /// XOR of the Shift_JIS bytes, so full-width characters count as their two encoded bytes.
        /// Character, segment and network lines must be written with this method, because the
        /// reader verifies data lines with it.
        /// </summary>
        private static string CheckSumZen(string str) {

            Encoding encoding = Encoding.GetEncoding("Shift_JIS");

            int result = 0;
            byte[] buf = encoding.GetBytes(str);
            foreach (byte c in buf) result ^= c;

            // An XOR of bytes never exceeds 0xFF, so the result always has exactly two digits. An
            // empty string gives ':0x00', the value the readers accept for any data line.
            return ":0x" + result.ToString("X").PadLeft(2, '0');
        }

        /// <summary>
        /// Parses the id after the first comma of a header whose checksum has already been split
        /// off, e.g. '$STR_DAT,0x0A' gives 10. A header with no comma throws
        /// IndexOutOfRangeException.
        /// </summary>
        private static int GetId(string str) {

            string[] nums = str.Split(',');

            return Convert.ToInt32(nums[1], 16);
        }
        
        #region enum⇔int変換

        /// <summary>
        /// Text colour uses bits 15-14: Red is 0x8000, Green 0x4000 and Orange both bits (0xC000);
        /// any other value, including None, gives 0.
        /// </summary>
        public static int MoziColorToNum(MoziColor mc) {
            int num=0;
            switch (mc) {
                case MoziColor.Red:
                    num = 0x8000;
                    break;
                case MoziColor.Green:
                    num = 0x4000;
                    break;
                case MoziColor.Orange:
                    num = 0xC000;
                    break;
            }
            return num;
        }

        public static MoziColor NumToMoziColor(int num) {
            MoziColor mc = MoziColor.None;
            StatusBit st = (StatusBit)num;

            // Tests run Orange, then Red, then Green, and the first full mask match wins; if none
            // matches the result stays None.
            if ((st & StatusBit.MOrange) == StatusBit.MOrange) mc = MoziColor.Orange;
            else if ((st & StatusBit.MRed) == StatusBit.MRed) mc = MoziColor.Red;
            else if ((st & StatusBit.MGreen) == StatusBit.MGreen) mc = MoziColor.Green;

            return mc;
        }

        /// <summary>
        /// The stop point is a three-bit number in bits 13-11: Mod1 to Mod6 are 1 to 6 shifted left
        /// by 11 (0x0800 to 0x3000), and None gives 0.
        /// </summary>
        public static int StopPtToNum(StopPoint sp) {
            int num=0;
            switch (sp) {
                case StopPoint.Mod1:
                    num = 0x0800;
                    break;
                case StopPoint.Mod2:
                    num = 0x01000;
                    break;
                case StopPoint.Mod3:
                    num = 0x01800;
                    break;
                case StopPoint.Mod4:
                    num = 0x2000;
                    break;
                case StopPoint.Mod5:
                    num = 0x2800;
                    break;
                case StopPoint.Mod6:
                    num = 0x3000;
                    break;

            }
            return num;
        }

        public static StopPoint NumToStopPt(int num) {
            StopPoint sp = StopPoint.None;
            StatusBit st = (StatusBit)num;

            // Tests on flag pairs come before tests on the single flags they contain, and the
            // first test that passes picks the stop point.
            if ((st & StatusBit.Mod2) == StatusBit.Mod2 && (st & StatusBit.Mod4) == StatusBit.Mod4) sp = StopPoint.Mod6;
            else if ((st & StatusBit.Mod1) == StatusBit.Mod1 && (st & StatusBit.Mod4) == StatusBit.Mod4) sp = StopPoint.Mod5;
            else if ((st & StatusBit.Mod4) == StatusBit.Mod4) sp = StopPoint.Mod4;
            else if ((st & StatusBit.Mod1) == StatusBit.Mod1 && (st & StatusBit.Mod2) == StatusBit.Mod2) sp = StopPoint.Mod3;
            else if ((st & StatusBit.Mod2) == StatusBit.Mod2) sp = StopPoint.Mod2;
            else if ((st & StatusBit.Mod1) == StatusBit.Mod1) sp = StopPoint.Mod1;

            return sp;
        }

        /// <summary>
        /// Stop time uses bits 10-9: Short 0, Middle 0x0200, Long 0x0400 and VeryLong both bits
        /// (0x0600).
        /// </summary>
        public static int StopTmToNum(StopTime st) {
            int num=0;
            switch (st) {
                case StopTime.Short:
                    num = 0x0000;
                    break;
                case StopTime.Middle:
                    num = 0x0200;
                    break;
                case StopTime.Long:
                    num = 0x0400;
                    break;
                case StopTime.VeryLong:
                    num = 0x0600;
                    break;
            }
            return num;
        }

        public static StopTime NumToStopTm(int num) {
            StopTime st = StopTime.Short;
            StatusBit status = (StatusBit)num;

            // Both flags together mean VeryLong; with neither set the result is Short, which is
            // also the default.
            if ((status & StatusBit.Middle) == StatusBit.Middle && (status & StatusBit.Long) == StatusBit.Long) st = StopTime.VeryLong;
            else if ((status & StatusBit.Long) == StatusBit.Long) st = StopTime.Long;
            else if ((status & StatusBit.Middle) == StatusBit.Middle) st = StopTime.Middle;
            else st = StopTime.Short;

            return st;
        }

        /// <summary>
        /// Effect uses bits 7-5: Blink 0x80, Reverse 0x40, RevToMozi 0xC0 and RevToBack 0x60; None
        /// gives 0.
        /// </summary>
        public static int EffectToNum(Effect ef) {
            int num=0;
            switch (ef) {
                case Effect.Blink:
                    num = 0x0080;
                    break;
                case Effect.Reverse:
                    num = 0x0040;
                    break;
                case Effect.RevToMozi:
                    num = 0x00C0;
                    break;
                case Effect.RevToBack:
                    num = 0x0060;
                    break;
            }
            return num;
        }

        public static Effect NumToEffect(int num) {
            Effect ef = Effect.None;
            StatusBit st = (StatusBit)num;

            // RevToMozi and RevToBack are tested before Blink and Reverse, and the first full mask
            // match wins.
            if ((st & StatusBit.RevToMozi) == StatusBit.RevToMozi) ef = Effect.RevToMozi;
            else if ((st & StatusBit.RevToBack) == StatusBit.RevToBack) ef = Effect.RevToBack;
            else if ((st & StatusBit.Blink) == StatusBit.Blink) ef = Effect.Blink;
            else if ((st & StatusBit.Reverse) == StatusBit.Reverse) ef = Effect.Reverse;


            return ef;
        }

        /// <summary>
        /// Effect colour uses bits 4-3: Red 0x10, Green 0x08 and Orange both bits (0x18).
        /// </summary>
        public static int EffColorToNum(EffColor ec) {
            int num=0;
            switch (ec) {
                case EffColor.Red:
                    num = 0x0010;
                    break;
                case EffColor.Green:
                    num = 0x0008;
                    break;
                case EffColor.Orange:
                    num = 0x0018;
                    break;
            }
            return num;
        }

        public static EffColor NumToEffColor(int num) {
            EffColor ec=EffColor.None;
            StatusBit st = (StatusBit)num;

            // As in NumToMoziColor, Orange is tested first, and the result stays None when no mask
            // matches.
            if ((st & StatusBit.EOrange) == StatusBit.EOrange) ec = EffColor.Orange;
            else if ((st & StatusBit.ERed) == StatusBit.ERed) ec = EffColor.Red;
            else if ((st & StatusBit.EGreen) == StatusBit.EGreen) ec = EffColor.Green;

            return ec;
        }

        /// <summary>
        /// The eDam area flag is bit 0.
        /// </summary>
        public static int EDamAreaToNum(bool e) {
            if (e) return 0x0001;
            else  return 0x0000;
        }

        public static bool NumToEDamArea(int num) {
            StatusBit e = (StatusBit)num;
            // True only when every bit of the EDamArea mask is set in num.
            if((e & StatusBit.EDamArea) == StatusBit.EDamArea) return true;
                else return false;
        }


        /// <summary>
        /// EDam1 maps to 1 and EDam2 to 2; any other type, including Mozi, maps to 0, which
        /// NumToAdmType reads back as Mozi.
        /// </summary>
        public static int AdmTypeToNum(AdmType at) {

            int n = 0;
            switch (at) {
                case AdmType.EDam1:
                    n = 1;
                    break;
                case AdmType.EDam2:
                    n = 2;
                    break;
            }
            return n;
        }

        static AdmType NumToAdmType(int num ) {
 
        if(num==1) return AdmType.EDam1;
        else if (num==2) return AdmType.EDam2;
        else return AdmType.Mozi;
        }

        /// <summary>
        /// The codes are 0xC0 for Han, 0x80 for Zen and 0x20 for Seg; any other type writes 0,
        /// which NumToEDamType reads as None.
        /// </summary>
        public static int EDamTypeToNum(EDamType et) {

            int n = 0;
            switch (et) {
                case EDamType.Han:
                    n = 0xC0;
                    break;
                case EDamType.Zen:
                    n = 0x80;
                    break;
                case EDamType.Seg:
                    n = 0x20;
                    break;
            }
            return n;
        }

        /// <summary>
        /// Only exact codes match, so a value with extra bits set reads as None.
        /// </summary>
        static EDamType NumToEDamType(int num ) {
 
        if(num==0xC0) return EDamType.Han;
        else if (num==0x80) return EDamType.Zen;
        else if (num == 0x20) return EDamType.Seg;
        else return EDamType.None;
        }


        /// <summary>
        /// Packs an eight-element array of 0s and 1s into a number, with element 7 as the highest
        /// bit, by building a binary string and parsing it in base 2. Example: {1,0,1,0,0,0,0,0}
        /// gives '00000101', which is 5. Every element must be 0 or 1.
        /// </summary>
        public static int OutPortToNum(byte[] b) {

            string b8 = b[7].ToString() + b[6].ToString() + b[5].ToString() + b[4].ToString() + b[3].ToString() + b[2].ToString() + b[1].ToString() + b[0].ToString();
            return Convert.ToInt32(b8, 2);
        }
        #endregion

        /// <summary>
        /// Packs the number format into one byte: ki goes in bit 7, se (0-15) in bits 6-3 and sy
        /// (0-7) in bits 2-0, which equals ki &lt;&lt; 7 | se &lt;&lt; 3 | sy. Example: (1, 5, 2)
        /// gives 10101010 in binary, 0xAA. An se above 15 or an sy above 7 adds no bits.
        /// </summary>
        public static int NumFormatToNum(byte ki, byte se, byte sy) {

            byte[] b = new byte[8];

            for (int i = 0; i < 8; i++) b[i] = 0;

            // ki is used directly as a binary digit, so it must be 0 or 1 for the base-2 parse
            // below to succeed.
            b[7] = ki;

            // Each case sets the binary digits of se in b[6..3]; e.g. se 5 (0101) sets b[5] and
            // b[3].
            switch (se) {
                case 1:
                    b[3] = 1;
                    break;
                case 2:
                    b[4] = 1;
                    break;
                case 3:
                    b[4] = 1;
                    b[3] = 1;
                    break;
                case 4:
                    b[5] = 1;
                    break;
                case 5:
                    b[5] = 1;
                    b[3] = 1;
                    break;
                case 6:
                    b[5] = 1;
                    b[4] = 1;
                    break;
                case 7:
                    b[5] = 1;
                    b[4] = 1;
                    b[3] = 1;
                    break;
                case 8:
                    b[6] = 1;
                    break;
                case 9:
                    b[6] = 1;
                    b[3] = 1;
                    break;
                case 10:
                    b[6] = 1;
                    b[4] = 1;
                    break;
                case 11:
                    b[6] = 1;
                    b[4] = 1;
                    b[3] = 1;
                    break;
                case 12:
                    b[6] = 1;
                    b[5] = 1;
                    break;
                case 13:
                    b[6] = 1;
                    b[5] = 1;
                    b[3] = 1;
                    break;
                case 14:
                    b[6] = 1;
                    b[5] = 1;
                    b[4] = 1;
                    break;
                case 15:
                    b[6] = 1;
                    b[5] = 1;
                    b[4] = 1;
                    b[3] = 1;
                    break;

            }


            // In the same way, the binary digits of sy go into b[2..0]; e.g. sy 6 (110) sets b[2]
            // and b[1].
            switch (sy) {
                case 1:
                    b[0] = 1;
                    break;
                case 2:
                    b[1] = 1;
                    break;
                case 3:
                    b[1] = 1;
                    b[0] = 1;
                    break;
                case 4:
                    b[2] = 1;
                    break;
                case 5:
                    b[2] = 1;
                    b[0] = 1;
                    break;
                case 6:
                    b[2] = 1;
                    b[1] = 1;
                    break;
                case 7:
                    b[2] = 1;
                    b[1] = 1;
                    b[0] = 1;
                    break;
            }

            

            // b[7] comes first in the string, so it becomes the highest bit of the parsed value.
            string b8 = b[7].ToString() + b[6].ToString() + b[5].ToString() + b[4].ToString() + b[3].ToString() + b[2].ToString() + b[1].ToString() + b[0].ToString();
            return Convert.ToInt32(b8, 2);
        }

        /// <summary>
        /// Returns bit 7 from the eight-digit binary form of num; for num above 0xFF the string is
        /// longer, and its first digit is then no longer bit 7.
        /// </summary>
        static byte NumToComma(int num) {

            string bits = Convert.ToString(num, 2).PadLeft(8, '0');
            
            return byte.Parse(bits[0].ToString());

        }
        /// <summary>
        /// Characters 1 to 4 of the padded binary string are bits 6 to 3, which are parsed back
        /// into the 0-15 value of se.
        /// </summary>
        static byte NumToNumFormatSe(int num) {

            string bits = Convert.ToString(num, 2).PadLeft(8, '0');

            return Convert.ToByte(bits.Substring(1, 4),2);

        }


        /// <summary>
        /// Returns character i of the eight-digit binary string, where character 0 is bit 7, so i =
        /// 7 gives bit 0; OutPortSet passes 7 down to 4 to read bits 0 to 3.
        /// </summary>
        static byte NumToNumFormatOutPort(int num, int i) {
            
            string bits = Convert.ToString(num, 2).PadLeft(8, '0');

            return byte.Parse(bits[i].ToString());

        }

        /// <summary>
        /// Characters 5 to 7 of the padded binary string are bits 2 to 0, the 0-7 value of sy.
        /// </summary>
        static byte NumToNumFormatSy(int num) {

            string bits = Convert.ToString(num, 2).PadLeft(8, '0');

            return Convert.ToByte(bits.Substring(5, 3), 2);

        }

        /// <summary>
        /// Does the same packing as OutPortToNum; GetOutPort calls this private method.
        /// </summary>
        static int OutPortFormatToNum(byte[] b) {

            string b8 = b[7].ToString() + b[6].ToString() + b[5].ToString() + b[4].ToString() + b[3].ToString() + b[2].ToString() + b[1].ToString() + b[0].ToString();
            return Convert.ToInt32(b8, 2);
        }

    }
}
