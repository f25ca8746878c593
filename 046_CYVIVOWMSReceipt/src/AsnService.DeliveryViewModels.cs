/*
 * Builds the read models that screens use to pick and show delivery lines of an ASN. Stored
 * delivery detail rows are loaded through _asnDeliveryDetailDao and turned into view models,
 * either one per line or merged per item and extension property with summed quantities.
 * GetPackingUnitByDelivery finds the packing units that every package rule of the chosen lines
 * allows. GetAsnDeliverySelectViewModels first filters purchase order detail rows with
 * GetPurchaseOrderDetails and then hands them, with the result list, to SetSelectModelData.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Collections.Generic;
using CYVIVO.Packages;
using CYVIVO.Core.Common.Service;
using CYVIVO.Domain;
using CYVIVO.Packages.Packages;
using CYVIVO.WMS.Common;
using CYVIVO.Resources;
using CYVIVO.Common;
using CYVIVO.PO.PurchaseOrders;
using CYVIVO.CSM;
using System.Data;

namespace CYVIVO.WMS.Receipt
{
    //asn service
    public partial class AsnService : DomainService
    {
        /// <summary>
        /// 获取包装单元集合*
        /// </summary>
        /// <param name="deliveryIds"></param>
        /// <param name="entityName"></param>
        /// <returns></returns>
        public virtual EntityList<PackingUnit> GetPackingUnitByDelivery(string deliveryIds, string entityName)
        {
            // deliveryIds is a comma-separated list of ids, each parsed as a double with the
            // current culture; an empty piece such as the middle of "3,,4" or any non-numeric text
            // makes double.Parse throw, and a null string fails at Split.
            List<double> deliveryId = new List<double>();
            deliveryIds.Split(',').ForEach(a => { deliveryId.Add(double.Parse(a)); });
            // Every packing unit is loaded here and filtered in memory at the end, so the database
            // is queried only three times whatever the number of ids.
            EntityList<PackingUnit> packingUnits = DB.Query<PackingUnit>().ToList();
            EntityList<ItemPackageRule> itemRules;
            // entityName picks which detail table is joined to its package rule by
            // ItemPackageRuleId; any name other than the two handled returns an empty list before
            // any rule is read.
            if (entityName == "AsnDeliveryDetail")
                itemRules = DB.Query<ItemPackageRule>().Join<AsnDeliveryDetail>((a, b) => a.Id == b.ItemPackageRuleId).Where<AsnDeliveryDetail>((a, b) => deliveryId.Contains(b.Id)).ToList();
            else if (entityName == "AsnDetail")
                itemRules = DB.Query<ItemPackageRule>().Join<AsnDetail>((a, b) => a.Id == b.ItemPackageRuleId).Where<AsnDetail>((a, b) => deliveryId.Contains(b.Id)).ToList();
            else
                return new EntityList<PackingUnit>();

            // Lines without a package rule produce no rows, and this return also keeps First()
            // below from throwing on an empty list.
            if (itemRules.Count == 0)
                return new EntityList<PackingUnit>();

            // All rule details for all the rules are fetched in one query and then split by rule
            // id in memory.
            List<double> ruleIds = itemRules.Select(a => a.Id).ToList();
            EntityList<ItemPackageRuleDetail> itemRuleDetails = DB.Query<ItemPackageRuleDetail>().Where(f => ruleIds.Contains(f.ItemPackageRuleId)).ToList();

            List<double> rstUnits;
            // rstUnits starts as the unit ids of the first rule and is narrowed to an
            // intersection: rules with units {1,2,3}, {2,3,5} and {3,2} leave {2,3}, and any rule
            // with no details leaves nothing.
            double firstRuleId = itemRules.First().Id;
            rstUnits = itemRuleDetails.Where(f => f.ItemPackageRuleId == firstRuleId).Select(a => a.PackageUnitId).ToList();
            // The join returns one rule row per matching line, so a rule shared by several lines
            // can appear more than once; repeating it intersects with the same set and changes
            // nothing.
            itemRules.Where(a => a.Id != firstRuleId).ForEach(p =>
            {
                List<double> unitIds = itemRuleDetails.Where(f => f.ItemPackageRuleId == p.Id).Select(a => a.PackageUnitId).ToList();
                rstUnits = rstUnits.Where(a => unitIds.Contains(a)).ToList();
            }
            );
            // The result holds only units allowed by every rule, returned as an entity list built
            // from the units loaded above.
            return packingUnits.Where(f => rstUnits.Contains(f.Id)).AsEntityList();

        }



        /// <summary>
        /// 查询Asn 的 交货单模型列表**
        /// </summary>
        /// <param name="AsnId"></param>
        /// <param name="LineNo"></param>
        /// <returns></returns>
        public virtual AsnDeliveryDetail GetAsnDeliveryDetailListByLineNo(double AsnId, String LineNo)
        {
            // Pass-through to the DAO lookup of one delivery detail by ASN id and line number.
            return _asnDeliveryDetailDao.GetAsnDeliveryDetailByLineNo(AsnId, LineNo);
        }
        /// <summary>
        /// 查询Asn 的 交货单模型列表**
        /// </summary>
        /// <param name="AsnId"></param>
        /// <param name="LineNo"></param>
        /// <returns></returns>
        public virtual AsnDeliveryDetail GetDeliveryDetailByLineNo(double AsnId, String LineNo)
        {
            // Same inputs as the method above but a different DAO query, so the two may differ in
            // what they load.
            return _asnDeliveryDetailDao.GetDeliveryDetailByLineNo(AsnId, LineNo);
        }

        /// <summary>
        /// 查询Asn 的 交货单主键集合*
        /// </summary>
        /// <param name="idList"></param>
        /// <returns></returns>
        public virtual List<double> GetDeliveryDetailIds(List<double> idList)
        {
            return _asnDeliveryDetailDao.GetDeliveryDetailIds(idList);
        }

        /// <summary>
        /// 查询Asn 的 交货单模型列表**
        /// </summary>
        /// <param name="asnId"></param>
        /// <param name="pagingInfo"></param>
        /// <param name="itemId"></param>
        /// <param name="itemExtPropName"></param>
        /// <returns></returns>
        public virtual EntityList<AsnDeliveryDetailViewModel> GetAsnDeliveryDetailViewModels(double asnId, PagingInfo pagingInfo = null, double? itemId = null, string itemExtPropName = "")
        {
            EntityList<AsnDeliveryDetailViewModel> rst = new EntityList<AsnDeliveryDetailViewModel>();
            // The item id and extension property name narrow the rows, and view properties are
            // loaded eagerly so that names such as ItemCode and CreateByName below are filled.
            EntityList<AsnDeliveryDetail> dtlModels = _asnDeliveryDetailDao.GetAsnDeliveryDetails(asnId, itemId, itemExtPropName, new EagerLoadOptions().LoadWithViewProperty());
            // The controller is resolved from the runtime container to get this ASN's packing
            // labels; only their delivery line numbers are used, to mark lines that already have
            // labels.
            var packingLabels = AppRuntime.Service.Resolve<AsnController>().GetPackingLabelsByAsnId(asnId);
            List<string> deliveryLineNos = packingLabels.Select(p => p.DeliveryLineNo).ToList();
            dtlModels.ForEach(p =>
            {
                AsnDeliveryDetailViewModel detail = new AsnDeliveryDetailViewModel();
                detail.AsnNo = p.AsnNo;
                detail.LineNo = p.LineNo;
                detail.ToErpWarehouse = p.ToErpWarehouse;
                detail.SourceErpWarehouse = p.SourceErpWarehouse;
                detail.ItemId = p.ItemId;
                detail.ItemCode = p.ItemCode;
                detail.ItemName = p.ItemName;
                detail.ItemSpec = p.ItemSpecificationModel;
                detail.ItemManagerName = p.ItemManagerName;
                detail.UnitName = p.ItemUnitName;
                detail.CreateByName = p.CreateByName;
                detail.CreateDate = p.CreateDate;
                detail.UpdateByName = p.UpdateByName;
                detail.UpdateDate = p.UpdateDate;
                detail.ItemExtProp = p.ItemExtProp;
                detail.ItemExtPropName = p.ItemExtPropName;
                detail.EnableItemExtProp = p.ItemEnableExtendProperty;
                detail.IsGift = p.IsGift;
                detail.SampleDestructQty = p.SampleDestructQty; //已销毁数量
                detail.PoNos = p.PoNo;
                // A missing purchase order detail id becomes an empty string, otherwise the single
                // id in text, matching the comma-joined id format of the grouped variant below.
                detail.PoDetailIds = p.PurchaseOrderDetailId.HasValue ? p.PurchaseOrderDetailId.ToString() : "";
                detail.DeliveryIds = p.Id.ToString();
                detail.ExpectQty = p.ExpectQty;
                detail.ReceiveQty = p.ReceiveQty;
                detail.CancelQty = p.CancelQty;
                detail.PassQty = p.PassQty;
                detail.FailQty = p.FailQty;
                detail.ReturnQty = p.ReturnQty;
                detail.GroupQty = p.GroupQty;
                detail.SoNos = p.ShippingOrderNo;
                detail.SoDetailIds = p.SoDetailId.HasValue ? p.SoDetailId.ToString() : "";
                // When the line carries no order number, the purchase order number is shown
                // instead.
                detail.OrderNo = (p.OrderNo).IsNotEmpty() ? p.OrderNo : p.PoNo; //销售订单号如果到货单上的数据为空 则取采购订单
                detail.PurchaseOrderId = p.PoId;
                detail.PurchaseOrderDetailId = p.PurchaseOrderDetailId;
                detail.Remark = p.Remark;
                detail.LotCode = p.LotCode;
                detail.LotAtt08 = p.LotAtt08;
                detail.ProduceDate = p.ProduceDate;
                detail.PoDtlLineNo = p.PoDtlLineNo;
                detail.FEntryNote = p.FEntryNote;
                detail.FKH = p.FKH;
                detail.AsnState = p.AsnState;
                detail.BillFullNo = p.BillFullNo;   //销售出库单号
                detail.PoFullNo = p.PoFullNo;       //采购入库单号
                detail.OutItemCode = p.OutItemCode; //批文号
                detail.OutItemName = p.OutItemName; //产成品编码  
                detail.OutSpecificationModel = p.OutSpecificationModel; //产成品规格
                // IsGenerate is set only when some packing label names this line number; otherwise
                // it keeps the view model's default.
                if (deliveryLineNos.Contains(p.LineNo))
                {
                    detail.IsGenerate = true;
                }
                rst.Add(detail);
            });
            // All rows are loaded without paging, so the total count is just the number of rows
            // built.
            rst.SetTotalCount(rst.Count());
            return rst;
        }

        /// <summary>
        /// 分组查询Asn 的 交货单模型列表** Merge指令使用
        /// </summary>
        /// <param name="asnId"></param>
        /// <param name="pagingInfo"></param>
        /// <param name="itemId"></param>
        /// <param name="itemExtPropName"></param>
        /// <returns></returns>
        public virtual EntityList<AsnDeliveryDetailViewModel> GetAsnDeliveryDetailViewGroupByModels(double asnId, PagingInfo pagingInfo, double? itemId = null, string itemExtPropName = "")
        {
            EntityList<AsnDeliveryDetailViewModel> rst = new EntityList<AsnDeliveryDetailViewModel>();
            EntityList<AsnDeliveryDetail> dtlModels = _asnDeliveryDetailDao.GetAsnDeliveryDetails(asnId, itemId, itemExtPropName, new EagerLoadOptions().LoadWithViewProperty());
            // One row is built per distinct item id, extension property and extension property
            // name: three lines of item 7 with the same property and expected quantities 10, 20
            // and 5 become one row with ExpectQty 35.
            dtlModels.GroupBy(p => new { p.ItemId, p.ItemExtProp, p.ItemExtPropName }).ForEach(p =>
            {
                AsnDeliveryDetailViewModel detail = new AsnDeliveryDetailViewModel();
                // A group always has at least one member, so firstModel is never null; descriptive
                // fields come from that first row only.
                var firstModel = p.FirstOrDefault();
                detail.LineNo = firstModel.LineNo;
                detail.ToErpWarehouse = firstModel.ToErpWarehouse;
                detail.SourceErpWarehouse = firstModel.SourceErpWarehouse;
                detail.ItemId = firstModel.ItemId;
                detail.ItemCode = firstModel.ItemCode;
                detail.ItemName = firstModel.ItemName;
                detail.ItemSpec = firstModel.ItemSpecificationModel;
                detail.UnitName = firstModel.ItemUnitName;
                detail.CreateByName = firstModel.CreateByName;
                detail.CreateDate = firstModel.CreateDate;
                detail.UpdateByName = firstModel.UpdateByName;
                detail.UpdateDate = firstModel.UpdateDate;
                detail.ItemExtProp = firstModel.ItemExtProp;
                detail.ItemExtPropName = firstModel.ItemExtPropName;
                detail.EnableItemExtProp = firstModel.ItemEnableExtendProperty;
                var models = p.ToList();
                // Distinct non-empty purchase order numbers of the group are joined with commas,
                // e.g. "PO1,PO2".
                detail.PoNos = string.Join(",", models.Where(f => f.PoNo.IsNotEmpty()).Select(f => f.PoNo).Distinct().ToList());
                // Null detail ids are kept and joined as empty entries, so ids 5, null, 5 give
                // "5,".
                detail.PoDetailIds = string.Join(",", models.Select(f => f.PurchaseOrderDetailId).Distinct().ToList());
                // Every delivery row id of the group is listed, in the comma form that
                // GetPackingUnitByDelivery splits.
                detail.DeliveryIds = string.Join(",", models.Select(f => f.Id).Distinct().ToList());
                detail.ExpectQty = models.Sum(f => f.ExpectQty);
                detail.ReceiveQty = models.Sum(f => f.ReceiveQty);
                detail.CancelQty = models.Sum(f => f.CancelQty);
                detail.PassQty = models.Sum(f => f.PassQty);
                detail.FailQty = models.Sum(f => f.FailQty);
                detail.ReturnQty = models.Sum(f => f.ReturnQty);
                detail.GroupQty = models.Sum(f => f.GroupQty);
                detail.SoNos = string.Join(",", models.Where(f => f.ShippingOrderNo.IsNotEmpty()).Select(f => f.ShippingOrderNo).Distinct().ToList());
                detail.SoDetailIds = string.Join(",", models.Select(f => f.SoDetailId).Distinct().ToList());
                // Unlike the per-line model, the order number here has no fallback to the purchase
                // order number.
                detail.OrderNo = string.Join(",", models.Where(f => f.OrderNo.IsNotEmpty()).Select(f => f.OrderNo).Distinct().ToList()); //取到货单的订单字段
                rst.Add(detail);
            });
            rst.SetTotalCount(rst.Count());
            return rst;
        }



        /// <summary>
        /// 查询到货单交货单用于通知单选择
        /// </summary>
        /// <param name="asnId"></param>
        /// <param name="itemId"></param>
        /// <param name="itemExtPropName"></param>
        /// <returns></returns>
        public virtual EntityList<AsnDeliverySelectViewModel> GetAsnDeliverySelectViewModelByAsnId(double asnId, double itemId, string itemExtPropName)
        {
            EntityList<AsnDeliverySelectViewModel> rst = new EntityList<AsnDeliverySelectViewModel>();
            // Rows come from the DAO query keyed on expected quantity, with view properties loaded
            // for names and units.
            EntityList<AsnDeliveryDetail> dtlModels = _asnDeliveryDetailDao.GetAsnDeliveryDetailsByExpectQty(asnId, itemId, itemExtPropName, new EagerLoadOptions().LoadWithViewProperty());
            dtlModels.ForEach(p =>
            {
                AsnDeliverySelectViewModel detail = new AsnDeliverySelectViewModel();
                detail.DeliveryId = p.Id;
                detail.PoNos = p.PoNo;
                detail.ItemId = p.ItemId;
                detail.ItemCode = p.ItemCode;
                detail.ItemName = p.ItemName;
                detail.ItemSpec = p.ItemSpecificationModel;
                detail.UnitName = p.ItemUnitName;
                detail.ExpectQty = p.ExpectQty;


                // The expected quantity in purchase units is ExpectQty divided by the conversion
                // factor, rounded to five decimals, e.g. 100 / 12 gives 8.33333; a null, zero or
                // negative factor or quantity skips the division and leaves the default.
                if (p.ConvertFigre > 0 && detail.ExpectQty > 0)
                {
                    detail.PurchaseExpectQty = Math.Round(detail.ExpectQty.Value / p.ConvertFigre.Value, 5);
                }

                detail.CancelQty = p.CancelQty;
                detail.ReceiveQty = p.ReceiveQty;
                detail.PassQty = p.PassQty;
                detail.FailQty = p.FailQty;
                detail.ReturnQty = p.ReturnQty;
                detail.GroupQty = p.GroupQty;
                detail.PoDetailId = p.Id;
                detail.PoLineNo = p.PoDtlLineNo;
                detail.Quantity = p.Quantity;
                detail.UnDeliveredQty = p.UnDeliveredQty;
                detail.NotReceiveQty = p.NotReceiveQty;
                detail.DeliveryDate = p.DeliveryDate;
                detail.ItemExtProp = p.ItemExtProp;
                detail.ItemExtPropName = p.ItemExtPropName;
                detail.CreateByName = p.CreateByName;
                detail.CreateDate = p.CreateDate;
                detail.UpdateByName = p.UpdateByName;
                detail.UpdateDate = p.UpdateDate;
                detail.SoNos = p.ShippingOrderNo;
                detail.PurchaseQty = p.PurchaseQty;
                detail.PurchaseUnit = p.PurchaseUnit;
                // A missing conversion factor is stored as 0, as are a missing numerator and
                // denominator below.
                detail.ConvertFigre = p.ConvertFigre ?? 0;
                detail.PurchaseNotReceiveQty = p.PurchaseNotReceiveQty;
                detail.OrderNo = p.OrderNo;
                detail.OrderLineNo = p.OrderLineNo;
                detail.IsIqc = p.IsNeedIqc;
                detail.ItemPackageRuleId = p.ItemPackageRuleId;
                detail.ItemPackageRuleName = p.ItemPackRuleName;
                detail.PackageUnitName = p.PackageUnitName;
                detail.ItemPackageRuleDetailId = p.ItemPackageRuleDetailId;
                detail.ItemPackQty = p.ItemPackQty;
                detail.PsType = p.PsType;
                detail.LineNo = p.LineNo;
                detail.Numerator = p.Numerator ?? 0;
                detail.Denominator = p.Denominator ?? 0;
                detail.IsGift = p.IsGift;

                rst.Add(detail);
            });

            return rst;
        }



        /// <summary>
        /// 按送货明细选择条件查询可建送货单的采购订单明细（指定明细Id时只取这些明细）
        /// </summary>
        public virtual EntityList<PurchaseOrderDetail> GetPurchaseOrderDetails(AsnDeliverySelectViewModelCriteria criteria)
        {
            var q = DB.Query<PurchaseOrderDetail>();
            // Explicit detail ids may be separated by commas or semicolons and are parsed with the
            // invariant culture; a non-numeric entry throws.
            var dtlIds = SplitValues(criteria.PoDetailIds).Select(x => double.Parse(x, System.Globalization.CultureInfo.InvariantCulture)).ToList();
            // When ids are given, only those details are considered and the open-quantity and
            // order-state filters are skipped, though the other criteria below still narrow the
            // set.
            if (dtlIds.Count > 0)
            {
                q.Where(p => dtlIds.Contains(p.Id));
            }
            else
            {
                // 未建单数>0，且订单未保存、未关闭、未取消
                q.Where(p => p.UnDeliveredQty > 0);
                // Otherwise only lines with quantity not yet delivered, on orders that are not in
                // the Saved, Close or Cancel state, are offered.
                q.Where(p => p.PurchaseOrder.State != CYVIVO.PO.PurchaseOrders.State.Saved
                    && p.PurchaseOrder.State != CYVIVO.PO.PurchaseOrders.State.Close
                    && p.PurchaseOrder.State != CYVIVO.PO.PurchaseOrders.State.Cancel);
            }
            // Each filter applies only when its criterion is set; code, name and single order
            // number match as substrings.
            if (criteria.ItemId > 0) q.Where(p => p.ItemId == criteria.ItemId);
            if (criteria.ItemCode.IsNotEmpty()) q.Where(p => p.Item.Code.Contains(criteria.ItemCode));
            if (criteria.ItemName.IsNotEmpty()) q.Where(p => p.Item.Name.Contains(criteria.ItemName));
            if (criteria.ItemExtPropName.IsNotEmpty()) q.Where(p => p.ItemExtPropName == criteria.ItemExtPropName);
            if (criteria.PoNo.IsNotEmpty()) q.Where(p => p.PurchaseOrder.No.Contains(criteria.PoNo));
            var poNos = SplitValues(criteria.PoNos);
            // The order number list, unlike PoNo, must match whole numbers exactly.
            if (poNos.Count > 0) q.Where(p => poNos.Contains(p.PurchaseOrder.No));
            if (criteria.SupplierId > 0) q.Where(p => p.PurchaseOrder.SupplierId == criteria.SupplierId);
            if (criteria.WarehouseId > 0) q.Where(p => p.PurchaseOrder.ReceivingWarehouseId == criteria.WarehouseId);
            if (criteria.DeliveryDateCriteria != null)
            {
                // Both date bounds are inclusive and may be used alone.
                if (criteria.DeliveryDateCriteria.BeginValue.HasValue) q.Where(p => p.DeliveryDate >= criteria.DeliveryDateCriteria.BeginValue.Value);
                if (criteria.DeliveryDateCriteria.EndValue.HasValue) q.Where(p => p.DeliveryDate <= criteria.DeliveryDateCriteria.EndValue.Value);
            }
            // Sorting and paging come from the criteria, and view properties are loaded eagerly
            // for the rows that are returned.
            q.OrderBy(criteria.OrderInfoList);
            return q.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// Splits on commas and semicolons, trims, drops blanks and duplicates in first-seen order:
        /// " A;B, A ,," gives ["A", "B"]; null or whitespace gives an empty list.
        /// </summary>
        private static List<string> SplitValues(string values)
        {
            if (string.IsNullOrWhiteSpace(values)) return new List<string>();
            return values.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).Where(x => x.Length > 0).Distinct().ToList();
        }

        /// <summary>
        /// 查询采购订单详情
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual EntityList<AsnDeliverySelectViewModel> GetAsnDeliverySelectViewModels(AsnDeliverySelectViewModelCriteria criteria)
        {
            EntityList<AsnDeliverySelectViewModel> rst = new EntityList<AsnDeliverySelectViewModel>();
            EntityList<PurchaseOrderDetail> poDtlModels = GetPurchaseOrderDetails(criteria);
            // With no matching purchase order lines, the empty list is returned before any model
            // building.
            if (poDtlModels.Count == 0)
            {
                return rst;
            }
            // The ASN id and edit flag go to SetSelectModelData together with the result list rst.
            SetSelectModelData(criteria.AsnId, poDtlModels, rst, criteria.IsEdit);
            if (criteria.IsEdit)
            {
                // In edit mode a new list ordered by DeliveryId, highest first, is returned
                // instead of rst.
                return rst.OrderByDescending(p => p.DeliveryId).AsEntityList();
            }
            return rst;
        }

    }
}
