/*
 * Declares the patrol-inspection enums: production order states, the patrol bill type and the
 * bobbin tube specs.
 */
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Organizations;
using CYVIVO.DataAuth;
using CYVIVO.Domain;
using CYVIVO.EventMessages;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MES;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using CYVIVO.Tech;
using CYVIVO.Warehouses;
using CYVIVO.WMS;
using CYVIVO.WMS.INV;
using CYVIVO.WorkFlow;
using CYVIVO.Core;
using CYVIVO.MetaModel;

namespace CYVIVO.PQC.PatrolInspBills.Base
{
  /// <summary>
  /// Values start at 4, not 0, so casting 0 to 3 to this type gives a value with no named member,
  /// and default(OrderStateEnum) is such a value.
  /// </summary>
  public enum OrderStateEnum
  {
    [Label("生产中")]
    Producing = 4,

    [Label("完工")]
    Finish = 5
  }
  /// <summary>
  /// 巡检类型
  /// </summary>
  public enum PatrolBillType
  {
    /// <summary>
    /// 标准
    /// </summary>
    [Label("标准")]
    Standard = 0,

    /// <summary>
    /// 草丝
    /// </summary>
    [Label("草丝")]
    Silk = 1,

    /// <summary>
    /// 簇绒
    /// </summary>
    [Label("簇绒")]
    Tufting = 2,

    /// <summary>
    /// 胶水
    /// </summary>
    [Label("背胶巡检")]
    Glue = 3,

    /// <summary>
    /// 超市草
    /// </summary>
    [Label("超市草")]
    Market = 4
  }

  /// <summary>
  /// 筒子管规格
  /// </summary>
  public enum PipeSpecsEnum
  {
    /// <summary>
    /// MM100 is 0 and Other is 3 by implicit numbering.
    /// </summary>
    [Label("100mm")]
    MM100,

    [Label("120mm")]
    MM120,

    [Label("塑料管")]
    Plastics,

    [Label("其他")]
    Other
  }
}
