/*
 * Reads and deletes the stored history of assignment runs: history reports, their demand and
 * supply rows, demand details, the relations linking supplies to details, production and purchase
 * advice, and the version compares that point at reports. Most screen queries follow one pattern.
 * They start a DB query, join Item or the project where a filter needs its columns, add one Where
 * per filled-in criterion, order, and fetch a page loaded with LoadWithViewProperty. The methods
 * taking a list of report ids return flat models for whole reports, without paging.
 * DeleteHistoryReport removes everything tied to a set of report ids inside one transaction scope.
 */
using CYVIVO.Domain;
using CYVIVO.Items;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Kitting.MrpAssignProjects;
using System;
using CYVIVO.Core.Common.Dao;
using CYVIVO.Core.Common;
using CYVIVO.Data.Transaction;
using CYVIVO.Data;
using CYVIVO.APS.Kitting.MrpVersionCompares;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Demands;
using CYVIVO.APS.Kitting.MrpAssignHistoryReports.ViewModels;
using CYVIVO.APS.Kitting.KittingProjects;

namespace CYVIVO.APS.Kitting.MrpAssignHistoryReports
{
    /// <summary>
    /// Holds no fields of its own; each method builds its query afresh, so the methods can be
    /// called in any order.
    /// </summary>
    public class HistoryReportDao : CompositeDao
    {
        /// <summary>
        /// Maps original report ids to the ids of history reports made from them by matching on
        /// OriginalReportId; nothing here makes OriginalReportId unique, so the result can hold
        /// more ids than the input.
        /// </summary>
        public virtual List<double> GetHistoryReportIds(List<double> orgReportIds) {
            return DB.Query<MrpAssignHistoryReport>().Where(p => orgReportIds.Contains(p.OriginalReportId)).Select(p => p.Id).ToList<double>().ToList();
            
        }

       

        #region 需求计划 历史 报表  相关查询方法
        /// <summary>
        /// Lists history reports for the report grid. The join to MrpAssignProject lets the code
        /// and name filters read the project's columns, and with Join rather than LeftJoin a report
        /// with no matching project row is not returned, even when no project filter is set.
        /// </summary>
        public virtual EntityList QueryDatas(MrpAssignHistoryReportCriteria criteria)
        {
            var queryer = DB.Query<MrpAssignHistoryReport>()
                            .Join<MrpAssignProject>((re, pr) => re.MrpAssignProjectId == pr.Id);

            //版本号
            if (!string.IsNullOrEmpty(criteria.VersionNo))
            {
                // The version number must match exactly, while the project code and name below
                // match as substrings through Contains.
                queryer.Where(p => p.VersionNo == criteria.VersionNo);
            }

            //编号
            if (!string.IsNullOrEmpty(criteria.MrpCode))
            {
                // In the two-argument lambda, re is the history report and pr is the joined
                // project row.
                queryer.Where<MrpAssignProject>((re, pr) => pr.Code.Contains(criteria.MrpCode));
            }



            //名称
            if (!string.IsNullOrEmpty(criteria.MrpName))
            {
                queryer.Where<MrpAssignProject>((re, pr) => pr.Name.Contains(criteria.MrpName));
            }

            //分配时间
            if (criteria.AssignTime.BeginValue.HasValue)
            {
                // Each bound is inclusive and added on its own: with only a begin value, every
                // later assignment passes, and with only an end value, every earlier one does.
                queryer.Where(p => p.AssignTime >= criteria.AssignTime.BeginValue);
            }

            if (criteria.AssignTime.EndValue.HasValue)
            {
                queryer.Where(p => p.AssignTime <= criteria.AssignTime.EndValue);
            }
            //需求来源
            if (criteria.ProjectType.HasValue)
            {
                queryer.Where(p => p.ProjectType == criteria.ProjectType);
            }

            //创建人
            if (criteria.UserId.HasValue) {
                queryer.Where(p => p.CreateBy == criteria.UserId);
            }

            var eagerLoadOptions = new EagerLoadOptions();
            // A caller's sort takes priority; with none, the newest assignment comes first, so an
            // unsorted grid opens on the latest runs.
            if (criteria.OrderInfoList.IsNotEmpty())
            {
                queryer.OrderBy(criteria.OrderInfoList);
            }
            else
            {
                queryer.OrderByDescending(p => p.AssignTime);
            }

            // ToList cuts the page from criteria.PagingInfo after every filter and the order are
            // in place, so the page is taken from the filtered, sorted set.
            return queryer.ToList(criteria.PagingInfo, eagerLoadOptions.LoadWithViewProperty());
        }


