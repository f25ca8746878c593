/*
 * Serves the domestic repacking workflow. It checks whether an open packing list exists, lists
 * carton specifications and selectable packing list numbers, turns a scanned label into
 * shipment-line data, and submits a packing detail through RePackingBuilder under a Redis lock. A
 * scanned label is either a single-unit label, matched to one unpacked and unshipped
 * ShippingOrderSn, or an outer box label, all of whose child labels must match such records.
 * SetRePackingListData first recomputes each packing detail from its item lines, saves them, and
 * then rolls the totals onto the packing list header. SetState derives a handling detail's line
 * state, saves it, and then recomputes the parent ShippingInCn states through
 * ShippingInCnController.
 */
using Newtonsoft.Json;
using CYVIVO.Api;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.WMS.Shipment;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Rbac;
using CYVIVO.ShipPlan.ShippingInCns;
using CYVIVO.ShipPlan.ShippingNoticePlans;
using CYVIVO.WMS.Shipment.Packings.Datas;
using CYVIVO.WMS.Shipment.ShippingBoxs;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Services;

namespace CYVIVO.WMS.Shipment.Packings
{
    /// <summary>
    /// 国内发货重新装箱控制器
    /// </summary>
    public partial class RePackingListController : DomainController, IRePackingListService
    {
        private string _token;

        /// <summary>
        /// 查看是否有创建状态的装箱单
        /// </summary>
        /// <param name="repackNo">装箱单号</param>
        /// <returns></returns>
        [ApiService("查看是否有创建状态的装箱单")]
        public virtual bool GetDeliveryRePackingExist([ApiParameter("装箱单号")] string repackNo)
        {
            // Trimming first means a number made only of spaces becomes empty and is rejected by
            // the check below.
            repackNo = repackNo.Trim();
            if (repackNo.IsNullOrEmpty())
                throw new ValidationException("请录入装箱单号");
            // Only lists still in Create state count, so a submitted or cancelled list with the
            // same number gives false.
            var count = this.Query<DeliveryRePackingList>().
                Where(t => t.State == DeliveryRePackingState.Create).
                Where(t => t.No == repackNo).Count();
            return count > 0;
        }

        /// <summary>
        /// 国内发货装箱-获取纸箱装箱规格
        /// </summary>
        /// <param name="keyword">查询关键字( 规格编码/描述)</param>
        /// <returns>返回纸箱装箱规格列表：List<CartonPackSpecificationData></returns>
        [ApiService("国内发货装箱-获取纸箱装箱规格")]
        [return: ApiReturn("返回纸箱装箱规格列表：List<CartonPackSpecificationData>")]
        public virtual List<CartonPackSpecificationData> GetCartonPackSpecifications(string keyword)
        {
            var datas = new List<CartonPackSpecificationData>();

            // The keyword is wrapped in % wildcards and matched against the specification code or
            // its item's name; with an empty keyword every specification is returned. Item is
            // eager-loaded because the loop reads its name, bubble weight and model.
            var entities = this.Query<CartonPackSpecification>().
                WhereIf(keyword.IsNotEmpty(), p => p.Code.Contains($"%{keyword}%")
                || p.Item.Name.Contains($"%{keyword}%")).
                ToList(loadOptions: new EagerLoadOptions().
                   LoadWith(CartonPackSpecification.ItemProperty));

            foreach (var t in entities)
            {
                datas.Add(new CartonPackSpecificationData()
                {
                    Id = t.Id,
                    Code = t.Code,
                    Name = t.Item.Name,
                    BubbleWeight = t.Item.BubbleWeight,
                    Height = t.Height,
                    Length = t.Length,
                    Volume = t.Volume,
                    Width = t.Width,
                    OrderNum = t.OrderNum,
                     SpecificationModel=t.Item.SpecificationModel
                });
            }

            // Sorting on OrderNum == null first puts specifications that have an order number
            // ahead (false sorts before true), then orders them ascending; for example 2, null, 1
            // becomes 1, 2, null.
            var ret = datas.
                OrderBy(t => t.OrderNum == null).
                ThenBy(t => t.OrderNum).ToList();

            return ret;
        }

