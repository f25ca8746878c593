/*
 * Runs an unqualified-audit workflow end to end inside the test process. A published definition of
 * init, processing-opinion and finish activities is started from an inspection bill. Its opinion
 * task is then completed through the API controller, and the flow, task and audit record are
 * checked. The constructor migrates the tables and installs a temporary app holding the web
 * workflow module. It then registers the engine with activities from the modules, initializes the
 * workflow and QMS modules, and re-subscribes the bill listener; Dispose restores the previous
 * app. A second test expects a fixed validation message when auditing a task that does not exist.
 */
using System;
using System.Linq;
using CYVIVO.Common.Algorithm;
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Core.Inspections;
using CYVIVO.Domain;
using CYVIVO.Domain.Serialization.Json;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.WorkFlows.QMS.UnqualifiedAudit;
using CYVIVO.IQC.IqcBills;
using CYVIVO.QMS.AuditFailedList;
using CYVIVO.QMS.Common;
using CYVIVO.QMS.WorkFlow.Activities.FinishAudit;
using CYVIVO.QMS.WorkFlow.Activities.InitAudit;
using CYVIVO.QMS.WorkFlow.Activities.ProcessingOpinion;
using CYVIVO.QMS.WorkFlow.AuditFailedList;
using CYVIVO.WorkFlow.Activities.Audit;
using CYVIVO.WorkFlow.Base.FlowDefinitions;
using CYVIVO.WorkFlow.Base.FlowInstances;
using CYVIVO.WorkFlow.Core.ActivityProperty;
using CYVIVO.AspNetCore.WorkFlow.Extensions;
using Elsa;
using Elsa.Models;
using Elsa.Services;
using Newtonsoft.Json;
using Xunit;
using Employee = CYVIVO.Resources.Employees.Employee;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 068 与工作流引擎的替身：101 的不合格审核流程从单据发起，经处理意见任务到回写单据结束；不存在的任务不能审核
    /// </summary>
    [Collection("DataTests")]
    public class WorkflowEngineTests : IDisposable
    {
        /// <summary>
        /// Read when the field initializer runs, before the constructor replaces AppRuntime.App, so
        /// Dispose can put the original back.
        /// </summary>
        private readonly IApp _previousApp = AppRuntime.App;

        /// <summary>引擎与各模块的服务按服务端的做法登记（未启动服务端时临时给出应用模块，编码段算法也按它查找）</summary>
        public WorkflowEngineTests()
        {
            PartTables.Migrate(typeof(FlowDefinition), typeof(FlowInstance), typeof(FlowTask), typeof(FlowProcessRecord), typeof(WorkFlowTaskAttachment),
                typeof(IqcBill), typeof(FailedListAudit), typeof(CYVIVO.QMS.ItemInspCharacteristicses.ItemInspCharacteristics), typeof(Employee), typeof(CYVIVO.Common.Employees.Employee), typeof(CYVIVO.Common.Organizations.Organization), typeof(CYVIVO.Warehouses.WarehouseEmployee),
                typeof(ConfigDetail), typeof(NumberRule), typeof(NumberRuleDetail), typeof(NumberSegment));
            var app = new RepositoryMapping.TestApp();
            app.Modules.Add(new CYVIVO.AspNetCore.WorkFlow.Module());
            AppRuntime.App = app;
            AppRuntime.Service.AddElsa(elsa => elsa.AddActivitiesFromCyvivoModule());
            new CYVIVO.WorkFlow.Module().Initialize(app);
            new CYVIVO.QMS.WorkFlow.Module().Initialize(app);
            // The listener is unsubscribed from both done events before Start is called. Because
            // the constructor runs once per test, this keeps subscriptions of the same singleton
            // from earlier runs from staying in place.
            AppRuntime.EventBus.Unsubscribe<ProcessingOpinionDoneEvent>(CYVIVO.IQC.IqcBills.Events.IqcBillUAEventListener.Instance);
            AppRuntime.EventBus.Unsubscribe<FinishAuditDoneEvent>(CYVIVO.IQC.IqcBills.Events.IqcBillUAEventListener.Instance);
            CYVIVO.IQC.IqcBills.Events.IqcBillUAEventListener.Instance.Start();
        }

        public void Dispose() => AppRuntime.App = _previousApp;

        /// <summary>
        /// Builds a property holding a single expression under the "Literal" key. The activity
        /// settings below are given in this form.
        /// </summary>
        private static ActivityDefinitionProperty Literal(string name, string value)
            => new ActivityDefinitionProperty { Name = name, Expressions = { ["Literal"] = value } };

        [Fact]
        public void An_unqualified_audit_runs_from_the_bill_through_its_processing_opinion_task_to_the_finished_flow()
        {
            var no = "WF-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // 流程进度的编号规则（固定字符段）
            var rule = new NumberRule { Code = no, Name = no };
            RF.Save(rule);
            var algorithm = typeof(FixedChar).FullName;
            // Segments are initialized only when no fixed-character segment exists yet, so
            // repeated runs do not add duplicates. The query is repeated afterwards to get the
            // segment in either case.
            if (RF.Query<NumberSegment>().Where(p => p.AlgorithmClass == algorithm).FirstOrDefault() == null)
                AppRuntime.Service.Resolve<NumberRuleController>().InitNumberSegment();
            var segment = RF.Query<NumberSegment>().Where(p => p.AlgorithmClass == algorithm).FirstOrDefault();
            // The rule gets a single fixed-character segment whose content is no and whose length
            // is no.Length.
            RF.Save(new NumberRuleDetail { RuleId = rule.Id, SegmentId = segment.Id, Length = no.Length, Config = new FixedSegmentConfig { ContString = no }.ToString() });
            // Registers a number configuration for FlowDefinition that points at the rule. Its
            // value is stored as JSON under the default category, using the config serializer
            // settings.
            var config = new Config { TypeName = typeof(CYVIVO.Common.Configs.CommonConfigs.NoConfig).GetQualifiedName(), EntityType = typeof(FlowDefinition).GetQualifiedName() };
            RF.Save(config);
            RF.Save(new ConfigDetail { ConfigId = config.Id, Category = DefaultCategory.Default.Id,
                Value = DomainJsonConvert.SerializeObject(new CYVIVO.Common.Configs.CommonConfigs.NoConfigValue { NumberRuleId = rule.Id }, ConfigValueSerializerSettings.Settings) });
            var handler = new Employee { Code = no, Name = "审理人" + no };
            RF.Save(handler);

            // 发布由 101 的节点组成的定义：单据信息 → 处理意见（处理人）→ 回写单据；启用的不合格审核流程按检验类型选中它
            var publisher = AppRuntime.Service.Resolve<IWorkflowPublisher>();
            var definition = publisher.New();
            // Init is given the inspection type by name, IQC, matching the bill and the category
            // config below.
            definition.Activities.Add(new ActivityDefinition { Id = "init", Type = nameof(InitAudit), Properties = { Literal("billInspType", nameof(InspectionType.IQC)) } });
            // The handler is a JSON array holding one Person unit, the saved employee. That is why
            // the opinion task is later expected to carry this employee as HandlerId.
            definition.Activities.Add(new ActivityDefinition { Id = "opinion", Type = nameof(ProcessingOpinion), DisplayName = "处理意见",
                Properties = { Literal("handler", JsonConvert.SerializeObject(new[] { new OrganizationalUnit { Id = handler.Id, DataType = OrganizationalUnitType.Person } })) } });
            definition.Activities.Add(new ActivityDefinition { Id = "finish", Type = nameof(FinishAudit) });
            // Both connections use the Done outcome, chaining init to opinion and opinion to
            // finish.
            definition.Connections.Add(new ConnectionDefinition("init", "opinion", Elsa.OutcomeNames.Done));
            definition.Connections.Add(new ConnectionDefinition("opinion", "finish", Elsa.OutcomeNames.Done));
            // 同一分类与配置只能有一个流程：先前运行留下的作废
            foreach (var old in RF.Query<FlowDefinition>().Where(p => p.CategoryName == QmsBillAuditCategory.CategoryName && !p.IsCancel).ToList())
            {
                old.IsCancel = true;
                RF.Save(old);
            }
            // The category config with InspectionType IQC is what lets the bill's audit select
            // this definition.
            var flowDefinition = new FlowDefinition { Name = no, DefinitionId = definition.DefinitionId, CategoryName = QmsBillAuditCategory.CategoryName, State = State.Enable,
                CategoryConfig = new QmsBillAuditConfig { InspectionType = InspectionType.IQC }.ToConfigJson() };
            RF.Save(flowDefinition);
            // The publish is waited on synchronously. The assertion then expects the
            // FlowDefinition row saved above to carry version 1.
            publisher.PublishAsync(definition).Wait();
            Assert.Equal(1, RF.GetById<FlowDefinition>(flowDefinition.Id).Version);

            // 不合格的检验单发起审核（009 提交不合格单据时的做法）
            var bill = new IqcBill { No = no, InspectionType = InspectionType.IQC, Qty = 10, WarehouseId = 1 };
            RF.Save(bill);
            // The audit is saved before the bill is linked to it, because the bill needs the
            // audit's Id.
            var audit = new FailedListAudit { BillId = bill.Id, InspNo = no, InspectionType = InspectionType.IQC, AudittingState = AudittingState.ToAudit };
            RF.Save(audit);
            bill.FailedListAuditId = audit.Id;
            RF.Save(bill);
            AppRuntime.Service.Resolve<FailedListAuditController>().ExecuteWorkflow(new ExecuteWorkflowModel
            {
                BillId = bill.Id, BillNo = no, InspectionType = InspectionType.IQC, StarterId = handler.Id, FailedListAuditId = audit.Id, CanCancel = true
            });

            // Single() also asserts that exactly one instance exists for this definition.
            var instance = RF.Query<FlowInstance>().Where(p => p.FlowDefinitionId == flowDefinition.Id).ToList().Single();
            Assert.Equal(WorkFlowStatus.审批中, instance.WorkFlowStatus);
            // SourceId holds the audit's id as a string, not the bill's id.
            Assert.Equal(audit.Id.ToString(), instance.SourceId);
            var task = RF.Query<FlowTask>().Where(p => p.FlowInstanceId == instance.Id && p.ActivityId == "opinion").ToList().Single();
            Assert.Equal(handler.Id, task.HandlerId);
            Assert.Equal(WorkFlowHandleStatus.ToDo, task.WorkFlowHandleStatus);

            // 处理人提交处理方式：任务完成，单据记下处理方式，流程经回写单据结束
            AppRuntime.Service.Resolve<FailedAuditApiController>().ProcessModeSubmit(new ProcessModeDto { TaskId = task.Id, ProcessMode = ProcessMode.Receipt, Memo = "让步接收" });

            Assert.Equal(WorkFlowHandleStatus.Finished, RF.GetById<FlowTask>(task.Id).WorkFlowHandleStatus);
            Assert.Equal(WorkFlowStatus.Complete, RF.GetById<FlowInstance>(instance.Id).WorkFlowStatus);
            var decided = RF.GetById<FailedListAudit>(audit.Id);
            Assert.Equal(ProcessMode.Receipt, decided.ProcessMode);
            Assert.Equal("让步接收", decided.Memo);
            Assert.Equal(AudittingState.Completed, decided.AudittingState);
            // The record ids are sorted before comparing, and the result shows exactly one record
            // for each of the three activities.
            Assert.Equal(new[] { "finish", "init", "opinion" },
                RF.Query<FlowProcessRecord>().Where(p => p.FlowInstanceId == instance.Id).ToList().Select(p => p.ActivityId).OrderBy(p => p));
        }

        [Fact]
        public void An_audit_of_a_task_that_does_not_exist_is_refused()
        {
            // FlowTaskId -1 matches no task, so the submit is refused before any audit happens.
            var error = Assert.Throws<ValidationException>(() => AppRuntime.Service.Resolve<AuditApiController>().AuditSubmit(new AuditActivity { FlowTaskId = -1 }));
            Assert.Equal("该流程任务不存在", error.Message);
        }
    }
}
