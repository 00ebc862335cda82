namespace SolnoTo.DataSet
{
    /// <summary>
    /// 通信の順番のデータ。ClientHandlerClass が作るだけ。
    /// </summary>
    public class SequenceDataSet : System.Data.DataSet
    {
    }
}
