/*
 * Builds loading detail rows from process tech orders. The controller filters orders by a list of
 * ids and projects fields from the order, its product order, its process tech and its item into an
 * anonymous shape. It then converts that shape to LoadingDetailInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Items.Items;
using CYVIVO.APS.AdvancePlan;
using CYVIVO.APS.Scheduling;
using CYVIVO.Domain;
namespace CYVIVO.APS.AdvancePlan.Simulations
{
    /// <summary>
    /// The query below fills only ids, codes, names, quantity and suggested dates, so fields such
    /// as IsAuditing, LoadingAmount, Value, Cycle and Date are not set by it.
    /// </summary>
    [Serializable]
    public class LoadingDetailInfo
    {
        public double ProTechOrderId { get; set; }
        public double ProductOrderId { get; set; }
        public string ProductOrderCode { get; set; }
        public string ProTechOrderCode { get; set; }
        public bool IsAuditing { get; set; }
        public bool IsFirmOrder { get; set; }
        public double ProcessTechTypeId { get; set; }
        public string ProcessTechCode { get; set; }
        public string ProcessTechName { get; set; }
        public string ItemCode { get; set; }
        public string ItemName { get; set; }
        public decimal QTY { get; set; }
        public double LoadingAmount { get; set; }
        public string FacilityName { get; set; }
        public double Value { get; set; }
        public decimal Cycle { get; set; }
        public DateTime Date { get; set; }
        public DateTime? SuggestStart { get; set; }
        public DateTime? SuggestEnd { get; set; }

    }

    public class LoadingDetailInfoController : DomainController
    {

        public virtual List<LoadingDetailInfo> GetLoadingDetailList(List<double> ids)
        {
            // The ids go through SplitContains, whose callback receives a list of ids and returns
            // the rows matching them; an id with no matching order adds no row.
            return CYVIVO.DataProcessEx.SplitContains(ids, (tmpIds) =>
            {
                // SuggestStart and SuggestEnd are read from the parent product order, not from the
                // process tech order itself.
                return Query<ProcessTechOrders.ProcessTechOrder>().Where(p => tmpIds.Contains(p.Id)).Select(p => new
                {
                    ProTechOrderId = p.Id,
                    ProductOrderId = p.ProductOrderId,
                    ProductOrderCode = p.ProductOrder.Code,
                    ProTechOrderCode = p.Code,
                    ProcessTechCode = p.ProcessTech.Code,
                    ProcessTechName = p.ProcessTech.Name,
                    ItemCode = p.ProcessTechItem.Code,
                    ItemName = p.ProcessTechItem.Name,
                    QTY = p.Qty,
                    SuggestStart = p.ProductOrder.SuggestStart,
                    SuggestEnd = p.ProductOrder.SuggestEnd,
                }).ToList<LoadingDetailInfo>((PagingInfo)null).ToList();
            });
        }
    }
}
