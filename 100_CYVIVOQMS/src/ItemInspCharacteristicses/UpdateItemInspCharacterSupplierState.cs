/*
 * After a supplier-item link is deleted, sets the supplier state of the matching
 * inspection-characteristics record to Disable and saves it.
 */
using System;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Domain;
using System.ComponentModel;
using CYVIVO.MES;

namespace CYVIVO.QMS.ItemInspCharacteristicses
{
    [DisplayName("删除供应商选择的物料时更新供方状态")]
    [Description("删除供应商选择的物料时更新物料检验特性表中的供方状态")]
    public class UpdateItemInspCharacterSupplierState : OnSubmitted<SupplierItem>
    {
        protected override void Invoke(SupplierItem entity, EntitySubmittedEventArgs e)
        {
            if (e.Action == SubmitAction.Deleted)
            {
                if (entity == null)
                {
                    return;
                }
                // The record is found by the deleted link's supplier and item Ids. A null entity
                // or no match ends the hook without changes.
                var itemInfo = AppRuntime.Service.Resolve<ItemInspCharacteristicsController>().GetInspCharacteristics(entity.SupplierId, entity.ItemId);
                if (itemInfo == null)
                {
                    return;
                }
                // UpdateSupplierState re-enables such a record only while the link exists, so this
                // Disable stays after the supplier is enabled again.
                itemInfo.SupplierState = State.Disable;
                RepositoryFactory.Save(itemInfo);
            }

        }
    }
}
