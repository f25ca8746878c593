/*
 * Defines the persisted "reason analysis" record that hangs under a Problem as a tree of reasons,
 * together with its table mapping and a controller of queries over it. The entity exposes plain
 * fields, nullable references to process, supplier, item, responsibility and analyst, and
 * read-only view values pulled from the parent Problem and its Improvement. The controller can
 * find an existing node by text and parent, and can build an unsaved parent-to-child chain from an
 * Experience's reason fields. When a workflow starts, it loads every reason under a bill, clears
 * the workflow flag and marks rows for deletion in one save.
 */
using CYVIVO.CSM.Suppliers;
using CYVIVO.Defects;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Items;
using CYVIVO.PDCA.Common;
using CYVIVO.PDCA.Experiences;
using CYVIVO.Resources.Employees;
using CYVIVO.Tech.Processs;
using System;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.WorkFlow.Base;
using System.Collections.Generic;
using System.Data;

namespace CYVIVO.PDCA.Report
{
    /// <summary>
    /// Child rows of a Problem, shown by their Reason text; SupportTree in the config gives each
    /// row a TreePId, so the reasons under one problem form a tree.
    /// </summary>
    [ChildEntity]
    [DisplayMember("Reason")]
    [Label("原因分析")]
    [Serializable]
    public class ReasonAnalysis : DataEntity
    {
        public ReasonAnalysis()
        {
            // New instances start with IsSubmit true, so the check rules apply to them unless a
            // caller clears the flag first.
            IsSubmit = true;
        }
        /// <summary>
        /// 简写
        /// </summary>
        [Label("简称")]
        [MaxLength(7)]
        public static readonly Property<string> ReasonProperty = P<ReasonAnalysis>.Register(e => e.Reason);

        /// <summary>
        /// Short reason text; the mapped column is sized 4000 in the config.
        /// CheckReasonAnalysisTree matches on it, and ImportReasonAnalysisTree fills it from the
        /// experience's reason strings.
        /// </summary>
        public string Reason
        {
            get { return GetProperty(ReasonProperty); }
            set { this.SetProperty(ReasonProperty, value); }
        }

        /// <summary>
        /// 原因
        /// </summary>
        [Label("原因")]
        [MaxLength(1000)]
        public static readonly Property<string> AnalysisReasonProperty = P<ReasonAnalysis>.Register(e => e.AnalysisReason);

        public string AnalysisReason
        {
            get { return GetProperty(AnalysisReasonProperty); }
            set { this.SetProperty(AnalysisReasonProperty, value); }
        }

        /// <summary>
        /// 是否从质量经验导入方法
        /// </summary>
        [Label("是否来源于导入")]
        public static readonly Property<bool> IsImportProperty = P<ReasonAnalysis>.Register(e => e.IsImport);
        public bool IsImport
        {
            get { return GetProperty(IsImportProperty); }
            set { SetProperty(IsImportProperty, value); }
        }

        /// <summary>
        /// 原因类别
        /// </summary>
        [Label("原因类别")]
        public static readonly Property<ReasonCategory?> CategoryProperty = P<ReasonAnalysis>.Register(e => e.Category);

