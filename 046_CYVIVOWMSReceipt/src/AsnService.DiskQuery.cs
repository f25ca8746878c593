/*
 * Builds receipt-side line models for sales returns and for returns without a source bill, finds
 * the packing units shared by selected receipt lines, and forwards receiving-disk, schedule and SN
 * queries to the DAOs. The two view-model builders first load everything they need in bulk:
 * default package rules, master-unit rule details, item stock data, batch program details and the
 * warehouse staging location. They then loop over the source rows and pass those same collections
 * to SetLotAttr for each row. The other methods are thin wrappers around _asnDiskDao,
 * _asnScheduleDao and _asnSnDao.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.WMS.Common;
using CYVIVO.Warehouses;
using CYVIVO.Items;
using CYVIVO.Packages;
using CYVIVO.Packages.Packages;
using CYVIVO.MES.TaskManagement;
using CYVIVO.Inventory;
using CYVIVO.Core.Enums;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Core.Common.Service;
using CYVIVO.CSM;
using CYVIVO.Rbac;
using CYVIVO.WMS.Shipment;
using CYVIVO.EventMessages.Shipment;
using CYVIVO.PO;

namespace CYVIVO.WMS.Receipt
{
    public partial class AsnService : DomainService
    {
        /// <summary>
        /// 获取销售退货查询数据
        /// </summary>
        /// <param name="soDtlList"></param>
        /// <returns></returns>
        EntityList<SoAsnDetailViewModel> SetSoAsnDetailViewModel(double warehouseId, List<SoDetailData> soDtlList)
        {
            // Holds only lines that still have quantity left to return, because lines whose
            // remaining quantity is zero or negative are skipped in the loop.
            EntityList<SoAsnDetailViewModel> entityList = new EntityList<SoAsnDetailViewModel>();
            // Ids are de-duplicated so the delivery-detail lookup gets each sales-order line once,
            // even when soDtlList repeats it.
            List<double> soDtlIdList = soDtlList.Select(a => a.SoDetailId).Distinct().ToList();
            //1.出库明细数据
            EntityList<AsnDeliveryDetail> asnDeliveryDtlList = _asnDeliveryDetailDao.GetAsnDeliverySoDatas(soDtlIdList);
            //2.收货通知单数据
            List<string> soNoList = soDtlList.Select(a => a.ShippingOrderNo).Distinct().ToList();
            // Receipt notice details are fetched by shipping order number only, and the loop then
            // narrows them to a single line by matching SoNo and SoDtlLineNo.
            EntityList<AsnDetail> asnDtlList = _asnDetailDao.GetAsnDetailsBySoNo(soNoList);
            //货品柔性批次属性数据
            List<double> itemIdList = soDtlList.Select(f => f.ItemId).Distinct().ToList();
            // ToDictionary throws if the controller returns two default rules for the same ItemId,
            // so one default rule per item is expected. Items without a default rule are simply
            // absent from the dictionary.
            Dictionary<double, ItemPackageRule> masterRuleDic = AppRuntime.Service.Resolve<PackageController>().GetDefaultItemPackageRuleByItemId(itemIdList).ToDictionary(p => p.ItemId, p => p);
            List<double> ruleIds = masterRuleDic.Select(a => a.Value.Id).Distinct().ToList();
            // Master-unit details for all rules are loaded in one call and handed to SetLotAttr,
            // so the loop does not query per line.
            EntityList<ItemPackageRuleDetail> masterRuleDtlList = AppRuntime.Service.Resolve<PackageController>().GetMasterUnitItemPackageRuleDetails(ruleIds);
            //货品库存属性数据
            EntityList<ItemStockData> itemStockList = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(itemIdList, new EagerLoadOptions().LoadWithViewProperty());
            //获取循环批次数据
            EntityList<ItemBatchProgramDetail> programDetailList = AppRuntime.Service.Resolve<ItemBatchProgramController>().GetItemBatchProgramDetailByProgramId(itemStockList.Where(a => a.ItemBatchProgramId > 0).Select(a => a.ItemBatchProgramId.Value).Distinct().ToList());
            // The staging location is resolved once for the warehouse and set as the receive
            // location of every row.
            StorageLocation stage = AppRuntime.Service.Resolve<WarehouseController>().GetStageStorageLocation(warehouseId);
            // Each sales-order line becomes at most one view model, and the bulk-loaded
            // collections above are filtered in memory for it.
            foreach (SoDetailData dtl in soDtlList)
            {
                SoAsnDetailViewModel result = new SoAsnDetailViewModel();
                result.SoNos = dtl.ShippingOrderNo;
                result.ItemId = dtl.ItemId;
                result.ItemCode = dtl.ItemCode;
                result.ItemName= dtl.ItemName;
                result.ItemManagerName = dtl.ItemManagerName;
                result.ItemSpec = dtl.ItemSpec;
                result.UnitName = dtl.ItemUnitName;
                result.SoDetailId = dtl.SoDetailId;
                result.SoLineNo= dtl.SoDetailLineNo;
                result.DeliveryDate = dtl.ShippingDate;
                result.ShippingQty = dtl.ShippingQty;
                result.ItemExtProp = dtl.ItemExtProp;
                result.ItemExtPropName = dtl.ItemExtPropName;
                result.SourceItemExtPropName = dtl.ItemExtPropName;
                result.EnableItemExtProp = dtl.ItemEnableExtendProperty;
                result.CreateByName = dtl.CreateByName;
                result.CreateDate = dtl.CreateDate;
                result.UpdateByName = dtl.UpdateByName;
                result.UpdateDate = dtl.UpdateDate;
                result.OrderNo = dtl.OrderNo;
                result.ReceiveStorageLocation = stage;
                result.WarehouseId = warehouseId;
                //已退货数量（出库）
                decimal outQty = asnDeliveryDtlList.Where( a => a.SoDetailId == dtl.SoDetailId).Sum(a => a.ExpectQty - a.CancelQty);
                //已退货数量（暂存中）
                decimal acceptQty = asnDtlList.Where(b => (b.AsnState == default(AsnState) || b.AsnState == AsnState.Audit || b.AsnState == AsnState.PartCollect) && b.SoNo == dtl.ShippingOrderNo && b.SoDtlLineNo == dtl.SoDetailLineNo).Sum(b => b.ExpectQty);
                //已退货数量（暂存待上架）
                decimal receiveQty = asnDtlList.Where(b => (b.AsnState == AsnState.Collect || b.AsnState == AsnState.Inspection || b.AsnState == AsnState.PartQuaInspection || b.AsnState == AsnState.QuaInspection || b.AsnState == AsnState.PartGrounding || b.AsnState == AsnState.Grounding) && b.SoNo == dtl.ShippingOrderNo && b.SoDtlLineNo == dtl.SoDetailLineNo).Sum(b => b.ExpectQty);
                // Example: shipped 100, outQty 20, acceptQty 10 and receiveQty 5 give CanReturnQty
                // = 100 - 35 = 65.
                result.CanReturnQty = dtl.ShippingQty - (outQty + acceptQty + receiveQty);//可退货数量
                // The expected quantity starts at the full remaining returnable amount.
                result.ExpectQty = result.CanReturnQty;
                // The skip comes before SetLotAttr, so fully returned lines get no lot-attribute
                // work and are left out of the result.
                if (result.CanReturnQty <= 0) continue;
                SetLotAttr(masterRuleDic, masterRuleDtlList, itemStockList, result, programDetailList);
                entityList.Add(result);
            }
            return entityList;
        }

        /// <summary>
        /// 根据选择未开单出库单可退库信息获取到已选择记录
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual EntityList<NoBillAsnDetailViewModel> GetNoBillAsnDetailViewModels(AsnDeliveryDetailNoBillCriteria criteria)
        {
            // The items from GetNoBillItems drive everything below, and their count becomes the
            // result's total count.
            EntityList<Item> noBillResult = GetNoBillItems(criteria);
            EntityList<NoBillAsnDetailViewModel> rst = new EntityList<NoBillAsnDetailViewModel>();
            List<double> itemIdList = noBillResult.Select(f => f.Id).ToList();
            // As in the sales-return builder, ToDictionary requires at most one default rule per
            // item id.
            Dictionary<double, ItemPackageRule> packDic = AppRuntime.Service.Resolve<PackageController>().GetDefaultItemPackageRuleByItemId(itemIdList).ToDictionary(p => p.ItemId, p => p);
            List<double> ruleIds = packDic.Select(a => a.Value.Id).Distinct().ToList();
            EntityList<ItemPackageRuleDetail> masterDtls = AppRuntime.Service.Resolve<PackageController>().GetMasterUnitItemPackageRuleDetails(ruleIds);
            //货品库存属性数据
            EntityList<ItemStockData> stocks = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(itemIdList, new EagerLoadOptions().LoadWithViewProperty());
            //获取循环批次数据
            EntityList<ItemBatchProgramDetail> programDtls = AppRuntime.Service.Resolve<ItemBatchProgramController>().GetItemBatchProgramDetailByProgramId(stocks.Where(a => a.ItemBatchProgramId > 0).Select(a => a.ItemBatchProgramId.Value).Distinct().ToList());
            // A single staging location for the criteria's warehouse is shared by every row.
            StorageLocation stage = AppRuntime.Service.Resolve<WarehouseController>().GetStageStorageLocation(criteria.WarehouseId);
            // Empty dictionaries and a zero plan quantity mean ExpectQty stays unset unless an
            // outsourcing ASN with a work order is found below.
            Dictionary<double, WorkOrderBom> bomDic = new Dictionary<double, WorkOrderBom>();
            Dictionary<double, decimal> usedDic = new Dictionary<double, decimal>();
            decimal planQty = 0;
            //关联委外工单获取工单bomdic
            if (criteria.AsnId > 0)
            {
                Asn asn = AppRuntime.Service.Resolve<AsnService>().GetAsn(criteria.AsnId);
                // Expected quantities from the BOM apply only when the ASN exists and its order
                // type is OutSourcingOrder.
                if (asn != null && asn.OrderType == OrderType.OutSourcingOrder)
                {
                    WorkOrder workOrder = RF.GetById<WorkOrder>(asn.WorkOrderId);
                    // If the work order cannot be loaded, bomDic and usedDic stay empty and no
                    // item gets a computed ExpectQty.
                    if (workOrder != null)
                    {
                        planQty = workOrder.PlanQty;
                        // Only BOM lines of outsourced material are kept. When an item has several
                        // such lines, the first in its group is used.
                        bomDic = workOrder.BomList.Where(p => p.FmaterialType.GetValueOrDefault() == FMaterialTypeEnum.OutSourceMaterial).GroupBy(p => p.ItemId).ToDictionary(p => p.Key, s => s.FirstOrDefault());
                        //通知单信息
                        usedDic = AppRuntime.Service.Resolve<AsnController>().GetBomUsedAsnDetails(workOrder.Id, itemIdList).GroupBy(p => p.ItemId).ToDictionary(p => p.Key, s => s.Sum(k => k.ExpectQty));
                    }
                }
            }
            //循环计算值  借用正向入库订单部分计算
            noBillResult.ForEach(p =>
            {
                NoBillAsnDetailViewModel item = new NoBillAsnDetailViewModel();
                item.ItemCode = p.Code;
                item.ItemName = p.Name;
                item.ItemId = p.Id;
                item.ItemSpec = p.SpecificationModel;
                item.ItemManagerName = p.ItemManagerName;
                item.UnitName = p.UnitName;
                item.Type = p.Type;
                item.CreateDate = p.CreateDate;
                item.CreateByName = p.CreateByName;
                item.UpdateDate = p.UpdateDate;
                item.UpdateByName = p.UpdateByName;
                item.EnableItemExtProp = p.EnableExtendProperty;
                item.ReceiveStorageLocation = stage;
                item.WarehouseId = criteria.WarehouseId;
                // Items that are not in the outsourced BOM keep the default ExpectQty.
                if (bomDic.TryGetValue(p.Id, out var bom))
                {
                    // A null or zero denominator skips the calculation, which avoids dividing by
                    // zero and leaves ExpectQty at its default.
                    if (bom.FDenominator != null && bom.FDenominator != 0)
                    {
                        if (usedDic.TryGetValue(p.Id, out var usedQty))
                        {
                            // Required quantity is numerator × planQty / denominator, minus the
                            // quantity already on receipt notice details for this work order.
                            // Example: numerator 2, planQty 50, denominator 1 gives 100, and
                            // usedQty 30 leaves 70.
                            item.ExpectQty = (bom.FNumerator.GetValueOrDefault() * planQty / bom.FDenominator) - usedQty;
                        }
                        else
                        {
                            // With no earlier receipt details for the item, the full BOM
                            // requirement is expected. A null numerator counts as 0.
                            item.ExpectQty = (bom.FNumerator.GetValueOrDefault() * planQty / bom.FDenominator);
                        }
                    }
                }
                SetLotAttr(packDic, masterDtls, stocks, item, programDtls);
                rst.Add(item);
            });
            // Every item adds exactly one row, so the total count equals the number of rows.
            rst.SetTotalCount(noBillResult.Count);
            return rst;
        }

        /// <summary>
        /// 获取装箱单位
        /// </summary>
        /// <param name="dtlIds"></param>
        /// <returns></returns>
        public virtual EntityList<PackingUnit> GetPackingUnitByDetail(string dtlIds)
        {
            // Parses comma-separated detail ids and skips empty segments, so "12,,15," gives [12,
            // 15]. A segment that is not numeric makes double.Parse throw.
            List<double> asnDetailIds = new List<double>();
            dtlIds.Split(',').Where(a => a.IsNotEmpty()).ForEach(a =>
            {
                asnDetailIds.Add(double.Parse(a));
            });

            // A blank or all-comma input returns an empty list before any query runs.
            if (asnDetailIds.Count == 0) return new EntityList<PackingUnit>();
            // All packing units are loaded here and filtered down to the shared set at the end.
            EntityList<PackingUnit> rst = DB.Query<PackingUnit>().ToList();

            //最小通用装箱单位取交集
            EntityList<ItemPackageRule> ruleList = DB.Query<ItemPackageRule>()
                                                             .Join<AsnDetail>((a, b) => a.Id == b.ItemPackageRuleId)
                                                             .Where<AsnDetail>((a, b) => asnDetailIds.Contains(b.Id))
                                                             .ToList();
            // The join can return the same rule more than once when several details use it.
            // Intersecting with a repeated rule changes nothing.
            List<double> ruleIds = ruleList.Select(a => a.Id).ToList();
            EntityList<ItemPackageRuleDetail> ruleDetailList = DB.Query<ItemPackageRuleDetail>()
                                                                 .Where(f => ruleIds.Contains(f.ItemPackageRuleId))
                                                                 .ToList();
            // If no rule is linked to the given details, no unit can be common, so an empty list
            // is returned.
            if (ruleList.Count == 0) return new EntityList<PackingUnit>();
            //第一个规则的装箱单位
            double firstRuleId = ruleList.First().Id;
            //先拿第一个码盘规则的装箱单位，然后再将其它码盘规则未包含的装箱单位过滤掉
            List<double> rstUnits = ruleDetailList.Where(f => f.ItemPackageRuleId == firstRuleId)
                                                        .Select(a => a.PackageUnitId)
                                                        .ToList();
            // Narrows the first rule's units to those every other rule also lists. Example: {1, 2,
            // 3} and {2, 3, 4} leave {2, 3}, and a third rule {3} leaves {3}.
            ruleList.Where(a => a.Id != firstRuleId).ForEach(p =>
            {
                List<double> unitIds = ruleDetailList.Where(f => f.ItemPackageRuleId == p.Id)
                                                        .Select(a => a.PackageUnitId)
                                                        .ToList();
                rstUnits = rstUnits.Where(a => unitIds.Contains(a)).ToList();
            });
            // The intersection of unit ids is mapped back to the PackingUnit entities loaded
            // earlier.
            return rst.Where(f => rstUnits.Contains(f.Id)).AsEntityList();
        }


        /// <summary>
        /// Looks up the disk id for an LPN on a given ASN detail. The value for a missing match
        /// comes from the DAO.
        /// </summary>
        public virtual double GetAsnDiskId(string lpn, double asnDtlId)
        {
            return _asnDiskDao.GetAsnDiskId(lpn, asnDtlId);
        }

        /// <summary>
        /// 校验输入的Lpn整盘是否存在“未验收”入库单。
        /// </summary>
        /// <param name="lpn"></param>
        /// <param name="asnDetailId"></param>
        /// <returns> 返回结果L：存在，则返回TREU;不存在，则返回FALSE</returns>
        public virtual bool CheckDiskNotReceive(string lpn, double asnDetailId)
        {
            // Delegates directly, so the meaning of true and false is decided by the DAO query.
            return _asnDiskDao.CheckDiskNotReceive(lpn, asnDetailId);
        }

        /// <summary>
        /// 校验带入的入库明细是否存在入库盘信息
        /// </summary>
        /// <param name="asnDetailIdList"></param>
        /// <returns></returns>
        public virtual bool CheckHasAsnDisk(List<double> asnDetailIdList)
        {
            return _asnDiskDao.CheckHasAsnDisk(asnDetailIdList);
        }

        /// <summary>
        /// 校验带入的入库单是否存在入库盘信息
        /// </summary>
        /// <param name="asnIdList"></param>
        /// <returns></returns>
        public virtual bool CheckHasAsnDiskByAsnIds(List<double> asnIdList)
        {
            return _asnDiskDao.CheckHasAsnDiskByAsnIds(asnIdList);
        }



        /// <summary>
        /// 对入库盘修改储位方法。
        /// </summary>
        /// <param name="diskIds"></param>
        /// <param name="receiveLocId"></param>
        /// <returns></returns>
        public virtual int UpdateReceiveAsnDisks(List<double> diskIds, double receiveLocId, bool isTemporary)
        {
            // Returns the DAO's integer result. The temporary flag is passed through unchanged
            // with the new receive location.
            return _asnDiskDao.UpdateReceiveAsnDisks(diskIds, receiveLocId, isTemporary);
        }

        #region 来自AsnController


        #region 来自AsnDiskService

        /// <summary>
        /// Eager-load options are optional and passed to the DAO as given, including null.
        /// </summary>
        public virtual EntityList<AsnDisk> GetAsnDiskByIds(List<double> diskIds, EagerLoadOptions elo = null)
        {
            return _asnDiskDao.GetAsnDiskByIds(diskIds, elo);
        }

        /// <summary>
        /// isGrounding defaults to null and is forwarded as is, letting the DAO decide how a null
        /// filter is treated.
        /// </summary>
        public virtual EntityList<AsnDisk> GetAsnDiskListData(double asndtlId, bool isDisk, bool? isGrounding = null, EagerLoadOptions elo = null)
        {
            return _asnDiskDao.GetAsnDiskListData(asndtlId, isDisk, isGrounding, elo);
        }

        /// <summary>
        /// 获取入库通知单明细盘库数据
        /// </summary>
        /// <param name="asnDetailIdList">入库通知单明细ID</param>
        /// <param name="elo"></param>
        /// <returns></returns>
        public virtual EntityList<AsnDisk> GetAsnDisk(List<double> asnDetailIdList, EagerLoadOptions elo = null)
        {
            return _asnDiskDao.GetAsnDisk(asnDetailIdList, elo);
        }

        /// <summary>
        /// 获取入库通知单明细盘库数据
        /// </summary>
        public virtual EntityList<AsnDisk> GetAsnDisksByAsnIds(List<double> asnIdList, EagerLoadOptions elo = null)
        {
            return _asnDiskDao.GetAsnDisksByAsnIds(asnIdList, elo);
        }


        /// <summary>
        /// 根据lpn集合获取未理货的asndisk实体
        /// </summary>
        /// <param name="lpns">lpn码集合</param>
        /// <returns></returns>
        public virtual EntityList<AsnDisk> GetNotGroudingAsnDisks(List<string> lpns)
        {
            // This list overload passes null eager-load options, whereas the single-LPN overload
            // loads view properties.
            return _asnDiskDao.GetNotGroudingAsnDisks(lpns, null);
        }

        /// <summary>
        /// 根据lpn码获取未理货的asndisk实体
        /// </summary>
        /// <param name="lpn">lpn码</param>
        /// <returns></returns>
        public virtual EntityList<AsnDisk> GetNotGroudingAsnDisks(string lpn)
        {
            // Wraps the single LPN in a one-element list to reuse the list-based DAO query, and
            // also requests view properties.
            return _asnDiskDao.GetNotGroudingAsnDisks(new List<string> { lpn }, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 根据received状态和lpn码查询待理货重新理货数据
        /// </summary>
        /// <param name="lpn">lpn码</param>
        /// <returns></returns>
        public virtual EntityList<AsnDisk> GetNotGroudingAsnDisksByAsnState(string lpn)
        {
            // Loads view properties along with the disks found for the LPN.
            return _asnDiskDao.GetNotGroudingAsnDisksByAsnState(lpn, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 根据ASNDTL和LPNS查询结果
        /// </summary>
        /// <param name="asnDtlIds">字典入库单明细主见集合</param>
        /// <param name="lpnList">LPN集合</param>
        /// <returns></returns>
        public virtual EntityList<AsnDisk> GetAsnDiskByAsnDtlIdLpns(List<double> asnDtlIds, List<string> lpnList)
        {
            return _asnDiskDao.GetAsnDiskByAsnDtlIdLpns(asnDtlIds, lpnList);
        }

        /// <summary>
        /// 查询要打印的lpn
        /// </summary>
        /// <param name="asnId">单号</param>
        /// <param name="lpn">lpn</param>
        /// <returns></returns>
        public virtual IList<double> GetAsnDtlIdByLpns(double asnId, string lpn)
        {
            // Returns the ASN detail ids that the DAO matches to the given ASN and LPN.
            return _asnDiskDao.GetAsnDtlIdByLpns(asnId, lpn);
        }
        #endregion


        #region 来自AsnScheduleService

        /// <summary>
        /// 根据ID查询入库通知单日程Dao
        /// </summary>
        /// <param name="asnId">入库通知单ID</param>
        /// <returns></returns>
        public virtual AsnSchedule GetAsnSchedule(double asnId)
        {
            // Returns the DAO's schedule for the ASN id. Behavior when none exists is decided by
            // the DAO.
            return _asnScheduleDao.GetAsnSchedule(asnId);
        }
        #endregion 
        #endregion

        #region 来自AsnSnService
        /// <summary>
        /// 理货进行中的sn校验
        /// </summary>
        /// <param name="noList">检验的sn(已录入和确认的)</param>
        /// <returns></returns>
        public virtual bool CheckExistsGroudConfirm(List<string> noList)
        {
            return _asnSnDao.CheckExistsGroudConfirm(noList);
        }

        /// <summary>
        /// 理货进行中的sn校验
        /// </summary>
        /// <param name="noList">检验的sn(已录入和确认的)</param>
        /// <param name="asnId">入库单Id</param>
        /// <returns></returns>
        public virtual bool CheckExistsGroudConfirm(List<string> noList, double asnId)
        {
            // Same check as the single-argument overload, with the ASN id also passed to the DAO.
            return _asnSnDao.CheckExistsGroudConfirm(noList, asnId);
        }

        /// <summary>
        /// 校验输入SN在系统是否已经存在
        /// </summary>
        /// <param name="asnDtlId"></param>
        /// <param name="lpn"></param>
        /// <returns></returns>
        public virtual bool CheckIsExistsSn(double asnDtlId, string lpn)
        {
            // Wraps the single detail id and LPN into one-element lists so that it shares the list
            // overload's DAO query.
            return _asnSnDao.CheckIsExistsSn(new List<double> { asnDtlId }, new List<string> { lpn });
        }

        /// <summary>
        /// 校验输入SN在系统是否已经存在
        /// </summary>
        /// <param name="asnDtlIds"></param>
        /// <param name="lpns"></param>
        /// <returns></returns>
        public virtual bool CheckIsExistsSn(List<double> asnDtlIds, List<string> lpns)
        {
            return _asnSnDao.CheckIsExistsSn(asnDtlIds, lpns);
        }

        /// <summary>
        /// 获取入库单下是否存在SN
        /// </summary>
        /// <param name="asnId"></param>
        /// <returns></returns>
        public virtual bool CheckIsExistsSn(double asnId)
        {
            // This overload checks at ASN level rather than per detail and LPN.
            return _asnSnDao.CheckIsExistsSn(asnId);
        }

        /// <summary>
        /// Counts, through the DAO, the SN records that match the given numbers on one ASN detail.
        /// </summary>
        public virtual int GetAsnSnCount(List<string> noList, double dtlId)
        {
            return _asnSnDao.GetAsnSnCount(noList, dtlId);
        }

        #endregion

    }
}
