/*
 * Tests several quality features under a fixed principal and inventory organisation that Dispose
 * restores. It covers storage inspection save and label delete, the begin stage of a transfer
 * rule, and how the standards import matches existing standards. It also covers work order
 * filtering by plan begin date and the timeliness part of a personal score. Each instance has a
 * random tag that goes into numbers and codes, keeping its rows apart from other tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core.Inspections;
using CYVIVO.DataPortal;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.QMS.InspectionGroups;
using CYVIVO.QMS.SamplingPlans;
using CYVIVO.QMS.Standards;
using CYVIVO.QMS.Standards.Imports;
using CYVIVO.QMS.StorageInspections;
using CYVIVO.QMS.WorkbenchDatabase;
using CYVIVO.QMS.WorkOrders;
using CYVIVO.Security;
using CYVIVO.WorkBenchCommon.Workbench.Tasks;
using CYVIVO.ZENNOTIA.BaseData.Enums;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 100 质量：监装检验（复检保存后仍为已检验、按完整标签删除明细），转移规则的初始阶段（加严到正常），
    /// 物料检验标准导入时已有标准的匹配（一批中有的行有型号有的没有），工单按计划开始日期区间查询，个人综合得分的及时率
    /// </summary>
    [Collection("DataTests")]
    public class QmsInspectionAndStandardsTests : IDisposable
    {
        private readonly string _tag = Guid.NewGuid().ToString("N").Substring(0, 8);
        /// <summary>
        /// Captured at field initialisation, before the constructor overwrites both values.
        /// </summary>
        private readonly (System.Security.Principal.IPrincipal, int?) _previous = (AppRuntime.Principal, AppRuntime.InvOrg);

        public QmsInspectionAndStandardsTests()
        {
            PartTables.Migrate(typeof(StorageInspection), typeof(InspectionDetail), typeof(TransferRule), typeof(TransferRuleDetail),
                typeof(ItemInspectionStandard), typeof(WorkOrder), typeof(InspectGroupUser), typeof(InspectionGroup), typeof(TaskInfo), typeof(TaskType));
            AppRuntime.Principal = new DataPortalPrincipal(new LoginUser { Id = 2, EmployeeId = 1, Code = "001", Name = "张三" });
            AppRuntime.InvOrg = 1;
        }

        public void Dispose() => (AppRuntime.Principal, AppRuntime.InvOrg) = _previous;

        /// <summary>
        /// Saves an inspection plus one detail per label. Each label counts 10 units, so
        /// DeliveryQty is 10 times the number of labels.
        /// </summary>
        private StorageInspection NewInspection(InspectionStatusEnum status, params string[] labels)
        {
            var insp = new StorageInspection { CheckNo = "SI-" + _tag, DeliveryNo = "DN-" + _tag, DeliveryQty = 10 * labels.Length, InspectionStatus = status };
            RF.Save(insp);
            foreach (var label in labels)
                RF.Save(new InspectionDetail { StorageInspectionId = insp.Id, LabelNo = label, PackageNo = "P-" + _tag, PackingLabelQty = 10 });
            return insp;
        }

        [Fact]
        public void Saving_a_recheck_on_an_inspected_order_keeps_it_inspected()
        {
            var insp = NewInspection(InspectionStatusEnum.Inspectioned, "L-" + _tag);
            // Details are loaded as stored rows so the recheck judgment can be set on them before
            // saving.
            var details = DB.Query<InspectionDetail>().Where(p => p.StorageInspectionId == insp.Id).ToList();
            // Sets an NG recheck judgment on an order that is already Inspectioned.
            details[0].AgainJudgment = ResultJudgmentEnum.NG;

            AppRuntime.Service.Resolve<StorageInspectionController>().Save(RF.GetById<StorageInspection>(insp.Id), details);

            // After the save with the recheck, the status must still be Inspectioned.
            Assert.Equal(InspectionStatusEnum.Inspectioned, RF.GetById<StorageInspection>(insp.Id).InspectionStatus);
        }

        [Fact]
        public void Deleting_a_label_removes_that_label_not_a_longer_one_containing_it()
        {
            var label = "L-" + _tag;
            // Label "L-tag0" contains "L-tag", and both are saved on one order.
            var insp = NewInspection(InspectionStatusEnum.Inspecting, label + "0", label);

            // Deletes by delivery number and the shorter label.
            AppRuntime.Service.Resolve<StorageInspectionController>().DeleteStorageInspection(insp.DeliveryNo, label);

            var left = DB.Query<InspectionDetail>().Where(p => p.StorageInspectionId == insp.Id).ToList();
            // Only the longer label remains, so deletion matched the exact label and not labels
            // that merely contain it.
            Assert.Equal(label + "0", Assert.Single(left).LabelNo);
        }

        [Fact]
        public void Setting_stringency_to_normal_as_begin_stage_flags_it_and_clears_the_others()
        {
            var rule = new TransferRule { Code = "TR-" + _tag, Description = "转移" + _tag };
            // The NormalToStringency detail starts as the begin stage.
            rule.TransferRuleDetailList.Add(new TransferRuleDetail { StringencyTransfer = StringencyTransfer.NormalToStringency, Quantity = 10, TransferScore = 30, IsBeginStage = true });
            rule.TransferRuleDetailList.Add(new TransferRuleDetail { StringencyTransfer = StringencyTransfer.StringencyToNormal, Quantity = 5, ReceivedBatch = 5 });
            RF.Save(rule);
            // Found in memory after the save so its Id is known for the call and the asserts.
            var toNormal = rule.TransferRuleDetailList.First(p => p.StringencyTransfer == StringencyTransfer.StringencyToNormal);

            AppRuntime.Service.Resolve<SamplingPlanController>().SetBeginStage(toNormal);

            var details = DB.Query<TransferRuleDetail>().Where(p => p.TransferRuleId == rule.Id).ToList();
            // After SetBeginStage, the StringencyToNormal detail holds the flag and the other
            // detail has lost it.
            Assert.True(details.Single(p => p.Id == toNormal.Id).IsBeginStage);
            Assert.False(details.Single(p => p.Id != toNormal.Id).IsBeginStage);
        }

        [Fact]
        public void An_existing_standard_without_model_is_found_when_other_rows_of_the_import_carry_a_model()
        {
            // Random item Id from 1 to 100000000; adding 1 keeps it off zero.
            var itemId = (double)(Math.Abs(Guid.NewGuid().GetHashCode()) % 100000000 + 1);
            // Existing standard with no model.
            var existing = new ItemInspectionStandard { InspectionType = InspectionType.IncomeInspection, ItemId = itemId, Name = "STD-" + _tag, Version = "1.0", EffectiveStartTime = DateTime.Today };
            RF.Save(existing);
            // Row A matches the existing standard by type, item, name and version. Row B carries
            // only a model and has no stored counterpart.
            var rows = new List<ImportInspStandardModel>
            {
                new ImportInspStandardModel { InspectionType = InspectionType.IncomeInspection, ItemId = itemId, Name = "STD-" + _tag, Version = "1.0", StandardId = "A" },
                new ImportInspStandardModel { InspectionType = InspectionType.IncomeInspection, Model = "MD-" + _tag, Name = "STD2-" + _tag, Version = "1.0", StandardId = "B" },
            };

            var dic = AppRuntime.Service.Resolve<StandardsController>().GetItemInspStandardDic(rows);

            // The result is keyed by the import's StandardId. A resolves to the existing standard
            // even though B in the same batch has a model.
            Assert.Equal(existing.Id, dic["A"].Id);
            // B has no existing standard, so it gets no entry.
            Assert.False(dic.ContainsKey("B"));
        }

        [Fact]
        public void Work_orders_are_filtered_by_plan_begin_date_with_both_ends_inclusive()
        {
            // A date in 2090 or later, shifted by up to 2999 days from the tag's hash. This keeps
            // other tests' work orders out of the range.
            var begin = new DateTime(2090, 1, 1).AddDays(Math.Abs(_tag.GetHashCode()) % 3000);
            var wo = new WorkOrder { No = "WO-" + _tag, PlanQty = 100, OrderQty = 100, PlanBeginDate = begin, PlanEndDate = begin.AddDays(30) };
            RF.Save(wo);

            // The range runs from begin to one day after, and the order starts exactly at begin.
            // It is found only if the lower end is inclusive.
            var list = AppRuntime.Service.Resolve<CYVIVO.QMS.WorkOrders.WorkOrderController>().GetWorkOrders(
                new WorkOrderCriteria { No = _tag, PlanBeginDate = new DateRange { BeginValue = begin, EndValue = begin.AddDays(1) } });

            Assert.Contains(list, p => p.Id == wo.Id);
        }

        [Fact]
        public void A_late_task_lowers_the_timeliness_half_of_the_score_and_a_task_without_plan_end_does_not()
        {
            // Random user Id of at least 1000, so no other test's tasks are assigned to it.
            var userId = (double)(Math.Abs(Guid.NewGuid().GetHashCode()) % 100000000 + 1000);
            // Scores are computed for this principal; Dispose restores the previous one.
            AppRuntime.Principal = new DataPortalPrincipal(new LoginUser { Id = userId, EmployeeId = userId, Code = "U" + _tag, Name = "检验员" });
            var type = new TaskType { Name = "检验任务" };
            RF.Save(type);
            var now = DateTime.Now;
            // Both tasks share a content string ending with the current time in yyyy-MM-dd
            // HH:mm:ss.
            var content = "来料检验 已检 报检时间：" + now.ToString("yyyy-MM-dd HH:mm:ss");
            // T1 is late: planned to end two hours ago, actually ended one hour ago.
            RF.Save(new TaskInfo { Title = "T1-" + _tag, Content = content, TaskTypeId = type.Id, AssignToId = userId, Status = TaskStatus.Completed, PlanEnd = now.AddHours(-2), ActualEnd = now.AddHours(-1) });
            // T2 has no PlanEnd, so it cannot be judged late by plan end.
            RF.Save(new TaskInfo { Title = "T2-" + _tag, Content = content, TaskTypeId = type.Id, AssignToId = userId, Status = TaskStatus.Completed, ActualEnd = now });

            var score = AppRuntime.Service.Resolve<TaskCountRecordController>().CalculateScore();

            // Per the test name, the late task costs part of the timeliness half of the score, and
            // T2 costs nothing. The expected total is 75.
            Assert.Equal(75, score);
        }
    }
}
