/*
 * Checks the batch requirements of a StorageAreaWcs record after an insert or update, throwing a
 * localized ValidationException on the first rule broken. The four LotRequire slots must be filled
 * in order, without gaps or repeats. Any filled slot is refused when the area's warehouse, looked
 * up through WareHouseExtController, allows mixed-batch pallets.
 */
using CYVIVO.Domain;
using CYVIVO.WMS.Common;
using CYVIVO.Services;
using CYVIVO.Warehouses;
using System;
using System.ComponentModel;

namespace CYVIVO.WMS.Common
{
    [DisplayName("保存库区立库配置")]
    [Description("保存库区立库配置")]
    public class StorageAreaWcsSubmmited : OnSubmitted<StorageAreaWcs>
    {
        protected override void Invoke(StorageAreaWcs entity, EntitySubmittedEventArgs e)
        {
            // Deletes and other actions pass without any check.
            if (e.Action == SubmitAction.Insert || e.Action == SubmitAction.Update)
            {
                // Catches a later slot that is set while slot 1 is empty, e.g. LotRequire1 null
                // and LotRequire3 set, before the warehouse lookup runs.
                if(entity.LotRequire1 == null && (entity.LotRequire2!= null || entity.LotRequire3 != null||entity.LotRequire4 != null))
                {
                    throw new CYVIVO.Domain.Validation.ValidationException("请先填写批次要求1".L10N());
                }


                if (entity.LotRequire1 != null)
                {
                    WareHouseExtController wareHouseExtController = AppRuntime.Service.Resolve<WareHouseExtController>();
                    // The warehouse is reached through entity.StorageArea.WarehouseId, so the
                    // storage area reference has to resolve here.
                    WareHouseExt wareHouseExt = wareHouseExtController.GetWareHouseExt(entity.StorageArea.WarehouseId);
                    if (wareHouseExt.IsAllowMixBatchDisk)
                    {
                        throw new CYVIVO.Domain.Validation.ValidationException("仓库允许混批次码盘，不需要填写批次要求".L10N());
                    }

                    // With slot 2 empty, slots 3 and 4 must also be empty.
                    if (entity.LotRequire2 == null)
                    {

                        if (entity.LotRequire3 != null || entity.LotRequire4 != null)
                        {
                            throw new CYVIVO.Domain.Validation.ValidationException("请先填写批次要求2".L10N());
                        }


                    }
                    else
                    {
                        if (entity.LotRequire2 == entity.LotRequire1)
                        {
                            throw new CYVIVO.Domain.Validation.ValidationException("已填写的批次要求不能重复".L10N());
                        }

                        // With slot 3 empty, slot 4 must be empty too.
                        if (entity.LotRequire3 == null)
                        {
                            if (entity.LotRequire4 != null)
                            {
                                throw new CYVIVO.Domain.Validation.ValidationException("请先填写批次要求3".L10N());
                            }


                        }
                        else
                        {
                            // Each filled slot is compared with every earlier slot; e.g. slots A,
                            // B, A fail here, while A, B, C pass on to the slot 4 check.
                            if (entity.LotRequire3 == entity.LotRequire1 || entity.LotRequire3 == entity.LotRequire2)
                            {
                                throw new CYVIVO.Domain.Validation.ValidationException("已填写的批次要求不能重复".L10N());
                            }


                            if (entity.LotRequire4 != null)
                            {
                                if (entity.LotRequire4 == entity.LotRequire1 || entity.LotRequire4 == entity.LotRequire2 || entity.LotRequire4 == entity.LotRequire3)
                                {
                                    throw new CYVIVO.Domain.Validation.ValidationException("已填写的批次要求不能重复".L10N());
                                }
                            }
                        }
                    }
                }

            }

        }

    }

}