        /// <summary>
        /// 查询需求明细数据
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual EntityList QueryDemandDatas(MrpAssignHistoryDemandCriteria criteria)
        {
            // Returns the demand rows of one report. The Item join feeds the code, name and type
            // filters, and as an inner join it also drops any demand whose ItemId has no Item row.
            var queryer = DB.Query<MrpAssignHistoryDemand>().Join<Item>((re, it) => re.ItemId == it.Id);

            // The caller's sort is used as given, with no fallback order as QueryDatas has.
            queryer.OrderBy(criteria.OrderInfoList);
            // The report filter is always added, so the result never mixes reports.
            queryer.Where(p => p.HistoryReportId == criteria.ReportId);
            if (!string.IsNullOrEmpty(criteria.SaleOrderCode))
            {
                queryer.Where(p => p.SaleOrderCode.Contains(criteria.SaleOrderCode));
            }

            if (!string.IsNullOrEmpty(criteria.ProductOrderCode))
            {
                queryer.Where(p => p.ProductOrderCode.Contains(criteria.ProductOrderCode));
            }
            
            if (!string.IsNullOrEmpty(criteria.ItemCode))
            {
                queryer.Where<Item>((re, it) => it.Code.Contains(criteria.ItemCode));
            }


            if (!string.IsNullOrEmpty(criteria.ItemName))
            {
                queryer.Where<Item>((re, it) => it.Name.Contains(criteria.ItemName));
            }

            if (criteria.ItemType.HasValue)
            {
                // Item type is compared as integers on both sides, so the criterion's enum and
                // Item.Type must use the same numbers for the same kind.
                queryer.Where<Item>((re, it) => (int)it.Type == (int)criteria.ItemType.Value);
            }

            if (criteria.DemandSourceType.HasValue)
            {
                queryer.Where(p => p.DemandSourceType == criteria.DemandSourceType);
            }

            // RequireDelivery may itself be null here, so it is checked before its bounds are
            // read; each bound is inclusive.
            if (criteria.RequireDelivery != null)
            {
                if (criteria.RequireDelivery.BeginValue.HasValue)
                {
                    queryer.Where(p => p.RequireDelivery >= criteria.RequireDelivery.BeginValue);
                }
                if (criteria.RequireDelivery.EndValue.HasValue)
                {
                    queryer.Where(p => p.RequireDelivery <= criteria.RequireDelivery.EndValue);
                }
            }

            var eagerLoadOptions = new EagerLoadOptions();
            var list = queryer.ToList(criteria.PagingInfo, eagerLoadOptions.LoadWithViewProperty());

            return list;

        }

        /// <summary>
        /// 查询供应明细数据
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual EntityList QuerySupplyDatas(MrpAssignHistorySupplyCriteria criteria)
        {
            // Returns the supply rows of one report, filtered by item like the demand rows. There
            // is no date or source filter on supplies.
            var queryer = DB.Query<MrpAssignHistorySupply>().Join<Item>((re, it) => re.ItemId == it.Id);

            queryer.OrderBy(criteria.OrderInfoList);
            queryer.Where(p => p.HistoryReportId == criteria.ReportId);

            if (!string.IsNullOrEmpty(criteria.ItemCode))
            {
                queryer.Where<Item>((re, it) => it.Code.Contains(criteria.ItemCode));
            }

            if (!string.IsNullOrEmpty(criteria.ItemName))
            {
                queryer.Where<Item>((re, it) => it.Name.Contains(criteria.ItemName));
            }

            if (criteria.ItemType.HasValue)
            {
                queryer.Where<Item>((re, it) => (int)it.Type == (int)criteria.ItemType.Value);
            }

            

            if (!string.IsNullOrEmpty(criteria.SupplyOrderCode))
            {
                // The supply order code matches as a substring, so "123" finds both "SO-1234" and
                // "A123".
                queryer.Where(p => p.SupplyOrderCode.Contains(criteria.SupplyOrderCode));
            }

            var eagerLoadOptions = new EagerLoadOptions();
            var list = queryer.ToList(criteria.PagingInfo, eagerLoadOptions.LoadWithViewProperty());

            return list;

        }