        /// <summary>
        /// 国内发货装箱-获取装箱单号
        /// </summary>
        /// <param name="keyword">查询关键字( 装箱单号/客户名称)</param>
        /// <returns>返回装箱单号列表：List<RePackingNoData></returns>
        [ApiService("国内发货装箱-获取装箱单号")]
        [return: ApiReturn("返回装箱单号列表：List<RePackingNoData>")]
        public virtual List<RePackingNoData> GetRePackingNoDatas(string keyword)
        {
            var datas = new List<RePackingNoData>();

            // Cancelled and submitted lists are excluded, and the newest-first ordering by
            // CreateDate is applied in memory after ToList.
            var dtls = this.Query<DeliveryRePackingList>().
                WhereIf(keyword.IsNotEmpty(), p => p.No.Contains($"%{keyword}%")).
                Where(p => p.State != DeliveryRePackingState.Cancel). //已取消的装箱单不能展示出来用户选择
                Where(p => p.State != DeliveryRePackingState.Submit)//已提交的装箱单不能展示出来用户选择
                .ToList(loadOptions: new EagerLoadOptions().LoadWith(DeliveryRePackingList.CustomerProperty)).OrderByDescending(t => t.CreateDate);

            foreach (var t in dtls)
            {
                // Customer names longer than 10 characters are cut to their first 10 plus "...",
                // so a 12-character name shows 10 characters and the ellipsis; a missing customer
                // or name gives an empty string.
                datas.Add(new RePackingNoData()
                {
                    Id = t.Id,
                    No = t.No,
                    CustomerName = t.Customer?.Name != null ? (t.Customer.Name.Length > 10 ? t.Customer.Name.Substring(0, 10) + "..." : t.Customer.Name) : string.Empty
                });
            }

            var ret = datas;

            return ret;
        }

        /// <summary>
        ///  国内发货装箱-进入明细页面
        /// </summary>
        /// <param name="data">待明细数据：ApiIntoDetailData</param>
        /// <returns>返回明细页面信息：ApiDetailData</returns>
        [ApiService("国内发货装箱-进入明细页面")]
        [return: ApiReturn("返回明细页面信息：ApiDetailData")]
        public virtual ApiDetailData RePackingIntoDetailPage(ApiIntoDetailData data)
        {
            // Validation runs first, so a rejected request never reaches the detail lookup.
            ValidationApiIntoDetailData(data);
            return GetRePackingDetailByApiIntoDetailData(data);
        }

