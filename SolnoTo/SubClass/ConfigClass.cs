/*
 * Process-wide static state that the forms read and replace. It holds file names and locations,
 * the write mode, the board port, the current data with its change flags, and the loaded data
 * sets.
 */
using System;
using System.IO;
using SolnoTo.DataSet;

namespace SolnoTo.SubClass
{
    /// <summary>
    /// アプリケーション全体で共有する設定と現在のデータ。
    /// </summary>
    public static class ConfigClass
    {
        //設定フォルダ。最後の名前は復元画面が確認するフォルダ名と同じ
        public static string SaveFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "EB-BELTELIO");
        //設定ファイル名（SDカードと設定フォルダ）
        public const string SettingFile = "DSBSET.TXT";
        //書込みモードを保存するファイル名
        public const string ModeFile = "MODE.TXT";
        //書込みモード 0:未選択 1:SDカード 2:ネットワーク
        public static int DataExchange = 0;
        //ボードが接続するポート番号
        public const int Port = 10001;

        //現在のデータ
        public static DataClass NowData = new DataClass();
        //変更された項目
        public static ChangeStateClass NowChangeData = new ChangeStateClass();

        /// <summary>
        /// These stay null until assigned elsewhere; this class never sets them.
        /// </summary>
        public static FontDataSet DsFont;
        public static GaiziDataSet DsGaizi;
        public static SegDataSet DsSegment;
        public static KizaiDataSet DsKizai;
    }
}
