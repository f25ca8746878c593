/*
 * Before-save handler for semi-finished receipt details. On insert or update it settles the lot
 * and then checks lot uniqueness across the parent ASN's details. On delete it asks AsnService to
 * update the linked purchase order detail.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CYVIVO.Domain;
using static CYVIVO.AppRuntime;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// 半成品入库收货明细保存前事件
    /// </summary>
    [DisplayName("半成品入库收货明细保存前事件")]
    [Description("半成品入库收货明细保存前生成批次编码、回写采购订单")]
    public class PartAsnDetailSubmitting : OnSubmitting<PartAsnDetail>
    {
        protected override void Invoke(PartAsnDetail entity, EntitySubmittingEventArgs e)
        {
            if (e.Action == SubmitAction.Insert || e.Action == SubmitAction.Update)
            {
                //1、未指定批次号时，生成批次号
                if (entity.Lot == BaseAsnDetail.LotProperty.Name)
                {
                    // When the ASN has no supplier, an empty supplier code is passed to lot
                    // generation.
                    var supplierCode = entity.Asn.Supplier == null ? string.Empty : entity.Asn.Supplier.Code;
                    entity.Lot = Service.Resolve<AsnService>().GetBatchProgramCode(entity, supplierCode, entity.AsnId, null);
                }
                //修改收货明细批属性时判断物料是按生产批次管理时,若生产批次属性有修改，则取生产批次属性作为收货批次属性
                if (e.Action == SubmitAction.Update)
                {
                    // Loads the AsnDetail with the same Id so its LotAtt04 can be compared and its
                    // item's batch program looked up.
                    var orginAsnDetail = RF.GetById<AsnDetail>(entity.Id);
                    var itemBatchProgram = Service.Resolve<ItemBatchProgramController>().GetItemBatchProgram(orginAsnDetail.ItemId);
                    if (itemBatchProgram != null && itemBatchProgram.IsProductLot && entity.LotAtt04 != orginAsnDetail.LotAtt04)
                    {
                        // A non-empty LotAtt04 becomes the lot directly, and an empty one falls
                        // back to a generated lot code.
                        entity.Lot = entity.LotAtt04.IsNotEmpty() ? entity.LotAtt04 : Service.Resolve<AsnService>().GetBatchProgramCode(entity, entity.Asn.Supplier == null ? string.Empty : entity.Asn.Supplier.Code, entity.AsnId, null);
                    }
                }
                //校验批次属性的唯一性
                if (entity.Lot != "LotDefault")
                {
                    // This check runs after both lot assignments, so it sees the final lot. A
                    // detail whose lot is LotDefault skips it.
                    var asnDetails = entity.Asn.AsnDetailList.OfType<BaseAsnDetail>().ToList();
                    Service.Resolve<AsnService>().CheckLotItem(entity.AsnId, asnDetails, entity);
                }
            }
            //2、反写采购订单已收数量
            if (e.Action == SubmitAction.Delete)
            {
                if (entity.PurchaseOrderDetailId != null && entity.PurchaseOrderDetailId > 0)
                {
                    //删除同时更新采购订单已收数量
                    var asnService = Service.Resolve<AsnService>();
                    asnService.UpdatePurchaseOrderState(new List<double> { entity.PurchaseOrderDetailId.Value }, new List<double> { entity.Id }, 1, null);
                }
            }

        }
    }
}
