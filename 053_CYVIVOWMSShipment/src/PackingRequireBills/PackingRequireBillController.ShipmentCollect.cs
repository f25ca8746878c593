/*
 * Handles outbound collection for a packing requirement bill through two API operations.
 * SubmitCollectingData first checks that, for each item, the quantity already collected plus this
 * submit's scanned quantity stays within the requirement. Then, in one WMS transaction, it marks
 * the scanned serial records as collected and links them to the box. In the same transaction it
 * updates the carton spec, the requirement detail and bill states, the shipping orders and the
 * shipment plans, and can optionally unbind labels. QueryBoxScan treats a keyword first as a
 * packing label, then as a box number, then as a shipping order number. It groups the box label
 * links it finds by package or serial number and box.
 */
using CYVIVO.Api;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Rbac;
using CYVIVO.WMS.Shipment.Interfaces;
using CYVIVO.WMS.Shipment.PackingRequireBills.Datas;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CYVIVO.WMS.Shipment.PackingRequireBills
{
    public partial class PackingRequireBillController
    {
        /// <summary>
        /// 出库采集提交
        /// </summary>
        [ApiService("国际出库采集：提交")]
        public virtual InterOutCollectData SubmitCollectingData(InterOutCollectData data, bool isUnbind)
        {
            //检查是否有集货数据
            if (data.CollectingDataList.Count() <= 0)
                throw new ValidationException("尚未进行出库采集，不可提交".L10N());

            //检查物料的集货总量是否小于需求量
            foreach (var collectedData in data.CollectedDataList)
            {
                // Starts from the item's already collected quantity and adds every scanned
                // quantity for the same item. For example, collected 6 plus scans of 3 and 2
                // against a requirement of 10 gives 11, so the submit is rejected.
                var collectedQty = collectedData.CollectedQty;
                var collectings = data.CollectingDataList.Where(p => p.ItemId == collectedData.ItemId);
                if (collectings.Count() > 0)
                {
                    collectedQty = collectedQty + collectings.Sum(p => p.Qty);
                }

                if (collectedQty > collectedData.RequireQty)//实际分配总量+本次集货数量>需求量
                {
                    throw new ValidationException("物料【{0}】需求数为{1},采集总数为{2}，不可提交".L10nFormat(collectedData.ItemCode, collectedData.RequireQty, collectedQty));
                }
            }
            //检查是否存在退箱
            ReverseOutBoxLabel(data);

            // Complete is called only at the end of this block, so any validation exception thrown
            // inside it leaves the status changes uncommitted.
            using (var ts = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {
                #region 变更状态为已集货
                var bill = RF.GetById<PackingRequireBill>(data.BillId);
                List<double> ids = data.CollectingDataList.Select(p => p.Id).ToList();

                // Ids are updated in batches and the affected row counts are summed across
                // batches. Only rows that are still not collected are changed, so a serial already
                // collected by another submit is not counted and the mismatch check below rejects
                // the request.
                int updateSnCount = 0;
                //修改条码为已集货状态
                ids.SplitDataExecute(tmpIds =>
                {
                    updateSnCount += DB.Update<ShippingOrderSn>()
                        .Set(p => p.IsCollect, true)
                        .Set(p => p.IsDeliveryPacking, true)
                        .Set(p => p.RePackingNo, bill.No)
                        .Where(p => tmpIds.Contains(p.Id) && p.IsCollect == false)
                        .Execute();

                });

                //检查条码是否有变更
                if (updateSnCount != ids.Count())
                    throw new ValidationException("提交的条码状态有变更，请刷新页面后重新扫描".L10N());


                // The box is read first so that the carton spec is only written when it differs
                // from the submitted one. The same spec is then copied to the requirement detail
                // that the box belongs to.
                var billBox = Query<PackingRequireBoxDetail>()
                    .Where(p => p.Id == data.BoxId)
                    .FirstOrDefault();

                //修改外箱包装信息
                if (billBox != null && billBox.CartonPackSpecificationId != data.CartonId)
                {
                    DB.Update<PackingRequireBoxDetail>()
                        .Set(p => p.CartonPackSpecificationId, data.CartonId)
                        .Where(p => p.Id == data.BoxId)
                        .Execute();

                    DB.Update<PackingRequireDetail>()
                      .Set(p => p.CartonPackSpecificationId, data.CartonId)
                      .Where(p => p.Id == billBox.PackingRequireDetailId)
                      .Execute();
                }


                //添加外箱的条码集合
                var blbldList = new EntityList<PackingRequireBoxDetailLabel>();//外箱的条码集合
                // Each scanned serial becomes a label link under the box. Its quantity is also
                // added to the in-memory collected totals, which the full-collection check below
                // and the returned data both rely on.
                foreach (var collecting in data.CollectingDataList)
                {
                    var blbld = new PackingRequireBoxDetailLabel()
                    {
                        PackingRequireBoxDetailId = data.BoxId,
                        ShippingOrderSnId = collecting.Id
                    };
                    blbldList.Add(blbld);

                    //从集货数据项中增加对应物料的已采集总数
                    data.CollectedDataList.Where(p => p.ItemId == collecting.ItemId)
                        .ForEach(e =>
                        {
                            e.CollectedQty = e.CollectedQty + collecting.Qty;
                        });

                }
                // All new label links are saved together in a single call.
                RF.Save(blbldList);


                //更新箱单明细，返回需求明细
                var billItem = UpdateRequireItemsPackingQty(ids, billBox.PackingRequireDetailId);
                //更新需求明细状态
                var boxs = Query<PackingRequireBoxDetail>().Where(p => p.PackingRequireBillId == data.BillId).ToList();
                // The state computed from the updated requirement detail and all boxes of the bill
                // becomes the bill's packing state below.
                var state = UpdateRequireItemsBoxState(billItem, data.BoxId, boxs);

                //check是否全部集货
                string tmsNo = string.Empty;
                // The box is sent to the shipment packing bill only when every item's collected
                // total equals its requirement. The number returned from that call is written as
                // TmsNo only if it is not empty; otherwise the bill keeps its existing value.
                if (data.CollectedDataList.All(p => p.RequireQty == p.CollectedQty))//全部集货
                {
                    tmsNo = SendToShipmentPackingBill(data.BoxId);
                }

                //更新箱单状态
                var billUp = DB.Update<PackingRequireBill>()
                    .Set(p => p.PackingState, state);

                if (tmsNo.IsNotEmpty())
                    billUp.Set(p => p.TmsNo, tmsNo);

                billUp.Where(p => p.Id == data.BillId).Execute();
                #endregion

                #region 修改SO的状态
                // Shipping order states are updated from the same set of serial ids that were
                // marked collected above.
                UpdateSoRePackingState(ids);
                #endregion

                #region 修改箱单对应的出货计划执行状态
                // The shipment plans tied to this bill are set to the execute state on every
                // submit, not only when everything has been collected.
                DB.Update<InterPackingPlans.InterPackingPlan>()
                    .Set(p => p.InterPackingPlanState, InterPackingPlans.InterPackingPlanState.Execute)
                    .Where(p => p.PackingRequireBillId == data.BillId)
                    .Execute();
                #endregion



                //解绑箱标和箱内码条码/外箱和箱标之间的条码绑定关系
                if (isUnbind)
                {
                    // Every scanned serial is passed as a pallet. Only serials that have a package
                    // number and did not come from an outer box are also passed as cartons.
                    var pallets = data.CollectingDataList.Select(p=>p.Sn).ToList();
                    var cartons = data.CollectingDataList.Where(p => p.PackageNo.IsNotEmpty() && p.IsFromOutBox == false).Select(p => p.Sn).ToList();
                    AppRuntime.Service.Resolve<ShipmentController>().UnbindLabels(cartons,pallets);
                }

                ts.Complete();
            }
            // The scan list is cleared only after the transaction completes, so the caller
            // receives the updated collected totals with no pending scans left.
            data.CollectingDataList.Clear();
            return data;
        }



        /// <summary>
        /// 国际出库-查询扫描
        /// </summary>
        [ApiService("国际出库采集：查询扫描")]
        public virtual List<QueryBoxLabelData> QueryBoxScan(string keyword)
        {
            var blbld = new EntityList<PackingRequireBoxDetailLabel>();//结果集
            // The first packing label whose number contains the keyword decides the lookup. A
            // partial match is enough, so the keyword need not be a full label number.
            CYVIVO.Packages.ItemLabels.PackingLabel label = Query<CYVIVO.Packages.ItemLabels.PackingLabel>()
                .Where(p => p.No.Contains(keyword))
                .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            
            if (label != null)
            {
                // For labels of this fixed packing type name, a label without a package number is
                // matched on a serial equal to the keyword. A label with a package number is
                // matched on every label in the same package.
                if (label.PackingTypeName == "主单位")
                {
                    if (label.PackageNo.IsNullOrEmpty())
                        blbld = Query<PackingRequireBoxDetailLabel>().LeftJoin<ShippingOrderSn>((a, b) => a.ShippingOrderSnId == b.Id)
                            .Where<ShippingOrderSn>((a, b) => b.SN == keyword)
                            .ToList(new EagerLoadOptions().LoadWithViewProperty());
                    else
                    {
                        var sns = Query<CYVIVO.Packages.ItemLabels.PackingLabel>()
                            .Where(p => p.PackageNo == label.PackageNo)
                            .Select(p => p.No)
                            .ToList<string>();
                        blbld = Query<PackingRequireBoxDetailLabel>().LeftJoin<ShippingOrderSn>((a, b) => a.ShippingOrderSnId == b.Id)
                            .Where<ShippingOrderSn>((a, b) => sns.Contains(b.SN))
                            .ToList(new EagerLoadOptions().LoadWithViewProperty());
                    }
                }
                else
                {
                    // For any other packing type, the label is treated as a package, and the links
                    // of all labels whose package number equals its number are returned.
                    var sns = Query<CYVIVO.Packages.ItemLabels.PackingLabel>()
                        .Where(p => p.PackageNo == label.No)
                        .Select(p => p.No)
                        .ToList<string>();
                    blbld = Query<PackingRequireBoxDetailLabel>().LeftJoin<ShippingOrderSn>((a, b) => a.ShippingOrderSnId == b.Id)
                        .Where<ShippingOrderSn>((a, b) => sns.Contains(b.SN))
                        .ToList(new EagerLoadOptions().LoadWithViewProperty());
                }
            }

            // If the label lookup found no links, the keyword is next tried as a box number.
            if (blbld.Count() <= 0)
            {
                blbld = Query<PackingRequireBoxDetailLabel>().LeftJoin<PackingRequireBoxDetail>((a, b) => a.PackingRequireBoxDetailId == b.Id)
                    .Where<PackingRequireBoxDetail>((a, b) => b.No == keyword)
                    .ToList(new EagerLoadOptions().LoadWithViewProperty());
            }

            // As the last fallback, the keyword is matched against the shipping order number of
            // each linked serial.
            if (blbld.Count() <= 0)
            {
                blbld = Query<PackingRequireBoxDetailLabel>().LeftJoin<ShippingOrderSn>((a, b) => a.ShippingOrderSnId == b.Id)
                    .LeftJoin<ShippingOrderSn, ShippingOrder>((c, d) => c.ShippingOrderId == d.Id)
                    .Where<ShippingOrderSn, ShippingOrder>((a, b, c) => c.No == keyword)
                    .ToList(new EagerLoadOptions().LoadWithViewProperty());
            }

            // The packing labels for all found serials are loaded in batches so that their package
            // numbers are known.
            var sourceSns = blbld.Select(p => p.Sn).ToList();
            var plabel = sourceSns.SplitContains((nos) =>
            {
                return Query<CYVIVO.Packages.ItemLabels.PackingLabel>()
                    .Where(p => nos.Contains(p.No))
                    .ToList();
            });

            var plabelDic = plabel.ToDictionary(p => p.No);

            var resultData = new Dictionary<string, QueryBoxLabelData>();

            foreach (var item in blbld)
            {
                // A serial that belongs to a package is reported under its package number, so the
                // contents of a package roll up into a single row.
                var sn = item.Sn;
                if (plabelDic.TryGetValue(item.Sn, out var sourceSn))
                {
                    if (sourceSn.PackageNo.IsNotEmpty())
                        sn = sourceSn.PackageNo;
                }


                // Rows are keyed by number followed by box number. For example, serials A and B in
                // package P and box X, with quantities 1 and 2, give one row P in X with quantity
                // 3. The Id and item fields come from the first serial seen.
                if (resultData.TryGetValue(sn + item.BoxNo, out var resultData1))
                {
                    resultData1.Qty += item.Qty;
                    resultData[sn + item.BoxNo] = resultData1;
                }
                else
                {
                    resultData1 = new()
                    {
                        Id = item.Id,
                        No = sn,
                        BillNo = item.BillNo,
                        BoxNo = item.BoxNo,
                        ItemCode = item.ItemCode,
                        ItemId = item.ItemId,
                        ItemName = item.ItemName,
                        Qty = item.Qty,
                        UnitCode = item.UnitCode,
                    };
                    resultData.Add(sn + item.BoxNo, resultData1);
                }
            }

            return resultData.Select(p => p.Value).ToList();

        }

    }
}
