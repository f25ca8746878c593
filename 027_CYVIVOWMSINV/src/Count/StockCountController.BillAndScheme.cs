/*
 * Handles stock-count schemes and bills: it finds the schemes the current user may see, copies a
 * bill's first count range into a scheme, loads bills and ranges, issues bill numbers, and saves
 * bills. SaveStockCount is the main path. It validates the range and details, then inside one
 * "WMS" transaction it fills a missing station group, recomputes each detail's quantities and
 * state, closes the linked tasks through UpdateCountTask, and rolls detail states up into the
 * header through UpdateCountState. It then saves the bill and tags new-inventory LPNs through
 * PileController. Detail states must be set before the header state is derived from them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CYVIVO;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Piles;
using CYVIVO.Inventory.Task;
using CYVIVO.Items;
using CYVIVO.Resources.Employees;
using CYVIVO.Warehouses.Stations;
using CYVIVO.Inventory.Strategy;
using Newtonsoft.Json;

namespace CYVIVO.WMS.INV.Count
{
    /// <summary>
    /// 盘点方案控制器
    /// </summary>
    public partial class StockCountController : DomainController
    {
        /// <summary>
        /// 根据查询条件动态获取盘点方案
        /// </summary>
        /// <param name="criteria">查询条件</param>
        /// <returns></returns>
        public virtual EntityList<StockCountScheme> GetStockCountSchemes(SchemeCriteria criteria)
        {
            // Visibility filter: a scheme is returned only if it is shared to all, or is private
            // (ShareType.None) and was created by the current identity.
            var query = this.Query<StockCountScheme>();
            query.Where(p => p.ShareType == ShareType.ShareAll || 
                                (p.ShareType == ShareType.None && p.CreateBy == AppRuntime.IdentityId));
            // Each non-empty criterion adds another Contains filter, and all filters apply
            // together, so a scheme must match every supplied criterion.
            if (!criteria.Name.IsNullOrEmpty())
            {
                query.Where(p => p.Name.Contains(criteria.Name));
            }
            if (!criteria.ErpWarehouses.IsNullOrEmpty())
            {
                query.Where(p => p.ErpWarehouses.Contains(criteria.ErpWarehouses));
            }
            if (!criteria.Warehouses.IsNullOrEmpty())
            {
                query.Where(p => p.Warehouses.Contains(criteria.Warehouses));
            }
            if (!criteria.Areas.IsNullOrEmpty())
            {
                query.Where(p => p.Areas.Contains(criteria.Areas));
            }
            if (!criteria.Loacations.IsNullOrEmpty())
            {
                query.Where(p => p.Loacations.Contains(criteria.Loacations));
            }
            if (!criteria.ItemCategorys.IsNullOrEmpty())
            {
                query.Where(p => p.ItemCategorys.Contains(criteria.ItemCategorys));
            }
            if (!criteria.Items.IsNullOrEmpty())
            {
                query.Where(p => p.Items.Contains(criteria.Items));
            }
            // View properties are eager-loaded; the criteria's ordering and paging are applied to
            // the final list.
            var eagerLoad = new EagerLoadOptions();
            eagerLoad.LoadWithViewProperty();
            query.OrderBy(criteria.OrderInfoList);
            return query.ToList(criteria.PagingInfo, eagerLoad);
        }

        /// <summary>
        /// 保存盘点方案
        /// </summary>
        /// <param name="stockCount">盘点单</param>
        /// <param name="scheme">盘点方案</param>
        public virtual void SaveCountScheme(StockCount stockCount, StockCountScheme scheme)
        {
            // A null bill returns without saving; the scheme itself is not null-checked.
            if (stockCount == null) return;
            // Only the first range is copied, so any further ranges on the bill are not carried
            // into the scheme.
            var range = stockCount.StockCountRangeList.FirstOrDefault();
            if (range == null) throw new ValidationException("盘点范围未维护，无法保存盘点方案".L10N());

            // Every range-derived field on the scheme is overwritten, so earlier scheme values are
            // lost; text and id fields are copied in pairs (Warehouses/WarehousesIds,
            // Areas/AreaIds, Loacations/LocationIds).
            scheme.ErpWarehouses = range.ErpWarehouses;
            scheme.WarehousesIds = range.WarehousesIds;
            scheme.Warehouses = range.Warehouses;
            scheme.Areas = range.Areas;
            scheme.AreaIds = range.AreaIds;
            scheme.Loacations = range.Loacations;
            scheme.LocationIds = range.LocationIds;
            scheme.IsContainEmptyLoc = range.IsContainEmptyLoc;
            scheme.ItemCategorys = range.ItemCategorys;
            scheme.Items = range.Items;
            scheme.Shippers = range.Shippers;
            scheme.ProjectNos = range.ProjectNos;
            scheme.CountDimension = range.CountDimension;

            scheme.AccountDateType = range.AccountDateType;
            scheme.BeginDate = range.BeginDate;
            scheme.EndDate = range.EndDate;

            // TaskLevel and OperatorId come from the bill header, not from the range.
            scheme.TaskLevel = stockCount.TaskLevel;
            scheme.OperatorId = stockCount.OperatorId;
            scheme.IsContainZeroOnhand = range.IsContainZeroOnhand;
            scheme.RandomRecordes = range.RandomRecordes;
            scheme.IsDynamicOnhand = range.IsDynamicOnhand;
            scheme.IsBlindCount = range.IsBlindCount;
            scheme.OrderType = range.OrderType;
            scheme.AbcType = range.AbcType;
            scheme.ConsumeMode = range.ConsumeMode;
            RepositoryFactory.Save(scheme);
        }

        /// <summary>
        /// 根据盘点单获取单头的盘点范围
        /// </summary>
        /// <param name="stockCountId">盘点单</param>
        public virtual StockCountRange GetSrockCountRange(double stockCountId)
        {
            // The standard-config flag is read so it can be copied onto the range as ShowStandard;
            // when no range exists, null is returned and the flag is not used.
            var standardConfig = ConfigService.GetConfig<StockEnableStandardConfigValue>(new StockEnableStandardConfig(), typeof(StockCount));
            var eagerLoad = new EagerLoadOptions();
            eagerLoad.LoadWithViewProperty();
            var range = this.Query<StockCountRange>().Where(p => p.StockCountId == stockCountId).FirstOrDefault(eagerLoad);
            if (range != null)
                range.ShowStandard = standardConfig.IsEnable;
            return range;
        }

        /// <summary>
        /// 根据盘点范围ID获取盘点范围明细，主要是物料定义页面调用
        /// </summary>
        /// <param name="rangeId">盘点范围ID</param>
        public virtual EntityList<StockCountRangeDetail> GetCountRangeItems(double rangeId)
        {
            var query = this.Query<StockCountRangeDetail>().Where(p => p.StockCountRangeId == rangeId);
            return query.ToList();
        }

        /// <summary>
        /// 根据盘点ID列表获取盘点实体列表
        /// </summary>
        /// <param name="ids">盘点ID</param>
        /// <returns></returns>
        public virtual EntityList<StockCount> GetStockCounts(List<double> ids)
        {
            // SplitContains hands the lambda subsets of the id list; each subset loads matching
            // bills with view properties and no paging.
            return ids.SplitContains(pIds =>
            {
                return this.Query<StockCount>().Where(p => pIds.Contains(p.Id)).ToList(null,
                     new EagerLoadOptions().LoadWithViewProperty());
            });
        }

        /// <summary>
        /// 根据单号获取盘点单
        /// </summary>
        /// <param name="billNos">单号</param>
        /// <returns></returns>
        public virtual EntityList<StockCount> GetStockCounts(List<string> billNos)
        {
            return billNos.SplitContains(nos =>
             {
                 return this.Query<StockCount>().Where(p => nos.Contains(p.No)).ToList(null,
                     new EagerLoadOptions().LoadWithViewProperty());
             });
        }

        /// <summary>
        /// 生成盘点单单号
        /// </summary>
        public virtual string GetCountNo()
        {
            // The number rule comes from the NoConfig kept for StockCount; a missing config or a
            // missing rule raises a validation error.
            var config = ConfigService.GetConfig<NoConfigValue>(new NoConfig(), typeof(StockCount));
            if (config == null || config.BacodeRule == null)
                throw new ValidationException("未找到盘点单号生成规则,请检查规则配置".L10N());
            var noCtrl = AppRuntime.Service.Resolve<NumberRuleController>();
            // Asks for one generated segment and returns it, or null if the generator returns
            // none.
            return noCtrl.GenerateSegment(config.BacodeRule.Id, 1).FirstOrDefault();
        }

        /// <summary>
        /// 获取盘点单
        /// </summary>
        /// <param name="id">ID</param>
        public virtual StockCount GetStockCount(double id)
        {
            // Returns null when no bill has this id.
            return this.Query<StockCount>().Where(p=>p.Id == id).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取盘点单
        /// </summary>
        /// <param name="no">单号</param>
        public virtual StockCount GetStockCount(string no)
        {
            return this.Query<StockCount>().Where(p => p.No == no).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 修改盘点单状态
        /// </summary>
        /// <param name="bill">单据</param>
        public virtual void UpdateCountState(StockCount bill)
        {
            // The header state is derived from the detail states. An empty detail list counts as
            // all Close, so the bill becomes Close.
            if (bill.StockCountDetailList.All(p => p.State == CountState.Close))
            {
                bill.State = CountState.Close;
            }
            else if (!bill.StockCountDetailList.All(p => p.State == CountState.Audit || p.State == CountState.Close))
            {
                // These three checks run in order, and each match overwrites the previous one.
                // Details {FinishCount, Audit} give PartCount. Details {FinishCount, Close} give
                // PartCount, then FinishCount. Details {Finished, Close} give only Finished.
                // Details {Finished, Audit} match none, so the state is left unchanged.
                if (bill.StockCountDetailList.All(p => p.State == CountState.FinishCount || p.State == CountState.Audit || p.State == CountState.Close))
                {
                    bill.State = CountState.PartCount;
                }
                if (bill.StockCountDetailList.All(p => p.State == CountState.FinishCount || p.State == CountState.Close))
                {
                    bill.State = CountState.FinishCount;
                }
                if (bill.StockCountDetailList.All(p => p.State == CountState.Finished || p.State == CountState.Close))
                {
                    bill.State = CountState.Finished;
                }
            }
            else
            {
                // Reached when every detail is Audit or Close and at least one is Audit.
                bill.State = CountState.Audit;
            }
        }

        /// <summary>
        /// 修改单据明细行状态
        /// </summary>
        /// <param name="dtl">单据</param>
        public virtual void UpdateCountDtlState(StockCountDetail dtl)
        {
            // The two conditions below are complementary, so exactly one applies. A closed task,
            // or a line with no actual count, goes to Audit. A counted line whose task is open
            // goes to FinishCount.
            if (dtl == null) return;
            if (dtl.IsCloseTask || (!dtl.IsCloseTask && !dtl.ActualCountQty.HasValue))
            {
                dtl.State = CountState.Audit;
            }
            if (dtl.ActualCountQty.HasValue && !dtl.IsCloseTask)
            {
                dtl.State = CountState.FinishCount;
            }

        }

        /// <summary>
        /// 获取盘点单当前状态
        /// </summary>
        /// <param name="id">盘点单ID</param>
        /// <returns></returns>
        public virtual CountState GetCountState(double id)
        {
            // The state column is read as decimal and cast through int to the enum; if no bill
            // matches, FirstOrDefault yields 0, which is cast as is.
            var state = DB.Query<StockCount>().Select(p => p.State).Where(p => p.Id == id).ToList<decimal>((PagingInfo)null).FirstOrDefault();
            return (CountState)(int)state;
        }

        /// <summary>
        /// 更新盘点单明细行对应的作业单据
        /// </summary>
        /// <param name="bill"></param>
        /// <param name="dtlDic"></param>
        public virtual void UpdateCountTask(StockCount bill, Dictionary<double, StockCountDetail> dtlDic)
        {
            // Marks the tasks for these detail ids as AuditCompleted, skipping cancelled tasks.
            // Every task returned must have its BillDtlId as a key of dtlDic.
            var taskCtrl = AppRuntime.Service.Resolve<TaskController>();
            var ids = dtlDic.Values.Select(p => p.Id).ToList();
            taskCtrl.UpdateBillDtlTaskState(bill.OrderType, ids, TaskState.AuditCompleted, task =>
            {
                // Actual values are written only for tasks with no EndDate, so tasks that have
                // already ended keep their recorded results.
                if (task.EndDate == null)
                {
                    task.BeginDate = task.BeginDate ?? DateTime.Now;
                    task.EndDate = DateTime.Now;
                    // Duration is in minutes, rounded to one decimal place. For example, a begin
                    // of 10:00:00 and an end of 10:02:20 give 2.333, which becomes 2.3.
                    task.LengthTime = Convert.ToDecimal(Math.Round((task.EndDate.Value - task.BeginDate.Value).TotalMinutes, 1));
                    task.ActualLotId = dtlDic[task.BillDtlId].LotId;
                    task.ActualQty = dtlDic[task.BillDtlId].ActualCountQty;
                    task.ActualFromLocId = dtlDic[task.BillDtlId].StorageLocationId;
                    task.ActualFromLpn = dtlDic[task.BillDtlId].Lpn;
                    task.State = TaskState.AuditCompleted;
                    // The current user is added as the master operator only when the task has no
                    // operator yet.
                    if (!(task.ActualOperatorList.Count > 0))
                    {
                        var opTor = new ActualOperator { EmployeeId = AppRuntime.IdentityId, IsMaster = true };
                        task.ActualOperatorList.Add(opTor);
                    }
                }
            }, query =>
            {
                query.Where(p => p.State != TaskState.OperateCanceled);
            });
        }

        /// <summary>
        /// 维护范围明细的物料编码
        /// </summary>
        /// <param name="range">范围对象</param>
        private void UpdateRange(StockCountRange range)
        {
            // Merges the detail item codes into the ';'-joined Items text, then drops the codes of
            // deleted details.
            if (range == null) return;
            if (range.RangeDetails.Any())
            {
                var itemCodes = range.RangeDetails.Select(p => p.Item.Code).ToList();
                if (!range.Items.IsNullOrEmpty())
                {
                    var existItemCodes = range.Items.Split(';').ToList();
                    // Union removes duplicates while keeping the existing order. For example,
                    // Items "A;B" with detail codes C and A becomes "A;B;C".
                    existItemCodes = existItemCodes.Union(itemCodes).ToList();
                    range.Items = string.Join(";", existItemCodes);
                }
                else
                {
                    range.Items = string.Join(";", itemCodes);
                }
            }
            // Remove drops only the first occurrence of a code. For example, deleting the detail
            // for B turns "A;B;C" into "A;C".
            if (range.RangeDetails.DeletedList.Any())
            {
                var rangeItemCodes = range.Items.Split(';').ToList();
                range.RangeDetails.DeletedList.ForEach(p =>
                {
                    var detail = p as StockCountRangeDetail;
                    if (rangeItemCodes.Contains(detail.Item.Code))
                    {
                        rangeItemCodes.Remove(detail.Item.Code);
                    }
                });
                range.Items = string.Join(";", rangeItemCodes);
            }
        }

        /// <summary>
        /// 保存盘点单
        /// </summary>
        /// <param name="bill">盘点单实体对象</param>
        /// <returns></returns>
        public virtual StockCount SaveStockCount(StockCount bill)
        {
            if (bill == null)
            {
                throw new ArgumentNullException("bill");
            }
            var invCtl = AppRuntime.Service.Resolve<InvOnhandController>();
            // Only the first range is used. The bill's OrderType is copied onto it before the
            // validations run, and the validations run before the transaction opens.
            var range = bill.StockCountRangeList.FirstOrDefault();
            range.OrderType = bill.OrderType;
            ValiateRangeData(range);
            ValiateCountDtl(bill,range);
            ValiateSceneType(bill, range);

            using (SingleTransactionScope tranScope = DbAccesserFactory.TransactionScope("WMS"))
            {

                // For the StationPickingPosition scene with no station group set, the first group
                // found for the range's warehouses is used; if none is found, a validation error
                // is raised.
                if (bill.SceneType == SceneType.StationPickingPosition && string.IsNullOrEmpty(range.StationGroup))
                {
                    var stationGroups = AppRuntime.Service.Resolve<StationController>().GetStationGroupByTypes(range.Warehouses, null, string.Empty);
                    if (!stationGroups.Any())
                        throw new ValidationException("当盘点场景为立库时,在站台组模块未能找到盘点仓库下唯一的盘点站台组".L10N());

                    range.StationGroup = stationGroups.FirstOrDefault()?.Code;
                }


                // Detail recomputation happens only in the Audit, PartCount and FinishCount
                // states; bills in any other state are saved as they are.
                if ((bill.State == CountState.Audit) || (bill.State == CountState.PartCount) || (bill.State == CountState.FinishCount))
                {
                    HandleSaveSceneTypeAsrs(bill);
                    ValidateNewAddCountDtl(bill);
                    var dtlDic = new Dictionary<double, StockCountDetail>();

                    // Only details in the Audit or FinishCount state are processed; Close and
                    // Finished lines are left untouched.
                    bill.StockCountDetailList.Where(p => p.State == CountState.Audit || p.State == CountState.FinishCount).ForEach(p =>
                    {
                        // A new-inventory line must have every location, LPN, state, owner and
                        // project field, plus an actual count above zero.
                        if (p.IsNewInventory && (p.ItemId <= 0 || p.WarehouseId <= 0 || p.StorageAreaId == null || p.StorageLocationId == null
                            || p.Lpn.IsNullOrEmpty() || p.OnhandState == null || p.ActualCountQty == null || p.ActualCountQty <= 0
                            || p.StorerCode.IsNullOrEmpty() || p.ProjectNo.IsNullOrEmpty()))
                        {
                            throw new ValidationException("新增盘盈时行号:{0}物料或库区或库位或LPN或库存状态或实盘数量或货主编码或项目号不能为空".L10nFormat(p.LineNo));
                        }
                        // An Audit line that has a count and an open task gets its book quantity
                        // refreshed from live onhand when IsDynamicOnhand is set. The difference
                        // prefers the second count. For example, Qty 10 and actual 8 give -2, and
                        // a second count of 9 gives -1.
                        if (p.State == CountState.Audit && p.ActualCountQty != null && !p.IsCloseTask)
                        {
                            if (range.IsDynamicOnhand)
                            {
                                p.Qty = invCtl.GetLotLpnOnhand(p.WarehouseId, p.StorageAreaId, p.StorageLocationId, p.ItemId, p.LotId,
                                                         p.StorerCode, p.Lpn, p.ProjectNo, p.TaskNo,p.OnhandState);
                            }
                            p.DiffCountQty = (p.SecondCountQty ?? p.ActualCountQty) - p.Qty;
                            p.CountById = AppRuntime.IdentityId;
                            p.CountDate = DateTime.Now;
                            UpdateCountDtlState(p);
                            // Only these lines are sent to the task update; Add throws if two
                            // lines share an Id.
                            dtlDic.Add(p.Id, p);
                        }
                        // A FinishCount line whose actual count was cleared keeps only the
                        // second-count difference (null if there is no second count); its counter
                        // and date are cleared and it goes back to Audit.
                        if (p.State == CountState.FinishCount && p.ActualCountQty == null)
                        {
                            p.DiffCountQty = (p.SecondCountQty ?? default(decimal?)) - p.Qty;
                            p.CountById = null;
                            p.CountDate = null;
                            UpdateCountDtlState(p);
                        }

                    });

                    NewInventoryStockCountDetailComparerFunc(bill);
                    //更新盘点单明细行的关联任务
                    if (dtlDic.Count > 0)
                    {
                        // Task updates are skipped when no line was newly counted.
                        UpdateCountTask(bill, dtlDic);
                    }
                    // This runs after every detail state has been updated, since the header state
                    // is derived from them.
                    this.UpdateCountState(bill);
                }

                // The bill save and the LPN update share the transaction; nothing is committed
                // until Complete.
                RepositoryFactory.Save(bill);
                UpdateIsNewStockCountLpn(bill);

                tranScope.Complete();
            }
            return bill;
        }

        /// <summary>
        ///  更新LPN是否为盘盈LPN
        /// </summary>
        /// <param name="bill"></param>
        public virtual void UpdateIsNewStockCountLpn(StockCount bill)
        {
            if (bill == null) return;
            var pileCtrl = AppRuntime.Service.Resolve<PileController>();

            // Only distinct, non-empty LPNs of new-inventory lines are tagged with the bill number
            // and the StockCount business type.
            var lpns = bill.StockCountDetailList.Where(p => p.IsNewInventory && p.Lpn.IsNotEmpty()).Select(p => p.Lpn).Distinct().ToList();
            pileCtrl.UpdatePiles(lpns, bill.No, BusinessType.StockCount);
        }
    }
}