        public ReasonCategory? Category
        {
            get { return GetProperty(CategoryProperty); }
            set { this.SetProperty(CategoryProperty, value); }
        }
        /// <summary>
        /// 故障工序
        /// </summary>
        [Label("故障工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<ReasonAnalysis>.RegisterRefId<double>(e => e.ProcessId, ReferenceType.Normal);
        /// <summary>
        /// Process, supplier and item are optional references; a null id means no link, and the
        /// paired entity property resolves through this id.
        /// </summary>
        public double? ProcessId
        {
            get { return (double?)GetRefNullableId(ProcessIdProperty); }
            set { SetRefNullableId(ProcessIdProperty, value); }
        }
        public static readonly RefEntityProperty<Process> ProcessProperty = P<ReasonAnalysis>.RegisterRef(e => e.Process, ProcessIdProperty);
        public Process Process
        {
            get { return this.GetRefEntity<Process>(ProcessProperty); }
            set { this.SetRefEntity(ProcessProperty, value); }
        }
        /// <summary>
        /// 故障供应商
        /// </summary>
        [Label("故障供应商")]
        public static readonly IRefIdProperty SupplierIdProperty = P<ReasonAnalysis>.RegisterRefId<double>(e => e.SupplierId, ReferenceType.Normal);
        public double? SupplierId
        {
            get { return (double?)GetRefNullableId(SupplierIdProperty); }
            set { SetRefNullableId(SupplierIdProperty, value); }
        }
        public static readonly RefEntityProperty<Supplier> SupplierProperty = P<ReasonAnalysis>.RegisterRef(e => e.Supplier, SupplierIdProperty);
        public Supplier Supplier
        {
            get { return this.GetRefEntity<Supplier>(SupplierProperty); }
            set { this.SetRefEntity(SupplierProperty, value); }
        }
        /// <summary>
        /// 故障物料
        /// </summary>
        [Label("故障物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<ReasonAnalysis>.RegisterRefId<double>(e => e.ItemId, ReferenceType.Normal);
        public double? ItemId
        {
            get { return (double?)GetRefNullableId(ItemIdProperty); }
            set { SetRefNullableId(ItemIdProperty, value); }
        }
        public static readonly RefEntityProperty<Item> ItemProperty = P<ReasonAnalysis>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return this.GetRefEntity<Item>(ItemProperty); }
            set { this.SetRefEntity(ItemProperty, value); }
        }
        /// <summary>
        /// 故障责任
        /// </summary>
        [Label("故障责任")]
        public static readonly IRefIdProperty ResonsibilityIdProperty = P<ReasonAnalysis>.RegisterRefId<double>(e => e.ResonsibilityId, ReferenceType.Normal);

        /// <summary>
        /// Read through GetRefId and cast to double?, whereas the process, supplier and item ids
        /// use the nullable accessors.
        /// </summary>
        public double? ResonsibilityId
        {
            get { return (double?)GetRefId(ResonsibilityIdProperty); }
            set { SetRefId(ResonsibilityIdProperty, value); }
        }

        public static readonly RefEntityProperty<DefectResponsibility> ResonsibilityProperty = P<ReasonAnalysis>.RegisterRef(e => e.Resonsibility, ResonsibilityIdProperty);

        public DefectResponsibility Resonsibility
        {
            get { return this.GetRefEntity<DefectResponsibility>(ResonsibilityProperty); }
            set { this.SetRefEntity(ResonsibilityProperty, value); }
        }
        /// <summary>
        /// 分析人
        /// </summary>
        [Label("分析人")]
        public static readonly IRefIdProperty AnalysitIdProperty = P<ReasonAnalysis>.RegisterRefId<double>(e => e.AnalysitId, ReferenceType.Normal);

        /// <summary>
        /// ImportReasonAnalysisTree sets this to the current identity, and
        /// ReasonAnalysisAnalysitIdRule requires it only on root nodes.
        /// </summary>
        public double? AnalysitId
        {
            get { return (double?)GetRefId(AnalysitIdProperty); }
            set { SetRefId(AnalysitIdProperty, value); }
        }

        public static readonly RefEntityProperty<Employee> AnalysitProperty = P<ReasonAnalysis>.RegisterRef(e => e.Analysit, AnalysitIdProperty);
        public Employee Analysit
        {
            get { return this.GetRefEntity<Employee>(AnalysitProperty); }
            set { this.SetRefEntity(AnalysitProperty, value); }
        }
        /// <summary>
        /// 对策责任人
        /// </summary>
        [Label("对策责任人")]
        public static readonly Property<string> JoinMeasureResIdProperty = P<ReasonAnalysis>.Register(e => e.JoinMeasureResId);

        /// <summary>
        /// Kept as plain text rather than as a reference, so no entity link is resolved from it;
        /// the matching names are held separately in JoinMeasureNames.
        /// </summary>
        public string JoinMeasureResId
        {
            get { return GetProperty(JoinMeasureResIdProperty);}
            set { SetProperty(JoinMeasureResIdProperty, value); }
        }

        /// <summary>
        /// 对策责任人姓名
        /// </summary>
        [Label("对策责任人")]
        public static readonly Property<string> JoinMeasureNamesProperty = P<ReasonAnalysis>.Register(e => e.JoinMeasureNames);

        public string JoinMeasureNames
        {
            get { return GetProperty(JoinMeasureNamesProperty); }
            set { SetProperty(JoinMeasureNamesProperty, value); }
        }

        /// <summary>
        /// 问题
        /// </summary>
        [Label("问题")]
        public static readonly IRefIdProperty ProblemIdProperty = P<ReasonAnalysis>.RegisterRefId(e => e.ProblemId, ReferenceType.Parent);
        /// <summary>
        /// Parent reference to the owning Problem, non-nullable; every controller query below
        /// selects or joins through it.
        /// </summary>
        public double ProblemId
        {
            get { return (double)GetRefId(ProblemIdProperty) ; }
            set { SetRefId(ProblemIdProperty, value); }
        }
        public static readonly RefEntityProperty<Problem> ProblemProperty = P<ReasonAnalysis>.RegisterRef(e => e.Problem, ProblemIdProperty);
        public Problem Problem
        {
            get { return this.GetRefEntity<Problem>(ProblemProperty); }
            set { this.SetRefEntity(ProblemProperty, value); }
        }
        /// <summary>
        /// 是否提交,用于控制保存
        /// </summary>
        [Label("是否提交")]
        public static readonly Property<bool> IsSubmitProperty =
            P<ReasonAnalysis>.Register(e => e.IsSubmit);

        /// <summary>
        /// Not mapped to a column, so its value is not stored; each check rule tests it before
        /// reporting a missing value.
        /// </summary>
        public bool IsSubmit
        {
            get { return GetProperty(IsSubmitProperty); }
            set { SetProperty(IsSubmitProperty, value); }
        }


        /// <summary>
        /// 单据状态
        /// </summary>
        [Label("单据状态")]
        public static readonly Property<int> ProblemImprovementStateProperty = P<ReasonAnalysis>.RegisterView(e => e.ProblemImprovementState, p => p.Problem.Improvement.State);

        /// <summary>
        /// Read-only view value taken from Problem.Improvement.State; it is filled when rows are
        /// loaded with view properties, as GetReasonAnalysisListByBill does.
        /// </summary>
        public int ProblemImprovementState
        {
            get { return GetProperty(ProblemImprovementStateProperty); }
        }

        /// <summary>
        /// 质量改进ID
        /// </summary>
        [Label("质量改进ID")]
        public static readonly Property<double?> ProblemImprovementIdProperty = P<ReasonAnalysis>.RegisterView(e => e.ProblemImprovementId, p => p.Problem.ImprovementId);

        public double? ProblemImprovementId
        {
            get { return GetProperty(ProblemImprovementIdProperty); }
        }

        /// <summary>
        /// 是否工作流提交
        /// </summary>
        [Label("工作流提交")]
        public static readonly Property<bool> IsWorkFlowSubmitProperty = P<ReasonAnalysis>.Register(e => e.IsWorkFlowSubmit);

        /// <summary>
        /// InitFlowReasonAnalysis resets this to false on every reason under a bill before saving.
        /// </summary>
        public bool IsWorkFlowSubmit
        {
            get { return GetProperty(IsWorkFlowSubmitProperty); }
            set { SetProperty(IsWorkFlowSubmitProperty, value); }
        }

        /// <summary>
        /// 问题描述
        /// </summary>
        [Label("问题描述")]
        public static readonly Property<string> DefectDescritptionProperty = P<ReasonAnalysis>.RegisterView(e => e.DefectDescritption, p => p.Problem.DefectDescritption);

        public string DefectDescritption
        {
            get { return GetProperty(DefectDescritptionProperty); }
        }

    }
    /// <summary>
    /// MapAllProperties maps every property first, then the later calls override it. Both text
    /// columns get length 4000, IsSubmit is left unmapped, and the creator column is also written
    /// on updates. SupportTree supplies the TreePId used by the controller.
    /// </summary>
    internal class ReasonAnalysisConfig : EntityConfig<ReasonAnalysis>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("PDCA_RSN_ANALYSIS").MapAllProperties();
            Meta.Property(ReasonAnalysis.ReasonProperty).ColumnMeta.HasLength(4000);
            Meta.Property(ReasonAnalysis.AnalysisReasonProperty).ColumnMeta.HasLength(4000);
            Meta.Property(ReasonAnalysis.IsSubmitProperty).DontMapColumn();
            Meta.Property(DataEntity.CreateByProperty).MapColumn().Update = true;
            Meta.EnablePhantoms();
            Meta.SupportTree();
        }
    }

