/*
 * Works out inspection-overtime rates and the monthly finished-product batch pass-rate warning,
 * and converts between shipping inspection bills and the generic InspBillInfo model.
 * GetInspOvertimeInfo filters bills by a year, month or day window and counts those that
 * IsInspTimeOut flags against the standard inspection times. GetShipInspWarningData reads the
 * PrepareDataForShipBillReport rows for the current month. It compares their rate with last year's
 * same month and with last month, names the items with the most failures, and then calls
 * GetTargetValue to pick a display colour. The private converters load configuration once per call
 * and apply it to each detail or bill.
 */
using CYVIVO.Api;
using CYVIVO.Common.Configs;
using CYVIVO.Core.Inspections;
using CYVIVO.CSM.Customers;
using CYVIVO.Defects;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using CYVIVO.Items.Items;
using CYVIVO.OQC.Reports;
using CYVIVO.QMS.ApiInterface;
using CYVIVO.QMS.ApiModel;
using CYVIVO.QMS.ApiModel.DataAnalysis;
using CYVIVO.QMS.Common;
using CYVIVO.QMS.Configs;
using CYVIVO.QMS.InspectionGroups;
using CYVIVO.QMS.StdInspectionTimeSettings.ViewModels;
using CYVIVO.Resources.WipResources;
using CYVIVO.WorkBenchCommon.Workbench.TargetWarn;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.OQC.ShippingInspBills.ApiModel;

namespace CYVIVO.OQC.ShippingInspBills
{
    /// <summary>
    /// 成品检验单控制器
    /// </summary>
    public partial class ShippingInspBillController : BillBaseController, IInspBillInterface
    {
        /// <summary>
        /// 检验超时情况
        /// </summary>
        /// <returns></returns>
        [ApiService("获取检验超时情况数据")]
        [return: ApiReturn("获取检验超时情况数据数据集合. 参数类型: InspBillRateInfo")]
        public virtual InspOvertimeInfo GetInspOvertimeInfo(InspBillRateDateType date)
        {
            DateTime timeStart, timeEnd;
            // Defaults to the current year, so a Day request without Year uses this year; the
            // Month branch overwrites it only when Year is supplied.
            int year = date.Year.HasValue ? date.Year.Value : DateTime.Now.Year;
            int total = 0;
            int timeoutcount = 0;

            var queryer = this.Query<ShippingInspBill>();
            var repository = queryer.Repository;
            // Database time, not the web server clock, stands in for the inspection start of bills
            // that have not begun inspection.
            DateTime currentTime = repository.GetDbTime();
            IEnumerable<ShippingInspBill> qualityList = null;
            // Each branch sets a half-open window [start, end), so a record stamped exactly at the
            // next period's start is excluded; a Type other than these three adds no filter and
            // every bill is counted.
            if (date.Type == AnalysisTimeType.Year)
            {
                if (!date.Year.HasValue)
                    throw new ValidationException(messageTip_NoChooseAnalyseYear.L10N());

                if (date.Year.HasValue)
                {
                    year = date.Year.Value;
                }

                timeStart = new DateTime(year, 1, 1);
                timeEnd = timeStart.AddYears(1);
                queryer.Where(p => p.CreateDate >= timeStart && p.CreateDate < timeEnd);
            }
            else if (date.Type == AnalysisTimeType.Month)
            {
                if (!date.Month.HasValue)
                    throw new ValidationException(messageTip_NoChooseAnalyseMonth.L10N());

                if (date.Year.HasValue)
                {
                    year = date.Year.Value;
                }
                // A Month outside 1 to 12 makes the DateTime constructor throw
                // ArgumentOutOfRangeException rather than a ValidationException.
                timeStart = new DateTime(year, date.Month.Value, 1);
                timeEnd = timeStart.AddMonths(1);
                queryer.Where(p => p.CreateDate >= timeStart && p.CreateDate < timeEnd);
            }
            else if (date.Type == AnalysisTimeType.Day)
            {
                if (!date.Day.HasValue || !date.Month.HasValue)
                    throw new ValidationException(messageTip_NoChooseAnalyseMonthDay.L10N());

                // An invalid day for the month, such as day 31 in a 30-day month, also throws
                // ArgumentOutOfRangeException here.
                timeStart = new DateTime(year, date.Month.Value, date.Day.Value);
                timeEnd = timeStart.AddDays(1);
                queryer.Where(p => p.CreateDate >= timeStart && p.CreateDate < timeEnd);
            }
            qualityList = queryer.ToList();
            total = qualityList.Count();
            // Category relations and standard times are loaded once and matched in memory per
            // bill, avoiding a query per bill.
            var qualityCategoryList = this.Query<ItemCategoryRelation>()
                .Where(p => p.Type == CategoryType.质量类)
                .ToList();
            var stdInspTimeList = AppRuntime.Service.Resolve<InspectionGroupController>().GetStdInspectionTimeViewModelList();

            qualityList.ForEach(p =>
            {
                // Null when the bill's item has no relation of this category type; the null is
                // passed on unchanged.
                var qualityId = qualityCategoryList.FirstOrDefault(m => m.ItemId == p.ItemId)?.ItemCategoryId;
                // A bill with no inspection start is measured up to the current database time.
                var inspectDate = p.InspectDateBegin ?? currentTime;
                var timeout = IsInspTimeOut(qualityId, inspectDate, p.CreateDate, stdInspTimeList);
                if (timeout)
                {
                    timeoutcount++;
                }
            });

            InspOvertimeInfo info = new InspOvertimeInfo();
            // Guards the division; an empty window reports both rates as 0 rather than 0 and 1.
            if (total == 0)
            {
                info.OverTimeRate = 0;
                info.RegularRate = 0;
            }
            else
            {
                // Example: 3 timed-out bills out of 12 give OverTimeRate 0.25 and RegularRate
                // 0.75.
                info.OverTimeRate = (double)timeoutcount / total;
                info.RegularRate = 1 - info.OverTimeRate;
            }
            return info;
        }

