/*
 * Three handlers run after a WaveRule is submitted, and each keeps one companion record in step
 * with the rule: the order filter, the wave limit and the run setting. On create or update, each
 * handler first uses the companion object carried on the rule and saves it only when its
 * persistence status shows a change. If the rule carries none, the handler loads the stored one,
 * and only if that is missing too does it build and save a new record with default values. On
 * delete, each handler loads the stored companion by the rule's id and saves it with Deleted
 * status.
 */
using System;
using System.ComponentModel;
using CYVIVO.Common;
using CYVIVO.CSM;
using CYVIVO.Items;
using CYVIVO.Resources;
using CYVIVO.Packages;
using CYVIVO.ShipPlan;
using CYVIVO.Inventory;
using CYVIVO.Inventory.Strategy;
using CYVIVO.LES;
using CYVIVO.MES;
using CYVIVO.PO;
using CYVIVO.Core;
using CYVIVO.Warehouses;
using CYVIVO.Domain;

namespace CYVIVO.WMS.Shipment
{
    #region 波次规则保存
    /// <summary>
    /// 波次规则后需要保存订单筛选
    /// </summary>
    [DisplayName("波次规则后需要保存订单筛选"), Description("波次规则后需要保存订单筛选")]
    public class WaveRuleSelOrderSubmitted : OnSubmitted<WaveRule>
    {
        protected override void Invoke(WaveRule entity, EntitySubmittedEventArgs e)
        {
            if (e.Action == SubmitAction.Create || e.Action == SubmitAction.Update)
            {
                #region 处理保存订单筛选
                // A companion attached to the rule in memory takes priority over the stored copy,
                // so edits submitted along with the rule are the ones persisted.
                WaveRuleSelOrder data = entity.GetProperty<WaveRuleSelOrder>(WaveRuleSelOrderDetailProperty.WaveRuleSelOrderProperty);
                if (data == null)
                {
                    data = AppRuntime.Service.Resolve<WaveRuleController>().GetWaveRuleSelOrderData(entity.Id);
                    // A stored record that is found is kept as it is and not saved again; only a
                    // missing one leads to a new record here.
                    if (data == null)
                    {
                        data = new WaveRuleSelOrder();
                        data.WaveRule = entity;
                        data.WaveRuleId = entity.Id;
                        CYVIVO.Domain.RepositoryFactory.Save(data);
                        data.MarkSaved();
                    }
                }
                else
                {
                    // An unchanged companion is skipped, so resubmitting a rule without editing
                    // its filter writes nothing; WaveRuleId is copied again so the saved row
                    // points at the submitting rule.
                    if (data.PersistenceStatus != PersistenceStatus.Unchanged)
                    {
                        data.WaveRuleId = entity.Id;
                        CYVIVO.Domain.RepositoryFactory.Save(data);
                        data.MarkSaved();
                    }
                }
                #endregion
            }
            else if (e.Action == SubmitAction.Delete)
            {
                // Delete reads the stored record rather than the attached property, and does
                // nothing when no record is stored for this rule id.
                WaveRuleSelOrder data = AppRuntime.Service.Resolve<WaveRuleController>().GetWaveRuleSelOrderData(entity.Id);
                if (data != null)
                {
                    // The Deleted status is set by hand and then passed to the same Save call used
                    // for inserts and updates; no separate delete call is made.
                    data.PersistenceStatus = PersistenceStatus.Deleted;
                    CYVIVO.Domain.RepositoryFactory.Save(data);
                }
            }
        }
    }
    /// <summary>
    /// 波次规则后需要保存波次限制
    /// </summary>
    [DisplayName("波次规则后需要保存波次限制"), Description("波次规则后需要保存波次限制")]
    public class WaveRuleLimitSubmitted : OnSubmitted<WaveRule>
    {
        protected override void Invoke(WaveRule entity, EntitySubmittedEventArgs e)
        {
            if (e.Action == SubmitAction.Create || e.Action == SubmitAction.Update)
            {
                #region 处理保存波次限制
                WaveRuleLimit data = entity.GetProperty<WaveRuleLimit>(WaveRuleLimitDetailProperty.WaveRuleLimitProperty);
                if (data == null)
                {
                    data = AppRuntime.Service.Resolve<WaveRuleController>().GetWaveRuleLimitData(entity.Id);
                    if (data == null)
                    {
                        // These defaults are applied only when the limit record is first created;
                        // later updates of the rule save the attached object as it is and never
                        // reset them.
                        data = new WaveRuleLimit();
                        data.WaveRuleId = entity.Id;
                        data.WaveStandardOrderNum = 20;
                        data.Redundancy = 50M;
                        data.ShippOrderQtyLowLimt = 5;
                        data.IsHasWave = true;
                        CYVIVO.Domain.RepositoryFactory.Save(data);
                        data.MarkSaved();
                    }
                }
                else
                {
                    // The same rule as for the order filter: only a changed attached limit is
                    // written, with its WaveRuleId taken from the rule.
                    if (data.PersistenceStatus != PersistenceStatus.Unchanged)
                    {
                        data.WaveRuleId = entity.Id;
                        CYVIVO.Domain.RepositoryFactory.Save(data);
                        data.MarkSaved();
                    }
                }
                #endregion
            }
            else if (e.Action == SubmitAction.Delete)
            {
                WaveRuleLimit data = AppRuntime.Service.Resolve<WaveRuleController>().GetWaveRuleLimitData(entity.Id);
                if (data != null)
                {
                    data.PersistenceStatus = PersistenceStatus.Deleted;
                    CYVIVO.Domain.RepositoryFactory.Save(data);
                }
            }
        }
    }
    /// <summary>
    /// 波次规则后需要保存运行设置
    /// </summary>
    [DisplayName("波次规则后需要保存运行设置"), Description("波次规则后需要保存运行设置")]
    public class WaveRuleRunSettingSubmitted : OnSubmitted<WaveRule>
    {
        protected override void Invoke(WaveRule entity, EntitySubmittedEventArgs e)
        {
            if (e.Action == SubmitAction.Create || e.Action == SubmitAction.Update)
            {
                #region 处理保存运行设置
                WaveRuleRunSetting data = entity.GetProperty<WaveRuleRunSetting>(WaveRuleRunSettingDetailProperty.WaveRuleRunSettingProperty);
                if (data == null)
                {
                    data = AppRuntime.Service.Resolve<WaveRuleController>().GetWaveRuleRunSettingData(entity.Id);
                    if (data == null)
                    {
                        data = new WaveRuleRunSetting();
                        data.WaveRule = entity;
                        data.WaveRuleId = entity.Id;
                        // Both the assign rule and the turnover rule are looked up by the same
                        // name; if either lookup returns null, the matching id stays unset and the
                        // record is still saved.
                        AssignRule assignrule = AppRuntime.Service.Resolve<RuleController>().GetAssignRuleData("默认标准规则", true);
                        if (assignrule != null)
                            data.AssignRuleId = assignrule.Id;
                        TurnOverRule turnoverule = AppRuntime.Service.Resolve<RuleController>().GetTurnOverRuleData("默认标准规则", true);
                        if (turnoverule != null)
                            data.TurnOverRuleId = turnoverule.Id;
                        data.IsSow = true;
                        data.WaveQtyUpLimit = 10;
                        data.RunInterval = 120;
                        // The current time is read once, so both values fall on the same day:
                        // RunningTime1 becomes that day's 00:00:00 and RunningTime2 its 23:59:59,
                        // a window that covers the whole day.
                        DateTime now = DateTime.Now;
                        data.RunningTime1 = DateTime.Parse(now.ToString("yyyy-MM-dd 00:00:00"));
                        data.RunningTime2 = DateTime.Parse(now.ToString("yyyy-MM-dd 23:59:59"));
                        CYVIVO.Domain.RepositoryFactory.Save(data);
                        data.MarkSaved();
                    }
                }
                else
                {
                    if (data.PersistenceStatus != PersistenceStatus.Unchanged)
                    {
                        data.WaveRuleId = entity.Id;
                        CYVIVO.Domain.RepositoryFactory.Save(data);
                        data.MarkSaved();
                    }
                }
                #endregion
            }
            else if (e.Action == SubmitAction.Delete)
            {
                // As with the other two companions, a missing run setting on delete is ignored
                // rather than treated as an error.
                WaveRuleRunSetting data = AppRuntime.Service.Resolve<WaveRuleController>().GetWaveRuleRunSettingData(entity.Id);
                if (data != null)
                {
                    data.PersistenceStatus = PersistenceStatus.Deleted;
                    CYVIVO.Domain.RepositoryFactory.Save(data);
                }
            }
        }
    }
    #endregion
}