        /// <summary>
        /// 综合分析页
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual EntityList QueryOverallViewModels(MrpHisallAnalysisViewModelCriteria criteria) {
            // Returns the overall analysis rows for one report, read from
            // MrpHisallAnalysisViewModel. The view already carries the order codes, dates and
            // assignment basis, so only the item filters need a join.
            var queryer = DB.Query<MrpHisallAnalysisViewModel>();
            queryer.OrderBy(criteria.OrderInfoList);
            queryer.Where(p => p.ReportId == criteria.ReportId);

            //销售订单号
            if (!string.IsNullOrEmpty(criteria.SaleOrderCode))
            {
                queryer.Where(p => p.SaleOrderCode.Contains(criteria.SaleOrderCode));
            }

            //生产订单号
            if (!string.IsNullOrEmpty(criteria.ProductOrderCode))
            {
                queryer.Where(p => p.ProductOrderCode.Contains(criteria.ProductOrderCode));
            }

            //工艺订单号
            if (!string.IsNullOrEmpty(criteria.ProcessTechOrderCode))
            {
                queryer.Where(p => p.ProcessOrderCode.Contains(criteria.ProcessTechOrderCode));
            }

            // The Item join is added only when an item filter is set, so plain searches read the
            // view alone. For example, ItemName "bolt" on its own adds the join plus a single name
            // filter.
            if (!string.IsNullOrEmpty(criteria.ItemCode) || !string.IsNullOrEmpty(criteria.ItemName) || criteria.ItemType.HasValue)
            {
                queryer.Join<Item>((re, it) => re.ItemId == it.Id);
                //物料编码
                if (!string.IsNullOrEmpty(criteria.ItemCode))
                {
                    queryer.Where<Item>((re, it) => it.Code.Contains(criteria.ItemCode));
                }

                //物料名称
                if (!string.IsNullOrEmpty(criteria.ItemName))
                {
                    queryer.Where<Item>((re, it) => it.Name.Contains(criteria.ItemName));
                }

                if (criteria.ItemType.HasValue)
                {
                    queryer.Where<Item>((re, it) => (int)it.Type == (int)criteria.ItemType.Value);
                }
            }

            
            if (criteria.DemandSourceType.HasValue) {
                queryer.Where(p => p.DemandSourceType == criteria.DemandSourceType.Value);
            }
            


            //分配依据
            if (criteria.AssignBasis.HasValue) {
                // The view holds the assignment basis as label text, so the numeric criterion is
                // cast to AssignMode and turned into its label before the comparison.
                queryer.Where(p => p.AssignBasis == ((AssignMode)criteria.AssignBasis).ToLabel());
            }
            // Like the other date ranges, both bounds are inclusive and either may be left open.
            if (criteria.RequireDelivery != null)
            {
                if (criteria.RequireDelivery.BeginValue.HasValue)
                {
                    queryer.Where(p => p.RequireDelivery >= criteria.RequireDelivery.BeginValue);
                }
                if (criteria.RequireDelivery.EndValue.HasValue)
                {
                    queryer.Where(p => p.RequireDelivery <= criteria.RequireDelivery.EndValue);
                }
            }

            var eagerLoadOptions = new EagerLoadOptions();
            var list = queryer.ToList(criteria.PagingInfo, eagerLoadOptions.LoadWithViewProperty());

            return list;
        }