        /// <summary>
        /// 获取成品批次合格率预警信息
        /// </summary>
        /// <returns></returns>
        [ApiService("获取成品批次合格率预警信息")]
        [return: ApiReturn("获取成品批次合格率预警信息. 参数类型: ShipInspPassRateWarning")]
        public virtual ShipInspPassRateWarning GetShipInspWarningData()
        {
            var ret = new ShipInspPassRateWarning();
            // The current month comes from the server clock here, not from the database time used
            // by GetInspOvertimeInfo.
            var now = DateTime.Now;
            var month = now.Month;
            var year = now.Year;
            var queryer = this.Query<PrepareDataForShipBillReport>()
                .Where(p => p.Year == year && p.Month == month);
            var inspBillList = queryer.ToList();

            var passQty = inspBillList.Sum(p => p.PassQty);
            var totalQty = inspBillList.Sum(p => p.TotalQty);

            // Returning early leaves every field at its default and skips GetTargetValue, so a
            // missing target setting raises no error when the month has no quantity.
            if (totalQty == 0)
            {
                return ret;
            }

            // Example: PassQty 90 of TotalQty 100 gives 0.9, which PercentRound turns into
            // PassRate.
            var rate = (decimal)passQty / (decimal)totalQty;
            var passRatePercent = PercentRound(rate);
            ret.PassRate = passRatePercent;

            //查询去年同月的数据计算同期对比
            //同期对比（=（本月成品批次合格率 - 去年同一个月的成品批次合格率）/ 去年同一个月的成品批次合格率）

            var monthLastYear = DateTime.Now.AddYears(-1);
            // Last year's rows use the same Year and Month filter; a year earlier than 29 February
            // lands on 28 February.
            var monthLastYearList = this.Query<PrepareDataForShipBillReport>()
                .Where(p => p.Year == monthLastYear.Year && p.Month == monthLastYear.Month).ToList();

            if (monthLastYearList?.Count() == 0) 
            {
                ret.CompareLastYear = null;
            }
            else
            {
                var monthLastYearPassQty = monthLastYearList.Sum(p => p.PassQty);
                var monthLastYearTotalQty = monthLastYearList.Sum(p => p.TotalQty);

                var monthLastYearRate = (decimal)monthLastYearPassQty / (decimal)monthLastYearTotalQty;
                // A zero rate last year would make the relative change a division by zero, so the
                // comparison is left null instead.
                if (monthLastYearRate == decimal.Zero)
                {
                    ret.CompareLastYear = null;
                }
                else
                {
                    // Uses the unrounded rates: 0.9 this month against 0.8 last year gives (0.9 -
                    // 0.8) / 0.8 = 0.125 before PercentRound.
                    ret.CompareLastYear = PercentRound((rate - monthLastYearRate) / monthLastYearRate);
                }
            }
            //环比（=（本月成品批次合格率 - 上一个月的成品批次合格率）/ 上一个月的成品批次合格率）

            var lastMonth = DateTime.Now.AddMonths(-1);
            // AddMonths(-1) crosses year ends, so in January both Year and Month point at December
            // of the previous year.
            var lastMonthList = this.Query<PrepareDataForShipBillReport>()
                .Where(p => p.Year == lastMonth.Year && p.Month == lastMonth.Month).ToList();

            if (lastMonthList?.Count() == 0)
            {
                ret.CompareLastMonth = null;
            }
            else
            {
                var lastMonthPassQty = lastMonthList.Sum(p => p.PassQty);
                var lastMonthTotalQty = lastMonthList.Sum(p => p.TotalQty);

                var lastMonthRate = (decimal)lastMonthPassQty / (decimal)lastMonthTotalQty;
                if (lastMonthRate == decimal.Zero)
                {
                    ret.CompareLastMonth = null;
                }
                else
                {
                    ret.CompareLastMonth = PercentRound((rate - lastMonthRate) / lastMonthRate);
                }
            }

            //查询主力不良产品
            var badProduct = inspBillList.GroupBy(p => p.ItemId).Select(m => new
            {
                FailQty = m.Sum(k => k.FailQty),
                ProductId = m.Key
            })
                .OrderByDescending(p => p.FailQty)
                .FirstOrDefault();
            // Failures are summed per ItemId; because OrderByDescending is stable, a tie goes to
            // the group whose item appears first in the month's rows.
            if (badProduct != null)
            {
                // The null-conditional leaves MainBadProduct null if the item record is not found.
                ret.MainBadProduct = RF.GetById<Item>(badProduct.ProductId)?.Name;

            }

            //查询主力不良点
            var badPoint = this.Query<DefectsInShipBillDtls>()
                .Where(p => p.Year == year && p.Month == month)
                .ToList().GroupBy(p => p.DefectId).Select(m => new
                {
                    FailQty = m.Select(k => k.DefectId).Count(),
                    DefectId = m.Key
                })
                .OrderByDescending(p => p.FailQty)
                .FirstOrDefault();
            // Unlike the other rankings, defects are ranked by how many detail rows name them, not
            // by a summed quantity.
            if (badPoint != null)
            {
                ret.MainDefect = RF.GetById<CYVIVO.Defects.Defect>(badPoint.DefectId)?.Description;
            }

            //查询主力不良产线
            var badLine = inspBillList.GroupBy(p => p.LineId).Select(m => new
            {
                FailQty = m.Sum(k => k.FailQty),
                LineId = m.Key
            })
                .OrderByDescending(p => p.FailQty)
                .FirstOrDefault();
            // Same ranking as for products, grouped by LineId and resolved to the resource name.
            if (badLine != null)
            {
                ret.MainBadLine = RF.GetById<WipResource>(badLine.LineId)?.Name;
            }

            //查询主力不良客户
            var badCustomer = inspBillList.Where(p => p.CustomerId != null).GroupBy(p => p.CustomerId).Select(m => new
            {
                FailQty = m.Sum(k => k.FailQty),
                CustomerId = m.Key
            })
                .OrderByDescending(p => p.FailQty)
                .FirstOrDefault();
            // Rows without a customer are dropped before grouping, so a month with only such rows
            // leaves MainCustomer null.
            if (badCustomer != null && badCustomer.CustomerId != null)
            {
                ret.MainCustomer = RF.GetById<Customer>(badCustomer.CustomerId)?.Name;

            }

            // GetTargetValue fills RateColor and TargetPassRate on the same result object it
            // returns.
            ret = GetTargetValue(passRatePercent, ret);
            return ret;
        }

