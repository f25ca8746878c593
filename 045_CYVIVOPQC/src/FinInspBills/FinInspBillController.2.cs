using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Barcodes;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Common.MessageBoxes;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Common.Prints;
using CYVIVO.Context;
using CYVIVO.Core.Common;
using CYVIVO.Core.Exceptions;
using CYVIVO.Core.FeiShu;
using CYVIVO.Core.Inspections;
using CYVIVO.CSM;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.DataAuth;
using CYVIVO.DataSync.DataSyncPush;
using CYVIVO.Defects;
using CYVIVO.Defects.InspectionItems;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.ApiEvent;
using CYVIVO.EventMessages.DataTrace.PushMsg;
using CYVIVO.EventMessages.DataTrace.PushMsg.FinInspBill;
using CYVIVO.EventMessages.ErpUpdaLoad;
using CYVIVO.EventMessages.Messageing;
using CYVIVO.EventMessages.PatrolInspBills;
using CYVIVO.EventMessages.PDCA;
using CYVIVO.EventMessages.PlanOrders;
using CYVIVO.EventMessages.ReportInspBill;
using CYVIVO.Items;
using CYVIVO.Items.Items;
using CYVIVO.MED.Core;
using CYVIVO.MED.Core.CusApi.Factories;
using CYVIVO.MED.Core.Signature;
using CYVIVO.PQC.Common;
using CYVIVO.PQC.Configs;
using CYVIVO.PQC.Reports;
using CYVIVO.QMS;
using CYVIVO.QMS.Common;
using CYVIVO.QMS.InspectionGroups;
using CYVIVO.QMS.SamplingPlans;
using CYVIVO.QMS.Standards;
using CYVIVO.QMS.WorkOrders;
using CYVIVO.Resources;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources.WipResources;
using CYVIVO.Security;
using CYVIVO.Security.Authentication;
using CYVIVO.Services;
using CYVIVO.Signature;
using CYVIVO.Tech.Processs;
using CYVIVO.Utils;
using CYVIVO.WorkFlow.Base;

namespace CYVIVO.PQC.FinInspBills
{
    public class FinInspBillController : BillController, IFinInspBill
    {
        public virtual EntityList<FinInspBill> GetFinInspBills(FinInspBillCriteria criteria, PagingInfo info)
        {
            var query = GetFinInspBillsQuery(criteria);
            return query.ToList(info, new EagerLoadOptions().LoadWithViewProperty());
        }

        public virtual EntityList<FinInspBill> GetByIds(List<double> ids,
            EagerLoadOptions eagerLoadOptions = null)
        {
            var result = new EntityList<FinInspBill>();
            // Ids are queried in batches of 1000 to keep each IN list bounded. Results are
            // appended batch by batch.
            DataProcessEx.SplitDataExecute(ids,
                temIds =>
                {
                    var finInspectBills = Query<FinInspBill>()
                        .Where(t => temIds
                            .Contains(t.Id)).ToList(null,
                            new EagerLoadOptions().LoadWithViewProperty());
                    result.AddRange(finInspectBills);
                }, 1000);
            return result;
        }
        public virtual IEntityQueryer<FinInspBill> GetFinInspBillsQuery(FinInspBillCriteria criteria)
        {
            if (criteria == null)
                throw new ArgumentNullException(nameof(criteria), "查询实体参数不能为空".L10N());
            var query = Query<FinInspBill>().Where(p => p.IsFinInsp == true);
            if (criteria.No.IsNotEmpty())
                query.Where(p => p.No.Contains(criteria.No));
            if (criteria.WorkOrderId.HasValue)
                query.Where(p => p.WorkOrderId == criteria.WorkOrderId);

            // The criteria filter on EmployeeResourceId but read EmployeeResource, so that
            // navigation must be loaded whenever the Id is set.
            if (criteria.EmployeeResourceId != null)
            {
                var resouce = RF.GetById<WipResource>(criteria.EmployeeResource.ResourceId);
                query.Where(p => p.WorkShop.Code == resouce.Code);
            }

            if (criteria.ResourceId.HasValue)
                query.Where(p => p.LineId == criteria.ResourceId);

            if (criteria.ItemId.HasValue)
                query.Where(p => p.ItemId == criteria.ItemId);

            if (criteria.ProcessId.HasValue)
                query.Where(p => p.ProcessId == criteria.ProcessId);

            if (criteria.StationId.HasValue)
                query.Where(p => p.StationId == criteria.StationId);

            if (criteria.InspectionStatus != null)
                query.Where(p => p.InspectionStatus == criteria.InspectionStatus);

            if (criteria.InspectionResult != null)
                query.Where(p => p.InspectionResult == criteria.InspectionResult);

            if (criteria.CreateDate.BeginValue != null)
                query.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue);

            if (criteria.CreateDate.EndValue != null)
                query.Where(p => p.CreateDate <= criteria.CreateDate.EndValue);

            if (criteria.InspectorId != null)
                query.Where(p => p.InspectorId == criteria.InspectorId);

            // The group filter applies only to users who belong to an inspection group. Other
            // users see every final-inspection bill.
            var groupUsers = ((IServiceResolver)AppRuntime.Service).Resolve<InspectionGroupController>().GetInspectionGroups(AppRuntime.IdentityId);
            if (groupUsers != null && groupUsers.Count() > 0)
            {
                QueryByInspectionGroup(ref query, groupUsers, InspectionType.FinalInspection);
            }

            if (criteria.OrderInfoList != null && criteria.OrderInfoList.Count > 0)
                query.OrderBy(criteria.OrderInfoList);

            return query;
        }

        /// <summary>
        /// Limits the query to bills whose item category is linked to an inspection group of the
        /// given type that the current user belongs to. Throws if the user's groups include none of
        /// that type.
        /// </summary>
        private void QueryByInspectionGroup(ref IEntityQueryer<FinInspBill> query, EntityList<InspectGroupUser> groupUsers, InspectionType inspType)
        {
            var groups = groupUsers.Select(f => f.InspectionGroup).Where(f => f.InspectionType == inspType);
            if(groups != null && groups.Count() == 0)
                throw new ValidationException("未找到与当前用户关联的检验类型为[{0}]的检验组".L10nFormat(inspType.ToLabel()));

            var db = query.Join<Item>((bill, it) => bill.ItemId == it.Id)
                .Join<Item, ItemCategoryRelation>((it, icRelation) => it.Id == icRelation.ItemId)
                .Join<ItemCategoryRelation, ItemCategory>((icRelation, category) => icRelation.ItemCategoryId == category.Id)
                .Join<ItemCategory, InspectGroupItemCategory>((category, groupItemRelation) => category.Id == groupItemRelation.ItemCategoryId)
                .Join<InspectGroupItemCategory, InspectionGroup>((groupItemRelation, group) => groupItemRelation.InspectionGroupId == group.Id)
                .Join<InspectionGroup, InspectGroupUser>((group, groupUser) => group.Id == groupUser.InspectionGroupId);
            db.Where((bill, groupUser, group) => groupUser.UsersId == AppRuntime.IdentityId && group.InspectionType == inspType);
        }