        /// <summary>
        /// 需求详情页 获取数据
        /// </summary>
        /// <param name="parentId"></param>
        /// <returns></returns>
        public virtual EntityList GetDemandDetailViewModelsByParentId(double parentId,PagingInfo page,List<OrderInfo> sort)
        {
            var eagerLoadOptions = new EagerLoadOptions();

            // Returns the detail rows under one history demand. Sorting and paging happen in the
            // database before the loop below changes any value, so a sort on KittingQty follows
            // the stored component quantities, not the converted ones.
            var list=DB.Query<MrpHisDemandDetailViewModel>().Where(p => p.HistoryDemandId == parentId)
                       .OrderBy(sort)
                       .ToList(page,eagerLoadOptions.LoadWithViewProperty());

            foreach (var item in list)
            {
                // The stored KittingQty is in component units. Dividing by UnitQty turns it into
                // parent units, rounded down. Example: KittingQty 12 with UnitQty 4 gives 3, and
                // 15 with UnitQty 2 gives 7.5, which becomes 7. A zero UnitQty leaves it as is.
                if (item.UnitQty != 0)
                    item.KittingQty = Math.Floor(item.KittingQty / item.UnitQty);

                // When a row has no kitting state, its expected kitting date is cleared, so no
                // date shows for rows that are not kitted at all. These changes exist only in the
                // returned entities, and nothing in this method saves them.
                if (item.KittingState == KittingState.None && item.ExpectKittingDate.HasValue)
                {
                    item.ExpectKittingDate = null;
                }
               
            }

            return list;
        }

        /// <summary>
        /// 供应详情页 获取数据
        /// </summary>
        /// <param name="parentId"></param>
        /// <returns></returns>
        public virtual EntityList GetSupplyDetailViewModelsByParentId(double parentId, PagingInfo page, List<OrderInfo> sort)
        {
            var eagerLoadOptions = new EagerLoadOptions();

            // Returns the supply detail rows under one history supply as stored, with none of the
            // in-memory adjustment made to demand details.
            return DB.Query<MrpHisSupplyDetailViewModel>().Where(p => p.HistorySupplyId == parentId)
                                                          .OrderBy(sort)
                                                          .ToList(page, eagerLoadOptions.LoadWithViewProperty());

            
        }

        /// <summary>
        /// 获取生产建议历史数据
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual EntityList<ProductHistoryAdvice> GetProductAdviceList(ProductHistoryAdviceCriteria criteria)
        {
            // Returns the production advice history. The Item join feeds the item filters and also
            // leaves out advice rows whose item is missing.
            var queryer = DB.Query<ProductHistoryAdvice>().Join<Item>((p, i) => p.ItemId == i.Id);

            // A ReportId of zero or less adds no report filter, so advice from every report is
            // searched.
            if (criteria.ReportId > 0)
            {
                queryer.Where(p => p.ReportId == criteria.ReportId);
            }
            if (criteria.SaleOrderCode.IsNotEmpty())
            {
                // The advice's SaleOrder column is matched as a substring against the criterion's
                // SaleOrderCode; the next filter applies to the advice's own Code.
                queryer.Where(p => p.SaleOrder.Contains(criteria.SaleOrderCode));
            }
            if (criteria.Code.IsNotEmpty())
            {
                queryer.Where(p => p.Code.Contains(criteria.Code));
            }
            if (criteria.ItemCode.IsNotEmpty())
            {
                queryer.Where<Item>((p, i) => i.Code.Contains(criteria.ItemCode));
            }
            if (criteria.ItemName.IsNotEmpty())
            {
                queryer.Where<Item>((p, i) => i.Name.Contains(criteria.ItemName));
            }
            if (criteria.ItemType.HasValue)
            {
                queryer.Where<Item>((p, i) => (int)i.Type == (int)criteria.ItemType.Value);
            }
            
            if (criteria.DemandType.HasValue)
            {
                // The criterion's DemandType is compared with the advice's DemandSourceType.
                queryer.Where(p => p.DemandSourceType == criteria.DemandType.Value);
            }
            
            if (criteria.RequireDelivery!=null)
            {
                if (criteria.RequireDelivery.BeginValue.HasValue)
                    queryer.Where(s => s.RequireDelivery >= criteria.RequireDelivery.BeginValue.Value);
                if (criteria.RequireDelivery.EndValue.HasValue)
                    queryer.Where(s => s.RequireDelivery <= criteria.RequireDelivery.EndValue.Value);
            }
            // Order and paging are applied last, after every filter has been added.
            var list = queryer.OrderBy(criteria.OrderInfoList).ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
            return list;
        }


