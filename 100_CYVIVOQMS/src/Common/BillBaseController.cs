/*
 * Builds and maintains inspection bills: it fills a bill's detail rows from its item, category and
 * model inspection standards, works out each row's sample size and accept/reject counts, and maps
 * submitted inspection results back onto the bill. SetInitStandardVer is expected to run first,
 * because GetBillDetail reads the standard ids it sets. GetBillDetail then runs
 * GetStandardDetails, LoadSamplingInfo, FillBillDetail and CalcAql in turn, and CalcAql uses
 * GetSamplingValue or CalcSampQty. After inspection, RecordRuleStage sends each enabled detail to
 * the transfer-rule stage recorder. The other members cover limit checks, defect and PDCA event
 * data, the failed-audit workflow, and shift, week and quota lookups.
 */
using Newtonsoft.Json;

using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Core;
using CYVIVO.Core.Inspections;
using CYVIVO.Core.Items;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Defects;
using CYVIVO.Defects.Defects;
using CYVIVO.Defects.InspectionItems;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.PDCA;
using DefectInfo = CYVIVO.EventMessages.PDCA.DefectInfo;

using CYVIVO.EventMessages.WorkFlows.QMS.UnqualifiedAudit;
using CYVIVO.EventMessages.WorkFlows.WMS;
using CYVIVO.Items;
using CYVIVO.Items.Items;
using CYVIVO.MES;
using CYVIVO.MES.Interfaces;
using CYVIVO.QMS.ApiModel;
using CYVIVO.QMS.ApiModel.Enum;
using CYVIVO.QMS.AuditFailedList;
using CYVIVO.QMS.Configs;
using CYVIVO.QMS.CurrentStageRecords;
using CYVIVO.QMS.Processes;
using CYVIVO.QMS.SamplingPlans;
using CYVIVO.QMS.StageRecords;
using CYVIVO.QMS.Standards;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources.Employees;
using CYVIVO.Rbac.InvOrgs;
using CYVIVO.Senders;
using CYVIVO.Senders.WxWorkSender;
using CYVIVO.Utils;
using CYVIVO.WorkBenchCommon.Workbench.KPI;
using CYVIVO.WMS;
using CYVIVO.WMS.Receipt;
using CYVIVO.WMS.Shipment;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using CYVIVO.ZENNOTIA.BaseData;
using CYVIVO.QMS.ApiModel.DataAnalysis;
using CYVIVO.WMS.INV;
using CYVIVO.MES.TaskManagement;
using CYVIVO.ProductIntfc;

namespace CYVIVO.QMS.Common
{
    /// <summary>
    /// Shared base for the inspection bill controllers. Members are virtual so a derived controller
    /// can change one step, such as which standard details are picked, and keep the rest of the
    /// flow.
    /// </summary>
    public class BillBaseController : DomainController
    {
        /// <summary>
        /// Copies header fields from submitted inspection info onto the bill. The standard ids and
        /// versions are overwritten every time.
        /// </summary>
        protected virtual void SetBillData(InspBillInfo billInfo, BillBase bill)
        {
            bill.No = billInfo.No;
            bill.InspectionStatus = billInfo.InspectionStatus;
            bill.ItemStandardId = billInfo.ItemStandardId;
            bill.ProductStandardVer = billInfo.ProductStandardVer;
            bill.CategoryStandardId = billInfo.CategoryStandardId;
            bill.CategoryStandardVer = billInfo.CategoryStandardVer;

            // A null result in the info leaves the bill's stored result in place, so a partial
            // submission does not clear an earlier verdict.
            if (billInfo.InspectionResult.HasValue)
                bill.InspectionResult = billInfo.InspectionResult;
        }