        public virtual EntityList<FinInspSampleDetail> GetWritingReportDetails(double sampleId, CheckTag checkTag, List<OrderInfo> sortInfo = null, PagingInfo pagingInfo = null)
        {
            var sampleDetails = Query<FinInspSampleDetail>().Where(p => p.FinInspSampleId == sampleId && p.CheckTag == checkTag);
            var list = sampleDetails.OrderBy(sortInfo).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());

            //缺陷代码，得到所有缺陷描述
            var ids = GetDefectIds(list);
            var defects = ((IServiceResolver)AppRuntime.Service).Resolve<DefectController>().GetDefectList(ids);
            foreach (var detail in list.Where(p => !p.DefectCodes.IsNullOrEmpty()))
            {
                var tempStrs = new List<string>();
                tempStrs.AddRange(detail.DefectCodes.Split(','));
                var tempData = from q in tempStrs
                               select defects.FirstOrDefault(k => k.Id.ToString() == q) into item
                               where item != null
                               select item;
                detail.JoinDefectCodes = string.Join(",", tempData.Select(p => p.Code));
                detail.JoinDefectCodeDescriptions = string.Join(",", tempData.Select(p => p.Description));
            }
            return list;
        }
        public virtual FinInspBill GetFinInspBillById(double id)
        {
            using (DataAuths.LoadAll())
                return RF.GetById<FinInspBill>(id, new EagerLoadOptions().LoadWithViewProperty());
        }

        //从检验详情中得到缺陷代码，并获得所有缺陷代码ID集合
        private List<double> GetDefectIds(IList<FinInspSampleDetail> details)
        {
            var join = new List<string>();

            if (details != null && details.Count > 0)
            {
                foreach (var p in details)
                {
                    if (p == null || p.DefectCodes.IsNullOrEmpty()) continue;
                    var temDestr = p.DefectCodes.Split(',');
                    join = join.Union(temDestr).ToList();
                }
            }

            // Every stored code must parse as a number. Union removes duplicate Ids across
            // details.
            return join.ConvertAll(p => Convert.ToDouble(p));
        }

        //得到成品检验单号
        public virtual string GetFinInspBillNo()
        {
            var ruleSetting = ConfigService.GetConfig<NoConfigValue>(new NoConfig(), typeof(FinInspBill));
            if (ruleSetting == null || ruleSetting.BacodeRule == null)
                throw new ValidationException("未找到成品检验单号生成规则，请检查规则配置".L10N());
            return
                ((IServiceResolver)AppRuntime.Service).Resolve<NumberRuleController>().GenerateSegment(ruleSetting.BacodeRule.Id, 1)
                    .FirstOrDefault();
        }

        //相同工单、相同工序不允许重复添加//判断是否重复权检和已录入
        public virtual bool ValidateSameWoFinInspBill(FinInspBill bill)
        {
            // Counts other bills with the same work order, process and IsFinInsp flag whose result
            // is not Failed. A failed bill does not block a new one.
            return Query<FinInspBill>().Count(s => s.WorkOrderId == (bill.WorkOrderId) && s.ProcessId == (bill.ProcessId) && s.Id != bill.Id
                && (s.InspectionResult != InspectionResult.Failed
            || (s.InspectionResult == null)) && s.IsFinInsp == bill.IsFinInsp) > 0;
        }
        /// <summary>
        /// Builds the check items from the newest item and category standards, then copies the
        /// smallest sample quantity, AQL, Ac and Re across the items onto the bill. Returns null
        /// when the bill has no item.
        /// </summary>
        public virtual FinInspBill GetFinStdDetails(double billId)
        {
            using (var scope = DbAccesserFactory.TransactionScope(PqcEntityDataProvider.ConnectionStringName))
            {
                var bill = GetById<FinInspBill>(billId);
                if (bill.ItemId == 0)
                    return null;
                // A bill that already has a standard and has left Waiting is returned as it is, so
                // started inspections are not rebuilt.
                if ((bill.ItemStandardId != null || bill.CategoryStandardId != null) && bill.InspectionStatus != InspectionStatus.Waiting)
                    return bill;
                //查找出工站所属的SFG
                var category = ((IServiceResolver)AppRuntime.Service).Resolve<ItemController>().GetQualityCategory(bill.ItemId, CategoryType.SFGCategory);
                if (category == null || category.ItemCategory == null)
                {
                    // A bill with no loaded Item returns null quietly. A bill whose item lacks a
                    // quality category raises an error naming the item.
                    if (bill.Item == null)
                        return null;
                    throw new ValidationException(itemNoQuality.L10nFormat(bill.Item.Code, bill.Item.Name));
                }

                var controler = ((IServiceResolver)AppRuntime.Service).Resolve<StandardsController>();
                var standard = controler.GetHighestVersionDoc(bill.ItemId, InspectionType.FinalInspection, default(double?), true);
                var standard1 = controler.ItemGetHighestCategoryVersionDoc(category.ItemCategoryId.Value, InspectionType.FinalInspection, bill.Item,
                    default(double?), bill.IsFinInsp);

                bill.ItemStandardId = standard?.Id;
                bill.ProductStandardVer = standard?.Version;
                bill.CategoryStandardId = standard1?.Id;
                bill.CategoryStandardVer = standard1?.Version;
                // Either the item standard or the category standard is enough. The bill fails only
                // when both are missing.
                if (bill.ItemStandardId == null && bill.CategoryStandardId == null)
                    throw new ValidationException("单据：{0}，未维护{1}标准".L10nFormat(bill.No, EnumViewModel.EnumToLabel(InspectionType.FinalInspection)));

                var datails = BuildFinStdDetails(bill);
                bill.StandardDetails.Clear();
                bill.StandardDetails.AddRange(datails);
                // Min over the details needs at least one element. BuildFinStdDetails throws
                // instead of returning an empty list, so the list is never empty here.
                bill.SampleQty = bill.StandardDetails.Select(p => p.SamplingQty).Min();
                bill.Aql = bill.StandardDetails.Select(p => p.Aql).Min();
                bill.Ac = bill.StandardDetails.Select(p => p.Ac).Min();
                bill.Re = bill.StandardDetails.Select(p => p.Re).Min();
                RepositoryFactory.Save(bill);
                scope.Complete();
                return bill;
            }
        }

        private const string itemNoQuality = "产品{0}[{1}]尚未维护质量分类";

        /// <summary>
        /// Turns standard rows into check items for the bill's process. With no process on the
        /// bill, the processes come from the work order's dispatch. With none found there either,
        /// every standard row is used.
        /// </summary>
        public virtual List<FinStdDetail> BuildFinStdDetails(FinInspBill bill)
        {
            var processId = bill.ProcessId;
            var standardDetails = GetStandardDetails(bill);
            var standardfinDetails = new List<FinStdDetail>();
            var processIds = new List<double>();
            if (processId == null)
            {
                if (bill.WorkOrderId != null)
                {   // 优先从派工得到工序，如果没有再从工单获
                    var temp = ((IServiceResolver)AppRuntime.Service).Resolve<IPatrolInspBillEvent>().GetProcessList(new List<double> { bill.WorkOrderId.Value });
                    if (temp.Count > 0)
                        processIds.AddRange(temp);
                }
            }
            else
            {
                processIds.Add(processId.Value);
            }

            var flagIsNull = processIds.Count < 1;
            foreach (var p in standardDetails)
            {
                // Rows that are neither item nor category details keep -1, which matches no real
                // process id.
                double? tempPid = -1;
                if (p.GetType() == typeof(ItemInspectionStandardDetail))
                    tempPid = (p as ItemInspectionStandardDetail).ProcessId;
                if (p.GetType() == typeof(CategoryInspectionDetail))
                    tempPid = (p as CategoryInspectionDetail).ProcessId;
                if (!flagIsNull && !processIds.Contains(tempPid.Value))
                    continue;

                var detail = RepositoryFactory.Find(bill.StandardDetails.EntityType).New() as FinStdDetail;
                detail.SetParentEntity(bill);
                detail.GenerateId();
                detail.InspectItemClasses = p.Category;
                detail.InspectItemName = p.Name;
                detail.TestTool = p.TestTool;
                detail.CheckTag = p.CheckTag;
                detail.InspectionBasis = p.InspectionBasis;
                detail.DefectGrade = p.DefectGrade;
                detail.TechnicalRequirements = p.TechnicalRequirements;
                detail.IsSuitable = p.IsSuitable;
                detail.LimitLowCompare = p.LimitLowCompare;
                detail.LimitMaxCompare = p.LimitMaxCompare;
                detail.LimitLow = p.LimitLow;
                detail.LimitMax = p.LimitMax;
                detail.Accuracy = p.Accuracy;
                detail.Unit = p.Unit;
                detail.StandardInspectItemId = p.Id;
                // SamplingStepId must be set on the standard row. Bill.Qty must be set too, or
                // building fails.
                detail.SamplingStepId = p.SamplingStepId.Value;
                detail.ProcessId = tempPid;
                // The 100000 offset keeps generated items after any rows that carry their own sort
                // index.
                detail.SortIndex = p.SortIndex + 100000;

                detail.CheckEquipCodes = p.CheckEquipCodes;
                detail.CheckEquipNames = p.CheckEquipNames;

                CalcAql(detail, detail.SamplingStep, bill.Qty ?? throw new ValidationException("单据数量不能为空".L10N()));
                standardfinDetails.Add(detail);
            }

            if (standardfinDetails.Count < 1)
            {
                if (bill.ProcessId != null)
                    throw new ValidationException("{0}单据 {1}产品 {2}工序未找到检验项目，请检查".L10N().FormatArgs(bill.No, bill.Item.Name, bill.Process.Name));
                if (bill.InspectionMode != null)
                    throw new ValidationException("{0}单据 {1}产品 {2}检验方式未找到检验项目，请检查".L10N().FormatArgs(bill.No, bill.Item.Name, bill.InspectionMode.Name));
                throw new ValidationException("{0}单据{1}产品未找到检验项目，请检查".L10N().FormatArgs(bill.No, bill.Item.Name));
            }

            foreach (var detail in standardfinDetails)
            {
                // Only items marked suitable start enabled. Submit checks enabled qualitative
                // items only.
                if (detail.IsSuitable)
                    detail.IsEnable = true;
                else
                    detail.IsEnable = false;
            }

            return standardfinDetails;
        }

        /// <summary>
        /// 判断此工单是否已检验
        /// </summary>
        public virtual EntityList<FinInspBill> FinInspBillHasWO(double workorderId)
        {
            return Query<FinInspBill>().Where(p => p.WorkOrderId == workorderId).ToList();
        }
        /// <summary>
        /// 判断此工序是否已检验
        /// </summary>
        public virtual EntityList<FinInspBill> FinInspBillHasProcess(double processId)
        {
            return Query<FinInspBill>().Where(p => p.ProcessId == processId).ToList();
        }
        /// <summary>
        /// 判断此工站是否已检验
        /// </summary>
        public virtual EntityList<FinInspBill> FinInspBillHasStation(double stationId)
        {
            return Query<FinInspBill>().Where(p => p.StationId == stationId).ToList();
        }
        /// <summary>
        /// 判断此产品是否已检验
        /// </summary>
        public virtual EntityList<FinInspBill> SamplInspBillHasItem(double itemId)
        {
            return Query<FinInspBill>().Where(p => p.ItemId == itemId).ToList();
        }
        /// <summary>
        /// 判断检验方式是否已检验
        /// </summary>
        public virtual bool FinInspBillHasInspectionMode(double modeId)
        {
            var query = Query<FinInspBill>();
            query.Where(p => p.InspectionModeId == modeId);
            return query.Count() > 0;
        }

        public virtual FinInspBill WritingReport(double billId)
        {
            using (var scope = DbAccesserFactory.TransactionScope(PqcEntityDataProvider.ConnectionStringName))
            {
                var bill = GetById<FinInspBill>(billId);
                bill.IsShow = GetFinInspIsShowFillCommand();
                SetInitStandardVer(bill, null, bill.IsFinInsp);
                var standardDetails = GetStandardDetails(bill);
                if (standardDetails.Count < 1)
                {
                    if (bill.ProcessId != null)
                        throw new ValidationException("{0}单据 {1}产品 {2}工序未找到检验项目，请检查".L10N().FormatArgs(bill.No, bill.Item.Name, bill.Process.Name));
                    if (bill.InspectionMode != null)
                        throw new ValidationException("{0}单据 {1}产品 {2}检验方式未找到检验项目，请检查".L10N().FormatArgs(bill.No, bill.Item.Name, bill.InspectionMode.Name));
                    throw new ValidationException("{0}单据{1}产品未找到检验项目，请检查".L10N().FormatArgs(bill.No, bill.Item.Name));
                }

                bill.StandardDetails.Clear();
                bill.StandardDetails.AddRange(BuildFinStdDetails(bill));
                bill.SampleQty = bill.StandardDetails.Select(p => p.SamplingQty).Min();
                bill.Aql = bill.StandardDetails.Select(p => p.Aql).Min();
                bill.Ac = bill.StandardDetails.Select(p => p.Ac).Min();
                bill.Re = bill.StandardDetails.Select(p => p.Re).Min();
                RepositoryFactory.Save(bill);
                scope.Complete();
                return bill;
            }
        }

        public virtual FinInspBill SaveBillMethod(FinInspBill bill)
        {
            bill = GetAllBillInfo(bill);
            if (bill.StandardDetails.Count < 1)
                throw new ValidationException("未找到产品：{0} 对应的检验项目".L10nFormat(bill.Item.Name));
            // Forces every surviving standard detail and sample to be saved. Samples the client
            // marked as changed have IsFill cleared, so an auto-filled sample that is edited by
            // hand counts as manual.
            foreach (var p in bill.StandardDetails)
            {
                if (p.PersistenceStatus != PersistenceStatus.Deleted)
                    p.PersistenceStatus = PersistenceStatus.Modified;
            }
            foreach (var temBillDetail in bill.DetailList)
            {
                if (temBillDetail.PersistenceStatus == PersistenceStatus.Modified)
                    temBillDetail.IsFill = false;
                if (temBillDetail.PersistenceStatus != PersistenceStatus.Deleted)
                    temBillDetail.PersistenceStatus = PersistenceStatus.Modified;
            }

            // The inspector and start time are claimed only on the first save of a waiting bill.
            if (bill.InspectionStatus == InspectionStatus.Waiting)
            {
                bill.InspectionStatus = InspectionStatus.Doing;
                bill.InspectorId = AppRuntime.IdentityId;
                bill.InspectDateBegin = ((EntityRepository)bill.GetRepository()).GetDbTime();
            }
            bill.PersistenceStatus = PersistenceStatus.Modified;
            RepositoryFactory.Save(bill);
            return bill;
        }

        /// <summary>
        /// 将数据库中的StandardDetails以及DetailList与bill中的相互覆盖
        /// </summary>
        /// <param name="bill"></param>
        /// <returns></returns>
        public virtual FinInspBill GetAllBillInfo(FinInspBill bill)
        {
            // Loads the stored bill with both detail levels so that rows the client did not send
            // can be merged back in.
            var findBill = RF.GetById<FinInspBill>(bill.Id, new EagerLoadOptions()
                .LoadWith(FinInspBill.StandardDetailsProperty).LoadWith(FinInspBill.DetailListProperty)
                .LoadWith(FinInspSample.DetailListProperty));
            if (findBill == null)
                return bill;
            // A stored sample is appended only when the incoming bill neither holds it nor marks
            // it deleted. Client deletions therefore stay deleted, and client edits take priority
            // over the stored copy.
            foreach (var srcBillDetail in findBill.DetailList)
            {
                if (bill.DetailList.All(x => x.Id != srcBillDetail.Id) &&
                    bill.DetailList.DeletedList.All(x => Convert.ToDouble(x.GetId()) != srcBillDetail.Id))
                {
                    foreach (var dtl in srcBillDetail.DetailList)
                    {
                        // Each child row of a stored sample is checked against that sample's own
                        // list, so it is added only if missing and not deleted.
                        if (srcBillDetail.DetailList.All(x => x.Id != dtl.Id) &&
                           srcBillDetail.DetailList.DeletedList.All(x =>
                               Convert.ToDouble(x.GetId()) != dtl.Id))
                            srcBillDetail.DetailList.Add(dtl);
                    }
                    bill.DetailList.Add(srcBillDetail);
                }
            }
            foreach (var srcBillDetail in findBill.StandardDetails)
            {
                if (bill.StandardDetails.All(x => x.Id != srcBillDetail.Id) &&
                    bill.StandardDetails.DeletedList.All(x => Convert.ToDouble(x.GetId()) != srcBillDetail.Id))
                    bill.StandardDetails.Add(srcBillDetail);
            }
            return bill;
        }
        public virtual FinInspBill FillFinInspBillMethod(FinInspBill bill)
        {
            bill = GetAllBillInfo(bill);
            if (bill.StandardDetails.Count < 1)
                throw new ValidationException("未找到产品：{0} 对应的检验项目".L10nFormat(bill.Item.Name));
            // Auto-fill marks the bill Doing and Passed before checking Waiting, so the
            // InspectDateBegin branch below never runs.
            bill.InspectionStatus = InspectionStatus.Doing;
            bill.InspectionResult = InspectionResult.Passed;
            bill.InspectorId = AppRuntime.IdentityId;
            if (bill.InspectionStatus == InspectionStatus.Waiting)
            {
                bill.InspectDateBegin = ((EntityRepository)bill.GetRepository()).GetDbTime();
            }
            // Existing samples are discarded and replaced with SampleQty random barcodes from the
            // work order, each with every item filled as passing.
            bill.DetailList.Clear();
            var barcodes = Query<Barcode>().Where(p => p.WorkOrderId == bill.WorkOrderId).ToList().Select(p => p.Sn).ToList();
            // Barcodes are not deduplicated, so this count includes repeats. GetRandomList needs
            // enough distinct values to finish.
            if (barcodes.Count() < bill.SampleQty)
                throw new ValidationException("工单条码数{0}小于样本数{1}，请打印工单条码后重试".L10nFormat(barcodes.Count(), bill.SampleQty)); ;
            barcodes = GetRandomList(barcodes, (int)bill.SampleQty);
            foreach (var p in barcodes)
            {
                var detail = new FinInspSample();
                detail.Code = p;
                detail.TestQty = bill.StandardDetails.Count();
                detail.IsFill = true;
                detail.InspectionResult = InspectionResult.Passed;
                detail.DetailList.AddRange(CreateFillFinInspSampleDetail(bill, null));
                bill.DetailList.Add(detail);
            }
            bill.PersistenceStatus = PersistenceStatus.Modified;
            RepositoryFactory.Save(bill);
            return bill;
        }

        /// <summary>
        /// Picks count distinct elements by retrying random indexes until enough unique ones are
        /// collected. The list must hold at least count distinct values for the loop to end.
        /// FillFinInspBillMethod checks the barcode count against SampleQty before calling.
        /// </summary>
        public virtual List<T> GetRandomList<T>(List<T> numbers, int count)
        {
            Random random = new Random();
            List<T> selectedNumbers = new List<T>();

            while (selectedNumbers.Count < count)
            {
                int randomIndex = random.Next(numbers.Count);
                T randomNumber = numbers[randomIndex];

                if (!selectedNumbers.Contains(randomNumber))
                {
                    selectedNumbers.Add(randomNumber);
                }
            }

            return selectedNumbers;
        }

        /// <summary>
        /// Submits a bill in two phases. Validation, status, the failure audit, report counts,
        /// defect rows and the PDCA report all commit in one transaction. The failure workflow,
        /// data sync and ASN audit run only after that commit.
        /// </summary>
        public virtual FinInspBill Submit(FinInspBill bill)
        {
            var data = new SignatureData()
            {
                EntityType = typeof(FinInspBill).FullName,
                ParentType = typeof(FinInspBill).FullName,
                CommandName = "提交",
                Platform = 2,
            };
            var needToSign = ((IServiceResolver)AppRuntime.Service).Resolve<SignCmdPermissionController>().CheckIsNeedToSign(data);
            using (var scope = DbAccesserFactory.TransactionScope(PqcEntityDataProvider.ConnectionStringName))
            {
                try
                {
                    // A signature record is written only when the submit command requires signing
                    // and the need-sign config is off.
                    if (needToSign && !GetFinInspBillNeedSign())
                    {
                        var moduleKeyAndScopeKey = typeof(FinInspBill).GetQualifiedName();
                        double[] modelIds = new double[] { bill.Id };
                        var modelName = "成品检验";
                        var signatureObj = new SignatureInfo()
                        {
                            TraceId = LogContext.TraceId,
                            OperatorBy = AppRuntime.IdentityId,
                            SignatureBy = AppRuntime.IdentityId,
                            ModelType = moduleKeyAndScopeKey,
                            ModelName = modelName,
                            ModelIds = modelIds,
                            Models = new EntityList<FinInspBill>() { bill },
                            SignatureType = LogContext.SignatureType,
                            CommandName = "提交",
                            CommandClass = "CYVIVO.Web.PQC.FinInspBills.Commands.SubmitFinInspBillCommand",
                            ModuleKey = moduleKeyAndScopeKey,
                            ScopeKey = moduleKeyAndScopeKey
                        };
                        ((IServiceResolver)AppRuntime.Service).Resolve<ISignatureService>().Save(signatureObj);
                    }
                    bill = GetAllBillInfo(bill);
                    // The number of scanned samples must equal SampleQty exactly before
                    // submitting.
                    if (bill.DetailList.Count() != bill.SampleQty)
                        throw new ValidationException("单据样本数为{0}，扫描条码数{1}不符合，请修改后提交".L10nFormat(bill.SampleQty, bill.DetailList.Count()));
                    foreach (var sample in bill.DetailList)
                    {
                        if (sample.InspectionResult == null)
                            throw new ValidationException("扫描条码{0}未检验，请检验后提交".L10nFormat(sample.Code));
                        // Only enabled qualitative items must have a value. Quantitative items are
                        // not checked here.
                        foreach (var sampleDetail in sample.DetailList.Where(p => p.CheckTag == CheckTag.Qualitative))
                        {
                            if (sampleDetail.IsEnable && sampleDetail.QuaVal == null)
                                throw new ValidationException("定性检验项目{0}为必检，标签{1}样本值必须全部填写后保存".L10nFormat(sampleDetail.InspectItemName, sample.Code));
                        }

                        if (sample.DetailList.Any(p => p.InspectionResult == InspectionResult.Failed && p.DefectCodes.IsNullOrEmpty()))
                            throw new ValidationException("扫描条码{0}存在不合格但缺陷代码为空的检验项目，请填写后提交".L10nFormat(sample.Code));
                    }

                    //提交时将检验时间修改为提交时间
                    var repository = (EntityRepository)bill.GetRepository();
                    // InspectDateBegin is kept if it was already set. InspectDateEnd is always the
                    // database time of submission.
                    if (bill.InspectDateBegin == null)
                        bill.InspectDateBegin = repository.GetDbTime();
                    bill.InspectionStatus = InspectionStatus.Done;
                    bill.InspectDateEnd = repository.GetDbTime();
                    bill.InspectorId = AppRuntime.IdentityId;
                    RecordRuleStage(bill);
                    if (bill.InspectionResult == InspectionResult.Failed)
                    {
                        bill.FailedListAuditId = AddFailedListAudit(bill, null, bill.FactoryId);
                    }
                    RepositoryFactory.Save(bill);
                    //生成成品检验报表
                    PrepareDataForReport(bill);
                    //缺陷明细记录
                    RecordDefectsToDetails(bill);
                    //根据成品检验结果，发起处理
                    if (bill.InspectionResult == InspectionResult.Failed)
                    {
                        BillInspSubmitted(bill);
                    }
                    scope.Complete();
                }
                catch (Exception ex)
                {
                    // On a validation failure the in-memory bill goes back to Doing before the
                    // exception is rethrown. The transaction is not completed, so nothing in the
                    // database changes.
                    if (ex.GetBaseException() is ValidationException)
                    {
                        bill.InspectionStatus = InspectionStatus.Doing;
                    }
                    throw;
                }
            }

            // Everything below runs after the transaction has committed. A failure here leaves the
            // submitted bill in the Done state.
            try
            {
                if (bill.InspectionResult == InspectionResult.Failed)
                {
                    StartFailedAuditWorkFlow(bill);
                }

                if (bill.InspectionResult == InspectionResult.Passed)
                {
                    if (bill.WorkOrderId != null)
                    {
                        //生成数据同步信息
                        ((IServiceResolver)AppRuntime.Service).Resolve<DataSyncPushController>().SendDataSyncPushMsg(new FinInspBillMsg()
                        {
                            BillId = bill.Id,
                            WorkOrderId = bill.WorkOrderId.Value
                        });

                        //审核ASN
                        ((IServiceResolver)AppRuntime.Service).Resolve<IAsnErpUpload>().AuditAsnByWoId(bill.WorkOrderId.Value, 10);
                    }

                }
                return bill;
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Writes one row per defect Id per sample detail, stamped with the inspection end date.
        /// PDCA creation reads these rows afterwards, so this must run before BillInspSubmitted.
        /// </summary>
        protected virtual void RecordDefectsToDetails(FinInspBill bill)
        {
            foreach (var sample in bill.DetailList)
            {
                foreach (var sampleDetail in sample.DetailList)
                {
                    if (sampleDetail.DefectCodes.IsNotEmpty())
                    {
                        var year = bill.InspectDateEnd.Value.Year;
                        var month = bill.InspectDateEnd.Value.Month;
                        var day = bill.InspectDateEnd.Value.Day;
                        var week = GetWeekOfYear((DateTime)bill.InspectDateEnd);
                        var InspectionDate = bill.InspectDateEnd.Value.Date;
                        foreach (var defectCode in sampleDetail.DefectCodes.Split(','))
                        {
                            double _defectCode = Convert.ToDouble(defectCode);
                            var defectsInBillDetail = new DefectsInFinBillDtls();
                            defectsInBillDetail.GenerateId();
                            defectsInBillDetail.Year = year;
                            defectsInBillDetail.Month = month;
                            defectsInBillDetail.Day = day;
                            defectsInBillDetail.Week = week;
                            defectsInBillDetail.InspectionDate = InspectionDate;
                            defectsInBillDetail.BillId = bill.Id;
                            defectsInBillDetail.ItemId = bill.ItemId;
                            defectsInBillDetail.WorkShopId = bill.WorkShopId;
                            defectsInBillDetail.BillDetailId = sampleDetail.Id;
                            defectsInBillDetail.DefectId = _defectCode;
                            RepositoryFactory.Save(defectsInBillDetail);
                        }
                    }
                }
            }
        }

        public virtual bool GetFinInspBillNeedSign()
        {
            var ruleSetting = ConfigService.GetConfig<FinInspNeedSignConfigValue>(new FinInspNeedSignConfig(), typeof(FinInspBill));
            if (ruleSetting == null)
                throw new ValidationException("未找到成品检验单【签名是否校验密码配置项】，请检查规则配置".L10N());
            return ruleSetting.NeedSign;
        }

        public virtual bool GetFinInspIsShowFillCommand()
        {
            var ruleSetting = ConfigService.GetConfig<FinInspIsShowFillCommandConfigValue>(new FinInspIsShowFillCommandConfig(), typeof(FinInspBill));
            if (ruleSetting == null)
                throw new ValidationException("未找到成品检验单【是否显示填充按钮】，请检查规则配置".L10N());
            return ruleSetting.IsShow;
        }

        public virtual Process GetFinInspBillProcess()
        {
            var ruleSetting = ConfigService.GetConfig<FinInspBillProcessConfigValue>(new FinInspBillProcessConfig(), typeof(FinInspBill));
            if (ruleSetting == null)
                throw new ValidationException("成品检验单【默认生成单据工序】未配置，请检查规则配置".L10N());
            return ruleSetting.Process;
        }

        protected virtual void PrepareDataForReport(FinInspBill bill)
        {
            var category = ((IServiceResolver)AppRuntime.Service).Resolve<ItemController>().GetQualityCategory(bill.ItemId, CategoryType.SFGCategory);
            // Report rows are keyed by workshop, line and work group, so a bill missing any of
            // these is left out of the daily report. The category is read before this check and
            // used after it.
            if ((bill.WorkShopId != null && bill.LineId != null && bill.WorkGroupId != null) == false)
                return;
            var report = ((IServiceResolver)AppRuntime.Service).Resolve<PqcBillReportController>().GetReportRecord(bill, category.ItemCategoryId.Value, DateTime.Today);
            if (report == null)
            {
                var temReport = new PrepareDataForSamplBillReport()
                {
                    ItemId = bill.ItemId,
                    ItemCategoryId = category.ItemCategoryId.Value,
                    WorkShopId = bill.WorkShopId.Value,
                    LineId = bill.LineId.Value,
                    ProcessId = bill.ProcessId,
                    WorkGroupId = bill.WorkGroupId.Value
                };
                RepositoryFactory.Save(temReport);
                WriteReportData(bill, temReport);
            }
            else
                UpdateReportData(bill, report);
        }

        private void WriteReportData(FinInspBill bill, PrepareDataForSamplBillReport report)
        {
            // A stored count below 1 is treated as empty, so the first bill sets the count to 1
            // instead of adding to zero or a negative value. For example, TotalQty 0 becomes 1 and
            // TotalQty 4 becomes 5. The new value is computed from the loaded record, not
            // incremented in SQL.
            int totalValue = report.TotalQty < 1 ? 1 : report.TotalQty + 1;
            var year = bill.InspectDateEnd.Value.Year;
            var month = bill.InspectDateEnd.Value.Month;
            var day = bill.InspectDateEnd.Value.Day;
            var week = GetWeekOfYear((DateTime)bill.InspectDateEnd);
            var InspectionDate = bill.InspectDateEnd.Value.Date;
            // A newly created report row also gets the date parts from InspectDateEnd. An existing
            // row keeps the date it already has.
            var updater = DB.Update<PrepareDataForSamplBillReport>().Set(p => p.TotalQty, totalValue).Set(p => p.Year, year)
                .Set(p => p.Month, month).Set(p => p.Day, day).Set(p => p.Week, week).Set(p => p.InspectionDate, InspectionDate);
            // A bill whose result is neither Passed nor Failed only raises TotalQty.
            if (bill.InspectionResult == InspectionResult.Passed)
            {
                int value = report.PassQty < 1 ? 1 : report.PassQty + 1;
                updater.Set(p => p.PassQty, value);
            }
            else if (bill.InspectionResult == InspectionResult.Failed)
            {
                int value = report.FailQty < 1 ? 1 : report.FailQty + 1;
                updater.Set(p => p.FailQty, value);
            }
            updater.Where(p => p.Id == report.Id).Execute();
        }
        private void UpdateReportData(FinInspBill bill, PrepareDataForSamplBillReport result)
        {
            // Same counting rule as WriteReportData: a stored count below 1 restarts at 1,
            // otherwise it adds one. Only the total and the pass or fail counter change here.
            int totalValue = result.TotalQty < 1 ? 1 : result.TotalQty + 1;
            var updater = DB.Update<PrepareDataForSamplBillReport>().Set(p => p.TotalQty, totalValue);
            if (bill.InspectionResult == InspectionResult.Passed)
            {
                int value = result.PassQty < 1 ? 1 : result.PassQty + 1;
                updater.Set(p => p.PassQty, value);
            }
            else if (bill.InspectionResult == InspectionResult.Failed)
            {
                int value = result.FailQty < 1 ? 1 : result.FailQty + 1;
                updater.Set(p => p.FailQty, value);
            }
            updater.Where(p => p.Id == result.Id).Execute();
        }

        /// <summary>
        /// 成品检验单提交
        /// </summary>
        /// <param name="bill"></param>
        protected virtual void BillInspSubmitted(FinInspBill bill)
        {
            var theEvent = CreatePdcaReportSubmittedEvent(bill);
            ((IServiceResolver)AppRuntime.Service).Resolve<ICreatePdcaReportEvent>().GeneratePdcaReport(theEvent);
        }

        private CreatePdcaReportEvent CreatePdcaReportSubmittedEvent(FinInspBill bill)
        {
            // Collects the distinct defects recorded for this bill in DefectsInFinBillDtls.
            var theDefectIds = Query<Defect>().Join<Defect, DefectsInFinBillDtls>((it, p) => it.Id == p.DefectId && p.BillId == bill.Id).Distinct().ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            var theEvent = CreatePdcaEventInfo(bill, theDefectIds);
            theEvent.FactoryId = bill.FactoryId;
            theEvent.WorkShopId = bill.WorkShopId;
            theEvent.LineId = bill.LineId;
            theEvent.WorkGroupId = bill.WorkGroupId;
            return theEvent;
        }

        /// <summary>
        /// 根据成品检验标准，成品检验单样本数为一个，把detail内检验结果置为合格
        /// </summary>
        /// <param name="ids"></param>
        public virtual void AllQualifiedSampleValue(List<double> ids, EntityList<FinInspSampleDetail> details)
        {
            // Marks the given samples and all their items as passed. The bill becomes Passed only
            // once its passed samples reach SampleQty; otherwise it just moves to Doing.
            using (var scope = DbAccesserFactory.TransactionScope(PqcEntityDataProvider.ConnectionStringName))
            {
                //定性结果置为合格
                //定量检验结果置为合格
                DB.Update<FinInspSample>().Set(p => p.InspectionResult, InspectionResult.Passed).Where(p => ids.Contains(p.Id)).Execute();
                DB.Update<FinInspSampleDetail>().Set(p => p.QuaVal, QualifiedMode.Passed).Where(p => ids.Contains(p.FinInspSampleId)).Execute();

                // The bill is taken from the first detail, so details must be non-empty and all
                // belong to one bill.
                var bill = details.FirstOrDefault().FinInspSample.FinInspBill;
                if (Query<FinInspSample>().Count(p => p.FinInspBillId == bill.Id && p.InspectionResult == InspectionResult.Passed) >= bill.SampleQty)
                {
                    // InspectDateBegin here uses server local time, not database time.
                    DB.Update<FinInspBill>().Set(p => p.InspectDateBegin, DateTime.Now).Set(p => p.InspectorId, AppRuntime.IdentityId).Set(p => p.InspectionStatus, InspectionStatus.Doing).Set(p => p.InspectionResult, InspectionResult.Passed).Where(p => p.Id == bill.Id).Execute();
                }
                else
                {
                    DB.Update<FinInspBill>().Set(p => p.InspectDateBegin, DateTime.Now).Set(p => p.InspectorId, AppRuntime.IdentityId).Set(p => p.InspectionStatus, InspectionStatus.Doing).Where(p => p.Id == bill.Id).Execute();
                }
                scope.Complete();
            }
        }

        public virtual EntityList<PrintTemplate> GetPrintTemplateByEntityName(string entityName, string keyword,
           PagingInfo pagingInfo = null, EagerLoadOptions eagerLoadOptions = null)
        {
            return Query<PrintTemplate>()
               .Where(t => t.EntityName == entityName)
               .Where(t => t.State == PrintTemplateState.Enabled)
               .WhereIf(!string.IsNullOrEmpty(keyword), t => t.EntityName.Contains(keyword))
               .ToList(pagingInfo, eagerLoadOptions);
        }

        public virtual bool WoHasPassFinInspBill(double woId)
        {
            var count = Query<FinInspBill>().Where(p => p.WorkOrderId == woId && p.InspectionStatus == InspectionStatus.Done && p.InspectionResult == InspectionResult.Passed).Count();
            return count > 0;
        }

        public virtual void ToStorageSendFeiShu(double woId)
        {
            var wo = RF.GetById<WorkOrder>(woId);
            // A reminder is sent only while the work order has no bill other than failed ones. A
            // waiting or in-progress bill suppresses it.
            var woHasFinInspBill = Query<FinInspBill>().Where(p => p.WorkOrderId == woId && p.InspectionResult != InspectionResult.Failed).Count() > 0;
            if (!woHasFinInspBill)
            {
                //发送飞书提醒
                var organzConfigInfo = ConfigService.GetConfig<OrganizationConfigValue>(new OrganizationConfig { });
                // Recipients come from the FinInsp organisation setting as a comma-separated list.
                var addressList = organzConfigInfo.FinInsp.Split(',').ToList();
                var message = "产线：{0}，产品机型：{1}，工单：{2}，已经有产品触发入库流程，请速前往做成品检验！".L10nFormat(wo.Resource?.Name, wo.Product?.Model?.Name, wo.No);
                //发送飞书
                ((IServiceResolver)AppRuntime.Service).Resolve<IErpUpload>().FeiShuBatchSendMsgByOrg(addressList, message, "FinInspBillController.ToStorageSendFeiShu");
            }
        }

        public virtual FinInspSample GetFinSampInspDetail(string code, FinInspBill Bill)
        {
            var id = Bill.Id;
            var bill = GetById<FinInspBill>(id);
            // The stored sample count must stay below SampleQty before another scan is accepted.
            if (bill.DetailList.Count() >= bill.SampleQty)
            {
                throw new ValidationException("扫描样本数量不能超过检验项目样本数!".L10N());
            }
            //验证扫描条码是否属于当前检验单的工单   
            var fqc_ScanningInfo = Query<Barcode>().Where(p => p.Sn == code && p.WorkOrderId == bill.WorkOrderId).FirstOrDefault();
            if (fqc_ScanningInfo == null)
                throw new ValidationException("扫描条码不属于当前检验单的工单!".L10N());

            var detail = new FinInspSample()
            {
                Code = code,
                TestQty = bill.StandardDetails.Count(),
            };
            detail.DetailList.AddRange(CreateFinInspSampleDetail(bill, null));
            bill.DetailList.Add(detail);
            bill.InspectionStatus = InspectionStatus.Doing;
            RepositoryFactory.Save(bill);
            return detail;
        }
        /// <summary>
        /// 根据标准详情生成检验项目创建方法
        /// </summary>
        /// <param name="bill"></param>
        /// <returns></returns>
        public virtual EntityList<FinInspSampleDetail> CreateFinInspSampleDetail(FinInspBill bill, CheckTag? checkTag)
        {
            var dtls = new EntityList<FinInspSampleDetail>();
            foreach (var standardDetail in bill.StandardDetails)
            {
                var dtl = new FinInspSampleDetail
                {
                    Ac = standardDetail.Ac,
                    AC1 = standardDetail.AC1,
                    Aql = standardDetail.Aql,
                    CheckTag = standardDetail.CheckTag,
                    DyRule = standardDetail.DyRule,
                    InspectionBasis = standardDetail.InspectionBasis,
                    InspectItemClasses = standardDetail.InspectItemClasses,
                    InspectItemName = standardDetail.InspectItemName,
                    IsEnable = standardDetail.IsEnable,
                    IsKeyInspItems = standardDetail.IsKeyInspItems,
                    IsSuitable = standardDetail.IsSuitable,
                    JoinCheckValues = standardDetail.JoinCheckValues,
                    JoinDefectCodeDescriptions = standardDetail.JoinDefectCodeDescriptions,
                    JoinDefectCodes = standardDetail.JoinDefectCodes,
                    LimitLow = standardDetail.LimitLow,
                    LimitLowCompare = standardDetail.LimitLowCompare,
                    LimitMax = standardDetail.LimitMax,
                    LimitMaxCompare = standardDetail.LimitMaxCompare,
                    Accuracy = standardDetail.Accuracy,
                    Process = standardDetail.Process,
                    ProcessId = standardDetail.ProcessId,
                    Re = standardDetail.Re,
                    Remark = standardDetail.Remark,
                    Responsibility = standardDetail.Responsibility,
                    ResponsibilityId = standardDetail.ResponsibilityId,
                    SamplingMode = standardDetail.SamplingMode,
                    SamplingQty = 1,
                    SamplingStepId = standardDetail.SamplingStepId,
                    StandardInspectItemId = standardDetail.StandardInspectItemId,
                    Stringency = standardDetail.Stringency,
                    TechnicalRequirements = standardDetail.TechnicalRequirements,
                    TestTool = standardDetail.TestTool,
                    TransferRuleDtl = standardDetail.TransferRuleDtl,
                    TransferRuleDtlId = standardDetail.TransferRuleDtlId,
                    TransferRuleId = standardDetail.TransferRuleId,
                    Unit = standardDetail.Unit,
                    UnitId = standardDetail.UnitId,
                    DefectGrade = standardDetail.DefectGrade,
                    DefectGradeId = standardDetail.DefectGradeId,
                    CheckEquipCodes = standardDetail.CheckEquipCodes,
                    CheckEquipNames = standardDetail.CheckEquipNames,
                    SortIndex = standardDetail.SortIndex,
                };
                dtls.Add(dtl);
            }
            // With a check tag, only items of that tag are returned. Every item copies its
            // standard detail with SamplingQty fixed at 1 per sample.
            if (checkTag.HasValue)
            {
                var filtered = new EntityList<FinInspSampleDetail>();
                filtered.AddRange(dtls.Where(c => c.CheckTag == checkTag.Value));
                dtls = filtered;
            }
            return dtls;
        }

        public virtual EntityList<FinInspSampleDetail> CreateFillFinInspSampleDetail(FinInspBill bill, CheckTag? checkTag)
        {
            var dtls = CreateFinInspSampleDetail(bill, checkTag);
            foreach (var dtl in dtls)
            {
                if (dtl.CheckTag == CheckTag.Quantitative)
                {
                    // Auto-fill requires both limits and both compare types on every quantitative
                    // item.
                    if (dtl.LimitLow == null || dtl.LimitLowCompare == null || dtl.LimitMax == null || dtl.LimitMaxCompare == null)
                        throw new ValidationException("成品检验单定量检验项目【{0}】存在上/下限为空，不可自动填充".L10nFormat(dtl.InspectItemName));
                    int count = 0;
                    dtl.CheckValue = GetRandomNumber(dtl.LimitMax.Value, dtl.LimitLow.Value, dtl.LimitLowCompare.Value, dtl.LimitMaxCompare.Value, dtl.Accuracy, count);
                }
                else if (dtl.CheckTag == CheckTag.Qualitative)
                    dtl.QuaVal = QualifiedMode.Passed;
                dtl.InspectionResult = InspectionResult.Passed;
            }
            return dtls;
        }

        /// <summary>
        /// Fills a quantitative value randomly within the limits, in steps of 10^-precision. With
        /// max 10.5, min 9.5 and precision 1, the multiplier is 10 and Random.Next(95, 105) yields
        /// 95..104, so the result is 9.5..10.4. The upper bound is exclusive, so max itself is
        /// never produced. After ten rejected draws it stops recursing and returns min.
        /// </summary>
        public static decimal GetRandomNumber(decimal max, decimal min, CompareType limitLowCompare, CompareType limitMaxCompare, int precision, int count)  //这方法为自动填充
        {
            if (count == 10)
                return min;
            Random random = new Random();

            // 计算出比例系数
            decimal multiplier = (decimal)Math.Pow(10, precision);

            // 计算最小值和最大值的整数部分
            decimal minInteger = min * multiplier;
            decimal maxInteger = max * multiplier;

            // 生成随机整数
            int randomInteger = random.Next((int)minInteger, (int)maxInteger);

            // 将整数部分转换回小数部分
            decimal randomNumber = randomInteger / multiplier;
            // A draw is redrawn if it falls outside [min, max], or sits on a bound that the
            // compare type marks as exclusive. Each retry raises count, so recursion depth is at
            // most ten.
            if (randomNumber < min || randomNumber > max || (limitMaxCompare == CompareType.LessThanOrEqual && randomNumber <= min) || (limitLowCompare == CompareType.LessThan && randomNumber >= max))
            {
                count++;
                randomNumber = GetRandomNumber(max, min, limitLowCompare, limitMaxCompare, precision, count);
            }
            return randomNumber;
        }

        public virtual void CreateFinInspBills(List<FinInspBillCreateInfo> infos)
        {
            // The factory and the "正常" inspection mode are looked up by fixed names. A missing
            // mode causes a failure when it is dereferenced.
            var factory = ((IServiceResolver)AppRuntime.Service).Resolve<EnterpriseController>().GetEmployeeFactories(null, "啄木鸟工厂").FirstOrDefault();
            var FinSampInspMode = ((IServiceResolver)AppRuntime.Service).Resolve<InspectionItemController>().GetInspectionModes(null, "正常").FirstOrDefault();
            var process = GetFinInspBillProcess();
            foreach (var info in infos)
            {

                var finInsp = new FinInspBill
                {
                    No = GetFinInspBillNo(),
                    InspectionStatus = InspectionStatus.Waiting,
                    InspectionType = InspectionType.FinalInspection,
                    WorkOrderId = info.WorkOrderId,
                    ItemId = info.ItemId,
                    WorkShopId = info.WorkShopId,
                    LineId = info.ResourceId,
                    ProcessId = process.Id,
                    InspectionModeId = FinSampInspMode.Id,
                    FactoryId = factory?.Id,
                    Qty = info.Qty,
                    AsnId = info.AsnId,
                    IsFinInsp = true
                };
                RepositoryFactory.Save(finInsp);
                // Each bill is saved and then given its standard details. A failure partway leaves
                // the earlier bills created.
                GetFinStdDetails(finInsp.Id);
            }
        }

        public virtual List<StandardDetailInfo> GetProcessStandardDetails(double itemId, double processId)
        {
            var standardDetails = new List<StandardDetailInfo>();
            var category = ((IServiceResolver)AppRuntime.Service).Resolve<ItemController>().GetQualityCategory(itemId, CategoryType.SFGCategory);
            if (category == null || category.ItemCategory == null) return standardDetails;
            // Takes the approved category standard with the highest version, compared by
            // getVersion after loading. The compare types on each detail must be set.
            var standard = Query<CategoryInspectionStandard>().Where(p => p.QualityCategoryId == category.ItemCategoryId && p.InspectionType == InspectionType.FinalInspection && p.State == InspectionDocumentStateEnum.Approved)
                .ToList().OrderByDescending(p => p.Version.getVersion()).FirstOrDefault();
            if (standard == null) return standardDetails;
            var details = Query<CategoryInspectionDetail>().Where(p => p.CategoryInspectionId == standard.Id && p.ProcessId == processId).ToList();
            foreach (var category1 in details)
                standardDetails.Add(new StandardDetailInfo
                {
                    Category = category1.Category,
                    Name = category1.Name,
                    LimitLowCompare = (int)category1.LimitLowCompare.Value,
                    LimitLow = category1.LimitLow,
                    LimitLowDisplay = category1.LimitLowCompare.ToLabel() + category1.LimitLow,
                    LimitMaxCompare = (int)category1.LimitMaxCompare.Value,
                    LimitMax = category1.LimitMax,
                    LimitMaxDisplay = category1.LimitMaxCompare.ToLabel() + category1.LimitMax,
                    UnitId = category1.UnitId,
                    Accuracy = category1.Accuracy,
                    CheckEquipCodes = category1.CheckEquipCodes,
                    CheckEquipNames = category1.CheckEquipNames,
                    InspectionBasis = category1.InspectionBasis//新添加检验依据
                });
            return standardDetails;
        }
    }
}
