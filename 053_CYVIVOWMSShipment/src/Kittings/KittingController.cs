/*
 * Plans stock allocation for shipments and records the results. It first merges supply from
 * on-hand stock, transfers, purchases in transit and unfinished work orders into one list of
 * AnalysOnhandData. It then walks demand in priority order and deducts from that shared list.
 * ShippingPlanAnalys handles ShippingPlanAnalysis rows that share a plan number.
 * ShippingOnhandAnalys handles ShippingOnhandAnalysis headers and detail lines created from
 * shipping orders by SaveShippingOrderOnhand. Each deduction lowers AvailableQty on the shared
 * rows, so earlier demand is served first and later demand sees only what is left, and outcomes
 * are saved as a KittingType per line inside a transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Core.Common;
using CYVIVO.Core.Common.Controllers;
using CYVIVO.Core.WorkOrders;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.Inspection;
using CYVIVO.EventMessages.MES.WorkOrders;
using CYVIVO.EventMessages.MES.WorkOrders.Models;
using CYVIVO.EventMessages.WMS.Receipt;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Rbac;
using CYVIVO.Resources.Employees;
using CYVIVO.Services;
using CYVIVO.WMS.Shipment;
using CYVIVO.Warehouses;
using CYVIVO.Warehouses.Enums;
using CommonConfigs = CYVIVO.Common.Configs.CommonConfigs;
using WoState = CYVIVO.Core.WorkOrders.WorkOrderState;

namespace CYVIVO.WMS.Shipment.Kittings
{
    public class KittingController : DomainController
    {
        /// <summary>
        /// 配货方案分析
        /// </summary>
        public virtual ShippingPlanAnalysis GetShippingPlanAnalysis(string saleNo, string itemCode, string itemExtProp, DateTime shippingDate)
        {
            // Returns the first plan row matching all four keys, or null when none matches.
            return Query<ShippingPlanAnalysis>().Where(p => p.SaleNo == saleNo && p.Item.Code == itemCode && p.ItemExtPropName == itemExtProp && p.ShippingDate == shippingDate)
                .FirstOrDefault();
        }

        /// <summary>
        /// 配货方案分析编号
        /// </summary>
        public virtual string GetShippingPlanAnalysisNo()
        {
            // The numbering rule is looked up by the ShippingPlanAnalysis type; a missing config,
            // or one with no BacodeRule, raises a validation error instead of returning an empty
            // number.
            CommonConfigs.NoConfigValue noConfig = ConfigService.GetConfig(new CommonConfigs.NoConfig(), typeof(ShippingPlanAnalysis));
            if (noConfig == null || noConfig.BacodeRule == null) throw new ValidationException("未找到方案编码生成规则,请检查规则配置".L10N());
            // Asks the number rule for a segment of one number and returns that single value, or
            // null if the segment comes back empty.
            return AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(noConfig.BacodeRule.Id, 1, null).FirstOrDefault();
        }

        /// <summary>
        /// 获取配货方案分析数据
        /// </summary>
        public virtual EntityList<ShippingPlanAnalysis> GetShippingPlanAnalyses(string no)
        {
            // All rows sharing a plan number form one plan; view properties are eager-loaded so
            // display fields such as names are filled.
            return Query<ShippingPlanAnalysis>().Where(p => p.No == no)
                .ToList(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取配货方案分析查询配置数据
        /// </summary>
        public virtual EntityList<ShippingPlanAnalysis> GetShippingPlanAnalyses(ShippingPlanAnalysisCriteria criteria)
        {
            // With LoadNewest, the number comes from the current user's most recently created row
            // and overwrites criteria.No, so a number passed by the caller is replaced.
            if (criteria.LoadNewest)
            {
                var plan = Query<ShippingPlanAnalysis>().Where(p => p.CreateBy == AppRuntime.IdentityId)
                    .OrderByDescending(p => p.CreateDate).FirstOrDefault();
                // A user with no plans gets an empty list rather than a query on the earlier
                // number.
                if (plan == null) return new EntityList<ShippingPlanAnalysis>();
                criteria.No = plan.No;
            }

            if (criteria.No.IsNotEmpty())
            {
                // Rows come back by Priority ascending, the order the analysis uses to serve
                // demand.
                return Query<ShippingPlanAnalysis>().Where(p => p.No == criteria.No).OrderBy(p => p.Priority)
                    .ToList(new EagerLoadOptions().LoadWithViewProperty());
            }
            // With neither a number nor LoadNewest, an empty list is returned rather than every
            // plan.
            return new EntityList<ShippingPlanAnalysis>();
        }

        /// <summary>
        /// 获取配货方案分析视图模型数据
        /// </summary>
        public virtual EntityList<ShippingPlanViewModel> GetShippingPlanViewModels(
            ShippingPlanViewModelCriteria criteria)
        {
            var rst = new EntityList<ShippingPlanViewModel>();
            var query = Query<ShippingPlanAnalysis>();
            if (criteria.No.IsNotEmpty()) query.Where(p => p.No.Contains(criteria.No));
            if (criteria.ProjectDesc.IsNotEmpty()) query.Where(p => p.ProjectDesc.Contains(criteria.ProjectDesc));
            // The creator name filter goes through a join on Employee, since the plan row itself
            // holds the creator id.
            if (criteria.CreateByName.IsNotEmpty())
                query.Join<Employee>((a, b) => a.CreateBy == b.Id && b.Name.Contains(criteria.CreateByName));
            if (criteria.CreateDate.BeginValue.HasValue)
                query.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue.Value);
            if (criteria.CreateDate.EndValue.HasValue)
                query.Where(p => p.CreateDate <= criteria.CreateDate.EndValue.Value);
            var datas = query.ToList(new EagerLoadOptions().LoadWithViewProperty());
            // Several rows share one plan number, so one view model is built per number with
            // header fields taken from the group's first row; e.g. three rows numbered P1 and two
            // numbered P2 give two models.
            datas.GroupBy(f => f.No).ForEach(p =>
            {
                var data = p.FirstOrDefault();
                var model = new ShippingPlanViewModel
                {
                    No = p.Key,
                    ProjectDesc = data.ProjectDesc,
                    CreateByName = data.CreateByName,
                    CreateDate = data.CreateDate,
                    UpdateByName = data.UpdateByName,
                    UpdateDate = data.UpdateDate
                };
                rst.Add(model);
            });
            // The total count is the number of plans, not rows, and is set before sorting newest
            // first by creation date.
            rst.SetTotalCount(rst.Count());
            return rst.OrderByDescending(p => p.CreateDate).AsEntityList();
        }

        /// <summary>
        ///  获取配货方案仓库默认显示列表
        /// </summary>
        public virtual EntityList<SelectWarehouseViewModel> GetWarehouseData(SelectWarehouseViewModelCriteria criteria)
        {
            IEntityQueryer<Warehouse> query = Query<Warehouse>();
            // Holds the ids of warehouses to pin to the top, parsed from the comma-separated
            // WarehouseIds text.
            List<double> whIds = new List<double>();
            if (criteria != null)
            {
                if (!string.IsNullOrEmpty(criteria.Code)) query.Where(p => p.Code.Contains(criteria.Code));
                if (!string.IsNullOrEmpty(criteria.Name)) query.Where(p => p.Name.Contains(criteria.Name));
                if (criteria.LibraryType.HasValue)
                    query.Where(p => (int)p.LibraryType == (int)criteria.LibraryType.Value);
                if (criteria.IsFrozen.HasValue) query.Where(p => p.IsFrozen == criteria.IsFrozen.Value);
                if (criteria.State.HasValue) query.Where(p => (int)p.State == (int)criteria.State.Value);
                if (criteria.WarehouseIds.IsNotEmpty())
                {
                    // Entries that do not parse as a number are skipped, so "3,x,7" yields 3 and
                    // 7.
                    criteria.WarehouseIds.Split(',').ForEach(p =>
                    {
                        double v = 0;
                        if (double.TryParse(p, out v)) whIds.Add(v);
                    });
                }
            }

            var eagerLoad = new EagerLoadOptions();
            eagerLoad.LoadWithViewProperty();
            query.OrderBy(criteria.OrderInfoList);
            var whs = query.ToList(null, eagerLoad);
            var rst = new EntityList<SelectWarehouseViewModel>();
            whs.ForEach(p =>
            {
                var m = SetSelectWarehouseViewModel(p);
                // Warehouses whose id was listed are flagged IsTop.
                if (whIds.Count > 0 && whIds.Contains(p.Id)) m.IsTop = true;
                rst.Add(m);
            });
            // Sorting descending on IsTop puts the listed warehouses first; within each part the
            // order from OrderInfoList is kept.
            return rst.OrderByDescending(p => p.IsTop).AsEntityList();
        }

        private SelectWarehouseViewModel SetSelectWarehouseViewModel(Warehouse p)
        {
            var info = new SelectWarehouseViewModel
            {
                Category = p.Category,
                Code = p.Code,
                Name = p.Name,
                IsFrozen = p.IsFrozen,
                LibraryType = p.LibraryType,
                SimpleCode = p.SimpleCode
            };
            // The view model carries the warehouse's own Id, so the ids a user picks can be saved
            // back as warehouse ids.
            info.SetId(p.Id);

            return info;
        }

        /// <summary>
        /// 保存仓库的选择
        /// </summary>
        public virtual void SavePlanWarehouse(string no, string warehouseIds, string warehouseNames)
        {
            // Every row with this plan number is updated in one statement, which keeps the value
            // PrepareDatas reads from the first row the same for the whole plan.
            DB.Update<ShippingPlanAnalysis>()
                .Where(p => p.No == no)
                .Set(p => p.WarehouseIds, warehouseIds)
                .Set(p => p.WarehouseNames, warehouseNames)
                .Execute();
        }

        private void SavePlans(EntityList<ShippingPlanAnalysis> plans, EntityList<ShippingPlanAnalysisDetail> planDtls)
        {
            // Old details are deleted, then the plans and new details are saved, all in one
            // transaction, so a rerun replaces earlier detail rows instead of adding to them.
            using (var tran = DbAccesserFactory.TransactionScope())
            {
                DeletePlanDetails(plans);
                RepositoryFactory.Save(plans);
                // planDtls is null when no supply was found, and then only the plans' KittingType
                // is written.
                if (planDtls != null && planDtls.Count > 0)
                    RepositoryFactory.Save(planDtls);
                tran.Complete();
            }
        }

        private void PrepareDatas(EntityList<ShippingPlanAnalysis> plans, List<double> warehouseIds, List<double> itemIds)
        {
            // The warehouse selection is read only from the first plan row; an empty selection
            // stops the analysis with a validation error.
            var plan = plans.FirstOrDefault();
            var whIds = plan.WarehouseIds;
            if (whIds.IsNullOrEmpty()) throw new ValidationException("请选择仓库后操作".L10N());
            // Non-numeric ids are skipped; the lists passed in are filled in place for the caller.
            whIds.Split(',').ForEach(p =>
            {
                double whId;
                if (double.TryParse(p, out whId))
                    warehouseIds.Add(whId);
            });
            // Item ids are de-duplicated, since several plan rows may ask for the same item.
            plans.Select(f => f.ItemId).Distinct().ToList().ForEach(p => { itemIds.Add(p); });
        }

        /// <summary>
        /// 配货方案分析
        /// </summary>
        public virtual string ShippingPlanAnalys(string no, bool isBuyOnWay, bool isMakeOnWay)
        {
            var plans = GetShippingPlanAnalyses(no);
            if (plans.Count == 0) throw new ValidationException("编号{0}不存在".L10nFormat(no));
            List<double> warehouseIds = new List<double>();
            List<double> itemIds = new List<double>();
            PrepareDatas(plans, warehouseIds, itemIds);
            // The latest shipping date bounds which in-transit and in-make supply is collected at
            // all; the per-row date check below narrows it further.
            var lastDate = plans.Max(f => f.ShippingDate);
            // Supply is gathered through the IKitting service, with no transfer supply and no
            // store, project or task filter.
            var onhandDatas = AppRuntime.Service.Resolve<IKitting>()
                .SetOnhandList(warehouseIds, itemIds, isBuyOnWay, isMakeOnWay, lastDate);
            // 如果没有可用库存就不用走分析了
            if (onhandDatas.Count == 0)
            {
                // Every row is marked Fail and saved with no detail rows; SavePlans still deletes
                // the earlier details.
                plans.ForEach(f => f.KittingType = KittingType.Fail);
                SavePlans(plans, null);
                return String.Empty;
            }
            List<string> itemNames = new List<string>();

            EntityList<ShippingPlanAnalysisDetail> shippingPlanAnalysisDetails = new EntityList<ShippingPlanAnalysisDetail>();

            // Rows are handled item by item and, within an item, by Priority ascending; because
            // deductions change the shared onhandDatas rows, a lower Priority value gets first
            // claim on supply.
            plans.GroupBy(p => p.ItemId).ForEach(a =>
            {
                a.OrderBy(p => p.Priority).ForEach(p =>
                {
                    // Only supply whose extension properties match the row's is eligible; the Ids
                    // of that subset are then used to filter the full list.
                    var analysOnhandDatas = SelectOnhandDatasByItemExtPorp(p.ItemExtPropName, onhandDatas);
                    var usedIds = (from d in analysOnhandDatas select d.Id).ToList();
                    // Stock rows (QtyFrom 0) always qualify, while other supply qualifies only if
                    // its FinishDate is on or before this row's ShippingDate; candidates are
                    // consumed by warehouse, then lot, then QtyFrom.
                    var itemOnhands = onhandDatas.Where(q => usedIds.Contains(q.Id) && q.ItemId == a.Key && q.AvailableQty > 0
                            && ((q.QtyFrom != 0 && q.FinishDate <= p.ShippingDate) || (q.QtyFrom == 0)))
                        .OrderBy(q => q.WarehouseId).ThenBy(q => q.LotCode).ThenBy(q => q.QtyFrom)
                        .ToList();
                    decimal onhandQty = itemOnhands.Sum(q => q.AvailableQty);
                    // A row is filled only when the total covers it; partial coverage deducts
                    // nothing and marks Fail.
                    if (onhandQty >= p.ShippingQty)
                    {
                        decimal needQty = p.ShippingQty;
                        // Greedy deduction: e.g. need 10 against rows of 4 and 9 takes 4 (need 6)
                        // and then 6 (leaving 3 on the second row), producing two detail rows.
                        itemOnhands.ForEach(f =>
                        {
                            if (needQty > 0)
                            {
                                decimal deductionQty = needQty;
                                if (f.AvailableQty >= needQty)
                                {
                                    needQty = 0;
                                }
                                else
                                {
                                    needQty = needQty - f.AvailableQty;
                                    deductionQty = f.AvailableQty;
                                }

                                f.AvailableQty = f.AvailableQty - deductionQty;
                                //保存明细记录
                                var planDtl = new ShippingPlanAnalysisDetail
                                {
                                    LotCode = f.LotCodeDesc,
                                    ShippingPlanAnalysisId = p.Id,
                                    Qty = deductionQty,
                                    WarehouseId = f.WarehouseId,
                                };
                                shippingPlanAnalysisDetails.Add(planDtl);
                                // The supply row that completes the need sets the type: source 0
                                // gives Sufficient, 2 Tight, 3 WaitMakes; any other source leaves
                                // KittingType as it was.
                                if (needQty == 0)
                                {
                                    if (f.QtyFrom == 0)
                                    {
                                        p.KittingType = KittingType.Sufficient;
                                    }
                                    if (f.QtyFrom == 2)
                                    {
                                        p.KittingType = KittingType.Tight;
                                    }
                                    else if (f.QtyFrom == 3)
                                    {
                                        p.KittingType = KittingType.WaitMakes;
                                    }
                                }
                            }
                        });
                    }
                    else
                    {
                        itemNames.Add(p.ItemCode);
                        // Nothing is deducted for a short row, so its quantity stays available to
                        // later rows of the same item.
                        p.KittingType = KittingType.Fail;
                    }
                });
            });
            // Plans and all detail rows are saved together only after every item has been
            // processed.
            SavePlans(plans, shippingPlanAnalysisDetails);
            return String.Empty;
        }
        /// <summary>
        /// 配货分析 from 调拨单
        /// </summary>
        public virtual List<AnalysOnhandData> SetOnhandList(List<double> warehouseIds, List<double> itemIds,
            bool isBuyOnWay, bool isMakeOnWay, DateTime lastDate,
            bool isAllocate = false, string storeCode = "", string projectNo = "", string taskNo = "")
        {
            // Sources are appended in a fixed order: purchase in transit, in-make, transfers, then
            // on-hand stock.
            var onhandDatas = new List<AnalysOnhandData>();
            //备货采购在途
            if (isBuyOnWay)
            {
                onhandDatas.AddRange(AppRuntime.Service.Resolve<IReceipt>().GetReceiptAnalysOnhandDatas(itemIds, warehouseIds, lastDate, storeCode, projectNo, taskNo));
            }
            //备货在制 
            if (isMakeOnWay)
            {
                // In-make supply comes from this controller's own work-order query, bounded by
                // lastDate.
                onhandDatas.AddRange(GetReceiptAnalysOnhandDatas(itemIds, warehouseIds, lastDate));
            }
            //是否考量在途
            if (isAllocate)
            {
                onhandDatas.AddRange(AppRuntime.Service.Resolve<IInventory>()
                    .GetAllocateAnalysOnhandDatas(itemIds, warehouseIds));
            }
            //查询库存 物料 LOT-显示LOT  LPN-显示LPN 散-显示“无” 
            var lpnOnhands = AppRuntime.Service.Resolve<OnHandController>().GetLotLpnOnhands(itemIds, warehouseIds, storeCode, projectNo, taskNo);
            // With no on-hand stock, an empty list is returned only if no other source produced
            // rows either; otherwise the other rows go on to the numbering step.
            if (lpnOnhands.Count == 0)
            {
                if (onhandDatas.Count == 0)
                {
                    return new List<AnalysOnhandData>();
                }
            }
            else
            {
                lpnOnhands.ForEach(p =>
                {
                    // On-hand rows are tagged QtyFrom 0 and get no FinishDate; the lot code also
                    // serves as the display text.
                    var onhand = new AnalysOnhandData
                    {
                        AvailableQty = p.AvailableQty,
                        ItemId = p.ItemId,
                        LotCode = p.LotCode,
                        LotCodeDesc = p.LotCode,
                        Lpn = p.Lpn,
                        AreaId = p.StorageAreaId,
                        LocationId = p.StorageLocationId,
                        ProjectNo = p.ProjectNo,
                        TaskNo = p.TaskNo,
                        QtyFrom = 0,
                        WarehouseId = p.WarehouseId,
                        ItemExtPropName = p.ItemExtPropName
                    };
                    onhandDatas.Add(onhand);
                });
            }
            // Ids are assigned as list positions, 0 to Count-1, after all sources are merged, and
            // callers use them to match filtered subsets back to this list; null lot codes become
            // empty so lot comparisons and sorting always see a string.
            for (var i = 0; i < onhandDatas.Count; i++)
            {
                onhandDatas[i].Id = i;
                if (onhandDatas[i].LotCode.IsNullOrEmpty())
                    onhandDatas[i].LotCode = string.Empty;
            }
            return onhandDatas;
        }

        private void DeletePlanDetails(EntityList<ShippingPlanAnalysis> plans)
        {
            // Details are removed for every plan row id before saving, so each run starts with no
            // details.
            List<double> ids = plans.Select(f => f.Id).Distinct().ToList();

            // The ids go through SplitDataExecute, whose callback deletes the details belonging to
            // each set of ids it receives.
            ids.SplitDataExecute(conditionIds =>
            {
                DB.Delete<ShippingPlanAnalysisDetail>().Where(p => conditionIds.Contains(p.ShippingPlanAnalysisId)).Execute();
            });
        }

        /// <summary>
        /// 获取在制数量
        /// </summary>
        public virtual List<AnalysOnhandData> GetReceiptAnalysOnhandDatas(List<double> itemIds, List<double> warehouseIds, DateTime? lastFinishDate)
        {
            var rst = new List<AnalysOnhandData>();
            // Work orders are restricted to the given products by a generated contains-expression
            // on ProductId; when none is produced there is nothing to query.
            var woLimit = ExpressionEx.CreateContainsExpression<WorkOrder>(itemIds.Distinct().ToList(), "x", "ProductId");
            if (woLimit == null) return rst;
            // Only work orders that are not started or in progress count as supply.
            var queryer = Query<WorkOrder>()
                .Where(woLimit)
                .Where(p => p.State == WoState.NotStarted || p.State == WoState.Wip);
            // A null lastFinishDate skips the date bound and takes all such orders.
            if (lastFinishDate != null)
            {
                queryer.Where(p => p.PlanEndDate <= lastFinishDate);
            }
            //取制令信息 
            var wos = queryer.ToList();
            if (wos.Count == 0) return rst;
            var wocodes = wos.Select(f => f.No).ToList();
            // All in-make supply is placed in one warehouse from IToStorageBarcode; if that
            // warehouse is not among those analysed, no in-make rows are returned.
            var whId = AppRuntime.Service.Resolve<IToStorageBarcode>().GetWoWarehouse();
            if (!warehouseIds.Contains(whId)) return rst;
            var asnWos = AppRuntime.Service.Resolve<IReceipt>().GetAsnWoDatas(wocodes);
            var woPros = AppRuntime.Service.Resolve<IWoItemProperty>().GetWoItemPropertyDatas(wocodes);
            // Orders are grouped by planned end date, product and number, and each group becomes
            // one supply row.
            wos.GroupBy(p => new { p.PlanEndDate, p.ProductId, p.No }).ForEach(a =>
            {
                //计划入库数量
                decimal planQty = a.Sum(f => f.PlanQty);
                //已缴库的数量
                decimal stockInQty = asnWos.Where(p => a.Select(f => f.No).ToList().Contains(p.Wo)).Sum(f => f.ReceiptQty);
                //拼接制令扩展属性字符串
                var woPro = woPros.FirstOrDefault(f => f.WorkOrderNo == a.Key.No);
                string itemExtPropNames = string.Empty;
                // Properties are joined as Name:Value pairs ordered by DefinitionId and separated
                // by semicolons, then the trailing semicolon is removed; e.g. A=1 and B=2 give
                // "A:1;B:2", the format SelectOnhandDatasByItemExtPorp splits on.
                if (woPro != null && woPro.ItemPropertyDatas.Count > 0)
                {
                    woPro.ItemPropertyDatas.OrderBy(p => p.DefinitionId).ForEach(p =>
                    {
                        itemExtPropNames = itemExtPropNames + p.DefinitionName + ":" + p.DefinitionValue + ";";
                    });
                    itemExtPropNames = itemExtPropNames.Remove(itemExtPropNames.Length - 1, 1);
                }
                // Available quantity is planned minus already received, e.g. planned 100 with 30
                // received gives 70; QtyFrom 3 marks the row as in-make, and FinishDate holds the
                // planned end date checked against demand dates.
                var woData = new AnalysOnhandData
                {
                    AvailableQty = planQty - stockInQty,
                    FinishDate = a.Key.PlanEndDate,
                    ItemId = a.Key.ProductId,
                    LotCodeDesc = "在制批".L10N(),
                    WarehouseId = whId,
                    QtyFrom = 3,
                    ItemExtPropName = itemExtPropNames
                };
                rst.Add(woData);
            });
            return rst;
        }

        private List<AnalysOnhandData> SelectOnhandDatasByItemExtPorp(string itemPropName, List<AnalysOnhandData> analysOnhands)
        {
            // Demand without properties matches only supply that has none.
            if (itemPropName.IsNullOrEmpty())
                return analysOnhands.Where(p => p.ItemExtPropName.IsNullOrEmpty()).ToList();
            var newAnalysOnhands = new List<AnalysOnhandData>();
            // Otherwise supply matches when it has the same number of semicolon-separated entries
            // and contains each demand entry in any order: "A:1;B:2" matches "B:2;A:1" but not
            // "A:1" or "A:1;B:2;C:3".
            string[] propArray = itemPropName.Split(';');
            analysOnhands.Where(f => f.ItemExtPropName.IsNotEmpty()).ForEach(p =>
            {
                var onhandPropArray = p.ItemExtPropName.Split(';');
                if (onhandPropArray.Length == propArray.Length)
                {
                    Boolean isUse = true;
                    propArray.ForEach(f =>
                    {
                        if (!onhandPropArray.Contains(f)) isUse = false;
                    });
                    if (isUse) newAnalysOnhands.Add(p);
                }
            });
            return newAnalysOnhands;
        }

        /// <summary>
        /// 配货分析  from 发运单
        /// </summary>
        public virtual string ShippingOnhandAnalys(string no, bool isBuyOnWay, bool isMakeOnWay, bool isAllocate)
        {
            // Nothing is analysed or saved when the number has no headers or no detail lines.
            var anas = this.GetShippingOnhandAnalyses(no);
            if (!anas.Any()) return string.Empty;
            var analysDtls = GetShippingOnhandAnalysisDetails(no);
            if (!analysDtls.Any()) return string.Empty;
            // Item and warehouse ids are taken from every detail line, duplicates included.
            List<double> itemIds = analysDtls.Select(f => f.ItemId).ToList();
            List<double> warehouseIds = analysDtls.Select(f => f.WarehouseId).ToList();
            var lastDate = analysDtls.Max(f => f.DeliveryDate);
            // The latest delivery date is moved to the last second of its day, so supply finishing
            // at any time that day is collected; e.g. 08:30 becomes 23:59:59 of the same date.
            lastDate = lastDate.Date;
            lastDate = lastDate.AddDays(1);
            lastDate = lastDate.AddSeconds(-1);
            // Transfer supply is included only when isAllocate is set.
            var onhandDatas = AppRuntime.Service.Resolve<IKitting>().SetOnhandList(warehouseIds, itemIds, isBuyOnWay, isMakeOnWay, lastDate, isAllocate);
            // Headers are processed in the Priority order of the query, each consuming shared
            // supply before the next.
            anas.ForEach(a =>
            {
                HandleSoAnalyData(a, analysDtls, onhandDatas, isBuyOnWay, isMakeOnWay, isAllocate);
                // A header takes the worst state among its lines, checked as Fail, then Tight,
                // WaitMakes, StockAndAllot, and Sufficient otherwise.
                if (analysDtls.Where(p => p.ShippingOnhandAnalysisId == a.Id).Any(p => p.KittingType == KittingType.Fail))
                    a.KittingType = KittingType.Fail;
                else if (analysDtls.Where(p => p.ShippingOnhandAnalysisId == a.Id).Any(p => p.KittingType == KittingType.Tight))
                    a.KittingType = KittingType.Tight;
                else if (analysDtls.Where(p => p.ShippingOnhandAnalysisId == a.Id).Any(p => p.KittingType == KittingType.WaitMakes))
                    a.KittingType = KittingType.WaitMakes;
                else if (analysDtls.Where(p => p.ShippingOnhandAnalysisId == a.Id).Any(p => p.KittingType == KittingType.StockAndAllot))
                    a.KittingType = KittingType.StockAndAllot;
                else a.KittingType = KittingType.Sufficient;
            });
            // Lines and headers are saved in one transaction.
            using (var tran = DbAccesserFactory.TransactionScope())
            {
                RepositoryFactory.Save(analysDtls);
                RepositoryFactory.Save(anas);
                tran.Complete();
            }

            return string.Empty;
        }

        private void HandleSoAnalyData(ShippingOnhandAnalysis a, EntityList<ShippingOnhandAnalysisDetail> analysDtls, List<AnalysOnhandData> onhandDatas, bool isBuyOnWay, bool isMakeOnWay, bool isAllocate)
        {
            // Only this header's lines are handled, grouped by item and taken in LineNo order.
            analysDtls.Where(p => p.ShippingOnhandAnalysisId == a.Id).GroupBy(p => p.ItemId).ForEach(b =>
            {
                b.OrderBy(p => p.LineNo).ToList().ForEach(p =>
                {
                    // Eligibility by extension properties is computed on the full supply list and
                    // applied later through usedIds.
                    var itemOnhands = SelectOnhandDatasByItemExtPorp(p.ItemExtPropName, onhandDatas);
                    var usedIds = (from d in itemOnhands select d.Id).ToList();
                    // lineOnhands starts as the shared list itself; each filter builds a new list
                    // but keeps the same row objects, so deductions still reach onhandDatas.
                    var lineOnhands = onhandDatas;
                    //先按是否指定Lot过滤
                    if (p.LotCode.IsNotEmpty())
                        lineOnhands = lineOnhands.Where(q => q.LotCode == p.LotCode).ToList();
                    //先按是否指定Lpn过滤
                    if (p.Lpn.IsNotEmpty())
                        lineOnhands = lineOnhands.Where(q => q.Lpn == p.Lpn).ToList();
                    //先按是否指定库区过滤
                    if (p.AppointArea != null)
                        lineOnhands = lineOnhands.Where(q => q.AreaId == p.AppointArea).ToList();
                    //先按是否指定库位过滤
                    if (p.AppointLocation != null)
                        lineOnhands = lineOnhands.Where(q => q.LocationId == p.AppointLocation).ToList();
                    //先按是否指定项目号过滤
                    if (p.AppointProjectNo.IsNotEmpty())
                        lineOnhands = lineOnhands.Where(q => q.ProjectNo == p.AppointProjectNo).ToList();
                    //先按是否指定任务号过滤
                    if (p.AppointTaskNo.IsNotEmpty())
                        lineOnhands = lineOnhands.Where(q => q.TaskNo == p.AppointTaskNo).ToList();
                    // Supply must be in the line's warehouse and for its item; sources 0 and 1
                    // always count, others only if finished by the DeliveryDate, and sorting by
                    // QtyFrom consumes source 0 first, then 1, 2 and 3.
                    var datas = lineOnhands.Where(q => q.WarehouseId == p.WarehouseId
                            && usedIds.Contains(q.Id) && q.ItemId == b.Key
                            && q.AvailableQty > 0
                            && ((q.QtyFrom != 0 && q.QtyFrom != 1 && q.FinishDate <= p.DeliveryDate) || q.QtyFrom == 0 || q.QtyFrom == 1)
                          )
                        .OrderBy(q => q.QtyFrom).ToList();
                    // Per-source totals feed the description text; stockQty is their sum and
                    // decides whether the line can be filled.
                    var onhandQty = datas.Where(q => q.QtyFrom == 0).Sum(q => q.AvailableQty);
                    var allocateQty = datas.Where(q => q.QtyFrom == 1).Sum(q => q.AvailableQty);
                    var buyQty = datas.Where(q => q.QtyFrom == 2).Sum(q => q.AvailableQty);
                    var makeQty = datas.Where(q => q.QtyFrom == 3).Sum(q => q.AvailableQty);
                    var stockQty = datas.Sum(q => q.AvailableQty);
                    // A line with ExpectQty of zero or less passes this check but nothing is
                    // deducted, so its type and text are left as they were.
                    if (stockQty >= p.ExpectQty)
                    {
                        decimal needQty = p.ExpectQty;
                        // 处理可用量足够数据
                        HandleItemOnhands(p, datas, needQty, onhandQty, allocateQty, buyQty, makeQty, isAllocate, isBuyOnWay);
                    }
                    else
                    {
                        //处理不足数据
                        HandleAnalyDescData(p, onhandQty, allocateQty, buyQty, makeQty, isAllocate, isBuyOnWay, isMakeOnWay);
                    }
                });
            });
        }

        private void HandleItemOnhands(ShippingOnhandAnalysisDetail p, List<AnalysOnhandData> itemOnhands, decimal needQty, decimal onhandQty, decimal allocateQty, decimal buyQty, decimal makeQty, bool isAllocate, bool isBuyOnWay)
        {
            // needQty is a copy, so the greedy deduction runs without changing the caller's value;
            // e.g. need 10 with stock 6 and purchase 8 takes 6 and then 4, ends on a QtyFrom 2 row
            // and yields Tight.
            itemOnhands.ForEach(f =>
            {
                if (needQty > 0)
                {
                    decimal deductionQty = needQty;
                    if (f.AvailableQty >= needQty)
                    {
                        needQty = 0;
                    }
                    else
                    {
                        needQty = needQty - f.AvailableQty;
                        deductionQty = f.AvailableQty;
                    }

                    f.AvailableQty = f.AvailableQty - deductionQty;
                    // The source of the row that completes the need sets type and text, and the
                    // text always shows the totals from before deduction.
                    if (needQty == 0)
                    {
                        if (f.QtyFrom == 0)
                        {
                            p.KittingDesc = "库存数量{0}".L10nFormat(onhandQty);
                            p.KittingType = KittingType.Sufficient;
                        }
                        if (f.QtyFrom == 1)
                        {
                            p.KittingDesc = "库存数量{0}、调拨数量{1}".L10nFormat(onhandQty, allocateQty);
                            p.KittingType = KittingType.StockAndAllot;
                        }
                        if (f.QtyFrom == 2)
                        {
                            if (isAllocate) p.KittingDesc = "库存数量{0}、调拨数量{1}、采购在途{2}".L10nFormat(onhandQty, allocateQty, buyQty);
                            else p.KittingDesc = "库存数量{0}、采购在途{1}".L10nFormat(onhandQty, buyQty);
                            p.KittingType = KittingType.Tight;
                        }
                        else if (f.QtyFrom == 3)
                        {
                            // Optional parts end with a separator so they sit between the stock
                            // and in-make figures.
                            string strWxts = string.Empty;
                            if (isAllocate) strWxts = "调拨数量{0}、".L10nFormat(allocateQty);
                            if (isBuyOnWay) strWxts += "采购在途{0}、".L10nFormat(buyQty);
                            p.KittingDesc = "库存数量{0}、{1}在制数量{2}".L10nFormat(onhandQty, strWxts, makeQty);
                            p.KittingType = KittingType.WaitMakes;
                        }
                    }
                }
            });
        }

        private void HandleAnalyDescData(ShippingOnhandAnalysisDetail p, decimal onhandQty, decimal allocateQty, decimal buyQty, decimal makeQty, bool isAllocate, bool isBuyOnWay, bool isMakeOnWay)
        {
            // A short line is always Fail; its text lists any restrictions the line carried and
            // then the available totals.
            p.KittingType = KittingType.Fail;
            string strDescs = string.Empty;
            if (p.LotCode.IsNotEmpty()) strDescs += "指定批次{0}、".L10nFormat(p.LotCode);
            if (p.Lpn.IsNotEmpty()) strDescs += "指定LPN{0}、".L10nFormat(p.Lpn);
            if (p.AppointLocation != null) strDescs += "指定库位{0}、".L10nFormat(p.AppointLocationCode);
            if (p.AppointArea != null) strDescs += "指定库区{0}、".L10nFormat(p.AppointAreaCode);
            if (p.AppointProjectNo.IsNotEmpty()) strDescs += "指定项目号{0}、".L10nFormat(p.AppointProjectNo);
            if (p.AppointTaskNo.IsNotEmpty()) strDescs += "指定任务号{0}、".L10nFormat(p.AppointTaskNo);

            // The last separator is replaced by the shortage wording, so a line with lot L1 and
            // LPN P1 shows both restrictions joined, then the shortage mark, then the stock
            // figure.
            if (strDescs.IsNotEmpty()) strDescs = strDescs.Remove(strDescs.Length - 1, 1) + "缺货。";
            strDescs += "库存数量{0}".L10nFormat(onhandQty);
            // Transfer, purchase and in-make totals appear only for the sources that were
            // requested.
            if (isAllocate) strDescs += "、调拨在途数量{0}".L10nFormat(allocateQty);
            if (isBuyOnWay) strDescs += "、在途数量{0}".L10nFormat(buyQty);
            if (isMakeOnWay) strDescs += "、在制数量{0}".L10nFormat(makeQty);

            p.KittingDesc = strDescs;
        }

        /// <summary>
        /// 获取配货方案分析查询配置数据
        /// </summary>
        public virtual EntityList<ShippingOnhandAnalysisDetail> GetShippingOnhandAnalysisDetails(string no)
        {
            // Detail lines are found through a join on their header's number.
            return Query<ShippingOnhandAnalysisDetail>()
                .Join<ShippingOnhandAnalysis>((x, y) => x.ShippingOnhandAnalysisId == y.Id && y.No == no)
                .ToList(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取配货分析
        /// </summary>
        public virtual EntityList<ShippingOnhandAnalysis> GetShippingOnhandAnalyses(ShippingOnhandAnalysisCriteria criteria)
        {
            // Without a number the criteria query returns nothing.
            if (criteria.No.IsNullOrEmpty()) return new EntityList<ShippingOnhandAnalysis>();

            return GetShippingOnhandAnalyses(criteria.No);
        }

        public virtual EntityList<ShippingOnhandAnalysis> GetShippingOnhandAnalyses(string no)
        {
            // Ordered by Priority, which ShippingOnhandAnalys relies on for its serving order.
            return Query<ShippingOnhandAnalysis>().Where(p => p.No == no).OrderBy(p => p.Priority)
                .ToList(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 保存配货分析
        /// </summary>
        public virtual string SaveShippingOrderOnhand(List<double> soIds, string no)
        {
            // With an existing number, new shipping orders are appended after the current highest
            // Priority and orders already present are dropped; if every order was present, a
            // validation error is raised.
            if (no.IsNotEmpty())
            {
                var anas = GetShippingOnhandAnalyses(no);
                var pri = anas.Max(f => f.Priority) + 1;

                List<double> hasSoIds = anas.Select(p => p.ShippingOrderId).ToList();
                var insertsoIds = soIds.Where(p => !hasSoIds.Contains(p)).ToList();
                if (insertsoIds.Count == 0) throw new ValidationException("当前选择的发运单已经在列表中");
                this.SaveShippingOrderOnhandData(insertsoIds, no, pri);
                return no;
            }
            // A new analysis number is a fresh GUID followed by the current identity id, with
            // priorities starting at 1.
            string noKey = Guid.NewGuid().ToString() + AppRuntime.IdentityId;
            this.SaveShippingOrderOnhandData(soIds, noKey, 1);

            return noKey;
        }

        private void SaveShippingOrderOnhandData(List<double> soIds, string no, int pri)
        {
            // Orders and their detail lines are loaded through ShippingOrderService.
            var sos = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrders(soIds, null);
            var soDtls = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrderDetailListBySoIds(soIds);
            var rst = new EntityList<ShippingOnhandAnalysis>();
            var rstDtl = new EntityList<ShippingOnhandAnalysisDetail>();
            // Priorities are handed out in sequence as orders are visited, the final sort being
            // PriorityType descending; each order gets one header.
            sos.OrderBy(p => p.DeliveryDate).OrderByDescending(p => p.PriorityType).ForEach(p =>
            {
                var a = new ShippingOnhandAnalysis
                {
                    ShippingOrderId = p.Id,
                    No = no,
                    Priority = pri
                };
                pri++;
                rst.Add(a);
            });

            using (var tran = DbAccesserFactory.TransactionScope())
            {
                // Headers are batch-saved before detail rows are built, since each detail copies
                // its header's Id; both saves share the transaction.
                AppRuntime.Service.Resolve<CommonController>().BatchSave(rst);
                rst.ForEach(p =>
                {

                    // Each shipping order line gets one analysis detail, in LineNo order.
                    soDtls.Where(f => f.ShippingOrderId == p.ShippingOrderId).OrderBy(f => f.LineNo).ForEach(f =>
                    {
                        rstDtl.Add(new ShippingOnhandAnalysisDetail
                        {
                            ShippingOrderDetailId = f.Id,
                            ShippingOnhandAnalysisId = p.Id
                        });
                    });
                });
                AppRuntime.Service.Resolve<CommonController>().BatchSave(rstDtl);
                tran.Complete();

            }
        }
    }
}
