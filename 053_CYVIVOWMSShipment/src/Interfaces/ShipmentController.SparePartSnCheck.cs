/*
 * Validates the labels submitted when spare parts are picked against a shipping order, and builds
 * outbound serial-number records for serial-tracked items. ValidateSns first checks that every
 * submitted label number resolves to a loaded label and that each sequence label has a serial
 * status, optionally requiring the inbound-confirmed state. It then walks each order detail to
 * check scan assignment, quantity and available stock before creating records. A failed check
 * throws ValidationException, and the record list is returned only after every detail passes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Services;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ShipPlan;
using CYVIVO.Inventory.Task;
using CYVIVO.WMS.Shipment.Interfaces.Data;
using CYVIVO.EventMessages.WMS.Shipment;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Items;
using System.Data.SqlClient;
using CYVIVO.EventMessages;
using CYVIVO.Warehouses;
using CYVIVO.Common;
using CYVIVO.WMS.Common;
using CYVIVO.Inventory;
using CYVIVO.WMS.Labels;
using CYVIVO.Resources;
using SourceType = CYVIVO.Inventory.Task.SourceType;

namespace CYVIVO.WMS.Shipment.Interfaces
{
    public partial class ShipmentController : DomainController, IShipmentService
    {
        /// <summary>
        /// 验证序列号 元器件拣货提交时调用
        /// </summary>
        EntityList<ShippingOrderSn> ValidateSns(List<ShippingOrderDetail> dtls, EntityList<LotLpnOnhand> onhands, List<SparePartModelPickModel> datas, List<LabelBaseData> labels, bool isSameOnhand)
        {
            var labelService = Service.Resolve<PackingLabelSnService>();
            var out1 = new EntityList<ShippingOrderSn>();
            var sns = datas.SelectMany(w => w.SubmitLabels).ToList();
            List<string> labelNos = sns.Select(w => w.LabelNo).Distinct().ToList();
            // Compares the count of distinct submitted label numbers with the count of loaded
            // labels. For example, 3 distinct numbers against 2 labels means one number was not
            // found, and the Except call names it in the message.
            if (labelNos.Count != labels.Count)
            {
                IEnumerable<string> noExists = labelNos.Except(labels.Select(p => p.No).Distinct().ToList());
                throw new ValidationException("条码[{0}]不存在或已作废!".FormatArgs(string.Join(",", noExists)));
            }
            var snNoes = labels.Where(p => p.IsSequence).Select(p => p.No).ToList();
            var sndatas = labelService.GetLabelSnBaseDatas(snNoes, null);
            // The serial-status checks run only when the service returns some data, so an empty
            // result skips them even when sequence labels exist.
            if (sndatas.Any())
            {
                if (snNoes.Count != sndatas.Count)
                {
                    IEnumerable<string> noExists = snNoes.Except(sndatas.Select(p => p.Sn).Distinct().ToList());
                    throw new ValidationException("条码[{0}]的序列号状态不存在".FormatArgs(string.Join(",", noExists)));
                }
                // The inbound-confirmed state is required only when isSameOnhand is true.
                if (isSameOnhand && sndatas.Any(c => c.SNState != SNState.InboundConfirmed))
                {
                    var stateNoExists = sndatas.Where(p => p.SNState != SNState.InboundConfirmed).Select(p => p.Sn).Distinct().ToList();
                    throw new ValidationException("序列号[{0}]的状态不是入库状态".FormatArgs(string.Join(",", stateNoExists)));
                }
            }
            var itemIds = dtls.Select(p => p.ItemId).Distinct().ToList();
            var itemChecker = new ItemStockDataHandle(itemIds);
            var serItemIds = itemChecker.GetSerialItems();
            var locationItemIds = itemChecker.GetLocationItems();
            dtls.ForEach(p =>
            {
                // For location-managed items picked under isSameOnhand, any submitted label that
                // is already assigned through scanning blocks manual picking.
                if (locationItemIds.ContainsKey(p.ItemId) && isSameOnhand)
                {
                    var subNos = sns.Where(t => t.SoDtlId == p.Id).Select(t => t.LabelNo).ToList();
                    var pickCount = Service.Resolve<PackingLabelAssignController>().GetPackingAssignCount(subNos);
                    if (pickCount > 0)
                    {
                        throw new ValidationException("存在已分配扫描条码，无法人工拣货".L10N());
                    }
                }

                var dtlSns = sns.Where(t => t.SoDtlId == p.Id).Select(t => t.LabelNo).ToList();
                //提交数必须等于拣货数
                var snCount = datas.FirstOrDefault(t => t.SoDtlId == p.Id).PickingQty;
                // Sums the Qty of the labels submitted for this line. For example, labels of 5 and
                // 3 give 8, which must equal a PickingQty of 8.
                var subCount = labels.Where(t => dtlSns.Contains(t.No)).Sum(t => t.Qty);
                if (snCount != subCount)
                {
                    throw new ValidationException("单据行[{0}]条码的数量总和[{1}]不等于拣货数量[{2}]".FormatArgs(p.LineNo, subCount, snCount));
                }
                //提交数必须不大于可用
                var onhandDatas = datas.Where(t => t.SoDtlId == p.Id).SelectMany(t => t.Onhands).ToList();
                // Only the onhand rows referenced by this line's pick models count toward its
                // available quantity.
                var ons = onhands.Where(t => onhandDatas.Select(o => o.Id).Contains(t.Id)).ToList();
                var availableQty = ons.Sum(t => t.AvailableQty);
                if (subCount > availableQty)
                {
                    throw new ValidationException("单据行[{0}]条码的数量总和[{1}]大于库存可用数[{2}]".FormatArgs(p.LineNo, subCount, availableQty));
                }
                #region 行维度有序列号的才生成出库单序列号
                // Records are created for each label only when the item is serial-tracked, so
                // other items are validated but add nothing to the result.
                if (serItemIds.ContainsKey(p.ItemId))
                {
                    labels.Where(t => dtlSns.Contains(t.No)).ForEach(q =>
                    {
                        var oosn = new ShippingOrderSn();
                        oosn.LineNo=p.LineNo;
                        oosn.SN = q.No;
                        oosn.ShippingOrderId = p.ShippingOrderId;
                        oosn.SourceType = SourceType.Out;
                        oosn.ItemId = p.ItemId;
                        oosn.ShippingOrderDetailId = p.Id;
                        // Qty copies the label quantity, so a label that carries several units
                        // yields one record holding that count.
                        oosn.Qty = q.Qty;
                        out1.Add(oosn);
                    });
                }
                #endregion
            });
            return out1;
        }
    }
}
