/*
 * Checks an InventoryProcess before it is saved. On an update (Persist) it loads the stored copy
 * by Id and rejects state changes the stored state no longer allows. It then clears or zeroes the
 * requirement list through the controller when the scheme, item or planned quantity changed. On
 * both update and insert it then demands a positive planned quantity, and a chosen scheme for
 * Stack or Dismantle.
 */
using CYVIVO.CSM;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using CYVIVO.Items;
using CYVIVO.Resources;
using CYVIVO.WMS.Receipt;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace CYVIVO.WMS.INV.Process
{
	/// <summary>
	/// 库内加工保存后事件
	/// </summary>
    [DisplayName("库内加工保存后事件")]
    [Description("库内加工保存验证库位")]
    public class InvProcessSubmmiting : OnSubmitting<InventoryProcess>
    {
        protected override void Invoke(InventoryProcess entity, EntitySubmittingEventArgs e)
        {
            if (e == null || entity == null)
                return;
            if (e.Action == SubmitAction.Persist)
            {
                InventoryProcess p = RF.GetById<InventoryProcess>(entity.Id);

                // && binds tighter than ||, so three cases throw: stored Audit with incoming
                // Created, stored Close with any other state, and stored Finish with any other
                // state; e.g. stored Finish, incoming Audit throws.
                if (p.ProcessState == ProcessState.Audit && entity.ProcessState == ProcessState.Created
                    || p.ProcessState == ProcessState.Close && entity.ProcessState != ProcessState.Close
                     || p.ProcessState == ProcessState.Finish && entity.ProcessState != ProcessState.Finish)
                {
                    throw new ValidationException("单据状态已变更，请重新刷新数据操作".L10N());
                }


                // A new scheme, item or extension property name drops the requirement list. Only
                // when all three are unchanged does a new PlanQty (e.g. 10 to 12) zero the
                // requirements instead.
                if (p.ProcessSchemeId != entity.ProcessSchemeId || p.ItemId != entity.ItemId || p.ItemExtPropName != entity.ItemExtPropName)
                {
                    //删除需求列表
                    Service.Resolve<InvProcessController>().DeleteRequireList(entity.Id);

                }
                else if (p.PlanQty != entity.PlanQty)
                {
                    Service.Resolve<InvProcessController>().UpdateRequireToZero(entity.Id);
                }

            }
            if (entity != null && e != null)
            {
                // 计划数量的逻辑不能为0
                if (e.Action == SubmitAction.Persist || e.Action == SubmitAction.Inserted)
                {
                    // Zero fails as well as negatives.
                    if (entity.PlanQty <= 0)
                        throw new ValidationException("计划数量必须大于0".L10N());
                }
                // 方案号的逻辑不能为空
                if (e.Action == SubmitAction.Persist || e.Action == SubmitAction.Inserted)
                {
                    // A ProcessSchemeId of null or 0 both count as no scheme chosen.
                    if ((entity.ProcessType == ProcessType.Stack || entity.ProcessType == ProcessType.Dismantle) && (entity.ProcessSchemeId == null || entity.ProcessSchemeId == 0))
                    {
                        throw new ValidationException("组合和拆解必须选择加工方案".L10N());
                    }
                }
            }
        }
    }
}
