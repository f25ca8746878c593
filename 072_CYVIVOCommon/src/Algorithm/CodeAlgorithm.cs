/*
 * Base for code rule segments whose value comes from one GetCode call on a CommonContext: start,
 * end and generated segments all equal that string, and validation looks for it at a given
 * position. The generic form casts Context.Data to its entity type for GetCode(T).
 */
using System;
using System.Collections.Generic;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ObjectModel;

namespace CYVIVO.Common.Algorithm
{
  /// <summary>
  ///   编码规则算法模型。
  /// </summary>
  [Serializable]
  [RootEntity]
  public abstract class CodeAlgorithm : ICodeAlgorithm, ICodeAlgorithmValidate
  {
    protected CodeAlgorithm()
    {
      Context = new CommonContext();
    }

    #region ICodeAlgorithm 成员

    public IContext Context { get; }

    public string GetStartSegment()
    {
      //计算
      return this.GetCode();
    }

    public string GetEndSegment(int qty)
    {
      if (qty < 1)
        throw new ValidationException("生成序列的数量：{0} 小于 1".L10nFormat(qty));

      //计算
      return this.GetCode();
    }

    public IEnumerable<string> GenerateSegment(int qty)
    {
      if (qty < 1)
        throw new ValidationException("生成序列的数量：{0} 小于 1".L10nFormat(qty));

      var result = this.GetCode();
      var list = new List<string>();
      for (var i = 0; i < qty; i++)
      {
        // Each of the qty entries is the same code computed once; qty 3 with code "A1" yields A1,
        // A1, A1.
        list.Add(result);
      }
      return list;
    }

    public bool ValidateSegment(string validateValue, int startIndex, out int length)
    {
      var result = this.GetCode();
      length = result.Length;
      // The bounds test runs first, so Substring is not reached when the segment would run past
      // the end; length is set even when the result is false.
      if (startIndex + length <= validateValue.Length && validateValue.Substring(startIndex, length) == result)
        return true;
      return false;
    }

    public abstract string GetCode();

    #endregion
  }

  /// <summary>
  ///   编码规则算法模型。
  /// </summary>
  [Serializable]
  [RootEntity]
  public abstract class CodeAlgorithm<T> : CodeAlgorithm where T : DataEntity
  {
    protected CodeAlgorithm() { }

    public abstract string GetCode(T data);

    public override string GetCode()
    {
      return GetCode(Context.Data as T);
    }
  }
}
