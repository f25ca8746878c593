/*
 * Context for normal sequences that adds a lookup from integer keys to characters alongside the
 * common context fields.
 */
using System;
using System.Collections.Generic;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.Common.Algorithm._NormalSequence_
{
  /// <summary>
  ///   常规序列上下文。
  /// </summary>
  [Serializable]
  [RootEntity]
  [DisplayMember(nameof(Config))]
  public class NormalSequenceContext : CommonContext
  {
    public Dictionary<int, char> DicValueChar { get; set; }
  }
}
