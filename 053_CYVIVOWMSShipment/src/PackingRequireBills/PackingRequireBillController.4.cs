using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core.Common;
using CYVIVO.Resources;
using CYVIVO.Domain;
using CYVIVO.Domain.DbQueryer;
using CYVIVO.Domain.Validation;
using CYVIVO.Base;
using CYVIVO.Data;
using CYVIVO.WMS.Shipment.PackingRequireBills;
using CYVIVO.WMS.Common;
using CYVIVO.Core.Items;
using CYVIVO.Common;
using System.Security.Cryptography;
using CYVIVO.WMS.Shipment.PackingRequireBills.Datas;
using CYVIVO.Core.Rbac;
using CYVIVO.Api;
using CYVIVO.EventMessages;

namespace CYVIVO.WMS.Shipment.PackingRequireBills
{
    /// <summary>
    /// 装箱单对外接口
    /// </summary>
    public partial class PackingRequireBillController : DomainController
    {
        #region 国际出库采集（扫序列号）
        /// <summary>
        /// 国际出库采集（扫序列号）：提交
        /// </summary>
        /// <param name="billId"></param>
        /// <param name="labelData"></param>
        /// <param name="boxData"></param>
        [ApiService("国际出库采集（扫序列号）：提交")]
        public virtual void IOCS_Submit(double billId, CollectingData labelData, IOCS_BoxData boxData, bool isUnbind)
        {
            var label = Query<PackingLabelEx>().Where(p => p.No == labelData.Sn).FirstOrDefault();
            if (label == null)
                throw new ValidationException("标签条码{0}不存在".L10nFormat(labelData.Sn));
            if (labelData.Qty > boxData.Qty)
                throw new ValidationException("标签数量{0}不能大于纸箱的可装数量{1}".L10nFormat(labelData.Qty, boxData.Qty));
            var bill = Query<PackingRequireBill>().Where(p => p.Id == billId).FirstOrDefault();
            var snIds = new List<double>();
            // An outer-box label submits all of its child serials. A single label submits only its
            // own id.
            if (labelData.IsOutBox)
                snIds = labelData.ChildSoSnIdList;
            else
                snIds.Add(labelData.Id);

            // Nothing is committed unless every step reaches ts.Complete(). A throw from any check
            // below therefore also undoes the serial updates already made in this scope.
            using (var ts = DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
            {
                var updateSnCount = 0;
                snIds.SplitDataExecute(tmpIds =>
                {
                    // Only serials not yet collected are updated, in batches of 1000. A serial
                    // already collected elsewhere, or an id listed twice, leaves the count below
                    // snIds.Count, and the check below throws.
                    updateSnCount += (int)DB.Update<ShippingOrderSn>().Set(p => p.IsCollect, true)
                .Set(p => p.IsDeliveryPacking, true)
                .Set(p => p.RePackingNo, bill.No)
                .Where(p => tmpIds.Contains(p.Id) && p.IsCollect == false)
                .Execute();
                }, 1000);
                //校验条码是否可提交
                if (updateSnCount != snIds.Count())
                    throw new ValidationException("提交的条码状态有变更，请刷新页面后重新扫描".L10N());
                // This runs after the serial update, so a failure here still rolls that update
                // back.
                var items = ValidateLabelInRequireBill(label, billId);
                // The chosen box must still have room (BoxQty > 0) under this bill for the label's
                // item. Otherwise it is missing from the list.
                var boxRt = items.Where(p => p.Id == boxData.BoxId).FirstOrDefault();
                //必须有物料清单
                if (boxRt == null)
                    throw new ValidationException("扫描的信息存在变动，请清空页面重新扫描".L10N());
                var list = new EntityList<PackingRequireBoxDetailLabel>();
                foreach (var id in snIds)
                {
                    var boxLabel = new PackingRequireBoxDetailLabel()
                    {
                        PackingRequireBoxDetailId = boxData.BoxId,
                        ShippingOrderSnId = id
                    };
                    list.Add(boxLabel);
                }
                // One link row per serial, all bound to the selected box.
                RepositoryFactory.Save(list);
                //数量更新
                var detailItems = UpdateRequireItemsPackingQty(snIds, boxRt.PackingRequireDetailId, false);
                // The bill-level packing state comes from the detail items just updated, and is
                // written back to the bill.
                var packingState = UpdateRequireItemsBoxState(detailItems, boxData.BoxId, bill.BoxDetailList);
                DB.Update<PackingRequireBill>().Set(p => p.PackingState, packingState)
                .Where(p => p.Id == bill.Id).Execute();
                UpdateSoRePackingState(snIds);
                //解绑套标
                if (isUnbind && !labelData.IsOutBox)
                {
                    // Unbinding applies only to a single serial label. The package number is
                    // passed only when it is present.
                    var snList = new List<string>() { labelData.Sn };
                    var packageNos = new List<string>();
                    if (labelData.PackageNo.IsNotEmpty())
                        packageNos.Add(labelData.PackageNo);
                    AppRuntime.Service.Resolve<Interfaces.ShipmentController>().UnbindLabels(packageNos, snList);
                }
                ts.Complete();
            }
        }
        #endregion

        #region 装箱校验
        /// <summary>
        /// 标签绑定装箱明细
        /// </summary>
        /// <param name="label"></param>
        /// <param name="billId"></param>
        /// <returns></returns>
        public virtual List<PackingRequireBoxDetail> ValidateLabelInRequireBill(PackingLabelEx label, double billId)
        {
            var items = Query<RequireDetailItem>()
                .LeftJoin<PackingRequireDetail>((a, b) => a.PackingRequireDetailId == b.Id)
                .LeftJoin<PackingRequireDetail, PackingRequireBill>((c, d) => c.PackingRequireBillId == d.Id)
                .Where<PackingRequireBill>((e, f) => f.Id == billId && e.ItemId == label.ItemId).ToList()
                .Where(p => p.PackingRequireDetailId > 0&&p.PackingRequireDetail.PackingRequireBill!=null).AsEntityList();

            if (items.Count() <= 0)
                throw new ValidationException("扫描的物料/BOM版本在装箱单里面不存在，请重新扫描！".L10N());
            var idsRt = items.Select(p => p.PackingRequireDetailId).Distinct().ToList();
            var itemDic = items.GroupBy(p => p.PackingRequireDetailId).ToDictionary(k => k.Key, s => s.Sum(q => q.Qty));

            var boxs = idsRt.SplitContains(p =>
            {
                return Query<PackingRequireBoxDetail>()
                    .Where(q => p.Contains(q.PackingRequireDetailId)).ToEntityList();
            });
            var idList = boxs.Select(p => p.Id).ToList();
            // Box ids are queried in batches, and labels are summed per box.
            var labels = idList.SplitContains(p => { return Query<PackingRequireBoxDetailLabel>().Where(q => p.Contains(q.PackingRequireBoxDetailId)).ToEntityList(); });
            var labelDic = labels.GroupBy(p => p.PackingRequireBoxDetailId).ToDictionary(k => k.Key, s => s.Sum(q => q.Qty));
            foreach (var tmp in boxs)
            {
                itemDic.TryGetValue(tmp.PackingRequireDetailId, out var itemQty);
                labelDic.TryGetValue(tmp.Id, out var boxQty);
                // Remaining room is the item quantity summed over the whole detail, minus the
                // label quantity already in this box. For example, items of 10 and 5 with labels
                // of 12 give 3. A box with no labels counts 0 through the TryGetValue default.
                tmp.BoxQty = itemQty - boxQty;
            }
            var boxList = boxs.Where(p => p.BoxQty > 0).ToList();
            if (boxList.Count() <= 0)
                throw new ValidationException("物料【{0}】已全部装箱，无需再装箱，请确认！".L10nFormat(label.Item.Code));
            return boxList;
        }
        #endregion

        #region 装箱-纸箱扫描物料
        #region 获取箱号

        /// <summary>
        /// 获取新增纸箱条码
        /// </summary>
        /// <returns></returns>
        [ApiService("获取新增纸箱条码")]
        public virtual string GetPackingRequireBoxNo()
        {
            // Requests exactly one new number. The result is null if none is returned.
            return GetPackingRequireBoxDetailNos(1).FirstOrDefault();
        }
        #endregion
        #region 扫描箱号

        /// <summary>
        /// 国际装箱（挪物料）：扫描原纸箱条码
        /// </summary>
        /// <param name="no">原纸箱条码</param>
        [ApiService("国际装箱（挪物料）：扫描原纸箱条码")]
        public virtual ScanCartonNoData ScanCartonBoxNo([ApiParameter("原纸箱条码")]string no,[ApiParameter("是否已装箱")]bool isBoxed)
        {
            var box = this.Query<PackingRequireBoxDetail>().Where(p => p.No == no)
                 .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            if (box == null) throw new ValidationException("扫描的纸箱条码不存在！".L10N());
            //装箱单对应物料箱单明细
            var requireItems = Query<RequireDetailItem>()
                .Where(p => p.PackingRequireDetailId == box.PackingRequireDetailId).ToList();
            //非绑定中状态且装箱单无物料，不允许装箱;
            if (box.PackingState != PackingState.Binding
                && box.PackingState != PackingState.BindConfirm)
                throw new ValidationException("该纸箱对应的装箱单状态不为绑定中/绑定确认！".L10N());
            if (requireItems.Count() <= 0)
                throw new ValidationException("扫描原纸箱条码不存在物料清单，请重新扫描！".L10N());
            //已装箱时不允许扫描未使用的纸箱
            if (box.BoxState == default(BoxState) && isBoxed)
                throw new ValidationException("请扫描使用中或已使用的纸箱条码！".L10N());
            var labelRtList = this.Query<PackingRequireBoxDetailLabel>().Where(p => p.PackingRequireBoxDetailId == box.Id)
                .ToList(new EagerLoadOptions().LoadWithViewProperty());
            var labelQty = labelRtList.Sum(p => p.Qty);
            // Available quantity is the detail's total BoxQty minus the label quantity already in
            // this box. For example, 20 - 8 gives 12.
            var boxQty = requireItems.Sum(p => p.BoxQty) - labelQty;
            //当前纸箱绑定数量必须大于0
            if (!isBoxed && boxQty <= 0)
                throw new ValidationException("该纸箱无可装箱数已装满！".L10N());
            if (!isBoxed && box.BoxState == BoxState.Finish)
                throw new ValidationException("请扫描未使用或使用中的纸箱条码！".L10N());
            var model = new ScanCartonNoData()
            {
                BoxId = box.Id,
                BoxNo = box.No,
                BillId=box.PackingRequireBillId,
                CartonId = (double)box.CartonPackSpecificationId,
                CartonCode = box.CartonPackSpecification?.Code,
                CartonName = box.CartonPackSpecification?.Item?.Name,
                MarkNo = box.MarkNo,
                BoxQty = boxQty,
                RequireDetailId = box.PackingRequireDetailId,
                CustomerName = box.PackingRequireBill?.Customer?.Name,
                BillNo = box.PackingRequireBill?.No,
            };
            return model;
        }
        #endregion
        #region 物料转移装箱

        /// <summary>
        /// 国际装箱（挪物料）：扫描目标纸箱条码
        /// </summary>
        /// <param name="boxData">原纸箱信息</param>
        /// <param name="no">目标纸箱条码</param>
        [ApiService("国际装箱（挪物料）：扫描目标纸箱条码")]
        public virtual ScanCartonNoData ScanTargetCartonBoxNo([ApiParameter("原纸箱信息")]ScanCartonNoData boxData, [ApiParameter("目标纸箱条码")]string no)
        {
            var box = this.Query<PackingRequireBoxDetail>().Where(p => p.No == no).FirstOrDefault();
            if (box == null) throw new ValidationException("该纸箱条码不存在！".L10N());
            // The bill is compared before identity, so a box from another bill is reported as such
            // even when the ids differ.
            if (box.PackingRequireBillId != boxData.BillId) throw new ValidationException("原纸箱与目标纸箱必须是同一箱单！".L10N());
            if (box.Id == boxData.BoxId) throw new ValidationException("目标纸箱不能是原纸箱！".L10N());
            
            //装箱单对应物料箱单明细
            var requireItems = Query<RequireDetailItem>()
                .Where(p => p.PackingRequireDetailId == box.PackingRequireDetailId).ToList();
            var labelRtList = this.Query<PackingRequireBoxDetailLabel>().Where(p => p.PackingRequireBoxDetailId == box.Id)
                .ToList(new EagerLoadOptions().LoadWithViewProperty());
            var labelQty = labelRtList.Sum(p => p.Qty);
            // The target box has no state or capacity checks here, so this value may be zero or
            // negative.
            var boxQty = requireItems.Sum(p => p.BoxQty) - labelQty;

            var model = new ScanCartonNoData()
            {
                IsNew = false,
                BoxId = box.Id,
                BoxNo = box.No,
                BillId = box.PackingRequireBillId,
                CartonCode = box.CartonPackSpecification?.Code,
                CartonName = box.CartonPackSpecification?.Item?.Name,
                MarkNo = box.MarkNo,
                BoxQty = boxQty,
                RequireDetailId = box.PackingRequireDetailId
            };
            return model;
        }
        #endregion
        #endregion
    }
}
