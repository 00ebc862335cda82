namespace SolnoTo.DataSet
{
    /// <summary>
    /// 機材の設定（KizaiConfig.xml）。ReadXml で読むだけ。
    /// </summary>
    public class KizaiDataSet : System.Data.DataSet
    {
    }
}
