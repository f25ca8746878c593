using CYVIVO.Domain;

namespace CYVIVO.Common.Algorithm
{
  /// <summary>
  ///   上下文类型。
  /// </summary>
  public interface IContext
  {
    /// <summary>
    ///   算法配置。
    /// </summary>
    AlgorithmConfig Config { get; set; }

    /// <summary>
    ///   特定上下文。
    /// </summary>
    DataEntity Data { get; set; }

    /// <summary>
    ///   编码段。
    /// </summary>
    string[,] SnSegments { get; set; }

    /// <summary>
    ///   产品序列的明细ID
    /// </summary>
    double DetailId { get; set; }

    /// <summary>
    ///   主键编码段。
    /// </summary>
    string KeySegment { get; set; }
  }

  /// <summary>
  ///   上下文类型尖括号表示法。
  /// </summary>
  /// <typeparam name="T">尖括号上下文类型</typeparam>
  public interface IContext<T> : IContext where T : DataEntity
  {
    /// <summary>
    ///   特定上下文。
    /// </summary>
    new T Data { get; set; }
  }
}
