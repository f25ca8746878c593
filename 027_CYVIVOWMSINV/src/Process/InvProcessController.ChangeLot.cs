/*
 * Moves packing-label stock from its current lot to a target lot. ChangeLot reads the serial rows
 * behind the given labels. For each row not already in the target lot, it finds the non-zero
 * onhand and posts two inventory-adjust transactions built by CreateChangeLotData: an issue from
 * the old lot and a receipt into the new lot at the same location, LPN and state. It then rewrites
 * the lot and product batch on all given labels and, if asked, on the item label, inside one WMS
 * transaction scope that is completed at the end.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.ViewModels;

namespace CYVIVO.WMS.INV.Process
{
    public partial class InvProcessController
    {
        /// <summary>
        /// 批次转换：把标签（vm.LabelNos）的库存从原批次转到 vm.Lot（同库位、LPN、状态），并把标签批次改为新批次；
        /// updateItemLabel 为 true 时同时更新传入物料标签的批次
        /// </summary>
        public virtual void ChangeLot(ChangeLotViewModel vm, bool updateItemLabel, ItemLabel itemLabel)
        {
            var lot = vm.Lot;
            if (lot == null) throw new ValidationException("目标批次不能为空".L10N());
            var labelNos = vm.LabelNos ?? new List<string>();
            // No labels means nothing to move, so the method returns before any lookup or scope is
            // opened.
            if (labelNos.Count == 0) return;
            var sns = AppRuntime.Service.Resolve<PackingLabelExController>().GetPackingLabelSns(labelNos);
            var onhandCtl = AppRuntime.Service.Resolve<InvOnhandController>();
            var transCtl = AppRuntime.Service.Resolve<InvTransactionController>();
            using (var ts = DbAccesserFactory.TransactionScope("WMS"))
            {
                // Rows already in the target lot post no transactions, but their labels are still
                // rewritten below.
                foreach (var sn in sns.Where(p => p.Lot != lot.Code))
                {
                    if (sn.StorageLocationId == null) throw new ValidationException("条码[{0}]不在库".L10nFormat(sn.Sn));
                    var param = new InvOptionalParam()
                    {
                        Lpn = sn.Lpn,
                        ProjectNo = sn.ProjectNo,
                        StorerCode = sn.StorerCode,
                        TaskNo = sn.TaskNo,
                        State = sn.OnhandState,
                        ItemExtProp = sn.ItemExtProp,
                    };
                    var onhand = onhandCtl.GetLotLpnOnhandNotZero(sn.StorageLocationId.Value, sn.ItemId, sn.Lot, param);
                    if (onhand == null) throw new ValidationException("条码[{0}]的库存不存在".L10nFormat(sn.Sn));
                    // A matching item label with NetWeight above zero overrides the serial
                    // quantity. For example, Qty 10 with NetWeight 9.5 moves 9.5, while a
                    // NetWeight of 0 or null moves 10.
                    var qty = itemLabel != null && itemLabel.Label == sn.Sn && itemLabel.NetWeight > 0 ? itemLabel.NetWeight.Value : sn.Qty;
                    // 原批次出、新批次入
                    transCtl.InvTransaction(CreateChangeLotData(sn, onhand.Lot, new StockTrans { FromLocationId = sn.StorageLocationId, FromLpn = sn.Lpn, FromOnhandState = sn.OnhandState, Qty = qty }));
                    // The receipt side uses the same location, LPN, state and quantity as the
                    // issue above, so only the lot differs.
                    transCtl.InvTransaction(CreateChangeLotData(sn, lot, new StockTrans { ToLocationId = sn.StorageLocationId, ToLpn = sn.Lpn, ToOnhandState = sn.OnhandState, Qty = qty }));
                }
                AppRuntime.Service.Resolve<PackingLabelExService>().UpdatePackingLabels(labelNos, e =>
                {
                    e.Set<string>(p => p.Lot, lot.Code);
                    e.Set<string>(p => p.ProductBatch, lot.LotAtt04);
                }, OperateType.批次转换);
                if (updateItemLabel && itemLabel != null)
                {
                    var label = itemLabel.Label;
                    // Updates the stored item label by its label text and then the passed object,
                    // so the caller sees the new lot without reloading.
                    DB.Update<ItemLabel>().Set(x => x.Lot, lot.Code).Where(x => x.Label == label).Execute();
                    itemLabel.Lot = lot.Code;
                }
                // Complete is the last step; an exception anywhere above skips it.
                ts.Complete();
            }
        }

        private InvCollectData CreateChangeLotData(PackingLabelSn sn, Lot lot, StockTrans stockTrans)
        {
            // Both halves of a move share this header; BillNo is the serial, so each adjust
            // transaction can be traced back to its barcode.
            var data = new InvTransactionData()
            {
                StorerCode = sn.StorerCode,
                ProjectNo = sn.ProjectNo,
                TaskNo = sn.TaskNo,
                BillNo = sn.Sn,
                Remark = "批次转换".L10N(),
                TransactionType = TransactionType.InvAdjust,
            };
            return new InvCollectData()
            {
                item = sn.Item,
                lot = lot,
                stockTrans = stockTrans,
                baseTransactionData = data,
                ItemExtProp = sn.ItemExtProp,
                ItemExtPropName = sn.ItemExtPropName,
                isValidateState = false,
                isNotCheckNone = true,
            };
        }
    }
}
