/*
 * Builds packing labels and their package assignments. PackAssignSetDicData picks the next package
 * to assign from the stock on hand and the route sort data, and changes the shared
 * PackingAssignData (FirstAssgin, RouteList, LocSortData), so the result of each later call
 * depends on the calls before it. CreatedPackLabelExData makes one parent label over a set of
 * child labels, inserts it, and then calls UpdateBindLabelAssign to move the children's assignment
 * records onto the parent. GetOutLabels checks one scanned label against the labels already
 * scanned. It either binds those labels into an outer package or adds the scan to the current
 * batch, and reports through scanReturnData and the rst list.
 */
namespace CYVIVO.WMS.Common
{
    using System;
    using System.Linq;
    using System.Collections.Generic;

    using CYVIVO.Core.Labels;
    using CYVIVO.Domain;
    using CYVIVO.Domain.Validation;
    using CYVIVO.Services;
    using CYVIVO.Packages;
    using CYVIVO.Warehouses;
    using CYVIVO.Common.NumberRules;
    using CYVIVO.Resources.Employees;
    using CYVIVO.EventMessages;
    using CYVIVO.WMS.Common.Datas;
    using CYVIVO.WMS.Labels;
    using CYVIVO.WMS.Interfaces;

    /// <summary>
    ///   包装标签
    /// </summary>
	public partial class PackingLabelExController : DomainController, IPackingLabel
    {
        /// <summary>
        /// 组装字典数据
        /// </summary>
        /// <param name="packingAssignData"></param>
        public virtual KeyValuePair<string, AssignPackageNoData> PackAssignSetDicData(PackingAssignData packingAssignData)
        {
            // Holds the chosen package number and its data, or the default pair when no package
            // qualifies.
            KeyValuePair<string, AssignPackageNoData> returnKeyValue;

            var itemIds = packingAssignData.ItemIds;

            //初始没分配的物料列表(后期要把已经分配的物料移除)
            List<double> noAssignItemIds = new List<double>();
            // The list starts as a copy of ItemIds, so its count is the number of items still
            // waiting to be assigned.
            if (!noAssignItemIds.Any())
            {
                noAssignItemIds.AddRange(itemIds);
            }

            // Maps package number to its item count, location and route order. A package is kept
            // only when its location has a row in LocSortData.
            Dictionary<string, AssignPackageNoData> pkgItemCountDic = new Dictionary<string, AssignPackageNoData>();

            //包装数据
            var packageOnhands = packingAssignData.PackageOnhands;

            // Packages are grouped by number, because one package can have several on-hand rows,
            // one per item.
            var packageNos = packageOnhands.Select(p => p.PackageNo).Distinct().ToList();

            packageNos.ForEach(pkgNo =>
            {
                var pkgData = packageOnhands.Where(p => p.PackageNo == pkgNo).ToList();

                if (!pkgItemCountDic.ContainsKey(pkgNo))
                {
                    AssignPackageNoData assignPackageNoData = new AssignPackageNoData();

                    //包装的物料数
                    assignPackageNoData.ItemCount = pkgData.Select(p => p.ItemId).Distinct().Count();
                    // A package's location is read from its first on-hand row.
                    assignPackageNoData.LocId = pkgData.FirstOrDefault().StorageLocationId;

                    //当前包装的路线顺序
                    var sortData = packingAssignData.LocSortData.FirstOrDefault(a => a.StorageLocationId == assignPackageNoData.LocId);

                    // A package whose location has no sort row is skipped and can never be chosen.
                    if (sortData != null)
                    {
                        //包装的排序顺序
                        assignPackageNoData.SortNo = sortData.SortNo;
                        assignPackageNoData.IsMaxDeep = sortData.IsMaxDeep;
                        //包装的路线顺序
                        assignPackageNoData.RouteNo = sortData.RouteNo;

                        pkgItemCountDic.Add(pkgNo, assignPackageNoData);
                    }
                }
            });

            // FirstAssgin is cleared after the first pick, so every later call on the same
            // PackingAssignData uses the matching rules in the else branch.
            if (packingAssignData.FirstAssgin)
            {
                // The first pick takes the package with the most distinct items; ties go to the
                // lowest SortNo. For example, A with 3 items and SortNo 5 beats B with 2 items and
                // SortNo 1.
                returnKeyValue = pkgItemCountDic.OrderByDescending(p => p.Value.ItemCount).ThenBy(p => p.Value.SortNo).FirstOrDefault();

                packingAssignData.FirstAssgin = false;
            }
            else
            {
                // Later picks first look for a package whose item count equals the number of items
                // waiting. For example, with 3 items waiting, a 3-item package wins, and among
                // several the lowest SortNo wins.
                returnKeyValue = pkgItemCountDic.Where(p => p.Value.ItemCount == noAssignItemIds.Count()).OrderBy(p => p.Value.SortNo).FirstOrDefault();

                if (string.IsNullOrEmpty(returnKeyValue.Key))
                {
                    // With no exact match, the next choice is a package with fewer items than are
                    // waiting, again by lowest SortNo.
                    returnKeyValue = pkgItemCountDic.Where(p => p.Value.ItemCount < noAssignItemIds.Count()).OrderBy(p => p.Value.SortNo).FirstOrDefault();
                }
                if (string.IsNullOrEmpty(returnKeyValue.Key))
                {
                    // The last choice is a package with more items than are waiting.
                    returnKeyValue = pkgItemCountDic.Where(p => p.Value.ItemCount > noAssignItemIds.Count()).OrderBy(p => p.Value.SortNo).FirstOrDefault();
                }
            }

            // The route is rebuilt only when the chosen package sits at a max-deep location and no
            // other candidate package shares that location.
            if (returnKeyValue.Value != null && returnKeyValue.Value.IsMaxDeep && !(pkgItemCountDic.Any(a => a.Value.LocId == returnKeyValue.Value.LocId && a.Key != returnKeyValue.Key)))
            {
                // RouteList is replaced first, because the new LocSortData is computed from the
                // new route. The next call then sorts packages by the rebuilt order.
                packingAssignData.RouteList = AppRuntime.Service.Resolve<WarehouseController>().GetNewRoutList(packingAssignData.RouteList, returnKeyValue.Value.RouteNo);
                packingAssignData.LocSortData = AppRuntime.Service.Resolve<WarehouseController>().PackassignGetStorageLocation(packingAssignData.Locs, packingAssignData.RouteList);
            }

            // When no candidate exists the returned pair is default, with a null Key and null
            // Value; the route data is then left as it is.
            return returnKeyValue;
        }