        /// <summary>
        /// 获取请购建议历史数据
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual EntityList<PurchaseHistoryAdvice> GetPurchaseAdviceList(PurchaseHistoryAdviceCriteria criteria)
        {
            // Returns the purchase advice history, following the same pattern as the production
            // advice query with its own set of filters.
            var queryer = DB.Query<PurchaseHistoryAdvice>().Join<Item>((p, i) => p.ItemId == i.Id);

            if (criteria.ReportId > 0)
            {
                queryer.Where(p => p.ReportId == criteria.ReportId);
            }
            // IsNullOrWhiteSpace means text made only of spaces adds no filter here, whereas the
            // production advice query checks IsNotEmpty.
            if (!criteria.SaleOrder.IsNullOrWhiteSpace())
            {
                queryer.Where(p => p.SaleOrder.Contains("%" + criteria.SaleOrder + "%"));
            }
            if (!criteria.ItemCode.IsNullOrWhiteSpace())
            {
                queryer.Where<Item>((p, i) => i.Code.Contains("%" + criteria.ItemCode + "%"));
            }
            if (!criteria.ItemName.IsNullOrWhiteSpace())
            {
                queryer.Where<Item>((p, i) => i.Name.Contains("%" + criteria.ItemName + "%"));
            }
            if (criteria.PurchaseSource.HasValue)
            {
                // The purchase source must match exactly.
                queryer.Where(p => p.PurchaseSource== criteria.PurchaseSource);
            }
            // Proposed arrival dates use inclusive bounds, and either bound may be left open.
            if(criteria.ProposedArrivalDate != null)
            {
                if (criteria.ProposedArrivalDate.BeginValue.HasValue)
                    queryer.Where(s => s.ProposedArrivalDate >= criteria.ProposedArrivalDate.BeginValue.Value);
                if (criteria.ProposedArrivalDate.EndValue.HasValue)
                    queryer.Where(s => s.ProposedArrivalDate <= criteria.ProposedArrivalDate.EndValue.Value);
            }
            var list = queryer.OrderBy(criteria.OrderInfoList).ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
            return list;
        }


        /// <summary>
        /// Deletes the given history reports together with every row that refers to them by report
        /// id or by compare id. A null or empty list returns before any query runs.
        /// </summary>
        public virtual void DeleteHistoryReport(List<double> reportIds) {
            if (reportIds.IsNullOrEmpty()) {
                return;
            }


            // The compare ids are gathered before the transaction. A compare counts if the report
            // is on either side, PreReportId or NextReportId, so deleting one report of a pair
            // removes the whole compare and its detail and advice compare rows.
            var versionIds = DB.Query<MrpVersionCompare>().Where(p => reportIds.Contains(p.NextReportId) || reportIds.Contains(p.PreReportId)).Select(p => p.Id).ToList<double>().ToList();

            using (var tranScope=DbAccesserFactory.TransactionScope(ApsCoreEntityDataProvider.ConnectionStringName))
            {
                // The order of deletes is rows keyed by compare id, then the compares, then rows
                // keyed by report id, and the report rows last. Each row is therefore deleted no
                // later than anything it points to by id.
                DB.Delete<MrpVersionCompareDetail>().Where(p => versionIds.Contains(p.MrpVersionCompareId)).Execute();
                DB.Delete<ProductAdviceCompare>().Where(p => versionIds.Contains(p.MrpVersionCompareId)).Execute();
                DB.Delete<PurchaseAdviceCompare>().Where(p => versionIds.Contains(p.MrpVersionCompareId)).Execute();
                // The compares are matched by the same report predicate used to gather versionIds,
                // not by the gathered id list.
                DB.Delete<MrpVersionCompare>().Where(p => reportIds.Contains(p.NextReportId) || reportIds.Contains(p.PreReportId)).Execute();
                DB.Delete<ProductHistoryAdvice>().Where(p => reportIds.Contains(p.ReportId)).Execute();
                DB.Delete<PurchaseHistoryAdvice>().Where(p => reportIds.Contains(p.ReportId)).Execute();
                // Relations go before the supplies and demand details they link.
                DB.Delete<MrpSupplyDemandHistoryRelation>().Where(p => reportIds.Contains(p.HistoryReportId)).Execute();
                DB.Delete<MrpAssignHistorySupply>().Where(p => reportIds.Contains(p.HistoryReportId)).Execute();
                
                // Demand details go before their demands, and both go before the report rows.
                DB.Delete<MrpAssignHistoryDemandDetail>().Where(p => reportIds.Contains(p.HistoryReportId)).Execute();
                DB.Delete<MrpAssignHistoryDemand>().Where(p => reportIds.Contains(p.HistoryReportId)).Execute();
                DB.Delete<MrpAssignHistoryReport>().Where(p => reportIds.Contains(p.Id)).Execute();

                // Complete is reached only after all eleven deletes have run; an exception in any
                // of them leaves the block without it.
                tranScope.Complete();
            }
        }

