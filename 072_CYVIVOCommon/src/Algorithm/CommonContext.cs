using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.Common.Algorithm
{
  /// <summary>
  ///   通用上下文。
  /// </summary>
  [Serializable]
  [RootEntity]
  [DisplayMember(nameof(Config))]
  public class CommonContext : IContext
  {
    /// <summary>
    ///   算法配置。
    /// </summary>
    public AlgorithmConfig Config { get; set; }

    /// <summary>
    ///   特定上下文。
    /// </summary>
    public DataEntity Data { get; set; }

    /// <summary>
    ///   编码段。
    /// </summary>
    public string[,] SnSegments { get; set; }

    /// <summary>
    ///   产品序列的明细ID
    /// </summary>
    public double DetailId { get; set; }

    /// <summary>
    ///   主键编码段。
    /// </summary>
    public string KeySegment { get; set; }
  }
}
