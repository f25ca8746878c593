/*
 * Lists fixture dispositions: rework or repair, extra draw and concession, valued 0 to 2.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.PQC.Fixtures
{
  public enum FixtureSolutionType
  {
    [Label("返工返修")]
    ReworkRepair,

    /// <summary>
    /// 加抽
    /// </summary>
    [Label("加抽")]
    ExtraDraw,


    [Label("让步")]
    Concession
  }
}