    public class ReasonAnalysisController : DomainController
    {
        /// <summary>
        /// 检查原因是否已经存在
        /// </summary>
        /// <param name="reason"></param>
        /// <param name="treePid"></param>
        /// <param name="problemId"></param>
        /// <returns></returns>
        public virtual double CheckReasonAnalysisTree(string reason,double treePid, double problemId)
        {
            // A match needs the same text, the same parent id and the same problem. For example,
            // reason "X" under parent 12 in problem 3 returns that row's Id, and with no match the
            // method returns -1, so callers must test for -1 rather than null.
            var reasons = Query<ReasonAnalysis>().Where(r => r.Reason == reason && r.TreePId == treePid && r.ProblemId == problemId).ToList();
            if (reasons.Count > 0)
            {
                return reasons.FirstOrDefault().Id;
            }
            return -1;
        }

        /// <summary>
        /// 导入原因拼接树
        /// </summary>
        /// <param name="problem"></param>
        /// <param name="exp"></param>
        /// <returns></returns>
        public virtual List<ReasonAnalysis> ImportReasonAnalysisTree(Problem problem,Experience exp)
        {
            // Holds the id of the last row created, so each later non-blank reason becomes the
            // child of the previous one; it stays null until the first row, which becomes the
            // root.
            double? treePid = null;
            var reason = new List<string>
            {
                exp.MainReason,
                exp.FirstReason,
                exp.SecondReason,
                exp.ThirdReason,
                exp.FourthReason,
                exp.FifthReason
            };
            var list = new List<ReasonAnalysis>();
            // Blank entries are skipped without breaking the chain. For example, Main "A", First
            // blank, Second "B" gives A as root with TreePId null and B as A's child; if all six
            // are blank, the list is empty.
            for (int i = 0; i < reason.Count; i++)
            {
                if (!reason[i].IsNullOrWhiteSpace())
                {
                    var analysis = new ReasonAnalysis();
                    // The id is generated in memory so that the next row can point at it before
                    // anything is saved.
                    analysis.GenerateId();
                    analysis.ProblemId = problem.Id;
                    analysis.Reason = reason[i];
                    analysis.TreePId = treePid;
                    analysis.IsImport = true;
                    analysis.Category = exp.ReasonCategory;
                    analysis.AnalysitId = AppRuntime.IdentityId;
                    list.Add(analysis);
                    treePid = analysis.Id;
                }            
            }
            // The rows are returned unsaved; the caller must persist the whole list for the parent
            // links to be stored together.
            return list;
        }

