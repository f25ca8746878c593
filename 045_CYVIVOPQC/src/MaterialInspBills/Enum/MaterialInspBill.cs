/*
 * Declares the material-inspection enums: inbound or outbound category, where a submission came
 * from, and the inspection states of a bill.
 */
using System;
using System.Collections.Generic;
using CYVIVO.Common.Organizations;
using CYVIVO.DataAuth;
using CYVIVO.Domain;
using CYVIVO.EventMessages;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using CYVIVO.Tech;
using CYVIVO.Warehouses;
using CYVIVO.WMS.INV;
using CYVIVO.WorkFlow;
using CYVIVO.PQC.Configs;
using CYVIVO.MES;
using CYVIVO.PQC.PatrolInspBills.Base;
using CYVIVO.Common.Configs;
using CYVIVO.PQC.MaterialInspBills.Enum;
using CYVIVO.WMS;
using CYVIVO.PQC.PatrolInspBills;
using CYVIVO.Core;

namespace CYVIVO.PQC.MaterialInspBills.Enum
{
  /// <summary>
  /// 检验类别
  /// </summary>
  public enum InspectionCategory
  {
    [Label("入库检验")] Inbound = 0,
    /// <summary>
    /// Outbound takes 1 implicitly, after Inbound's explicit 0.
    /// </summary>
    [Label("出库检验")] Outbound
  }

  /// <summary>
  /// 提交来源
  /// </summary>
  public enum SubmitSource
  {
    /// <summary>
    /// List is 0, WritingReport is 1 and ReInspect is 2.
    /// </summary>
    [Label("列表")] List = 0,
    [Label("填写报告")] WritingReport,
    [Label("复测")] ReInspect
  }

  /// <summary>
  /// The states are numbered 0 to 5 in declaration order, from WaitInspection at 0 through Scrap at
  /// 5.
  /// </summary>
  public enum InspectionState
  {
    /// <summary>
    /// 待检
    /// </summary>
    [Label("待检")] WaitInspection = 0,

    [Label("检验中")] Inspecting,

    [Label("待处理")] PendingReview,

    /// <summary>
    /// 待复测
    /// </summary>
    [Label("待复测")] WaitReInspection,

    [Label("已检")] Inspectioned,

    /// <summary>
    /// 作废
    /// </summary>
    [Label("作废")] Scrap,

    /// <summary>
    /// Open is an alias with the same value 0 as WaitInspection, not a seventh state, so the two
    /// compare equal.
    /// </summary>
    Open = WaitInspection
  }
}
