using CYVIVO.Api;
using CYVIVO.Core.Resources;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.DataAccess;
using CYVIVO.Domain.Validation;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Resources;
using CYVIVO.WMS.BaseInterfaces.Shipment.PackingRequireBills;
using CYVIVO.WMS.BaseInterfaces.Shipment.ShippingOrders;
using CYVIVO.WMS.Shipment.InterPackingPlans;
using CYVIVO.WMS.Shipment.Interfaces;
using CYVIVO.WMS.Shipment.PackingRequireBills.Datas;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.WMS.Shipment.PackingRequireBills
{
    /// <summary>
    /// 打包管理领域服务控制器
    /// </summary>
    public partial class PackingRequireBillController : DomainController
    {
        /// <summary>
        /// 提交国际出库采集
        /// </summary>
        /// <param name="data">打包列表数据</param>
        /// <param name="isUnbind">是否解绑标签</param>
        /// <returns></returns>
        [ApiService("国际出库采集：提交")]
        public virtual InterOutCollectData SubmitCollectingData(InterOutCollectData data,bool isUnbind)
        {
            if (data.CollectingDataList.Count() <= 0)
                throw new ValidationException("尚未进行出库采集，不可提交".L10N());

            #region 验证采集数量
            // For each item, the quantity already packed plus all newly scanned quantities must
            // not exceed the requirement. For example, 8 packed plus scans of 3 and 1 gives 12,
            // which is rejected when 10 are required.
            foreach (var collectedData in data.CollectedDataList)
            {
                //已经打包数量
                decimal? cqty = collectedData.CollectedQty;
                IEnumerable<CollectingData> rs = data.CollectingDataList.Where(p => p.ItemId == collectedData.ItemId);
                if (rs.Count() > 0)
                {
                    cqty = cqty + rs.Sum(p => p.Qty);
                }
                // 已经打包数量 > 需求数量
                if (cqty > collectedData.RequireQty)
                {
                    throw new ValidationException("物料【{0}】需求数为{1},采集总数为{2}，不可提交".L10nFormat(collectedData.ItemCode, collectedData.RequireQty, cqty));
                }
            }
            #endregion

            ReverseOutBoxLabel(data);//解绑反向出货箱标签

            //执行刷新、保存功能
            using (var st = DbAccesserFactory.TransactionScope("WMS"))
            {
                PackingRequireBill bill = RF.GetById<PackingRequireBill>(data.BillId);


                List<double> drs = data.CollectingDataList.Select(p => p.Id).ToList();

                int updateSnCount = 0;
                drs.SplitDataExecute(tmpIds =>
                {
                    // Only rows still uncollected are updated, so a barcode already collected
                    // elsewhere, a missing id or a repeated id leaves the summed count below the
                    // number of submitted ids.
                    updateSnCount += (DB.Update<ShippingOrderSn>()
                        .Set(p => p.IsCollect, true)
                        .Set(p => p.IsDeliveryPacking, true)
                        .Set(p => p.RePackingNo, bill.No)
                        .Where(p => tmpIds.Contains(p.Id) && p.IsCollect == false))
                        .Execute();
                });
                // 判断提交的条码是否都更新成功了.
                if (updateSnCount != drs.Count())
                {
                    // Throwing here leaves the scope uncompleted, so every update made so far in
                    // this transaction is rolled back.
                    throw new ValidationException("提交的条码状态有变更，请刷新页面后重新扫描".L10N());
                }

                //更新包装规格
                var billBox = Query<PackingRequireBoxDetail>().Where(p => p.Id == data.BoxId).FirstOrDefault();
                // The carton specification is written only when it changes, and it is kept the
                // same on the box detail and on its requirement detail.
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

                //打包数量和标签对应
                var ctl = new EntityList<PackingRequireBoxDetailLabel>();
                foreach (CollectingData collecting in data.CollectingDataList)
                {
                    var dr = new PackingRequireBoxDetailLabel
                    {
                        PackingRequireBoxDetailId = data.BoxId,
                        ShippingOrderSnId = collecting.Id
                    };
                    ctl.Add(dr);

                    //更新需求单对应物料打包数量
                    data.CollectedDataList.Where(p => p.ItemId == collecting.ItemId)
                        .ForEach(e =>
                        {
                            // The in-memory totals are advanced so that the returned data shows
                            // the new packed quantities after the pending list is cleared.
                            e.CollectedQty = e.CollectedQty + collecting.Qty;
                        });
                }
                RepositoryFactory.Save(ctl);

                var requireItems =
                    UpdateRequireItemsPackingQty(drs, billBox.PackingRequireDetailId);
                //判断装箱是否完成
                var totalBoxs = Query<PackingRequireBoxDetail>().Where(p => p.PackingRequireBillId == data.BillId).ToList();
                // The box state is worked out after the labels and quantities above are written,
                // so it includes this submission.
                var state = UpdateRequireItemsBoxState(requireItems, data.BoxId, totalBoxs);
                var updateBill =
                    DB.Update<PackingRequireBill>()
                        .Set(p => p.PackingState, state)
                        .Where(p => p.Id == data.BillId);
                updateBill.Execute();

                UpdateSoRePackingState(drs);
                DB.Update<CYVIVO.WMS.Shipment.InterPackingPlans.InterPackingPlan>()
                    .Set(p => p.InterPackingPlanState, InterPackingPlanState.Execute)
                    .Where(p => p.PackingRequireBillId == data.BillId)
                    .Execute();

                if (isUnbind)
                {
                    var sns = data.CollectingDataList.Select(p => p.Sn).ToList();
                    // Every scanned barcode is unbound, but a package number is passed on only for
                    // barcodes that have one and did not come from an outbound box.
                    var boxSns = data.CollectingDataList.Where(p => p.PackageNo.IsNotEmpty() && p.IsFromOutBox == false).Select(p => p.Sn).ToList();

                    // 将物料标签解绑
                    AppRuntime.Service.Resolve<ShipmentController>().UnbindLabels(boxSns, sns);
                }
                // Until this is called, disposing the scope discards the serial, box, bill and
                // plan updates.
                st.Complete();
            }
            // This is only reached after a successful commit, so the caller gets back an empty
            // pending list only when the barcodes were saved.
            data.CollectingDataList.Clear();//采集数据-parmasdata

            return data;
        }

        /// <summary>
        /// 查询采集箱条码
        /// </summary>
        /// <param name="keyword">箱条码</param>
        /// <returns>采集箱数据</returns>
        [ApiService("国际出库采集：查询扫描")]
        public virtual List<QueryBoxLabelData> QueryBoxScan(string keyword)
        {
            var ctl = new EntityList<PackingRequireBoxDetailLabel>();
            // This is a substring match, so the first label whose number contains the keyword is
            // used.
            var label = Query<PackingLabel>()
                .Where(p => p.No.Contains(keyword)).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            if (label != null)
            {
                // A main-unit label stands for itself, or for all labels sharing its package when
                // it has one. Any other label is a package, so its children carry its number as
                // PackageNo.
                if (label.PackingTypeName == "主单位")
                {
                    if (label.PackageNo.IsNullOrEmpty())
                        ctl = Query<PackingRequireBoxDetailLabel>()
                            .LeftJoin<ShippingOrderSn>((a, b) => a.ShippingOrderSnId == b.Id)
                            .Where((a, b) => b.SN == keyword)
                            .ToList(new EagerLoadOptions().LoadWithViewProperty());
                    else
                    {
                        var sns = Query<PackingLabel>().Where(p => p.PackageNo == label.PackageNo).Select(p => p.No).ToList<string>().ToList();
                        ctl = Query<PackingRequireBoxDetailLabel>()
                            .LeftJoin<ShippingOrderSn>((a, b) => a.ShippingOrderSnId == b.Id)
                            .Where((a, b) => sns.Contains(b.SN))
                            .ToList(new EagerLoadOptions().LoadWithViewProperty());
                    }
                }
                else
                {
                    var sns = Query<PackingLabel>().Where(p => p.PackageNo == label.No).Select(p => p.No).ToList<string>().ToList();
                    ctl = Query<PackingRequireBoxDetailLabel>()
                        .LeftJoin<ShippingOrderSn>((a, b) => a.ShippingOrderSnId == b.Id)
                        .Where((a, b) => sns.Contains(b.SN))
                        .ToList(new EagerLoadOptions().LoadWithViewProperty());
                }
            }
            // Box number and then shipping order number are tried only when the earlier lookups
            // found nothing.
            if (ctl.Count() <= 0)
            {
                //按装箱箱码查询
                ctl = Query<PackingRequireBoxDetailLabel>()
                    .LeftJoin<PackingRequireBoxDetail>((a, b) => a.PackingRequireBoxDetailId == b.Id)
                    .Where((a, b) => b.No == keyword)
                    .ToList(new EagerLoadOptions().LoadWithViewProperty());
            }

            if (ctl.Count() <= 0)
            {
                //按出货单号查询
                ctl = Query<PackingRequireBoxDetailLabel>()
                    .LeftJoin<ShippingOrderSn>((a, b) => a.ShippingOrderSnId == b.Id)
                    .LeftJoin<ShippingOrderSn, ShippingOrder>((c, d) => c.ShippingOrderId == d.Id)
                    .Where((a, b, c) => c.No == keyword)
                    .ToList(new EagerLoadOptions().LoadWithViewProperty());
            }

            var dic = ctl.Select(p => p.Sn).ToList();
            var drs = dic.SplitContains(nos =>
            {
                return Query<PackingLabel>().Where(p => nos.Contains(p.No)).ToList();
            });
            // A duplicate label number here makes ToDictionary throw.
            var drDic = drs.ToDictionary(p => p.No);
            var dicList = new Dictionary<string, QueryBoxLabelData>();
            string no;
            PackingLabel rr;
            QueryBoxLabelData boxData;
            foreach (PackingRequireBoxDetailLabel dr in ctl)
            {
                no = dr.Sn;
                // Labels that belong to a package are shown under the package number instead of
                // their own.
                if (drDic.TryGetValue(dr.Sn, out rr))
                {
                    if (rr.PackageNo.IsNotEmpty())
                        no = rr.PackageNo;
                }//-if

                // Rows are merged per package or label and box, with quantities summed. Two labels
                // in package P1 in box B1, with quantities 5 and 3, give one row P1 with a
                // quantity of 8.
                if (dicList.TryGetValue(no + dr.BoxNo, out boxData))
                {
                    boxData.Qty += dr.Qty;
                    dicList[no + dr.BoxNo] = boxData;
                }//-if
                else
                {
                    // The merged row keeps the Id of the first label seen.
                    boxData = new QueryBoxLabelData
                    {
                        Id = dr.Id,
                        No = no,
                        BillNo = dr.BillNo,
                        BoxNo = dr.BoxNo,
                        ItemCode = dr.ItemCode,
                        ItemId = dr.ItemId,
                        ItemName = dr.ItemName,
                        Qty = dr.Qty,
                        UnitCode = dr.UnitCode
                    };
                    dicList.Add(no + dr.BoxNo, boxData);
                }//-else
            }//-foreach

            var datas = dicList.Select(p => p.Value).ToList();
            return datas;
        }
    }
}