        /// <summary>
        /// 为单据明细赋值，计算合格数，索引，检验结果
        /// </summary>
        /// <typeparam name="TValue">测试值类型</typeparam>
        protected virtual void SetInspBillDetail<TValue>(BillBase bill, InspBillDetailInfo detailInfo, ValueConfigValue config, BillDetailBase detail) where TValue : TestValueBase, new()
        {
            // Details whose standard is not marked suitable are enabled only when a result was
            // submitted. Suitable details keep their current IsEnable flag.
            if (!detail.IsSuitable)
                detail.IsEnable = detailInfo.InspectionResult.HasValue;
            detail.DefectQty = detailInfo.DefectQty;
            detail.InspectionResult = detailInfo.InspectionResult;
            // Defect ids are stored as one comma-joined string, for example ids 3 and 7 give
            // "3,7". A null list stores null, and an empty list stores an empty string.
            detail.DefectCodes = detailInfo.DefectIdList == null ? null : string.Join(",", detailInfo.DefectIdList);
            // The description is built only when the detail has none yet, so text already saved is
            // kept. Defects are fetched in one call and joined with commas, and the trailing comma
            // is trimmed.
            if (detailInfo.DefectIdList.IsNotNullOrEmpty() && detail.DefectDescription.IsNullOrEmpty())
            {
                var defectList = this.Resolve<DefectController>().GetDefectList(detailInfo.DefectIdList);
                var description = new StringBuilder();
                defectList.ForEach(p => description.Append(p.Description + ","));
                detail.DefectDescription = description.ToString().TrimEnd(',');
            }

            //如果多点记录，则判断测试值是否少于指定的检验结果数量
            if (detailInfo.CheckTag == CheckTag.MultiplePoints)
            {
                // Blank trailing values are trimmed only beyond the configured point count, capped
                // at the sample quantity. For example, with Qty 5 and SamplingQty 3, keptPointCount is 3 and
                // only entries from index 3 upward can be dropped.
                var keptPointCount = Math.Min(config.Qty.Value, (int)detail.SamplingQty); ;
                //去掉没有值的结果
                for (int j = detailInfo.ValueList?.Count - 1 ?? 0; j >= keptPointCount; j--)
                {
                    // Trimming walks back from the end and stops at the first non-null value, so
                    // blanks in the middle stay. With values [1, null, 2, null, null] and
                    // keptPointCount 3, indexes 4 and 3 are removed, leaving [1, null, 2].
                    if (detailInfo.ValueList[j].CheckValue == null)
                        detailInfo.ValueList.RemoveAt(j);
                    else
                        break;
                }
                // subCount is the number of submitted values after trimming, and count is the
                // number of values already stored. The steps below make the stored list match the
                // submitted one position by position.
                var subCount = detailInfo.ValueList?.Count() ?? 0;
                var count = detail.CheckValueList?.Count ?? 0;
                // The first min(subCount, count) stored entries keep their identity and only get
                // the new CheckValue. This avoids recreating rows that already exist.
                for (int i = 0; i < subCount && i < count; i++)
                {
                    (detail.CheckValueList[i] as TestValueBase).CheckValue = detailInfo.ValueList[i].CheckValue;
                }
                // When equal counts reach this branch the loop below does nothing. Only extra
                // submitted values create new TValue rows.
                if (subCount >= count)
                {
                    // New indexes continue from the last stored entry's Index. With two stored
                    // values whose last Index is 2 and four submitted values, the new rows get
                    // Index 3 and 4. With none stored, numbering starts at 1.
                    var index = count == 0 ? 0 : (detail.CheckValueList[count - 1] as TValue).Index;
                    for (int i = count; i < subCount; i++)
                    {
                        // detailIndex is the 1-based offset past the last stored entry, so i =
                        // count maps to Index + 1.
                        var detailIndex = i - count + 1;
                        var model = new TValue()
                        {
                            Index = index + detailIndex,
                            CheckValue = detailInfo.ValueList[i].CheckValue
                        };
                        detail.CheckValueList.Add(model);
                    }
                }
                // Surplus stored values are removed from the end backwards, so the indexes still
                // to be visited stay valid while the list shrinks.
                if (subCount < count)
                {
                    for (int i = count - 1; i >= subCount; i--)
                    {
                        detail.CheckValueList.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the outgoing inspection info for a bill, always as an inspection task.
        /// bill.Qty.Value throws if the bill's quantity is null.
        /// </summary>
        protected virtual InspBillInfo SetInspBillInfo(BillBase bill)
        {
            var model = new InspBillInfo();
            model.Id = bill.Id;
            model.InspBillType = bill.InspectionType;
            model.TaskType = BillTaskType.InspectionTask;
            model.No = bill.No;
            model.ItemId = bill.ItemId;
            model.ItemCode = bill.ItemCode;
            model.ItemName = bill.ItemName;
            model.Qty = bill.Qty.Value;
            model.InspectionStatus = bill.InspectionStatus;
            model.CreateDate = bill.CreateDate;
            model.ItemStandardId = bill.ItemStandardId;
            model.ProductStandardVer = bill.ProductStandardVer;
            model.CategoryStandardId = bill.CategoryStandardId;
            model.CategoryStandardVer = bill.CategoryStandardVer;
            return model;
        }

        /// <summary>
        /// 单据的标准明细（各检验单控制器可重写）
        /// </summary>
        protected virtual IList<InspectionStandardDetailBase> GetStandardDetails(BillBase bill)
        {
            // Passes false for both flags, so neither flag-specific filter applies. When
            // duplicates are found, only the keep-highest-Id fallback runs.
            return GetStandardDetails(bill, false, false);
        }

        /// <summary>
        /// Collects the standard details for the bill's inspection mode that are in force today. A
        /// row qualifies when it starts no later than 23:59:59.999 today and ends today or later,
        /// or has no end date. Item rows come first, then category rows, then model rows, and later
        /// sources only add items not already present.
        /// </summary>
        protected virtual IList<InspectionStandardDetailBase> GetStandardDetails(BillBase bill,bool isAustralia = false,bool isMega=false)
        {
            List<InspectionStandardDetailBase> standardDetailList = new List<InspectionStandardDetailBase>();
            if (bill.ItemStandardId.HasValue)
            {
                var details = Query<ItemInspectionStandardDetail>().Where(a => a.ItemInspectionId == bill.ItemStandardId
                                                                            && a.InspectionModeId ==bill.InspectionModeId
                                                            && a.EffectiveStartTime <= DateTime.Today.AddDays(1).AddMilliseconds(-1) && (a.EffectiveEndTime >= DateTime.Today || a.EffectiveEndTime == null)).ToList();
                // The pruning block runs whenever the rows form more than one distinct (Name,
                // ProcessId) group. A single group skips it even when it holds several rows.
                if (details.GroupBy(p => new {p.Name,p.ProcessId}).Count() > 1)
                {
                    List<ItemInspectionStandardDetail> detailRemove = new List<ItemInspectionStandardDetail>();
                    // With both flags set, rows whose Name occurs more than once are dropped when
                    // they are not IsAustralia and UacCustomer is exactly false. Rows with a null
                    // UacCustomer are kept.
                    if(isAustralia && isMega)
                    {
                        var itemNames = details.GroupBy(p => p.Name).Where(p => p.Count() > 1).Select(p => p.Key).ToList();
                        detailRemove = details.Where(p => itemNames.Contains(p.Name) && !p.IsAustralia && p.UacCustomer == false).ToList();

                    }
                    else if (isMega && !isAustralia)
                    {
                        // With isMega only, repeated-name rows are dropped when UacCustomer is
                        // false or null, so the rows flagged true remain.
                        var itemNames = details.GroupBy(p => p.Name).Where(p => p.Count() > 1).Select(p => p.Key).ToList();
                        detailRemove = details.Where(p => itemNames.Contains(p.Name) && (p.UacCustomer == false || p.UacCustomer == null)).ToList();
                    }
                    else  if (!isMega && isAustralia)
                    {
                        // With isAustralia only, repeated-name rows are dropped when they are not
                        // IsAustralia but UacCustomer is true.
                        var itemNames = details.GroupBy(p => p.Name).Where(p => p.Count() > 1).Select(p => p.Key).ToList();
                        detailRemove = details.Where(p => itemNames.Contains(p.Name) && !p.IsAustralia && p.UacCustomer == true).ToList();
                    }
                    // Fallback when the flag filters remove nothing: each repeated (Name,
                    // ProcessId) group keeps only its highest Id. For example, two rows named A in
                    // the same process with Ids 5 and 9 leave only Id 9.
                    if (detailRemove.Count == 0) //如果条件都不满足
                    {
                        var repeatitems = details.GroupBy(p => new { p.Name, p.ProcessId }).Where(p => p.Count() > 1).Select(p => new {p.Key, MaxDetailId = p.Max(t=>t.Id) }).ToList();
                        var repeatitemNames = repeatitems.Select(p => p.Key.Name).ToList();
                        var repeatitemItemIds = repeatitems.Select(p => p.MaxDetailId).ToList();
                        detailRemove = details.Where(p => repeatitemNames.Contains(p.Name) && !repeatitemItemIds.Contains(p.Id)).ToList();
                    }
                    detailRemove.ForEach(p =>
                    {
                        details.Remove(p);
                    });
                }
                // Item rows are added without the name check that the category and model rows get
                // below.
                standardDetailList.AddRange(details);
            }
            if (bill.CategoryStandardId.HasValue)
            {
                var db = Query<CategoryInspectionDetail>().Where(a => a.CategoryInspectionId == bill.CategoryStandardId
                                                                  && a.InspectionModeId == bill.InspectionModeId
                                                                  && a.EffectiveStartTime <= DateTime.Today.AddDays(1).AddMilliseconds(-1) && (a.EffectiveEndTime >= DateTime.Today || a.EffectiveEndTime == null)).ToList();
                // A category row is added only when no collected row has the same Name and
                // CheckTag. This lets item-level standards take priority over category-level ones.
                standardDetailList.AddRange(db.Where(cate => !standardDetailList.Any(stand => stand.Name == cate.Name && stand.CheckTag == cate.CheckTag)));
            }
            if (bill.ModelStandardId.HasValue)
            {
                var details = Query<ModelInspectionStandardDetail>().Where(a => a.ItemInspectionId == bill.ModelStandardId
                                                            && a.InspectionModeId == bill.InspectionModeId
                                                            && a.EffectiveStartTime <= DateTime.Today.AddDays(1).AddMilliseconds(-1) && (a.EffectiveEndTime >= DateTime.Today || a.EffectiveEndTime == null)).ToList();
                // Pruning for model rows works like the item branch, but each repeated (Name,
                // ProcessId) group is first tested on its own to decide whether it takes part.
                if (details.GroupBy(p => new {p.Name,p.ProcessId}).Count() > 1)
                {
                    List<ModelInspectionStandardDetail> detailRemove = new List<ModelInspectionStandardDetail>();
                    if (isAustralia && isMega)
                    {
                        var nameList = details.GroupBy(p => new { p.Name, p.ProcessId }).Where(p => p.Count() > 1).Select(p => new { p.Key.Name,p.Key.ProcessId }).ToList();
                        // dic marks each repeated group by whether it holds a row that is both
                        // IsAustralia and UacCustomer true. Only groups marked true have their
                        // other rows pruned.
                        var dic = details.GroupBy(p => new { p.Name, p.ProcessId }).Where(p => p.Count() > 1).ToDictionary(p => new { p.Key.Name, p.Key.ProcessId }, m => m.Where(k => k.IsAustralia && k.UacCustomer == true).Count() > 0);

                        var itemNames = nameList.Select(m => m.Name).ToList();
                        var processIdList = nameList.Select(m => m.ProcessId).ToList();
                        // For groups that fail the test, the name and the process id are each
                        // removed once from their own lists. With repeated pairs (A,1) and (B,2)
                        // where (A,1) fails, the lists become [B] and [2].
                        foreach ( var item in dic)
                        {
                            if (item.Value == false)
                            {
                                itemNames.Remove(item.Key.Name);
                                processIdList.Remove(item.Key.ProcessId);
                            }
                        }
                        // Within the remaining groups, rows that are neither IsAustralia nor
                        // flagged with UacCustomer true (exactly false) are removed.
                        detailRemove = details.Where(p => itemNames.Contains(p.Name) && processIdList.Contains(p.ProcessId) && !p.IsAustralia && p.UacCustomer == false).ToList();

                    }
                    else if (isMega && !isAustralia)
                    {
                        var nameList = details.GroupBy(p => new { p.Name, p.ProcessId }).Where(p => p.Count() > 1).Select(p => new { p.Key.Name, p.Key.ProcessId }).ToList();
                        // With isMega only, a repeated group qualifies when some row has
                        // UacCustomer true. In qualifying groups, rows with UacCustomer false or
                        // null are removed below.
                        var dic = details.GroupBy(p => new { p.Name, p.ProcessId }).Where(p => p.Count() > 1).ToDictionary(p => new { p.Key.Name, p.Key.ProcessId }, m => m.Where(k => k.UacCustomer == true).Count() > 0);

                        var itemNames = nameList.Select(m => m.Name).ToList();
                        var processIdList = nameList.Select(m => m.ProcessId).ToList();
                        foreach (var item in dic)
                        {
                            if (item.Value == false)
                            {
                                itemNames.Remove(item.Key.Name);
                                processIdList.Remove(item.Key.ProcessId);
                            }
                        }

                        detailRemove = details.Where(p => itemNames.Contains(p.Name) && processIdList.Contains(p.ProcessId) && (p.UacCustomer == false || p.UacCustomer == null )).ToList();
                    }
                    else if (!isMega && isAustralia)
                    {
                        var nameList =details.GroupBy(p => new { p.Name, p.ProcessId }).Where(p => p.Count()>1).Select(p => new { p.Key.Name, p.Key.ProcessId}).ToList(); ;
                        // With isAustralia only, a repeated group qualifies when it contains an
                        // IsAustralia row. In qualifying groups, all non-IsAustralia rows are
                        // removed below.
                        var dic = details.GroupBy(p => new { p.Name, p.ProcessId }).Where(p => p.Count() > 1).ToDictionary(p => new { p.Key.Name, p.Key.ProcessId}, m => m.Where(k => k.IsAustralia).Count() > 0) ;

                        var itemNames = nameList.Select(m => m.Name).ToList();
                        var processIdList = nameList.Select(m => m.ProcessId).ToList();
                        foreach (var item in dic)
                        {
                            if (item.Value == false)
                            {
                                itemNames.Remove(item.Key.Name);
                                processIdList.Remove(item.Key.ProcessId);
                            }
                        }
                        detailRemove = details.Where(p => itemNames.Contains(p.Name) && processIdList.Contains(p.ProcessId) && !p.IsAustralia).ToList();
                    }
                    // Same fallback as for item rows: each repeated (Name, ProcessId) group keeps
                    // only its highest Id.
                    if (detailRemove.Count == 0) //如果条件都不满足
                    {
                        var repeatitems = details.GroupBy(p => new { p.Name, p.ProcessId }).Where(p => p.Count() > 1).Select(p => new { p.Key, MaxDetailId = p.Max(t => t.Id) }).ToList();
                        var repeatitemNames = repeatitems.Select(p => p.Key.Name).ToList();
                        var repeatitemItemIds = repeatitems.Select(p => p.MaxDetailId).ToList();
                        detailRemove = details.Where(p => repeatitemNames.Contains(p.Name) && !repeatitemItemIds.Contains(p.Id)).ToList();
                    }
                    detailRemove.ForEach(p =>
                    {
                        details.Remove(p);
                    });
                }
                // A model row is added only when no collected row has the same Name, ProcessId and
                // CheckTag.
                standardDetailList.AddRange(details.Where(cate => !standardDetailList.Any(stand => stand.Name == cate.Name && stand.ProcessId == cate.ProcessId && stand.CheckTag == cate.CheckTag)));
            }
            return standardDetailList;
        }

        /// <summary>
        /// 获取单据明细项目
        /// </summary>
        protected virtual BillBase GetBillDetail(BillBase bill)
        {
            // Rebuilds the bill's detail rows from its current standards, one new detail per
            // standard item.
            if (bill == null)
            {
                throw new ArgumentNullException(nameof(bill));
            }

            // Clearing first makes a second call replace the details rather than append
            // duplicates.
            bill.BillDetails.Clear();
            // Calls the virtual one-argument overload, so a derived controller can pick the flag
            // variant it needs.
            var standardDetailList = GetStandardDetails(bill); 

            //加载抽样信息
            LoadSamplingInfo(standardDetailList);

            // Sampling info is loaded before this check, and the check runs before any detail is
            // built. A bill with no matching standard items fails with its number and item name.
            if (standardDetailList.Count < 1)
            {
                throw new ValidationException("{0}单据{1}物料未找到检验项目，请检查".L10nFormat(bill.No, bill.Item.Name));
            }

            standardDetailList.ForEach(a =>
            {
                // The detail's entity type comes from the bill's own detail list. The parent is
                // set before FillBillDetail because CalcAql reads the bill quantity through
                // FindParentEntity.
                var tmp = RepositoryFactory.Find(bill.BillDetails.EntityType).New() as BillDetailBase;
                tmp.SetParentEntity(bill);
                FillBillDetail(tmp, a);
                bill.BillDetails.Add(tmp);
            });

            return bill;
        }

        /// <summary>
        /// Loads all referenced sampling steps in one query and their AQL entries in a second
        /// query, then attaches them through LoadProperty. Later code can then read
        /// std.SamplingStep and step.SamplingAql without further queries.
        /// </summary>
        private void LoadSamplingInfo(IList<InspectionStandardDetailBase> standardDetailList)
        {
            var samplingStepIdList = standardDetailList.Where(p => p.SamplingStepId.HasValue).Select(p => p.SamplingStepId.Value).Distinct().ToList();
            if (samplingStepIdList?.Count > 0)
            {
                var samplingStepList = Query<SamplingStep>().Where(samplingStepIdList.CreateContainsExpression<SamplingStep>("x", "Id")).Distinct().ToList();
                Check.NotNullOrEmpty(samplingStepList, "抽样过程".L10N());
                var samlingAqlList = samplingStepList.Where(p => p.SamplingAqlId.HasValue).Select(p => p.SamplingAqlId.Value).ToList();
                if (samlingAqlList?.Count > 0)
                {
                    var samlingAql = Query<SamplingAql>().Where(samlingAqlList.CreateContainsExpression<SamplingAql>("x", "Id")).Distinct().ToList();
                    Check.NotNullOrEmpty(samlingAql, "抽样AQL".L10N());
                    samplingStepList.ForEach(step =>
                    {
                        if (step.SamplingAqlId.HasValue)
                        {
                            // An AQL id with no matching row attaches null. CalcAql later rejects
                            // a Plan step whose SamplingAql is null.
                            var aql = samlingAql.FirstOrDefault(p => p.Id == step.SamplingAqlId.Value);
                            step.LoadProperty(SamplingStep.SamplingAqlProperty, aql);
                        }
                    });
                }
                standardDetailList.ForEach(std =>
                {
                    if (std.SamplingStepId.HasValue)
                    {
                        // A missing step attaches null here, and FillBillDetail then throws for
                        // that standard item.
                        var fst = samplingStepList.FirstOrDefault(p => p.Id == std.SamplingStepId.Value);
                        std.LoadProperty(InspectionStandardDetailBase.SamplingStepProperty, fst);
                    }
                });
            }
        }

        /// <summary>
        /// 填充单据明细
        /// </summary>
        protected virtual void FillBillDetail(BillDetailCore billDtlCore, InspectionStandardDetailBase stdDetail)
        {
            // Copies the standard item's limits, tags and descriptive fields onto the new detail,
            // then sizes its sample. A standard item without a loaded sampling step is rejected
            // before anything is written.
            if (stdDetail.SamplingStep == null)
            {
                throw new ValidationException("{0}检验项目未设置抽样过程，请检查".L10nFormat(stdDetail.Name));
            }
            var billDtl = billDtlCore as BillDetailBase;
            billDtl.GenerateId();
            billDtl.InspectItemName = stdDetail.Name;
            billDtl.InspectItemClasses = stdDetail.Category;
            billDtl.TestTool = stdDetail.TestTool;
            billDtl.InspectionBasis = stdDetail.InspectionBasis;
            billDtl.CheckTag = stdDetail.CheckTag;
            billDtl.LimitLowCompare = stdDetail.LimitLowCompare;
            billDtl.LimitMaxCompare = stdDetail.LimitMaxCompare;
            billDtl.LimitLow = stdDetail.LimitLow;
            billDtl.LimitMax = stdDetail.LimitMax;
            billDtl.TechnicalRequirements = stdDetail.TechnicalRequirements;
            billDtl.IsSuitable = stdDetail.IsSuitable;
            billDtl.StandardInspectItemId = stdDetail.Id;
            billDtl.UnitId = stdDetail.UnitId;
            billDtl.DefectGrade = stdDetail.DefectGrade;
            billDtl.SamplingStepId = stdDetail.SamplingStepId.Value;
            // The parent bill must already be set. A null quantity becomes 0, and every sampling
            // path then throws because the quantity must be greater than 0.
            var bill = billDtl.FindParentEntity() as BillBase;
            CalcAql(billDtl,stdDetail.SamplingStep, bill.Qty.GetValueOrDefault());
        }

        /// <summary>
        /// 计算AQL
        /// </summary>
        protected virtual void CalcAql(BillDetailCore billDtl, SamplingStep samplingStep, decimal qty)
        {
            // ac1Default is used twice: as the offset in Ac = Re - 1 for percentage-based full
            // inspection, and as Re in the one-sample fallback at the end.
            int ac1Default = 1;
            //新批抽样模式为单次抽样
            var mode = GetInitSampMode();
            billDtl.SamplingMode = mode;
            var initStep = samplingStep;
            // The base stringency is taken from the configured step before any stage record can
            // swap in another step.
            var baseStringency = GetBeginStringency(initStep);
            CurrentStageRecord stageRecord = null;
            billDtl.SamplingStepId = initStep.Id;
            // The step must be loaded on the detail before GetItemStageRecord runs, because that
            // call reads detail.SamplingStep.TransferRuleId.
            billDtl.LoadProperty(BillDetailCore.SamplingStepProperty, initStep);
            if (initStep.TransferRule != null)
            {
                billDtl.TransferRuleId = initStep.TransferRuleId;
                var beginStage = GetBeginStage(initStep.TransferRule);
                billDtl.TransferRuleDtlId = beginStage?.Id;
                stageRecord = GetItemStageRecord(billDtl);
                // A stored stage record for this item and standard continues the transfer rule
                // from where it stopped. It overrides the step, rule, stage, stringency and AQL,
                // and loads the recorded step when it differs so the switch below uses that step.
                if (stageRecord != null)
                {
                    billDtl.SamplingStepId = stageRecord.SamplingStepId;
                    billDtl.TransferRuleId = stageRecord.TransferRuleId;
                    billDtl.TransferRuleDtlId = stageRecord.TransferRuleDetailId;
                    billDtl.Stringency = stageRecord.Stringency;
                    billDtl.Aql = stageRecord.Aql;
                    if (initStep.Id != stageRecord.SamplingStepId)
                        initStep = this.GetById<SamplingStep>(stageRecord.SamplingStepId);
                }
            }

            switch (initStep.SamplingMethod)
            {
                // Plan: the stringency comes from the stage record when there is one, otherwise
                // from the rule's starting stage or the step's AQL. The AQL value always comes
                // from the step's AQL entry, replacing any value copied from the stage record.
                case SamplingMethod.Plan:
                    //取转移规则起始阶段抽样严格度
                    billDtl.Stringency = billDtl.Stringency ?? baseStringency;
                    //AQL
                    if (initStep.SamplingAql == null)
                        throw new ValidationException("抽样过程{0}对应的抽样方案已被删除，请检查并重新维护".L10nFormat(initStep.Code));
                    billDtl.Aql = initStep.SamplingAql.Aql;
                    var aqlVal = GetSamplingValue(initStep, qty, billDtl.Stringency.Value);
                    if (aqlVal != null)
                    {
                        //抽样数量
                        billDtl.SamplingQty = Math.Min(aqlVal.SampQty, qty);
                        //合格判定数（AC）/不合格判定数（RE）
                        billDtl.Ac = aqlVal.AC;
                        // The sample size is capped at the lot size, for example a plan sample of
                        // 13 on a lot of 8 gives 8.
                        billDtl.Re = aqlVal.RE;
                        if (aqlVal.Id != 0)
                        {
                            var originalPlan = initStep.SamplingAql.SamplingPlan;
                            if (originalPlan == null)
                                return;
                            // AC1 is the AC of the next lower AQL at Normal stringency in the same
                            // plan, read from the row with the same MinLotSize. With a current AQL
                            // of 1.0 and Normal entries 0.65 and 0.4, the 0.65 entry is used. Each
                            // early return below leaves AC1 unset and also skips the one-sample
                            // fallback at the end.
                            var originalAql = originalPlan.SampAqlList.Where(p => p.Aql < aqlVal.SamplingAql.Aql && p.Stringency == InspStringency.Normal).OrderByDescending(p => p.Aql).FirstOrDefault();
                            if (originalAql == null)
                                return;
                            var originalSampleVal = originalAql.SampleValList.FirstOrDefault(p => p.MinLotSize == aqlVal.MinLotSize);
                            if (originalSampleVal == null)
                                return;
                            aqlVal.AC1 = originalSampleVal.AC;
                            billDtl.AC1 = aqlVal.AC1;
                        }
                    }
                    break;
                case SamplingMethod.Full:
                    billDtl.SamplingQty = CalcSampQty(initStep, qty);
                    if (initStep.RefuseInspFailScale == null)
                    {
                        // Full inspection with no reject percentage sets Ac to the sample size and
                        // Re to one more, so the count of defects can never reach Re.
                        billDtl.Ac = billDtl.SamplingQty;
                        billDtl.Re = billDtl.SamplingQty + 1;
                    }
                    else
                    {
                        // RefuseInspFailScale is a percentage of the sample, rounded up. With 10
                        // and a sample of 25, Re = ceil(2.5) = 3 and Ac = 2.
                        billDtl.Re = Math.Ceiling(initStep.RefuseInspFailScale.Value * 0.01m * billDtl.SamplingQty);
                        billDtl.Ac = (decimal)billDtl.Re - ac1Default;
                    }
                    break;
                default:
                    // Percent, Fixed and any other method use the step's own Ac and Re. Both must
                    // be set, or .Value throws.
                    billDtl.SamplingQty = CalcSampQty(initStep, qty);
                    billDtl.Ac = initStep.Ac.Value;
                    billDtl.Re = initStep.Re.Value;
                    break;
            }
            // Fallback for a sample size below 1: one sample, accept on 0 defects, reject on 1.
            if (billDtl.SamplingQty < 1)
            {
                billDtl.SamplingQty = 1;
                billDtl.Ac = 0;
                billDtl.Re = ac1Default;
            }
        }

        /// <summary>
        /// Returns the sample size for methods other than Plan, never more than the lot. Plan
        /// returns 0 because its size comes from GetSamplingValue.
        /// </summary>
        private decimal CalcSampQty(SamplingStep samlingStep, decimal docQty)
        {
            if (docQty <= 0)
                throw new ValidationException("单据检验数量须大于0");

            decimal sampQty= 0;
            switch (samlingStep.SamplingMethod)
            {
                case SamplingMethod.Plan:
                    break;
                case SamplingMethod.Percent:
                    // SampleQty is used as a fraction and rounded half away from zero. A lot of 25
                    // with 0.1 gives 2.5, which rounds to 3, and any result under 1 is raised to
                    // 1.
                    sampQty = Convert.ToInt32(Math.Round(docQty * samlingStep.SampleQty.Value,0, MidpointRounding.AwayFromZero));
                    if (sampQty < 1) sampQty = 1;
                    break;
                case SamplingMethod.Fixed:
                    sampQty = samlingStep.SampleQty.Value;
                    break;
                case SamplingMethod.Full:
                    sampQty = docQty;
                    break;
            }
            return sampQty > docQty ? docQty : sampQty;
        }

        /// <summary>
        /// Picks the plan row whose lot-size range covers the quantity, at the requested
        /// stringency. A lot of 1 gets a fixed one-sample value with Ac 0 and Re 1, and no table
        /// lookup.
        /// </summary>
        private SamplingValue GetSamplingValue(SamplingStep samlingStep, decimal docQty,InspStringency stringency)
        {
            if (docQty <= 0)
                throw new ValidationException("单据检验数量须大于0".L10N());
            if (samlingStep.SamplingMethod != SamplingMethod.Plan)
                throw new ValidationException("抽样方式不是抽样方案".L10N());
            if (docQty == 1)
            {
                return new SamplingValue() { AC = 0, RE = 1 ,SampQty = 1};
            }
            else
            {
                if (samlingStep.SamplingAql == null)
                    throw new ValidationException("抽样AQL未定义".L10N());
                var nowtAql = samlingStep.SamplingAql;
                if (nowtAql != null)
                {
                    // This is the row of the step's own AQL entry whose MinLotSize to MaxLotSize
                    // range includes the quantity.
                    var nowtSamplingValue = nowtAql.SampleValList.FirstOrDefault(f => f.MinLotSize <= docQty && f.MaxLotSize >= docQty);
                    if (samlingStep.SamplingAql.Stringency != stringency)
                    {
                        // When the required stringency differs from the step's, the sibling entry
                        // in the same plan with that stringency, the same AQL value and the same
                        // sampling mode is used instead.
                        var expectAql = samlingStep.SamplingAql.SamplingPlan.SampAqlList.FirstOrDefault(a => a.Stringency == stringency  && a.Aql == samlingStep.SamplingAql.Aql && a.SamplingMode == samlingStep.SamplingAql.SamplingMode);
                        if (expectAql != null && nowtSamplingValue != null)
                        {
                            //向上找方案
                            var sampleVal = expectAql.SampleValList.FirstOrDefault(f => f.MinLotSize <= docQty && f.MaxLotSize >= docQty);
                            if (sampleVal != null)
                                return sampleVal;
                            //向下找方案
                            sampleVal = expectAql.SampleValList.FirstOrDefault(f => f.MinLotSize <= docQty);
                            // If no range covers the quantity, the first row in list order with
                            // MinLotSize at or below it is used. The result may still be null.
                            return sampleVal != null ? sampleVal : null;
                        }
                    }
                    else
                    {
                        if (nowtSamplingValue != null)
                            return nowtSamplingValue;
                        //向下找抽样值
                        nowtSamplingValue = samlingStep.SamplingAql.SampleValList.FirstOrDefault(f => f.MinLotSize <= docQty);
                        // Same-stringency path: the covering row if there is one, otherwise the
                        // first row in list order starting at or below the quantity, which may be
                        // null.
                        return nowtSamplingValue != null ? nowtSamplingValue : null;
                    }
                }
                // Reached only when the stringency differs and either the sibling AQL entry or the
                // covering row of the step's own entry is missing.
                throw new ValidationException("抽样过程【({0}){1}】,抽样方案【{2}】,严格度【{3}】AQL【{4}】未设置".L10nFormat(samlingStep.Code, samlingStep.Description, samlingStep.SamplingPlan.Code, samlingStep.SamplingAql.Stringency.ToLabel(), samlingStep.SamplingAql.Aql));
            }
        }

        /// <summary>
        /// 初始化严格度：有转移规则取转移规则起始阶段，没有则取初始严格度
        /// </summary>
        public virtual InspStringency GetBeginStringency(SamplingStep samlingStep)
        {
            // Steps that do not use a plan always start at Normal. Plan steps take the starting
            // stage's stringency when the rule sets one, otherwise their AQL entry's stringency.
            if (samlingStep.SamplingMethod != SamplingMethod.Plan)
                return InspStringency.Normal;
            if (samlingStep.TransferRuleId != null)
            {
                var beginStage = GetBeginStage(samlingStep.TransferRule);
                if (beginStage.Stringency != null)
                    return beginStage.Stringency.Value;
                else
                    return samlingStep.SamplingAql.Stringency;
            }
            else
            {
                return samlingStep.SamplingAql.Stringency;
            }
        }

        /// <summary>
        /// 获取转移规则的初始阶段
        /// </summary>
        private TransferRuleDetail GetBeginStage(TransferRule transferRule)
        {
            // The first detail flagged IsBeginStage is the starting stage. A rule with no such
            // detail throws, so callers never receive null.
            var beginStage = transferRule.TransferRuleDetailList.FirstOrDefault(f => f.IsBeginStage == true);
            if (beginStage == null)
                throw new ValidationException("转移规则：\"{0}\"未设置初始阶段".L10nFormat(transferRule.Code));
            else
                return beginStage;
        }

        private SamplingMode GetInitSampMode()
        {
            return SamplingMode.SingleSample;
        }

        /// <summary>
        /// Looks up the current stage for this bill's context source, item, inspection type,
        /// standard item, step and rule. It needs a parent bill, a SamplingStepId and a loaded step
        /// with a TransferRuleId.
        /// </summary>
        public virtual CurrentStageRecord GetItemStageRecord(BillDetailCore detail)
        {
            var bill = detail.FindParentEntity() as BillBase;
            return this.Resolve<StageRecordController>().GetItemStageRecord(bill.ContextSourceId, bill.ItemId, bill.InspectionType, detail.StandardInspectItemId, detail.SamplingStepId.Value, detail.SamplingStep.TransferRuleId.Value);
        }

        public virtual void RecordRuleStage(BillBase bill)
        {
            if (bill == null)
            {
                throw new ArgumentNullException(nameof(bill));
            }
            if (bill.BillDetails == null || bill.BillDetails.Count == 0)
            {
                throw new ValidationException("单据明细项目不能为空".L10N());
            }

            var repo = bill.GetRepository() as EntityRepository;
            // The stage date is the inspection end, then the inspection start, then the database's
            // current time.
            var inspecDate = bill.InspectDateEnd ?? bill.InspectDateBegin ?? repo.GetDbTime();
            foreach (BillDetailBase detail in bill.BillDetails)
            {
                RecordStageByItem(bill, detail, inspecDate);
            }
        }

        protected virtual void RecordStageByItem(BillBase bill, BillDetailBase billDetail, DateTime inspecDate)
        {
            // Disabled details and details without a transfer rule take no part in stage
            // recording.
            if (!billDetail.IsEnable || !billDetail.TransferRuleId.HasValue)
                return;
            // A fresh bill DTO is built for each detail, and the strategy receives only the fields
            // these two builders set.
            StageRecordsBillDto billDto = GenerateStageRecordBill(bill);
            StageRecordsBillDetailDto billDtlDto = GenerateStageRecordBillDetail(billDto, billDetail);
            new RecordRuleStrategy(billDtlDto, inspecDate).RecordTo();
        }

        protected virtual StageRecordsBillDto GenerateStageRecordBill(BillBase bill)
        {
            var billDetailDto = new StageRecordsBillDto()
            {
                Id = bill.Id,
                ContextSourceId=bill.ContextSourceId,
                CreateDate = bill.CreateDate,
                InspectDateBegin = bill.InspectDateBegin,
                InspectDateEnd = bill.InspectDateEnd,
                InspectionType = bill.InspectionType,
                ItemId = bill.ItemId,
                No = bill.No
            };
            return billDetailDto;
        }

        /// <summary>
        /// Carries the sampling outcome (Ac, AC1, Re, AQL, stringency, defect count, result) and
        /// the rule stage that the recorder needs, linked back to the bill DTO.
        /// </summary>
        protected virtual StageRecordsBillDetailDto GenerateStageRecordBillDetail(StageRecordsBillDto bill, BillDetailBase detail)
        {
            var billDetailDto = new StageRecordsBillDetailDto()
            {
                TransferRuleId = detail.TransferRuleId,
                Bill = bill,
                SamplingStepId = detail.SamplingStepId,
                InspectionResult = detail.InspectionResult,
                Id = detail.Id,
                Ac = detail.Ac,
                AC1 = detail.AC1,
                Re = detail.Re,
                Aql = detail.Aql,
                DefectQty = detail.DefectQty,
                InspectItemName = detail.InspectItemName,
                StandardInspectItemId = detail.StandardInspectItemId,
                Stringency = detail.Stringency,
                TransferRuleDtl = detail.TransferRuleDtl,
            };
            return billDetailDto;
        }

        [IgnoreProxy]
        public virtual bool MatchInspectValueResult(TestValueBase value, BillDetailBase detail)
        {
            // A test value with no reading counts as a match, so blank points never fail a detail.
            if (value == null) throw new ArgumentNullException(nameof(value));
            if (!value.CheckValue.HasValue)
                return true;
            return MatchInspectValueResult(value.CheckValue, detail);
        }

        [IgnoreProxy]
        public virtual bool MatchInspectValueResult(decimal? checkValue, BillDetailBase detail)
        {
            var compareMaxResult = true;
            var compareMinResult = true;

            if (detail.LimitMaxCompare.HasValue)
            {
                compareMaxResult =  detail.LimitMaxCompare == CompareType.LessThan ? checkValue < detail.LimitMax : checkValue <= detail.LimitMax;
            }
            if (detail.LimitLowCompare.HasValue)
            {
                compareMinResult = detail.LimitLowCompare == CompareType.GreaterThan ? checkValue > detail.LimitLow : checkValue >= detail.LimitLow;
            }

            return compareMaxResult && compareMinResult;
        }

        public virtual int GetMergeBillsDays(Type type)
        {
            // The config is looked up per controller type, and a missing entry throws.
            var config = ConfigService.GetConfig(new MergeBillsDayConfig(), type);
            if (config == null)
                throw new ValidationException("未找到{0}的合并单据跨越天数配置项,请检查配置".L10nFormat(type.Name));
            return config.Days;
        }

        /// <summary>
        /// 获取一年中的第几周
        /// </summary>
        /// <param name="dt">The time to check</param>
        /// <returns>the index of week</returns>
        public virtual int GetWeekOfYear(DateTime dt)
        {
            // 声明一个日历类，
            GregorianCalendar gc = new GregorianCalendar();
            // With FirstDay and Monday, 1 January is always in week 1 and each Monday starts a new
            // week. If 1 January is a Sunday, 2 January is already in week 2.
            int weekOfYear = gc.GetWeekOfYear(dt, CalendarWeekRule.FirstDay, DayOfWeek.Monday);

            return weekOfYear;
        }

        public virtual TestValueBase SaveTestValue(TestValueBase value, BillDetailBase parentEntity)
        {
            using (var tran = DbAccesserFactory.TransactionScope(QmsEntityDataProvider.ConnectionStringName))
            {
                value.GenerateId();
                value.SetParentEntity(parentEntity);
                RepositoryFactory.Save(value);
                // The index check runs after the save but before Complete, so an index above the
                // sample size throws and the scope is not completed.
                if (value.Index > parentEntity.SamplingQty)
                {
                    throw new ValidationException("测试值数量不能大于样本数数量".L10N());
                }
                tran.Complete();
            }

            return value;
        }

        public virtual List<TestValueBase> SaveTestValues(List<TestValueBase> values)
        {
            List<TestValueBase> results = new List<TestValueBase>();
            foreach (var item in values)
            {
                var tp = item.GetType();
                var target = tp.Assembly.CreateInstance(tp.FullName) as TestValueBase;
                results.Add(target);
            }

            return results;
        }

        /// <summary>
        /// 获取 detail 在 details 列表中的索引链（按 CheckTag 过滤）。
        /// </summary>
        /// <param name="detail">查找项</param>
        /// <param name="details">要查找的列表</param>
        /// <param name="checkTag">按检验类型过滤，为空时不过滤</param>
        public virtual int IndexOfDetails(BillDetailBase detail, IEnumerable<BillDetailBase> details, CheckTag? checkTag = null)
        {
            // Returns the detail's 1-based position among details that have the given CheckTag, or
            // among all details when no tag is given. With tags [Multi, Single, Multi] and the
            // third detail under Multi, the result is 2. A detail that is missing or filtered out
            // gives 0.
            List<BillDetailBase> filteredDetails = null;
            if (checkTag.HasValue)
            {
                filteredDetails = details.Where(p => p.CheckTag == checkTag).ToList();
            }
            else
            {
                filteredDetails = details.ToList();
            }
            // The lookup by Id finds the list's own instance, so a different object with the same
            // Id is still located.
            var item = details.FirstOrDefault(p => p.Id == detail.Id);
            return filteredDetails.IndexOf(item) + 1;
        }

        /// <summary>
        /// 获取指标
        /// </summary>
        /// <param name="code">指标编码</param>
        /// <param name="date">指标年月</param>
        public virtual QuotaTargetDetail GetQuotaTargetSetting(string code, string name, InspBillRateDateType date)
        {
            // Finds the first active quota row for the setting with this code and name in the
            // given year. When date.Month is set, the month must match too. Returns null if none
            // matches.
            var queryer = Query<QuotaTargetDetail>()
                .Join<QuotaTargetSetting>((a, b) => a.QuotaTargetSettingId == b.Id);
            if (!date.Month.HasValue)
                queryer.Where<QuotaTargetSetting>((a, b) => a.Year == date.Year && b.Code == code && b.Name == name && a.State == DataState.Active);
            else
                queryer.Where<QuotaTargetSetting>((a, b) => a.Year == date.Year && a.Month == date.Month && b.Code == code && b.Name == name && a.State == DataState.Active);
            return queryer.FirstOrDefault();
        }
        protected virtual List<DefectInfo> TransferToDefectInfoList(EntityList<Defect> defectList)
        {
            var defectInfoList = new List<DefectInfo>();
            foreach (var item in defectList)
            {
                // Keeps only the first entry per defect id, so a defect listed twice appears once.
                if (defectInfoList.All(p => p.DefectId != item.Id))
                    defectInfoList.Add(new DefectInfo
                    {
                        DefectId = item.Id,
                        DefectLevel = item.DefectLevel,
                        QualityType = EnumViewModel.EnumToLabel(item.QualityType)
                    });
            }
            return defectInfoList;
        }

        protected virtual Defect GetHighLevelDefect(EntityList<Defect> defectList)
        {
            Defect first = null;
            // The running maximum starts at the lowest severity and is replaced only by a strictly
            // higher one. Ties keep the earlier defect, and if none is higher the first defect is
            // returned.
            if (defectList.IsNullOrEmpty())
            {
                throw new ValidationException("缺陷清单为空，不能计算最高等级缺陷".L10N());
            }
            first = defectList.First();

            DefectSeverity maxDefectSeverity = DefectSeverityHelper.LowestDefectSeverity;
            foreach (Defect defect in defectList)
            {
                var tempDefectSeverity = defect.DefectSeverity;
                if (DefectSeverityHelper.IsHigherThan(tempDefectSeverity, maxDefectSeverity))
                {
                    maxDefectSeverity = tempDefectSeverity;
                    first = defect;
                }
            }
            if (first == null) throw new ValidationException("该单据中缺陷等级最高的检验项目未维护缺陷".L10N());
            return first;
        }

        protected virtual void SetInitStandardVer(BillBase bill, double? customerId = null, bool isAustralia = false)
        {
            // The item must have a quality-group category, which feeds the category-standard
            // lookup.
            var itemCategory = this.Resolve<ItemController>().GetQualityCategory(bill.ItemId, CategoryType.QualityGroup);

            if (itemCategory == null || itemCategory.ItemCategory == null) throw new ValidationException("产品{0}[{1}]尚未维护质量分类".L10nFormat(bill.Item.Code, bill.Item.Name));

            var controller = this.Resolve<StandardsController>();
            // Each of the three standards may be missing, and its id and version are then set to
            // null. Only a bill with none of the three fails.
            var itemStandard = controller.GetHighestVersionDoc(bill.ItemId, bill.InspectionType, customerId, null, false, isAustralia);
            var categoryStandard = controller.GetHighestCategoryVersionDoc(itemCategory.ItemCategoryId.Value, bill.InspectionType, customerId);
            var modelStandard = controller.GetModelVersionDoc(bill.InspectionType, customerId, bill.SilkModel, bill.UacCustomer,isAustralia); //获取型号类型的ver
            bill.ItemStandardId = itemStandard?.Id;
            bill.ProductStandardVer = itemStandard?.Version;
            bill.CategoryStandardId = categoryStandard?.Id;
            bill.CategoryStandardVer = categoryStandard?.Version;
            bill.ModelStandardId = modelStandard?.Id;
            bill.ModelStandardVer = modelStandard?.Version;

            if (bill.ItemStandardId == null && bill.CategoryStandardId == null && bill.ModelStandardId == null)
                throw new ValidationException("单据：{0}，未维护{1}标准".L10nFormat(bill.No, EnumViewModel.EnumToLabel(bill.InspectionType)));
        }

        protected virtual CreatePdcaReportEvent CreatePdcaEventInfo(BillBase bill, EntityList<Defect> defectList)
        {
            // The event's defect fields come from the most severe defect. The full defect list is
            // deduplicated by id before it is attached.
            Defect hightDefect = GetHighLevelDefect(defectList);
            var infoModel = TransferToDefectInfoList(defectList);
            return new CreatePdcaReportEvent()
            {
                BillId = bill.Id,
                BillNo = bill.No,
                BatchNo = bill.BatchNo,
                BatchQty = bill.Qty.Value,
                ItemId = bill.ItemId,
                QualityCategoryId = this.Resolve<ItemController>().GetQualityCategory(bill.ItemId, CategoryType.QualityGroup)?.ItemCategoryId,
                DefectId = hightDefect.Id,
                DefectLevel = hightDefect.DefectLevel,
                DefectDescription = bill.InspectionType.ToLabel(),
                InspectionType = bill.InspectionType,
                DefectInfoList = CYVIVO.Common.IEnumerableExtension.DistinctBy(infoModel, item => item.DefectId).ToList()
            };
        }

        public virtual bool HasFailedAuditWorkflowDefinition(InspectionType type, double? itemCategoryId)
        {
            return this.Resolve<IUnqualifiedAuditEventService>().HasFailedAuditWorkflowDefinition(type, itemCategoryId);
        }

        protected virtual void StartFailedAuditWorkFlow(BillBase bill)
        {
            // The workflow is started by the current identity for the bill's existing failed-list
            // audit and its item's quality category.
            var model = new ExecuteWorkflowModel
            {
                BillId = bill.Id,
                BillNo = bill.No,
                InspectionType = bill.InspectionType,
                StarterId = AppRuntime.IdentityId,
                FailedListAuditId = bill.FailedListAuditId,
                QualityCategoryId = this.Resolve<ItemController>().GetQualityCategory(bill.ItemId, CategoryType.QualityGroup)?.ItemCategoryId
            };

            this.Resolve<FailedListAuditController>().ExecuteWorkflow(model);
        }

        protected virtual double AddFailedListAudit(BillBase bill, double? warehouseId = null, double? factoryId = null)
        {
            var itemCategoryId = this.Resolve<ItemController>().GetQualityCategory(bill.ItemId, CategoryType.QualityGroup)?.ItemCategoryId;
            // Checks that a matching audit workflow is defined before creating the record, so no
            // record is written that could not be routed.
            if (!HasFailedAuditWorkflowDefinition(bill.InspectionType, itemCategoryId))
                throw new ValidationException("找不到相关联的工作流定义，无法提交不合格审核。".L10N());

            return this.Resolve<FailedListAuditController>().AddFailedListAuditRecord(bill, warehouseId, factoryId);
        }

        /// <summary>
        /// 保存不合格清单审核处理人的处理结果
        /// </summary>
        protected virtual void SaveAuditOpinion(ProcessingOpinionDoneEvent e, BillBase bill)
        {
            // The bill's FailedListAudit must already be loaded. The decision is stamped with the
            // current identity's employee and the database time.
            bill.FailedListAudit.ProcessMode = e.ProcessMode;
            bill.FailedListAudit.Memo = e.Suggestion;
            bill.FailedListAudit.DecisionPenson = RF.GetById<Employee>(AppRuntime.IdentityId);
            bill.FailedListAudit.DecisionDate = ((EntityRepository)bill.GetRepository()).GetDbTime();
            RepositoryFactory.Save(bill.FailedListAudit);
        }

        /// <summary>
        /// 基于数据库时间返回当前班次
        /// </summary>
        public virtual WorkShift GetShiftByDbTime(BillBase bill)
        {
            var repo = bill.GetRepository() as EntityRepository;
            var dbTime = repo.GetDbTime();
            // The day shift covers 07:00 to 18:59 by database hour, and everything else is night.
            // For example, 19:00 and 06:59 are both night.
            if (dbTime.Hour >= 7 && dbTime.Hour < 19)
                return WorkShift.Day;
            else
                return WorkShift.Night;
        }

        public virtual WorkShift GetShiftByDbTime()
        {
            // The item repository is used here only to read the database time.
            var dbTime = RepositoryFactory.Find<CYVIVO.Items.Item>().GetDbTime();
            if (dbTime.Hour >= 7 && dbTime.Hour < 19)
                return WorkShift.Day;
            else
                return WorkShift.Night;
        }

        /// <summary>
        /// 获取检验方式
        /// </summary>
        public virtual InspectionMode GetInspectionMode(string name)
        {
            // Returns the first mode with this name, or null.
            return Query<InspectionMode>().Where(p => p.Name == name).FirstOrDefault();
        }

        /// <summary>
        /// 获取厂区
        /// </summary>
        public virtual Enterprise GetFactory()
        {
            // Matches the enterprise by the name of the current inventory organisation.
            // AppRuntime.InvOrg must be set, or .Value throws.
            var invOrg = this.Resolve<InvOrgController>().GetByCode(AppRuntime.InvOrg.Value);
            IEntityQueryer<Enterprise> queryer = Query<Enterprise>()
                .Where(p => p.Name == invOrg.Name);
            return queryer.FirstOrDefault();
        }

    }
}