        /// <summary>
        /// Moves the assignment records of the given child labels onto the parent label pkgLabel.
        /// Nothing happens when none of the children has an assignment.
        /// </summary>
        public virtual void UpdateBindLabelAssign(List<string> labels, PackingLabelEx pkgLabel)
        {
            PackingLabelAssignController packingLabelAssignController = AppRuntime.Service.Resolve<PackingLabelAssignController>();
            EntityList<PackingLabelAssign> packingLabelAssigns = packingLabelAssignController.GetPackingLabelAssigns(labels);
            if (packingLabelAssigns.Any())
            {
                PackingLabelAssign hasAssign = packingLabelAssignController.GetHigestLabelAssign(pkgLabel.No);
                // A new assignment is created only when the parent has none yet, so a parent that
                // already has one keeps it.
                if (hasAssign == null)
                {
                    // Order number, entity type and states are copied from the first child
                    // assignment found, whatever the other children hold.
                    PackingLabelAssign assign = packingLabelAssigns.FirstOrDefault();
                    PackAssignData pa = new PackAssignData();
                    pa.PackageNo = pkgLabel.No;
                    pa.OrderNo = assign.OrderNo;
                    pa.EntityType = assign.EntityType;
                    pa.State = assign.PackageState;
                    pa.LastState = assign.LastState;
                    packingLabelAssignController.CreatePackingAssign(new List<PackAssignData> { pa }, TransType.BindingCreated);
                }
                // The child assignments are deleted in both cases, so after this call only the
                // parent carries an assignment.
                packingLabelAssignController.DeletePackingAssign(packingLabelAssigns.ToList(), TransType.BindingDelete);
            }
        }