        /// <summary>
        /// 历史报表
        /// </summary>
        /// <param name="reportIds"></param>
        /// <returns></returns>
        public virtual List<MrpHisallAnalysisModel> GetMrpHisallAnalysisModels(List<double> reportIds) {

            // Builds one flat row per demand detail and linked relation for the given reports.
            // Demand to detail is an inner join, so demands without details are left out. Relation
            // and supply are left joins, so a detail with no relation still gives one row with
            // empty supply columns. For example, a detail served by two supplies gives two rows
            // that repeat the demand and detail columns. The report filter reads the demand's
            // HistoryReportId. KittingState and DetailKittingState both carry the detail's state,
            // while ItemId is the demand's item and DemandItemId the detail's.
            return DB.Query<MrpAssignHistoryDemand>("de")
                .Join<MrpAssignHistoryDemand, MrpAssignHistoryDemandDetail>("dtl",(de,dtl)=>de.Id==dtl.HistoryDemandId)
                .LeftJoin<MrpAssignHistoryDemandDetail,MrpSupplyDemandHistoryRelation>("rel",(dtl,rel)=>dtl.Id==rel.HistoryDemandDetailId)
                .LeftJoin<MrpSupplyDemandHistoryRelation,MrpAssignHistorySupply>("su",(rel,su)=>rel.HistorySupplyId==su.Id)
                .Where(p=>reportIds.Contains(p.HistoryReportId))
                .Select<MrpAssignHistoryDemandDetail,MrpSupplyDemandHistoryRelation,MrpAssignHistorySupply>((de,dtl,rel,su)=>new {ReportId= de.HistoryReportId ,KittingState=dtl.KittingState,KittingQty=dtl.KittingQty,ExpectKittingDate=dtl.ExpectKittingDate,DemandSourceType=de.DemandSourceType
                                                                                                                ,SaleOrderCode=de.SaleOrderCode,ProductOrderCode=de.ProductOrderCode,ProcessOrderCode=de.ProcessOrderCode,PlanCode=de.PlanCode,WoNo=de.WoNo
                                                                                                                ,ItemId=de.ItemId,ItemExtProp=de.ItemExtProp,ItemExtPropName=de.ItemExtPropName,RequireDate=de.RequireDate,RequireDelivery=de.RequireDelivery,DemandQty=de.DemandQty

                                                                                                                ,DetailKittingState=dtl.KittingState,DemandItemId=dtl.ItemId,DetailItemExtProp=dtl.ItemExtProp,DetailItemExtPropName=dtl.ItemExtPropName,UnitQty=dtl.UnitQty,DetailDemandQty=dtl.DemandQty

                                                                                                                ,SupplyItemId=su.ItemId,SupplyItemExtProp=su.ItemExtProp,SupplyItemExtPropName=su.ItemExtPropName

                                                                                                                ,Fixed=rel.Fixed,ExecuteNo=rel.ExecuteNo,SupplyQty=rel.SupplyQty,SupplyDemandQty=rel.DemandQty,AssignBasis=rel.AssignBasis

                                                                                                                ,SupplyOrderCode=su.SupplyOrderCode,SupplySourceType=su.SupplySourceType

                }).ToList<MrpHisallAnalysisModel>().ToList();
        }

