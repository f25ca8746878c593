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
  /// 胶水巡检状态
  /// </summary>
  public enum GluePatrolInspState
  {
    /// <summary>
    /// 创建
    /// </summary>
    [Label("创建")]
    Created = 0,
    /// <summary>
    /// 检验中
    /// </summary>
    [Label("检验中")]
    Inspecting = 1,
    /// <summary>
    /// 已检
    /// </summary>
    [Label("已检")]
    Inspected = 2,
  }
}