        /// <summary>
        /// 创建包装标签
        /// </summary>
        /// <returns></returns>
        public virtual PackingLabelEx CreatedPackLabelExData(string packageNo, EntityList<PackingLabelEx> packingLabelList, bool isCollect,
      double? itemId, double? itemPackageRuleId, double? packingTypeId, bool isMix = false)
        {

            #region 创建新标箱

            #region 新建包装标签
            // RootId is set to the new label's own Id, which makes the new label the top of its
            // package tree.
            PackingLabelEx newPackingLabelEx = new PackingLabelEx();
            newPackingLabelEx.GenerateId();
            newPackingLabelEx.RootId = newPackingLabelEx.Id;
            // A null itemPackageRuleId compares as false here and takes the else branch, like a
            // zero or negative id.
            if (itemPackageRuleId > 0)
            {
                ItemPackageRuleDetail itemPackageRuleDetail = new ItemPackageRuleDetail();
                var ruleDetail = AppRuntime.Service.Resolve<PackageController>().GetItemPackageRuleDetailsByRuleId(itemPackageRuleId.Value, loadOptions: new EagerLoadOptions().LoadWithViewProperty());

                // The rule detail is matched by packing unit. If no detail has that unit, the
                // result is null.
                if (ruleDetail.Count() > 0)
                    itemPackageRuleDetail = ruleDetail.FirstOrDefault(p => p.PackageUnitId == packingTypeId);
                // A mixed package whose rule has no detail for this unit skips this block, and its
                // number then comes from the mixed-package number rule below.
                if (!isMix || itemPackageRuleDetail != null)
                {
                    if (itemPackageRuleDetail == null)
                        throw new ValidationException("物料包装规则明细未维护".L10N());
                    //包装标签
                    if (string.IsNullOrEmpty(packageNo) || packageNo == "*")
                        newPackingLabelEx.No = GetLabelNo(itemPackageRuleDetail);
                    else newPackingLabelEx.No = packageNo;

                }
            }
            else
            {
                // Without a rule, the given packageNo is used as it stands, even when it is empty.
                newPackingLabelEx.No = packageNo;
            }
            // Only mixed packages get a generated number when none was set. A non-mixed label can
            // keep an empty No.
            if (string.IsNullOrEmpty(newPackingLabelEx.No) & isMix)
            {
                NumberRule numberRule = GetPackingLabelExNoRule();
                if (numberRule == null)
                    throw new ValidationException("请配置包装规则明细条码生成规则或混包条码生成规则".L10N());
                newPackingLabelEx.No = AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(numberRule.Id, 1).FirstOrDefault();
            }
            // packingLabelList must hold at least one label. Its first entry supplies the item,
            // ASN, customer, order and source fields below, and the quantity is the sum over all
            // the children.
            newPackingLabelEx.Qty = packingLabelList.Sum(p => p.Qty);
            var pkgLabelEx = packingLabelList.FirstOrDefault();
            newPackingLabelEx.ItemId = itemId;
            newPackingLabelEx.ItemPackageRuleId = itemPackageRuleId;
            newPackingLabelEx.PackingTypeId = packingTypeId;
            newPackingLabelEx.ItemExtProp = pkgLabelEx.ItemExtProp;
            newPackingLabelEx.ItemExtPropName = pkgLabelEx.ItemExtPropName;
            newPackingLabelEx.IsCollect = isCollect;
            #endregion

            // Lot, expiry, lot attributes, production and collect data are copied only when every
            // child has the same Lot. With mixed lots these fields stay unset.
            var lotCount = packingLabelList.Select(p => p.Lot).Distinct().Count();
            if (lotCount == 1)
            {
                newPackingLabelEx.Lot = pkgLabelEx.Lot;
                newPackingLabelEx.InvalidDate = pkgLabelEx.InvalidDate;
                newPackingLabelEx.LotAtt05 = pkgLabelEx.LotAtt05;
                newPackingLabelEx.LotAtt06 = pkgLabelEx.LotAtt06;
                newPackingLabelEx.LotAtt07 = pkgLabelEx.LotAtt07;
                newPackingLabelEx.LotAtt08 = pkgLabelEx.LotAtt08;
                newPackingLabelEx.LotAtt09 = pkgLabelEx.LotAtt09;
                newPackingLabelEx.LotAtt10 = pkgLabelEx.LotAtt10;
                newPackingLabelEx.LotAtt11 = pkgLabelEx.LotAtt11;
                newPackingLabelEx.LotAtt12 = pkgLabelEx.LotAtt12;
                newPackingLabelEx.ProductionDate = pkgLabelEx.ProductionDate;
                newPackingLabelEx.ProductBatch = pkgLabelEx.ProductBatch;
                newPackingLabelEx.CollectTime = pkgLabelEx.CollectTime;
            }
            newPackingLabelEx.IsScrapped = false;
            newPackingLabelEx.IsSequence = false;
            newPackingLabelEx.AsnNo = pkgLabelEx.AsnNo;
            newPackingLabelEx.AsnCreateTime = pkgLabelEx.AsnCreateTime;
            newPackingLabelEx.CustomerId = pkgLabelEx.CustomerId;
            newPackingLabelEx.OrderNo = pkgLabelEx.OrderNo;
            newPackingLabelEx.SourceData = pkgLabelEx.SourceData;
            newPackingLabelEx.SourceId = pkgLabelEx.SourceId;
            newPackingLabelEx.SourceType = "PDA包装绑定";
            newPackingLabelEx.SupplierId = pkgLabelEx.SupplierId;
            newPackingLabelEx.GenerateDate = DateTime.Now;
            // The parent is inserted before the children are updated and the assignments are
            // moved, so both later steps work on a label that already exists.
            AppRuntime.Service.Resolve<PackingLabelExService>().InsertPackingLabels(new EntityList<PackingLabelEx> { newPackingLabelEx }, OperateType.BindingCreated);

            UpdatePackingLabels(newPackingLabelEx, packingLabelList);
            // The children's assignment records are moved onto the new parent by label number.
            UpdateBindLabelAssign(packingLabelList.Select(a => a.No).ToList(), newPackingLabelEx);
            #endregion

            return newPackingLabelEx;
        }