        /// <summary>
        /// 国内发货装箱-扫描物料标签
        /// </summary>
        /// <param name="no">物料标签属性/标签号</param>
        /// <param name="isUnbind">是否整箱拆分（1：整箱拆分、0：逐个扫描拆分）</param>
        /// <returns>返回装箱单号列表：ApiLabelData</returns>
        [ApiService("国内发货装箱-扫描物料标签")]
        [return: ApiReturn("返回装箱单号列表：ApiLabelData")]
        public virtual ApiLabelData GetApiLabelData(string no, bool isUnbind)
        {
            // The label must exist under the exact scanned number; view properties are loaded
            // because ItemCode, ItemName and SpecificationModel are read from it.
            var label = this.Query<PackingLabel>().Where(p => p.No == no).FirstOrDefault(loadOptions: new EagerLoadOptions().LoadWithViewProperty())
                   ?? throw new ValidationException("扫描标签不存在系统".L10N());

            // A label whose packing type is "主单位" is handled as one unit; any other type is
            // treated as an outer box, whose children carry the scanned number as their PackageNo.
            if (label.PackingTypeName == "主单位")
            {
                // The serial record must be neither delivery-packed nor shipped. Its shipping
                // order and item are eager-loaded for the customer, sales department, delivery
                // date and weight checks below.
                var shipOrderSnEntity = this.Query<ShippingOrderSn>().Where(p => p.IsDeliveryPacking == false)
                                         .Where(p => p.IsShipment == false).Where(p => p.SN == no).FirstOrDefault(loadOptions: new EagerLoadOptions()
                                         .LoadWith(ShippingOrderSn.ShippingOrderProperty).LoadWith(ShippingOrderSn.ItemProperty))
                                          ?? throw new ValidationException("未找到该物料标签或者标签已经装箱");

                if (shipOrderSnEntity == null)
                    throw new ValidationException("物料标签不符合规矩：标签未出库/未找到标签对应的销售出库单/该标签已发货装箱".L10N());

                // A null customer id becomes 0 and is rejected along with any non-positive id.
                if ((shipOrderSnEntity.ShippingOrder.CustomerId ?? 0) <= 0)
                    throw new ValidationException("物料标签不符合规矩：来源发运单{0}没有客户信息".L10nFormat(new object[] { shipOrderSnEntity.ShippingOrderNo }));

                // Labels whose source shipping order belongs to the international sales department
                // are refused in this domestic flow.
                if (shipOrderSnEntity.ShippingOrder.SalesDepartment == "国际销售部")
                    throw new ValidationException("物料标签不符合规矩：标签来源国际销售部");

                // OutBoxLabelNo carries the unit label's parent package number; Weight is the
                // item's weight as it stands, or 0 when unset.
                return new ApiLabelData()
                {
                    IsNewLabel = true,
                    IsOutBox = false,
                    ItemCode = label.ItemCode,
                    ItemName = label.ItemName,
                    LabelNo = shipOrderSnEntity.SN,
                    LineNo = shipOrderSnEntity.LineNo,
                    Qty = shipOrderSnEntity.Qty,
                    OutBoxLabelNo = label.PackageNo,
                    ShippingOrderId = shipOrderSnEntity.ShippingOrderId,
                    ShippingOrderNo = shipOrderSnEntity.ShippingOrder.No,
                    ShippingOrderSnId = shipOrderSnEntity.Id,
                    PackingTypeId = label.PackingTypeId,
                    ItemPackageRuleId = label.ItemPackageRuleId,
                    Weight = shipOrderSnEntity.Item.Weight ?? 0,
                    CustomerId = shipOrderSnEntity.ShippingOrder.CustomerId,
                    SpecificationModel = label.SpecificationModel,
                    RequireDate = shipOrderSnEntity.ShippingOrder.DeliveryDate
                };
            }
            else
            {
                // Child labels are found by PackageNo equal to the scanned outer box number.
                var nos = this.Query<PackingLabel>().Where(p => p.PackageNo == no).Select(t => new { No = t.No })
                                       .ToList();
                if (nos.Count == 0)
                    throw new ValidationException("扫描的外箱标签不存在下级标签".L10N());

                var childNos = nos.Select(p => p.No).Distinct().ToList();
                // Only child serial records that are not yet delivery-packed or shipped are
                // loaded, with their shipping order and item.
                var shipOrderSnEntitys = childNos.SplitContains(tmp => this.Query<ShippingOrderSn>().Where(t => tmp.Contains(t.SN)).
                      Where(p => p.IsDeliveryPacking == false).Where(t => t.IsShipment == false).ToList(loadOptions: new EagerLoadOptions().LoadWith(ShippingOrderSn.ShippingOrderProperty).LoadWith(ShippingOrderSn.ItemProperty)));

                // Fewer matches than child labels means at least one child is missing, already
                // packed or shipped. For example, 5 children with only 4 eligible records rejects
                // the whole box.
                if (shipOrderSnEntitys.Count() < nos.Count())
                {
                    throw new ValidationException("物料标签不符合规矩：标签未出库/未找到标签对应的销售出库单/该标签已发货装箱".L10N());
                }

                // One child without a customer is enough to reject the whole outer box.
                if (shipOrderSnEntitys.Any(t => (t.ShippingOrder.CustomerId ?? 0) <= 0 || t.ShippingOrder.CustomerId == null))
                {
                    throw new ValidationException("物料标签不符合规矩：存在来源发运单没有客户信息的下级标签".L10N());
                }

                // Qty comes from the outer label itself, while Weight sums item weight times
                // quantity over the children; three children of weight 0.5 and quantity 2 give
                // 3.0. Customer and require date are taken from the first matched child.
                return new ApiLabelData()
                {
                    IsNewLabel = true,
                    IsOutBox = true,
                    ItemCode = label.ItemCode,
                    ItemName = label.ItemName,
                    LabelNo = label.No,
                    Qty = label.Qty,
                    PackingTypeId = label.PackingTypeId,
                    ItemPackageRuleId = label.ItemPackageRuleId,
                    Weight = shipOrderSnEntitys.Sum(p => (p.Item.Weight ?? 0) * p.Qty),
                    CustomerId = shipOrderSnEntitys[0].ShippingOrder.CustomerId,
                    SpecificationModel = label.SpecificationModel,
                    RequireDate = shipOrderSnEntitys[0].ShippingOrder.DeliveryDate
                };
            }
        }

        /// <summary>
        ///国内发货装箱-提交
        /// </summary>
        /// <param name="data">数据：ApiDetailData</param>
        /// <returns>返回明细页面信息：ApiDetailData</returns>
        [ApiService("国内发货装箱-提交")]
        [return: ApiReturn("返回明细页面信息：ApiDetailData")]
        public virtual SubmitReturnData SubmitRePackingDetail(ApiDetailData data)
        {
            // The lock is keyed by bill number, so concurrent submissions of the same bill run one
            // at a time; the finally block releases it even when Build throws.
            using (var lockKey = RedisHelper.Lock(data.BillNo, 20, true))
            {
                try
                {
                    // The packing detail's require date is set to the latest require date among
                    // the scanned labels before building.
                    data.RequireDate = data.LabelList.Max(t => t.RequireDate);
                    return new RePackingBuilder(data).Build();
                }
                finally
                {
                    lockKey.Unlock();
                }
            }
        }

