/*
 * Serves screens that list and edit SluggishStock records: it queries them, adds computed values
 * to each returned row, and bulk-updates single columns by id. GetSluggishStock builds a filtered,
 * ordered, paged query, then fills each row's date text, SAP batch from a lot lookup, sluggish
 * days, reward flag, a sale price from getPriceSale, and customer and branch fields from the sale
 * order named in the project number. These computed values are set on the returned objects and not
 * saved here. The Edit methods change stored inputs such as dates, quality state and original
 * price, and the next query recomputes from them.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Services;
using System.Linq.Expressions;
using CYVIVO.WMS.Common.Enums;
using System.Collections.Generic;
using CYVIVO.Inventory.Commom;
using System.Linq;
using CYVIVO.WMS.Common;
using CYVIVO.CSM.Customers;
using CYVIVO.CSM.Common;
using CYVIVO.Common.InvOrg;
using Newtonsoft.Json;
using CYVIVO.SO.SaleOrders;

namespace CYVIVO.WMS.SluggishStocks
{
    /// <summary>
    /// All reads go through the base class's Query and all writes through its DB member; other
    /// controllers are resolved from AppRuntime.Service only where their data is needed.
    /// </summary>
    public class SluggishStockController : DomainController
    {
        /// <summary>
        /// 查询呆滞在库记录
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual EntityList<SluggishStock> GetSluggishStock(SluggishStockCriteria criteria)
        {
            // Each criterion that is set adds one more condition to this query, and criteria left
            // empty or null add none.
            var filters = this.Query<SluggishStock>();

            EagerLoadOptions eagerLoadOptions = new EagerLoadOptions();

            eagerLoadOptions.LoadWithViewProperty();

            //订单号
            if (!string.IsNullOrEmpty(criteria.PackingLabelNo))
            {
                // String criteria are substring matches, so "123" also finds "A1234".
                filters.Where(p => p.PackingLabelSn.PackingLabel.PackageNo.Contains(criteria.PackingLabelNo));
            }

            //合同
            if (!string.IsNullOrEmpty(criteria.RemarkContractNo))
            {
                filters.Where(p => p.PackingLabelSn.PackingLabel.RemarkContractNo.Contains(criteria.RemarkContractNo));
            }

            //料号
            if (!string.IsNullOrEmpty(criteria.ItemCode))
            {
                filters.Where(p => p.PackingLabelSn.Item.Code.Contains(criteria.ItemCode));
            }

            //品名
            if (!string.IsNullOrEmpty(criteria.ItemName))
            {
                filters.Where(p => p.PackingLabelSn.Item.Name.Contains(criteria.ItemName));
            }

            //批号
            if (!string.IsNullOrEmpty(criteria.LotCode))
            {
                filters.Where(p => p.PackingLabelSn.PackingLabel.Lot.Contains(criteria.LotCode));
            }

            //sap批次
            if (!string.IsNullOrEmpty(criteria.SapBatch))
            {
                // The SAP batch is not a field of SluggishStock, so this criterion joins Lot on
                // the label's lot code and filters on that lot's LotAtt07.
                filters.Join<Lot>((x, y) => x.PackingLabelSn.PackingLabel.Lot == y.Code && y.LotAtt07.Contains(criteria.SapBatch));
            }

            //仓库
            if (!string.IsNullOrEmpty(criteria.Warehouse))
            {
                filters.Where(p => p.PackingLabelSn.Warehouse.Code.Contains("%" + criteria.Warehouse + "%"));
            }

            // Both ends of the date range are inclusive, and either end can be given alone.
            if (criteria.SluggishDate.BeginValue != null)
            {
                filters.Where(p => p.SluggishDate >= criteria.SluggishDate.BeginValue.Value);
            }

            if (criteria.SluggishDate.EndValue != null)
            {
                filters.Where(p => p.SluggishDate <= criteria.SluggishDate.EndValue.Value);
            }

            //送货单号
            if (!string.IsNullOrEmpty(criteria.VolumeNoSortie))
            {
                filters.Where(p=>p.PackingLabelSn.PackingLabel.VolumeNoSortie.Contains(criteria.VolumeNoSortie));
            }

            //箱号SN状态
            if (criteria.SNState!= null)
            {
                // State criteria are exact enum matches, unlike the substring string filters
                // above.
                filters.Where(p => p.PackingLabelSn.SNState == criteria.SNState);
            }

            //入库状态
            if (criteria.OnhandState != null)
            {
                filters.Where(p => p.PackingLabelSn.OnhandState == criteria.OnhandState);
            }

            //品质状态
            if (criteria.QualityState != null)
            {
                filters.Where(p => p.QualityState == criteria.QualityState);
            }

            //项目号
            if (!string.IsNullOrEmpty(criteria.ProjectNo))
            {
                filters.Where(p => p.PackingLabelSn.ProjectNo.Contains(criteria.ProjectNo));
            }

            //生产任务
            if (!string.IsNullOrEmpty(criteria.TaskNo))
            {
                filters.Where(p => p.PackingLabelSn.TaskNo.Contains(criteria.TaskNo));
            }

            filters.OrderBy(criteria.OrderInfoList);

            // Only the requested page is loaded, so all the enrichment below runs on that page's
            // rows alone.
            var sluggishStockList = filters.ToList(criteria.PagingInfo, eagerLoadOptions);
            //呆滞明细中显示SAP批次
            var lotCodeList = sluggishStockList.Select(p => p.LotCode).ToList();
            // One lot lookup covers the whole page instead of one per row.
            var lotList = AppRuntime.Service.Resolve<LotController>().GetLot(lotCodeList);
            // Keying by Code requires GetLot to return no two lots with the same Code; otherwise
            // ToDictionary throws.
            var lotDic = lotList.ToDictionary(p => p.Code, p => p);
            foreach (var sluggishStock in sluggishStockList)
            {
                // Date-only text for display; the time part is dropped.
                sluggishStock.SluggishDateStr = sluggishStock.SluggishDate.ToString("yyyy-MM-dd");//呆滞日期-年月日
                if (!sluggishStock.LotCode.IsNullOrEmpty())
                {
                    if (lotDic != null && lotDic.ContainsKey(sluggishStock.LotCode))
                    {
                        // SapBatch stays unset when the row has no lot code or its lot was not
                        // returned.
                        sluggishStock.SapBatch = lotDic[sluggishStock.LotCode]?.LotAtt07;//SAP批次
                    }
                }
                // Days run up to now, or up to FreezeDate when one is set, so a freeze stops the
                // count.
                var day = DateTime.Now - sluggishStock.SluggishDate;
                if (sluggishStock.FreezeDate != null)
                {
                    day = (TimeSpan)(sluggishStock.FreezeDate - sluggishStock.SluggishDate);
                }

                // Partial days are dropped and one is added, so the start day counts as day 1. For
                // example, 10.25 days gives 10 + 1 = 11, and a date earlier today gives 1.
                sluggishStock.SluggishDays = (int)day.TotalDays + 1;//呆滞天数
                // The flag is only ever set to true here. Ok rows at 90 days or less, and other
                // states, keep the value loaded from the row. Ok at 91 days qualifies.
                if (sluggishStock.QualityState == QualityState.Ng || sluggishStock.QualityState == QualityState.PartOk)
                {
                    sluggishStock.SluggishReWard = true;//呆滞奖励  不良品  不良品 
                }
                if (sluggishStock.QualityState == QualityState.Ok && sluggishStock.SluggishDays > 90)
                {
                    sluggishStock.SluggishReWard = true;//呆滞奖励   良品大于90天 呆滞  呆滞区别于 过期
                }

                // Overwrites the PriceSale loaded from the row, so a price stored by EditPriceSale
                // is replaced in this result. It is null when there is no original price.
                sluggishStock.PriceSale = getPriceSale(sluggishStock.QualityState, (int)sluggishStock.SluggishDays, sluggishStock.PriceInit);

                string projectNo = sluggishStock.ProjectNo;
                // A project number of "*" is skipped the same way as an empty one.
                if (!string.IsNullOrEmpty(projectNo) && projectNo != "*")
                {
                    string saleOrderNo = "";
                    // The order number is the text before the first '/': "SO100/2" gives "SO100".
                    // A value starting with '/' gives an empty number, which the check below
                    // skips.
                    if (projectNo.Contains("/"))
                    {
                        saleOrderNo = projectNo.Split('/')[0];
                    }
                    else
                    {
                        saleOrderNo = projectNo;
                    }
                    if (!string.IsNullOrEmpty(saleOrderNo))
                    {
                        // The lookup runs inside an InvOrgs.WithAll() scope that ends with this
                        // using block. It is made once per row, even for rows that share an order
                        // number.
                        using (InvOrgs.WithAll())
                        {
                            var saleOrder = AppRuntime.Service.Resolve<SaleOrderController>().GetSaleOrder(saleOrderNo);
                            // When no sale order is found, the customer, assistant and branch
                            // fields stay unset.
                            if (saleOrder != null)
                            {
                                sluggishStock.CustomerName = saleOrder.Customer?.Name;
                                sluggishStock.Assistant = saleOrder.Assistant;
                                sluggishStock.Branch = saleOrder.Branch;
                                sluggishStock.BranchDesc = saleOrder.BranchDesc;
                            }
                        }
                    }
                }
            }
            return sluggishStockList;
        }

        /// <summary>
        /// 根据呆滞原因内容查询呆滞原因
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public virtual SluggishReason GetSluggishReason(string name)
        {
            // Exact name match; returns the first match, or null when there is none.
            var filters = this.Query<SluggishReason>();

            filters.Where(p => p.Name == name);

            return filters.FirstOrDefault();
        }

        /// <summary>
        /// 根据LabelNo查询呆滞在库
        /// </summary>
        /// <param name="labelNo"></param>
        /// <returns></returns>
        public virtual SluggishStock GetSluggishStockByLabelNo(string labelNo)
        {
            var filters = this.Query<SluggishStock>();

            // Exact match on the label serial; returns the first match, or null.
            filters.Where(p => p.PackingLabelSn.Sn == labelNo);

            return filters.FirstOrDefault();
        }

        /// <summary>
        /// 根据LabelNo查询SluggishStock
        /// </summary>
        /// <param name="labelNos"></param>
        /// <returns></returns>
        public virtual EntityList<SluggishStock> GetSluggishStockByLabelNos(List<string> labelNos)
        {
            var filters = Query<SluggishStock>();

            // Returns every row whose label serial is in the list, with no paging or ordering.
            filters.Where(p => labelNos.Contains(p.PackingLabelSn.Sn));

            return filters.ToList();
        }

        /// <summary>
        /// 根据packingLabelSnId查询呆滞在库
        /// </summary>
        /// <param name="packingLabelSnId"></param>
        /// <returns></returns>
        public virtual SluggishStock GetSluggishStockByLabenSnId(double packingLabelSnId)
        {
            var filters = this.Query<SluggishStock>();

            // Returns the first row linked to this label serial id, or null.
            filters.Where(p => p.PackingLabelSnId == packingLabelSnId);

            return filters.FirstOrDefault();
        }

        /// <summary>
        /// 呆滞评估计算销售价
        /// </summary>
        /// <param name="qualityState">品质状态</param>
        /// <param name="sluggishDays">呆滞天数</param>
        /// <param name="priceInit">原价</param>
        /// <returns></returns>
        private decimal? getPriceSale(QualityState qualityState, int sluggishDays, decimal? priceInit)
        {
            //以下是Ng或PartOk公式的取值
            int ngHighPrice = 20;
            // num10 serves two roles: the price break of 10 for Ng and PartOk, and the floor for
            // the Ok tier from 25 up to 35.
            int num10 = 10;
            // The Ng and PartOk floors 9, 7 and 4 equal the fixed prices used past 420 days for
            // the same original-price tiers.
            int ngHighFloor = 9;
            int ngMidFloor = 7;
            int ngLowFloor = 4;

            //以下是Ok公式的取值
            int okTopPrice = 35;
            int okHighPrice = 25;
            int okMidPrice = 15;
            int okTopFloor = 12;
            int okMidFloor = 8;
            int okLowFloor = 5;

            decimal? price = null;
            // With no original price (null or zero) there is nothing to discount, so the result is
            // null.
            if (priceInit == null || priceInit == 0)
            {
                return null;
            }

            // Up to 420 days the original price is cut by 10 points for each 60-day band after day
            // 60. Days 61 to 120 give 90%, and days 361 to 420 give 40%. Past 420 days a fixed
            // price is chosen by original-price tier instead.
            if (qualityState == QualityState.Ng)
            {
                if (sluggishDays <= 60)
                {
                    price = priceInit;
                }
                else if (sluggishDays > 60 && sluggishDays <= 120)
                {
                    price = priceInit * 0.9m;
                }
                else if (sluggishDays > 120 && sluggishDays <= 180)
                {
                    price = priceInit * 0.8m;
                }
                else if (sluggishDays > 180 && sluggishDays <= 240)
                {
                    price = priceInit * 0.7m;
                }
                else if (sluggishDays > 240 && sluggishDays <= 300)
                {
                    price = priceInit * 0.6m;
                }
                else if (sluggishDays > 300 && sluggishDays <= 360)
                {
                    price = priceInit * 0.5m;
                }
                else if (sluggishDays > 360 && sluggishDays <= 420)
                {
                    price = priceInit * 0.4m;
                }
                else if (sluggishDays > 420)
                {
                    // Original prices of 20 or more get 9, those from 10 up to 20 get 7, and those
                    // below 10 get 4.
                    if (priceInit >= ngHighPrice)
                    {
                        price = new decimal(9);
                    }

                    if (priceInit >= num10 && priceInit < ngHighPrice)
                    {
                        price = new decimal(7);
                    }

                    if (priceInit < num10)
                    {
                        price = new decimal(4);
                    }
                }

                // Within 420 days the discounted price may not fall below its tier's floor. For
                // example, 20 at 400 days gives 8, which is raised to 9. The floor holds even
                // above the original price, so an original of 3 at 30 days becomes 4.
                if (sluggishDays <= 420)
                {
                    if (priceInit >= ngHighPrice && price < ngHighFloor)
                    {
                        price = 9;
                    }

                    if (priceInit >= num10 && priceInit < ngHighPrice && price < ngMidFloor)
                    {
                        price = 7;
                    }

                    if (priceInit < num10 && price < ngLowFloor)
                    {
                        price = 4;
                    }
                }
            }

            // Ok uses the same 60-day bands, with its own fixed prices and floors of 12, 10, 8 and
            // 5. These apply to original prices of 35 or more, 25 up to 35, 15 up to 25, and below
            // 15.
            if (qualityState == QualityState.Ok)
            {
                if (sluggishDays <= 60)
                {
                    price = priceInit;
                }
                else if (sluggishDays > 60 && sluggishDays <= 120)
                {
                    price = priceInit * 0.9m;
                }
                else if (sluggishDays > 120 && sluggishDays <= 180)
                {
                    price = priceInit * 0.8m;
                }
                else if (sluggishDays > 180 && sluggishDays <= 240)
                {
                    price = priceInit * 0.7m;
                }
                else if (sluggishDays > 240 && sluggishDays <= 300)
                {
                    price = priceInit * 0.6m;
                }
                else if (sluggishDays > 300 && sluggishDays <= 360)
                {
                    price = priceInit * 0.5m;
                }
                else if (sluggishDays > 360 && sluggishDays <= 420)
                {
                    price = priceInit * 0.4m;
                }
                else if (sluggishDays > 420)
                {
                    if (priceInit >= okTopPrice)
                    {
                        price = new decimal(12);
                    }

                    if (priceInit >= okHighPrice && priceInit < okTopPrice)
                    {
                        price = new decimal(10);
                    }

                    if (priceInit >= okMidPrice && priceInit < okHighPrice)
                    {
                        price = new decimal(8);
                    }

                    if (priceInit < okMidPrice)
                    {
                        price = new decimal(5);
                    }
                }

                // For example, Ok at 30 and 200 days gives 30 × 0.7 = 21, which stays 21 because
                // it is above the 10 floor for the okHighPrice to okTopPrice tier. Ok at 12 and 400 days
                // gives 4.8, which is raised to 5.
                if (sluggishDays <= 420)
                {
                    if (priceInit >= okTopPrice && price < okTopFloor)
                    {
                        price = 12;
                    }

                    // This tier's floor is num10, so 26 at 400 days gives 10.4, which stays
                    // because it is not below 10.
                    if (priceInit >= okHighPrice && priceInit < okTopPrice && price < num10)
                    {
                        price = num10;
                    }

                    if (priceInit >= okMidPrice && priceInit < okHighPrice && price < okMidFloor)
                    {
                        price = 8;
                    }

                    if (priceInit < okMidPrice && price < okLowFloor)
                    {
                        price = 5;
                    }
                }
            }

            // PartOk repeats the Ng bands, tiers and floors exactly. Any other quality state
            // matches none of the three branches, and the price stays null.
            if (qualityState == QualityState.PartOk)
            {
                if (sluggishDays <= 60)
                {
                    price = priceInit;
                }
                else if (sluggishDays > 60 && sluggishDays <= 120)
                {
                    price = priceInit * 0.9m;
                }
                else if (sluggishDays > 120 && sluggishDays <= 180)
                {
                    price = priceInit * 0.8m;
                }
                else if (sluggishDays > 180 && sluggishDays <= 240)
                {
                    price = priceInit * 0.7m;
                }
                else if (sluggishDays > 240 && sluggishDays <= 300)
                {
                    price = priceInit * 0.6m;
                }
                else if (sluggishDays > 300 && sluggishDays <= 360)
                {
                    price = priceInit * 0.5m;
                }
                else if (sluggishDays > 360 && sluggishDays <= 420)
                {
                    price = priceInit * 0.4m;
                }
                else if (sluggishDays > 420)
                {
                    if (priceInit >= ngHighPrice)
                    {
                        price = new decimal(9);
                    }

                    if (priceInit >= num10 && priceInit < ngHighPrice)
                    {
                        price = new decimal(7);
                    }

                    if (priceInit < num10)
                    {
                        price = new decimal(4);
                    }
                }

                if (sluggishDays <= 420)
                {
                    if (priceInit >= ngHighPrice && price < ngHighFloor)
                    {
                        price = 9;
                    }

                    if (priceInit >= num10 && priceInit < ngHighPrice && price < ngMidFloor)
                    {
                        price = 7;
                    }

                    if (priceInit < num10 && price < ngLowFloor)
                    {
                        price = 4;
                    }
                }
            }

            if (price != null)
            {
                // Math.Round's default rounds midpoints to even, so 10.05 × 0.9 = 9.045 becomes
                // 9.04.
                price = Math.Round((decimal)price, 2);
            }

            return price;
        }

        /// <summary>
        /// 编辑呆滞日期
        /// </summary>
        /// <param name="ids"></param>
        /// <param name="dateTime"></param>
        public virtual void EditSluggishDate(List<double> ids, DateTime dateTime)
        {
            // Sets SluggishDate on every row whose Id is in ids, in one Execute call and without
            // loading the rows. Days are counted from this date, so the next query's days, price
            // and reward change too.
            var update = DB.Update<SluggishStock>()
               .Set(p => p.SluggishDate, dateTime)
               .Where(p => ids.Contains(p.Id));

            update.Execute();

        }

        /// <summary>
        /// 编辑冻结日期
        /// </summary>
        /// <param name="ids"></param>
        /// <param name="dateTime"></param>
        public virtual void EditFreezeDate(List<double> ids, DateTime? dateTime)
        {
            // A null date clears the freeze, so days count up to now again; a date stops the count
            // at that date.
            var update = DB.Update<SluggishStock>()
               .Set(p => p.FreezeDate, dateTime)
               .Where(p => ids.Contains(p.Id));

            update.Execute();

        }

        /// <summary>
        /// 编辑呆滞原因
        /// </summary>
        /// <param name="ids"></param>
        /// <param name="sluggishReasonId"></param>
        public virtual void EditSluggishReason(List<double> ids, double? sluggishReasonId)
        {
            // A null id removes the reason from the rows.
            var update = DB.Update<SluggishStock>()
               .Set(p => p.SluggishReasonId, sluggishReasonId)
               .Where(p => ids.Contains(p.Id));

            update.Execute();

        }

        /// <summary>
        /// 编辑原价
        /// </summary>
        /// <param name="ids"></param>
        /// <param name="priceInit"></param>
        public virtual void EditPriceInit(List<double> ids, decimal? priceInit)
        {
            // PriceInit is the input to getPriceSale; setting it to null or zero makes the queried
            // sale price null.
            var update = DB.Update<SluggishStock>()
               .Set(p => p.PriceInit, priceInit)
               .Where(p => ids.Contains(p.Id));

            update.Execute();

        }

        /// <summary>
        /// 编辑正常售价
        /// </summary>
        /// <param name="ids"></param>
        /// <param name="priceSale"></param>
        public virtual void EditPriceSale(List<double> ids, decimal? priceSale)
        {
            // GetSluggishStock replaces PriceSale with its computed value in its results, so the
            // stored value set here does not show in that query.
            var update = DB.Update<SluggishStock>()
               .Set(p => p.PriceSale, priceSale)
               .Where(p => ids.Contains(p.Id));

            update.Execute();

        }

        /// <summary>
        /// 编辑呆滞奖励
        /// </summary>
        /// <param name="ids"></param>
        /// <param name="sluggishReWard"></param>
        public virtual void EditSluggishReWard(List<double> ids, bool sluggishReWard)
        {
            // GetSluggishStock sets the flag to true in its results for Ng, PartOk and Ok over 90
            // days. For those rows, a stored false does not show in that query.
            var update = DB.Update<SluggishStock>()
               .Set(p => p.SluggishReWard, sluggishReWard)
               .Where(p => ids.Contains(p.Id));

            update.Execute();

        }

        /// <summary>
        /// 编辑品质状态
        /// </summary>
        /// <param name="ids"></param>
        /// <param name="qualityState"></param>
        public virtual void EditQualityState(List<double> ids, QualityState qualityState)
        {

            // Quality state chooses the price formula and the reward rule, so this changes both on
            // the next query.
            var update = DB.Update<SluggishStock>()
               .Set(p => p.QualityState, qualityState)
               .Where(p => ids.Contains(p.Id));

            update.Execute();

        }

        /// <summary>
        /// 编辑备注
        /// </summary>
        /// <param name="ids"></param>
        /// <param name="remark"></param>
        public virtual void EditRemark(List<double> ids, string remark)
        {

            // Replaces the remark on all the given rows with the same text.
            var update = DB.Update<SluggishStock>()
               .Set(p => p.Remark, remark)
               .Where(p => ids.Contains(p.Id));

            update.Execute();

        }


        /// <summary>
        /// 编辑呆滞自定义
        /// </summary>
        /// <param name="ids"></param>
        /// <param name="sluggishCustom"></param>
        public virtual void EditSluggishCustom(List<double> ids, string sluggishCustom)
        {
            // An empty or null custom value also clears FreezeDate in the same update, so days
            // count up to now again. A non-empty value leaves FreezeDate as it is.
            if (sluggishCustom.IsNullOrEmpty())
            {
                var update = DB.Update<SluggishStock>()
              .Set(p => p.FreezeDate, null)
              .Set(p => p.SluggishCustom, sluggishCustom)
              .Where(p => ids.Contains(p.Id));

                update.Execute();
            }
            else
            {
                var update = DB.Update<SluggishStock>()
                  .Set(p => p.SluggishCustom, sluggishCustom)
                  .Where(p => ids.Contains(p.Id));

                update.Execute();
            }


        }

    }
}
