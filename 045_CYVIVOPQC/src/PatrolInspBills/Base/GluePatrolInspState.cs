using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Organizations;
using CYVIVO.DataAuth;
using CYVIVO.Defects;
using CYVIVO.Domain;
using CYVIVO.EventMessages;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.Message;
using CYVIVO.MES;
using CYVIVO.MES.LotInfos;
using CYVIVO.MES.LS;
using CYVIVO.ObjectModel;
using CYVIVO.Organization;
using CYVIVO.Organizations;
using CYVIVO.Resources;
using CYVIVO.Resources.Extensions;
using CYVIVO.Tech;
using CYVIVO.Tech.PQC;
using CYVIVO.Warehouses;
using CYVIVO.WMS;
using CYVIVO.WMS.INV;
using CYVIVO.WorkFlow;
using CYVIVO.WorkFlow.DefinitionUtils;
using CYVIVO.WorkFlow.PQCWorkFlows;
using CYVIVO.Units;
using CYVIVO.WorkBench.Entity.BackColors;
using CYVIVO.Core.Lib;
using CYVIVO.Core.Jobs;
using CYVIVO.Core;
using CYVIVO.MetaModel;
using CYVIVO.Core.Persons;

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
