using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;
using CYVIVO.MES;
using CYVIVO.MES.RegisterInfos;
using CYVIVO.Inventory;
using CYVIVO.Warehouses;
using CYVIVO.Dock;
using CYVIVO.Instances;
using CYVIVO.Inventory.Results;
using CYVIVO.Items;
using CYVIVO.MES.ProductionOrders;
using CYVIVO.WMS.Common;
using CYVIVO.PO.PurchaseOrder;
using CYVIVO.WMS.Constraints;
using CYVIVO.Resources;
using CYVIVO.Services;
using CYVIVO.WMS.Arrival;
using CYVIVO.Logistics;
using CYVIVO.Packages;
using CYVIVO.PO;
using CYVIVO.ProductIntfc.Interfaces;
using CYVIVO.WMS.Allocation;
using CYVIVO.Inventory.Requests;
using CYVIVO.WMS.Inventory;
using CYVIVO.WMS.Receipt.FinReceipt;
using CYVIVO.WMS.Receipt.FinReceipt.ViewModels;
using CYVIVO.WMS.Shipment;
using CYVIVO.ErrorGeting.MessageModels;
using CYVIVO.WMS.Inventory.ViewModels;
using CYVIVO.Core.DataSourceProvider;
using CYVIVO.WMS.Common.WMS;
using CYVIVO.Core.Base;
using CYVIVO.Core.Enums;
using System.ComponentModel;

namespace CYVIVO.WMS.Receipt
{
    [DisplayName("ASN明细保存前事件")]
    [Description("ASN明细保存前生成批次编码、回写采购订单")]
    public class AsnDetailSubmitting : OnSubmitting<AsnDetail>
    {

        /// <summary>
        /// Before insert or save, fills in the lot, checks it against the other lines and sets the
        /// purchase quantity; before delete, writes back purchase order state.
        /// </summary>
        protected override void Invoke(AsnDetail entity, EntitySubmittingEventArgs e)
        {

            if (e.Action == SubmitAction.Insert || e.Action == SubmitAction.Save)
            {
                #region 保存前自动生成批次号

                // A lot equal to the property's own name is a placeholder asking for a generated
                // code; without a supplier, an empty supplier code is passed.
                if (entity.Lot == AsnDetail.LotProperty.Name)
                {
                    string supplierCode = entity.Asn.Supplier == null ? string.Empty : entity.Asn.Supplier.Code;
                    entity.Lot = AppRuntime.Service.Resolve<AsnService>().GetBatchProgramCode(entity, supplierCode, entity.AsnId);
                }


                
                if (e.Action == SubmitAction.Save)
                {
                    // Reloads the stored row because the entity already holds the edited values;
                    // only the stored copy shows whether LotAtt04 changed.
                    var detai = RF.GetById<AsnDetail>(entity.Id);
                    var itemBatchProgram = AppRuntime.Service.Resolve<ItemBatchProgramController>().GetItemBatchProgram(detai.ItemId);
                    // For items whose batch program uses the production lot, an edited LotAtt04
                    // becomes the lot, and a cleared one makes the lot be generated again.
                    if (itemBatchProgram != null && itemBatchProgram.IsProductLot && entity.LotAtt04 != detai.LotAtt04)
                    {
                        if (entity.LotAtt04.IsNotEmpty())
                        {
                            entity.Lot = entity.LotAtt04;
                        }
                        else
                        {
                            string supplierCode = entity.Asn.Supplier == null ? string.Empty : entity.Asn.Supplier.Code;
                            entity.Lot = AppRuntime.Service.Resolve<AsnService>().GetBatchProgramCode(entity, supplierCode, entity.AsnId);
                        }
                    }
                }
                // "LotDefault" lots and move-type ASNs skip the lot check; otherwise the check
                // gets every line of the ASN.
                if (entity.Lot != "LotDefault" && !(entity.Asn.OutBusinessType.GetValueOrDefault()== OutBusinessType.Move))
                {
                    var asnDetails = entity.Asn.AsnDetailList;
                    List<BaseAsnDetail> asnDetailList = asnDetails.OfType<BaseAsnDetail>().ToList();
                    AppRuntime.Service.Resolve<AsnService>().CheckLotItem(entity.AsnId, asnDetailList,entity);
                } 

                #endregion
                #region 回写采购数量
                // Only arrival orders with a positive actual quantity are converted, for example 5
                // × 12 = 60; other lines keep their purchase quantity.
                if (entity.ActualQty>0 && entity.Asn.OrderType == OrderType.Arrival)
                {
                    entity.PurchaseActualQty = entity.ActualQty * entity.ConvertFigre;
                }
                #endregion
            }

            if (e.Action == SubmitAction.Delete)//删除-更新采购订单状态
            {
                if (entity.PurchaseOrderDetailId != null && entity.PurchaseOrderDetailId > 0)
                {
                    AsnService service = AppRuntime.Service.Resolve<AsnService>();
                    // On delete the line's own id goes in as the cancelled id, so the purchase
                    // order detail is updated before the line is removed.
                    service.UpdatePurchaseOrderState(new List<double> { entity.PurchaseOrderDetailId.Value }, new List<double> { entity.Id }, 1);//采购订单明细状态
                }
            }
        }
    }
}
