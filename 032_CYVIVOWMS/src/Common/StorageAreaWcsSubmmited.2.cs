using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Warehouses;
using System;
using System.ComponentModel;

namespace CYVIVO.WMS.Common
{
    /// <summary>
    /// 保存库区立库配置
    /// </summary>
    [DisplayName("保存库区立库配置")]
	[Description("保存库区立库配置")]
	
    public class StorageAreaWcsSubmmited : OnSubmitted<StorageAreaWcs>
	{
        /// <summary>
        /// Checks lot requirements on insert and update only; deletes pass through unchecked.
        /// </summary>
        protected override void Invoke(StorageAreaWcs entity, EntitySubmittedEventArgs e)
        {
            if (e.Action == SubmitAction.Insert || e.Action == SubmitAction.Update)
            {
                // With no first requirement, no later slot may be filled; an area with all four
                // empty is accepted without looking at the warehouse.
                if (entity.LotRequire1 == null)
                {
                    if (entity.LotRequire2 != null || entity.LotRequire3 != null || entity.LotRequire4 != null)
                        throw new ValidationException("请先填写批次要求1".L10N());
                    return;
                }


                WareHouseExtController wareController = AppRuntime.Service.Resolve<WareHouseExtController>();
                // Assumes StorageArea is loaded and the warehouse has an extension record, since
                // warehouseExt is used without a null check.
                var warehouseExt = wareController.GetWareHouseExt(entity.StorageArea.WarehouseId);

                // Once any lot requirement is set, a warehouse that allows mixed-lot pallets
                // rejects it outright.
                if (warehouseExt.IsAllowMixBatchDisk)
                {
                    throw new ValidationException("仓库允许混批次码盘，不需要填写批次要求".L10N());
                }

                // Slots must be filled in order, so slot 3 or 4 without slot 2 is rejected.
                if (entity.LotRequire2 == null)
                {
                    if (entity.LotRequire3 != null || entity.LotRequire4 != null)
                        throw new ValidationException("请先填写批次要求2".L10N());
                }

                // Each filled slot is compared with every earlier one; e.g. 1=A, 2=B, 3=A fails at
                // slot 3.
                if (entity.LotRequire2 != null && entity.LotRequire2 == entity.LotRequire1)
                    throw new ValidationException("已填写的批次要求不能重复".L10N());

                // Slot 4 needs slot 3, completing the rule that requirements form a gap-free
                // prefix.
                if (entity.LotRequire3 == null)
                {
                    if (entity.LotRequire4 != null)
                        throw new ValidationException("请先填写批次要求3".L10N());
                }

                if (entity.LotRequire3 != null && (entity.LotRequire3 == entity.LotRequire1 || entity.LotRequire3 == entity.LotRequire2))
                    throw new ValidationException("已填写的批次要求不能重复".L10N());


                if (entity.LotRequire4 != null && (entity.LotRequire4 == entity.LotRequire1 || entity.LotRequire4 == entity.LotRequire2 || entity.LotRequire4 == entity.LotRequire3))
                    throw new ValidationException("已填写的批次要求不能重复".L10N());

            }
        }

    }
}
