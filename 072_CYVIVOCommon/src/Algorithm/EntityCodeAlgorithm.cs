/*
 * Abstract layer over CodeAlgorithm that adds no members; subclasses still implement GetCode.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.Common.Algorithm
{
  /// <summary>
  ///   编码规则算法模型。
  /// </summary>
  [Serializable]
  [RootEntity]
  public abstract class EntityCodeAlgorithm : CodeAlgorithm
  {
    protected EntityCodeAlgorithm() { }
  }
}
