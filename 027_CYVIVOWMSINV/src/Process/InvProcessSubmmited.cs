/*
 * Runs after an InventoryProcess is persisted or inserted. A document in any state other than
 * Created, Close or Finish is rejected when the controller reports its process location as taken.
 * Otherwise the save is passed on to the controller's AfterSaveProcess.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Events;
using CYVIVO.Inventory;
using CYVIVO.Items;
using CYVIVO.Resources;
using CYVIVO.WMS.Enums;
using System;
using System.ComponentModel;


namespace CYVIVO.WMS.INV.Process
{
	/// <summary>
	/// 库内加工保存后事件
	/// </summary>
    [DisplayName("库内加工保存后事件")]
    [Description("库内加工保存验证库位")]
    public class InvProcessSubmmited : OnSubmitted<InventoryProcess>
    {
        protected override void Invoke(InventoryProcess entity, EntitySubmittedEventArgs e)
        {
            if (e == null) return;

            if (e.Action == SubmitAction.Persist || e.Action == SubmitAction.Inserted)
            {
                if (entity != null && entity.ProcessState != ProcessState.Created && entity.ProcessState != ProcessState.Close && entity.ProcessState != ProcessState.Finish)
                {
                    if (entity.ProcessLocationId != null)
                    {
                        // Per the thrown message, a true result from CheckLocation is the conflict
                        // case.
                        if (Service.Resolve<InvProcessController>().CheckLocation((double)entity.ProcessLocationId))
                        {
                            throw new ValidationException("加工库位下已经有一笔状态不为创建、完工或关闭的单据".L10N());
                        }
                    }
                }
                // A throw above stops this call, so AfterSaveProcess runs only once the location
                // check has passed or been skipped.
                Service.Resolve<InvProcessController>().AfterSaveProcess(entity);
            }

        }

    }
}
