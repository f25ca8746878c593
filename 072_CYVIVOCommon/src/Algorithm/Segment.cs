namespace CYVIVO.Common.Algorithm
{
  /// <summary>
  ///   编码区段。
  /// </summary>
  public class Segment
  {
    /// <summary>
    /// Values are stored as given; qty is not checked against start and end.
    /// </summary>
    public Segment(string start, string end, int qty)
    {
      Start = start;
      End = end;
      Qty = qty;
    }

    /// <summary>
    ///   起始编码。
    /// </summary>
    public string Start { get; private set; }

    /// <summary>
    ///   结束编码。
    /// </summary>
    public string End { get; private set; }

    /// <summary>
    ///   数量。
    /// </summary>
    public int Qty { get; private set; }
  }
}
