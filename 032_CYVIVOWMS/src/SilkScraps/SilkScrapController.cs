/*
 * Serves the scrap-order screens: query methods build filtered, ordered, paged lists of headers
 * and scrap item rules, and write methods move orders through their states or remove child rows.
 * State changes first load the selected headers and then open a "WMS" transaction. Inside it they
 * set the header and each detail to the same SilkScrapOrderState and save each header. Any
 * ValidationException leaves before tran.Complete, so the scope ends uncompleted. The expected
 * call order is submit, then process, with undo allowed back to Create until an order is finished.
 * Processing also publishes two events per header and totals the detail quantities.
 */
using System.Linq;
using System.Linq.Expressions;
using System.Collections.Generic;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.WMS.SilkScraps;
using CYVIVO.WMS.SilkScraps.Configs;
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Domain.Validation;
using CYVIVO.Services;
using CYVIVO.Data;
using System.Data;
using System;
using CYVIVO.EventMessages.WMS.Shipment;
using CYVIVO.EventMessages.WMS.Receipt;

namespace CYVIVO.WMS.SilkScraps
{
    /// <summary>
    /// 草丝报废单
    /// </summary>
    public class SilkScrapController : DomainController
    {
        /// <summary>
        /// 查询草丝报废单
        /// </summary>
        public virtual EntityList<SilkScrap> GetSilkScrap(SilkScrapCriteria criteria)
        {
            // tempCriteria and criteria are the same object, so the lambdas below see the same
            // values whichever one they capture.
            var tempCriteria = criteria;
            IEntityQueryer<SilkScrap> query = Query<SilkScrap>();
            EagerLoadOptions eager = new EagerLoadOptions().LoadWithViewProperty();
            if (!string.IsNullOrEmpty(tempCriteria.No))
            {
                query.Where(p => p.No.Contains(tempCriteria.No));
            }
            // A null state means no state filter; otherwise only headers in exactly that state are
            // returned.
            if (tempCriteria.SilkScrapOrderState != null)
            {
                query.Where(p => p.SilkScrapOrderState == criteria.SilkScrapOrderState);
            }
            if (!string.IsNullOrEmpty(tempCriteria.ItemCode))
            {
                // Joins detail rows on SilkScrapId, so a header is returned when one of its
                // details has an item with exactly this code; unlike No, this is an equality
                // match, not a substring match.
                query.Join<SilkScrapDetail>((a, b) => a.Id == b.SilkScrapId).Where((a, b) => b.Item.Code == criteria.ItemCode);
            }
            if (tempCriteria.WarehouseId != null)
            {
                // Joins the details again for the warehouse filter; when ItemCode is also given,
                // the two joins are added separately to the same query.
                query.Join<SilkScrapDetail>((a, b) => a.Id == b.SilkScrapId).Where((a, b) => b.WarehouseId == criteria.WarehouseId);
            }
            query.OrderBy(criteria.OrderInfoList);
            // PagingInfo limits the result to one page, and OrderBy is applied first so the page
            // boundaries follow the requested order.
            return query.ToList(criteria.PagingInfo, eager);
        }

        /// <summary>
        /// 查询报废物料规则
        /// </summary>
        public virtual EntityList<ScrapItemRule> GetScrapItemRule(ScrapItemRuleCriteria criteria)
        {
            var tempCriteria = criteria;
            IEntityQueryer<ScrapItemRule> query = Query<ScrapItemRule>();
            EagerLoadOptions eager = new EagerLoadOptions().LoadWithViewProperty();
            if (!string.IsNullOrEmpty(tempCriteria.ItemCode))
            {
                // This is a substring match on the related item's code, so "AB" also matches rules
                // for items whose code contains AB anywhere.
                query.Where(p => p.Item.Code.Contains(tempCriteria.ItemCode));
            }
            query.OrderBy(criteria.OrderInfoList);
            return query.ToList(criteria.PagingInfo, eager);
        }

        /// <summary>
        /// 查询所有报废物料规则
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<ScrapItemRule> GetAllScrapItemRule()
        {
            IEntityQueryer<ScrapItemRule> query = Query<ScrapItemRule>();
            EagerLoadOptions eager = new EagerLoadOptions().LoadWithViewProperty();
            // A null paging argument returns every rule in one list.
            return query.ToList(null, eager);
        }

