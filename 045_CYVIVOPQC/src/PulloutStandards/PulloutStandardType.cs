/*
 * Lists the pull-out force test methods, single strand or single tuft, valued 0 and 1.
 */
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.PQC.PulloutStandards
{
  /// <summary>
  /// 拉拔力检验-检验方式枚举
  /// </summary>
  public enum PulloutStandardType
  {
    [Label("单根单丝")]
    Single = 0,

    [Label("单簇单丝")]
    Tufting = 1,
  }
}