        /// <summary>
        /// 获取原因ID集合
        /// </summary>
        /// <param name="problemId"></param>
        /// <returns></returns>
        public virtual List<double> GetReasonAnalysisIds(double problemId)
        {
            var reasonAnalysisIds = Query<ReasonAnalysis>().Where(p => p.ProblemId == problemId).Select(p => p.Id).ToList<double>().ToList();
            return reasonAnalysisIds;
        }

        /// <summary>
        /// 获取所有原因分析(根据改进)
        /// </summary>
        /// <param name="reportId"></param>
        /// <returns></returns>
        public virtual EntityList<ReasonAnalysis> GetReasonAnalysisListByBill(double reportId)
        {
            // Joins each reason to its Problem, applies the filter on the problem's ImprovementId,
            // and loads view properties so ProblemImprovementState and the other view fields are
            // filled.
            var query = Query<ReasonAnalysis>().Join<Problem>((r, p) => r.ProblemId == p.Id);
            query.Where<Problem>((r, p) => p.ImprovementId == reportId);
            return query.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 初始化当前登录人不是问题责任人不可编辑原因分析数据
        /// </summary>
        /// <param name="billId"></param>
        /// <param name="reasonAnalystIdList"></param>
        public virtual void InitFlowReasonAnalysis(double billId, List<double> reasonAnalystIdList)
        {
            EntityList<ReasonAnalysis> reasonAnalysises = GetReasonAnalysisListByBill(billId);
            // Ids of the problems returned by ProblemController's GetRectifyedProblemListByImprove
            // for this bill; only reasons under these problems are kept.
            var probleIdList = AppRuntime.Service.Resolve<ProblemController>().GetRectifyedProblemListByImprove(billId).Select(p => p.Id);
            if (reasonAnalysises.IsNotEmpty())
            {
                foreach (var item in reasonAnalysises)
                {
                    item.IsWorkFlowSubmit = false;
                    // A row is marked for deletion if its creator is not in reasonAnalystIdList or
                    // its problem is not in that list. For example, with analysts [5], a row
                    // created by 7 is deleted even when its problem is listed.
                    if (!reasonAnalystIdList.Contains(item.CreateBy) || !probleIdList.Contains(item.ProblemId))
                       item.PersistenceStatus = PersistenceStatus.Delete;
                }
                // One save both writes the cleared flags and performs the deletions; nothing is
                // saved when the bill has no reasons.
                RepositoryFactory.Save(reasonAnalysises);
            }
        }
    }
}
