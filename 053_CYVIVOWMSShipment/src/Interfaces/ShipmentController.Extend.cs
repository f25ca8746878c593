/*
 * Checks the labels scanned for a shipping order submission and builds the serial rows to record
 * for the shipment. ValidateSn first requires that each submitted number matched a label. For
 * serial-tracked labels it then requires a serial state and, when isSameOnhand is set, a Received
 * state. For each order line it rejects location-managed items whose scans are already assigned
 * and rejects label totals above the available onhand quantity. It then emits ShippingOrderSn rows
 * for serial-managed items. VaildateOutQty is an empty virtual hook.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.WMS.Shipment;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Task;
using CYVIVO.Items;
using CYVIVO.Resources;
using CYVIVO.Rbac;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Shipment.Events;
using System;
namespace CYVIVO.WMS.Shipment.Interfaces
{
    public partial class ShipmentController
    {
         #region check
        /// <summary>
        /// 验证扫描的电子标签数据
        /// </summary>
        /// <param name="dtls"></param>
        /// <param name="onhands"></param>
        /// <param name="datas"></param>
        /// <param name="labels"></param>
        /// <param name="isSameOnhand"></param>
        /// <returns></returns>
        private EntityList<ShippingOrderSn> ValidateSn(List<ShippingOrderDetail> dtls, EntityList<LotLpnOnhand> onhands, List<SubmitMunualPickData> datas,List<LabelBaseData> labels,bool isSameOnhand)
        {
            var labelSnSrv = AppRuntime.Service.Resolve<PackingLabelSnService>();
            var shippingOrderSnList = new EntityList<ShippingOrderSn>();

            #region Sn & Label
            var sns = datas.SelectMany(p => p.Sns).ToList();
            var snNos = sns.Select(q => q.No).ToList();
            // Only the counts are compared here. On a mismatch, the message lists the submitted
            // numbers that have no matching label number, for example three numbers submitted but
            // two labels found.
            if (snNos.Count != labels.Count)
            {
                var diffNos = snNos.Except(labels.Select(p => p.No).Distinct().ToList());
                throw new ValidationException("条码[{0}]不存在或已作废!".FormatArgs(string.Join(",", diffNos)));
            }

            #region 物料需要管理序列号的
            var scans = labels.Where(p => p.IsSequence).Select(p => p.No).ToList();
            var existSnLsts = labelSnSrv.GetLabelSnBaseDatas(scans);
            // When no label is serial-tracked, the serial checks are skipped entirely.
            if (scans.Any())
            {
                // Uses the same count check as above: one serial-state record is expected per
                // serial-tracked label, and the message lists the labels without a matching Sn.
                if (scans.Count != existSnLsts.Count)
                {
                    var diffNos = scans.Except(existSnLsts.Select(p => p.Sn).Distinct().ToList());
                    throw new ValidationException("条码[{0}]的序列号状态不存在".FormatArgs(string.Join(",", diffNos)));
                }
                //只自动拣货才需要控制序列号的状态是否是入库状态
                if (isSameOnhand && existSnLsts.Any(c => c.SNState != SNState.Received))
                {
                    var diffNos = existSnLsts.Where(p => p.SNState != SNState.Received).Select(p => p.Sn).Distinct().ToList();
                    throw new ValidationException("序列号[{0}]的状态不是入库状态".FormatArgs(string.Join(",", diffNos)));
                }
            }
            #endregion
            #endregion

            var itemIds = dtls.Select(p => p.ItemId).Distinct().ToList();
            // The handle classifies the lines' distinct items, and both lookups below are keyed by
            // item id.
            var sItemHandle = new ItemStockDataHandle(itemIds);
            var serItemIds = sItemHandle.GetSerialItems();
            var locationItemIds = sItemHandle.GetLocationItems();

            dtls.ForEach(p =>
            {
                //LPN及物料不允许扫描的控制
                if (locationItemIds.ContainsKey(p.ItemId)&&isSameOnhand)
                {
                    // Only this line's scanned numbers are counted, and any assignment at all
                    // rejects the whole submission, not just this line.
                    var dtlScanSns = sns.Where(t => t.SoDtlId == p.Id).Select(t => t.ScanNo).ToList();
                    //这边只需要查看赋值给空托的数量和已赋值电子条的数量
                    var assignCount = AppRuntime.Service.Resolve<PackingLabelAssignController>().GetPackingAssignCount(dtlScanSns);
                    if (assignCount > 0)
                    {
                        throw new ValidationException("存在已分配扫描条码，无法人工拣货".L10N());
                    }
                }

                var dtlSns = sns.Where(t => t.SoDtlId == p.Id).Select(t => t.No).ToList();
                var dataQty = datas.FirstOrDefault(t => t.SoDtlId == p.Id).PickingQty;
                // Sums the Qty of the labels whose numbers were submitted against this order line.
                var lblSumQty = labels.Where(t => dtlSns.Contains(t.No)).Sum(t => t.Qty);

                var onhandDatas = datas.Where(t => t.SoDtlId == p.Id).SelectMany(t => t.Onhands).ToList();
                // Only onhand records that the submission referenced for this line and that exist
                // in the loaded onhands contribute to the available quantity.
                var onhandEnts = onhands.Where(t => onhandDatas.Select(o => o.Id).Contains(t.Id)).ToList();
                var onhandQty = onhandEnts.Sum(t => t.AvailableQty);

                // Equal quantities pass. For example, labels of 5 and 3 give 8; against an
                // available total of 6, this throws with the line number, 8 and 6.
                if (lblSumQty > onhandQty)
                {
                    throw new ValidationException("单据行[{0}]条码的数量总和[{1}]大于库存可用数[{2}]".FormatArgs(p.LineNo, lblSumQty, onhandQty));
                }

                if (serItemIds.ContainsKey(p.ItemId))
                {
                    // Creates one ShippingOrderSn per matching label, carrying that label's own
                    // Qty. Items that are not serial-managed add no rows, so the result may be
                    // empty.
                    labels.Where(t => dtlSns.Contains(t.No)).ForEach(q =>
                    {
                        var sn = new ShippingOrderSn();
                        sn.LineNo = p.LineNo;
                        sn.SN = q.No;
                        sn.ShippingOrderId = p.ShippingOrderId;
                        sn.SourceType = SourceType.ShippingOrderDetail;
                        sn.ItemId = p.ItemId;
                        sn.ShippingOrderDetailId = p.Id;
                        sn.Qty = q.Qty;
                        shippingOrderSnList.Add(sn);
                    });
                }
            });
            // The rows are only built here. They are returned to the caller unsaved.
            return shippingOrderSnList;
        }
        #endregion

        /// <summary>
        /// For Extend
        /// </summary>
        /// <param name="dtl"></param>
        /// <param name="dtlOnhandDatas"></param>
        public virtual void VaildateOutQty(ShippingOrderDetail dtl, List<SubmitOnhandData> dtlOnhandDatas)
        {

        }

    }
}
