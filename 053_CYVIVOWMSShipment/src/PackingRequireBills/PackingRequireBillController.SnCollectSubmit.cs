/*
 * Binds scanned labels to cartons of a packing requirement bill during international outbound
 * serial collection, and undoes that binding. Submit turns a scanned label into one serial row, or
 * for an outer package into all its child serial rows. It marks those rows collected under the
 * bill number, writes one box-detail label per row, and refreshes requirement-item quantities,
 * carton state and the bill's packing state. Unbind deletes a box label together with labels from
 * the same package, resets the collected flags, and moves the bill and its packing plan back
 * according to what is still bound. Each side writes inside one "WMS" transaction that commits
 * only when Complete is reached.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Api;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain.Validation;
using CYVIVO.Resources;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Shipment;
using CYVIVO.WMS.Shipment.PackingRequireBills.Datas;
using CYVIVO.WMS.Shipment.Interfaces;
using CYVIVO.WMS.Shipment.InterPackingPlans;
using CYVIVO.PO;
using CYVIVO.Oauth2Request;
using CYVIVO.Items;
using Newtonsoft.Json.Linq;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Shipment.PackingRequireBills;
using ShippingOrderType = CYVIVO.Core.Enums.OrderType;

namespace CYVIVO.WMS.Shipment.PackingRequireBills
{
    public partial class PackingRequireBillController : DomainController
    {

        #region 出库国际
        #region 采集（扫序列号）
        /// <summary>
        /// 扫描解绑
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [ApiService("国际出库采集：解绑标签")]
        public virtual void UnBindBoxLabel(double id)
        {
            // The label is loaded with view properties because later steps read its Sn, its box
            // detail's bill id and BoxBillId through it.
            var boxLabel = RF.GetById<PackingRequireBoxDetailLabel>(id, new EagerLoadOptions().LoadWithViewProperty());
            var fun = new EntityList<PackingRequireBoxDetailLabel>() { boxLabel };

            // When the scanned serial belongs to a package, the other labels in the same box
            // detail whose serials share that package number are unbound with it. The join chain
            // maps each label to its serial row and then to the serial's package label, and the
            // scanned label itself is excluded so it is not added twice.
            WMS.Common.PackingLabelEx label = Query<WMS.Common.PackingLabelEx>().Where(p => p.No == boxLabel.Sn).FirstOrDefault();
            if (label != null && label.PackageNo.IsNotEmpty())
            {
                //查询是否有这个包装标签的条码
                var exlist = Query<PackingRequireBoxDetailLabel>().LeftJoin<PackingRequireBoxDetail>((a, b) => a.PackingRequireBoxDetailId == b.Id)
                    .LeftJoin<ShippingOrderSn>((c, d) => c.ShippingOrderSnId == d.Id)
                    .LeftJoin<ShippingOrderSn, PackingLabelEx>((e, f) => e.SN == f.No)
                    .Where<PackingRequireBoxDetail, PackingLabelEx>((a, b, c) => b.Id == boxLabel.PackingRequireBoxDetailId && c.PackageNo == label.PackageNo && a.Id != boxLabel.Id)
                    .ToList(new EagerLoadOptions().LoadWithViewProperty());
                fun.AddRange(exlist);
            }
            // Marking the labels Deleted only flags them; the rows are removed when RF.Save runs
            // inside the transaction.
            fun.ForEach(e => e.PersistenceStatus = PersistenceStatus.Deleted);
            List<double> unBindLabelIds = fun.Select(e => e.Id).ToList();

            //是否还有标签
            var isHasLabel = Query<PackingRequireBoxDetailLabel>().Where(p => p.PackingRequireBoxDetailId == boxLabel.PackingRequireBoxDetailId).Where(p => !unBindLabelIds.Contains(p.Id)).Count() > 0;
            //需求单明细中的纸箱
            var isHasBox = Query<PackingRequireBoxDetail>().Where(p => p.PackingRequireBillId == boxLabel.PackingRequireBoxDetail.PackingRequireBillId).Where(p => p.Id != boxLabel.PackingRequireBoxDetailId && p.BoxState != BoxState.NotUsed).Count() > 0;

            // Both remaining-content checks run before the delete is saved. The label check
            // therefore filters out the ids being unbound by hand, and the carton check looks only
            // at other box details of the bill that are not NotUsed.
            using (SingleTransactionScope trans = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {

                RF.Save(fun);

                //销售出库单明细Id
                List<double> soSnIds = fun.Select(p => p.ShippingOrderSnId).Distinct().ToList();

                // Quantities are recalculated from the distinct serial rows behind the removed
                // labels; the true argument is the flag that separates this unbind call from the
                // one made by submit.
                var updateReqItem = UpdateRequireItemsPackingQty(soSnIds, boxLabel.PackingRequireDetailId, true);

                //检查需求单纸箱状态
                var collectState = UpdateRequireItemsBoxState(updateReqItem, boxLabel.PackingRequireBoxDetailId, null);

                // Serial and order rows are updated from the same de-duplicated id lists, so a
                // package holding several serials of one order updates that order once.
                UpdateSoRePackingState(soSnIds);

                //如果需求单中还有纸箱
                if (isHasBox || isHasLabel)
                {
                    // If another carton is still in use or this carton keeps a label, the bill
                    // stays in Binding and its packing plan stays in Execute.
                    DB.Update<PackingRequireBill>().Set(p => p.PackingState, PackingState.Binding).Where(p => p.Id == boxLabel.BoxBillId).Execute();
                    DB.Update<InterPackingPlan>().Set(p => p.InterPackingPlanState, InterPackingPlanState.Execute).Where(p => p.PackingRequireBillId == boxLabel.BoxBillId).Execute();
                }
                else
                {
                    // With nothing left bound, the bill returns to Generate and the packing plan
                    // to Audit.
                    DB.Update<PackingRequireBill>().Set(p => p.PackingState, PackingState.Generate).Where(p => p.Id == boxLabel.BoxBillId).Execute();
                    DB.Update<InterPackingPlan>().Set(p => p.InterPackingPlanState, InterPackingPlanState.Audit).Where(p => p.PackingRequireBillId == boxLabel.BoxBillId).Execute();
                }

                // Resetting IsCollect to false makes these serials eligible again for the
                // IsCollect == false guard used by submit.
                DB.Update<ShippingOrderSn>().Set(p => p.IsCollect, false).Set(p => p.IsDeliveryPacking, false).Set(p => p.RePackingNo, "").Where(p => soSnIds.Contains(p.Id)).Execute();

                List<double> soIds = fun.Select(p => p.ShippingOrderId).Distinct().ToList();
                DB.Update<ShippingOrder>().Set(p => p.IsCollect, false).Set(p => p.IsDeliveryPacking, false).Where(p => soIds.Contains(p.Id)).Execute();

                // Nothing is committed unless this line is reached, so an exception in any step
                // above discards the delete and all updates.
                trans.Complete();
            }
        }

        /// <summary>
        /// 提交
        /// </summary>
        /// <param name="billId">需求单ID</param>
        /// <param name="labelData">扫描标签返回数据</param>
        /// <param name="boxData">扫描箱号返回数据</param>
        /// <param name="isUnbind">是否更新解绑</param>
        /// <returns></returns>
        [ApiService("国际出库采集（扫序列号）：提交")]
        public virtual void IOCS_Submit(double billId, CollectingData labelData, IOCS_BoxData boxData, bool isUnbind)
        {
            // The stored label is authoritative: IsOutBox, PackageNo, the serial ids and the
            // quantity in labelData are all overwritten below rather than taken from the client.
            var label = Query<PackingLabelEx>().Where(p => p.No == labelData.Sn).FirstOrDefault();
            if (label == null) throw new ValidationException("标签条码{0}不存在".L10nFormat(labelData.Sn));

            //按标签重新确定提交的出库单明细
            string labelNo = label.No;
            // Any packing type other than the main unit is handled as an outer package holding
            // child serial labels.
            labelData.IsOutBox = label.PackingTypeName != "主单位";
            labelData.PackageNo = label.PackageNo;
            if (labelData.IsOutBox)
            {
                // Child codes are the labels whose PackageNo equals this label's number. Each must
                // match an uncollected, unshipped serial row on an international order.
                List<string> childCodes = Query<CYVIVO.Packages.ItemLabels.PackingLabel>().Where(p => p.PackageNo == labelNo).ToList().Select(p => p.No).ToList();
                var soSns = childCodes.SplitContains(nos => Query<ShippingOrderSn>().LeftJoin<ShippingOrder>((a, b) => a.ShippingOrderId == b.Id)
                  .Where<ShippingOrder>((a, b) => nos.Contains(a.SN) && b.OrderType == ShippingOrderType.International && a.IsCollect == false && a.IsShipment == false).ToList(new EagerLoadOptions().LoadWithViewProperty()));
                // Every child must match, for example 10 children with only 9 eligible rows is
                // rejected, and a package with no children is rejected as well.
                if (childCodes.Count() == 0 || soSns.Count() != childCodes.Count())
                    throw new ValidationException("提交的条码状态有变更，请刷新页面后重新扫描".L10N());
                labelData.ChildSoSnIdList = soSns.Select(p => p.Id).ToList();
                labelData.Qty = label.Qty;
            }
            else
            {
                // A single label must itself be an uncollected, unshipped serial on an
                // international order; the quantity then comes from that serial row.
                var sos = Query<ShippingOrderSn>().LeftJoin<ShippingOrder>((a, b) => a.ShippingOrderId == b.Id).Where<ShippingOrder>((a, b) => a.SN == labelNo && b.OrderType == ShippingOrderType.International && a.IsCollect == false && a.IsShipment == false).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
                if (sos == null)
                    throw new ValidationException("提交的条码状态有变更，请刷新页面后重新扫描".L10N());
                labelData.Id = sos.Id;
                labelData.Qty = sos.Qty;
            }

            //检查需求单是否存在
            PackingRequireBill bill = Query<PackingRequireBill>().Where(p => p.Id == billId).FirstOrDefault();

            // One list of serial row ids drives the collect update, the label records and the
            // quantity refresh, whatever the label type.
            var detailIds = new List<double>();
            if (labelData.IsOutBox)
                detailIds = labelData.ChildSoSnIdList;
            else
                detailIds.Add(labelData.Id);

            using (SingleTransactionScope trans = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {
                int updateSnCount = 0;
                // The update runs in batches of 1000 ids, so 1500 ids become batches of 1000 and
                // 500 whose affected counts add up to 1500.
                detailIds.SplitDataExecute(tmpIds =>
                {
                    updateSnCount += DB.Update<ShippingOrderSn>()
                      .Set(p => p.IsCollect, true).Set(p => p.IsDeliveryPacking, true).Set(p => p.RePackingNo, bill.No)
                      .Where(p => tmpIds.Contains(p.Id) && p.IsCollect == false).Execute();
                }, 1000);

                // Only rows still uncollected are counted. If a concurrent submit claimed any
                // serial first, the totals differ and the exception rolls back the rows this call
                // did flag.
                if (updateSnCount != detailIds.Count())
                    throw new ValidationException("提交的条码状态有变更，请刷新页面后重新扫描".L10N());

                //校验是否为需求单中待装车的箱号
                List<PackingRequireBoxDetail> boxList = ValidateLabelInRequireBill(label, billId);

                // The box must be one that ValidateLabelInRequireBill returned for this label and
                // bill; otherwise the client's box id is stale.
                PackingRequireBoxDetail thisBox = boxList.Where(p => p.Id == boxData.BoxId).FirstOrDefault();
                if (thisBox == null) throw new ValidationException("扫描的信息存在变动，请清空页面重新扫描".L10N());

                // The capacity check and the full-box send below use the carton's room as the
                // server works it out, not the value the client sent.
                boxData.Qty = thisBox.BoxQty;
                // For example, a label of 25 cannot go into a carton with room for 20.
                if (labelData.Qty > boxData.Qty) throw new ValidationException("标签数量{0}不能大于纸箱的可装数量{1}".L10nFormat(labelData.Qty, boxData.Qty));

                EntityList<PackingRequireBoxDetailLabel> saveList = new EntityList<PackingRequireBoxDetailLabel>();

                // One box-detail label is created per serial, so an outer package of 10 children
                // yields 10 records under the same carton.
                foreach (double soSnId in detailIds)
                {
                    PackingRequireBoxDetailLabel boxLabel = new PackingRequireBoxDetailLabel()
                    {
                        PackingRequireBoxDetailId = boxData.BoxId,
                        ShippingOrderSnId = soSnId
                    };

                    saveList.Add(boxLabel);
                }
                RF.Save(saveList);

                //需求单明细更新std_packing_qty
                var updateReqItem = UpdateRequireItemsPackingQty(detailIds, thisBox.PackingRequireDetailId, false);

                //检查需求单纸箱状态
                var packingState = UpdateRequireItemsBoxState(updateReqItem, boxData.BoxId, bill.BoxDetailList);
                // The bill update is built here and run once below, so PackingState and the
                // optional TmsNo are written in one statement.
                var updateRequireBill = DB.Update<PackingRequireBill>().Set(p => p.PackingState, packingState);

                //下发txm给物流
                string tmsNo = string.Empty;
                //若满箱，则下发txm给物流
                if (labelData.Qty == boxData.Qty)
                {
                    // The carton is sent on only when the label fills its server-side room
                    // exactly, e.g. 20 into 20; 12 into 20 sends nothing and leaves TmsNo
                    // untouched.
                    tmsNo = SendToShipmentPackingBill(boxData.BoxId);
                }
                if (tmsNo.IsNotEmpty())
                    updateRequireBill.Set(p => p.TmsNo, tmsNo);

                updateRequireBill.Where(p => p.Id == bill.Id).Execute();

                UpdateSoRePackingState(detailIds);

                // The extra unbind call is made only for single serial labels, passing the serial
                // and, if present, its package number.
                if (isUnbind && labelData.IsOutBox == false)
                {
                    List<string> strings = new List<string>() { labelData.Sn };
                    var packingNos = new List<string>();
                    if (labelData.PackageNo.IsNotEmpty())
                        packingNos.Add(labelData.PackageNo);
                    AppRuntime.Service.Resolve<ShipmentController>().UnbindLabels(packingNos, strings);
                }
                // The collect flags, new label records, quantity and state updates and the unbind
                // call all commit together here.
                trans.Complete();
            }
        }

        #endregion
        #endregion
    }
}