        /// <summary>
        /// 设置装箱单数据
        /// </summary>
        /// <param name="rePackingListId">装箱单Id</param>
        public virtual void SetRePackingListData(double rePackingListId)
        {
            // Loads every item line of the packing list together with the packing detail it
            // belongs to.
            var ReqRepDtls = this.Query<DeliveryReItemList>().
                Where(t => t.DeliveryRePackingDetail.DeliveryRePackingListId == rePackingListId).
                ToList(loadOptions: new EagerLoadOptions().LoadWith(DeliveryReItemList.DeliveryRePackingDetailProperty));

            // With no item lines, neither the details nor the header are touched.
            if (!ReqRepDtls.Any())
            {
                return;
            }

            var addEntitys = new EntityList<DeliveryRePackingDetail>();

            // Each group holds the item lines of one packing detail. Qty is the number of lines,
            // not the sum of their quantities: three lines weighing 1.2, 0.8 and 1.0 give Qty 3
            // and Weight 3.0.
            foreach (var group in ReqRepDtls.GroupBy(t => t.DeliveryRePackingDetail))
            {
                var sns = group.ToList();
                group.Key.RequireDate = sns.Max(x => x.RequireDate);
                group.Key.Weight = sns.Sum(x => x.Weight);
                group.Key.Qty = sns.Count();
                addEntitys.Add(group.Key);
            }

            // The details are saved before the header update, which is written separately from
            // their recomputed values.
            RF.Save(addEntitys);

            // Volume weight adds the bubble weight of each detail's carton item, with 0 where none
            // is set.
            var totalVolumeWeight = addEntitys.Sum(t => t.CartonPackSpecification.Item.BubbleWeight ?? 0);

            // PackingNum counts only details that have at least one item line.
            var sNum = addEntitys.Count;
            var weight = addEntitys.Sum(t => t.Weight);
            var requireDate = addEntitys.Max(t => t.RequireDate);

            // The header is updated with a direct database update rather than by loading and
            // saving the entity.
            DB.Update<DeliveryRePackingList>().Where(t => t.Id == rePackingListId).
                Set(t => t.VolumeWeight, totalVolumeWeight).
                Set(t => t.PackingNum, sNum).
                Set(t => t.NetWeight, weight).
                Set(t => t.RequireDate, requireDate).Execute();
        }

        /// <summary>
        /// 执行存在的装箱明细
        /// </summary>
        /// <param name="data">数据</param>
        private static DeliveryRePackingDetail ExecuteExistDtl(ApiDetailData data)
        {
            // Loads the detail by DetailId and switches its carton specification; the returned
            // entity is not saved here.
            var detailRec = RF.GetById<DeliveryRePackingDetail>(data.DetailId, loadOption: new EagerLoadOptions().LoadWithViewProperty());
            //修改装箱明细——规格型号
            detailRec.CartonPackSpecificationId = data.CartonId;
            return detailRec;
        }

        /// <summary>
        /// 传入订单id返回处理明细信息
        /// </summary>
        /// <param name="shippingOrderIds">销售出库单id</param>
        /// <returns></returns>
        public virtual EntityList<ShippingInCnDetail> GetShippingInCnDetails(params double[] shippingOrderIds)
        {
            // Returns the handling details linked to any of the given shipping order ids.
            return shippingOrderIds.SplitContains(ids =>
                    DB.Query<ShippingInCnDetail>().Where(t => ids.Contains(t.ShippingOrderId)).ToList());
        }

        /// <summary>
        /// 传入处理明细设置状态
        /// </summary>
        /// <param name="entity">处理明细</param>
        public virtual void SetState(ShippingInCnDetail entity)
        {
            // Null quantities count as 0. Required 10, cancelled 2 and shipped 8 leaves 0, so the
            // line is Complete. Otherwise, a non-zero picked quantity equal to the repacked
            // quantity, such as 5 and 5, gives PartShipment; anything else is WaitForShipment.
            if ((entity.RequireQty - (entity.CancelQty ?? 0) - (entity.ShippingQty ?? 0)) == 0)
                entity.LineState = LineState.Complete;
            else if (entity.PickQty == entity.RePakingQty && entity.PickQty != null && entity.PickQty != 0)
                entity.LineState = LineState.PartShipment;
            else
                entity.LineState = LineState.WaitForShipment;
            // Saving before the sibling query lets the parent calculation read this detail's new
            // state.
            RF.Save(entity);

            //更新父单状态
            var entitys = DB.Query<ShippingInCnDetail>().Where(t => t.ShippingInCnId == entity.ShippingInCnId).
                Where(t => t.LineState != LineState.Canceled).ToList();
            if (entitys.Any())
            {
                // The returned tuple supplies, in order, the shipping state, the complete state
                // and the kitting flag written to the parent.
                var typeData = this.Resolve<ShippingInCnController>().CaculParentShippingState(entitys);
                DB.Update<ShippingInCn>().
                    Set(t => t.ShippingState, typeData.Item1).
                    Set(t => t.CompleteState, typeData.Item2).
                    Set(t => t.IsKitting, typeData.Item3).
                    Where(t => t.Id == entity.ShippingInCnId).
                    Execute();
            }
        }
    }
}
