using System.Collections.Generic;
using CYVIVO.Domain;

namespace CYVIVO.Common.Algorithm
{
  /// <summary>
  ///   算法类型。
  /// </summary>
  public interface ICodeAlgorithm
  {
    /// <summary>
    ///   上下文。
    /// </summary>
    IContext Context { get; }

    /// <summary>
    ///   规则编码段
    /// </summary>
    string GetStartSegment();

    /// <summary>
    /// Implementations may reject counts below one.
    /// </summary>
    string GetEndSegment(int qty);

    /// <summary>
    /// Returns qty codes for a range; the base class repeats a single code.
    /// </summary>
    IEnumerable<string> GenerateSegment(int qty);
  }

  /// <summary>
  ///   编码段校验。
  /// </summary>
  public interface ICodeAlgorithmValidate
  {
    /// <summary>
    /// Checks the segment at startIndex and reports how many characters it consumed, so callers can
    /// move on to the next segment.
    /// </summary>
    bool ValidateSegment(string validateValue, int startIndex, out int length);
  }

  /// <summary>
  ///   算法类型尖括号表示法。
  /// </summary>
  /// <typeparam name="T">尖括号规则类型。</typeparam>
  public interface ICodeAlgorithm<T> : ICodeAlgorithm where T : DataEntity
  {
    /// <summary>
    ///   上下文。
    /// </summary>
    new IContext<T> Context { get; }
  }
}
