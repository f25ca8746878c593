/*
 * Reads and deletes process-tech order BOM lines, which are material lines tied to a product
 * order, a route step (ProcessTechId) and a process tech order, and declares the rule that keeps
 * them unique. Every lookup that takes an id list hands it to SplitContains together with a query
 * written against the sublist of ids it is given. The delete method works in two phases. First it
 * gathers the distinct BOM ids of the product orders and deletes them in batches of 1000. Then it
 * finds the OrderCombinationReplate rows reached through ProcessTechOrder for the same product
 * orders and deletes those in batches of 1000.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.APS.Common;
using CYVIVO.Core.Common;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;

namespace CYVIVO.APS.ProcessTechOrders
{
    public class ProcessTechOrderBomController : DomainController
    {
        /// <summary>
        /// Returns one sorted page for a single product order and route step, with view properties
        /// eager loaded.
        /// </summary>
        public virtual EntityList<ProcessTechOrderBom> GetProcessTechOrderBoms(double productOrderId, double processTechId, PagingInfo pagingInfo, IList<OrderInfo> sortInfo)
        {
            var loadOption = new EagerLoadOptions();
            return this.Query<ProcessTechOrderBom>().Where(m => m.ProductOrderId == productOrderId && m.ProcessTechId == processTechId).OrderBy(sortInfo).ToList(pagingInfo, loadOption.LoadWithViewProperty());
        }

        public virtual EntityList<ProcessTechOrderBom> GetProcessTechOrderBoms(List<double> productOrderIds)
        {
            return productOrderIds.SplitContains(tempTaskIds => this.Query<ProcessTechOrderBom>().Where(p => tempTaskIds.Contains(p.ProductOrderId)).ToList());
        }

        /// <summary>
        /// The ids are nullable and are compared straight against the nullable ProcessTechOrderId,
        /// so no cast is needed here, unlike the methods below.
        /// </summary>
        public virtual EntityList<ProcessTechOrderBom> GetProcessTechOrderBomByProcessTechOrder(List<double?> processTechOrderds)
        {
            var bomlist = processTechOrderds.SplitContains(tempIds => this.Query<ProcessTechOrderBom>().Where(m => tempIds.Contains(m.ProcessTechOrderId)).ToList());

            return bomlist;
        }

        /// <summary>
        /// The null check comes before the cast to double, so rows without a process tech order are
        /// filtered out. RequireQty &gt; 0 also drops lines with a zero or negative requirement.
        /// </summary>
        public virtual EntityList<ProcessTechOrderBom> GetProcessTechOrderBomsByProcessTechOrder(List<double> processTechOrderIds)
        {
            return processTechOrderIds.SplitContains(tempIds =>
                this.Query<ProcessTechOrderBom>().Where(m => m.ProcessTechOrderId != null && m.RequireQty > 0 && tempIds.Contains((double)m.ProcessTechOrderId)).ToList(null, new EagerLoadOptions().LoadWithViewProperty()));
        }

        /// <summary>
        /// Uses exactly the same filter and loading as GetProcessTechOrderBomsByProcessTechOrder.
        /// </summary>
        public virtual EntityList<ProcessTechOrderBom> GetDemandPtOrderBomsByPtOrderIds(List<double> processTechOrderIds)
        {
            return processTechOrderIds.SplitContains(tempIds =>
                this.Query<ProcessTechOrderBom>().Where(m => m.ProcessTechOrderId != null && m.RequireQty > 0 && tempIds.Contains((double)m.ProcessTechOrderId)).ToList(null, new EagerLoadOptions().LoadWithViewProperty()));
        }

        /// <summary>
        /// The counterpart of the methods above: it keeps only lines whose RequireQty is exactly 0.
        /// Lines with positive or negative quantities are excluded.
        /// </summary>
        public virtual EntityList<ProcessTechOrderBom> GetProcessTechOrderBomsByProcessTechOrderCalRequireQty(List<double> processTechOrderIds)
        {
            return processTechOrderIds.SplitContains(tempIds =>
                this.Query<ProcessTechOrderBom>().Where(m => m.ProcessTechOrderId != null && m.RequireQty == 0 && tempIds.Contains((double)m.ProcessTechOrderId)).ToList(null, new EagerLoadOptions().LoadWithViewProperty()));
        }

        public virtual EntityList<ProcessTechOrderBom> GetProcessTechOrderBomsByProductOrder(List<double> orderIds)
        {
            return orderIds.SplitContains(tempIds => this.Query<ProcessTechOrderBom>().Where(m => tempIds.Contains(m.ProductOrderId)).ToList());
        }

        /// <summary>
        /// Selects the lines of one product order that have no route step, meaning ProcessTechId is
        /// null.
        /// </summary>
        public virtual EntityList<ProcessTechOrderBom> GetNotProcessTechOrderBoms(double productOrderId)
        {
            return this.Query<ProcessTechOrderBom>().Where(m => m.ProductOrderId == productOrderId && m.ProcessTechId == null).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        public virtual void DeleteProcessTechOrderBoms(List<double> productOrderIds)
        {
            // Each row is projected into a TwoIdObject, but only its Id is used afterwards.
            var ts = productOrderIds.SplitContains(tmpOrderIds =>
                this.Query<ProcessTechOrderBom>().Where(a => tmpOrderIds.Contains(a.ProductOrderId))
                    .Select<ProcessTechOrderBom>((a, b) => new
                        {
                            Id = a.Id,
                            Id1 = b.Id
                        })
                    .ToList<TwoIdObject>(null)
                    .ToList());
            // Distinct ensures each BOM id is deleted once, even if it appears in more than one
            // projected row.
            var ids = ts.Select(p => p.Id).Distinct().ToList();
            // Deletes run in batches of 1000 ids. For example, 2500 ids give three delete
            // statements of 1000, 1000 and 500.
            ids.SplitDataExecute(tmpOrderIds =>
            {
                DB.Delete<ProcessTechOrderBom>().Where(p => tmpOrderIds.Contains(p.Id)).Execute();
            }, 1000);

            // This second phase does not rely on the BOM rows just deleted. It reaches
            // OrderCombinationReplate through its ProcessTechOrder, whose ProductOrderId must be
            // in the list.
            var idsss = productOrderIds.SplitContains(tmpOrderIds =>
                this.Query<OrderCombinationReplate>().Join<ProcessTechOrder>((x, y) => x.ProcessTechOrderId == y.Id)
                    .Where<ProcessTechOrder>((x, y) => tmpOrderIds.Contains(y.ProductOrderId))
                    .Select(p => p.Id)
                    .ToList<double>(null)
                    .ToList());
            
            idsss.SplitDataExecute(tmpId2s =>  DB.Delete<OrderCombinationReplate>().Where(p => tmpId2s.Contains(p.Id)).Execute(), 1000);
            
        }

        /// <summary>
        /// The joins add the process tech order, the item and the item's unit. Rows are selected by
        /// process tech order id, not by product order.
        /// </summary>
        public virtual List<ProcessTechOrderBom> GetProductBomDetailByOrder(List<double> ptIds, List<ItemSourceType> typeList)
        {
            return ptIds.SplitContains(tempIdList =>
            {
                var query = this.Query<ProcessTechOrderBom>().Join<ProcessTechOrder>((x, y) => x.ProcessTechOrderId == y.Id)
                    .Join<Item>((a, b) => a.ItemId == b.Id)
                    .Join<Item, Unit>((c, d) => c.UnitId == d.Id)
                    .Where<ProcessTechOrder>((p, q) => tempIdList.Contains(q.Id));
                // A null or empty typeList means no filter on item source type.
                if (typeList != null && typeList.Count > 0)
                {
                    // The enum values are converted to int so they can be compared with the item's
                    // source type, which is also cast to int.
                    var types = typeList.Select(p => (int)p).ToList();
                    query.Where<Item>((x, y) => types.Contains((int)y.ItemSourceType));
                }
                return query.ToList().ToList();
            });
        }

        public virtual EntityList<OrderCombinationReplate> GetOrderCombinationReplate(double orderId,
            PagingInfo pagingInfo,
            IList<OrderInfo> sortInfo)
        {
            EagerLoadOptions eagerLoadOptions = new EagerLoadOptions();
            eagerLoadOptions.LoadWithViewProperty();
            // Despite the parameter name, the rows are selected by their ProcessTechOrderId.
            return this.Query<OrderCombinationReplate>().Where(p => p.ProcessTechOrderId == orderId).OrderBy(sortInfo).ToList(pagingInfo, eagerLoadOptions);
        }
    }

    [DisplayName("制程BOM非重复验证规则")]
    [Description("制程BOM非重复验证规则")]
    public class ProcessTechOrderBomNotDuplicateRule : NotDuplicateRule<ProcessTechOrderBom>
    {
        /// <summary>
        /// A line counts as a duplicate only when ProductOrderId, ProcessTechId, ItemId and
        /// MainMaterialId all match another line.
        /// </summary>
        public ProcessTechOrderBomNotDuplicateRule()
        {
            this.Properties.Add(ProcessTechOrderBom.ProductOrderIdProperty);
            this.Properties.Add(ProcessTechOrderBom.ProcessTechIdProperty);
            this.Properties.Add(ProcessTechOrderBom.ItemIdProperty);
            this.Properties.Add(ProcessTechOrderBom.MainMaterialIdProperty);
            this.MessageBuilder = p =>
            {
                var ptb = p as ProcessTechOrderBom;
                // The message shows the item code and the route step code; a line with no route
                // step shows an empty step code.
                return "该制程单BOM存在重复数据！{0}|{1}".L10nFormat(ptb.ItemCode, ptb.ProcessTech?.Code);
            };
        }
    }
}
