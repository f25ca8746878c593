using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using CYVIVO;
using CYVIVO.AppRuntime;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.CoreAttributes;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Event;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Piles;
using CYVIVO.Inventory.Piles.Events;
using CYVIVO.Inventory.Strategy;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.Task.Jobs;
using CYVIVO.MetaModel;
using CYVIVO.Query;
using CYVIVO.Domain.DataAcessControl;
using CYVIVO.Inventory.Commom;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.SiTenants;
using CYVIVO.DataSharding;
using CYVIVO.Warehouses.Stations;
using CYVIVO.Warehouses.Warehouses;
using CYVIVO.Warehouses.Warehouses.Events;
using CYVIVO.Warehouses.Warehouses.Jobs;
using CYVIVO.Items;
using CYVIVO.DataAccess;

namespace CYVIVO.WMS.INV.Count
{
    public partial class StockCountController : DomainController
    {
        public virtual EntityList<StockCountScheme> GetStockCountSchemes(SchemeCriteria criteria)
        {
            var query = Query<StockCountScheme>();
            //共享权限为“所有者”，2.共享权限为“公共”
            query.Where(p => p.ShareType == ShareType.Public || (p.ShareType == ShareType.Owner && p.CreateBy == AppRuntime.IdentityId));
            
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
            var eagerLoadOptions = new EagerLoadOptions();
            eagerLoadOptions.LoadWithViewProperty();
            query.OrderBy(criteria.OrderInfoList);
            return query.ToList(criteria.PagingInfo, eagerLoadOptions);
        }
        #region 盘点范围
        /// <summary>
        /// 保存盘点方案
        /// </summary>
        /// <param name="stockCount"></param>
        /// <param name="scheme"></param>
        public virtual void SaveCountScheme(StockCount stockCount, StockCountScheme scheme)
        {
            if (stockCount == null)
                return;

            var range = stockCount.StockCountRangeList.FirstOrDefault();

            if (range == null)
                throw new ValidationException("盘点范围未维护，无法保存盘点方案".L10N());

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
        /// 保存盘点方案
        /// </summary>
        /// <param name="scheme"></param>
        /// <param name="range"></param>
        /// <param name="countTaskLevel"></param>
        /// <param name="OperatorId"></param>
        public virtual void SaveCountScheme(StockCountScheme scheme, StockCountRange range, TaskLevel? countTaskLevel, double? OperatorId)
        {

            if (range == null)
                throw new ValidationException("盘点范围未维护，无法保存盘点方案".L10N());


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
            scheme.AccountDateType = range.AccountDateType; ;
            scheme.BeginDate = null;
            scheme.EndDate = null;
            scheme.TaskLevel = countTaskLevel;
            scheme.OperatorId = OperatorId;
            scheme.IsContainZeroOnhand = range.IsContainZeroOnhand;
            scheme.RandomRecordes = range.RandomRecordes;
            scheme.IsDynamicOnhand = range.IsDynamicOnhand;
            scheme.IsBlindCount = range.IsBlindCount;
            scheme.AbcType = range.AbcType;
            scheme.ConsumeMode = range.ConsumeMode;
            scheme.IsConfirmQty = range.IsConfirmQty;
            scheme.TaskGroupType = range.TaskGroupType;
            scheme.IsForceScan = range.IsForceScan;
            RepositoryFactory.Save(scheme);
        }

        /// <summary>
        /// 获取盘点范围
        /// </summary>
        /// <param name="stockCountId"></param>
        /// <returns></returns>
        public virtual StockCountRange GetSrockCountRange(double stockCountId)
        {
            var standardConfig = ConfigService.GetConfig(new StockEnableStandardConfig(), typeof(StockCount));
            var eagerLoadOptions = new EagerLoadOptions();
            eagerLoadOptions.LoadWithViewProperty();
            var model = Query<StockCountRange>().Where(p => p.StockCountId == stockCountId).FirstOrDefault(eagerLoadOptions);
            if (model != null)
                model.ShowStandard = standardConfig.IsEnable;
            return model;
        }

        /// <summary>
        /// 获取盘点物料范围清单
        /// </summary>
        /// <param name="rangeId"></param>
        /// <returns></returns>
        public virtual EntityList<StockCountRangeDetail> GetCountRangeItems(double rangeId)
        {
            var query = Query<StockCountRangeDetail>().Where(p => p.StockCountRangeId == rangeId);
            return query.ToList();
        }
        #endregion 盘点范围

        #region 参数启用配置
        public virtual bool GetStockEnableStandardConfig()
        {
            var config = ConfigService.GetConfig(new StockEnableStandardConfig(), typeof(StockCount));
            return config.IsEnable;
        }
        #endregion

        #region 获取盘点单
        /// <summary>
        /// 二开查询条件拼接
        /// </summary>
        /// <param name="query">查询条件</param>
        /// <param name="criteria">查询筛选条件</param>
        /// <param name="sb">待拼接的条件语句</param>
        private void SetQueryCriteriaSql(IEntityQueryer<StockCount> query, StockCountCriteria criteria, StringBuilder sb)
        {
            #region 变量
            var stockCountMeta = RepositoryFactory.Find<StockCount>().EntityMeta;
            var stockCountDetailMeta = RepositoryFactory.Find<StockCountDetail>().EntityMeta;
            var stockCountDetailTableName = stockCountDetailMeta.TableMeta.TableName;
            var stockCountDetailAlias = query.Alias;
            //盘点单主表ID列名
            var stockCountIdCloumnName = stockCountMeta.Property(Entity.IdProperty).ColumnMeta.ColumnName;
            //明细与主表关联列名
            var detailLinkColumnName = stockCountDetailMeta.Property(StockCountDetail.StockCountIdProperty).ColumnMeta.ColumnName;
            //是否删除列名
            var isPhantomColumnName = stockCountDetailMeta.Property(PhantomEntityExtension.IS_PHANTOMProperty).ColumnMeta.ColumnName;
            var itemMeta = RepositoryFactory.Find<Item>().EntityMeta;
            var employeeMeta = RepositoryFactory.Find<Employee>().EntityMeta;
            var itemTabelName = itemMeta.TableMeta.TableName;
            var itemIdCloumnName = itemMeta.Property(Entity.IdProperty).ColumnMeta.ColumnName;
            var detailItemIdName = stockCountDetailMeta.Property(StockCountDetail.ItemIdProperty).ColumnMeta.ColumnName;
            var itemManagerNameColumnName = itemMeta.Property(Item.ItemManagerIdProperty).ColumnMeta.ColumnName;
            var employeeTabelName = employeeMeta.TableMeta.TableName;
            var employeeIdCloumnName = employeeMeta.Property(Entity.IdProperty).ColumnMeta.ColumnName;
            var employeeNameCloumnName = employeeMeta.Property(Employee.NameProperty).ColumnMeta.ColumnName;
            #endregion
            if (criteria.ItemManagerName.IsNotEmpty())
            {
                if (sb.Length > 0)
                {
                    sb.Append(" AND ");
                }
                sb.Append(" EXISTS (");
                var itemManagerName = criteria.ItemManagerName.Replace("'", "''");
                var whereSql = $@"SELECT 1
                              FROM {stockCountDetailTableName} P1
                             INNER JOIN {itemTabelName} P2
                                ON P1.{detailItemIdName} = P2.{itemIdCloumnName}
                             INNER JOIN {employeeTabelName} P3
                                ON P3.{employeeIdCloumnName} = P2.{itemManagerNameColumnName}
                             WHERE P3.{employeeNameCloumnName} LIKE '{"%" + itemManagerName + "%"}'
                               AND {stockCountDetailAlias}.{stockCountIdCloumnName} = P1.{detailLinkColumnName}
                               AND P1.{isPhantomColumnName} = '0'";
                sb.Append(whereSql);
                sb.Append(" ) ");

            }

        }

        /// <summary>
        /// 按盘点ID列表获取盘点单
        /// </summary>
        /// <param name="ids"></param>
        public virtual EntityList<StockCount> GetStockCounts(List<double> ids)
        {
            return ids.SplitContains(pIds => Query<StockCount>().Where(p => pIds.Contains(p.Id)).ToList(null, new EagerLoadOptions().LoadWithViewProperty()));
        }
        /// <summary>
        /// 按盘点单列表查询 
        /// </summary>
        /// <param name="billNos"></param>
        /// <returns></returns>
        public virtual EntityList<StockCount> GetStockCounts(List<string> billNos)
        {
            return billNos.SplitContains(nos => Query<StockCount>().Where(p => nos.Contains(p.No)).ToList(null, new EagerLoadOptions().LoadWithViewProperty()));
        }
        #endregion

        #region 保存

        /// <summary>
        /// 生成盘点单号
        /// </summary>
        /// <returns></returns>
        public virtual string GetCountNo()
        {
            CommonConfigs.NoConfigValue config = ConfigService.GetConfig(new CommonConfigs.NoConfig(), typeof(StockCount));
            if (config == null || config.BacodeRule == null)
                throw new ValidationException("未找到盘点单号生成规则,请检查规则配置".L10N());
            return AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(config.BacodeRule.Id, 1).FirstOrDefault();
        }
        /// <summary>
        /// 盘点单获取
        /// </summary>
        /// <param name="id"></param>
        public virtual StockCount GetStockCount(double id)
        {
            return Query<StockCount>().Where(p => p.Id == id).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }
        /// <summary>
        /// 单据编号
        /// </summary>
        /// <param name="no"></param>
        public virtual StockCount GetStockCount(string no)
        {
            return Query<StockCount>().Where(p => p.No == no).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }
        /// <summary>
        /// 主表单据状态
        /// </summary>
        /// <param name="bill"></param>
        public virtual void UpdateCountState(StockCount bill)
        {
            if (bill.StockCountDetailList.All(p => p.State == CountState.Close))
            {
                bill.State = CountState.Close;
            }
            else
            {
                //生成
                if (bill.StockCountDetailList.All(p => p.State == CountState.Audit || p.State == CountState.Close) == false)
                {
                    //生成，部分盘点，完成盘点
                    if (bill.StockCountDetailList.All(p => p.State == CountState.Audit || p.State == CountState.FinishCount || p.State == CountState.Close))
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
                    //未推任务
                    bill.State = CountState.Audit;
                }
            }
        }
        /// <summary>
        /// 更新盘点单行状态
        /// </summary>
        /// <param name="dtl"></param>
        public virtual void UpdateCountDtlState(StockCountDetail dtl)
        {
            //盘点明细未推建任务则，行状态根据单头状态进行赋值
            if (dtl == null)
                return;
            if (dtl.IsCloseTask || (!dtl.IsCloseTask && !dtl.ActualCountQty.HasValue))
            {//“来自盘点任务且关闭任务”或“生成任务且”实盘数量为空
                dtl.State = CountState.Audit;
            }
            if (dtl.ActualCountQty.HasValue && !dtl.IsCloseTask)
            {//实盘数量不为空且不来自盘点任务或者和实盘数量不为空且生成任务
                dtl.State = CountState.FinishCount;
            }
        }

        /// <summary>
        /// 更新盘点单行
        /// </summary>
        public virtual void UpdateStockCountDtls(Action<IEntityUpdate<StockCountDetail>> queryAction)
        {
            var updater = DB.Update<StockCountDetail>();
            if (queryAction != null)
                queryAction(updater);
            updater.Execute();
        }
        /// <summary>
        /// 单据状态
        /// </summary>
        /// <param name="id"></param>
        public virtual CountState GetCountState(double id)
        {
            var state = DB.Query<StockCount>().Select(p => p.State).Where(p => p.Id == id).ToList<decimal>().FirstOrDefault();
            return (CountState)(int)state;
        }
        public virtual void UpdateCountTask(StockCount bill, Dictionary<double, StockCountDetail> dtlDic)
        {
            var taskCtl = AppRuntime.Service.Resolve<TaskController>();
            var ids = dtlDic.Values.Select(p => p.Id).ToList();
            taskCtl.UpdateBillDtlTaskState(bill.OrderType, ids, TaskState.Finished, task =>
             {
                 if (!task.EndDate.HasValue)
                 {
                     task.BeginDate = task.BeginDate == null ? DateTime.Now : task.BeginDate;
                     task.EndDate = DateTime.Now;
                     task.LengthTime = Convert.ToDecimal(Math.Round((task.EndDate.Value - task.BeginDate.Value).TotalMinutes, 1));
                     task.ActualLotId = dtlDic[task.BillDtlId].LotId;
                     task.ActualQty = dtlDic[task.BillDtlId].ActualCountQty;
                     //盘点实际库位取任务记录的取货库位
                     task.ActualFromLocId = dtlDic[task.BillDtlId].StorageLocationId;
                     task.ActualFromLpn = dtlDic[task.BillDtlId].Lpn;
                     task.State = TaskState.Finished;
                     if (task.ActualOperatorList.Count <= 0)
                     {
                         var operator1 = new ActualOperator()
                         {
                             EmployeeId = AppRuntime.IdentityId,
                             IsMaster = true,
                         };
                         task.ActualOperatorList.Add(operator1);
                     }
                 }

             }, query => query.Where(p => p.State != TaskState.Closed));
        }

        private void UpdateRange(StockCountRange range)
        {
            if (range == null)
                return;
            if (range.RangeDetails.Any())
            {
                var itemCodes = range.RangeDetails.Select(p => p.Item.Code).ToList();
                if (!range.Items.IsNullOrEmpty())
                {
                    var items = range.Items.Split(';').ToList();
                    items = items.Union(itemCodes).ToList();
                    range.Items = string.Join(";", items);
                }
                else
                {
                    range.Items = string.Join(";", itemCodes);
                }
            }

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
        /// 单据保存
        /// </summary>
        /// <param name="bill"></param>
        /// <returns></returns>
        public virtual StockCount SaveStockCount(StockCount bill)
        {
            if (bill == null)
            {
                throw new ArgumentNullException(nameof(bill));
            }
            InvOnhandController invCtl = AppRuntime.Service.Resolve<InvOnhandController>();
            var range = bill.StockCountRangeList.FirstOrDefault();
            //盘点单order_type赋值给盘点范围order_type
            range.OrderType = bill.OrderType;
            ValiateRangeData(range);
            ValiateCountDtl(bill, range);
            ValiateSceneType(bill, range);
            using (var scope = DbAccesserFactory.TransactionScope("WMS"))
            {


                if (bill.SceneType == SceneType.Asrs && range.StationGroup.IsNullOrEmpty())
                {
                    var stationGroup = AppRuntime.Service.Resolve<StationController>().GetStationGroupByTypes(range.Warehouses);
                    if (!stationGroup.Any())
                    {
                        throw new ValidationException("当盘点场景为立库时,在站台组模块未能找到盘点仓库下唯一的盘点站台组".L10N());
                    }
                    range.StationGroup = stationGroup.FirstOrDefault()?.Code;
                }
                if (bill.State == CountState.Audit || bill.State == CountState.PartCount || bill.State == CountState.FinishCount)
                {
                    //盘点场景是立库时保存时需要判断是否在站台未完成的任务
                    HandleSaveSceneTypeAsrs(bill);
                    ValidateNewAddCountDtl(bill);

                    var dtlDic = new Dictionary<double, StockCountDetail>();
                    //盘点明细对生成任务的记录进状态、数量更新
                    bill.StockCountDetailList.Where(p => p.State == CountState.Audit || p.State == CountState.FinishCount).ForEach(p =>
                    {
                        if (p.IsNewInventory == true && (p.ItemId <= 0 || p.WarehouseId <= 0 || p.StorageAreaId == null || p.StorageLocationId == null || p.Lpn.IsNullOrEmpty()
                        || p.OnhandState == null || p.ActualCountQty == null || p.ActualCountQty <= 0 || p.StorerCode.IsNullOrEmpty() || p.ProjectNo.IsNullOrEmpty()))//新增盘盈时行上物料、库区、库位、LPN有一个不是有效值
                        {
                            throw new ValidationException("新增盘盈时行号:{0}物料或库区或库位或LPN或库存状态或实盘数量或货主编码或项目号不能为空".L10nFormat(p.LineNo));
                        }
                        if ((p.State == CountState.Audit && p.ActualCountQty != null && !p.IsCloseTask))//生成任务的来自盘点管理的盘点明细
                        {
                            if (range.IsDynamicOnhand == true)//动态账
                            {
                                p.Qty = invCtl.GetLotLpnOnhand(p.WarehouseId, p.StorageAreaId, p.StorageLocationId,
                                                                p.ItemId, p.LotId, p.StorerCode, p.Lpn,p.ProjectNo,p.TaskNo, p.OnhandState);
                            }
                            p.DiffCountQty = p.SecondCountQty == null ? p.ActualCountQty - p.Qty : p.SecondCountQty - p.Qty;
                            p.CountById = AppRuntime.IdentityId;
                            p.CountDate = DateTime.Now;
                            UpdateCountDtlState(p);
                            dtlDic.Add(p.Id, p);
                        }
                        if ((p.State == CountState.FinishCount && p.ActualCountQty == null))
                        {//盘点明细不来自盘点任务且实际数量为空
                            p.DiffCountQty = p.SecondCountQty == null ? null : p.SecondCountQty - p.Qty;
                            p.CountById = null;
                            p.CountDate = null;
                            UpdateCountDtlState(p);
                        }
                    });

                    NewInventoryStockCountDetailComparerFunc(bill);
                    if (dtlDic.Count > 0)
                    {
                        UpdateCountTask(bill, dtlDic);
                    }
                    UpdateCountState(bill);
                }
                RepositoryFactory.Save(bill);

                UpdateIsNewStockCountLpn(bill);
                scope.Complete();
                return bill;
            }
        }
        /// <summary>
        /// 更新盘点新增的lpn垫板信息
        /// </summary>
        /// <param name="bill"></param>
        public virtual void UpdateIsNewStockCountLpn(StockCount bill)
        {
            if (bill == null)
                return;
            var pileCtl = AppRuntime.Service.Resolve<PileController>();
            var piles = bill.StockCountDetailList.Where(p => p.IsNewInventory && p.Lpn.IsNotEmpty()).Select(p => p.Lpn).Distinct().ToList();
            pileCtl.UpdatePiles(piles, bill.No, BusinessType.StockCount);
        }
        #endregion
    }
}
