/*
 * Builds a two-table DataSet of requirements for self-made BOM items of process tech orders. One
 * table holds a row per order and BOM line, the other a row per item, and both have one decimal
 * column per day of the criteria's suggested window. GetItemRequirementTable creates both tables,
 * then LoadData fills instance dictionaries with the matching orders, product orders, BOM rows,
 * items and process techs, and picks a requirement calculator from CalQtyType. The two Set methods
 * read that shared state, so they only work after LoadData in the same call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO;
using CYVIVO.APS.AdvancePlan.Simulations.Pool;
using CYVIVO.APS.Common.Calendars;
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.APS.ProductionOrders;
using CYVIVO.Core;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.Resources.ProcessTechs;
using CYVIVO.Services;
using CYVIVO.Utils;

namespace CYVIVO.APS.AdvancePlan.Simulations.ReportViewModels
{
    public class APItemRequirementController : DomainController
    {
        /// <summary>
        /// Product orders keyed by Id, trimmed to those still referenced when an item code filter
        /// applies.
        /// </summary>
        private Dictionary<double, ProductOrder> DicPoOrder { get; set; }
        /// <summary>
        /// Process tech orders keyed by their own Id; the gate for whether any rows are produced.
        /// </summary>
        private Dictionary<double, ProcessTechOrder> DicPoTechOrder { get; set; }
        /// <summary>
        /// Self-made BOM rows grouped by the process tech order they belong to.
        /// </summary>
        private Dictionary<double, List<ProcessTechOrderBom>> DicPoTechOrderBom { get; set; }
        private Dictionary<double, Item> DicItem { get; set; }
        private CalendarPool CalPool { get; set; }
        private FacilityPool FaPool { get; set; }
        private Dictionary<double, ProcessTech> ProcessTechDic { get; set; }
        /// <summary>
        /// Chosen in LoadData: the daily calculator for CalculateQtyType.Day, the total calculator
        /// for CalculateQtyType.Start.
        /// </summary>
        private IRequireCalculate RequireCal { get; set; }

        public virtual DataSet GetItemRequirementTable(APItemRequirementCriteria criteria)
        {
            // Both tables read SuggestStart.Value and SuggestEnd.Value, so the criteria must carry
            // both dates or this throws before any query runs.
            DataTable detailTable = CreateRequirementDetailTable(criteria);
            DataTable summaryTable = CreateRequirementSummaryTable(criteria);
            DataSet ds = new DataSet();
            // The summary is added first, so it is Tables[0] and the detail is Tables[1].
            ds.Tables.Add(summaryTable);
            ds.Tables.Add(detailTable);

            // Filters use Contains, so a trailing '%' wildcard is stripped rather than matched
            // literally.
            criteria.ProductOrder = criteria.ProductOrder?.TrimEnd('%');
            criteria.ItemCode = criteria.ItemCode?.TrimEnd('%');

            LoadData(criteria);
            // With no matching orders the DataSet is still returned, with its columns but no rows.
            if (DicPoTechOrder.Values.Count > 0)
            {
                SetItemRequirementTable(detailTable);
                SetItemSummaryTable(summaryTable);
            }

            return ds;
        }

        private void LoadData(APItemRequirementCriteria criteria)
        {
            // Everything after this depends on DicPoTechOrder, which this call replaces on each
            // run.
            GetProcessTechOrder(criteria);

            if (DicPoTechOrder.Count == 0)
            {
                return;
            }

            var poIds = DicPoTechOrder.Values.Select(p => p.ProductOrderId).Distinct().ToList();
            var productOrders = CYVIVO.AppRuntime.Service.Resolve<ProductOrderController>().GetProductOrderList(poIds);
            DicPoOrder = productOrders.ToDictionary(p => p.Id);

            var ptId = DicPoTechOrder.Select(p => p.Key).ToList();
            // Only BOM lines whose source type is SelfMade are loaded, so purchased items never
            // appear in either table.
            var techBoms = CYVIVO.AppRuntime.Service.Resolve<ProcessTechOrderBomController>().GetProductBomDetailByOrder(ptId, new List<ItemSourceType> { ItemSourceType.SelfMade });

            // With an item code, orders that use none of the matched items are dropped, and
            // product orders are then narrowed to what remains.
            if (!string.IsNullOrEmpty(criteria.ItemCode))
            {
                var items = Query<Item>().Where(p => p.Code.Contains(criteria.ItemCode)).ToList();
                DicItem = items.ToDictionary(p => p.Id);

                var itemIds = items.Select(p => p.Id).ToList();
                techBoms = techBoms.Where(p => itemIds.Contains(p.ItemId)).ToList();
                ptId = techBoms.Select(p => p.ProcessTechOrderId.Value).ToList();
                DicPoTechOrder = DicPoTechOrder.Where(p => ptId.Contains(p.Key)).Select(p => p.Value).ToDictionary(p => p.Id);

                poIds = DicPoTechOrder.Values.Select(p => p.ProductOrderId).Distinct().ToList();
                DicPoOrder = DicPoOrder.Where(p => poIds.Contains(p.Key)).Select(p => p.Value).ToDictionary(p => p.Id);
            }
            else
            {
                // Without an item code, only the items the BOM rows reference are loaded.
                var iIds = techBoms.Select(p => p.ItemId).Distinct().ToList();
                var is1 = CYVIVO.AppRuntime.Service.Resolve<ItemController>().GetItemList(iIds);
                DicItem = is1.ToDictionary(p => p.Id);
            }

            DicPoTechOrderBom = techBoms.GroupBy(p => p.ProcessTechOrderId.Value).ToDictionary(p => p.Key, p => p.ToList());
            var ptTechId = DicPoTechOrder.Values.Select(p => p.ProcessTechId).Distinct().ToList();
            ProcessTechDic = CYVIVO.AppRuntime.Service.Resolve<ProcessTechBaseController>().GetProcessTechList(ptTechId).ToDictionary(p => p.Id);
            // When the item filter removes every BOM row, no calculator is created; the Set
            // methods then find no BOM groups and never call it.
            if (DicPoTechOrderBom.Count == 0)
            {
                return;
            }

            if (criteria.CalQtyType == CalculateQtyType.Day)
            {
                // The calendar pool covers the widest span of suggested dates across all loaded
                // orders, not just the criteria window.
                var start = DicPoTechOrder.Values.Min(p => p.SuggestStart.Value);
                var end = DicPoTechOrder.Values.Max(p => p.SuggestEnd.Value);
                CalPool = new CalendarPool(start, end);
                CalPool.Load();

                FaPool = new FacilityPool();
                FaPool.LoadingFacility();

                RequireCal = new DailyRequireCalculate(CalPool, FaPool, ProcessTechDic, DicPoOrder);
            }
            else if (criteria.CalQtyType == CalculateQtyType.Start)
            {
                RequireCal = new TotalRequireCalculate();
            }
        }

        private void GetProcessTechOrder(APItemRequirementCriteria criteria)
        {
            // The last Where requires suggested start and end dates on the process tech order and
            // a factory on the product order, so orders the daily calculator could not place are
            // left out.
            var q = Query<ProcessTechOrder>()
                .Join<ProductOrder>((x, y) => x.ProductOrderId == y.Id)
                .Join<ProductOrder, CYVIVO.Resources.Enterprises.Enterprise>((x, y) => x.FactoryId == y.Id)
                .Join<ProcessTechOrder, CYVIVO.Resources.ProcessTechs.ProcessTech>((x, y) => x.ProcessTechId == y.Id)
                .Join<CYVIVO.Resources.ProcessTechs.ProcessTech, CYVIVO.Resources.ProcessTechTypes.ProcessTechType>((x, y) => x.ProcessTechTypeId == y.Id)
                .Where<ProductOrder>((x, y) => x.SuggestStart != null && x.SuggestEnd != null && y.FactoryId != null);

            if (!string.IsNullOrEmpty(criteria.ProductOrder))
            {
                q.Where<ProductOrder>((x, y) => y.Code.Contains(criteria.ProductOrder));
            }

            if (!string.IsNullOrEmpty(criteria.ProcessTechType))
            {
                q.Where<CYVIVO.Resources.ProcessTechTypes.ProcessTechType>((x, y) => y.Code.Contains(criteria.ProcessTechType) || y.Name.Contains(criteria.ProcessTechType));
            }

            if (!string.IsNullOrEmpty(criteria.Factory))
            {
                q.Where<CYVIVO.Resources.Enterprises.Enterprise>((x, y) => y.Code.Contains(criteria.Factory) || y.Name.Contains(criteria.Factory));
            }

            // The two date predicates express overlap with the window. An order from day 1 to day
            // 10 matches a window from day 5 to day 20, because its end 10 ≥ 5 and its start 1 ≤
            // 20.
            if (criteria.SuggestStart.HasValue)
            {
                q.Where(x => x.SuggestEnd >= criteria.SuggestStart.Value);
            }

            if (criteria.SuggestEnd.HasValue)
            {
                q.Where(x => x.SuggestStart <= criteria.SuggestEnd.Value);
            }

            DicPoTechOrder = q.ToList().ToDictionary(p => p.Id);
        }

        /// <summary>
        /// The fixed text columns come from SummaryColList. SetItemSummaryTable writes item fields
        /// at indices 0–5, the total at 6, and day values from index 7.
        /// </summary>
        private DataTable CreateRequirementSummaryTable(APItemRequirementCriteria criteria)
        {
            DataTable dt = new DataTable();
            dt.TableName = "需求汇总".L10N();
            APItemRequirementCriteria.SummaryColList.ForEach(p =>
            {
                dt.Columns.Add(p.L10N());
            });

            DateTime start = criteria.SuggestStart.Value.Date;
            DateTime end = criteria.SuggestEnd.Value.Date;
            // The window is inclusive, so a window from day 1 to day 3 adds three columns.
            while (start <= end)
            {
                // The "MM-dd" header carries no year, so the real date is kept in
                // ExtendedProperties["Date"] for the fill loops to match against.
                dt.Columns.Add(start.ToString("MM-dd"), typeof(decimal)).ExtendedProperties["Date"] = start;
                start = start.AddDays(1);
            }

            return dt;
        }

        /// <summary>
        /// Same layout as the summary, but the fixed columns come from DetailColList. The fill code
        /// puts order fields at indices 0–7, the total at 8, and day values from index 9.
        /// </summary>
        private DataTable CreateRequirementDetailTable(APItemRequirementCriteria criteria)
        {
            DataTable dt = new DataTable();
            dt.TableName = "需求明细".L10N();
            APItemRequirementCriteria.DetailColList.ForEach(p =>
            {
                dt.Columns.Add(p.L10N());
            });

            DateTime start = criteria.SuggestStart.Value.Date;
            DateTime end = criteria.SuggestEnd.Value.Date;
            while (start <= end)
            {
                dt.Columns.Add(start.ToString("MM-dd"), typeof(decimal)).ExtendedProperties["Date"] = start;
                start = start.AddDays(1);
            }

            return dt;
        }

        private void SetItemRequirementTable(DataTable dt)
        {
            foreach (var ptTechOrder in DicPoTechOrder.Values)
            {
                List<ProcessTechOrderBom> orderBoms = null;
                if (DicPoTechOrderBom.TryGetValue(ptTechOrder.Id, out orderBoms))
                {
                    foreach (var item in orderBoms)
                    {
                        var dr = dt.NewRow();
                        SetItemRequirementRow(dr, ptTechOrder, item);
                        // CalculateRequire returns the order's quantity per date. Each value is
                        // scaled by RequireQty / order Qty: with order Qty 100, RequireQty 200 and
                        // 30 on a date, the cell gets 30 × 200 / 100 = 60.
                        var dateQtyDic = RequireCal.CalculateRequire(ptTechOrder);

                        // The total sums every date the calculator returns, including dates
                        // outside the window, so it can exceed the sum of the visible day columns.
                        // A zero order quantity gives a total of 0.
                        decimal total = ptTechOrder.Qty == 0 ? 0 : dateQtyDic.Values.Sum(p => p * item.RequireQty / ptTechOrder.Qty);
                        for (int i = 9; i < dt.Columns.Count; i++)
                        {
                            DataColumn dc = dt.Columns[i];
                            decimal qty;
                            // Day column names are "MM-dd" with no year, so the full date is
                            // read from the column's extended properties.
                            DateTime d = (DateTime)dc.ExtendedProperties["Date"];
                            // Dates with no entry leave the cell DBNull rather than 0.
                            if (dateQtyDic.TryGetValue(d, out qty))
                            {
                                qty = qty * item.RequireQty / ptTechOrder.Qty;
                                dr[dc] = qty;
                            }
                        }
                        dr[8] = total;

                        dt.Rows.Add(dr);
                    }
                }
            }
        }

        private void SetItemRequirementRow(DataRow dr, ProcessTechOrder ptTechOrder, ProcessTechOrderBom orderBom)
        {
            ProductOrder poOrder = null;
            ProcessTech techPro = null;
            Item item = null;
            // The fixed columns are filled only when the product order, process tech and item are
            // all found. Otherwise they stay empty, but the caller still adds the row with its
            // quantities.
            if (DicPoOrder.TryGetValue(ptTechOrder.ProductOrderId, out poOrder) &&
                ProcessTechDic.TryGetValue(ptTechOrder.ProcessTechId, out techPro) &&
                DicItem.TryGetValue(orderBom.ItemId, out item))
            {
                dr[0] = techPro.Name;
                dr[1] = poOrder.Code;
                dr[2] = ptTechOrder.Code;
                dr[3] = item.Code;
                dr[4] = item.Name;
                dr[5] = ptTechOrder.Qty;
                dr[6] = poOrder.PromiseDelivery.ToLongFormat1();
                dr[7] = poOrder.RequireDelivery.ToLongFormat1();
            }
        }

        private void SetItemSummaryTable(DataTable dt)
        {
            // All BOM rows of all orders are flattened and regrouped by item, so one summary row
            // aggregates an item across every order that uses it.
            var itemBoms = DicPoTechOrderBom.SelectMany(p => p.Value).GroupBy(p => p.ItemId);

            foreach (var tempBoms in itemBoms)
            {
                Item item = null;
                // Items missing from DicItem get no summary row.
                if (DicItem.TryGetValue(tempBoms.Key, out item))
                {
                    var dr = dt.NewRow();
                    SetSumItemRequirementRow(dr, item);
                    Dictionary<DateTime, decimal> dateQtyDic = new Dictionary<DateTime, decimal>();

                    foreach (var itemBom in tempBoms)
                    {
                        ProcessTechOrder ptOrder = null;
                        if (DicPoTechOrder.TryGetValue(itemBom.ProcessTechOrderId.Value, out ptOrder))
                        {
                            var tmpValue = RequireCal.CalculateRequire(ptOrder);
                            tmpValue.ForEach(p =>
                            {
                                // Per-date quantities from different orders add into one map,
                                // using the same RequireQty / order Qty scaling as the detail
                                // table.
                                if (dateQtyDic.ContainsKey(p.Key)) dateQtyDic[p.Key] += p.Value * itemBom.RequireQty / ptOrder.Qty;
                                else dateQtyDic[p.Key] = p.Value * itemBom.RequireQty / ptOrder.Qty;
                            });
                        }
                    }

                    for (int i = 7; i < dt.Columns.Count; i++)
                    {
                        DataColumn dc = dt.Columns[i];
                        decimal qty;
                        if (dateQtyDic.TryGetValue((DateTime)dc.ExtendedProperties["Date"], out qty))
                        {
                            dr[dc] = qty;
                        }
                    }
                    // As in the detail table, the total covers all calculated dates, not only the
                    // displayed ones.
                    dr[6] = dateQtyDic.Values.Sum();

                    dt.Rows.Add(dr);
                }
            }
        }
        
        /// <summary>
        /// Enum-to-label maps, built on first use and then reused by the same controller instance
        /// across rows and calls.
        /// </summary>
        private Dictionary<ItemSourceType, string> SourceTypeDic;
        private Dictionary<ItemType, string> TypeDic;
        
        private void SetSumItemRequirementRow(DataRow dr, Item item)
        {
            if (SourceTypeDic == null)
            {
                SourceTypeDic = EnumViewModel.GetByEnumType(typeof(ItemSourceType)).ToDictionary(p => (ItemSourceType)p.EnumValue, p => p.Label);
            }

            if (TypeDic == null)
            {
                TypeDic = EnumViewModel.GetByEnumType(typeof(ItemType)).ToDictionary(p => (ItemType)p.EnumValue, p => p.Label);
            }

            dr[0] = item.Code;
            dr[1] = item.Name;
            dr[2] = item.UnitName;
            // A null source type shows as an empty string instead of a label.
            dr[3] = item.ItemSourceType.HasValue ? SourceTypeDic[item.ItemSourceType.Value] : "";
            dr[4] = TypeDic[item.Type];
            dr[5] = item.SpecificationModel;
        }
    }
}
