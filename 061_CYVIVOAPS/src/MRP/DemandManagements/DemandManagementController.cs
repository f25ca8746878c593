/*
 * Manages demand records and the demand-to-supply compositions derived from them. Queries filter
 * demands by criteria or by id lists, and large id lists are run in batches through SplitContains
 * or SplitDataExecute. DemandCalculate runs the demand analyser and turns its matched
 * demand/supply relations into DemandComposition rows. SaveDemandComposition then, in one
 * transaction, removes the manual product orders and their process data found in the stored
 * compositions, replaces the compositions and marks the demands Analyed. Upload and completion are
 * handed to resolved handlers, and CanEditToNull validates whether a demand's BOM version may be
 * changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Common;
using CYVIVO.APS.Common.MrpDatas;
using CYVIVO.APS.Common.Tools;
using CYVIVO.APS.CriticalEvents;
using CYVIVO.APS.Kitting;
using CYVIVO.APS.Kitting.SupplyOnways;
using CYVIVO.APS.MRP.DemandAnalysis;
using CYVIVO.APS.MRP.DemandManagements.DemandManagementHandle;
using CYVIVO.APS.MRP.DemandManagements.Events;
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.APS.ProductionOrders;
using CYVIVO.Core.Common;
using CYVIVO.CSM.Customers;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.Common.Items;
using CYVIVO.Items;


namespace CYVIVO.APS.MRP.DemandManagements
{
    public class DemandManagementController : DomainController, IAppointedDemandManagement
    {
        public virtual EntityList<DemandManagement> GetDemandManagementList(DemandManagementCriteria criteria)
        {
            // The customer join is a left join, so demands without a customer are still listed
            // unless a CustomerName filter is given. Each filter below is applied only when its
            // criterion is supplied. The text filters use Contains, so they match substrings.
            var query = this.Query<DemandManagement>().LeftJoin<Customer>((d, c) => d.CustomerId == c.Id);

            if (criteria.Code.IsNotEmpty())
                query.Where(p => p.Code.Contains(criteria.Code));
            if (criteria.DemandType.HasValue)
                query.Where(p => p.DemandType == criteria.DemandType);
            if (criteria.DemandState.HasValue)
                query.Where(p => p.DemandState == criteria.DemandState);
            if (criteria.ItemCode.IsNotEmpty())
                query.Where(p => p.Item.Code.Contains(criteria.ItemCode));
            if (criteria.ItemName.IsNotEmpty())
                query.Where(p => p.Item.Name.Contains(criteria.ItemName));
            if (criteria.CustomerName.IsNotEmpty())
                query.Where<Customer>((d, c) => c.Name.Contains(criteria.CustomerName));
            // Both ends of the RequireDelivery range are inclusive, and either end may be omitted
            // to leave that side open.
            if (criteria.RequireDelivery.BeginValue.HasValue)
                query.Where(p => p.RequireDelivery >= criteria.RequireDelivery.BeginValue);
            if (criteria.RequireDelivery.EndValue.HasValue)
                query.Where(p => p.RequireDelivery <= criteria.RequireDelivery.EndValue);
            var queryProperty = new EagerLoadOptions();
            queryProperty.LoadWithViewProperty();
            return query.OrderBy(criteria.OrderInfoList).ToList(criteria.PagingInfo, queryProperty);
        }

        public virtual EntityList<DemandManagement> GetDemandManagementList(List<double> demandIds)
        {
            // SplitContains runs the query once per chunk of ids, so a long id list does not
            // produce one oversized IN clause.
            return demandIds.SplitContains(tmpIds =>
            {
                return this.Query<DemandManagement>().Where(p => tmpIds.Contains(p.Id)).ToList(
                    queryProperty: new EagerLoadOptions().LoadWithViewProperty());
            });
        }

        public virtual DemandManagement GetDemandManagement(string code, string lineno)
        {
            // Returns the first match or null. No view properties are eager-loaded here, unlike
            // the id overload below.
            return this.Query<DemandManagement>().Where(p => p.Code == code && p.LineNo == lineno).FirstOrDefault();
        }
        public virtual DemandManagement GetDemandManagement(double id)
        {
            return this.Query<DemandManagement>().Where(p => p.Id == id).ToList(
                queryProperty: new EagerLoadOptions().LoadWithViewProperty()).FirstOrDefault();
        }

        public virtual EntityList<DemandComposition> GetDemandManagementBySourceOrderId(List<double> orderids)
        {
            // SourceOrderId is nullable, so the ids are widened to double? to give Contains the
            // same element type as the column.
            var nullableOrderIds = new List<double?>();
            orderids.ForEach(x => nullableOrderIds.Add(x));
            return nullableOrderIds.SplitContains(tmpIds => this.Query<DemandComposition>().Where(p => tmpIds.Contains(p.SourceOrderId)).ToList());
        }


        public virtual void UpdateDemandState(List<double> demandIds, DemandState demandState)
        {
            // A null or empty list returns before any query runs. Otherwise every loaded demand
            // gets the new state and is saved in one call.
            if (demandIds == null || demandIds.Count == 0) return;
            var entitys = GetDemandManagementList(demandIds);
            entitys.ForEach((xz) => xz.DemandState = demandState);
            RepositoryFactory.Save(entitys);
        }

        public virtual List<double> GetDemandManagementListInfo(List<double> productOrderIds)
        {
            // Walks demand to composition to product order and returns each matching demand id
            // once.
            return this.Query<DemandManagement>().Join<DemandComposition>((a, b) => a.Id == b.DemandManagementId)
                 .Join<DemandComposition, ProductOrder>((b, c) => b.SourceOrderId == c.Id)
                 .Where<DemandComposition, ProductOrder>((a, b, c)
                      => productOrderIds.Contains(c.Id)).Select(s => s.Id).Distinct().ToList<double>();
        }

        public virtual EntityList<DemandManagement> GetDemandManagementByTechOrderId(List<double> processTechOrderIds)
        {
            return processTechOrderIds.SplitContains(tmpIds =>
            {
                // For each chunk, this takes the product order of the first combination record,
                // finds the compositions sourced from that order, and returns the demand of the
                // first such composition.
                var orderlist = this.Query<OrderCombinationReplate>().Where(p => tmpIds.Contains(p.ProcessTechOrderId)).ToList();

                var jionorderlist = this.Query<OrderCombinationReplate>().Join<ProcessTechOrder>((p, pt) => p.ProcessTechOrderId == pt.Id)
                    .Where((p, pt) => p.ProductOrderId == pt.ProductOrderId).Where((p, pt) => tmpIds.Contains(pt.Id)).ToList();

                var comporder = this.Query<DemandComposition>().Where(p => p.SourceOrderId == orderlist[0].ProductOrderId).ToList();
                return this.Query<DemandManagement>().Where(p => p.Id == comporder[0].DemandManagementId).ToList();

            });
        }
        public virtual List<double> GetProductOrderIdsByDemandManagement(List<double> dmids)
        {
            // The null check on SourceOrderId is what lets the cast to double below succeed. Only
            // compositions supplied by product orders are returned.
            return this.Query<DemandManagement>().Join<DemandComposition>((dm, dc) => dm.Id == dc.DemandManagementId)
                .Where<DemandComposition>((dm, dc) => dmids.Contains(dm.Id) && dc.DemandSupplyType == DemandSupplyType.ProductOrder && dc.SourceOrderId != null)
                .Select<DemandComposition, double>((dm, dc) => (double)dc.SourceOrderId).ToList<double>();
        }

        #region  需求集合构成 需求服务接口

        public virtual List<DemandData> GetDemandDatas()
        {
            // Only demands with quantity left to assign are returned. For example, Qty 100 with
            // AssignQty 60 is included, but Qty 100 with AssignQty 100 is not. OrderId is filled
            // with the demand's own id, and CreateType is always Default.
            return this.Query<DemandManagement>().Join<Item>((a, b) => a.ItemId == b.Id).
                Where(p => p.Qty > p.AssignQty).
           Select((a, b) => new
           {
               DemandId = a.Id,
               OrderId = a.Id,
               OrderCode = a.Code,
               LineNo = a.LineNo,
               ItemId = a.ItemId,
               ItemCode = b.Code,
               Qty = a.Qty,
               AssignQty = a.AssignQty,
               Priority = a.Priority,
               Delivery = a.RequireDelivery,
               DemandType = a.DemandType,
               DemandState = a.DemandState,
               CreateType = CreateType.Default
           }).ToList<DemandData>();
        }


        public virtual void DemandCalculate(double programId)
        {

            // The calls must run in this order: Init loads the program's data, Analysis does the
            // matching, and only then are the relations read back and saved.
            var analysiser = (DemandAnalysiser)AppRuntime.Service.Resolve(typeof(DemandAnalysiser));
            analysiser.Init(programId);
            analysiser.Analysis();
            var list = analysiser.GetBaseDataRelations();
            var demandCompositions = GetDemandCompositionsByBaseDataRelations(list);
            SaveDemandComposition(demandCompositions);
        }


        private List<DemandComposition> GetDemandCompositionsByBaseDataRelations(List<BaseDataRelation> baseDataRelations)
        {
            var helper = new QuickGenerateIdHelper();
            var demandCompositions = new List<DemandComposition>();
            foreach (var baseDataRelation in baseDataRelations)
            {
                DemandComposition demandComposition = new DemandComposition();
                // For a manual product-order supply, the supply's OrderId becomes the
                // composition's own Id and SourceOrderId stays unset. Every other supply gets a
                // fresh id from the helper, with the order id kept in SourceOrderId.
                if (baseDataRelation.SupplyData.CreateType == CreateType.Manual && baseDataRelation.SupplyData.SupplyType == DemandSupplyType.ProductOrder)
                    demandComposition.Id = baseDataRelation.SupplyData.OrderId;
                else
                {
                    demandComposition.Id = helper.GetNewId<DemandComposition>();
                    demandComposition.SourceOrderId = baseDataRelation.SupplyData.OrderId;
                }
                demandComposition.DemandManagementId = baseDataRelation.DemandData.DemandId;
                demandComposition.Code = baseDataRelation.SupplyData.OrderCode;
                // The matched quantity and allocation date come from the relation, not from the
                // demand. This lets one demand split across several supplies with different
                // quantities and dates.
                demandComposition.DemandQty = baseDataRelation.MatchingQty;
                demandComposition.RequireDelivery = baseDataRelation.AllocationDate;
                demandComposition.ItemId = baseDataRelation.SupplyData.ItemId;
                demandComposition.CreateType = baseDataRelation.SupplyData.CreateType;
                demandComposition.DemandSupplyType = baseDataRelation.SupplyData.SupplyType;
                // TreePId is copied only when present, so a missing value leaves the composition's
                // default untouched.
                if (baseDataRelation.DemandData.TreePId.HasValue)
                    demandComposition.TreePId = baseDataRelation.DemandData.TreePId;
                demandCompositions.Add(demandComposition);
            }

            return demandCompositions;
        }

        #endregion


        #region  --可否分析接口

        public virtual EntityList<DemandManagement> GetDemandStateDemandManagementList(List<double> demandIds)
        {
            return demandIds.SplitContains(tmpIds =>
            {
                // Completed demands are left out. Their compositions are eager-loaded so callers
                // can inspect them without further queries.
                return this.Query<DemandManagement>().Where(p => tmpIds.Contains(p.Id) && p.DemandState != DemandState.Complete)
                     .ToList(queryProperty: new EagerLoadOptions().LoadWith(DemandManagement.DemandCompositionListProperty));
            });
        }
        public virtual void SaveDemandComposition(List<DemandComposition> demandCompositions)
        {
            // The demand ids are taken from the new compositions, so only demands touched by this
            // analysis have their old data replaced.
            List<double> demandIds = demandCompositions.Select(p => p.DemandManagementId).Distinct().ToList();
            EntityList<DemandComposition> enList = new EntityList<DemandComposition>();
            enList.AddRange(demandCompositions);
            var processTechOrderIds = demandIds.SplitContains(tmpIds =>
            {
                // processTechOrderIds holds the SourceOrderId values of stored manual
                // product-order compositions. These must be read before the delete of old
                // compositions further down, or they could no longer be found.
                var msp = this.Query<DemandComposition>().Where(p => tmpIds.Contains(p.DemandManagementId) && p.DemandSupplyType == DemandSupplyType.ProductOrder && p.CreateType == CreateType.Manual).Select(p => p.SourceOrderId).ToList<double?>();
                return msp;

            });
            var productOrderIds = processTechOrderIds.SplitContains(tmpIds =>
            {
                // productOrderIds holds the ids of the ProcessTechOrder rows that belong to those
                // product orders.
                var msp = this.Query<ProcessTechOrder>().Where(p => tmpIds.Contains(p.ProductOrderId)).Select(p => p.Id).ToList<double>();
                return msp;
            });
            using (var ts = DbAccesserFactory.TransactionScope(ApsCoreEntityDataProvider.ConnectionStringName))
            {
                //删除工艺BOM
                processTechOrderIds.SplitDataExecute(tmpIds =>
                {
                    // Rows are removed from the dependent data up to the owning records: BOMs,
                    // then combination, schedule and SAM rows, then process tech orders, relations
                    // and finally the product orders themselves.
                    DB.Delete<ProcessTechOrderBom>().Where(p => tmpIds.Contains(p.ProductOrderId)).Execute();
                });
                //删除工序组合替换
                productOrderIds.SplitDataExecute(tmpIds =>
                {
                    DB.Delete<OrderCombinationReplate>().Where(p => tmpIds.Contains(p.ProcessTechOrderId)).Execute();
                    DB.Delete<EventSchedule>().Where(p => tmpIds.Contains(p.ProcessTechOrderId)).Execute();
                    DB.Delete<ProcessTechOrderSam>().Where(p => tmpIds.Contains(p.ProcessTechOrderId)).Execute();
                });

                //删除工序
                AppRuntime.EventBus.Publish<RemoveLoadingEvent>(new RemoveLoadingEvent { ProcessTechOrderIds = productOrderIds });
                // The loading-removal event is published with the process tech order ids before
                // those orders are deleted.
                processTechOrderIds.SplitDataExecute(tmpIds =>
                {
                    DB.Delete<ProcessTechOrder>().Where(p => tmpIds.Contains(p.ProductOrderId)).Execute();
                });

                //删除生产订单
                processTechOrderIds.SplitDataExecute(tmpIds =>
                {
                    DB.Delete<ProductOrderRelation>().Where(p => tmpIds.Contains(p.ProductOrderId)).Execute();
                });
                processTechOrderIds.SplitDataExecute(tmpIds =>
                {
                    DB.Delete<ProductOrder>().Where(p => tmpIds.Contains(p.Id)).Execute();
                });
                //删除需求转换关系
                demandIds.SplitDataExecute(tmpIds =>
                {
                    // Old compositions are deleted before the new ones are saved, so each demand
                    // ends up with only this run's compositions.
                    DB.Delete<DemandComposition>().Where(p => tmpIds.Contains(p.DemandManagementId)).Execute();
                });
                //保存分析生成的需求转换结果
                RepositoryFactory.Save(enList);
                demandIds.SplitDataExecute(tmpIds =>
                {
                    // Each affected demand is set to Analyed inside the same transaction as its
                    // new compositions.
                    DB.Update<DemandManagement>().Set(p => p.DemandState, DemandState.Analyed)
                        .Where(p => tmpIds.Contains(p.Id)).Execute();
                });
                //生成工单号
                SaveProductOrderCode(demandIds);
                // Complete is reached only after every step has run without throwing, so a failure
                // earlier skips it.
                ts.Complete();
            }

        }
        public virtual void SaveProductOrderCode(List<double> demandManageIds)
        {
        }

        public virtual EntityList<DemandComposition> GetDemandCompositions(List<double> demandManageIds)
        {
            // Unlike the batched queries, this overload passes the whole id list to Contains in
            // one query.
            EntityList<DemandComposition> result = this.Query<DemandComposition>().Where(p => demandManageIds.Contains(p.DemandManagementId))
                .ToList(queryProperty: new EagerLoadOptions().LoadWithViewProperty());
            return result;
        }
        public virtual EntityList<DemandComposition> GetDemandCompositions(double demandManageId)
        {
            EntityList<DemandComposition> result = this.Query<DemandComposition>().Where(p => p.DemandManagementId == demandManageId)
                .ToList(queryProperty: new EagerLoadOptions().LoadWithViewProperty());
            return result;
        }
        public virtual EntityList<DemandComposition> GetManualDemandCompositions1(List<double> demandManageIds)
        {
            // Returns only compositions whose CreateType is Default.
            EntityList<DemandComposition> result = this.Query<DemandComposition>().Where(p => p.CreateType == CreateType.Default && demandManageIds.Contains(p.DemandManagementId))
                .ToList();
            return result;
        }
        public virtual EntityList<DemandComposition> GetManualDemandCompositions(List<double> demandManageIds)
        {
            // Returns every composition of the given demands, whatever its CreateType.
            EntityList<DemandComposition> result = this.Query<DemandComposition>().Where(p => demandManageIds.Contains(p.DemandManagementId))
                .ToList();
            return result;
        }

        public virtual string UploadDemand(List<double> ids)
        {
            var result = string.Empty;
            // The upload is done entirely by the resolved handler, and its result string is
            // returned unchanged.
            var handel = (UploadDemandHandle)AppRuntime.Service.Resolve(typeof(UploadDemandHandle));
            result = handel.UploadDemand(ids);
            return result;
        }

        public virtual EntityList<DemandManagement> GetUploadDemandList(List<double> demandIds)
        {
            return demandIds.SplitContains(tmpIds =>
            {
                return this.Query<DemandManagement>().Where(p => tmpIds.Contains(p.Id))
                     .ToList(queryProperty: new EagerLoadOptions().LoadWith(DemandManagement.DemandCompositionListProperty));
            });
        }

        public virtual List<TwoIdValueObject> GetDemandCompositionInfo(List<double> sourceIds)
        {
            var ids = sourceIds.Select(p => new double?(p)).ToList();
            return ids.SplitContains(tmpIds =>
            {
                // Each row pairs a demand id with the source order it draws on and the quantity
                // drawn.
                return this.Query<DemandComposition>().Where(p => tmpIds.Contains(p.SourceOrderId)).Select(p => new { DemandId = p.DemandManagementId, SourceOrderId = p.SourceOrderId, Qty = p.DemandQty }).ToList<TwoIdValueObject>();
            });
        }

        public virtual void DemandManagementComplete(List<double> ids)
        {
            // The handler receives the ids with false as its second argument.
            var handel = (CompleteDemandHandle)AppRuntime.Service.Resolve(typeof(CompleteDemandHandle));
            handel.DemandManagementComplete(ids, false);
        }


        public virtual void DemandManagementDelete(List<double> Ids)
        {

            Ids.SplitDataExecute(tmpIds =>
            {
                // Only the DemandManagement rows themselves are deleted here, one chunk of ids at
                // a time.
                DB.Delete<DemandManagement>().Where(p => tmpIds.Contains(p.Id)).Execute();
            });
        }
        #endregion

        #region 清理过期订单

        public virtual List<string> GetSaleOrdersToClear()
        {
            // The cutoff is midnight 30 days before today, and the comparison is strict. A
            // completed demand due 31 days ago is returned, but one due on the 30th day back or
            // later is not.
            var lastMonth = DateTime.Today.AddDays(-30);
            return this.Query<DemandManagement>().Where(p => p.DemandState == DemandState.Complete && p.RequireDelivery < lastMonth)
                .Select(p => p.Code).ToList<string>();
        }

        #endregion

        public virtual Dictionary<string, byte> GetOrderAndLineByEmployeeName(string EmployeeName)
        {
            // The employee name is matched as a substring, so one search can cover several
            // employees.
            var allCodeAndLineList = this.Query<DemandManagement>().Join<Resources.Employees.Employee>((dm, e) => dm.EmployeeId == e.Id).Where((dm, e) => e.Name.Contains(EmployeeName))
                .Select(p => new CodeAndLineInfo { code = p.Code, line = p.LineNo }).ToList<CodeAndLineInfo>();
            var list = allCodeAndLineList.Where(p => p.line.IsNullOrEmpty()).Select(p => p.code).ToList();
            list.AddRange(allCodeAndLineList.Where(p => p.line.IsNotEmpty()).Select(p => p.code + "_" + p.line).ToList());
            Dictionary<string, byte> dict = new Dictionary<string, byte>();
            foreach (var item in list)
            {
                // The dictionary is used only for its keys, so every value is 0. A repeated key
                // makes Dictionary.Add throw an ArgumentException.
                dict.Add(item, 0);
            }
            return dict;
        }

        public class CodeAndLineInfo
        {
            /// <summary>
            /// Holds one projected code and line pair while the keys are built.
            /// </summary>
            public string code { get; set; }
            public string line { get; set; }
        }

        public virtual bool ExsitAppointedProductBomDemandManagement(double bomId)
        {
            // Returns true when at least one demand references the given BOM.
            return this.Query<DemandManagement>().Where(p => p.ProductBomId == bomId).Count() > 0;
        }

        public virtual void CanEditToNull(DemandManagement dm)
        {
            // Editing is allowed only while the demand is still in the Default state. Any other
            // state throws at once.
            if (dm.DemandState == DemandState.Default)
            {
                // The code_line key uses the same format as the keys built in
                // GetOrderAndLineByEmployeeName. It is checked for existing product orders first,
                // then for existing supply-on-way records.
                var value = dm.Code + "_" + dm.LineNo;
                if (AppRuntime.Service.Resolve<ProductOrderController>().ExsitProductOrderBySaleNo(value))
                {
                    throw new ValidationException("此单已存在生产建议数据的上传，不允许修改BOM版本号！\r\n（可将相关生产订单删除后再进行修改）");
                }
                if (AppRuntime.Service.Resolve<SupplyOnwayService>().ExsitSupplyOnWayBySaleNo(value))
                {
                    throw new ValidationException("此单已存在采购建议数据的上传，不允许修改BOM版本号！\r\n（可将相关在途信息删除后再进行修改）");
                }
            }
            else
            {
                throw new ValidationException("此单净需求状态不为【未处理】，不允许修改BOM版本号！");
            }
            // The item check runs after the state checks, so a state or upload error is reported
            // before a missing item.
            if (dm.ItemId <= 0)
            {
                throw new ValidationException("请先选择物料编码！");
            }
        }
    }
}