        //判断合格率是在目标值之上，之中还是之下，取得相应颜色
        private ShipInspPassRateWarning GetTargetValue(decimal passRatePercent, ShipInspPassRateWarning result)
        {
            // The setting is located by its Name matching _title; only the first match is used.
            var targetWarnSetting = this.Query<TargetWarnSetting>()
                .Where(p => p.Name == _title)
                .FirstOrDefault();

            // Green is the fallback colour, kept whenever no detail below matches the rate.
            result.RateColor = TargetColor.Green;
            if (targetWarnSetting != null && targetWarnSetting.TargetWarnDetailList?.Count > 0)
            {
                TargetWarnDetail detailColor = null;
                // Details are checked in list order and the first match wins, so the order of the
                // stored details decides overlapping ranges.
                foreach (var detail in targetWarnSetting.TargetWarnDetailList)
                {
                    if (detail.TargetOpetators == TargetOpetators.小于等于)
                    {
                        // TargetPassRate is overwritten by every 小于等于 detail visited before the
                        // loop stops, so it holds the last such MaxValue reached.
                        result.TargetPassRate = detail.MaxValue;
                        if (passRatePercent >= detail.MaxValue)
                        {
                            detailColor = detail;
                            break;
                        }
                    }
                    else if (detail.TargetOpetators == TargetOpetators.之间)
                    {
                        // Both bounds are strict: a rate equal to MinValue or MaxValue does not
                        // match this detail.
                        if (passRatePercent > detail.MinValue && passRatePercent < detail.MaxValue)
                        {
                            detailColor = detail;
                            break;
                        }
                    }
                    else if (detail.TargetOpetators == TargetOpetators.大于等于)
                    {
                        // Matches when the rate is at or below MinValue.
                        if (passRatePercent <= detail.MinValue)
                        {
                            detailColor = detail;
                            break;
                        }
                    }
                }

                if (detailColor != null)
                {
                    result.RateColor = detailColor.TargetColor;
                }
            }
            else
            {
                // A missing setting, or one with no details, is reported as an unmaintained target
                // instead of falling back to Green.
                throw new ValidationException("未维护成品批次合格率目标值。".L10N());
            }

            return result;
        }

