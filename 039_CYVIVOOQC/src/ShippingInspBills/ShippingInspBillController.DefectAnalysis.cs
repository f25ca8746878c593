/*
 * Ranks shipped-product inspection failures for one analysis period by item, production line,
 * defect and customer, and each of the four API methods returns one of these rankings. Each method
 * builds a query over report rows and narrows it by year, month or day according to the analysis
 * time type. It then loads the rows and groups them by one key. The groups are inner-joined to the
 * matching master records to get a name or description and sorted by failure quantity, highest
 * first. The methods share no state and can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.QMS.Common;
using CYVIVO.OQC.Reports;
using CYVIVO.Api;
using CYVIVO.QMS.ApiModel.DataAnalysis;
using CYVIVO.Items;
using CYVIVO.Common;
using CYVIVO.Core.Common;
using CYVIVO.Defects;
using CYVIVO.Resources.WipResources;
using CYVIVO.CSM.Customers;
using CYVIVO.QMS.ApiInterface;

namespace CYVIVO.OQC.ShippingInspBills
{
    #region 出货控制计划单
    public partial class ShippingInspBillController : CYVIVO.QMS.Common.BillBaseController ,IInspBillInterface
    {
        #region 获取成品检验单主要不良物料
            /// <summary>
        /// 获取成品检验单主要不良物料
        /// </summary>
        /// <param name="date">分析日期条件</param>
        [CYVIVO.Api.ApiService("获取成品检验单主要不良物料")]
        [return: ApiReturn("成品检验单主要不良物料集合. 参数类型: InspBillItemList")]
        public virtual CYVIVO.QMS.ApiModel.DataAnalysis.InspBillItemList GetInspBillItemInfo(
          CYVIVO.QMS.ApiModel.DataAnalysis.InspBillRateDateType date)
        {
            CYVIVO.QMS.ApiModel.DataAnalysis.InspBillItemList x_result = new CYVIVO.
             QMS.ApiModel.DataAnalysis.InspBillItemList();
            CYVIVO.Domain.IEntityQueryer<CYVIVO.
             OQC.Reports.PrepareDataForShipBillReport>
             shipBillQ_y =
             this.Query<CYVIVO.OQC.Reports.
             PrepareDataForShipBillReport>();
           //过滤年月日
           int year = date.Year.HasValue ? date.Year.Value : DateTime.Now.Year;
            // The Type value picks the filter, and an unknown Type adds no date filter, so every
            // row is analysed. When Year is missing, year falls back to the current year, which
            // only the Month and DayInMonth branches use.
            if (date.Type == CYVIVO.QMS.ApiModel.DataAnalysis.AnalysisTimeType.Day)
            {
                // The Day type still needs a year, because its filter below matches on the year
                // alone, with no month or day.
                if (!date.Year.HasValue)
                    throw new ValidationException(messageTip_NoChooseAnalyseYear.L10N());

                shipBillQ_y.Where(p => p.Year == date.Year);
            }
            else if (date.Type == CYVIVO.QMS.ApiModel.DataAnalysis.AnalysisTimeType.Month)
            {
                if (!date.Month.HasValue)
                    throw new ValidationException(messageTip_NoChooseAnalyseMonth.L10N());
                if (date.Year.HasValue)
                    year = date.Year.Value;

                // For example, Year null and Month 3 keeps only the current year's March rows.
                shipBillQ_y.Where(p => p.Year == year && p.Month == date.Month);
            }
            else if (date.Type == CYVIVO.QMS.ApiModel.DataAnalysis.AnalysisTimeType.DayInMonth)
            {
                // Day and month are required here, but the year may still default to the current
                // year.
                if (!date.Day.HasValue || !date.Month.HasValue)
                    throw new ValidationException(messageTip_NoChooseAnalyseMonthDay.L10N());
                shipBillQ_y.Where
                  (p => p.Year == year && p.Month == date.Month && p.Day == date.Day);
            }

            List<CYVIVO.QMS.ApiModel.DataAnalysis.
              InspBillItem> itemList = new List<InspBillItem>();

            // Loads the filtered rows once to collect the item ids of every row, duplicates
            // included.
            CYVIVO.Domain.EntityList<CYVIVO.OQC.Reports.PrepareDataForShipBillReport> 
             shipBillList = shipBillQ_y.ToList();
            List<double> itemIds = shipBillList.Select
               (p => p.ItemId).ToList();
            // With no rows in the period the method skips the item lookup and returns an empty
            // ItemList rather than null.
            if (itemIds.IsNotEmpty())
            {
                var itemQ_y = Query<Item>();
               if (itemIds.Count > 0)
                {
                    // Restricts the item query to the ids in the report rows, so only items that
                    // appear in the period are loaded.
                    itemQ_y.Where(ExpressionEx.CreateContainsExpression<Item>
                      (itemIds,"x"));
                }
                CYVIVO.Domain.EntityList<Item> itemList_1 = itemQ_y.ToList();
                // Sums FailQty per item. For example, item 7 rows with 2 and 5 and an item 9 row
                // with 4 give 7 for item 7 and 4 for item 9.
                var qq3 = from p in shipBillQ_y.ToList()
                          group p by p.ItemId into p
                          select new {
                              ItemId = p.Key,
                              failqty = p.Sum(g => g.FailQty)
                          };

                // An inner join, so a group whose item id has no loaded Item is dropped from the
                // result, not returned without a name.
                var q = from w in qq3
                        join t in itemList_1 on w.ItemId equals t.Id
                        select new
                        {
                            id = w.ItemId,
                            name = t.Name,
                            failqty = w.failqty
                        };
               // OrderByDescending is stable, so items with equal totals keep the order in which
               // their groups were first met. The example above yields item 7 before item 9.
               var query = q.OrderByDescending(p => p.failqty);
                // Copies each ranked entry into the API model in sorted order, so the list order
                // is the ranking.
                foreach (var Id in query)
                {
                    CYVIVO.QMS.ApiModel.DataAnalysis.
                      InspBillItem itemInfo = new InspBillItem();
                    itemInfo.ItemId = Id.id;
                    itemInfo.ItemName = Id.name;
                    itemInfo.FailQty = Id.failqty;
                    itemList.Add(itemInfo);
                }
            }
            x_result.ItemList = itemList;
            return x_result;
        }
        #endregion
        #region 获取成品检验单不良产线
            /// <summary>
        /// 获取成品检验单主要不良产线
        /// </summary>
        /// <param name="date">分析日期条件</param>
        [CYVIVO.Api.ApiService("获取成品检验单主要不良产线")]
        [return: ApiReturn("成品检验单主要不良产线集合. 参数类型: InspBillLineList")]
        public virtual CYVIVO.QMS.ApiModel.DataAnalysis.InspBillLineList GetInspBillLineInfo(
          CYVIVO.QMS.ApiModel.DataAnalysis.InspBillRateDateType date)
        {
            CYVIVO.QMS.ApiModel.DataAnalysis.InspBillLineList x_result = new CYVIVO.
             QMS.ApiModel.DataAnalysis.InspBillLineList();
            CYVIVO.Domain.IEntityQueryer<CYVIVO.
             OQC.Reports.PrepareDataForShipBillReport>
             shipBillQ_x =
             this.Query<CYVIVO.OQC.Reports.
             PrepareDataForShipBillReport>();
            //过滤年月日
            int year = date.Year.HasValue ? date.Year.Value : DateTime.Now.Year;
            // Same period rules and validation messages as the item ranking, applied to the same
            // report rows.
            if (date.Type == CYVIVO.QMS.ApiModel.DataAnalysis.AnalysisTimeType.Day)
            {
                if (!date.Year.HasValue)
                    throw new ValidationException(messageTip_NoChooseAnalyseYear.L10N());

                shipBillQ_x.Where(p => p.Year == date.Year);
            }
            else if (date.Type == CYVIVO.QMS.ApiModel.DataAnalysis.AnalysisTimeType.Month)
            {
                if (!date.Month.HasValue)
                    throw new ValidationException(messageTip_NoChooseAnalyseMonth.L10N());
                if (date.Year.HasValue)
                    year = date.Year.Value;

                shipBillQ_x.Where(p => p.Year == year && p.Month == date.Month);
            }
            else if (date.Type == CYVIVO.QMS.ApiModel.DataAnalysis.AnalysisTimeType.DayInMonth)
            {
                if (!date.Day.HasValue || !date.Month.HasValue)
                    throw new ValidationException(messageTip_NoChooseAnalyseMonthDay.L10N());
                shipBillQ_x.Where
                  (p => p.Year == year && p.Month == date.Month && p.Day == date.Day);
            }


            // Every production line resource is loaded, with no filter, to resolve line names,
            // however few lines the period's rows use.
            CYVIVO.Domain.IEntityQueryer<CYVIVO.Resources.WipResources.WipResource>
              wipC = this.Query<CYVIVO.Resources.WipResources.WipResource>();
            CYVIVO.Domain.EntityList<CYVIVO.Resources.WipResources.WipResource> wipCList = wipC.ToList();


            // Sums FailQty per LineId across the filtered rows.
            var qq3 = from p in shipBillQ_x.ToList()
                      group p by p.LineId into p
                      select new
                      {
                          LineId = p.Key,
                          failqty = p.Sum(g => g.FailQty)
                      };

            // Lines whose id matches no loaded resource drop out of the ranking.
            var q = from w in qq3
                    join t in wipCList on w.LineId equals t.Id
                    select new
                    {
                        id = w.LineId,
                        name = t.Name,
                        failqty = w.failqty
                    };

            // Highest summed failure quantity first, and equal totals keep group order.
            var query = q.OrderByDescending(p => p.failqty);

           
            List<CYVIVO.QMS.ApiModel.DataAnalysis.
              InspBillLine> lineList = new List<InspBillLine>();
            foreach (var Id in query)
            {
                CYVIVO.QMS.ApiModel.DataAnalysis.
                  InspBillLine inspLineList = new InspBillLine();
                inspLineList.LineId = Id.id;
                inspLineList.LineName = Id.name;
                inspLineList.FailQty = Id.failqty;
                lineList.Add(inspLineList);
            }

            // Unlike the item and defect rankings, this method has no empty check, but with no
            // rows the loop adds nothing and LineList is an empty list.
            x_result.LineList = lineList;
            return x_result;
        }
        #endregion
       #region 获取成品检验单主要不良问题
            /// <summary>
        /// 获取主要不良问题
        /// </summary>
        /// <param name="date">分析日期条件</param>
        [CYVIVO.Api.ApiService("获取成品检验单主要不良问题")]
        [return: ApiReturn("成品检验单主要不良问题集合. 参数类型: InspBillDefectList")]
        public virtual CYVIVO.QMS.ApiModel.DataAnalysis.InspBillDefectList GetInspBillDefectInfo(
          CYVIVO.QMS.ApiModel.DataAnalysis.InspBillRateDateType date)
        {
            CYVIVO.QMS.ApiModel.DataAnalysis.InspBillDefectList x_result = new CYVIVO.
            QMS.ApiModel.DataAnalysis.InspBillDefectList();


            // Defect rankings come from the defect detail rows rather than the shipping report
            // rows the other three methods use.
            CYVIVO.Domain.IEntityQueryer<DefectsInShipBillDtls>
             shipBillQ_d = this.Query<DefectsInShipBillDtls>();
            //过滤
            int year = date.Year.HasValue ? date.Year.Value : DateTime.Now.Year;
            // The period filter and its validation match the other methods.
            if (date.Type == CYVIVO.QMS.ApiModel.DataAnalysis.AnalysisTimeType.Day)
            {
                if (!date.Year.HasValue)
                    throw new ValidationException(messageTip_NoChooseAnalyseYear.L10N());

                shipBillQ_d.Where(p => p.Year == date.Year);
            }
            else if (date.Type == CYVIVO.QMS.ApiModel.DataAnalysis.AnalysisTimeType.Month)
            {
                if (!date.Month.HasValue)
                    throw new ValidationException(messageTip_NoChooseAnalyseMonth.L10N());
                if (date.Year.HasValue)
                    year = date.Year.Value;

                shipBillQ_d.Where(p => p.Year == year && p.Month == date.Month);
            }
            else if (date.Type == CYVIVO.QMS.ApiModel.DataAnalysis.AnalysisTimeType.DayInMonth)
            {
                if (!date.Day.HasValue || !date.Month.HasValue)
                    throw new ValidationException(messageTip_NoChooseAnalyseMonthDay.L10N());
                shipBillQ_d.Where
                  (p => p.Year == year && p.Month == date.Month && p.Day == date.Day);
            }


            CYVIVO.Domain.EntityList<DefectsInShipBillDtls> shipBillList = shipBillQ_d.ToList();
            // One id per detail row, so a defect recorded on several rows appears several times
            // here.
            List<double> itemIds = shipBillList.Select
              (p => p.DefectId).ToList();
            List<CYVIVO.QMS.ApiModel.DataAnalysis.
              InspBillDefect> itemList = new List<InspBillDefect>();
            // No detail rows in the period means no defect lookup and an empty DefectList.
            if (itemIds.IsNotEmpty())
            {
                // Defects are loaded through SplitContains. Its lambda copies each id set it is
                // given and queries the defects whose ids that set contains.
                var tmpItems = itemIds.SplitContains
                  ((tmpIds) =>
                  {
                      List<double> tmpList = new List<double>(tmpIds);
                      return Query<CYVIVO.Defects.Defect>().
                        Where(ExpressionEx.CreateContainsExpression<CYVIVO.Defects.Defect>(tmpList,
                        "x")).ToList();
                  });

                // The count is of detail rows per defect, not a sum of quantities. For example,
                // three rows for defect 12 and one for defect 15 give 3 and 1.
                var qq3 = from p in shipBillList
                          group p by p.DefectId into p
                          select new
                          {
                              DefectId = p.Key,
                              failqty = p.Select(g => g.DefectId).Count()
                          };
                // The defect's Description fills the name, and defect ids with no loaded Defect
                // are dropped.
                var q = from w in qq3
                        join t in tmpItems on w.DefectId equals t.Id
                        select new
                        {
                            id = w.DefectId,
                            name = t.Description,
                            failqty = w.failqty
                        };

                // Ranked by row count, highest first.
                var query = q.OrderByDescending(p => p.failqty);
                foreach (var Id in query)
                {
                    CYVIVO.QMS.ApiModel.DataAnalysis.
                      InspBillDefect itemInfo = new InspBillDefect();

                    itemInfo.DefectId = Id.id;
                    itemInfo.DefectDescription = Id.name;
                    itemInfo.FailQty = Id.failqty;
                    itemList.Add(itemInfo);
                }
            }

            x_result.DefectList = itemList;
            return x_result;
        }
        #endregion
        #region 获取成品检验单不良客户
            /// <summary>
        /// 获取客户不良
        /// </summary>
        /// <param name="date">分析日期条件</param>
        [CYVIVO.Api.ApiService("获取成品检验单主要不良客户")]
        [return: ApiReturn("成品检验单主要不良客户集合. 参数类型: InspBillDefectList")]
        public virtual CYVIVO.QMS.ApiModel.DataAnalysis.InspBillCustomerList GetInspBillCustomerInfo(
          CYVIVO.QMS.ApiModel.DataAnalysis.InspBillRateDateType date)
        {
            CYVIVO.QMS.ApiModel.DataAnalysis.InspBillCustomerList x_result = new CYVIVO.
            QMS.ApiModel.DataAnalysis.InspBillCustomerList();
            // The customer ranking sums FailQty from the same report rows as the item and line
            // rankings.
            CYVIVO.Domain.IEntityQueryer<CYVIVO.
             OQC.Reports.PrepareDataForShipBillReport>
             shipBillQ_c =
             this.Query<CYVIVO.OQC.Reports.
             PrepareDataForShipBillReport>();


            //过滤年月日
            int year = date.Year.HasValue ? date.Year.Value : DateTime.Now.Year;
            // Period filtering and validation are the same as in the other methods.
            if (date.Type == CYVIVO.QMS.ApiModel.DataAnalysis.AnalysisTimeType.Day)
            {
                if (!date.Year.HasValue)
                    throw new ValidationException(messageTip_NoChooseAnalyseYear.L10N());

                shipBillQ_c.Where(p => p.Year == date.Year);
            }
            else if (date.Type == CYVIVO.QMS.ApiModel.DataAnalysis.AnalysisTimeType.Month)
            {
                if (!date.Month.HasValue)
                    throw new ValidationException(messageTip_NoChooseAnalyseMonth.L10N());
                if (date.Year.HasValue)
                    year = date.Year.Value;

                shipBillQ_c.Where(p => p.Year == year && p.Month == date.Month);
            }
            else if (date.Type == CYVIVO.QMS.ApiModel.DataAnalysis.AnalysisTimeType.DayInMonth)
            {
                if (!date.Day.HasValue || !date.Month.HasValue)
                    throw new ValidationException(messageTip_NoChooseAnalyseMonthDay.L10N());
                shipBillQ_c.Where
                  (p => p.Year == year && p.Month == date.Month && p.Day == date.Day);
            }

            //来个客户的关联
            CYVIVO.Domain.IEntityQueryer<CYVIVO.CSM.Customers.Customer> customerC =
              this.Query<CYVIVO.CSM.Customers.Customer>();
            // All customers are loaded, with no filter, to resolve names for the joined groups.
            CYVIVO.Domain.EntityList<CYVIVO.CSM.Customers.Customer>
              customerCList = customerC.ToList();



            // CustomerId is nullable here, so rows without a customer form their own group.
            var qq3 = from p in shipBillQ_c.ToList()
                      group p by p.CustomerId into p
                      select new
                      {
                          CustomerId = p.Key,
                          failqty = p.Sum(g => g.FailQty)
                      };


            // The customer Id is cast to double? to match the nullable group key. A null key
            // matches no customer, so the rows without a customer are left out of the result.
            var q = from w in qq3
                    join t in customerCList on w.CustomerId equals (double?)t.Id
                    select new
                    {
                        id = w.CustomerId,
                        name = t.Name,
                        failqty = w.failqty
                    };


            // Highest summed failure quantity first.
            var query = q.OrderByDescending(p => p.failqty);

            List<CYVIVO.QMS.ApiModel.DataAnalysis.
              InspBillCustomer> customerList = new List<InspBillCustomer>();
            foreach (var Id in query)
            {
                CYVIVO.QMS.ApiModel.DataAnalysis.
                  InspBillCustomer inspCustomerList = new InspBillCustomer();
                // Value cannot fail here, because the join above keeps only groups whose key
                // equals a customer Id.
                inspCustomerList.CustomerId = Id.id.Value;
                inspCustomerList.CustomerName = Id.name;
                inspCustomerList.FailQty = Id.failqty;
                customerList.Add(inspCustomerList);
            }

            // With no matching rows this is an empty list.
            x_result.CustomerList = customerList;
            return x_result;
        }
        #endregion

    }

    #endregion
}