        /// <summary>
        /// label is the newly scanned label and hasScanSns holds the numbers of labels scanned
        /// earlier. A valid scan either adds a log row to rst for each earlier label, or adds
        /// scanReturnData to rst. Any failed check throws a ValidationException.
        /// </summary>
        private void GetOutLabels(PackingLabelEx label, List<string> hasScanSns, List<PackingUnitSortData> sortDatas, ItemStockData stock, 
            LabelSnLocationData barcodeSn, ItemPackageRule itemPackageRule, bool isEmptyParentLabel, bool isPortal,PcScanBindData scanReturnData, List<PcScanBindData> rst)
        {
            var packingService = AppRuntime.Service.Resolve<PackingLabelExService>();
            string barcode = label.No;

            #region 查询父包装
            var ruleDetails = itemPackageRule.ItemPackageRuleDetailList;

            var packingLabels = packingService.GetPackingLabels(hasScanSns, new EagerLoadOptions().LoadWithViewProperty());
            // Every earlier label must use the same package rule as the scanned label.
            if (packingLabels.Any(f => f.ItemPackageRuleId != label.ItemPackageRuleId))
                throw new ValidationException("所有扫描的包装包装规则必须一致".L10N());

            var hasLabel = packingLabels.FirstOrDefault();

            // hasScanSns must match at least one label, and that label must have a PackingTypeId.
            // Its unit in sortDatas is the inner level.
            var sonUnit = sortDatas.FirstOrDefault(f => f.PackingUnit.Id == hasLabel.PackingTypeId.Value);
            // The outer level is the first entry in sortDatas whose SortIndex is higher than the
            // inner level's. It is not checked to be the next level up.
            var parUnit = sortDatas.FirstOrDefault(f => f.SortIndex > sonUnit.SortIndex);
            // The rule detail for the outer unit gives the capacity: LevelQty is the number of
            // inner packages it holds, and Qty is the product quantity.
            var itemRule = ruleDetails.FirstOrDefault(f => f.PackageUnitId == parUnit.PackingUnit.Id);

            #endregion

            #region 空外箱加包

            // An empty outer box takes the outer unit, and its quantity becomes the total of the
            // earlier labels, so it goes through the packing branch below.
            if (isEmptyParentLabel)
            {
                label.PackingTypeId = parUnit.PackingUnit.Id;
                label.Qty = packingLabels.Sum(f => f.Qty);
            }

            #endregion

            var hasPkgNo = hasLabel.No;

            // Serial-number checks run only for the default serial model and when the scan is at
            // the same level as the earlier labels.
            if (stock.SerialModel == SerialModel.Defalut && hasLabel.PackingTypeId == label.PackingTypeId)
            {
                //检查要扫描的最下级序列号状态在SerialNumberState表里的记录
                var bindedPackLabelExSnData = AppRuntime.Service.Resolve<PackingLabelSnService>().GetLabelSnLocationDatasByRootIds(new List<double> { hasLabel.RootId });
                // When the earlier package has no serial rows, or has any row already shipped out,
                // the scanned label must have no serial location either.
                if (bindedPackLabelExSnData.Count == 0 || bindedPackLabelExSnData.Any(f => f.SNState == SNState.OutStorage))
                {
                    if (barcodeSn != null)
                        throw new ValidationException("包装最下级条码在序列号状态表存在,但已扫描的条码最下级在序列号状态表不存在或出库".L10N());
                }
                // When the earlier package has any serial row still in stock, the scanned label
                // must have a serial location.
                if (bindedPackLabelExSnData.Count > 0 && bindedPackLabelExSnData.Any(f => f.SNState != SNState.OutStorage))
                {
                    if (barcodeSn == null)
                        throw new ValidationException("已扫描的条码最下级条码在序列号状态表存在,但当前包装下级在序列号状态表不存在或出库".L10N());
                }
                // Every in-stock serial row must match the scanned label's warehouse, LPN,
                // location and project number.
                if (bindedPackLabelExSnData.Where(f => f.SNState != SNState.OutStorage).Any(f => f.WarehouseId != barcodeSn.WarehouseId || f.Lpn != barcodeSn.Lpn || f.StorageLocationId != barcodeSn.StorageLocationId || f.ProjectNo != barcodeSn.ProjectNo))
                    throw new ValidationException("扫描条码的仓库、库位、LPN、项目号必须和已扫描的条码一致".L10N());
            }

            // Assignments are loaded for the first earlier label and for the scanned label, and
            // together they may hold only one package state and one order number.
            var labelAssigns = AppRuntime.Service.Resolve<PackingLabelAssignController>().GetPackingLabelAssigns(new List<string> { hasPkgNo, barcode });

            if (labelAssigns.Select(f => f.PackageState).Distinct().Count() > 1)
                throw new ValidationException("扫描的包装和已扫描的包装在包装分配表状态不一致".L10N());

            if (labelAssigns.Select(f => f.OrderNo).Distinct().Count() > 1)
                throw new ValidationException("扫描的包装和已扫描的包装在包装分配表单号不一致".L10N());


            // Return-inspection checks for the scanned label run here, before any binding or
            // progress update.
            AppRuntime.Service.Resolve<IFPackingLabelController>().ValidReturnInspLabels(new EntityList<PackingLabelEx> { label });

            // Packing branch: the scanned label is the outer unit, and the earlier labels are
            // bound into it.
            if (hasLabel.PackingTypeId != label.PackingTypeId && label.PackingTypeId == parUnit.PackingUnit.Id)
            {
                // Free space is LevelQty minus PackedQty. For example, LevelQty 10 with 7 packed
                // leaves 3, so a fourth earlier label is rejected.
                if (itemRule.LevelQty - label.PackedQty == decimal.Zero)
                    throw new ValidationException("外包装[{0}]已经满包，不能加入".L10nFormat(barcode));

                if (itemRule.LevelQty - label.PackedQty < packingLabels.Count())
                    throw new ValidationException("外包装[{0}]可加入包装数量{1}，当前已扫描包装{2}，不能打包".L10nFormat(barcode, itemRule.LevelQty - label.PackedQty, packingLabels.Count()));

                #region 生成装箱关系

                // Binding happens before the log rows are built, and the log rows record each
                // earlier label with the outer label's number.
                packingService.BindingPackingLabels(hasScanSns, label.No);

                var emp = RF.GetById<Employee>(AppRuntime.IdentityId);

                packingLabels.ForEach(p=> 
                {
                    #region 生成日志
                    PcScanBindData packLabelBind = new PcScanBindData
                    {
                        ItemCode = p.ItemCode,
                        ItemName=p.ItemName,
                        ItemExtPropName=p.ItemExtPropName,
                        ItemSpecificationModel=p.ItemSpecificationModel,
                        ItemPackageRuleCode=p.ItemPackageRuleCode,
                        ItemUnitName=p.ItemUnitName,
                        Lot = p.Lot,
                        No = p.No,
                        PackingTypeName = p.PackingTypeName,
                        Qty = p.Qty,
                        CreateByDate = DateTime.Now,
                        CreateByName = emp?.Name,
                        OpType = "打包".L10N(),
                        PackageNo = barcode,
                        IsLog=true
                    };

                    rst.Add(packLabelBind);

                    #endregion
                });

                #endregion
            }
            else if (label.PackingTypeId == hasLabel.PackingTypeId)
            {
                // Same-level branch: the scanned label must not already belong to a parent.
                if (label.PackageNo.IsNotEmpty())
                    throw new ValidationException("标签不能有上级条码".L10N());

                // The scan is refused when the earlier labels already fill the outer capacity.
                if (itemRule.LevelQty - packingLabels.Count <= decimal.Zero)
                    throw new ValidationException("当前打包最大包装数[{0}]扫描的包装已满".L10nFormat(itemRule.LevelQty));

                // On the portal, every label in the batch must share one ASN number.
                if (isPortal && hasLabel.AsnNo != label.AsnNo)
                    throw new ValidationException("扫描的标签关联的ASN单号跟已扫描的不一致".L10N());
                // Progress counts the scanned label as well. For example, with LevelQty 4 and 3
                // labels already scanned, PackQty becomes 4 and the batch is full.
                scanReturnData.PackQty = packingLabels.Count + 1;
                scanReturnData.PackQtyFull = itemRule.LevelQty;
                scanReturnData.ProductQty = packingLabels.Sum(f => f.Qty) + label.Qty;
                scanReturnData.ProductQtyFull = itemRule.Qty;
                if (itemRule.LevelQty == (packingLabels.Count + 1))
                    scanReturnData.IsFull = true;
                rst.Add(scanReturnData);
            }
            else
                throw new ValidationException("扫描的标签只能是父包装或同层级的内包装".L10N());
        }


    }
}