        /// <summary>
        /// 历史报表涉及的物料（需求、需求明细、供应的物料），每个物料一行
        /// </summary>
        public virtual List<ItemInfo> GetItemInfoByReportId(List<double> reportIds)
        {
            // The set keeps each item id once across demands, details and supplies, so an item 7
            // on both a demand and a supply of the same report gives one ItemInfo. Each of the
            // three queries loads whole rows before ItemId is taken.
            var itemIds = new HashSet<double>();
            itemIds.UnionWith(this.Query<MrpAssignHistoryDemand>().Where(p => reportIds.Contains(p.HistoryReportId)).ToList().Select(p => p.ItemId));
            itemIds.UnionWith(this.Query<MrpAssignHistoryDemandDetail>().Where(p => reportIds.Contains(p.HistoryReportId)).ToList().Select(p => p.ItemId));
            itemIds.UnionWith(this.Query<MrpAssignHistorySupply>().Where(p => reportIds.Contains(p.HistoryReportId)).ToList().Select(p => p.ItemId));
            // Items are fetched by id through SplitContains, and each Item found becomes one
            // ItemInfo; ids with no Item row produce nothing. The order follows the fetched lists,
            // not the reports.
            return itemIds.ToList().SplitContains(tmpIds => this.Query<Item>().Where(p => tmpIds.Contains(p.Id)).ToList())
                .Select(p => new ItemInfo { ItemId = p.Id, ItemCode = p.Code, ItemName = p.Name }).ToList();
        }

         /// <summary>
         /// 历史生产建议
         /// </summary>
         /// <param name="reportIds"></param>
         /// <returns></returns>
        public virtual List<ProductHistoryAdviceModel> GetProductHistoryAdviceModels(List<double> reportIds) {
            // Returns the production advice rows for the given reports, joined to Item and to the
            // report; an advice missing either is left out. Type comes from Item and AssignName
            // from the report, while the other fields, including ProjectType, come from the advice
            // itself.
            return DB.Query<ProductHistoryAdvice>().Join<Item>((a,b)=>a.ItemId==b.Id).Join<MrpAssignHistoryReport>((a,c)=>a.ReportId==c.Id)
                .Where(p => reportIds.Contains(p.ReportId)).Select<Item, MrpAssignHistoryReport>((a, b,c) => new { Code = a.Code
                                                                                                                , DemandSourceType = a.DemandSourceType
                                                                                                                , ProjectType = a.ProjectType
                                                                                                                ,AssignName=c.AssignName
                                                                                                                ,SaleOrder = a.SaleOrder
                                                                                                                , CreateType = a.CreateType
                                                                                                                , ItemId=a.ItemId
                                                                                                                ,ItemExtProp=a.ItemExtProp
                                                                                                                ,ItemExtPropName=a.ItemExtPropName
                                                                                                                , Type = b.Type
                                                                                                                , DemandQty = a.DemandQty
                                                                                                                , ReportId=a.ReportId
                                                                                                                , RequireDelivery=a.RequireDelivery
                                                                                                                }).ToList<ProductHistoryAdviceModel>().ToList();
        }


        /// <summary>
        /// 历史采购建议
        /// </summary>
        /// <param name="reportIds"></param>
        /// <returns></returns>
        public virtual List<PurchaseHistoryAdviceModel> GetPurchaseHistoryAdviceModels(List<double> reportIds) {
            // Purchase advice is joined only to the report, so an advice whose item is missing is
            // still returned. Here ProjectType and AssignName come from the report, and the
            // advice's item columns are passed on as SupplyItemId and the SupplyItemExtProp
            // fields.
            return DB.Query<PurchaseHistoryAdvice>().Join<MrpAssignHistoryReport>((a, b) => a.ReportId == b.Id)
                .Where(p => reportIds.Contains(p.ReportId)).Select<MrpAssignHistoryReport>((a, b) => new { Code = a.Code
                                                                                                         , ProjectType = b.ProjectType
                                                                                                         , AssignName = b.AssignName
                                                                                                         , SaleOrder = a.SaleOrder
                                                                                                         , ProductOrderCode = a.ProductOrderCode
                                                                                                         , CreateType = a.CreateType
                                                                                                         , SupplyItemId = a.ItemId
                                                                                                         , SupplyItemExtProp = a.ItemExtProp
                                                                                                         , SupplyItemExtPropName = a.ItemExtPropName
                                                                                                         , DemandQty = a.DemandQty
                                                                                                         , ReportId=a.ReportId
                                                                                                         , PurchaseSource=a.PurchaseSource
                                                                                                         , ProposedArrivalDate=a.ProposedArrivalDate
                }).ToList<PurchaseHistoryAdviceModel>().ToList();
        }
        #endregion
    }
}
