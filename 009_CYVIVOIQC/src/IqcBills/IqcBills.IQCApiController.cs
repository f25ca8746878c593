/*
 * Serves incoming-inspection statistics as three API operations over prepared report rows that
 * carry year, month, day, supplier, item and pass, fail and total quantities. Two operations take
 * a period request, check that the fields it needs are set, load the rows and then group them in
 * memory. One gives a pass rate per supplier and the other gives failed quantity per item, largest
 * first. The warning operation works on the current month. It compares its pass rate with the same
 * month last year and with last month, names the item, defect and supplier with the most failures,
 * and picks a color from the configured target-warning rules.
 */
using CYVIVO.Api;
using CYVIVO.Core.Common;
using CYVIVO.CSM.Suppliers;
using CYVIVO.DataAuth;
using CYVIVO.Defects;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.IQC.Reports;
using CYVIVO.Items;
using CYVIVO.QMS.ApiInterface;
using CYVIVO.QMS.ApiModel;
using CYVIVO.QMS.ApiModel.DataAnalysis;
using CYVIVO.WorkBenchCommon.Workbench.TargetWarn;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.IQC.IqcBills
{
    public partial class IqcBillController : CYVIVO.IQC.Common.BillController, IInspBillInterface
    {
        #region 来料检验单供应商合格率 

        /// <summary>
        /// 根据年月日获取来料检验单信息 
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        [ApiService("获取来料检验单供应商维度批次合格率")]
        [return: ApiReturn("来料检验单信息集合. 参数类型: InspBillRateInfo")]
        public virtual InspBillSuppRateInfoList GetInspBillSupplierRate(InspBillRateDateType date)
        {
            //返回结果
            InspBillSuppRateInfoList resuLt = new InspBillSuppRateInfoList();

            // Starts a query over the prepared report rows; nothing is read until ToList further
            // down.
            var qury = Query<PrepareDataForIqcBillReport>();

            // When the request has no year, the current year is used, so a Day request without a
            // year means that day in the current year.
            var year = date.Year.HasValue ? date.Year.Value : DateTime.Now.Year;

            #region 时间组装

            // Each period type needs its own fields: Year needs Year, Month needs Month, and Day
            // needs both Month and Day, otherwise a localized ValidationException is thrown. A
            // type that matches no branch passes without any check.
            if (date.Type == AnalysisTimeType.Year)
            {
                if (!date.Year.HasValue) throw new ValidationException(messageTip_NoChooseAnalyseYear.L10N());

                qury.Where(p => p.Year == date.Year);
            }
            else if (date.Type == AnalysisTimeType.Month)
            {
                if (!date.Month.HasValue) throw new ValidationException(messageTip_NoChooseAnalyseMonth.L10N());

                if (date.Year.HasValue) year = date.Year.Value;

                qury.Where(p => p.Year == year && p.Month == date.Month);
            }
            else if (date.Type == AnalysisTimeType.Day)
            {
                if (!date.Day.HasValue || !date.Month.HasValue) throw new ValidationException(messageTip_NoChooseAnalyseMonthDay.L10N());

                qury.Where(p => p.Year == year && p.Month == date.Month && p.Day == date.Day);
            }

            #endregion

            // 来料单数据
            var data = qury.ToList();

            // 供应商
            var suppData = Query<Supplier>().ToList();

            // 供应商合格率计算算法
            var res = 
                from p in data.GroupBy(p => p.SupplierId).Select(p => new { SupplierId = p.Key, passqty = p.Sum(g => g.PassQty), totalqty = p.Sum(g => g.TotalQty), rate = (double)p.Sum(g => g.PassQty) / (double)p.Sum(g => g.TotalQty) })
                join supp in suppData
                on p.SupplierId equals supp.Id
                select new { id = p.SupplierId, name = supp.Name, shortname = supp.ShortName, rate = p.rate };


            // The grouped rows are joined to suppliers by Id as an inner join, so a supplier id
            // with no Supplier record does not appear. A rate is pass over total as double; for
            // example 45 passed of 50 gives 0.9, and a zero total gives NaN rather than an
            // exception.
            List<InspBillSuppRateInfo> list = new List<InspBillSuppRateInfo>();

            InspBillSuppRateInfo temp;
            foreach (var i in res)
            {
                temp = new InspBillSuppRateInfo();

                temp.Rate = i.rate;
                temp.SupplierId = i.id;
                temp.SupplierName = i.name;
                temp.SupplierShortName = i.shortname;

                list.Add(temp);
            }

            resuLt.RateInfoList = list;

            return resuLt;
        }

        #endregion

        #region 来料批次合格率预警
        /// <summary>
        /// 获取来料批次合格率预警信息
        /// </summary>
        /// <returns></returns>
        [ApiService("获取来料批次合格率预警信息")]
        [return: ApiReturn("获取来料批次合格率预警信息. 参数类型: IqcInspPassRateWarning")]
        public virtual ApiModel.IqcInspPassRateWarning GetIqcInspWarningData()
        {
            //返回结果
            ApiModel.IqcInspPassRateWarning resuLt = new ApiModel.IqcInspPassRateWarning();

            // Now is read here and again further down, so the current, last-year and last-month
            // windows are each computed from the clock at that moment.
            var today = DateTime.Now;
            var nowmonth = today.Month;
            var nowyear = today.Year;
            var qury = Query<PrepareDataForIqcBillReport>().Where(p => p.Year == nowyear && p.Month == nowmonth);
            var data = qury.ToList();

            var passrate = data.Sum(p=>p.PassQty);
            var totalqty = data.Sum(p => p.TotalQty);
            // With no inspected quantity this month, the result comes back with only defaults set,
            // and the target-warning check further down is never reached.
            if (totalqty == 0)
                return resuLt;

            var rate = (decimal)passrate / (decimal)totalqty;
            // The raw decimal rate is kept for the comparisons below, while the rounded value is
            // returned and used to choose the color.
            var flagrate = PercentRound(rate);
            resuLt.PassRate = flagrate;

            // AddYears(-1) keeps the month, so the current month is compared with the same month
            // one year back.
            var monthLastYear = DateTime.Now.AddYears(-1);
            var lastyear = Query<PrepareDataForIqcBillReport>().Where(p => p.Year == monthLastYear.Year && p.Month == monthLastYear.Month).ToList();
            if (lastyear?.Count() == 0)
                resuLt.CompareLastYear = null;
            else
            {
                var prepasrate = (decimal)lastyear.Sum(p => p.PassQty);
                var preprepasrate = (decimal)lastyear.Sum(p => p.TotalQty);
                // The change is relative to the earlier rate, not a difference in points. For
                // example, 0.9 now and 0.8 then gives (0.9 - 0.8) / 0.8 = 0.125 before rounding. A
                // zero earlier rate leaves the comparison null.
                var woling = prepasrate / preprepasrate;
                if (woling == 0m)
                    resuLt.CompareLastYear = null;
                else
                    resuLt.CompareLastYear = PercentRound((rate - woling) / woling);
            }

            // AddMonths(-1) rolls over the year, so in January this reads December of the previous
            // year.
            var lastMonth = DateTime.Now.AddMonths(-1);
            var lastmonth = Query<PrepareDataForIqcBillReport>().Where(p => p.Year == lastMonth.Year && p.Month == lastMonth.Month).ToList();
            if (lastmonth?.Count() == 0)
                resuLt.CompareLastMonth = null;
            else
            {
                var prepasrate = (decimal)lastmonth.Sum(p => p.PassQty);
                var preprepasrate = (decimal)lastmonth.Sum(p => p.TotalQty);
                var woling = prepasrate / preprepasrate;
                if (woling == 0m)
                    resuLt.CompareLastMonth = null;
                else
                    resuLt.CompareLastMonth = PercentRound((rate - woling) / woling);
            }

            // Sums FailQty per item over this month's rows and takes the largest.
            // OrderByDescending is stable, so on a tie the item whose rows came first wins.
            var materia = (from p in data.GroupBy(p => p.ItemId).Select(m => new { itemid = m.Key, failqty = m.Sum(k => k.FailQty) })
                          orderby p.failqty descending
                          select p).FirstOrDefault();

            if(materia != null)
                resuLt.MainBadProduct = RF.GetById<Item>(materia.itemid)?.Name;

            // Unlike the item and supplier figures, the main defect is the defect id that occurs
            // in the most defect rows this month, not the one with the largest summed quantity.
            var defect = (from p in Query<DefectsInIqcBillDetails>().Where(p => p.Year == nowyear && p.Month == nowmonth).ToList().GroupBy(p => p.DefectId).Select(m => new { defectid = m.Key, failqty = m.Select(k => k.DefectId).Count() })
                              orderby p.failqty descending
                              select p).FirstOrDefault();

            if (defect != null)
                resuLt.MainDefect = RF.GetById<Defect>(defect.defectid)?.Description;

            var suppliers = (from p in data.GroupBy(p => p.SupplierId).Select(m => new { supplierid = m.Key, failqty = m.Sum(k => k.FailQty) })
                               orderby p.failqty descending
                           select p).FirstOrDefault();

            if (suppliers != null)
                resuLt.MainSupplier = RF.GetById<Supplier>(suppliers.supplierid)?.Name;

            // The warning rules are found by matching the setting's Name against _title. The color
            // starts as green and stays green when no rule matches.
            var targetwarn = Query<TargetWarnSetting>().Where(p => p.Name == _title).FirstOrDefault();
            resuLt.RateColor = TargetColor.Green;
            if (targetwarn != null && targetwarn.TargetWarnDetailList != null && targetwarn.TargetWarnDetailList.Count > 0)
            {
                TargetWarnDetail targetWarnDetails = null;
                // Rules are checked in list order and the first match wins. Larger matches at or
                // above MaxValue, LargerSmaller strictly between MinValue and MaxValue, and
                // Smaller at or below MinValue.
                foreach (var it in targetwarn.TargetWarnDetailList)
                {
                    if (it.TargetOpetators == TargetOpetators.Larger)
                    {
                        // TargetPassRate is set from every Larger rule visited before the loop
                        // stops, so it holds the MaxValue of the last such rule reached.
                        resuLt.TargetPassRate = it.MaxValue;

                        if (flagrate >= it.MaxValue)
                        {
                            targetWarnDetails = it;
                            break;
                        }
                    }
                    else if (it.TargetOpetators == TargetOpetators.LargerSmaller)
                    {
                        if (flagrate > it.MinValue && flagrate < it.MaxValue)
                        {
                            targetWarnDetails = it;
                            break;
                        }
                    }
                    else if (it.TargetOpetators == TargetOpetators.Smaller)
                    {
                        if (flagrate <= it.MinValue)
                        {
                            targetWarnDetails = it;
                            break;
                        }
                    }

                }
                if (targetWarnDetails != null)
                {
                    resuLt.RateColor = targetWarnDetails.TargetColor;
                }
            }
            else
            {
                // A missing setting, or one with no detail rules, ends the call with this
                // exception even though the rates above were already computed.
                throw new ValidationException("未维护来料批次合格率目标值。".L10N());
            }
            return resuLt;
        }
        #endregion

        #region 获取来料所有不良品
        /// <summary>
        /// 根据年月日获取来料检验单主要不良物料
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        [ApiService("获取来料检验单主要不良物料")]
        [return: ApiReturn("来料检验单主要不良物料集合. 参数类型: InspBillRateInfo")]
        public virtual InspBillItemList GetInspBillItemInfo(InspBillRateDateType date)
        {
            //返回结果
            InspBillItemList resuLt = new InspBillItemList();

            #region 时间 

            var qury = Query<PrepareDataForIqcBillReport>();

            var year = date.Year.HasValue ? date.Year.Value : DateTime.Now.Year;

            if (date.Type == AnalysisTimeType.Year)
            {
                if (!date.Year.HasValue) throw new ValidationException(messageTip_NoChooseAnalyseYear.L10N());

                qury.Where(p => p.Year == date.Year);
            }
            else if (date.Type == AnalysisTimeType.Month)
            {
                if (!date.Month.HasValue) throw new ValidationException(messageTip_NoChooseAnalyseMonth.L10N());

                if (date.Year.HasValue) year = date.Year.Value;

                qury.Where(p => p.Year == year && p.Month == date.Month);
            }
            else if (date.Type == AnalysisTimeType.Day)
            {
                if (!date.Day.HasValue || !date.Month.HasValue) throw new ValidationException(messageTip_NoChooseAnalyseMonthDay.L10N());

                qury.Where(p => p.Year == year && p.Month == date.Month && p.Day == date.Day);
            }

            #endregion

            // 来料单数据
            var data = qury.ToList();

            // One id is collected per row, so an item inspected several times appears several
            // times; only emptiness is tested before the items are loaded.
            var mylist = data.Select(p => p.ItemId).ToList();

            List<InspBillItem> list = new List<InspBillItem>();
            if (mylist.IsNotEmpty())
            {
                var qurys = Query<Item>();
                if (mylist?.Count > 0)
                    qurys.Where(ExpressionEx.CreateContainsExpression<Item>(mylist, "x", "Id")).ToList();

                var itemData = qurys.ToList();

                // Failed quantities are summed per item and inner-joined to the loaded items, so
                // ids with no Item record are dropped. The list is sorted by total failed
                // quantity, highest first.
                var res = from p in data.GroupBy(p => p.ItemId).Select(p => new { ItemId = p.Key, failqty = p.Sum(g => g.FailQty) })
                          join item in itemData
                          on p.ItemId equals item.Id
                          orderby p.failqty descending
                          select new { id = p.ItemId, name = item.Name, failqty = p.failqty };
                InspBillItem temp;
                foreach (var i in res)
                {
                    temp = new InspBillItem();

                    temp.ItemId = i.id;
                    temp.ItemName = i.name;
                    temp.FailQty = i.failqty;

                    list.Add(temp);
                }
            }
            // When no rows are found, ItemList is an empty list rather than null.
            resuLt.ItemList = list;
            return resuLt;
        }
        #endregion
    }
}
