/*
 * Serves final product inspection bills. It filters and pages bills, builds the inspection
 * standard and the scanned or auto-filled samples for one bill, checks and submits it, and turns
 * disqualified bills into report rows. A bill created by CreateFinInspBills starts in Waiver and
 * moves to Inspecting on its first save, fill or barcode scan, then to Submit in Submit.
 * WritingReport fills StandardDetails and the header SampleQty, Aql, Ac and Re, and the fill, scan
 * and submit steps check against these. Defect codes on sample detail rows are stored as
 * comma-separated defect ids, and they are resolved to codes and descriptions through
 * DefectController wherever rows are shown. Several writing methods run inside a transaction scope
 * on the PQC connection and call Complete only after their last step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.Barcodes;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Common.Prints;
using CYVIVO.Context;
using CYVIVO.Core.Common;
using CYVIVO.Core.FeiShu;
using CYVIVO.Core.Inspections;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.DataAuth;
using CYVIVO.DataSync.DataSyncPush;
using CYVIVO.Defects;
using CYVIVO.Defects.InspectionItems;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.DataTrace.PushMsg.FinInspBill;
using CYVIVO.EventMessages.ErpUpdaLoad;
using ModelStatus = CYVIVO.Domain.State;
using CYVIVO.EventMessages.PDCA;
using CYVIVO.Items;
using CYVIVO.Items.Items;
using CYVIVO.MED.Core.Signature;
using CYVIVO.PQC.Common;
using CYVIVO.PQC.Configs;
using CYVIVO.PQC.Enums;
using CYVIVO.PQC.Reports;
using CYVIVO.PQC.SamplingInspBills;
using CYVIVO.PQC.ViewModels;
using CYVIVO.QMS.Common;
using CYVIVO.QMS.InspectionGroups;
using CYVIVO.QMS.SamplingPlans;
using CYVIVO.QMS.Standards;
using CYVIVO.QMS.WorkOrders;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources.WipResources;
using CYVIVO.Security;
using CYVIVO.Services;
using CYVIVO.Signature;
using CYVIVO.Tech.Processs;
using CYVIVO.Utils;

namespace CYVIVO.PQC.FinInspBills
{
    public partial class FinInspBillController : BillController, IFinInspBill
    {
        private const string itemNoQuality = "产品{0}[{1}]尚未维护质量分类";
        /// <summary>
        /// Label written into report rows for final inspections. GetDisqualifiedDtls compares each
        /// selected row's InspectionType with this text to choose the query and the mapping, so
        /// changing it changes that routing.
        /// </summary>
        private const string FinInsp = "成品检验";
        /// <summary>
        /// Label for process inspection report rows. It is also the second case in the routing
        /// switch of GetDisqualifiedDtls.
        /// </summary>
        private const string SamplingInsp = "过程检验";

        /// <summary>
        /// 查询成品检验单数据列表
        /// </summary>
        /// <param name="criteria"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        public virtual EntityList<FinInspBill> GetFinInspBills(FinInspBillCriteria criteria, PagingInfo info)
        {
            // GetFinInspBillsQuery applies all criteria and the inspection-group restriction. This
            // method only pages the result and loads it with view properties.
            var dataQueryer = this.GetFinInspBillsQuery(criteria);
            return dataQueryer.ToList(info, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 成品检验单-打印根据ids查询全部的数据列表
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public virtual EntityList<FinInspBill> GetByIds(List<double> ids, EagerLoadOptions eagerLoadOptions = null)
        {
            EntityList<FinInspBill> result = new EntityList<FinInspBill>();
            // The ids are handed to SplitDataExecute with 1000 as the split size. Each callback
            // queries one part of the ids with Contains and appends the matching bills to result,
            // so no single query carries the whole id list.
            DataProcessEx.SplitDataExecute<double>(ids, temIds =>
            {
                EntityList<FinInspBill> partList = Query<FinInspBill>()
              .Where(t => temIds.Contains(t.Id))
              .ToList(eagerLoadOptions: new EagerLoadOptions().LoadWithViewProperty());
                result.AddRange(partList);

            }, 1000);
            // Bills come back part by part, not necessarily in the order of ids. An empty id list
            // gives an empty result.
            return result;
        }

        /// <summary>
        /// 查询成品检验单数据列表
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual IEntityQueryer<FinInspBill> GetFinInspBillsQuery(FinInspBillCriteria criteria)
        {
            // A null criteria is rejected at once. Every filter below is optional and is applied
            // only when its criterion field has a value.
            if (criteria == null) throw new ArgumentNullException("criteria", "查询实体参数不能为空".L10N());
            // Only bills with IsFinInsp true are listed. Bills with the flag false never appear
            // through this query.
            var dateQueryer = Query<FinInspBill>().Where(p => p.IsFinInsp == true);


            #region where条件



            // The bill number is matched as a substring, so a partial number finds every bill
            // whose number contains it.
            if (criteria.No.IsNotEmpty()) dateQueryer.Where(p => p.No.Contains(criteria.No));

            if (criteria.WorkOrderId.HasValue) dateQueryer.Where(p => p.WorkOrderId == criteria.WorkOrderId);

            // This loads the WipResource named by criteria.EmployeeResource.ResourceId and keeps
            // bills whose workshop code equals that resource's code. EmployeeResource must
            // therefore be loaded whenever EmployeeResourceId has a value.
            if (criteria.EmployeeResourceId.HasValue)
            {
                var resource = RF.GetById<WipResource>(criteria.EmployeeResource.ResourceId);
                dateQueryer.Where(p => p.WorkShop.Code == resource.Code);
            }

            // ResourceId filters on the production line, not on the workshop.
            if (criteria.ResourceId.HasValue) dateQueryer.Where(p => p.LineId == criteria.ResourceId);

            if (criteria.ItemId.HasValue) dateQueryer.Where(p => p.ItemId == criteria.ItemId);

            // Item name and product model name are substring matches reached through the item
            // navigation.
            if (criteria.ItemName.IsNotEmpty())
                dateQueryer.Where(p => p.Item.Name.Contains(criteria.ItemName));

            if (criteria.ProductModelName.IsNotEmpty())
                dateQueryer.Where(p => p.Item.Model.Name.Contains(criteria.ProductModelName));

            if (criteria.ProcessId.HasValue) dateQueryer.Where(p => p.ProcessId == criteria.ProcessId);

            if (criteria.StationId.HasValue) dateQueryer.Where(p => p.StationId == criteria.StationId);

            if (criteria.InspectionStatus.HasValue) dateQueryer.Where(p => p.InspectionStatus == criteria.InspectionStatus);

            if (criteria.InspectionResult.HasValue) dateQueryer.Where(p => p.InspectionResult == criteria.InspectionResult);

            // Both creation date bounds are inclusive and each can be given alone. For example, a
            // begin date with no end lists every bill created from then on.
            if (criteria.CreateDate.BeginValue.HasValue) dateQueryer.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue);

            if (criteria.CreateDate.EndValue.HasValue) dateQueryer.Where(p => p.CreateDate <= criteria.CreateDate.EndValue);

            if (criteria.InspectorId.HasValue) dateQueryer.Where(p => p.InspectorId == criteria.InspectorId);
            #endregion

            #region 根据检验组过滤检验单
            // The current user's inspection-group memberships decide whether the group restriction
            // applies. A user with no membership at all gets bills of every item.
            var groupUsers = AppRuntime.Service.Resolve<CYVIVO.QMS.InspectionGroups.InspectionGroupController>().GetInspectionGroups(AppRuntime.IdentityId);
            if (groupUsers != null && groupUsers.Count() > 0)
            {
                // Only groups of type OQC are used, the type given to final inspection bills in
                // CreateFinInspBills.
                QueryByInspectionGroup(ref dateQueryer, groupUsers, InspectionType.OQC);
            }
            #endregion

            // Caller ordering is added only when at least one OrderInfo is supplied. Otherwise no
            // ordering is added here.
            if (criteria.OrderInfoList != null && criteria.OrderInfoList.Count > 0) dateQueryer.OrderBy(criteria.OrderInfoList);

            // The query is returned without being loaded. GetFinInspBills then pages and loads it.
            return dateQueryer;
        }

        /// <summary>
        /// Narrows the bill query to items whose category is linked to an inspection group of the
        /// given type that includes the current user. The join chain runs bill, item, item-category
        /// relation, category, group-category link, group, group user. The final Where matches the
        /// current identity and the inspection type on the joined rows.
        /// </summary>
        private void QueryByInspectionGroup(ref IEntityQueryer<FinInspBill> query, EntityList<InspectGroupUser> groupUsers, InspectionType inspType)
        {
            var groups = groupUsers.Select(f => f.InspectionGroup).Where(f => f.InspectionType == inspType);
            // When none of the user's groups has this inspection type, a ValidationException
            // naming the type's label is thrown instead of narrowing the query.
            if (groups != null && groups.Count() == 0) throw new ValidationException("未找到与当前用户关联的检验类型为[{0}]的检验组".L10nFormat(inspType.ToLabel()));
            query.Join<Item>((bill, it) => bill.ItemId == it.Id)
            .Join<Item, ItemCategoryRelation>((it, icRelation) => it.Id == icRelation.ItemId)
            .Join<ItemCategoryRelation, ItemCategory>((icRelation, category) => icRelation.ItemCategoryId == category.Id)
            .Join<ItemCategory, InspectGroupItemCategory>((category, groupItemRelation) => category.Id == groupItemRelation.ItemCategoryId)
            .Join<InspectGroupItemCategory, InspectionGroup>((groupItemRelation, group) => groupItemRelation.InspectionGroupId == group.Id)
            .Join<InspectionGroup, InspectGroupUser>((group, groupUser) => group.Id == groupUser.InspectionGroupId)
            .Where<InspectGroupUser, InspectionGroup>((bill, groupUser, group) => groupUser.UsersId == AppRuntime.IdentityId && group.InspectionType == inspType);
        }

        /// <summary>
        /// 成品检验打印工单详情列表
        /// </summary>
        /// <param name="sampleId">样本主键</param>
        /// <returns></returns>
        public virtual EntityList<FinInspSampleDetail> GetWritingReportDetails(double sampleId, CheckTag checkTag, List<OrderInfo> sortInfo = null, PagingInfo pagingInfo = null)
        {
            // Rows are limited to one sample and one check tag, for example only the qualitative
            // rows of a single sample.
            var dataQueryer = Query<FinInspSampleDetail>().Where(p => p.FinInspSampleId == sampleId && p.CheckTag == checkTag);

            // SortIndex is the primary order and the caller's sortInfo is added after it. Paging
            // is optional.
            var entityList = dataQueryer.OrderBy(p => p.SortIndex).OrderBy(sortInfo).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());

            // Defect ids from every row on the page are collected first, so DefectController is
            // queried once instead of once per row.
            var defectIds = GetDefectIds(entityList);
            var defects = AppRuntime.Service.Resolve<DefectController>().GetDefectList(defectIds);
            foreach (var item in entityList)
            {
                // DefectCodes holds defect ids separated by commas. Each id is compared as text
                // with Id.ToString(). For example, "12,15" yields the codes of defects 12 and 15,
                // joined by a comma in that order. An id with no matching defect is dropped. Rows
                // without DefectCodes keep whatever the Join fields already held.
                if (!item.DefectCodes.IsNullOrEmpty())
                {
                    var defecttemp = new List<string>();
                    defecttemp.AddRange(item.DefectCodes.Split(','));
                    var defectList = defecttemp.Select(p => defects.FirstOrDefault(k => k.Id.ToString() == p)).Where(p => p != null);
                    item.JoinDefectCodes = string.Join(",", defectList.Select(p => p.Code));
                    item.JoinDefectCodeDescriptions = string.Join(",", defectList.Select(p => p.Description));
                }
            }
            return entityList;
        }

        /// <summary>
        /// 通过ID获取成品检验单
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public virtual FinInspBill GetFinInspBillById(double id)
        {
            // The lookup runs inside the scope returned by DataAuths.LoadAll. That scope is
            // disposed when the method returns.
            using (DataAuths.LoadAll())
            {
                return RF.GetById<FinInspBill>(id, new EagerLoadOptions().LoadWithViewProperty());

            }
        }

        /// <summary> 
        /// 获取缺陷Id列表
        /// </summary>
        /// <param name="details"></param> 
        /// <returns></returns>
        private List<double> GetDefectIds(IList<FinInspSampleDetail> details)
        {
            // Gathers the distinct defect ids from every detail's comma-separated DefectCodes.
            // Union drops repeats, so details "3,5" and "5,7" give 3, 5 and 7.
            var defectCodes = new List<string>();
            if (details != null && details.Count > 0)
            {
                foreach (var item in details)
                {
                    // Null details and details without codes are skipped. A null or empty list
                    // gives an empty result.
                    if (item == null || item.DefectCodes.IsNullOrEmpty()) continue;
                    var defecttemp = item.DefectCodes.Split(',');
                    defectCodes = defectCodes.Union(defecttemp).ToList();
                }
            }
            var defectIds = defectCodes.ConvertAll(p => Convert.ToDouble(p));
            return defectIds;
        }

        /// <summary> 
        /// 缺陷Id列表
        /// </summary>
        /// <param name="details"></param> 
        /// <returns></returns>
        public virtual List<double> VirtualGetDefectIds(IList<FinInspSampleDetail> details)
        {
            // Follows the same steps and rules as GetDefectIds, exposed as a public virtual
            // member. GetDisqualifiedDtls calls it through the service container.
            var defectCodes = new List<string>();
            if (details != null && details.Count > 0)
            {
                foreach (var item in details)
                {
                    if (item == null || item.DefectCodes.IsNullOrEmpty()) continue;
                    var defecttemp = item.DefectCodes.Split(',');
                    defectCodes = defectCodes.Union(defecttemp).ToList();
                }
            }
            var defectIds = defectCodes.ConvertAll(p => Convert.ToDouble(p));
            return defectIds;
        }

        /// <summary>
        /// 获取最新的成品检验号
        /// </summary>
        /// <returns></returns>
        public virtual string GetFinInspBillNo()
        {
            // The number rule comes from the NoConfig setting registered for FinInspBill. Without
            // that setting, or without its BacodeRule, no number can be generated.
            var config = ConfigService.GetConfig<NoConfigValue>(new NoConfig(), typeof(FinInspBill));
            if (config == null || config.BacodeRule == null) throw new ValidationException("未找到成品检验单号生成规则，请检查规则配置".L10N());
            // Asks the rule for one segment and returns the first one, or null if none came back.
            // Each call draws a new number, which is why CreateFinInspBills calls it once per
            // bill.
            return AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(config.BacodeRule.Id, 1, null).FirstOrDefault();
        }

        /// <summary>
        /// 验证同工单、同工序下成品检验单是否存在
        /// </summary>
        /// <param name="bill"></param>
        /// <returns></returns>
        public virtual bool ValidateSameWoFinInspBill(FinInspBill bill)
        {
            var dataQueryer = Query<FinInspBill>();
            // Counts other bills on the same work order and process that have the same IsFinInsp
            // flag; the Id comparison keeps the bill itself out. A bill counts when its result is
            // anything but Disqualified, or is still empty. So a disqualified bill never blocks a
            // new one, while an earlier qualified or still-open bill on that work order and
            // process makes this return true.
            return dataQueryer.Count(s => s.WorkOrderId == bill.WorkOrderId && s.ProcessId == bill.ProcessId && bill.Id != s.Id
                                          && (s.InspectionResult != InspectionResult.Disqualified || s.InspectionResult == null)
                                          && s.IsFinInsp == bill.IsFinInsp) >
                   0;
        }

        /// <summary>
        /// 工单是否存在成品检验单
        /// </summary>
        /// <param name="workorderId">工单id</param>
        /// <returns>成品检验单列表</returns>
        public virtual EntityList<FinInspBill> FinInspBillHasWO(double workorderId)
        {
            // These lookups return every bill that references the given work order, process,
            // station or item. An empty list means no bill refers to it.
            return Query<FinInspBill>().Where(p => p.WorkOrderId == workorderId).ToList();
        }

        /// <summary>
        /// 工序既存在成品检验单
        /// </summary>
        /// <param name="processId">工序Id</param>
        /// <returns>成品检验单列表</returns>
        public virtual EntityList<FinInspBill> FinInspBillHasProcess(double processId)
        {
            return Query<FinInspBill>().Where(p => p.ProcessId == processId).ToList();
        }

        /// <summary>
        /// 工位是否存在成品检验单
        /// </summary>
        /// <param name="stationId">工位Id</param>
        /// <returns>成品检验单列表</returns>
        public virtual EntityList<FinInspBill> FinInspBillHasStation(double stationId)
        {
            return Query<FinInspBill>().Where(p => p.StationId == stationId).ToList();
        }

        /// <summary>
        /// 产品是否存在成品检验单
        /// </summary>
        /// <param name="itemId">产品Id</param>
        /// <returns>成品检验单列表</returns>
        public virtual EntityList<FinInspBill> SamplInspBillHasItem(double itemId)
        {
            return Query<FinInspBill>().Where(p => p.ItemId == itemId).ToList();
        }

        /// <summary>
        /// 检验方式是否存成品检验单
        /// </summary>
        /// <param name="modeId">检验方式id</param>
        /// <returns></returns>
        public virtual bool FinInspBillHasInspectionMode(double modeId)
        {
            var dataQueryer = Query<FinInspBill>();
            // Adds the inspection mode filter and then counts. The result is true when at least
            // one bill uses that mode.
            dataQueryer.Where(p => p.InspectionModeId == modeId);
            return dataQueryer.Count() > 0;
        }

        /// <summary>
        /// 触发成品检验单_写报告
        /// </summary>
        /// <param name="billId"></param>
        public virtual FinInspBill WritingReport(double billId)
        {
            // Loading the bill, replacing its standard details and deriving the header sampling
            // figures all happen in one transaction. The transaction is completed only after
            // RF.Save.
            using (var scope = DbAccesserFactory.TransactionScope(PqcEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                FinInspBill bill = GetById<FinInspBill>(billId);
                // IsShow comes from the fill-button config. GetFinInspIsShowFillCommand throws
                // when that config is missing, which aborts the whole step.
                bill.IsShow = GetFinInspIsShowFillCommand();
                // SetInitStandardVer runs first, with the bill's own IsFinInsp flag, and only then
                // is GetStandardDetails read. With no standard details the bill cannot be
                // inspected.
                SetInitStandardVer(bill, null, bill.IsFinInsp);
                var standardDetails = GetStandardDetails(bill);
                if (standardDetails.Count < 1)
                {
                    // The error names the most specific context available: the process if one is
                    // set, otherwise the inspection mode, otherwise only the item.
                    if (bill.ProcessId != null)
                        throw new ValidationException("{0}单据 {1}产品 {2}工序未找到检验项目，请检查".L10N().FormatArgs(bill.No, bill.Item.Name, bill.Process.Name));
                    if (bill.InspectionMode != null)
                        throw new ValidationException("{0}单据 {1}产品 {2}检验方式未找到检验项目，请检查".L10N().FormatArgs(bill.No, bill.Item.Name, bill.InspectionMode.Name));
                    throw new ValidationException("{0}单据{1}产品未找到检验项目，请检查".L10N().FormatArgs(bill.No, bill.Item.Name));
                }
                // Old standard details are cleared before the rebuilt ones from BuildFinStdDetails
                // are added. Running the step again therefore replaces the details rather than
                // appending to them.
                bill.StandardDetails.Clear();
                bill.StandardDetails.AddRange(BuildFinStdDetails(bill));
                // Each header figure is the smallest value across the details, taken on its own.
                // For example, details with SamplingQty 8 and 5 and Re 2 and 1 give SampleQty 5
                // and Re 1. Because each minimum is taken separately, Ac and Aql may come from
                // different details.
                bill.SampleQty = bill.StandardDetails.Select(p => p.SamplingQty).Min();
                bill.Aql = bill.StandardDetails.Select(p => p.Aql).Min();
                bill.Ac = bill.StandardDetails.Select(p => p.Ac).Min();
                bill.Re = bill.StandardDetails.Select(p => p.Re).Min();
                RF.Save(bill);
                scope.Complete();
                return bill;
            }
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="bill"></param>
        /// <returns></returns>
        public virtual FinInspBill SaveBillMethod(FinInspBill bill)
        {
            // GetAllBillInfo replaces the passed bill before any check. Everything below,
            // including the return value, uses the object it returns.
            bill = GetAllBillInfo(bill);

            // A bill without standard details is refused. WritingReport is the step that fills
            // them.
            if (bill.StandardDetails.Count < 1)
                throw new ValidationException("未找到产品：{0} 对应的检验项目".L10nFormat(bill.Item.Name));
            foreach (FinStdDetail detail in bill.StandardDetails)
            {
                // Existing standard details are forced to Modified so the save writes all of them.
                // New ones keep New.
                if (detail.PersistenceStatus == PersistenceStatus.New) continue;
                detail.PersistenceStatus = PersistenceStatus.Modified;
            }
            foreach (FinInspSample info in bill.DetailList)
            {
                // A sample that was already Modified before this call loses IsFill, so a filled
                // sample that was edited no longer counts as filled. The check runs before the
                // status is forced to Modified, so unchanged samples keep their IsFill as it was.
                if (info.PersistenceStatus == PersistenceStatus.Modified) info.IsFill = false;
                if (info.PersistenceStatus == PersistenceStatus.New) continue;
                info.PersistenceStatus = PersistenceStatus.Modified;
            }
            // The first save of a Waiver bill starts the inspection. The status becomes
            // Inspecting, the current user becomes inspector, and the begin time is taken from the
            // database clock.
            if (bill.InspectionStatus == InspectionStatus.Waiver)
            {
                bill.InspectionStatus = InspectionStatus.Inspecting;
                bill.InspectorId = AppRuntime.IdentityId;
                bill.InspectDateBegin = (bill.GetRepository() as EntityRepository).GetDbTime();
            }
            // The header is marked Modified so the save writes it even when only child rows
            // changed.
            bill.PersistenceStatus = PersistenceStatus.Modified;
            RF.Save(bill);
            return bill;
        }


        /// <summary>
        /// 填充
        /// </summary>
        /// <param name="bill"></param>
        /// <returns></returns>
        public virtual FinInspBill FillFinInspBillMethod(FinInspBill bill)
        {
            // The whole fill runs in one transaction. Its first statement writes UpdateDate
            // straight onto the bill row, ahead of the reload and the save.
            using (var scope = DbAccesserFactory.TransactionScope(PqcEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                DB.Update<FinInspBill>()
             .Set(p => p.UpdateDate, DateTime.Now)
             .Where(p => p.Id == bill.Id)
             .Execute();

                bill = GetAllBillInfo(bill);

                if (bill.StandardDetails.Count < 1)
                    throw new ValidationException("未找到产品：{0} 对应的检验项目".L10nFormat(bill.Item.Name));
                // A fill always sets the bill to Inspecting with result Qualified and the current
                // user as inspector, whatever state the bill was in.
                bill.InspectionStatus = InspectionStatus.Inspecting;
                bill.InspectionResult = InspectionResult.Qualified;
                bill.InspectorId = AppRuntime.IdentityId;
                if (bill.InspectionStatus == InspectionStatus.Waiver)
                    bill.InspectDateBegin = (bill.GetRepository() as EntityRepository).GetDbTime();
                // Existing samples are discarded, and the fill replaces them all with generated
                // ones.
                bill.DetailList.Clear();
                // The candidate samples are the serial numbers of every barcode on the bill's work
                // order.
                var barcodes = Query<CYVIVO.Barcodes.Barcode>()
               .Where(p => p.WorkOrderId == bill.WorkOrderId)
               .Select(p => p.Sn)
               .ToList<string>()
               .ToList();

                // There must be at least SampleQty barcodes. For example, 30 barcodes with a
                // SampleQty of 20 pass. With only 15, the fill stops with a ValidationException
                // that carries both counts.
                if (barcodes.Count() < bill.SampleQty) throw new ValidationException("工单条码数{0}小于样本数{1}，请打印工单条码后重试".L10nFormat(barcodes.Count(), bill.SampleQty));

                // GetRandomList receives the full serial list and SampleQty cast to int. Its
                // result becomes the list of barcodes that are turned into samples.
                barcodes = GetRandomList(barcodes, (int)bill.SampleQty);

                foreach (var barcode in barcodes)
                {
                    // Each generated sample is marked filled and qualified at once. Its TestQty
                    // equals the number of standard details, and its detail rows come from
                    // CreateFillFinInspSampleDetail.
                    var finInspSample = new FinInspSample
                    {
                        Code = barcode,
                        TestQty = bill.StandardDetails.Count(),
                        IsFill = true,
                        InspectionResult = InspectionResult.Qualified
                    };
                    finInspSample.DetailList.AddRange(CreateFillFinInspSampleDetail(bill, null));
                    bill.DetailList.Add(finInspSample);
                }
                bill.PersistenceStatus = PersistenceStatus.Modified;
                RF.Save(bill);
                scope.Complete();
                return bill;
            }
        }

        /// <summary>
        /// Submits a bill after checking its sample count and every sample's results. Signing, the
        /// checks, status and time stamps, the save, the report figures and the defect records all
        /// run in one transaction. The failed-audit workflow, the data-sync push and the ASN audit
        /// run only after that scope has been completed and disposed.
        /// </summary>
        public virtual FinInspBill Submit(FinInspBill bill)
        {
            // Describes the Submit command on FinInspBill so that SignCmdPermissionController can
            // decide whether it needs a signature. This check runs before the transaction opens.
            SignatureData signatureData = new SignatureData
            {
                EntityType = typeof(FinInspBill).FullName,
                ParentType = typeof(FinInspBill).FullName,
                CommandName = "提交",
                Platform = 2
            };
            var isNeedSign = AppRuntime.Service.Resolve<SignCmdPermissionController>().CheckIsNeedToSign(signatureData);
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope(PqcEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                try
                {
                    #region 签名
                    // A signature record is saved only when the command needs signing and the
                    // password-check config is false. GetFinInspBillNeedSign is only evaluated
                    // when signing is needed. The record uses the current user as both operator
                    // and signer, and takes the trace id and signature type from LogContext.
                    if (isNeedSign && GetFinInspBillNeedSign() == false)
                    {
                        var name = typeof(FinInspBill).GetQualifiedName();
                        AppRuntime.Service.Resolve<ISignatureService>().Save(new SignatureInfo()
                        {
                            TraceId = LogContext.TraceId,
                            OperatorBy = AppRuntime.IdentityId,
                            SignatureBy = AppRuntime.IdentityId,
                            ModelType = name,
                            ModelName = FinInsp,
                            ModelIds = new double[] { bill.Id },
                            Models = new EntityList<FinInspBill>() { bill },
                            SignatureType = LogContext.SignatureType,
                            CommandName = "提交",
                            CommandClass = "CYVIVO.Web.PQC.FinInspBills.Commands.SubmitFinInspBillCommand",
                            ModuleKey = name,
                            ScopeKey = name
                        });
                    }
                    #endregion

                    // All count and result checks below read the bill returned by GetAllBillInfo.
                    bill = GetAllBillInfo(bill);

                    var config = ConfigService.GetConfig<FinInspMiniInspectConfigValue>(new FinInspMiniInspectConfig(), typeof(FinInspBill));
                    // With a minimum-count config and a minimum above SampleQty, every sample must
                    // be scanned: minimum 5 with SampleQty 3 needs exactly 3. Otherwise at least
                    // the minimum is required, and while no sample is disqualified the full
                    // SampleQty must be reached. For example, with minimum 5 and SampleQty 20: 4
                    // scans fail, 7 scans with one disqualified pass, and 7 scans all qualified
                    // fail.
                    if (config?.MiniCount != null)
                    {
                        if (config.MiniCount > bill.SampleQty)
                        {
                            if (bill.DetailList.Count() != bill.SampleQty)
                            {
                                throw new ValidationException("工单计划数量小于最小检测数，需要全部检测。");
                            }
                        }
                        else
                        {
                            if (bill.DetailList.Count() < config.MiniCount)
                            {
                                throw new ValidationException("最小检测数量为{0}，扫描条码数{1}不符合，请修改后提交".L10nFormat(config.MiniCount.Value, bill.DetailList.Count()));
                            }

                            if (!bill.DetailList.Any(t => t.InspectionResult.GetValueOrDefault() == InspectionResult.Disqualified)
                                && bill.DetailList.Count() != bill.SampleQty)
                            {

                                throw new ValidationException("检测数量为全部合格但未达到样本数量{0}，请继续检测。".L10nFormat(bill.SampleQty));
                            }
                        }
                    }
                    else
                    {
                        // Without the config, the scanned count must equal SampleQty exactly.
                        if (bill.DetailList.Count() != bill.SampleQty)
                            throw new ValidationException("单据样本数为{0}，扫描条码数{1}不符合，请修改后提交".L10nFormat(bill.SampleQty, bill.DetailList.Count()));
                    }

                    // Every sample needs a result, every enabled qualitative row needs a QuaVal,
                    // and every disqualified row needs defect codes. The first breach stops the
                    // submit.
                    foreach (var sampleDetail in bill.DetailList)
                    {
                        if (!sampleDetail.InspectionResult.HasValue)
                            throw new ValidationException("扫描条码{0}未检验，请检验后提交".L10nFormat(sampleDetail.Code));
                        foreach (var samplingDetail in sampleDetail.DetailList.Where(p => p.CheckTag == CheckTag.Qualitative))
                        {
                            if (samplingDetail.IsEnable == true && (!samplingDetail.QuaVal.HasValue))
                                throw new ValidationException("定性检验项目{0}为必检，标签{1}样本值必须全部填写后保存".L10nFormat(samplingDetail.InspectItemName,
                                    sampleDetail.Code));
                        }
                        if (sampleDetail.DetailList.Any(p => p.InspectionResult == InspectionResult.Disqualified && p.DefectCodes.IsNullOrEmpty()))
                            throw new ValidationException("扫描条码{0}存在不合格但缺陷代码为空的检验项目，请填写后提交".L10nFormat(sampleDetail.Code));
                    }
                    var repo = (bill.GetRepository() as EntityRepository);
                    // An earlier begin time is kept and is set only when missing. The end time is
                    // always the database time of this submit.
                    if (!bill.InspectDateBegin.HasValue) bill.InspectDateBegin = repo.GetDbTime();
                    bill.InspectionStatus = InspectionStatus.Submit;
                    bill.InspectDateEnd = repo.GetDbTime();
                    bill.InspectorId = AppRuntime.IdentityId;
                    RecordRuleStage(bill);

                    // A disqualified bill gets its failed-list audit record id stored before the
                    // save, so the id is saved with the bill.
                    if (bill.InspectionResult == InspectionResult.Disqualified)
                    {
                        bill.FailedListAuditId = AddFailedListAudit(bill, null, bill.FactoryId);
                    }

                    RF.Save(bill);
                    // PrepareDataForReport and RecordDefectsToDetails run after the save but still
                    // inside the transaction. BillInspSubmitted runs only for disqualified bills.
                    PrepareDataForReport(bill);
                    RecordDefectsToDetails(bill);
                    if (bill.InspectionResult == InspectionResult.Disqualified)
                    {
                        BillInspSubmitted(bill);
                    }
                    scope.Complete();
                }
                catch (Exception ex)
                {
                    // When the root of the failure is a ValidationException, the bill object in
                    // hand is set back to Inspecting, undoing the Submit status set above. Other
                    // exceptions leave it unchanged. In both cases the bare throw rethrows the
                    // exception and keeps its stack trace.
                    if (ex.GetBaseException() is ValidationException)
                    {
                        bill.InspectionStatus = InspectionStatus.Inspecting;
                    }

                    throw;
                }
            }

            // The failed-audit workflow is started only after the transaction scope has been
            // completed and disposed.
            if (bill.InspectionResult == InspectionResult.Disqualified)
            {
                StartFailedAuditWorkFlow(bill);
            }

            // A qualified bill with a work order also pushes a trace message and calls
            // AuditAsnByWoId for that work order. A bill without a work order skips both.
            if (bill.InspectionResult == InspectionResult.Qualified && bill.WorkOrderId != null)
            {
                #region 数据追溯
                AppRuntime.Service.Resolve<DataSyncPushController>().SendDataSyncPushMsg(new FinInspBillMsg
                {
                    BillId = bill.Id,
                    WorkOrderId = bill.WorkOrderId.Value
                });
                #endregion

                #region ast
                AppRuntime.Service.Resolve<IAsnErpUpload>().AuditAsnByWoId(bill.WorkOrderId.Value, 10);
                #endregion
            }

            return bill;
        }

        /// <summary>
        /// 获取成品检验单配置Value：签名是否校验密码
        /// </summary>
        /// <returns></returns>
        public virtual bool GetFinInspBillNeedSign()
        {

            // A missing config is an error, not a default. When NeedSign is true, Submit skips its
            // own signature save.
            var config =
                 ConfigService.GetConfig<FinInspNeedSignConfigValue>(new FinInspNeedSignConfig(), typeof(FinInspBill));
            if (config == null) throw new ValidationException("未找到成品检验单【签名是否校验密码配置项】，请检查规则配置".L10N());
            return config.NeedSign;


        }

        /// <summary>
        /// 获取成品检验单 - 填充功能开关配置是否显示
        /// </summary>
        /// <returns></returns>
        public virtual bool GetFinInspIsShowFillCommand()
        {
            // This config is also required. WritingReport copies IsShow onto each bill it
            // prepares.
            var config =
                 ConfigService.GetConfig<FinInspIsShowFillCommandConfigValue>(new FinInspIsShowFillCommandConfig(), typeof(FinInspBill));
            if (config == null) throw new ValidationException("未找到成品检验单【是否显示填充按钮】，请检查规则配置".L10N());
            return config.IsShow;
        }

        /// <summary>
        ///获取成品检验单【默认生成单据工序】
        /// </summary>
        /// <returns></returns>
        public virtual Process GetFinInspBillProcess()
        {
            // CreateFinInspBills uses this process for every bill it creates. A config whose
            // Process is null makes that caller fail when it reads Process.Id.
            var config =
             ConfigService.GetConfig<FinInspBillProcessConfigValue>(new FinInspBillProcessConfig(), typeof(FinInspBill));
            if (config == null) throw new ValidationException("成品检验单【默认生成单据工序】未配置，请检查规则配置".L10N());
            return config.Process;
        }

        /// <summary>
        /// 准备成品检验单报表汇总数据
        /// </summary>
        /// <param name="bill"></param>
        protected virtual void PrepareDataForReport(FinInspBill bill)
        {
            var qualityCategory = AppRuntime.Service.Resolve<ItemController>().GetQualityCategory(bill.ItemId, CategoryType.Quality);

            // No report figures are kept for bills missing a workshop, line, work group or an
            // item quality category.
            if (qualityCategory == null || !qualityCategory.ItemCategoryId.HasValue || bill.WorkShopId == null || bill.LineId == null || bill.WorkGroupId == null)
                return;
            // One report record is looked up per bill, quality category and today's date. Today is
            // taken from the application clock.
            var result = AppRuntime.Service.Resolve<PqcBillReportController>().GetReportRecord(bill, qualityCategory.ItemCategoryId.Value, DateTime.Today);

            // When no record exists yet, a new one is saved with the bill's item, category,
            // workshop, line, work group and process (if any), and WriteReportData then fills it.
            // Otherwise the existing record's counters are updated.
            if (result == null)
            {
                var report = new PrepareDataForSamplBillReport();
                report.ItemId = bill.ItemId;
                report.ItemCategoryId = qualityCategory.ItemCategoryId.Value;
                report.WorkShopId = bill.WorkShopId.Value;
                report.LineId = bill.LineId.Value;
                if (bill.ProcessId != null)
                    report.ProcessId = bill.ProcessId.Value;
                report.WorkGroupId = bill.WorkGroupId.Value;
                RF.Save(report);
                WriteReportData(bill, report);
            }
            else UpdateReportData(bill, result);
        }

        /// <summary>
        /// 更新报表
        /// </summary>
        /// <param name="bill"></param>
        /// <param name="result"></param>
        private void UpdateReportData(FinInspBill bill, PrepareDataForSamplBillReport result)
        {
            // A counter below 1 restarts at 1, and any other counter grows by one. For example,
            // TotalQty 4 becomes 5 and TotalQty 0 becomes 1. PassQty or FailQty rises according to
            // the result, and a bill with neither result adds only to TotalQty. The new values are
            // computed from the record as it was read and written in one update on its id.
            var totalQty = result.TotalQty < 1 ? 1 : result.TotalQty + 1;
            var sql = DB.Update<PrepareDataForSamplBillReport>()
                .Set(p => p.TotalQty, totalQty);
            if (bill.InspectionResult == InspectionResult.Qualified)
            {
                var passQty = result.PassQty < 1 ? 1 : result.PassQty + 1;
                sql.Set(p => p.PassQty, passQty);
            }
            else if (bill.InspectionResult == InspectionResult.Disqualified)
            {
                var failQty = result.FailQty < 1 ? 1 : result.FailQty + 1;
                sql.Set(p => p.FailQty, failQty);
            }
            sql.Where(p => p.Id == result.Id)
                .Execute();
        }

        /// <summary>
        /// 样本数量>=检验项目样本数,则该检验单成品检验结果合格,检验人为登录人,检验时间为服务器时间
        /// </summary>
        /// <returns></returns>
        public virtual void AllQualifiedSampleValue(List<double> ids, EntityList<FinInspSampleDetail> details)
        {
            // Marks the samples with the given ids as Qualified and sets QuaVal Qualified on every
            // detail row of those samples. It then updates the bill header. All of this happens in
            // one transaction.
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope(PqcEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                #region Data Load;

                DB.Update<FinInspSample>()
                    .Set(p => p.InspectionResult, InspectionResult.Qualified)
                    .Where(p => ids.Contains(p.Id))
                    .Execute();

                DB.Update<FinInspSampleDetail>()
                .Set(p => p.QuaVal, QualifiedMode.Qualified)
                .Where(p => ids.Contains(p.FinInspSampleId))
                .Execute();

                // The bill is taken from the first detail's sample navigation, not from ids. An
                // empty or null details list therefore ends the call with a
                // NullReferenceException.
                var bill = details.FirstOrDefault().FinInspSample.FinInspBill;
                // The count is read after the updates above, in the same transaction, so the newly
                // qualified samples are included. For example, with SampleQty 5 and 5 qualified
                // samples the result becomes Qualified. With 4, only the inspector, begin time and
                // Inspecting status are written. InspectDateBegin is overwritten on every call.
                if (Query<FinInspSample>().Count(p => p.FinInspBillId == bill.Id && p.InspectionResult == InspectionResult.Qualified) >=
                      bill.SampleQty)
                {
                    DB.Update<FinInspBill>()
                        .Set(p => p.InspectDateBegin, DateTime.Now)
                        .Set(p => p.InspectorId, AppRuntime.IdentityId)
                        .Set(p => p.InspectionStatus, InspectionStatus.Inspecting)
                        .Set(p => p.InspectionResult, InspectionResult.Qualified)
                        .Where(p => p.Id == bill.Id)
                        .Execute();
                }
                else
                {

                    DB.Update<FinInspBill>()
                    .Set(p => p.InspectDateBegin, DateTime.Now)
                    .Set(p => p.InspectorId, AppRuntime.IdentityId)
                    .Set(p => p.InspectionStatus, InspectionStatus.Inspecting)
                    .Where(p => p.Id == bill.Id)
                    .Execute();
                }
                #endregion

                scope.Complete();
            }

        }

        /// <summary>
        /// 打印模板入口
        /// </summary>
        /// <param name="entityName">查询条件</param>
        /// <param name="keyword">查询条件</param>
        /// <returns>打印模板实体集合</returns>
        public virtual EntityList<PrintTemplate> GetPrintTemplateByEntityName(string entityName, string keyword, PagingInfo pagingInfo = null, EagerLoadOptions eagerLoadOptions = null)
        {
            // Returns only templates in Normal state for the entity name. A non-empty keyword adds
            // a substring match on the entity name. Paging and eager loading are optional.
            return Query<PrintTemplate>()
                .Where(t => t.EntityName == entityName)
                .Where(t => t.State == ModelStatus.Normal)
                .WhereIf(!string.IsNullOrEmpty(keyword), t => t.EntityName.Contains(keyword))
                .ToList(pagingInfo, eagerLoadOptions);
        }

        /// <summary>
        /// 工单是否存在已合格成品检验单
        /// </summary>
        /// <param name="woId">工单id</param>
        /// <returns>是否存在</returns>
        public virtual bool WoHasPassFinInspBill(double woId)
        {
            // True only for a bill that is both submitted and qualified. An open bill or a
            // disqualified bill does not count.
            return Query<FinInspBill>().Count(p => p.WorkOrderId == woId && p.InspectionStatus == InspectionStatus.Submit &&
                                                        p.InspectionResult == InspectionResult.Qualified) > 0;
        }

        public virtual FinInspSample GetFinSampInspDetail(string code, FinInspBill Bill)
        {
            // Only the Id of the passed bill is used. The bill is reloaded, so the count check
            // sees the samples already stored.
            double id = Bill.Id;
            FinInspBill bill = GetById<FinInspBill>(id);
            // Scanning stops once the stored samples reach SampleQty. For example, SampleQty 5
            // with 5 samples refuses a sixth.
            if ((bill.DetailList.Count() >=
                bill.SampleQty)) throw new ValidationException("扫描样本数量不能超过检验项目样本数!".L10N());
            // The scanned serial must belong to a barcode on the bill's work order.
            var barcode = Query<Barcode>().Where(p => p.Sn == code && p.WorkOrderId == bill.WorkOrderId)
                .FirstOrDefault();
            if (barcode == null) throw new ValidationException("扫描条码不属于当前检验单的工单!".L10N());
            var finInspSample = new FinInspSample
            {
                Code = code,
                TestQty = bill.StandardDetails.Count()
            };

            // Unlike the fill path, no result and no IsFill are set here. The detail rows come
            // from CreateFinInspSampleDetail.
            finInspSample.DetailList.AddRange(CreateFinInspSampleDetail(bill, null));
            bill.DetailList.Add(finInspSample);
            // Any accepted scan moves the bill to Inspecting and saves it together with the new
            // sample.
            bill.InspectionStatus = InspectionStatus.Inspecting;
            RF.Save(bill);
            return finInspSample;
        }

        /// <summary>
        /// 生成填充样本详情
        /// </summary>
        /// <param name="bill"></param>
        /// <returns></returns>
        public virtual EntityList<FinInspSampleDetail> CreateFillFinInspSampleDetail(FinInspBill bill, CheckTag? checkTag)
        {
            // Takes the rows from CreateFinInspSampleDetail and fills each one so that it passes.
            // Quantitative rows get a value from GetRandomNumber, qualitative rows get QuaVal
            // Qualified, and every row is marked Qualified.
            var details = CreateFinInspSampleDetail(bill, checkTag);
            foreach (var detail in details)
            {
                if (detail.CheckTag == CheckTag.Quantity)
                {
                    // A quantitative row missing either limit or either comparison operator cannot
                    // be filled. The whole fill then fails, naming the inspection item.
                    if (!detail.LimitLow.HasValue || !detail.LimitLowCompare.HasValue || !detail.LimitMax.HasValue ||
                        !detail.LimitMaxCompare.HasValue) 
                        throw new ValidationException("成品检验单定量检验项目【{0}】存在上/下限为空，不可自动填充".L10nFormat(detail.InspectItemName));
                    // count starts at 0 and is passed to GetRandomNumber along with both limits,
                    // their compare modes and the row's accuracy.
                    int count = 0;
                    detail.CheckValue = GetRandomNumber(detail.LimitMax.Value, detail.LimitLow.Value, detail.LimitLowCompare.Value, detail.LimitMaxCompare.Value, detail.Accuracy, count);
                }
                else if (detail.CheckTag == CheckTag.Qualitative) detail.QuaVal = QualifiedMode.Qualified;
                detail.InspectionResult = InspectionResult.Qualified;
            }
            return details;
        }

        public virtual void CreateFinInspBills(List<FinInspBillCreateInfo> infos)
        {
            // The factory, inspection mode and process are each looked up once and shared by every
            // bill in the batch. The factory and mode are found by fixed names, the process from
            // config. A missing mode makes the read of inspctionMode.Id throw, while a missing
            // factory leaves FactoryId null.
            var factory = AppRuntime.Service.Resolve<EnterpriseController>().GetEmployeeFactories(null, "啄木鸟工厂").FirstOrDefault();
            InspectionMode inspctionMode = AppRuntime.Service.Resolve<InspectionItemController>().GetInspectionModes(null, "正常").FirstOrDefault();
            var inspctionProcess = GetFinInspBillProcess();
            foreach (var info in infos)
            {
                // Each bill is created in Waiver status as OQC with IsFinInsp true, and draws a
                // fresh number from GetFinInspBillNo. The info's ResourceId becomes the bill's
                // line.
                var bill = new FinInspBill()
                {
                    No = GetFinInspBillNo(),
                    InspectionStatus = InspectionStatus.Waiver,
                    InspectionType = InspectionType.OQC,
                    WorkOrderId = info.WorkOrderId,
                    ItemId = info.ItemId,
                    WorkShopId = info.WorkShopId,
                    LineId = info.ResourceId,
                    ProcessId = inspctionProcess.Id,
                    InspectionModeId = inspctionMode.Id,
                    FactoryId = factory?.Id,
                    Qty = info.Qty,
                    AsnId = info.AsnId,
                    IsFinInsp = true
                };
                // The bill is saved first, and GetFinStdDetails is then called with the id of the
                // saved bill.
                RF.Save(bill);
                GetFinStdDetails(bill.Id);
            }
        }

        /// <summary>
        /// 根据产品Id，获取成品检验对应的标准的检验项目
        /// </summary>
        /// <param name="itemId"></param>
        /// <param name="processId"></param>
        /// <returns></returns>
        public virtual List<StandardDetailInfo> GetProcessStandardDetails(double itemId, double processId)
        {
            // Returns an empty list, not an error, when the item has no quality category or when
            // no standard matches.
            var standardDetailInfos = new List<StandardDetailInfo>();
            var category = AppRuntime.Service.Resolve<ItemController>().GetQualityCategory(itemId, CategoryType.Quality);
            if (category == null || category.ItemCategory == null) return standardDetailInfos;
            var item = GetById<Item>(itemId);
            // The scope defaults to Inner. Export moves it to Outer and Domestic keeps Inner, so
            // any other sale area is also treated as Inner.
            var applicationScope = ApplicationScope.Inner;
            if (item.SaleArea == SaleAreaType.Export)
            {
                applicationScope = ApplicationScope.Outer;
            }
            if (item.SaleArea == SaleAreaType.Domestic)
            {
                applicationScope = ApplicationScope.Inner;
            }

            // The candidates are active OQC standards of the quality category for the item's scope
            // or for Inner. They are loaded, sorted in memory by QmsCommonHelper.getVersion, and
            // the highest version is taken. An export item can therefore get an Inner standard
            // when that standard has the higher version.
            var standard = Query<CategoryInspectionStandard>().Where(p => p.QualityCategoryId == category.ItemCategoryId &&
                p.InspectionType == InspectionType.OQC &&
                p.State == ModelStatus.Normal &&
                (p.ApplicationScope == applicationScope || p.ApplicationScope == ApplicationScope.Inner)).ToList().OrderByDescending(p => QmsCommonHelper.getVersion(p.Version)).FirstOrDefault();

            if (standard == null) return standardDetailInfos;
            // Only details of the chosen standard for the requested process are turned into infos.
            var categoryInspectionDetails = Query<CategoryInspectionDetail>()
                .Where(p => p.CategoryInspectionId == standard.Id && p.ProcessId == processId)
                .ToList();
            foreach (var detail in categoryInspectionDetails)
            {
                // Both compare operators are read with .Value, so a detail missing either one
                // throws. Each display text joins the operator's label with the limit value.
                standardDetailInfos.Add(new StandardDetailInfo
                {
                    IsSuitable = detail.IsSuitable,
                    Category = detail.Category,
                    Name = detail.Name,
                    LimitLowCompare = (int)detail.LimitLowCompare.Value,
                    LimitLow = detail.LimitLow,
                    LimitLowDisplay = detail.LimitLowCompare.ToLabel() + detail.LimitLow.ToString(),
                    LimitMaxCompare = (int)detail.LimitMaxCompare.Value,
                    LimitMax = detail.LimitMax,
                    LimitMaxDisplay = detail.LimitMaxCompare.ToLabel() + detail.LimitMax.ToString(),
                    UnitId = detail.UnitId,
                    Accuracy = detail.Accuracy,
                    CheckEquipCodes = detail.CheckEquipCodes,
                    CheckEquipNames = detail.CheckEquipNames,
                    InspectionBasis = detail.InspectionBasis
                });
            }
            return standardDetailInfos;
        }

        /// <summary>
        /// 不合格报告查询（包括过程检验单、成品检验单）
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual EntityList<DisqualifiedReprotViewModle> GetDisqualifiedReprotViewModle(DisqualifiedReprotViewModleCriteria criteria)
        {
            // Gathers disqualified bills of the requested kind or kinds and maps them to report
            // rows. It then sorts by CreateTime descending and pages in memory.
            EntityList<DisqualifiedReprotViewModle> vmList = new EntityList<DisqualifiedReprotViewModle>();
            EntityList<FinInspBill> finInspBills = new EntityList<FinInspBill>();
            EntityList<SamplingInspBill> samplingInspBills = new EntityList<SamplingInspBill>();
            // ProductInspection and ProcessInspection each load one source. Any other InspType
            // loads both.
            switch (criteria.InspType)
            {
                case InspTypeEnum.ProcessInspection:
                    samplingInspBills = GetSamplingInspBill(criteria);
                    break;
                case InspTypeEnum.ProductInspection:
                    finInspBills = GetFinInspBills(criteria);
                    break;
                default:
                    finInspBills = GetFinInspBills(criteria);
                    samplingInspBills = GetSamplingInspBill(criteria);
                    break;
            }
            vmList.AddRange(SamplingInspBill2DisqualifiedReprot(samplingInspBills));
            vmList.AddRange(FinInspBill2DisqualifiedReprot(finInspBills));
            var pagingInfo = criteria.PagingInfo;
            // Page numbers start at 1, so page 3 of size 20 skips 40 rows and takes 20. PagingInfo
            // must be present. The total count is the size of the whole merged list, not of the
            // page.
            var intx = (pagingInfo.PageNumber - 1) * pagingInfo.PageSize;
            var inty = pagingInfo.PageSize;
            var data = vmList.OrderByDescending(s => s.CreateTime).Skip(intx).Take(inty).ToList().AsEntityList();
            data.SetTotalCount(vmList.Count());

            return data;
        }

        /// <summary>
        /// 成品检验查询入口
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual EntityList<FinInspBill> GetFinInspBills(DisqualifiedReprotViewModleCriteria criteria)
        {
            // Only disqualified final-inspection bills are included, and every filter below is
            // optional.
            var queryer = Query<FinInspBill>().Where(p => p.IsFinInsp == true && p.InspectionResult == InspectionResult.Disqualified);
            #region where条件

            if (criteria.InspNo.IsNotEmpty()) queryer.Where(p => p.No.Contains(criteria.InspNo));


            // The text filters on work order, item code, spec, model and process are joins whose
            // condition carries the substring match. A bill without a matching related row drops
            // out.
            if (criteria.WorkOrder.IsNotEmpty()) queryer.Join<WorkOrder>((bill, wo) => bill.WorkOrderId == wo.Id && wo.No.Contains(criteria.WorkOrder));

            if (criteria.WorkShopId > 0) queryer.Where(p => p.WorkShopId == criteria.WorkShopId);

            if (criteria.LineId > 0) queryer.Where(p => p.LineId == criteria.LineId);

            if (criteria.ItemCode.IsNotEmpty()) queryer.Join<Item>((bill, item) => bill.ItemId == item.Id && item.Code.Contains(criteria.ItemCode));

            if (criteria.ProductSpec.IsNotEmpty()) queryer.Join<Item>((bill, item) => bill.ItemId == item.Id && item.SpecificationModel.Contains(criteria.ProductSpec));

            if (criteria.ProductModel.IsNotEmpty()) queryer.Join<Item>((bill, item) => bill.ItemId == item.Id && item.Model.Name.Contains(criteria.ProductModel));

            if (criteria.Process.IsNotEmpty()) queryer.Join<Process>((bill, process) => bill.ProcessId == process.Id && process.Name.Contains(criteria.Process));

            // Inspection item and issue type match when any sample detail of the bill matches. The
            // issue type filter reads criteria.IssueType.Name, so IssueType must be set whenever
            // IssueTypeId is positive.
            if (criteria.InspectionItem.IsNotEmpty()) queryer.Exists<FinInspSampleDetail>((bill, details) => details.Where(detail => detail.FinInspSample.FinInspBillId == bill.Id && detail.InspectItemName.Contains(criteria.InspectionItem)));

            if (criteria.IssueTypeId > 0) queryer.Exists<FinInspSampleDetail>((bill, details) => details.Where(detail => detail.FinInspSample.FinInspBillId == bill.Id && detail.ProblemType.Contains(criteria.IssueType.Name)));

            // Here the date range applies to UpdateDate, with both bounds inclusive.
            if (criteria.InspectionDate.BeginValue.HasValue) queryer.Where(p => p.UpdateDate >= criteria.InspectionDate.BeginValue);
            if (criteria.InspectionDate.EndValue.HasValue) queryer.Where(p => p.UpdateDate <= criteria.InspectionDate.EndValue);
            #endregion

            // Work order, samples, item, workshop, line and inspector are eager loaded because
            // FinInspBill2DisqualifiedReprot reads all of them.
            var eagerLoadOptions = new EagerLoadOptions();
            eagerLoadOptions.LoadWith(FinInspBill.WorkOrderProperty);
            eagerLoadOptions.LoadWith(FinInspBill.DetailListProperty);
            eagerLoadOptions.LoadWith(FinInspBill.ItemProperty);
            eagerLoadOptions.LoadWith(FinInspBill.WorkShopProperty);
            eagerLoadOptions.LoadWith(FinInspBill.LineProperty);
            eagerLoadOptions.LoadWith(FinInspBill.InspectorProperty);

            eagerLoadOptions.LoadWithViewProperty();
            return queryer.ToList(eagerLoadOptions: eagerLoadOptions);
        }

        /// <summary>
        /// 过程检验单查询入口
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual EntityList<SamplingInspBill> GetSamplingInspBill(DisqualifiedReprotViewModleCriteria criteria)
        {
            // Applies the same filters to disqualified process inspection bills with IsFinInsp
            // false, matching on SamplingInspBillDetail rows.
            var queryer = Query<SamplingInspBill>().Where(p => p.IsFinInsp == false && p.InspectionResult == InspectionResult.Disqualified);
            #region where条件

            if (criteria.InspNo.IsNotEmpty()) queryer.Where(p => p.No.Contains(criteria.InspNo));


            if (criteria.WorkOrder.IsNotEmpty()) queryer.Join<WorkOrder>((bill, wo) => bill.WorkOrderId == wo.Id && wo.No.Contains(criteria.WorkOrder));

            if (criteria.WorkShopId > 0) queryer.Where(p => p.WorkShopId == criteria.WorkShopId);

            if (criteria.LineId > 0) queryer.Where(p => p.LineId == criteria.LineId);

            if (criteria.ItemCode.IsNotEmpty()) queryer.Join<Item>((bill, item) => bill.ItemId == item.Id && item.Code.Contains(criteria.ItemCode));

            if (criteria.ProductSpec.IsNotEmpty()) queryer.Join<Item>((bill, item) => bill.ItemId == item.Id && item.SpecificationModel.Contains(criteria.ProductSpec));

            if (criteria.ProductModel.IsNotEmpty()) queryer.Join<Item>((bill, item) => bill.ItemId == item.Id && item.Model.Name.Contains(criteria.ProductModel));

            if (criteria.Process.IsNotEmpty()) queryer.Join<Process>((bill, process) => bill.ProcessId == process.Id && process.Name.Contains(criteria.Process));

            if (criteria.InspectionItem.IsNotEmpty()) queryer.Exists<SamplingInspBillDetail>((bill, details) => details.Where(detail => detail.SamplingInspBillId == bill.Id && detail.InspectItemName.Contains(criteria.InspectionItem)));

            if (criteria.IssueTypeId > 0) queryer.Exists<SamplingInspBillDetail>((bill, details) => details.Where(detail => detail.SamplingInspBillId == bill.Id && detail.ProblemType.Contains(criteria.IssueType.Name)));

            // Here the range is split: the begin bound applies to InspectDateBegin and the end
            // bound to InspectDateEnd.
            if (criteria.InspectionDate.BeginValue.HasValue) queryer.Where(p => p.InspectDateBegin >= criteria.InspectionDate.BeginValue);
            if (criteria.InspectionDate.EndValue.HasValue) queryer.Where(p => p.InspectDateEnd <= criteria.InspectionDate.EndValue);
            #endregion


            // Process is loaded too, because the process report row shows the process name.
            var eagerLoadOptions = new EagerLoadOptions();
            eagerLoadOptions.LoadWith(SamplingInspBill.WorkOrderProperty);
            eagerLoadOptions.LoadWith(SamplingInspBill.DetailListProperty);
            eagerLoadOptions.LoadWith(SamplingInspBill.ItemProperty);
            eagerLoadOptions.LoadWith(SamplingInspBill.WorkShopProperty);
            eagerLoadOptions.LoadWith(SamplingInspBill.LineProperty);
            eagerLoadOptions.LoadWith(SamplingInspBill.InspectorProperty);
            eagerLoadOptions.LoadWith(SamplingInspBill.ProcessProperty);


            eagerLoadOptions.LoadWithViewProperty();
            return queryer.ToList(eagerLoadOptions: eagerLoadOptions);
        }

        /// <summary>
        /// 成品检验不合格查询
        /// </summary>
        /// <param name="finInspBills"></param>
        /// <returns></returns>
        public virtual EntityList<DisqualifiedReprotViewModle> FinInspBill2DisqualifiedReprot(EntityList<FinInspBill> finInspBills )
        {
            // Builds one report row per bill. The FinInsp label set here is what
            // GetDisqualifiedDtls later routes on, and DataId carries the bill id back.
            EntityList<DisqualifiedReprotViewModle> result = new EntityList<DisqualifiedReprotViewModle>();
            foreach (var item in finInspBills)
            {
                var vm = new DisqualifiedReprotViewModle();
                vm.DateInsp = item.UpdateDate.ToString("yyyy-MM-dd hh:mm:ss");
                vm.InspectionType = FinInsp;
                vm.InspNo = item.No;
                vm.WorkOrder = item.WorkOrder?.No;
                vm.ProductionWorkshop = item.WorkShop?.Name;
                vm.ProductionDepartment = item.Line?.Name;
                vm.ProductCode = item.ItemCode;
                vm.ProductName = item.ItemName;
                vm.ProductSpec = item.ItemSpecificationModel;
                vm.ProductModel = item.ProductModelName;
                // Plan quantity and work order number stay empty when the bill has no work order.
                // SamplingQuantity is the header SampleQty, and DefectiveQuantity sums FailQty
                // over the bill's samples.
                vm.TotalProduction = item.WorkOrder?.PlanQty.ToString();
                vm.SamplingQuantity = item.SampleQty.ToString();
                vm.DefectiveQuantity = item.DetailList.Sum(s => s.FailQty).ToString();
                vm.Inspector = item.Inspector?.Name;
                vm.Creator = item.CreateByName;
                vm.CreateTime = item.CreateDate.ToString();
                vm.DataId = item.Id;
                result.Add(vm);
            }
            return result;
        }

        /// <summary>
        /// 过程检验不合格查询
        /// </summary>
        /// <param name="samplingInspBills"></param>
        /// <returns></returns>
        public virtual EntityList<DisqualifiedReprotViewModle> SamplingInspBill2DisqualifiedReprot(EntityList<SamplingInspBill> samplingInspBills)
        {
            // Process rows differ from final rows: they carry the process name, use the bill Qty
            // as sampling quantity, and sum DefectQty over the detail rows.
            EntityList<DisqualifiedReprotViewModle> result = new EntityList<DisqualifiedReprotViewModle>();
            foreach (var item in samplingInspBills)
            {
                var vm = new DisqualifiedReprotViewModle();
                vm.DateInsp = item.UpdateDate.ToString("yyyy-MM-dd hh:mm:ss");
                vm.InspectionType = SamplingInsp;
                vm.InspNo = item.No;
                vm.WorkOrder = item.WorkOrder?.No;
                vm.ProductionWorkshop = item.WorkShop?.Name;
                vm.ProductionDepartment = item.Line?.Name;
                vm.ProductCode = item.ItemCode;
                vm.ProductName = item.ItemName;
                vm.ProductSpec = item.ItemSpecificationModel;
                vm.ProductModel = item.ProductModelName;
                vm.Process = item.Process?.Name;
                vm.TotalProduction = item.WorkOrder?.PlanQty.ToString();
                vm.SamplingQuantity = item.Qty.ToString();
                vm.DefectiveQuantity = item.DetailList.Sum(s => s.DefectQty).ToString();
                vm.Inspector = item.Inspector?.Name;
                vm.Creator = item.CreateByName;
                vm.CreateTime = item.CreateDate.ToString();
                vm.DataId = item.Id;
                result.Add(vm);
            }
            return result;
        }

        /// <summary>
        /// 根据页面选择，查询每个不合格清单的详情信息
        /// </summary>
        /// <param name="disqualifiedDtlObjs"></param>
        /// <returns></returns>
        public virtual EntityList<DisqualifiedDtlViewModle> GetDisqualifiedDtls(List<DisqualifiedDtlObj> disqualifiedDtlObjs)
        {
            #region 数据准备
            // A single EagerLoadOptions instance covers both the final-inspection sample graph and
            // the process detail graph, and it is passed to both queries.
            var eagerLoadOptions = new EagerLoadOptions();
            eagerLoadOptions.LoadWith(FinInspSample.FinInspBillProperty);
            eagerLoadOptions.LoadWith(FinInspSample.DetailListProperty);
            eagerLoadOptions.LoadWith(FinInspBill.ItemProperty);
            eagerLoadOptions.LoadWith(FinInspBill.InspectorProperty);
            eagerLoadOptions.LoadWith(FinInspSampleDetail.ProcessProperty);
            eagerLoadOptions.LoadWith(FinInspSampleDetail.DefectGradeProperty);
            eagerLoadOptions.LoadWith(FinInspBill.ItemProperty);
            eagerLoadOptions.LoadWith(FinInspBill.InspectorProperty);
            eagerLoadOptions.LoadWith(SamplingInspBill.DetailListProperty);
            eagerLoadOptions.LoadWith(SamplingInspBill.ProcessProperty);
            eagerLoadOptions.LoadWith(SamplingInspBillDetail.DefectGradeProperty);
            eagerLoadOptions.LoadWith(SamplingInspBillDetail.SamplingInspBillProperty);

            eagerLoadOptions.LoadWithViewProperty();
            // Rows labelled FinInsp go to the final-inspection query, and every other label goes
            // to the process query.
            var finInspBillIds = disqualifiedDtlObjs.Where(s => s.InspectionType == FinInsp).Select(s => s.DataId).ToList();
            var samplingInspBillIds = disqualifiedDtlObjs.Where(s => s.InspectionType != FinInsp).Select(s => s.DataId).ToList();

            // Only disqualified samples and disqualified process detail rows are loaded. The loops
            // below filter by result again as they walk each row.
            var finInspSamples = Query<FinInspSample>()
            .Where(s => finInspBillIds.Contains(s.FinInspBillId) && s.InspectionResult == InspectionResult.Disqualified)
            .ToList(eagerLoadOptions: eagerLoadOptions).ToList();

            var samplingInspBillDetails = Query<SamplingInspBillDetail>()
                .Where(s => samplingInspBillIds.Contains(s.SamplingInspBillId) && s.InspectionResult == InspectionResult.Disqualified)
                .ToList(eagerLoadOptions: eagerLoadOptions).ToList();

            // Defects for each source are loaded once up front. defectIds is reused for the second
            // lookup.
            var defectIds = AppRuntime.Service.Resolve<FinInspBillController>().VirtualGetDefectIds(finInspSamples.SelectMany(s => s.DetailList).ToList());
            var finInspSampledefects = AppRuntime.Service.Resolve<DefectController>().GetDefectList(defectIds);
            defectIds = AppRuntime.Service.Resolve<SamplingInspBillController>().VirtualGetDefectIds(samplingInspBillDetails.ToList());
            var samplingInspdefects = AppRuntime.Service.Resolve<DefectController>().GetDefectList(defectIds);
            #endregion
            var entityViewModle = new EntityList<DisqualifiedDtlViewModle>();
            // Output follows the order of the selection. For a final-inspection bill, one view row
            // is made per disqualified detail row of each disqualified sample.
            foreach (var disqualifiedDtlObj in disqualifiedDtlObjs)
            {
                switch (disqualifiedDtlObj.InspectionType)
                {
                    case FinInsp:
                        var finInspSampleDtlList = finInspSamples.Where(s => s.FinInspBillId == disqualifiedDtlObj.DataId
                        && s.InspectionResult == InspectionResult.Disqualified).ToList();
                        foreach (var dtl in finInspSampleDtlList)
                        {
                            foreach (var item in dtl.DetailList)
                            {
                                if (item.InspectionResult == InspectionResult.Disqualified)
                                {
                                    var vm = new DisqualifiedDtlViewModle();
                                    vm.InspectionNo = dtl.FinInspBill.No;
                                    vm.WO = dtl.FinInspBill.WorkOrder?.No;
                                    vm.MaterialCode = dtl.FinInspBill.Item.Code;
                                    // Inspector, DefectGrade and SamplingStep are read without
                                    // null checks, so each must be present on every disqualified
                                    // row or the call throws.
                                    vm.Inspector = dtl.FinInspBill.Inspector.Name;
                                    vm.Process = item.Process?.Name;
                                    vm.InspectionMark = item.CheckTag.ToLabel();
                                    vm.InspectionItem = item.InspectItemName;
                                    vm.TechnicalRequirement = item.TechnicalRequirements;
                                    // For final inspection the sample value is the sample's
                                    // barcode code, while the process case below shows the
                                    // sampling quantity instead.
                                    vm.SampleValue = dtl.Code;
                                    vm.DefectiveCount = item.DefectQty.ToString();
                                    vm.DefectDescription = item.DefectDescription;
                                    // Defect ids are resolved to codes and descriptions the same
                                    // way as in GetWritingReportDetails, using the defects loaded
                                    // up front.
                                    if (!item.DefectCodes.IsNullOrEmpty())
                                    {
                                        var defecttemp = new List<string>();
                                        defecttemp.AddRange(item.DefectCodes.Split(','));
                                        var defectList = defecttemp.Select(p => finInspSampledefects.FirstOrDefault(k => k.Id.ToString() == p)).Where(p => p != null);
                                        item.JoinDefectCodes = string.Join(",", defectList.Select(p => p.Code));
                                        item.JoinDefectCodeDescriptions = string.Join(",", defectList.Select(p => p.Description));
                                    }
                                    vm.DefectCode = item.JoinDefectCodes;
                                    vm.DefectCodeDescription = item.JoinDefectCodeDescriptions;
                                    vm.DefectRemark = item.Remark;
                                    vm.IssueType = item.ProblemType;
                                    vm.DefectLevel = item.DefectGrade.Name;
                                    vm.SamplingProcess = item.SamplingStep.Description;
                                    entityViewModle.Add(vm);
                                }
                            }
                        }
                        break;
                    // A process bill yields one view row per disqualified detail row. A label that
                    // matches neither constant hits the default case and adds nothing.
                    case SamplingInsp:
                        var samplingInspBillDetailList = samplingInspBillDetails.Where(s => s.SamplingInspBillId == disqualifiedDtlObj.DataId
                        && s.InspectionResult == InspectionResult.Disqualified).ToList();
                        foreach (var deatil in samplingInspBillDetailList)
                        {
                            var vm = new DisqualifiedDtlViewModle();
                            vm.InspectionNo = deatil.SamplingInspBill.No;
                            vm.WO = deatil.SamplingInspBill.WorkOrder?.No;
                            vm.MaterialCode = deatil.SamplingInspBill.Item.Code;
                            vm.Inspector = deatil.SamplingInspBill.Inspector.Name;
                            vm.Process = deatil.Process?.Name;
                            vm.InspectionMark = deatil.CheckTag.ToLabel();
                            vm.InspectionItem = deatil.InspectItemName;
                            vm.TechnicalRequirement = deatil.TechnicalRequirements;
                            vm.SampleValue = deatil.SamplingQty.ToString();
                            vm.DefectiveCount = deatil.DefectQty.ToString();
                            vm.DefectDescription = deatil.DefectDescription;
                            if (!deatil.DefectCodes.IsNullOrEmpty())
                            {
                                var defecttemp = new List<string>();
                                defecttemp.AddRange(deatil.DefectCodes.Split(','));
                                var defectList = defecttemp.Select(p => samplingInspdefects.FirstOrDefault(k => k.Id.ToString() == p)).Where(p => p != null);
                                deatil.JoinDefectCodes = string.Join(",", defectList.Select(p => p.Code));
                                deatil.JoinDefectCodeDescriptions = string.Join(",", defectList.Select(p => p.Description));
                            }
                            vm.DefectCode = deatil.JoinDefectCodes;
                            vm.DefectCodeDescription = deatil.JoinDefectCodeDescriptions;
                            vm.DefectRemark = deatil.Remark;
                            vm.IssueType = deatil.ProblemType;
                            vm.DefectLevel = deatil.DefectGrade.Name;
                            vm.SamplingProcess = deatil.SamplingStep.Description;
                            entityViewModle.Add(vm);
                        }
                        break;
                    default:
                        break;
                }
            }
            return entityViewModle;
        }
    }
}
