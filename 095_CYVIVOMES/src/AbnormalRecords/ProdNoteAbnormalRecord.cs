/*
 * Records a period of abnormal production against a production note, a machine, a work group and
 * an abnormal category, and works out how long that period lasted in hours. Each reference is a
 * pair: an id property, and an entity property registered against that id, so both describe the
 * same link. The read-only view properties take their values through the referenced production
 * note and work group. Changing either time recomputes AbnormalTime. The config class adds
 * validation for the times and the work group, maps the entity to its table and leaves NoReport
 * out of the column mapping.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ZENNOTIA.BaseData.Andons;
using CYVIVO.Resources.WipResources;
using CYVIVO.Resources.Employees;
using CYVIVO.MES.ProductionNotes;

namespace CYVIVO.MES.AbnormalRecords
{
    /// <summary>
    /// 异常记录表
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(ProdNoteAbnRecCriteria))]
    [Label("异常记录表")]
    public class ProdNoteAbnormalRecord : DataEntity
    {
        #region Property

        /// <summary>
        /// 生产通知单
        /// </summary>
        [Label("生产通知单")]
        public static readonly IRefIdProperty ProductionNoteIdProperty = P<ProdNoteAbnormalRecord>.RegisterRefId<double>(e => e.ProductionNoteId, ReferenceType.Normal);

        /// <summary>
        /// 生产通知单
        /// </summary>
        public double ProductionNoteId
        {
            // The id is a non-nullable double, so the untyped value from GetRefId is cast
            // directly.
            get { return (double)GetRefId(ProductionNoteIdProperty); }
            set { SetRefId(ProductionNoteIdProperty, value); }
        }

        /// <summary>
        /// Registered against ProductionNoteIdProperty, so setting the entity and setting the id
        /// change the same link.
        /// </summary>
        public static readonly RefEntityProperty<ProductionNote> ProductionNoteProperty = P<ProdNoteAbnormalRecord>.RegisterRef<ProductionNote>(e => e.ProductionNote, ProductionNoteIdProperty);

        public ProductionNote ProductionNote
        {
            get { return GetRefEntity<ProductionNote>(ProductionNoteProperty); }
            set { SetRefEntity(ProductionNoteProperty, value); }
        }

        /// <summary>
        /// 机台号
        /// </summary>
        [Label("机台号")]

        public static readonly IRefIdProperty MachineIdProperty = P<ProdNoteAbnormalRecord>.RegisterRefId<double>(e => e.MachineId, ReferenceType.Normal);

        /// <summary>
        /// 机台号
        /// </summary>
        public double MachineId
        {
            get { return (double)GetRefId(MachineIdProperty); }
            set { SetRefId(MachineIdProperty, value); }
        }

        /// <summary>
        /// Paired with MachineIdProperty in the same way as the production note pair.
        /// </summary>
        public static readonly RefEntityProperty<WipResource> MachineProperty = P<ProdNoteAbnormalRecord>.RegisterRef<WipResource>(e => e.Machine, MachineIdProperty);

        public WipResource Machine
        {
            get { return GetRefEntity<WipResource>(MachineProperty); }
            set { SetRefEntity(MachineProperty, value); }
        }

        /// <summary>
        /// 班组
        /// </summary>
        [Label("班组")]

        public static readonly IRefIdProperty WorkGroupIdProperty = P<ProdNoteAbnormalRecord>.RegisterRefId<double>(e => e.WorkGroupId, ReferenceType.Normal);

        /// <summary>
        /// 班组
        /// </summary>
        public double? WorkGroupId
        {
            // Unlike the other ids, this one is read and written through the nullable accessors,
            // so a record with no work group yields null here. The validation rule rejects that
            // null.
            get { return (double?)GetRefNullableId(WorkGroupIdProperty); }
            set { SetRefNullableId(WorkGroupIdProperty, value); }
        }

        /// <summary>
        /// Paired with WorkGroupIdProperty, which is the nullable id.
        /// </summary>
        public static readonly RefEntityProperty<WorkGroup> WorkGroupProperty = P<ProdNoteAbnormalRecord>.RegisterRef<WorkGroup>(e => e.WorkGroup, WorkGroupIdProperty);

        public WorkGroup WorkGroup
        {
            get { return GetRefEntity<WorkGroup>(WorkGroupProperty); }
            set { SetRefEntity(WorkGroupProperty, value); }
        }

        /// <summary>
        /// 开始时间
        /// </summary>
        [Label("开始时间")]
        public static readonly Property<DateTime> BeginTimeProperty = P<ProdNoteAbnormalRecord>.Register<DateTime>(e => e.BeginTime);

        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime BeginTime
        {
            get { return GetProperty(BeginTimeProperty); }
            set { SetProperty(BeginTimeProperty, value); }
        }

        /// <summary>
        /// 结束时间
        /// </summary>
        [Label("结束时间")]
        public static readonly Property<DateTime> EndTimeProperty = P<ProdNoteAbnormalRecord>.Register<DateTime>(e => e.EndTime);

        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime EndTime
        {
            get { return GetProperty(EndTimeProperty); }
            set { SetProperty(EndTimeProperty, value); }
        }

        /// <summary>
        /// 异常时间(小时)
        /// </summary>
        [Label("异常时间(小时)")]
        public static readonly Property<decimal> AbnormalTimeProperty = P<ProdNoteAbnormalRecord>.Register<decimal>(e => e.AbnormalTime);

        /// <summary>
        /// 异常时间(小时)
        /// </summary>
        public decimal AbnormalTime
        {
            // Any value set here is overwritten the next time BeginTime or EndTime changes,
            // because OnPropertyChanged recomputes it.
            get { return GetProperty(AbnormalTimeProperty); }
            set { SetProperty(AbnormalTimeProperty, value); }
        }

        /// <summary>
        /// 异常分类
        /// </summary>
        [Label("异常分类")]
        public static readonly IRefIdProperty AbnormalCategoryIdProperty = P<ProdNoteAbnormalRecord>.RegisterRefId<double>(e => e.AbnormalCategoryId, ReferenceType.Normal);

        /// <summary>
        /// 异常分类
        /// </summary>
        public double AbnormalCategoryId
        {
            get { return (double)GetRefId(AbnormalCategoryIdProperty); }
            set { SetRefId(AbnormalCategoryIdProperty, value); }
        }

        public static readonly RefEntityProperty<AndonBase> AbnormalCategoryProperty = P<ProdNoteAbnormalRecord>.RegisterRef<AndonBase>(e => e.AbnormalCategory, AbnormalCategoryIdProperty);

        public AndonBase AbnormalCategory
        {
            get { return GetRefEntity<AndonBase>(AbnormalCategoryProperty); }
            set { SetRefEntity(AbnormalCategoryProperty, value); }
        }

        /// <summary>
        /// 异常情况
        /// </summary>
        [Label("异常情况")]
        public static readonly Property<string> AbnormalSituationProperty = P<ProdNoteAbnormalRecord>.Register<string>(e => e.AbnormalSituation);

        /// <summary>
        /// 异常情况
        /// </summary>
        public string AbnormalSituation
        {
            get { return GetProperty(AbnormalSituationProperty); }
            set { SetProperty(AbnormalSituationProperty, value); }
        }

        /// <summary>
        /// 暂无报工
        /// </summary>
        [Label("暂无报工")]
        public static readonly Property<string> NoReportProperty = P<ProdNoteAbnormalRecord>.Register<string>(e => e.NoReport);

        /// <summary>
        /// 暂无报工
        /// </summary>
        public string NoReport
        {
            get { return GetProperty(NoReportProperty); }
            set { SetProperty(NoReportProperty, value); }
        }

        /// <summary>
        /// 通知单号
        /// </summary>
        [Label("通知单号")]
        public static readonly Property<string> ProdNoteNoViewProperty = P<ProdNoteAbnormalRecord>.RegisterView<string>(e => e.ProdNoteNoView, p => p.ProductionNote.No);

        /// <summary>
        /// 通知单号
        /// </summary>
        public string ProdNoteNoView
        {
            // This view has no setter. Its value is read through the path ProductionNote.No
            // registered on the property above.
            get { return GetProperty(ProdNoteNoViewProperty); }
        }

        /// <summary>
        /// 工序
        /// </summary>
        [Label("工序")]
        public static readonly Property<string> ProcessNameViewProperty = P<ProdNoteAbnormalRecord>.RegisterView<string>(e => e.ProcessNameView, p => p.ProductionNote.Process.Name);

        /// <summary>
        /// 工序
        /// </summary>
        public string ProcessNameView
        {
            // The value is read through two references: the production note, then that note's
            // process.
            get { return GetProperty(ProcessNameViewProperty); }
        }

        /// <summary>
        /// 班组
        /// </summary>
        [Label("班组")]
        public static readonly Property<string> WorkGroupNameViewProperty = P<ProdNoteAbnormalRecord>.RegisterView<string>(e => e.WorkGroupNameView, p => p.WorkGroup.Name);

        /// <summary>
        /// 班组
        /// </summary>
        public string WorkGroupNameView
        {
            // The value comes from the name of the referenced WorkGroup.
            get { return GetProperty(WorkGroupNameViewProperty); }
        }
        #endregion

        /// <summary>
        /// Keeps AbnormalTime in step with the two times, whichever of them was assigned last.
        /// </summary>
        protected override void OnPropertyChanged(ManagedPropertyChangedEventArgs e)
        {

            // Changes to any other property leave AbnormalTime untouched.
            if (e.Property == BeginTimeProperty || e.Property == EndTimeProperty)
            {
                DateTime beginTime = this.BeginTime;
                DateTime endTime = this.EndTime;

                // If the end is not after the start, the result is zero rather than a negative
                // span. Example: begin 08:00 and end 10:20 give 140 minutes, which is 2.333…
                // hours, rounded to 2.33. Begin 10:00 and end 09:00 give 0.
                if (endTime <= beginTime)
                    this.AbnormalTime = decimal.Zero;
                else
                    this.AbnormalTime = (decimal)Math.Round((endTime - beginTime).TotalHours, 2);
            }
        }
    }


    /// <summary>
    /// Holds the validation and the table mapping for ProdNoteAbnormalRecord.
    /// </summary>
    public class ProNoteAbnormalRecordConfig : EntityConfig<ProdNoteAbnormalRecord>
    {
        protected override void AddValidations(IValidationDeclarer rules)
        {
            // A single handler rule carries both checks. It signals failure by setting
            // BrokenDescription on the event arguments.
            rules.AddRule(new Domain.Validation.HandlerRule
            {
                Handler = (o, e) =>
                {
                    // The validated object is cast to the entity type so its times and work group
                    // can be read.
                    var entity = o.CastTo<ProdNoteAbnormalRecord>();

                    // Both checks always run. If both fail, the work-group message assigned below
                    // replaces this one, so only that message is reported.
                    if (entity.EndTime <= entity.BeginTime)
                    {
                        e.BrokenDescription = "结束时间必须大于开始时间。".L10N();
                    }

                    // A missing id and an id of zero or below both count as no work group.
                    if (entity.WorkGroupId == null || entity.WorkGroupId <= 0)
                    {
                        e.BrokenDescription = "请先维护班组后再进行操作。".L10N();
                    }

                }
            });
        }

        protected override void ConfigMeta()
        {
            // Every registered property is mapped to a column of PROD_NOTE_ABN_REC first. The line
            // that follows then removes NoReport from that mapping.
            this.Meta.MapTable("PROD_NOTE_ABN_REC").MapAllProperties();

            #region 防止报错

            // NoReport keeps its managed property but has no table column, so its value is not
            // written by this mapping.
            this.Meta.Property(ProdNoteAbnormalRecord.NoReportProperty).DontMapColumn();
            #endregion

            this.Meta.EnablePhantoms();
        }
    }
}
