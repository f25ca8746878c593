/*
 * Builds Iqc inspection statistics and converts Iqc bills to and from the API bill-info model used
 * by the inspection interface. The two analysis methods share one pattern: the request's Type
 * picks year, month or day scope, a missing field raises a ValidationException, and rates are
 * derived from counts within that scope. InspBillToIqcBill loads the stored bill by Id and applies
 * incoming values, detail items and sample barcodes to it in that order. The IqcBillToInspBill
 * variants share NewInspBillInfo for header fields and flag overdue bills that are still waiting
 * or under inspection; IqcBillToInspBillWithDetail also adds the detail items and their measured
 * values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Api;
using CYVIVO.Core.Inspections;
using CYVIVO.QMS.ApiInterface;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.QMS.ApiModel;
using CYVIVO.QMS.ApiModel.DataAnalysis;
using CYVIVO.Services;
using Newtonsoft.Json;
using CYVIVO.Common.Configs;
using CYVIVO.QMS.Configs;
using CYVIVO.Defects;
using CYVIVO.EventMessages;
using CYVIVO.IQC.Common;
using CYVIVO.IQC.IqcBills.ApiModel;
using CYVIVO.Items;
using CYVIVO.Items.Items;
using CYVIVO.Logging;
using CYVIVO.QMS.ApiModel.Enum;
using CYVIVO.QMS.AuditFailedList;
using CYVIVO.QMS.Common;
using CYVIVO.QMS.InspectionGroups;
using CYVIVO.QMS.StdInspectionTimeSettings;
using CYVIVO.QMS.StdInspectionTimeSettings.ViewModels;
using CYVIVO.QMS.WorkBench;
using CYVIVO.Warehouses;
using CYVIVO.WorkFlow;

namespace CYVIVO.IQC.IqcBills
{
    public partial class IqcBillController : BillController, IInspBillInterface
    {
        /// <summary>
        ///  获取不合格处理情况数据
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        [ApiService("获取不合格处理情况数据")]
        [return: ApiReturn("获取不合格处理情况数据集合. 参数类型: InspBillRateInfo")]
        public virtual FailModeInfoList GetInspBillFailModeInfo(InspBillRateDateType date)
        {
            FailModeInfoList failModeInfoList = new FailModeInfoList();
            // Only confirmed audits of Iqc inspections are loaded, and the date filter is then
            // applied in memory.
            var audits = Query<FailedListAudit>().Where(p => p.InspectionType == InspectionType.Iqc && p.AudittingState == AudittingState.Confirm).ToList();
            // Year defaults to the current year, so month and day scopes without a year use this
            // year.
            int year = date.Year ?? DateTime.Now.Year;
            IEnumerable<FailedListAudit> audits_date = null;

            if (date.Type == AnalysisTimeType.Year)
            {
                if (date.Year == null)
                    throw new ValidationException(messageTip_NoChooseAnalyseYear.L10N());
                else if (date.Year != null)
                    year = date.Year.Value;
                // DecisionDate is read through .Value, so every confirmed audit in scope is
                // expected to have a decision date.
                audits_date = audits.Where(p => p.DecisionDate.Value.Year == year);
            }
            else if (date.Type == AnalysisTimeType.Month)
            {
                if (date.Month == null)
                    throw new ValidationException(messageTip_NoChooseAnalyseMonth.L10N());
                if (date.Year != null)
                    year = date.Year.Value;
                audits_date = audits.Where(p => p.DecisionDate.Value.Year == year && p.DecisionDate.Value.Month == date.Month);
            }
            else if (date.Type == AnalysisTimeType.Day)
            {
                if (date.Day == null || date.Month == null)
                    throw new ValidationException(messageTip_NoChooseAnalyseMonthDay.L10N());
                // Day scope never replaces the year set above, so it takes date.Year if given and
                // the current year if not.
                audits_date = audits.Where(p => p.DecisionDate.Value.Year == year && p.DecisionDate.Value.Month == date.Month && p.DecisionDate.Value.Day == date.Day);
            }
            // If Type matches none of the three scopes, audits_date is still null at this point.
            int totalcount = audits_date.Count();
            // Each group's rate is its share of all audits in scope: with 4 audits, 3 under one
            // process mode and 1 under another, the rates are 0.75 and 0.25. With no audits there
            // are no groups, so the division by zero totalcount never runs.
            var query = audits_date.GroupBy(p => p.ProcessMode).Select(p => new { processmode = p.Key, count = p.Count(), rate = (double)p.Count() / totalcount });
            var audits_detail = new List<FailModeInfo>();
            // Only the rate and the label of the process mode are returned; the raw count per
            // group is computed but not copied out.
            foreach (var item in query)
            {
                var detail = new FailModeInfo();
                detail.Rate = item.rate;
                detail.ProcessMode = item.processmode.ToLabel();
                audits_detail.Add(detail);
            }
            failModeInfoList.FailModeList = audits_detail;
            return failModeInfoList;
        }

        #region 数据分析相关方法

        /// <summary>
        /// 获取检验超时情况数据
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        [ApiService("获取检验超时情况数据")]
        [return: ApiReturn("获取检验超时情况数据数据集合. 参数类型: InspBillRateInfo")]
        public virtual InspOvertimeInfo GetInspOvertimeInfo(InspBillRateDateType date)
        {
            //默认今年
            int year = date.Year ?? DateTime.Now.Year;
            // timeoutcount is incremented inside the ForEach lambda below.
            int totalcount = 0;
            int timeoutcount = 0;
            var query = Query<IqcBill>();
            // The database clock, not the server clock, stands in for the start of inspection on
            // bills whose inspection has not started yet.
            var currentTime = query.Repository.GetDbTime();
            IEnumerable<IqcBill> bills = null;
            DateTime timeStart;
            DateTime timeEnd;
            if (date.Type == AnalysisTimeType.Year)
            {
                if (date.Year == null)
                    throw new ValidationException(messageTip_NoChooseAnalyseYear.L10N());
                else if (date.Year != null)
                    year = date.Year.Value;
                // The range is half-open, from January 1 of the year up to but not including
                // January 1 of the next year.
                timeStart = new DateTime(year, 1, 1);
                timeEnd = timeStart.AddYears(1);
                // The return value of Where is not kept here; bills is built from query below.
                query.Where(p => p.CreateDate >= timeStart && p.CreateDate < timeEnd);
            }
            else if (date.Type == AnalysisTimeType.Month)
            {
                if (date.Month == null)
                    throw new ValidationException(messageTip_NoChooseAnalyseMonth.L10N());
                if (date.Year != null)
                    year = date.Year.Value;
                // new DateTime throws ArgumentOutOfRangeException for a month outside 1 to 12.
                timeStart = new DateTime(year, date.Month.Value, 1);
                timeEnd = timeStart.AddMonths(1);
                query.Where(p => p.CreateDate >= timeStart && p.CreateDate < timeEnd);
            }
            else if (date.Type == AnalysisTimeType.Day)
            {
                if (date.Day == null || date.Month == null)
                    throw new ValidationException(messageTip_NoChooseAnalyseMonthDay.L10N());
                // As in the failure-mode analysis, the year here is date.Year or the current year.
                timeStart = new DateTime(year, date.Month.Value, date.Day.Value);
                timeEnd = timeStart.AddDays(1);
                query.Where(p => p.CreateDate >= timeStart && p.CreateDate < timeEnd);
            }

            // The query is read into a list once, so the count and the timeout loop both work on
            // the same set of bills.
            bills = query.ToList();
            totalcount = bills.Count();
            // All quality-category relations and all standard inspection times are loaded up
            // front, and each bill is then matched against these in-memory lists.
            var qualityCategoryList = Query<ItemCategoryRelation>().Where(p => p.Type == CategoryType.QualityCategory).ToList();
            var stdInspTimeList = AppRuntime.Service.Resolve<InspectionGroupController>().GetStdInspectionTimeViewModelList();
            bills.ForEach(p =>
            {
                // An item with no quality-category relation passes a null category id on to the
                // timeout check.
                var itcategory = qualityCategoryList.FirstOrDefault(m => m.ItemId == p.ItemId);
                var ItemCategoryId = itcategory?.ItemCategoryId;
                // A bill whose inspection has not begun is measured as if inspection started at
                // the current database time.
                var inspStart = p.InspectDateBegin ?? currentTime;

                var istimeout = IsInspTimeOut(ItemCategoryId, inspStart, p.CreateDate, stdInspTimeList);

                if (istimeout)
                    timeoutcount++;
            });


            InspOvertimeInfo inspOvertimeInfo = new InspOvertimeInfo();
            // With no bills both rates are 0, so in that case they do not add up to 1.
            if (totalcount == 0)
            {
                inspOvertimeInfo.OverTimeRate = 0;
                inspOvertimeInfo.RegularRate = 0;
            }
            else
            {
                // The cast to double avoids integer division: 2 timed-out bills out of 8 give an
                // overtime rate of 0.25 and a regular rate of 0.75.
                inspOvertimeInfo.OverTimeRate = timeoutcount / (double)totalcount;
                inspOvertimeInfo.RegularRate = 1 - inspOvertimeInfo.OverTimeRate;
            }
            return inspOvertimeInfo;
        }

        #endregion

        /// <summary>
        /// 一般不合格品报检单转换为来料报检单
        /// </summary>
        /// <param name="billInfo"></param>
        /// <returns></returns>
        protected virtual IqcBill InspBillToIqcBill(IqcInspBillInfo billInfo)
        {
            // Only bill info marked as Iqc can be converted; any other inspection type is rejected
            // before the database is touched.
            if (billInfo.InspBillType != Core.Inspections.InspectionType.Iqc)
                throw new ValidationException("该数据不是来料检验数据格式。".L10N());

            // The stored bill is loaded and changed in place, so the returned entity holds its
            // existing detail items and barcodes along with the incoming values.
            var bill = billInfo.Id.GetById<IqcBill>();
            SetBillData(billInfo, bill);

            // The Iqc value configuration is read once and shared by every detail item below.
            var configData = ConfigService.GetConfig<ValueConfigValue>(new ValueConfig(), typeof(IqcBill));
            if (billInfo.DetailList?.Count > 0)
            {
                foreach (var inspBillDetailInfo in billInfo.DetailList)
                {
                    // Each incoming detail must match an existing detail on the bill by Id; one
                    // unknown detail stops the whole conversion with a ValidationException.
                    TranItemDetail(bill, inspBillDetailInfo, configData); //数据转换
                }
            }
            TransferSn(billInfo, bill);
            return bill;
        }

        private void TranItemDetail(IqcBill bill, InspBillDetailInfo detailInfo, ValueConfigValue config)
        {
            // Matching is by detail Id only, so a detail that the bill no longer holds produces
            // the "re-query the bill" message.
            var item = bill.DetailList.FirstOrDefault(p => p.Id == detailInfo.Id);
            if (item == null)
                throw new ValidationException("检验项目[{0}]不存在，请尝试重新查询单据。".L10nFormat(detailInfo.InspectItemName));
            SetInspBillDetail<IqcValue>(bill, detailInfo, config, item);
        }

        protected virtual void TransferSn(IqcInspBillInfo billInfo, IqcBill bill)
        {
            // The incoming sample list drives the changes; barcodes absent from it are left as
            // they are.
            if (billInfo.SampleDetailList.IsNotEmpty())
            {
                EntityList<IqcBillBarcode> reels = bill.BarcodeList;
                foreach (var reelInfo in billInfo.SampleDetailList)
                {
                    // PersistenceStatus picks the action: Add makes a new barcode linked by
                    // billInfo.Id, Delete removes the one with the same Id, and any other status
                    // copies fields onto the matching barcode.
                    if (reelInfo.PersistenceStatus == PersistenceStatus.Add)
                    {
                        reels.Add(new IqcBillBarcode
                        {
                            IqcBillId = billInfo.Id,
                            SN = reelInfo.SN,
                            DetailIDs = reelInfo.DetailIDs,
                            DetailNames = reelInfo.DetailNames,
                            IsBrokenInsp = reelInfo.IsBrokenInsp,
                            InspectionResult = reelInfo.InspectionResult,
                        });
                    }
                    else if (reelInfo.PersistenceStatus == PersistenceStatus.Delete)
                    {
                        // A delete request without an Id, or with an Id not on the bill, is
                        // silently ignored.
                        if (reelInfo.Id != null)
                        {
                            var delreel = reels.FirstOrDefault(p => p.Id == reelInfo.Id);
                            if (delreel != null)
                            {
                                reels.Remove(delreel);
                            }
                        }
                    }
                    else
                    {
                        // An update whose Id matches no barcode on the bill is also ignored rather
                        // than added.
                        var editreel = reels.FirstOrDefault(p => p.Id == reelInfo.Id);
                        if (editreel != null)
                        {
                            editreel.SN = reelInfo.SN;
                            editreel.InspectionResult = reelInfo.InspectionResult;
                            editreel.DetailIDs = reelInfo.DetailIDs;
                            editreel.DetailNames = reelInfo.DetailNames;
                            editreel.IsBrokenInsp = reelInfo.IsBrokenInsp;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 来料报检单转换为一般不合格品报检单（单据列表用）
        /// </summary>
        /// <param name="bill"></param>
        /// <returns></returns>
        protected virtual IqcInspBillInfo IqcBillToInspBill(IqcBill bill, EntityList<ItemCategoryRelation> itemCategories, EntityList<StdInspectionTimeViewModel> stdInspectionTimes)
        {
            // This overload takes pre-loaded category relations and standard times, so the lookups
            // below search those lists instead of querying for each bill.
            var billInfo = NewInspBillInfo(bill);

            var configData = ConfigService.GetConfig<ValueConfigValue>(new ValueConfig(), typeof(IqcBill));
            // ConfigValueCount is copied from the configured quantity via .Value.
            billInfo.ConfigValueCount = configData.Qty.Value;
            // The timeout flag is only set for bills that are not inspected yet or still being
            // inspected; for other statuses IsTimeOut keeps its default.
            if (bill.InspectionStatus == InspectionStatus.NotInspect || bill.InspectionStatus == InspectionStatus.Inspectting)
            {
                var repository = bill.GetRepository() as EntityRepository;
                var currentTime = repository.GetDbTime();
                var itemcategory = itemCategories.FirstOrDefault(p => p.ItemId == bill.ItemId);
                // A bill whose item has no quality category, or no standard time for that
                // category, is reported as not timed out.
                if (itemcategory != null && itemcategory.ItemCategoryId.HasValue)
                {
                    var stdInspTime = stdInspectionTimes.FirstOrDefault(p => p.QualityCategoryId == itemcategory.ItemCategoryId.Value);
                    if (stdInspTime != null)
                        billInfo.IsTimeOut = AppRuntime.Service.Resolve<InspectionGroupController>().IsInspTimeOut(
                            stdInspTime, currentTime, bill.CreateDate);
                    else
                        billInfo.IsTimeOut = false;
                }
                else
                    billInfo.IsTimeOut = false;
            }
            return billInfo;
        }

        /// <summary>
        /// 来料报检单转换为一般不合格品报检单
        /// </summary>
        /// <param name="bill"></param>
        /// <returns></returns>
        protected virtual IqcInspBillInfo IqcBillToInspBill(IqcBill bill)
        {
            var billInfo = NewInspBillInfo(bill);

            var configData = ConfigService.GetConfig<ValueConfigValue>(new ValueConfig(), typeof(IqcBill));
            billInfo.ConfigValueCount = configData.Qty.Value;
            if (bill.InspectionStatus == InspectionStatus.NotInspect || bill.InspectionStatus == InspectionStatus.Inspectting)
            {
                var repository = bill.GetRepository() as EntityRepository;
                var currentTime = repository.GetDbTime();
                // Unlike the list overload, this one queries the category relation for this one
                // bill and skips relations without a category id.
                var itemcategory = this.Query<ItemCategoryRelation>().Where(p => p.ItemId == bill.ItemId && p.ItemCategoryId != default(double?)).FirstOrDefault();
                if (itemcategory != null && itemcategory.ItemCategoryId.HasValue)
                {
                    // This call passes only the category id, so the standard time is looked up by
                    // the InspectionGroupController itself.
                    billInfo.IsTimeOut = AppRuntime.Service.Resolve<InspectionGroupController>().IsInspTimeOut(
                            itemcategory.ItemCategoryId.Value, currentTime, bill.CreateDate);
                }
                else
                    billInfo.IsTimeOut = false;
            }

            // Sample barcodes are added here but not in the list overload.
            SetSnList(bill, billInfo);

            return billInfo;
        }

        protected virtual void SetSnList(IqcBill bill, IqcInspBillInfo billInfo)
        {
            // When the bill has no barcodes, SampleDetailList is left unset rather than set to an
            // empty list.
            if (bill.BarcodeList.IsNotEmpty())
            {
                billInfo.SampleDetailList = new List<IqcSampleInfo>();
                foreach (var reel in bill.BarcodeList)
                {
                    var reelInfo = new IqcSampleInfo
                    {
                        Id = reel.Id,
                        DetailIDs = reel.DetailIDs,
                        DetailNames = reel.DetailNames,
                        InspectionResult = reel.InspectionResult,
                        IsBrokenInsp = reel.IsBrokenInsp,
                        PersistenceStatus = reel.PersistenceStatus,
                        SN = reel.SN,
                    };
                    billInfo.SampleDetailList.Add(reelInfo);
                }
            }
        }

        /// <summary>
        /// Copies only header fields shared by both IqcBillToInspBill overloads; timeout, samples
        /// and details are filled in by the callers.
        /// </summary>
        private IqcInspBillInfo NewInspBillInfo(IqcBill bill)
        {
            var billInfo = new IqcInspBillInfo();
            billInfo.Id = bill.Id;
            billInfo.InspBillType = Core.Inspections.InspectionType.Iqc;
            // Every converted Iqc bill is reported as a normal task.
            billInfo.TaskType = BillTaskType.Normal;
            billInfo.No = bill.No;
            billInfo.SupplierId = bill.SupplierId;
            billInfo.SupplierCode = bill.SupplierCode;
            billInfo.SupplierName = bill.SupplierName;
            billInfo.ItemId = bill.ItemId;
            billInfo.ItemCode = bill.ItemCode;
            billInfo.ItemName = bill.ItemName;
            billInfo.Qty = bill.Qty.Value;
            billInfo.InspectionStatus = bill.InspectionStatus;
            billInfo.CreateDate = bill.CreateDate;
            billInfo.RejectedReason = bill.RejectedReason;
            // The inspection characteristics value is sent as an int.
            billInfo.InspCharacteristics = Convert.ToInt32(bill.InspectionCharacteristics);
            billInfo.IsConfirmPass = bill.IsConfirmPass;
            billInfo.IsAdditionalReport = bill.IsAdditionalReport;
            billInfo.IsUrgent = bill.IsUrgent;
            billInfo.ItemStandardId = bill.ItemStandardId;
            billInfo.ProductStandardVer = bill.ProductStandardVer;
            billInfo.CategoryStandardId = bill.CategoryStandardId;
            billInfo.CategoryStandardVer = bill.CategoryStandardVer;
            billInfo.AsnNo = bill.AsnNo;
            return billInfo;
        }

        protected virtual IqcInspBillInfo IqcBillToInspBillWithDetail(IqcBill bill)
        {
            // The header, timeout flag and sample list come from the single-bill overload, and
            // only detail items are added here.
            var billInfo = IqcBillToInspBill(bill);
            // A bill without details leaves billInfo.DetailList unset.
            if (bill.DetailList?.Count > 0)
            {
                billInfo.DetailList = new List<InspBillDetailInfo>();
                foreach (var item in bill.DetailList)
                {
                    var inspDetail = new InspBillDetailInfo();
                    inspDetail.Id = item.Id;
                    inspDetail.IsEnable = item.IsSuitable;
                    inspDetail.InspectItemName = item.InspectItemName;
                    inspDetail.TechnicalRequirements = item.TechnicalRequirements;
                    inspDetail.SamplingQty = item.SamplingQty;
                    inspDetail.DefectQty = item.DefectQty;
                    // Stringency and the two limit comparisons are sent as display labels rather
                    // than raw values.
                    inspDetail.Stringency = item.Stringency.ToLabel();
                    inspDetail.Aql = item.Aql;
                    inspDetail.Ac = item.Ac;
                    inspDetail.Re = item.Re;
                    inspDetail.LimitMaxCompare = item.LimitMaxCompare.ToLabel();
                    inspDetail.LimitMax = item.LimitMax;
                    inspDetail.LimitLowCompare = item.LimitLowCompare.ToLabel();
                    inspDetail.LimitLow = item.LimitLow;
                    inspDetail.CheckTag = item.CheckTag;
                    inspDetail.InspectionResult = item.InspectionResult;
                    inspDetail.InspectionBasis = item.InspectionBasis;
                    // DefectCodes is a comma-separated list of defect ids: "3,7" becomes [3, 7].
                    if (item.DefectCodes.IsNotEmpty())
                    {
                        // A value that cannot be parsed is logged and stops parsing, but the ids
                        // added before it stay: "3,x" leaves [3].
                        try
                        {
                            inspDetail.DefectIdList = new List<double>();
                            item.DefectCodes.Split(',').ForEach(p =>
                                inspDetail.DefectIdList.Add(Convert.ToDouble(p)));
                        }
                        catch (Exception e)
                        {
                            LogManager.Logger.Error(e.Message);
                        }
                    }
                    if (item.ValueList?.Count > 0)
                    {
                        inspDetail.ValueList = new List<CheckValueInfo>();
                        foreach (var iValue in item.ValueList)
                        {
                            var iValueInfo = new CheckValueInfo
                            {
                                Id = iValue.Id,
                                Index = iValue.Index,
                                CheckValue = iValue.CheckValue
                            };
                            inspDetail.ValueList.Add(iValueInfo);
                        }

                        // Values are sorted by Index so samples reach the client in recorded order
                        // whatever order the entity list holds them in.
                        if (inspDetail.ValueList.Count > 0)
                            inspDetail.ValueList = inspDetail.ValueList.OrderBy(p => p.Index).ToList();
                    }
                    // The recorded sample quantity is the number of measured values, or 0 when the
                    // detail has none.
                    inspDetail.RecordedSamplQty = inspDetail.ValueList == null ? 0 : inspDetail.ValueList.Count;

                    billInfo.DetailList.Add(inspDetail);
                }
            }
            return billInfo;
        }
    }
}