        /// <summary>
        /// 生成草丝报废单号
        /// </summary>
        /// <returns></returns>
        public virtual string GetSilkScrapNo()
        {
            SilkScrapNoConfigValue value = ConfigService.GetConfig(new SilkScrapNoConfig(), typeof(SilkScrap));
            // Both the config value and its rule must exist; otherwise a ValidationException stops
            // number generation.
            if (value == null || value.SilkScrapNoRule == null)
            {
                throw new ValidationException("未找到草丝报废单号生成规则,请检查规则配置".L10N());
            }
            // Asks the number rule for a segment of one number and takes the first; FirstOrDefault
            // gives null if the segment comes back empty.
            var no = AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(value.SilkScrapNoRule.Id, 1).FirstOrDefault();
            return no;
        }

        /// <summary>
        /// 提交草斯报废订单
        /// </summary>
        /// <param name="idList"></param>
        public virtual void SumbitSilkScrap(List<double> idList)
        {
            // Ids that match no header are ignored; an empty list loads nothing, and the
            // transaction completes without changes.
            IEntityQueryer<SilkScrap> query = Query<SilkScrap>().Where(p => idList.Contains(p.Id));
            var SilkScrapList = query.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            using (var tran = DbAccesserFactory.TransactionScope("WMS"))
            {
                // The header state is changed before its details are checked, and headers are
                // saved one at a time. A failing detail throws out of the using block, so
                // tran.Complete is never called for the batch, including headers saved earlier in
                // the loop.
                SilkScrapList.ForEach(res =>
                {
                    res.SilkScrapOrderState = SilkScrapOrderState.Submit;
                    foreach (var item in res.SilkScrapDetailList)
                    {
                        // The checks run in this order, and the first missing value stops the
                        // whole batch: issuing warehouse, receiving warehouse, cost center, scrap
                        // item.
                        if (item.WarehouseId == null)
                        {
                            throw new ValidationException("发货仓库不能为空".L10N());
                        }
                        if (item.RecWarehouseId == null)
                        {
                            throw new ValidationException("收货仓库不能为空".L10N());
                        }
                        if (item.CostCenterId == null)
                        {
                            throw new ValidationException("成本中心不能为空".L10N());
                        }
                        if (item.ScrapItemId == null)
                        {
                            throw new ValidationException("废丝料号不能为空".L10N());
                        }
                        item.SilkScrapOrderState = SilkScrapOrderState.Submit;
                    }
                    // Only the header is passed to Save; the detail states changed above are
                    // reached through its list.
                    RepositoryFactory.Save(res);
                });
                tran.Complete();
            }
        }

        /// <summary>
        /// 撤销提交草斯报废订单
        /// </summary>
        /// <param name="idList"></param>
        public virtual void UndoSumbitSilkScrap(List<double> idList)
        {
            IEntityQueryer<SilkScrap> query = Query<SilkScrap>().Where(p => idList.Contains(p.Id));
            var SilkScrapList = query.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            using (var tran = DbAccesserFactory.TransactionScope("WMS"))
            {
                // Puts header and details back to Create. Finished orders cannot be reset.
                SilkScrapList.ForEach(res =>
                {
                    // The check is made per header, so one finished order anywhere in idList fails
                    // the whole call.
                    if (res.SilkScrapOrderState == SilkScrapOrderState.Finish)
                    {
                        throw new ValidationException("已完成的报废单不能撤销提交".L10N());
                    }
                    res.SilkScrapOrderState = SilkScrapOrderState.Create;
                    foreach (var item in res.SilkScrapDetailList)
                    {
                        item.SilkScrapOrderState = SilkScrapOrderState.Create;
                    }
                    RepositoryFactory.Save(res);
                });
                tran.Complete();
            }
        }

