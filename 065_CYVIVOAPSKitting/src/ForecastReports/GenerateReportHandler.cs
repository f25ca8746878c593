/*
 * Rebuilds the forecast report tables from forecast-to-demand relations, demand records and daily
 * forecasts. GenerateReport first loads everything into lookup dictionaries. It then builds
 * sale-order rows with per-forecast details, and per-item twelve-month rows with per-demand
 * details and per-forecast sub-details, all collected in lists on the instance. DatabaseExecute
 * clears the five report tables and saves those lists inside one transaction scope. The lookups
 * are filled only when relations exist, and the builders run only in that case, so they never read
 * unfilled dictionaries.
 */
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.EventMessages.APS.Forecasts;
using CYVIVO.APS.Kitting.ForecastReports.Enums;
using CYVIVO.APS.Kitting.Forecasts;
using CYVIVO.APS.Common.Tools;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.Kitting.ForecastReports
{
    /// <summary>
    /// The row lists are created once with the instance and never cleared, so calling
    /// GenerateReport twice on one instance would save the first run's rows again alongside the
    /// second's.
    /// </summary>
    public class GenerateReportHandler
    {
        /// <summary>
        /// Supplies ids for every row built here, including the three per-item rows that are later
        /// dropped when the item has no forecast days.
        /// </summary>
        private QuickGenerateIdHelper idHelper { get; set; } = new QuickGenerateIdHelper();

        private EntityList<ForecastRelation> Relations { get; set; } // forecastRelation->ForeDay

        /// <summary>
        /// Rows gathered by the builders and written by DatabaseExecute after the old rows are
        /// deleted.
        /// </summary>
        private EntityList<SaleOrderFore> SaleOrderFores { get; set; } = new EntityList<SaleOrderFore>();
        private EntityList<SaleOrderForeDetail> SaleOrderForeDetails { get; set; } = new EntityList<SaleOrderForeDetail>();

        private EntityList<ForecastOrderFore> ForecastOrderFores { get; set; } = new EntityList<ForecastOrderFore>();
        private EntityList<ForecastOrderForeDetail> ForecastOrderForeDetails { get; set; } = new EntityList<ForecastOrderForeDetail>();
        private EntityList<ForeDetailOfDetail> ForeDetailOfDetails { get; set; } = new EntityList<ForeDetailOfDetail>();
        #region 取数
        private Dictionary<double, DemandManegementInfo> DemandManagementIdAndInfoDic { get; set; }  // key demandId

        private Dictionary<double, ForecastDay> ForecastDayIdEntityDic { get; set; } // key supplyId

        private Dictionary<double, Tuple<string, string>> ItemIdAndCodeNameDic { get; set; } // key itemId

        private Dictionary<double, List<ForecastDay>> ItemIdForecastDic { get; set; } // key:itemId

        private Dictionary<double, List<ForecastRelation>> ItemIdRelationDic { get; set; }  // key:itemId

        /// <summary>
        /// Keeps only the first relation for each demand/forecast pair, so NewDetailOfDetail uses
        /// that single relation's quantity.
        /// </summary>
        private Dictionary<Tuple<double, double>, ForecastRelation> IdTupleRelationDic;  //Tuple<需求Id，预测Id>
        #endregion
        public void GenerateReport()
        {
            QueryDatas();
            if (Relations.Any())
            {
                GenerateSaleOrderReports();
                GenerateForecastReports();
            }
            // Runs even when no relations were found, which leaves all five report tables empty.
            DatabaseExecute();
        }

        private void QueryDatas()
        {
            Relations = AppRuntime.Service.Resolve<ForecastService>().GetForecastRelations();
            // Returning here leaves every lookup dictionary null, which is why GenerateReport
            // checks Relations before building.
            if (!Relations.Any())
            {
                return;
            }
            DemandManagementIdAndInfoDic = AppRuntime.Service.Resolve<IDemandManagement>().GetDemandManagementIdAndInfoDic(Relations.Select(p => p.DemandId).Distinct().ToList());
            // Forecast days are matched to relations by relation.SupplyId and also grouped per
            // item to give the monthly totals.
            ForecastDayIdEntityDic = AppRuntime.Service.Resolve<ForecastService>().GetForecastDayIdEntityDic(null);
            // Item ids from relations, demands and forecast days are merged and deduplicated, so
            // the code/name lookup covers every item any builder asks about.
            List<double> itemIds = Relations.Select(p => p.ItemId).Distinct().ToList();
            itemIds.AddRange(DemandManagementIdAndInfoDic.Values.Select(p => p.ItemId).Distinct().ToList());
            itemIds.AddRange(ForecastDayIdEntityDic.Values.Select(p => p.ItemId).Distinct().ToList());
            itemIds = itemIds.Distinct().ToList();
            ItemIdAndCodeNameDic = AppRuntime.Service.Resolve<ItemController>().GetItemCodeAndNameById(itemIds);
            ItemIdForecastDic = ForecastDayIdEntityDic.Values.GroupBy(p => p.ItemId).ToDictionary(p => p.Key, p => p.ToList());
            ItemIdRelationDic = Relations.GroupBy(p => p.ItemId).ToDictionary(p => p.Key, p => p.ToList());
            // Duplicate demand/forecast pairs collapse to their first relation here.
            IdTupleRelationDic = Relations.GroupBy(p => new Tuple<double, double>(p.DemandId, p.SupplyId)).ToDictionary(p => p.Key, p => p.First());
        }

        private void GenerateSaleOrderReports()
        {
            foreach (var demandManagement in DemandManagementIdAndInfoDic.Values)
            {
                // A demand whose item has no code/name entry produces no sale-order row and no
                // details.
                if (ItemIdAndCodeNameDic.TryGetValue(demandManagement.ItemId, out Tuple<string, string> itemCodeName))
                {
                    SaleOrderFore saleOrderFore = new SaleOrderFore();
                    saleOrderFore.Id = idHelper.GetNewId<SaleOrderFore>();

                    saleOrderFore.SaleOrder = demandManagement.Code;
                    saleOrderFore.ProductCode = itemCodeName.Item1;
                    saleOrderFore.ProductName = itemCodeName.Item2;
                    saleOrderFore.Qty = demandManagement.Qty;
                    saleOrderFore.RequireDelivery = demandManagement.RequireDelivery;
                    saleOrderFore.CustomerCode = demandManagement.CustomerCode;
                    saleOrderFore.CustomerName = demandManagement.CustomerName;

                    List<ForecastRelation> relations = Relations.Where(p => p.DemandId == demandManagement.Id).ToList();
                    // Sums relation quantities that share the first relation's item, then converts
                    // by that relation's UnitQty; e.g. quantities 20 and 30 with UnitQty 2 give
                    // 25, and a demand Qty of 40 leaves NotForecastedQty 15.
                    saleOrderFore.ForecastedQty = relations.Where(p => p.ItemId == relations.First().ItemId).Sum(p => p.Qty) / relations.First().UnitQty;
                    saleOrderFore.NotForecastedQty = saleOrderFore.Qty - saleOrderFore.ForecastedQty;

                    NewSaleOrderForeDetails(relations, saleOrderFore.Id);

                    SaleOrderFores.Add(saleOrderFore);
                }
            }
        }

        /// <summary>
        /// Adds one detail per relation whose forecast day and that day's item are both known;
        /// others are skipped without a row.
        /// </summary>
        private void NewSaleOrderForeDetails(List<ForecastRelation> relations, double parentId)
        {
            foreach (var relation in relations)
            {
                if (ForecastDayIdEntityDic.TryGetValue(relation.SupplyId, out ForecastDay fore) &&
                    ItemIdAndCodeNameDic.TryGetValue(fore.ItemId, out Tuple<string, string> itemCodeName))
                {
                    SaleOrderForeDetail detail = new SaleOrderForeDetail();
                    detail.Id = idHelper.GetNewId<SaleOrderForeDetail>();

                    detail.SaleOrderForeId = parentId;
                    detail.ForecastDate = fore.ForecastDate;
                    detail.ItemCode = itemCodeName.Item1;
                    detail.ItemName = itemCodeName.Item2;
                    detail.ForecastQty = fore.Qty;
                    detail.RelationQty = relation.Qty;
                    // Uses the raw relation quantity without UnitQty, e.g. forecast 100 and
                    // relation 30 give 70.
                    detail.NotForecastedQty = detail.ForecastQty - detail.RelationQty;

                    SaleOrderForeDetails.Add(detail);
                }
            }
        }

        private void GenerateForecastReports()
        {
            // Only items that appear in at least one relation get forecast report rows.
            foreach (var itemId in ItemIdRelationDic.Keys)
            {
                if (!ItemIdAndCodeNameDic.TryGetValue(itemId, out Tuple<string, string> itemCodeName))
                {
                    continue;
                }
                // The three rows are built before the forecast-day check, so an item with no
                // forecast days skips them and adds nothing.
                var fore = GetForesOfThreeTypes(itemId, itemCodeName);

                if (!ItemIdForecastDic.TryGetValue(itemId, out List<ForecastDay> forecastDays))
                {
                    continue; //没有预测，不会有以下结果
                }

                // Window i covers one calendar month starting from the current month; run in
                // mid-March, i=1 is March 1 to April 1 and i=12 is February of the next year.
                for (int i = 1; i <= 12; i++)
                {
                    var month = DateTime.Now.AddMonths(i - 1);
                    DateTime beginDateIncluded = new DateTime(month.Year, month.Month, 1, 0, 0, 0); //开始时间包含当月1日
                    DateTime endDateNotIncluded = beginDateIncluded.AddMonths(1);
                    List<ForecastDay> tmpFore = forecastDays.Where(p => p.ForecastDate >= beginDateIncluded && p.ForecastDate < endDateNotIncluded).ToList();
                    decimal forecastQty = tmpFore.Sum(p => p.Qty);
                    SetMonthQty(fore[0], i, forecastQty);

                    // Sums relations of this item whose forecast day falls in this month's window.
                    decimal foreDoneQty = ItemIdRelationDic[itemId].Where(r => tmpFore.Select(p => p.Id).ToList().Contains(r.SupplyId)).Sum(p => p.Qty);
                    SetMonthQty(fore[1], i, foreDoneQty);

                    // Remaining forecast for the month, e.g. 100 forecast and 60 related gives 40.
                    decimal leftQty = forecastQty - foreDoneQty;
                    SetMonthQty(fore[2], i, leftQty);
                }
                // Details are built for items with forecast days only, since items without them
                // were skipped above.
                NewForecastDetails(itemId);

                ForecastOrderFores.AddRange(fore);
            }
        }

        private void NewForecastDetails(double itemId)
        {
            // Every key of ItemIdRelationDic has at least one relation, so the demand list is
            // never empty here.
            List<ForecastRelation> thisItemRelations = ItemIdRelationDic[itemId];
            List<double> demandIds = thisItemRelations.Select(p => p.DemandId).Distinct().ToList();

            foreach (var demandId in demandIds)
            {
                if (DemandManagementIdAndInfoDic.TryGetValue(demandId, out DemandManegementInfo demand) &&
                    ItemIdAndCodeNameDic.TryGetValue(demand.ItemId, out Tuple<string, string> itemCodeName))
                {
                    var detail = new ForecastOrderForeDetail();
                    detail.Id = idHelper.GetNewId<ForecastOrderForeDetail>();

                    // ItemId is the forecasted item while ProductCode and ProductName come from
                    // the demand's own item, which may differ.
                    detail.ItemId = itemId;
                    detail.SaleOrder = demand.CodeAndLineNo;
                    detail.ProductCode = itemCodeName.Item1;
                    detail.ProductName = itemCodeName.Item2;
                    detail.Qty = demand.Qty;
                    detail.RequireDelivery = demand.RequireDelivery;
                    // Forecast days linked to this demand through this item's relations,
                    // deduplicated so each day produces one sub-detail.
                    List<double> foreIds = thisItemRelations.Where(p => p.DemandId == demandId).Select(p => p.SupplyId).Distinct().ToList();
                    List<ForecastDay> fores = ForecastDayIdEntityDic.Where(p => foreIds.Contains(p.Key)).Select(p => p.Value).ToList();
                    detail.NotForecastedQty = NewDetailOfDetail(itemId, demand, itemCodeName, fores);

                    ForecastOrderForeDetails.Add(detail);
                }
            }
        }

        /// <summary>
        /// Walks the forecasts in date order and subtracts each related quantity, converted by
        /// UnitQty, from the demand quantity; each row stores the remainder after that forecast.
        /// E.g. demand 50 with relations 20/2 and 30/1 gives rows 40 and 10, and returns 10.
        /// </summary>
        private decimal NewDetailOfDetail(double itemId, DemandManegementInfo demand, Tuple<string, string> itemInfo, List<ForecastDay> fores)
        {
            //按时间排序
            fores = fores.OrderBy(p => p.ForecastDate).ToList();
            decimal notForecastedQty = demand.Qty;
            foreach (var fore in fores)
            {
                if (IdTupleRelationDic.TryGetValue(new Tuple<double, double>(demand.Id, fore.Id), out ForecastRelation relation))
                {
                    ForeDetailOfDetail foreDetailOfDetail = new ForeDetailOfDetail();
                    foreDetailOfDetail.Id = idHelper.GetNewId<ForeDetailOfDetail>();
                    foreDetailOfDetail.ItemId = itemId;
                    // Only the row for the earliest forecast carries the sale order, delivery date
                    // and quantity, so the following rows read as its continuation.
                    if (fores.IndexOf(fore) == 0)
                    {
                        foreDetailOfDetail.SaleOrder = demand.CodeAndLineNo;
                        foreDetailOfDetail.RequireDelivery = demand.RequireDelivery;
                        foreDetailOfDetail.Qty = demand.Qty;
                    }

                    notForecastedQty -= relation.Qty / relation.UnitQty;
                    foreDetailOfDetail.NotForecastedQty = notForecastedQty;
                    foreDetailOfDetail.ForecastDate = fore.ForecastDate;
                    foreDetailOfDetail.ForecastQty = fore.Qty;
                    ForeDetailOfDetails.Add(foreDetailOfDetail);
                }
            }
            // The final remainder becomes the parent detail's NotForecastedQty.
            return notForecastedQty;
        }

        /// <summary>
        /// Returns rows in the fixed order forecast, done, left; GenerateForecastReports writes to
        /// them by index 0, 1 and 2.
        /// </summary>
        private EntityList<ForecastOrderFore> GetForesOfThreeTypes(double itemId, Tuple<string, string> itemInfo)
        {
            EntityList<ForecastOrderFore> fore = new EntityList<ForecastOrderFore>
                {
                    new ForecastOrderFore()
                    {
                        ItemId = itemId,
                        Id = idHelper.GetNewId<ForecastOrderFore>(),
                        QtyType=ReportQtyType.ForecastQty
                    },
                    new ForecastOrderFore()
                    {
                        ItemId = itemId,
                        Id = idHelper.GetNewId<ForecastOrderFore>(),
                        QtyType=ReportQtyType.ForeDoneQty
                    },
                    new ForecastOrderFore()
                    {
                        ItemId = itemId,
                        Id = idHelper.GetNewId<ForecastOrderFore>(),
                        QtyType=ReportQtyType.LeftQty
                    } };
            // Only the forecast-quantity row carries item code, name and year, and the year is the
            // current one even when later months fall in the next year.
            fore[0].ItemCode = itemInfo.Item1;
            fore[0].ItemName = itemInfo.Item2;
            fore[0].Year = DateTime.Now.Year;
            return fore;
        }

        /// <summary>
        /// Maps month positions 1 to 12 onto the twelve month columns; any other number changes
        /// nothing.
        /// </summary>
        private void SetMonthQty(ForecastOrderFore fore, int monthNum, decimal qty)
        {
            switch (monthNum)
            {
                case 1:
                    fore.FirstMonth = qty;
                    break;
                case 2:
                    fore.SecondMonth = qty;
                    break;
                case 3:
                    fore.ThirdMonth = qty;
                    break;
                case 4:
                    fore.FourthMonth = qty;
                    break;
                case 5:
                    fore.FifthMonth = qty;
                    break;
                case 6:
                    fore.SixthMonth = qty;
                    break;
                case 7:
                    fore.SeventhMonth = qty;
                    break;
                case 8:
                    fore.EighthMonth = qty;
                    break;
                case 9:
                    fore.NinthMonth = qty;
                    break;
                case 10:
                    fore.TenthMonth = qty;
                    break;
                case 11:
                    fore.EleventhMonth = qty;
                    break;
                case 12:
                    fore.TwelfthMonth = qty;
                    break;
            }
        }

        private void DatabaseExecute()
        {
            using (var tran = DbAccesserFactory.TransactionScope(ApsCoreEntityDataProvider.ConnectionStringName))
            {
                // Deletes every row of each report table, not only rows for the loaded items, so
                // each run replaces the whole report.
                DB.Delete<SaleOrderFore>().Execute();
                DB.Delete<SaleOrderForeDetail>().Execute();
                DB.Delete<ForecastOrderFore>().Execute();
                DB.Delete<ForecastOrderForeDetail>().Execute();
                DB.Delete<ForeDetailOfDetail>().Execute();
                // With no relations the builders never ran, so only the deletes take effect.
                if (Relations.Any())
                {
                    RepositoryFactory.Save(SaleOrderFores);
                    RepositoryFactory.Save(SaleOrderForeDetails);
                    RepositoryFactory.Save(ForecastOrderFores);
                    RepositoryFactory.Save(ForecastOrderForeDetails);
                    RepositoryFactory.Save(ForeDetailOfDetails);
                }
                // Completes the scope only after all deletes and saves have run.
                tran.Complete();
            }
        }
    }
}
