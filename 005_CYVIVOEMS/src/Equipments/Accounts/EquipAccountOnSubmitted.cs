/*
 * After an EquipAccount is submitted, asks EquipController to save that account's unit item list,
 * but only when the submit action was Saved.
 */
using System;
using System.ComponentModel;

using CYVIVO.Domain;

namespace CYVIVO.EMS.Equipments.Accounts
{
    /// <summary>
    /// 设备台账提交后事件
    /// </summary>
    [DisplayName("设备台账提交后事件")]
    [Description("更新单元组成物料列表")]
    public class EquipAccountOnSubmitted : OnSubmitted<EquipAccount>
    {
        protected override void Invoke(EquipAccount entity, EntitySubmittedEventArgs e)
        {
            if (e.Action == SubmitAction.Saved)
                AppRuntime.Service.Resolve<EquipController>().SaveUnitItemList(entity.Id);
        }
    }
}
