/*
 * Moves scanned serial-number labels from one carton to another inside a packing bill. It checks
 * the input, loads the serials, their box links and the bill, and works out how much each carton
 * can still hold. If the target carton is new, it creates a detail line and a box after the
 * highest existing StartAt. Item lines are then moved group by group, emptied source lines are
 * removed, and the remaining details are renumbered. Every change is saved in one "WMS"
 * transaction, followed by the serial, box state, order state and label unbind updates.
 */
using CYVIVO.Api;
using CYVIVO.Common;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Services;
using CYVIVO.WMS.Shipment.Interfaces;
using CYVIVO.WMS.Shipment.PackingRequireBills.Datas;
using CYVIVO.WMS.Shipment.ShippingBoxs;
using System.Data;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Collections.Generic;
using CYVIVO.Data.Transaction;


namespace CYVIVO.WMS.Shipment.PackingRequireBills
{
    /// <summary>
    /// 装箱单API服务
    /// </summary>
    public partial class PackingRequireBillController : DomainController
    {

        /// <summary>
        /// 国际装箱（挪物料）：提交
        /// </summary>
        /// <param name="cartonNoData">原纸箱信息</param>
        /// <param name="toCartonNoData">目标纸箱信息</param>
        /// <param name="labels">扫描明细</param>
        /// <param name="isBoxed">是否已装箱</param>
        /// <returns></returns>
        [ApiService("国际装箱（挪物料）：提交")]
        public virtual void SubmitMoveItemDatas([ApiParameter("原纸箱信息")]ScanCartonNoData cartonNoData,
            [ApiParameter("目标纸箱信息")]ScanCartonNoData toCartonNoData, 
            [ApiParameter("扫描明细")]List<ScanLabelNoData> labels, 
            [ApiParameter("是否已装箱")]bool isBoxed)
        {
            // Each ValidationException below is thrown before the transaction opens, so a rejected
            // request saves nothing.
            if (cartonNoData == null)
                throw new ValidationException(StringExtension.L10N(("原纸箱信息为空，不可提交")));
            if (toCartonNoData == null)
                throw new ValidationException(StringExtension.L10N(("目标纸箱信息为空，不可提交")));
            if (!(labels.Count() > 0))
                throw new ValidationException(StringExtension.L10N(("扫描明细为空，不可提交")));

            List<string> labelNos = labels.Select(p => p.Sn).ToList();
            // Loads the serial records whose SN matches a scanned label; quantities moved at box
            // level come from these records, not from the labels.
            EntityList<ShippingOrderSn> shippingOrderSns = this.Query<ShippingOrderSn>().Where(p => labelNos.Contains(p.SN)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            EntityList<PackingRequireBoxDetailLabel> boxDetailLabel = new EntityList<PackingRequireBoxDetailLabel>();
            // For an unboxed move, new link rows are built that point at the source box. For a
            // boxed move, the existing links of the source box are loaded, filtered by scanned SN.
            // Both sets are repointed to the target box before saving.
            if (!isBoxed)
            {
                foreach (var item in shippingOrderSns)
                {
                    var label = new PackingRequireBoxDetailLabel()
                    {
                        PackingRequireBoxDetailId = cartonNoData.BoxId,
                        ShippingOrderSnId = item.Id
                    };
                    boxDetailLabel.Add(label);
                }
            }
            else
            {
                boxDetailLabel = this.Query<PackingRequireBoxDetailLabel>().Where(p => p.PackingRequireBoxDetailId == cartonNoData.BoxId && labelNos.Contains(p.ShippingOrderSn.SN)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            }

            PackingRequireBill rackingRequireBill = this.Query<PackingRequireBill>().Where(p => p.Id == cartonNoData.BillId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            // The next free box number is this maximum plus one; for example, with StartAt values
            // 1 to 4 a new carton gets 5.
            int nowMaxStartAt = rackingRequireBill.DetailList.Max(p => p.StartAt);

            var cartonReqDtl = rackingRequireBill.DetailList.FirstOrDefault(p => p.Id == cartonNoData.RequireDetailId);
            var cartonboxDtl = rackingRequireBill.BoxDetailList.FirstOrDefault(p => p.Id == cartonNoData.BoxId);

            var cartonreqDtlItems = this.Query<RequireDetailItem>().Where(p => p.PackingRequireDetailId == cartonNoData.RequireDetailId).ToList();

            // The key pairs item id with BOM number, in the same format as the label keys built
            // from ItemId and LotAtt08 below. ToDictionary throws if two source lines share an
            // item and BOM.
            Dictionary<string, RequireDetailItem> requireDetailItemDic = cartonreqDtlItems.ToDictionary(p => p.ItemId + "_" + p.BomNumber);

            Dictionary<string, decimal> installItemQtyDic = new Dictionary<string, decimal>();
            var boxDetailLabelDatas = GetBoxDetailLabelDatas(cartonNoData.BoxId);
            if (boxDetailLabelDatas != null && boxDetailLabelDatas.Count > 0)
            {
                // Sums the quantity already recorded in the source box for each item and BOM key.
                installItemQtyDic = boxDetailLabelDatas.GroupBy(p => p.ItemId + "_" + p.LotAtt08).ToDictionary(p => p.Key, p => p.Sum(e => e.Qty));
            }

            decimal requireDetailItemBoxQty = cartonreqDtlItems.Sum(p => p.BoxQty);
            decimal boxDetailLabelItemQty = boxDetailLabelDatas.Sum(p => p.Qty);
            // Remaining source capacity is the planned BoxQty of its item lines minus the quantity
            // already recorded; for example, planned 10 + 5 with 12 recorded leaves 3.
            cartonboxDtl.BoxQty = requireDetailItemBoxQty - boxDetailLabelItemQty;

            decimal shippingOrderSnQty = shippingOrderSns.Sum(p => p.Qty);
            //目标装箱单
            PackingRequireDetail toCartonReqDtl = rackingRequireBill.DetailList.FirstOrDefault(p => p.Id == toCartonNoData.RequireDetailId);
            PackingRequireBoxDetail toCartonboxDtl = rackingRequireBill.BoxDetailList.FirstOrDefault(p => p.Id == toCartonNoData.BoxId);
            var toreqDtlItems = this.Query<RequireDetailItem>().Where(p => p.PackingRequireDetailId == toCartonNoData.RequireDetailId).ToList();

            Dictionary<string, decimal> toInstallItemQtyDic = new Dictionary<string, decimal>();
            var toBoxDetailLabelDatas = GetBoxDetailLabelDatas(toCartonNoData.BoxId);
            if (toBoxDetailLabelDatas != null && toBoxDetailLabelDatas.Count > 0)
            {
                toInstallItemQtyDic = toBoxDetailLabelDatas.GroupBy(p => p.ItemId + "_" + p.LotAtt08).ToDictionary(p => p.Key, p => p.Sum(e => e.Qty));
            }
            // Uses the same capacity formula for an existing target box. A new carton gets its box
            // created below instead.
            if (toCartonboxDtl != null)
                toCartonboxDtl.BoxQty = toreqDtlItems.Sum(p => p.BoxQty) - toBoxDetailLabelDatas.Sum(p => p.Qty);
            if (toCartonNoData.IsNew)//目标纸箱：新建-新增“装箱清单”，“装箱清单明细”
            {
                // PackingNum is the total shown after the slash in MarkNo; for example, with
                // StartAt max 4 and PackingNum 4 the new box is numbered 5 and marked "5/5".
                rackingRequireBill.PackingNum = rackingRequireBill.PackingNum.GetValueOrDefault() + 1;  //装箱单打印记录
                CartonPackSpecification cartonPack = RF.GetById<CartonPackSpecification>(toCartonNoData.CartonId, new EagerLoadOptions().LoadWithViewProperty());
                //新增“装箱清单明细”
                toCartonReqDtl = new PackingRequireDetail();
                toCartonReqDtl.GenerateId();
                toCartonReqDtl.PackingRequireBillId = rackingRequireBill.Id;
                toCartonReqDtl.BoxDefinition = (nowMaxStartAt + 1).ToString();
                toCartonReqDtl.BoxQty = 1;
                toCartonReqDtl.StartAt = (nowMaxStartAt + 1);
                toCartonReqDtl.EndAt = (nowMaxStartAt + 1);
                toCartonReqDtl.CartonPackSpecificationId = cartonPack.Id;
                toCartonReqDtl.FullBubbleWeight = cartonPack.BubbleWeight.GetValueOrDefault();
                toCartonReqDtl.Weight = 0;
                toCartonReqDtl.IsCreateBox = true;
                //新增“装箱清单”
                toCartonboxDtl = new PackingRequireBoxDetail();
                toCartonboxDtl.GenerateId();
                toCartonboxDtl.BoxIndex = (nowMaxStartAt + 1);
                toCartonboxDtl.No = toCartonNoData.BoxNo;
                toCartonboxDtl.CartonPackSpecificationId = cartonPack.Id;
                toCartonboxDtl.BoxState = BoxState.Finish;
                // A new box starts with the total quantity of all scanned serials as its BoxQty.
                // The group loop only lowers BoxQty for existing cartons, so this value stays.
                toCartonboxDtl.BoxQty = shippingOrderSns.Sum(t => t.Qty);
                toCartonboxDtl.PrintCount = 0;
                toCartonboxDtl.PackingRequireBillId = toCartonReqDtl.PackingRequireBillId;
                toCartonboxDtl.PackingRequireDetailId = toCartonReqDtl.Id;
                toCartonboxDtl.MarkNo = toCartonboxDtl.BoxIndex + "/" + rackingRequireBill.PackingNum;
            }
            // Groups by item, code and BOM. The lookup key leaves out the code, so it matches the
            // dictionaries above.
            labels.GroupBy(p => new { p.ItemId, p.ItemCode, p.LotAtt08 }).ForEach(e =>
            {
                var key = e.Key.ItemId + "_" + e.Key.LotAtt08;
                // A key with no recorded quantity yields 0.
                installItemQtyDic.TryGetValue(key, out decimal installItemQty);

                //原箱：更新“装箱清单明细-物料清单”
                if (requireDetailItemDic.TryGetValue(key, out RequireDetailItem reqDtlItem))
                {
                    reqDtlItem.Qty -=e.Sum(t=> t.Qty.Value);
                    reqDtlItem.BoxQty -= e.Sum(t => t.Qty.Value);
                    // PackingQty becomes the recorded quantity less the moved quantity; for
                    // example, 8 recorded and 3 moved gives 5.
                    reqDtlItem.PackingQty = installItemQty - e.Sum(t => t.Qty.Value);
                    installItemQty -= e.Sum(t => t.Qty.Value);
                    // A source line whose quantity reaches zero or below is marked removed, and is
                    // deleted when the item lines are saved.
                    if (reqDtlItem.Qty <= 0)
                    {
                        reqDtlItem.PersistenceStatus = PersistenceStatus.Removed;
                    }
                }

                //目标箱：更新“装箱清单明细-物料清单”，数量增加  
                var reqDtlItem2 = toreqDtlItems.Where(p => p.ItemId == e.Key.ItemId).FirstOrDefault();
                toInstallItemQtyDic.TryGetValue(key, out decimal toInstallItemQty);

                // For a new carton every group adds a line; BoxQty keeps the quantity of all
                // scanned serials, set with the new carton above.
                if (toCartonNoData.IsNew || reqDtlItem2 == null)
                {
                    //新增“装箱清单明细-物料清单”
                    toreqDtlItems.Add(new RequireDetailItem()
                    {
                        PackingRequireDetailId = toCartonReqDtl.Id,
                        ItemId = e.Key.ItemId,
                        Qty = e.Sum(t => t.Qty.Value),
                        BoxQty = e.Sum(t => t.Qty.Value),
                        BomNumber = e.Key.LotAtt08,
                        PackingQty = e.Sum(t => t.Qty.Value),
                    });
                    toInstallItemQty += e.Sum(t => t.Qty.Value);
                }
                // Adds the moved quantity to the matching target line. For an existing carton, it
                // also takes the quantity out of the remaining capacity.
                if (reqDtlItem2 != null)//更新“装箱清单明细-物料清单”，数量增加   
                {
                    if (reqDtlItem2.BomNumber != e.Key.LotAtt08)
                    {
                        throw new ValidationException(StringExtension.L10nFormat("扫描标签的物料【{0}】BOM版本与目标纸箱物料清单中的BOM版本不一致！", e.Key.ItemCode));
                    }
                    reqDtlItem2.Qty += e.Sum(t => t.Qty.Value);
                    reqDtlItem2.BoxQty += e.Sum(t => t.Qty.Value);
                    reqDtlItem2.PackingQty = toInstallItemQty + e.Sum(t => t.Qty.Value);
                    if (!toCartonNoData.IsNew)
                    {
                        toInstallItemQty += e.Sum(t => t.Qty.Value);
                        toCartonboxDtl.BoxQty -= e.Sum(t => t.Qty.Value);
                    }
                    // Fails when the target carton would hold more than planned; for example,
                    // capacity 2 and 3 moved gives -1.
                    if (toCartonboxDtl.BoxQty < 0)
                    {
                        throw new ValidationException(StringExtension.L10nFormat("目标纸箱【{0}】剩余可装箱数不足！", toCartonboxDtl.No));
                    }
                }
            });

            // Remaining capacity decides the state: above zero leaves the box Ready, otherwise it
            // is Finish. This overrides the Finish set on a new box.
            toCartonboxDtl.BoxState = toCartonboxDtl.BoxQty > 0 ? BoxState.Ready : BoxState.Finish;
            // Only rows still in the New state are attached to the bill, so existing target rows
            // are not added twice.
            if (toCartonReqDtl.PersistenceStatus == PersistenceStatus.New)
            {
                rackingRequireBill.DetailList.Add(toCartonReqDtl);
            }
            if (toCartonboxDtl.PersistenceStatus == PersistenceStatus.New)
            {
                rackingRequireBill.BoxDetailList.Add(toCartonboxDtl);
            }
            // When every source item line is removed, the source detail and its boxes are removed
            // too. All also returns true when the detail had no item lines.
            if (cartonreqDtlItems.All(p => p.PersistenceStatus == PersistenceStatus.Removed))
            {
                rackingRequireBill.DetailList.Where(p => p.Id == cartonNoData.RequireDetailId).ForEach(e => e.PersistenceStatus = PersistenceStatus.Removed);
                rackingRequireBill.BoxDetailList.Where(p => p.PackingRequireDetailId == cartonNoData.RequireDetailId).ForEach(e => e.PersistenceStatus = PersistenceStatus.Removed);
            }
            //原箱：计算装箱清单明细顺序及总数
            if (rackingRequireBill.DetailList.Any(p => p.PersistenceStatus == PersistenceStatus.Removed))
            {
                // PackingNum drops by the number of removed details. The survivors are renumbered
                // from 1 in StartAt order, and their boxes' BoxIndex and MarkNo are updated to
                // match. For example, details 1, 2 and 3 with 2 removed become 1 and 2, and the
                // old third is marked "2/2".
                List<int> deleteStartAtList = rackingRequireBill.DetailList.Where(p => p.PersistenceStatus == PersistenceStatus.Removed).Select(p => p.StartAt).ToList();
                rackingRequireBill.PackingNum = rackingRequireBill.PackingNum - deleteStartAtList.Count;
                int startNum = 1;
                rackingRequireBill.DetailList.Where(p => p.PersistenceStatus != PersistenceStatus.Removed).OrderBy(p => p.StartAt).ForEach(e =>
                {
                    e.StartAt = startNum;
                    e.EndAt = startNum;
                    e.BoxDefinition = startNum.ToString();
                    rackingRequireBill.BoxDetailList.Where(p => p.PackingRequireDetailId == e.Id).ForEach(t =>
                    {
                        t.BoxIndex = startNum;
                        t.MarkNo = startNum.ToString() + "/" + rackingRequireBill.PackingNum.ToString();
                    });
                    startNum = startNum + 1;
                });
            }

            // Complete is reached only if every save and follow-up call below succeeds.
            using (var ts = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {
                if (toCartonNoData.IsNew)
                {
                    // For a new carton, the detail and box are taken out of the bill's lists and
                    // saved directly before the bill. The detail is saved first, because the box
                    // refers to it through PackingRequireDetailId.
                    rackingRequireBill.DetailList.Remove(toCartonReqDtl);
                    rackingRequireBill.BoxDetailList.Remove(toCartonboxDtl);
                    RepositoryFactory.Save(toCartonReqDtl);
                    RepositoryFactory.Save(toCartonboxDtl);
                }

                //保存装箱单
                RepositoryFactory.Save(rackingRequireBill);
                // Source and target item lines were loaded outside the bill, so they are saved
                // separately here. The source save includes the removals marked above.
                RepositoryFactory.Save(cartonreqDtlItems);
                RepositoryFactory.Save(toreqDtlItems);

                //保存新装箱单
                boxDetailLabel.ForEach(p => p.PackingRequireBoxDetailId = toCartonboxDtl.Id);
                RepositoryFactory.Save(boxDetailLabel);
                shippingOrderSns.ForEach(e =>
                {
                    // Flags each moved serial and records the bill number as its repacking number.
                    e.IsDeliveryPacking = true;
                    e.RePackingNo = rackingRequireBill.No;
                });
                RepositoryFactory.Save(shippingOrderSns); 

                //更新原箱箱状态  待装箱
                UpdateRequireItemsBoxState(cartonreqDtlItems, cartonboxDtl.Id);

                //【销售出库重装-业务流程优化】restful_API：提交，更新销售发货通知单重装状态
                List<double> orderIds = labels.Select(p => p.Id).Distinct().ToList();
                UpdateSoRePackingState(orderIds);

                //原箱：解绑包材 
                List<string> packUnbindSnList = labels.Select(p => p.Sn).ToList();
                //【国际装箱（挪物料）：提交】修改：不清空包装条码逻辑
                List<string> sfcSnList = labels.Where(p => StringExtension.IsNotEmpty(p.PackageNo)).Select(p => p.Sn).ToList();
                ShipmentController shipService = AppRuntime.Service.Resolve<ShipmentController>();
                shipService.UnbindLabels(sfcSnList, packUnbindSnList);

                // Marks the transaction complete only after the label unbind call has returned.
                ts.Complete();
            }           
        }

    }
}