        /// <summary>
        /// 处理草斯报废订单
        /// </summary>
        /// <param name="idList"></param>
        public virtual void ScrapSilkScrap(List<double> idList)
        {
            IEntityQueryer<SilkScrap> query = Query<SilkScrap>().Where(p => idList.Contains(p.Id));
            var SilkScrapList = query.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            using (var tran = DbAccesserFactory.TransactionScope("WMS"))
            {
                // Finishing repeats the submit checks. It requires the order to be in Submit
                // first.
                SilkScrapList.ForEach(res =>
                {
                    // The state is checked before any change, so an order in Create or Finish
                    // aborts the batch, and processing the same order twice is rejected.
                    if (res.SilkScrapOrderState != SilkScrapOrderState.Submit)
                    {
                        throw new ValidationException("只有已提交的报废单才能处理".L10N());
                    }
                    res.SilkScrapOrderState = SilkScrapOrderState.Finish;
                    foreach (var item in res.SilkScrapDetailList)
                    {
                        if (item.WarehouseId == null)
                        {
                            throw new ValidationException("发货仓库不能为空".L10N());
                        }
                        if (item.RecWarehouseId == null)
                        {
                            throw new ValidationException("收货仓库不能为空".L10N());
                        }
                        if (item.CostCenterId == null)
                        {
                            throw new ValidationException("成本中心不能为空".L10N());
                        }
                        if (item.ScrapItemId == null)
                        {
                            throw new ValidationException("废丝料号不能为空".L10N());
                        }
                        item.SilkScrapOrderState = SilkScrapOrderState.Finish;
                    }
                    // Both events carry only the header id. Publish is called before this header
                    // is saved and before the transaction completes, and so it is also called for
                    // earlier headers when a later one fails its checks.
                    SilkScrapToCostCenterSoEvent evt = new SilkScrapToCostCenterSoEvent();
                    evt.SilkScrapId = res.Id;
                    AppRuntime.EventBus.Publish(evt);

                    SilkScrapToCostCenterAsnEvent evt_Asn = new SilkScrapToCostCenterAsnEvent();
                    evt_Asn.SilkScrapId = res.Id;
                    AppRuntime.EventBus.Publish(evt_Asn);

                    // The total is taken after the detail checks pass. For example, details of 10
                    // and 3.5 give 13.5, and a header with no details gets 0 without any detail
                    // error.
                    res.ScrapQty = res.SilkScrapDetailList.Sum(d => d.ScrapQty);
                    RepositoryFactory.Save(res);
                });
                tran.Complete();
            }
        }

        /// <summary>
        /// 保存草丝报废单明细
        /// </summary>
        /// <param name="silkScrapDtlList"></param>
        public virtual void SelSilkScrapDetail(List<SilkScrapDetail> silkScrapDtlList)
        {
            using (var tran = DbAccesserFactory.TransactionScope("WMS"))
            {
                // Each detail is saved on its own inside one transaction; a failing save skips
                // Complete for the whole list.
                silkScrapDtlList.ForEach(res =>
                {
                    RepositoryFactory.Save(res);
                });
                tran.Complete();
            }
        }

        /// <summary>
        /// 删除草斯报废订单明细
        /// </summary>
        /// <param name="dtlIdList"></param>
        public virtual void DeleteSilkScrapDetail(List<double> dtlIdList)
        {
            using (var tran = DbAccesserFactory.TransactionScope("WMS"))
            {
                IEntityQueryer<SilkScrapDetail> query = Query<SilkScrapDetail>().Where(p => dtlIdList.Contains(p.Id));
                var silkScrapDtlLsit = query.ToList();
                silkScrapDtlLsit.ForEach(p =>
                {
                    // Rows are only marked here; they are removed when the list is saved below.
                    p.PersistenceStatus = PersistenceStatus.Deleted;
                });
                // The labels of these details are removed first by a direct delete statement, so
                // no label row still points at a detail being removed.
                DB.Delete<SilkScrapLabel>().Where(p => dtlIdList.Contains(p.SilkScrapDetailId)).Execute();
                RepositoryFactory.Save(silkScrapDtlLsit);
                tran.Complete();
            }
        }

        /// <summary>
        /// 删除草斯报废订单标签/明细
        /// </summary>
        /// <param name="silkScrapId"></param>
        public virtual void DeleteSilkScrapDetailBySilkScrapId(double silkScrapId)
        {
            using (var tran = DbAccesserFactory.TransactionScope("WMS"))
            {
                // As in DeleteSilkScrapDetail, labels go before details; the header row itself is
                // not touched.
                IEntityQueryer<SilkScrapLabel> labelQuery = Query<SilkScrapLabel>().Where(p => p.SilkScrapId == silkScrapId);
                var labelList = labelQuery.ToList();
                labelList.ForEach(p =>
                {
                    p.PersistenceStatus = PersistenceStatus.Deleted;
                });
                RepositoryFactory.Save(labelList);

                IEntityQueryer<SilkScrapDetail> detailQuery = Query<SilkScrapDetail>().Where(p => p.SilkScrapId == silkScrapId);
                var detailList = detailQuery.ToList();
                detailList.ForEach(p =>
                {
                    p.PersistenceStatus = PersistenceStatus.Deleted;
                });
                RepositoryFactory.Save(detailList);

                tran.Complete();
            }
        }
    }
}
