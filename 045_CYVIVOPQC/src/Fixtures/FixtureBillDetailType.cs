/*
 * Marks a fixture bill detail line as conventional or as an extra draw.
 */
using CYVIVO.DataAuth;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using CYVIVO.Warehouses;
using CYVIVO.WMS;
using CYVIVO.WMS.INV;
using CYVIVO.WorkFlow;

namespace CYVIVO.PQC.Fixtures
{
  /// <summary>
  /// Conventional is 0 and ExtraDraw is 1 by implicit numbering.
  /// </summary>
  public enum FixtureBillDetailType
  {
    /// <summary>
    /// 常规
    /// </summary>
    [Label("常规")]
    Conventional,
    /// <summary>
    /// 加抽
    /// </summary>
    [Label("加抽")]
    ExtraDraw
  }
}
