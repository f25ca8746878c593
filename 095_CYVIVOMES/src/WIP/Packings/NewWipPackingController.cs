/*
 * Packs scanned barcodes into the packing levels of a work order, ordered by the GetIndex of its
 * package rule details, where a larger index is an outer level. Validate runs first: it works out
 * whether the scan is one SN or an existing package number, which unit it stands for, and whether
 * the items must be moved. With in-advance printing, it also works out which outer units the scan
 * will complete. PackingCollect then moves the items if asked and calls ProcessPackageRelation,
 * all in one MES transaction. ProcessPackageRelation sends item labels to ItemLabelPacking and
 * inner packages to RelationPacking. Each of these adds to an open outer relation or starts one,
 * links TreePId and RootId, numbers the relation once full and, in item auto packing mode, climbs
 * levels through CascadePacking.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Barcodes;
using CYVIVO.Context;
using CYVIVO.Core;
using CYVIVO.Core.Barcodes;
using CYVIVO.Core.WorkOrders;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MES.PackingPrints;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Packages;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Packages.Packages;
using CYVIVO.Packages.Packings;
using CYVIVO.Packages.Packings.Enums;
using CYVIVO.Packages.Packings.Strategys;
using CYVIVO.Services;
using CYVIVO.Common.NumberRules;
using CYVIVO.Common.Sort;
using CYVIVO.Core.Processs;
using CYVIVO.Tech.Processs;

namespace CYVIVO.MES.WIP.Packings
{
    public partial class NewWipPackingController : WipController
    {
        #region ProcessPackageRelation
        /// <summary>
        /// 包装处理好的Barcode 返回当前条码的包装关系
        /// </summary>
        /// <param name="barcode"></param>
        /// <param name="collectData"></param>
        /// <param name="workcell"></param>
        /// <returns></returns>
        private PackingRelation ProcessPackageRelation(string barcode, CollectData collectData, Workcell workcell)
        {
            // These values come from the caller's PackingData and are only passed on to the
            // packing helpers; a null CurrentPackingUnit is handled the same way as the master
            // unit.
            var packingMode = collectData.PackingData.PackingMode;
            var currentPackingUnit = collectData.PackingData.CurrentPackingUnit;
            var printMode = collectData.PackingData.PrintMode;
            var scannedPackageNos = collectData.PackingData.ScannedPackageNos;
            var outerPackingRelationId = collectData.PackingData.OuterPackingRelationId;

            PackingRelation relation = null;

            //代表当前的 Barcode 是 工单主单位
            if (currentPackingUnit == null || currentPackingUnit.IsMasterUnit)
            {
                // Master-unit branch: the barcode is an item label.
                var barcodeController = AppRuntime.Service.Resolve<ItemLabelController>();

                var itemLabel = barcodeController.GetItemLabel(barcode);

                if (itemLabel == null)
                    throw new ValidationException("未找到物料标签[{0}]".L10NFormat(barcode));
                // A label whose Relation is already set sits in a package, and packing it again
                // would add its Qty a second time.
                if(itemLabel.Relation != null)
                    throw new ValidationException("包装失败，条码[{0}]已被打包".L10NFormat(barcode));

                // The work order is taken from the label itself, so the rules used are those of
                // the label's own order.
                var workOrder = RepositoryFactory.GetById<WorkOrderMove>(itemLabel.WorkOrderId);

                // 工单规划的工序包装规则
                var woRuleDtls = GetWorkOrderPackageRuleDetails(workOrder.Id, new EagerLoadOptions().LoadWithViewProperty());
                // An empty rule list is rejected here with the order number; otherwise
                // GetUpLevelPackingRule would throw a message about a missing master-unit rule
                // instead.
                if (!woRuleDtls.Any())
                {
                    throw new ValidationException("工单[{0}]未维护包装规则明细，请检查".L10NFormat(workOrder.No));
                }

                // 当前包装单位的上层包装单位
                WorkOrderPackageRuleDetail currUpperLevelPackageRuleDtl = GetUpLevelPackingRule(woRuleDtls, workOrder.No, currentPackingUnit);
                
                // Starting from currentPackingUnit (null for plain labels) picks the master-unit
                // rule, so the label goes into the next level above it; e.g. with rules piece
                // (index 0) and box (index 1), the label lands in a box.
                relation = ItemLabelPacking(
                    workcell, packingMode, currUpperLevelPackageRuleDtl.PackageUnit,
                    printMode, scannedPackageNos, outerPackingRelationId, workOrder,
                    woRuleDtls, itemLabel, currUpperLevelPackageRuleDtl
                );
            }
            else
            {
                // Package branch: the barcode is the package number of an inner relation. A
                // TreePId value means that package already hangs under an outer one.
                var innerRelation = GetPackingRelation(barcode, new EagerLoadOptions().LoadWithViewProperty());
                if (innerRelation == null)
                    throw new ValidationException("{0}不存在".L10NFormat(currentPackingUnit.Name));
                if(innerRelation.TreePId.HasValue)
                    throw new ValidationException("包装失败，{0}[{1}]已被打包".L10NFormat(innerRelation.PackageUnitName, barcode));

                var itemLabelDoc =AppRuntime.Service.Resolve<ItemLabelController>();
                // The work order is read from the first label found under this package's root; the
                // other labels are not consulted here.
                var itemLabels = itemLabelDoc.GetRootPackingRelationItemLabels(innerRelation.Id);

                if (!itemLabels.Any())
                {
                    throw new ValidationException("找不到包装号【{0}】的生产条码".L10NFormat(barcode));
                }

                var itemLabel = itemLabels.FirstOrDefault();
                var workOrder = RepositoryFactory.GetById<WorkOrderMove>(itemLabel.WorkOrderId);

                // 工单规划的工序包装规则
                var woRuleDtls = GetWorkOrderPackageRuleDetails(workOrder.Id, new EagerLoadOptions().LoadWithViewProperty());
                if (!woRuleDtls.Any())
                {
                    throw new ValidationException("工单[{0}]未维护包装规则明细，请检查".L10NFormat(workOrder.No));
                }

                // Here the starting level is the inner relation's own unit, not the unit in the
                // collect data.
                var currUpperLevelPackageRuleDtl = GetUpLevelPackingRule(woRuleDtls, workOrder.No, innerRelation.PackageUnit);


                relation = RelationPacking(
                    workcell, 
                    packingMode,
                    printMode, scannedPackageNos, outerPackingRelationId, 
                    workOrder,woRuleDtls,innerRelation,currUpperLevelPackageRuleDtl
                );
            }
            return relation;
        }

        /// <summary>
        /// Puts an existing inner package into the next level up. The package counts as one toward
        /// PackedQty, while its ItemQty adds to the outer ItemQty; e.g. an outer relation at
        /// PackedQty 2, ItemQty 20 that receives a 10-item box becomes PackedQty 3, ItemQty 30.
        /// </summary>
        private PackingRelation RelationPacking(Workcell workcell,
            AutoDoPackingMode autoDoPackingMode, 
            PrintMode printMode,
            Queue<string> scannedPackageNos,
            double? outerPackingRelationId,
            WorkOrderMove workOrder,List<WorkOrderPackageRuleDetail> woRuleDtls,
            BatchPackingRelation innerRelation,
            WorkOrderPackageRuleDetail upLevelPackageRuleDetail)
        {
            PackingRelation relation= null ;

            // topRuleDtl is the level at which this process is done; PackagingWhenFullPackage sets
            // IsProcessFinish when a relation that fills is of that unit.
            WorkOrderPackageRuleDetail topRuleDtl = GetProcessTopPackageRuleDetail(workOrder.Id, workcell.ProcessId);

            // With an outer relation id, the scan adds to an open outer package. That package must
            // exist, must not be packed yet and must be exactly of the upper-level unit. Without
            // an id, a new outer relation is started that holds only this package.
            if (outerPackingRelationId != null)
            {
                relation = RepositoryFactory.GetById<PackingRelation>(outerPackingRelationId.Value);
                if (relation == null)
                    throw new ValidationException("未找到{0}包装关系".L10NFormat(upLevelPackageRuleDetail.PackageUnitName));
                if(relation.IsPacked)
                    throw new ValidationException("包装失败，{0}[{1}]已打包".L10NFormat(upLevelPackageRuleDetail.PackageUnitName,relation.PackageNo));
                if (relation.PackageUnitId != upLevelPackageRuleDetail.PackageUnitId)
                    throw new ValidationException("包装失败，外层包装必须是[{0}]".L10NFormat(upLevelPackageRuleDetail.PackageUnitName));
                relation.PackedQty += 1;
                relation.ItemQty += innerRelation.ItemQty;
                PackagingWhenFullPackage(relation, printMode, scannedPackageNos, upLevelPackageRuleDetail.NumberRule.Id, topRuleDtl);
            }
            else
            {
                // A new relation starts at PackedQty 1 with the inner ItemQty, and its
                // FullPackedQty is the upper rule's LevelQty.
                relation = CreateEmptyPackingRelation(
                    workcell, upLevelPackageRuleDetail.PackageUnit, workOrder, 1, innerRelation.ItemQty, upLevelPackageRuleDetail.LevelQty);
                PackagingWhenFullPackage(relation, printMode, scannedPackageNos, upLevelPackageRuleDetail.NumberRule.Id, topRuleDtl);
            }

            // The inner package now hangs under the outer one. Descendants whose RootId still
            // equals inner.Id are moved to the outer Id in one bulk update. The inner row is
            // excluded from that update, because its RootId is set on the entity and written by
            // the Save below.
            innerRelation.TreePId = relation.Id;
            innerRelation.RootId = relation.Id;
            DB.Update<PackingRelation>().Set(x => x.RootId, relation.Id)
                .Where(x => x.RootId == innerRelation.Id && x.Id != innerRelation.Id).Execute();


            // The outer relation is saved before the inner one that points to it by TreePId.
            RepositoryFactory.Save(relation);
            RepositoryFactory.Save(innerRelation);

            // 如果设定物料批量自动包装，且包装上限为一时 打包此时可能包装
            if (autoDoPackingMode == AutoDoPackingMode.ItemAutoPackingUp && relation.IsPacked && !relation.IsProcessFinish)
            {
                // Cascading happens only in item auto packing mode, and only when the outer
                // relation is packed but not yet at the process's top level. The result can then
                // be a relation several levels above the one built here.
                return CascadePacking(workcell, workOrder, woRuleDtls, relation, printMode, scannedPackageNos, topRuleDtl);
            }

            return relation;
        }

        /// <summary>
        /// Packs an item label straight into the first level above the master unit. Unlike
        /// RelationPacking, both PackedQty and ItemQty grow by the label's Qty; e.g. a label of Qty
        /// 5 added to a relation at 10/10 gives 15/15.
        /// </summary>
        private PackingRelation ItemLabelPacking(Workcell workcell,
            AutoDoPackingMode packingMode,
            PackingUnit upLevelPackingUnit,
            PrintMode printMode,
            Queue<string> packageNos,
            double? outerPackingRelationId,
            WorkOrderMove workOrder,
            List<WorkOrderPackageRuleDetail> woRuleDtls, 
            ItemLabel itemLabel,
            WorkOrderPackageRuleDetail upLevelPackageRuleDetail)
        {
            PackingRelation relation = null;

            // Same top-of-process rule as in RelationPacking, used to mark IsProcessFinish.
            WorkOrderPackageRuleDetail topRuleDtl = GetProcessTopPackageRuleDetail(workOrder.Id, workcell.ProcessId);

            if (outerPackingRelationId != null)
            {
                relation = RepositoryFactory.GetById<PackingRelation>(outerPackingRelationId.Value);

                if (relation == null)
                    throw new ValidationException("未找到{0}包装关系".L10NFormat(upLevelPackageRuleDetail.PackageUnitName));
                if(relation.IsPacked)
                    throw new ValidationException("包装失败，{0}[{1}]已打包".L10NFormat(upLevelPackageRuleDetail.PackageUnitName,relation.PackageNo));
                if (relation.PackageUnitId != upLevelPackageRuleDetail.PackageUnitId)
                    throw new ValidationException("包装失败，外层包装必须是[{0}]".L10NFormat(upLevelPackageRuleDetail.PackageUnitName));

                relation.PackedQty += itemLabel.Qty;
                relation.ItemQty += itemLabel.Qty;
                // Setting Relation is what makes the master-unit branch of ProcessPackageRelation
                // reject this label on a later scan.
                itemLabel.Relation = relation;

                PackagingWhenFullPackage(relation, printMode, packageNos,  upLevelPackageRuleDetail.NumberRule.Id, topRuleDtl);
            }
            else
            {
                // A new relation starts with both PackedQty and ItemQty equal to the label's Qty,
                // and its FullPackedQty is the upper rule's LevelQty.
                relation = CreateEmptyPackingRelation(
                    workcell, upLevelPackingUnit, workOrder, itemLabel.Qty, itemLabel.Qty, upLevelPackageRuleDetail.LevelQty);

                PackagingWhenFullPackage(relation, printMode, packageNos, upLevelPackageRuleDetail.NumberRule.Id, topRuleDtl);
                itemLabel.Relation = relation;
            }

            // The relation is saved before the label that refers to it.
            RepositoryFactory.Save(relation);
            RepositoryFactory.Save(itemLabel);

            // 如果设定物料批量自动包装，且包装上限为一时 打包此时可能包装
            if (packingMode == AutoDoPackingMode.ItemAutoPackingUp && relation.IsPacked && !relation.IsProcessFinish)
            {
                // Same cascade condition as in RelationPacking.
                return CascadePacking(workcell, workOrder, woRuleDtls, relation, printMode, packageNos, topRuleDtl);
            }

            return relation;
        }

        /// <summary>
        /// Climbs one level. When the station has exactly LevelQty loose packages of relation's
        /// unit, they are wrapped in a new relation of the next unit. The same check then repeats
        /// on that new relation, until the process's top unit is reached or a level is still
        /// incomplete.
        /// </summary>
        private PackingRelation CascadePacking(Workcell workcell, WorkOrderMove workOrder,
            List<WorkOrderPackageRuleDetail> woRuleDtls, 
            PackingRelation relation, PrintMode printMode, Queue<string> packageNos, WorkOrderPackageRuleDetail topRuleDtl)
        {
            PackingRelation newRelation;

            WorkOrderPackageRuleDetail upperLevelRuleDtl = GetUpLevelPackingRule(woRuleDtls, workOrder.No, relation.PackageUnit);
            

            //被计算出新的工单组合单位的包装数量
            var toCascadePackingRelations = GetCanPackingRelations(workOrder.Id, workcell.ProcessId, workcell.StationId, relation.PackageUnitId);

            // Candidates have the same work order, process, station and unit, a PackageNo and no
            // parent; the relation the caller just saved meets these filters once it has a number.
            // LevelQty is truncated to int for the comparison and the message.
            var stationPackedBoxNum = (int)upperLevelRuleDtl.LevelQty;
            // More loose packages than the level holds means nothing is combined and the operator
            // must pack by hand; e.g. LevelQty 4 with 5 loose boxes throws.
            if (toCascadePackingRelations.Count > stationPackedBoxNum)
            {
                throw new ValidationException("当前工位存在超过{0}【{1}】未打包，请先手动打包。".L10NFormat(stationPackedBoxNum, relation.PackageUnit.Name));
            }
            // 则执行自动包装
            else if (toCascadePackingRelations.Count == stationPackedBoxNum)
            {
                PackingUnit pUnit = upperLevelRuleDtl.PackageUnit;
                // Exactly LevelQty loose packages: the new outer relation gets PackedQty =
                // LevelQty and the children's summed ItemQty; e.g. 4 boxes of 10 items give
                // PackedQty 4, ItemQty 40.
                newRelation =
                    CreateEmptyPackingRelation(workcell, pUnit, workOrder, upperLevelRuleDtl.LevelQty,
                        toCascadePackingRelations.Sum(p => p.ItemQty), upperLevelRuleDtl.LevelQty);
                // Numbering the new relation when it is full is what lets the next cascade step
                // find it as a loose numbered package.
                PackagingWhenFullPackage(newRelation, printMode, packageNos,
                    upperLevelRuleDtl.NumberRule.Id, topRuleDtl);

                RepositoryFactory.Save(newRelation);
                foreach (var toBePackingRelation in toCascadePackingRelations)
                {
                    toBePackingRelation.TreePId = newRelation.Id;
                    // newRelation.RootId equals its own Id, because CreateEmptyPackingRelation
                    // sets it that way. The bulk update then moves the grandchildren that still
                    // point at this child as their root.
                    toBePackingRelation.RootId = newRelation.RootId;
                    RepositoryFactory.Save(toBePackingRelation);
                    DB.Update<PackingRelation>().Set(x => x.RootId, newRelation.Id)
                        .Where(x => x.RootId == toBePackingRelation.Id && x.Id != toBePackingRelation.Id).Execute();
                }

                // 如果工序已经打包完 则 直接返回
                if (newRelation.IsProcessFinish)
                {
                    // A relation of the process's top unit ends the climb; only
                    // PackagingWhenFullPackage sets IsProcessFinish.
                    return newRelation;
                }
                // 否则执行下一级的级联打包
                else
                {
                    // Otherwise the next level is tried from the new relation;
                    // GetUpLevelPackingRule throws if no rule lies above it.
                    return CascadePacking(workcell, workOrder, woRuleDtls,
                        newRelation, printMode, packageNos, topRuleDtl);
                }
            }
            else // 当前就可以打包
            {
                // Fewer loose packages than LevelQty: the level is incomplete, so the relation
                // passed in is returned as is.
                return relation;
            }
        }
        #endregion

        #region CalculateUpLevelPackageUnit
        /// <summary>
        /// 计算出所有能被本次包装绑定的包装单位
        /// </summary>
        /// <param name="workOrder">当前包装的工单</param>
        /// <param name="workcell">工作单元</param>
        /// <param name="currentPackingRelation">当前Barcode对应的包装关系</param>
        /// <param name="autoDoPackingMode">自动包装设置</param>
        /// <param name="currentPackageUnit">当前层级的包装单位</param>
        /// <param name="maxPackageUnit">工作可以包装的最大包装层数</param>
        /// <returns>上层单位需要绑定者为下标0</returns>
        public virtual Queue<PackingUnit> CalculateUpLevelPackageUnit(
            CYVIVO.Core.WorkOrders.WorkOrder workOrder,
            Workcell workcell,
            PackingRelation currentPackingRelation,
            AutoDoPackingMode autoDoPackingMode,
            PackingUnit currentPackageUnit,
            PackingUnit maxPackageUnit)
        {
            // Predicts, before packing, which outer units this scan will complete, nearest level
            // first, so that a package number can be supplied for each one when numbers are
            // printed in advance. An empty queue means the scan completes nothing.
            var result = new Queue<PackingUnit>();

            // 计算出本次包装需要计算出所有的PackageUnit
            // 一计算本次包装一个最近的包装单位
            var woRuleDtls = GetWorkOrderPackageRuleDetails(workOrder.Id, new EagerLoadOptions().LoadWithViewProperty());
            // With throwExc false, a unit that has no level above it gives null and therefore an
            // empty queue, not an exception.
            var upperLevelPackageRuleDtl = GetUpLevelPackingRule(woRuleDtls, workOrder.No, currentPackageUnit, false);

            if (upperLevelPackageRuleDtl == null) { return result; }

            // 如果 上层的本上器数为一  或者 就是最大的包装单位
            if (upperLevelPackageRuleDtl.LevelQty == 1 
                || (currentPackingRelation != null
                    && currentPackingRelation.PackageUnitId == upperLevelPackageRuleDtl.PackageUnitId
                    && currentPackingRelation.PackedQty + 1 == upperLevelPackageRuleDtl.LevelQty))
            {
                // The nearest upper unit completes if it holds a single package, or if the open
                // outer relation is of that unit and this scan fills its last slot; e.g. LevelQty
                // 6 with PackedQty 5 gives 5 + 1 == 6.
                result.Enqueue(upperLevelPackageRuleDtl.PackageUnit);
            }
            else
            {
                // If the nearest level does not complete, no level further out can complete
                // either.
                return result;
            }

            // 如果发现上次的包装单位已经达到最高，则停止计算
            if (upperLevelPackageRuleDtl.PackageUnitId == maxPackageUnit.Id)
            {
                // maxPackageUnit is the outermost unit handled here, so no unit beyond it is
                // predicted.
                return result;
            }

            // 目前仅支持级联包装 上限一
            if (autoDoPackingMode == AutoDoPackingMode.ItemAutoPackingUp)
            {
                // Levels past the first are predicted only in item auto packing mode, the same
                // mode in which CascadePacking runs.
                ComputeUpLevelPackageUnit(workOrder, workcell, upperLevelPackageRuleDtl.PackageUnit, result, woRuleDtls, maxPackageUnit.Id);
            }
          
            return result;
        }

        //递归计算需要的包装单位
        private void ComputeUpLevelPackageUnit(CYVIVO.Core.WorkOrders.WorkOrder workOrder, Workcell workcell, PackingUnit packageUnit, Queue<PackingUnit> upLevelPackageUnits, 
            List<WorkOrderPackageRuleDetail> woRuleDtls, double maxPackageUnitId)
        {
            // 当前工位的所有能被本次包装绑定的包装单位
            var packingRelations = GetCanPackingRelations(workOrder.Id, workcell.ProcessId, workcell.StationId, packageUnit.Id);

            // 计算出工单的当前packageunit的上层packageunit
            var upperLevelPackageRuleDtl = GetUpLevelPackingRule(woRuleDtls, workOrder.No, packageUnit, false);

            // 当前箱数 大于 工单发包箱数 写错误日志 （超上线包装了）
            if (packingRelations.Count > upperLevelPackageRuleDtl.LevelQty)
            {
                // Counts loose numbered packages of packageUnit at this station; more waiting than
                // the next level holds throws, just as in CascadePacking.
                throw new ValidationException("当前工位存在超过{0}【{1}】未打包，请先手动打包。".L10NFormat(upperLevelPackageRuleDtl.LevelQty, packageUnit.Name));

            }
    
            // 如果不足最大上限加一， 则绑定将该次搜索出的PUnit 返回
            if ((packingRelations.Count + 1) == upperLevelPackageRuleDtl.LevelQty)
            {
                // Count + 1 == LevelQty means the package about to be completed is the last one
                // needed, so the next unit completes too; e.g. LevelQty 4 with 3 loose cartons
                // waiting. Any other count ends the search without adding a unit.
                upLevelPackageUnits.Enqueue(upperLevelPackageRuleDtl.PackageUnit);
                if (upperLevelPackageRuleDtl.PackageUnitId == maxPackageUnitId)
                {
                    return;
                }
                // Recursion moves one level further out until the max unit is added or a level
                // stays incomplete.
                ComputeUpLevelPackageUnit(workOrder, workcell, upperLevelPackageRuleDtl.PackageUnit, upLevelPackageUnits, woRuleDtls, maxPackageUnitId);
            }
        }


        /// <summary>
        /// 工单绑定层级
        /// </summary>
        /// <param name="workOrderId"></param>
        /// <param name="eagerLoad"></param>
        /// <returns></returns>
        public virtual List<WorkOrderPackageRuleDetail> GetWorkOrderPackageRuleDetails(double workOrderId,
            EagerLoadOptions eagerLoad = null)
        {
            // Filters in the database, then sorts in memory by ascending GetIndex. Other methods
            // treat the next larger index as the next outer level, so the list runs from innermost
            // to outermost.
            return Query<WorkOrderPackageRuleDetail>().Where(p => p.WorkOrderId == workOrderId)
                .ToList(eagerLoad: eagerLoad).OrderBy(p=>p.GetIndex()).ToList();
        }

        // 工单绑定的上层
        public virtual WorkOrderPackageRuleDetail GetWorkOrderTopPackageRuleDetail(double workOrderId)
        {
            // The rule with the largest index, which is the order's outermost level, or null if
            // the order has no rules.
            return Query<WorkOrderPackageRuleDetail>().Where(p => p.WorkOrderId == workOrderId)
                .ToList().OrderByDescending(f => f.GetIndex()).FirstOrDefault();
        }

        //工序绑定的上层
        public virtual WorkOrderPackageRuleDetail GetProcessTopPackageRuleDetail(double workOrderId, double processId)
        {
            // With more than one packing process on the routing, a process's top level is the
            // highest of its own rules. In that case the process must exist and be a packing or
            // repair packing process.
            bool isMultPack = IsMultPacking(workOrderId);
            if (isMultPack)
            {
                var process = RepositoryFactory.GetById<CYVIVO.Tech.Processs.Process>(processId);
                if (process == null)
                {
                    throw new ValidationException("工序不能为空".L10N());
                }

                if (process.Type!=ProcessType.PackingProcess&&process.Type!=ProcessType.RepairPackingProcess)
                {
                    throw new ValidationException("工序[{0}]非包装工序".L10NFormat(process.Name));
                }

                var toBePackingPackageUnits = GetWoPackageRuleDetailOfProcess(workOrderId, processId);
                if (toBePackingPackageUnits.Any())
                {
                    return toBePackingPackageUnits.OrderByDescending(p => p.GetIndex()).FirstOrDefault();
                }
            }
            // Reached for a single packing process, or when this process has no rules of its own:
            // the work order's outermost rule is used.
            return GetWorkOrderTopPackageRuleDetail(workOrderId);
        }

        // 根据当前工单ID,工序ID,产线Id和包装单位Id获取所有可以绑定的包装关系(数据为同一工单同一工序下发包中的状态)
        private EntityList<PackingRelation> GetCanPackingRelations(double workOrderId, double processId, double stationId, double packageUnitId)
        {
            // Loose packages that are ready to be wrapped: they have a PackageNo, have no parent
            // (TreePId null), and match the work order, process, station and unit.
            return Query<PackingRelation>()
            .Where(p => p.WorkOrderId == workOrderId && p.ProcessId == processId && p.StationId == stationId).Where(
                p => p.PackageUnitId == packageUnitId && p.PackageNo != null && p.TreePId == null)
            .ToList();
        }

        // 当包装关系满箱时候，根据条码打印模式进行处理，--是否拿取标签配对
        private void PackagingWhenFullPackage(PackingRelation relation, PrintMode printMode, Queue<string> scannedPackageNos, double numberRuleId, WorkOrderPackageRuleDetail topRuleDtl)
        {
            // Nothing happens until the relation is full. A relation that is not full keeps a null
            // PackageNo, so GetCanPackingRelations does not pick it up.
            if (relation.IsFullPackage)
            {
                if (printMode == PrintMode.InAdvance)
                {
                    if (!scannedPackageNos.Any())
                    {
                        // An empty queue while a relation fills stops the whole collect with an
                        // error.
                        throw new ValidationException("包装号不能为空".L10N());
                    }
                    // Takes the next pre-printed number and flags that barcode as used. In a
                    // cascade, each level that fills takes the next number, so numbers are used in
                    // the same inner-to-outer order in which the levels fill.
                    var packageNo = scannedPackageNos.Dequeue();
                    relation.PackageNo = packageNo;
                    DB.Update<PackingBarcode>().Set(x => x.IsUse, true).Where(x=>x.Code==packageNo).Execute();
                }
                else
                {
                    // Without in-advance printing, one number is generated from this level's
                    // number rule.
                    var packageNo = AppRuntime.Service.Resolve<NumberRuleController>()
                        .GenerateSegment(numberRuleId, 1,null).FirstOrDefault();

                    relation.PackageNo = packageNo;
                }
                // A relation of the process's top unit counts as finished for this process; this
                // is what stops CascadePacking.
                if (relation.PackageUnitId == topRuleDtl.PackageUnitId)
                {
                    relation.IsProcessFinish = true;
                }
            }
        }

        // 构建一个新的对象
        private PackingRelation CreateEmptyPackingRelation(Workcell workcell,
            PackingUnit upLevelPackingUnit, WorkOrderMove workOrder, decimal packedQty, decimal itemQty, decimal levelQty)
        {
            // PackedDate comes from database time, not the local clock.
            var date = RepositoryFactory.Find<PackingRelation>().GetDbTime();
            PackingRelation relation = new PackingRelation()
            {
                PackageUnit = upLevelPackingUnit,
                PackedDate = date,
                PackingBy = AppRuntime.IdentityId,
                ProcessId = workcell.ProcessId,
                StationId = workcell.StationId,
                IsProcessFinish = false,
                WorkOrderId = workOrder.Id,
                State = LogisticState.Produce,
                PackedQty = packedQty,
                ItemQty = itemQty,
                FullPackedQty = levelQty
            };
            // The Id is generated up front so that children can point TreePId at it before
            // anything is saved. RootId = Id makes the new relation its own root. The caller is
            // responsible for saving.
            relation.GenerateId();
            relation.RootId = relation.Id;
            return relation;
        }

        public virtual BatchPackingRelation GetPackingRelation(string packageNo, EagerLoadOptions eagerLoad = null)
        {
            // A null or empty package number is rejected before any query runs.
            if (packageNo.IsNullOrEmpty())
                throw new ValidationException("包装号不能为空".L10N());

            return Query<BatchPackingRelation>().Where(p => p.PackageNo == packageNo).FirstOrDefault(eagerLoad);
        }
        #endregion

        #region Validate

        /// <summary>
        /// 验证条码是否为合法的当前包装条码
        /// </summary>
        /// <param name="barcode"></param>
        /// <param name="workcell"></param>
        /// <returns></returns>
        public override ProductInfo Validate(CollectBarcode barcode, Workcell workcell)
        {
            Check.NotNull(barcode, "barcode");
            Check.NotNull(workcell, "workcell");

            // ValidatePackingBarcode identifies what was scanned and whether its items must move.
            var result = ValidatePackingBarcode(barcode, workcell);
            var allSns = result.Item1;
            var workOrder = result.Item2;
            var needMove = result.Item5;
            ProductInfo productInfo;
            if (needMove)
            {
                // When items must move, every SN is checked as a product inside one transaction,
                // and Complete is reached only when all of them pass.
                using (var ts = DbAccesserFactory.TransactionScope("MES", System.Data.IsolationLevel.Unspecified))
                {
                    for (int i = 0; i < allSns.Count; i ++)
                    {
                        string sn = allSns[i];
                        var newBarcode = new CollectBarcode(sn, BarcodeType.Sn);
                        var product = ValidateProduct(newBarcode, workcell);
                        // Every SN goes through ValidateProduct, but only the product at index 0
                        // is checked against its work order.
                        if (i > 0)
                        {
                            continue;
                        }
                        ValidateWorkOrder(product);
                    }
                    ts.Complete();
                }
            }
            // ProductInfo is built from the scanned work order whether or not any SN was
            // validated.
            productInfo = new ProductInfo()
            {
                WorkOrderId = workOrder.Id,
                ItemId = workOrder.ProductId
            };
            var packingUnit = result.Item3;
            var unitQueue = result.Item4;
            // These Context entries carry the scanned unit, the outer units still to be numbered
            // and the move flag to later steps.
            productInfo.Context["PackingUnit"] = packingUnit;
            productInfo.Context["ToScanPackageUnits"] = unitQueue;

            productInfo.Context["NeedMove"] = needMove;
            return productInfo;
        }

        /// <summary>
        /// 新的包装验证机制
        /// </summary>
        /// <param name="barcode"></param>
        /// <param name="workcell"></param>
        /// <returns></returns>
        private Tuple<List<string>, CYVIVO.Core.WorkOrders.WorkOrder, PackingUnit, Queue<PackingUnit>,bool> ValidatePackingBarcode(CollectBarcode barcode, Workcell workcell)
        {
            // Both entries must be in the barcode's Context, because unboxing a missing entry to
            // an enum fails.
            var printMode = (PrintMode) barcode.Context["PrintMode"];
            var autoDoPackingMode = (AutoDoPackingMode)barcode.Context["AutoDoPackingMode"];

            List<string> allSns = new List<string>();
            CYVIVO.Core.WorkOrders.WorkOrder workOrder = null;
            Tuple<PackingUnit, PackingUnit, bool> validateTuple;
            PackingUnit currentUnit;
            PackingUnit maxPackageUnit;
            Queue<PackingUnit> unitQueue;
            bool needMove;
            // A barcode record means a single SN; otherwise the code is looked up as a package
            // number.
            CYVIVO.Barcodes.Barcode currentBarcode = AppRuntime.Service.Resolve<BarcodeController>().GetBarcode(barcode.Code);
            //此包装号为SN
            if (currentBarcode != null)
            {
                // Scrapped or pending SNs are rejected before their work order is used.
                if (currentBarcode.IsScraped)
                    throw new ValidationException("[{0}]已经报废".L10NFormat(barcode));
                if (currentBarcode.IsPending)
                    throw new ValidationException("[{0}]已经挂起".L10NFormat(barcode));
                allSns.Add(currentBarcode.Sn);
                workOrder = currentBarcode.WorkOrder;
                // No unit id is passed, so ValidateMultPackingProcess starts from the master-unit
                // rule.
                validateTuple = ValidateMultPackingProcess(workOrder.Id, workcell.ProcessId, true);
                currentUnit = validateTuple.Item1;
                maxPackageUnit = validateTuple.Item2;
            }
            else
            {
                var batchPackingRelation = AppRuntime.Service.Resolve<PackingRelationController>()
                    .GetBatchPackingRelation(barcode.Code);

                if (batchPackingRelation == null)
                {
                    throw new ValidationException("采集失败,无此包装号:[{0}]".L10NFormat(barcode.Code));

                }
                // A package that already hangs under another one cannot be packed again.
                if (batchPackingRelation.TreePId.HasValue)
                {
                    throw new ValidationException("包装失败，{0}[{1}]已经被包装。"
                        .L10NFormat(batchPackingRelation.PackageUnitName, batchPackingRelation.PackageNo));
                }
                var itemLabelController = AppRuntime.Service.Resolve<ItemLabelController>();
                var itemLabels = itemLabelController.GetRootPackingRelationItemLabels(batchPackingRelation.Id);
                if (!itemLabels.Any())
                {
                    throw new ValidationException("找不到包装号【{0}】的生产条码".L10NFormat(barcode.Code));
                }
                var itemLabel = itemLabels.FirstOrDefault();
                // Every label under the package's root joins the SN list, so that Validate checks
                // each item in it.
                allSns.AddRange(itemLabels.Select(p => p.Label));
                workOrder = itemLabel.WorkOrder;
                // Here the starting level is the package's own unit.
                validateTuple = ValidateMultPackingProcess(workOrder.Id, workcell.ProcessId, false, batchPackingRelation.PackageUnitId);
                currentUnit = validateTuple.Item1;
                maxPackageUnit = validateTuple.Item2;
            }

            // Without in-advance printing the queue stays empty.
            unitQueue = new Queue<PackingUnit>();
            //如果是提前打印 需要判定第二包装单位需要绑定的第一单位
            if(printMode==PrintMode.InAdvance)
            {
                // The open outer relation comes from Context and may be null;
                // CalculateUpLevelPackageUnit handles a null relation.
                var outerPackingRelation = (PackingRelation ) barcode.Context["OuterPackingRelation"];
                unitQueue = CalculateUpLevelPackageUnit(workOrder, workcell, outerPackingRelation, autoDoPackingMode, currentUnit, maxPackageUnit);
            }
            needMove = validateTuple.Item3;
            return Tuple.Create(allSns, workOrder, currentUnit, unitQueue, needMove);
        }
        
        /// <summary>
        /// 其中Item1为此次采集所采到的包装单位，Item2代表最大包装单位，Item3为是否需要移站
        /// </summary>
        private Tuple<PackingUnit, PackingUnit, bool> ValidateMultPackingProcess(double workOrderId, double processId, bool isSn, double? packageUnitId = null)
        {
            //是否开启了多工序包装
            bool isMultPack = IsMultPacking(workOrderId);
            // Loads all of the order's rules. The current rule is the master-unit rule when no
            // unit id is given, and the rule of that unit otherwise.
            var packageRuleDetails = Query<WorkOrderPackageRuleDetail>()
                .Where(p => p.WorkOrderId == workOrderId).ToList(eagerLoad: new EagerLoadOptions().LoadWithViewProperty());
            var currentPackageRuleDetail = packageRuleDetails.FirstOrDefault(
                x => (packageUnitId == null && x.IsMasterUnit) || (packageUnitId.HasValue && x.PackageUnitId == packageUnitId.Value)
                );
            // Scanning the master unit means the item itself is moved.
            bool needMove = false;
            //如果此次采集的是SN，那么代表依次移站
            if (currentPackageRuleDetail.IsMasterUnit)
            {
                needMove = true;
            }

            if (isMultPack)
            {
                // In multi-process packing only this process's rules count. The max is the highest
                // of them, and the next level is the first of them above the current rule.
                var toBePackingPackageRuleDtls = GetWoPackageRuleDetailOfProcess(workOrderId, processId);
                var maxPackageRuleDetail = toBePackingPackageRuleDtls.OrderByDescending(p => p.GetIndex()).FirstOrDefault();
                var lowerLevelPackageRuleDtl =
                    toBePackingPackageRuleDtls.OrderBy(p => p.GetIndex()).Where(x => x.GetIndex() > currentPackageRuleDetail.GetIndex()).FirstOrDefault();
                // This process has no rule above the scanned unit, so the scan has nothing to go
                // into here.
                if (lowerLevelPackageRuleDtl == null)
                {
                    throw new ValidationException("工单为多工序包装，当前工序未找到【{0}】的上一层【工单包装规则】，请检查！"
                    .L10NFormat(currentPackageRuleDetail.PackageUnitName));
                }
                // A scanned package also needs moving when the level it goes into is this
                // process's lowest rule. For example, if one process packs boxes and the next
                // packs cartons, scanning a box at the carton process sets needMove.
                if (!needMove)
                {
                    var lowest = toBePackingPackageRuleDtls.OrderBy(x => x.GetIndex()).FirstOrDefault();
                    if (lowerLevelPackageRuleDtl.PackageUnitId == lowest.PackageUnitId)
                    {
                        needMove = true;
                    }
                }
                return Tuple.Create(currentPackageRuleDetail.PackageUnit, maxPackageRuleDetail.PackageUnit, needMove);

            }
            else
            {
                // Single packing process: the next level and the max come from all of the order's
                // rules, and needMove depends only on whether the master unit was scanned.
                var lowerLevelPackageRuleDtl =
                    packageRuleDetails.OrderBy(p => p.GetIndex()).Where(x => x.GetIndex() > currentPackageRuleDetail.GetIndex()).FirstOrDefault();
                if (lowerLevelPackageRuleDtl == null)
                {
                    throw new ValidationException("未找到【{0}】的上一层【工单包装规则】，请检查！"
                    .L10NFormat(currentPackageRuleDetail.PackageUnitName));
                }

                var maxPackageRuleDetail = packageRuleDetails.OrderByDescending(p => p.GetIndex()).FirstOrDefault();

                return Tuple.Create(currentPackageRuleDetail.PackageUnit, maxPackageRuleDetail.PackageUnit, needMove);
            }
        }

        /// <summary>
        /// Counts the order's routing processes of packing or repair packing type; more than one
        /// means its levels are split across processes.
        /// </summary>
        private bool IsMultPacking(double workOrderId)
        {
            var packageRuleDetails = Query<WorkOrderRoutingProcess>()
                .Where(p => (p.ProcessType == ProcessType.PackingProcess || p.ProcessType == ProcessType.RepairPackingProcess) && p.WorkOrderId == workOrderId).Count();
            return packageRuleDetails > 1;
        }

        // 根据当前 工单包装规则 和 当前包装单位
        // returnValue	当前包装单位对应出的包装规则。
        // 不能找到则返回null
        private WorkOrderPackageRuleDetail GetUpLevelPackingRule(List<WorkOrderPackageRuleDetail> woRuleDtls, string workOrderNo, PackingUnit packingUnit, bool throwExc = true)
        {
            // Returns the next rule above the given unit, not the unit's own rule. A null unit
            // starts from the master-unit rule, and an unknown unit throws. A missing upper rule
            // throws only when throwExc is true; otherwise the result is null.
            WorkOrderPackageRuleDetail currentRuleDtl;
            if (packingUnit == null)
            {
                currentRuleDtl = woRuleDtls.FirstOrDefault(p => p.PackageUnit.IsMasterUnit);
                if (currentRuleDtl == null)
                {
                    throw new ValidationException("未找到工单[{0}]的为【{1}】包装规则明细"
                        .L10NFormat(workOrderNo, "主单位"));
                }
            }
            else
            {
                currentRuleDtl = woRuleDtls.FirstOrDefault(p => p.PackageUnitId == packingUnit.Id);
                if (currentRuleDtl == null)
                {
                    throw new ValidationException("未找到工单[{0}]的{1}包装明细"
                        .L10NFormat(workOrderNo, packingUnit.Name));
                }
            }

            // The next outer level is the rule with the smallest index larger than the current
            // one; e.g. indexes 0, 1 and 2 with current 1 give 2.
            var upperLevelRuleDtl =
                woRuleDtls.Where(p => p.GetIndex() > currentRuleDtl.GetIndex()).OrderBy(p => p.GetIndex()).FirstOrDefault();
            if (upperLevelRuleDtl == null && throwExc)
            {
                throw new ValidationException("未找到工单【{0}】的【{1}】的上层包装明细"
                    .L10NFormat(workOrderNo, currentRuleDtl.PackageUnitName));
            }

            return upperLevelRuleDtl;
        }


        #endregion

        #region Packing
        /// <summary>
        /// 判断包装单位数量是否已到上限
        /// </summary>
        /// <param name="packingRelation"></param>
        /// <param name="workOrder"></param>
        /// <returns></returns>
        [IgnoreProxy]
        public virtual bool IsPackingRelationItemQtyFull(PackingRelation packingRelation,CYVIVO.MES.WorkOrders.WorkOrder workOrder)
        {
            if(packingRelation == null) throw new ArgumentNullException("packingRelation");
            if(workOrder == null) throw new ArgumentNullException("workOrder");
            // Counts as full only when ItemQty equals the unit's rule Qty exactly; an ItemQty
            // above that Qty is not reported as full.
            var packageRuleDetail = AppRuntime.Service.Resolve<WipPackingController>()
                .GetPackageRuleDetail(packingRelation.PackageUnit, workOrder);
            return packingRelation.ItemQty == packageRuleDetail.Qty;
        }
        /// <summary>
        /// 判断包装包装数量是否到上限
        /// </summary>
        /// <param name="packingRelation"></param>
        /// <param name="workOrder"></param>
        /// <returns></returns>
        public virtual bool IsPackingRelationPackageQtyFull(PackingRelation packingRelation, CYVIVO.MES.WorkOrders.WorkOrder workOrder)
        {
            if(packingRelation == null) throw new ArgumentNullException("packingRelation");
            if (workOrder == null) throw new ArgumentNullException("workOrder");
            var packageRuleDetail = AppRuntime.Service.Resolve<WipPackingController>()
                .GetPackageRuleDetail(packingRelation.PackageUnit, workOrder);

            var innerPackageRuleDtl = AppRuntime.Service.Resolve<WipPackingController>().
                GetInnerPackageRuleDetail(packingRelation.PackageUnit, workOrder);

            // The package-count limit is the unit's Qty divided by the inner unit's Qty; e.g. a
            // carton Qty of 40 over a box Qty of 10 is full at PackedQty 4.
            return packingRelation.PackedQty == packageRuleDetail.Qty / innerPackageRuleDtl.Qty;
        }

        /// <summary>
        /// True only when the stored relation is of the order's top outer unit and its ItemQty
        /// equals that rule's Qty.
        /// </summary>
        private bool IsPackageRuleFull(double relationId, CYVIVO.MES.WorkOrders.WorkOrder workOrder)
        {
            if(workOrder == null)
                throw new ArgumentNullException("workOrder");
            var packageRuleDetail = AppRuntime.Service.Resolve<WipPackingController>()
                .GetTopOuterPackageRuleDetail(workOrder);
            var relation = RepositoryFactory.GetById<PackingRelation>(relationId);
            if(packageRuleDetail.PackageUnitId != relation.PackageUnitId || packageRuleDetail.Qty != relation.ItemQty)
                return false;
            return true;
        }


        public virtual NewPackingStrategyEvent CreatePackingEvent(string group, ScanMode scanModel,
            string collectBarcode, PackingRelation relation, CYVIVO.MES.WorkOrders.WorkOrder workOrder, PackingUnit unit)
        {
            var evt = new NewPackingStrategyEvent();
            evt.Group = group;
            // Any scan mode other than Inner maps to the Outer strategy.
            evt.StrategyType = scanModel == ScanMode.Inner ? ScanStrategyMode.Inner : ScanStrategyMode.Outer;
            evt.CollectBarcode = collectBarcode;
            evt.IsPackageItemFull = IsPackingRelationItemQtyFull(relation, workOrder);
            evt.IsPackageQtyFull = IsPackingRelationPackageQtyFull(relation, workOrder);
            evt.IsPackageRuleFull = IsPackageRuleFull(relation.Id, workOrder);
            // The outer relation is read again with view properties instead of reusing the
            // instance that was passed in.
            evt.OuterPackingRelation = RepositoryFactory.GetById<PackingRelation>(relation.Id, new EagerLoadOptions().LoadWithViewProperty());
            return evt;
        }

        

        /// <summary>
        /// 采集包装
        /// </summary>
        /// <param name="barcode">条码</param>
        /// <param name="collectData">采集结果集</param>
        /// <param name="workcell">工作单元</param>
        /// <param name="needMove"> 是否和包装动作捆绑 </param>
        /// <returns></returns>
        public virtual PackingRelation PackingCollect(string barcode, CollectData collectData, Workcell workcell,bool needMove)
        {
            // The stopwatch covers argument checks, moving and packing; CollectTime is written
            // only when the whole call succeeds.
            var sw = new System.Diagnostics.Stopwatch();
            sw.Start();
            if(string.IsNullOrEmpty(barcode)) throw new ArgumentNullException("barcode");
            if(collectData == null) throw new ArgumentNullException("collectData");
            if(workcell == null) throw new ArgumentNullException("workcell");

            #region 检查参数

            // Without PackingData there is no unit, mode or number queue to pack with.
            if (collectData.PackingData == null)
            {
                throw new ValidationException("采集失败，包装数据为空");
            }
            //包装规则
            PackingUnit currentPackingUnit = collectData.PackingData.CurrentPackingUnit;

            #endregion


            PackingRelation currentPackingRelation = null;
            // Moving and packing share one MES transaction, so Complete is reached only if both
            // succeed.
            using (var ts = DbAccesserFactory.TransactionScope("MES", System.Data.IsolationLevel.Unspecified))
            {
                // Items are moved before they are packed, so a packing failure also leaves the
                // move uncommitted.
                if (needMove)
                {
                    MoveOnPackageProcess(barcode, collectData, workcell, currentPackingUnit);
                }
                currentPackingRelation = ProcessPackageRelation(barcode, collectData, workcell);
                ts.Complete();
            }
            sw.Stop();
            DistributionContext.GlobalContext["CollectTime"] = sw.ElapsedMilliseconds;
            return currentPackingRelation;
        }

        //所有需要的包装移站
        private void MoveOnPackageProcess(string barcode, CollectData collectData, Workcell workcell, PackingUnit currentPackingUnit)
        {
            // A single item label is moved as it is; a package number is expanded to every label
            // under its root.
            if (currentPackingUnit == null || currentPackingUnit.IsMasterUnit)
            {
                Move(new[] { barcode }, collectData, workcell);
            }
            else
            {
                BatchPackingRelation innerRelation = AppRuntime.Service.Resolve<PackingRelationController>().GetBatchPackingRelation(barcode);
                if (innerRelation == null)
                {
                    throw new ValidationException("采集失败,无此包装号:[{0}]".L10NFormat(barcode));
                }
                // These are the same package checks ProcessPackageRelation makes, run here first
                // because the move comes before packing.
                if (innerRelation.TreePId != null)
                {
                    throw new ValidationException("包装失败，{0}[{1}]已打包".L10NFormat(innerRelation.PackageUnitName, innerRelation.PackageNo));
                }

                var itemLabelDoc = AppRuntime.Service.Resolve<ItemLabelController>();
                var itemLabels = itemLabelDoc.GetRootPackingRelationItemLabels(innerRelation.Id);
                if (!itemLabels.Any())
                {
                    throw new ValidationException("找不到包装号【{0}】的生产条码".L10NFormat(barcode));
                }

                var allBarcodes = itemLabels.Select(p => p.Label).ToArray();

                for (int i = 0; i < allBarcodes.Length; i++)
                {
                    // Each label is moved in its own Move call with its own Clone of collectData,
                    // rather than with the shared instance.
                    CollectData newCollectData = collectData.Clone();
                    Move(new[] { allBarcodes[i] }, newCollectData, workcell);
                }
            }
        }
        #endregion
    }
}
