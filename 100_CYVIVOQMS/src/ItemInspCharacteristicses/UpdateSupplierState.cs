/*
 * When a supplier is saved as modified, carries its enabled or disabled state onto that supplier's
 * inspection-characteristics records, saving each changed record separately.
 */
using System;
using System.Collections.Generic;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Domain;
using System.ComponentModel;
using CYVIVO.MES;
using System.Linq;

namespace CYVIVO.QMS.ItemInspCharacteristicses
{
    [DisplayName("禁用供应商时更新供方状态")]
    [Description("禁用供应商时更新物料检验特性表中的供方状态")]
    public class UpdateSupplierState : OnSubmitted<Supplier>
    {
        protected override void Invoke(Supplier entity, EntitySubmittedEventArgs e)
        {
            if (e.Action == SubmitAction.Modified)
            {
                var itemInspCharacteristics = AppRuntime.Service.Resolve<ItemInspCharacteristicsController>().GetInspCharacteristicsList(entity.Id);
                if (itemInspCharacteristics == null)
                {
                    return;
                }
                //将“供方状态”为启用修改为禁用时
                List<ItemInspCharacteristics> SupplierStateFromOnToTwo =
                    itemInspCharacteristics.Where(p => p.SupplierState == State.Enable).ToList();
                //将“供方状态”为禁用修改为启用时             
                List<ItemInspCharacteristics> SupplierStateFromTwoToOn =
                    itemInspCharacteristics.Where(p => p.SupplierState == State.Disable).ToList();
                // The records are split by their current supplier state. With the supplier now
                // Disable, each Enable record becomes Disable. For example, three enabled records
                // and one disabled record give three saves. Records already matching the
                // supplier's state are left untouched.
                if (SupplierStateFromOnToTwo.Count > 0 && entity.State == State.Disable)
                {
                    foreach (var itemInfo in SupplierStateFromOnToTwo)
                    {
                        itemInfo.SupplierState = State.Disable;
                        RepositoryFactory.Save(itemInfo);
                    }
                }
                else if (SupplierStateFromTwoToOn.Count > 0 && entity.State == State.Enable)
                {
                    // This branch runs only when the supplier is Enable and some records are
                    // Disable. Each record is re-enabled only if GetSupplierItem still finds its
                    // supplier-item link. Records disabled by UpdateItemInspCharacterSupplierState
                    // after their link was deleted therefore remain Disable.
                    foreach (var itemInfo in SupplierStateFromTwoToOn)
                    {
                       var supplyItems = AppRuntime.Service.Resolve<SupplierController>().GetSupplierItem(itemInfo.SupplierId, itemInfo.ItemId);
                        if (supplyItems != null)
                        {
                            itemInfo.SupplierState = State.Enable;
                            RepositoryFactory.Save(itemInfo);
                        }
                    }
                    
                }

            }

        }
    }
}