        private void InspBillDetailInfoToShippingInspBillDetail(ShippingInspBill bill, InspBillDetailInfo detailInfo, ValueConfigValue config)
        {
            // Details are matched by Id only; an Id absent from the loaded bill points to stale
            // client data.
            var detail = bill.DetailList.FirstOrDefault(p => p.Id == detailInfo.Id);

            if (detail == null)
                throw new ValidationException("检验项目[{0}]不存在，请尝试重新查询单据。".L10nFormat(detailInfo.InspectItemName));

            // ShippingInspVal is the value type used when the shared helper writes the detail's
            // values.
            SetInspBillDetail<ShippingInspVal>(bill, detailInfo, config, detail);
        }

        private ShippingInspBill InspBillToShippingInspBill(InspBillInfo billInfo)
        {
            // Guards against converting another inspection type's payload into a shipping bill.
            if (!(billInfo.InspBillType == InspectionType.成品检验))
            {
                throw new ValidationException("该数据不是成品检验数据格式。".L10N());
            }
            // The bill is reloaded by Id and the incoming header fields are applied on top of it.
            var bill = RF.GetById<ShippingInspBill>(billInfo.Id);
            SetBillData(billInfo, bill);
            bill.WorkOrderId = billInfo.WorkOrderId;

            // The value configuration is read once and shared by every detail conversion below.
            ValueConfigValue config = ConfigService.GetConfig<ValueConfigValue>(new ValueConfig(), typeof(ShippingInspBill));
            if (billInfo.DetailList?.Count > 0)
            {
                // Details are applied in order; the first one without a matching Id aborts the
                // rest with a ValidationException.
                foreach (var detailInfo in billInfo.DetailList)
                {
                    InspBillDetailInfoToShippingInspBillDetail(bill, detailInfo, config);
                }
            }
            return bill;
        }

        private InspBillInfo ShippingInspBillToInspBill(ShippingInspBill bill, EntityList<ItemCategoryRelation> itemCategories,
            EntityList<StdInspectionTimeViewModel> stdInspectionTimes)
        {
            var billInfo = NewInspBillInfo(bill);
            ValueConfigValue config = ConfigService.GetConfig<ValueConfigValue>(new ValueConfig(), typeof(ShippingInspBill));
            // Qty.Value throws InvalidOperationException when the configuration has no quantity.
            billInfo.ConfigValueCount = config.Qty.Value;
            //如果是未开启和已开启检验状态，则进行判断
            if (bill.InspectionStatus == InspectionStatus.未开始检验 || bill.InspectionStatus == InspectionStatus.已开启检验)
            {
                // The timeout check compares database time with the creation date, ignoring any
                // inspection start date.
                var repository = bill.GetRepository() as EntityRepository;
                var currentTime = repository.GetDbTime();
                // The relation and standard-time lists come from the caller, so several bills can
                // share one load of each.
                var itemcategory = itemCategories.FirstOrDefault(p => p.ItemId == bill.ItemId);
                if (itemcategory != null && itemcategory.ItemCategoryId.HasValue)
                {
                    var stdInspTime = stdInspectionTimes
                        .FirstOrDefault(p => p.QualityCategoryId == itemcategory.ItemCategoryId.Value);
                    // A bill whose quality category has no standard inspection time is treated as
                    // not timed out.
                    if (stdInspTime != null)
                        billInfo.IsTimeOut = AppRuntime.Service.Resolve<InspectionGroupController>()
                            .IsInspTimeOut(stdInspTime, currentTime, bill.CreateDate);
                    else
                        billInfo.IsTimeOut = false;
                }
                else
                {
                    billInfo.IsTimeOut = false;
                }
            }

            // For other inspection statuses IsTimeOut keeps whatever NewInspBillInfo set.
            return billInfo;
        }
    }
}
