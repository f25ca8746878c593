/*
 * Defines a lawn quality-exception record as a root data entity, maps it to the
 * QUALITY_EXCEPTIONS_LAWN table, and supplies the query entity that loads lists of it. Each value
 * is declared as a static registered property paired with an instance accessor that reads and
 * writes through GetProperty/SetProperty, so the static field, not a backing field, is the key
 * every accessor uses. A nullable reference id links each record to a LawnShopProdNote, and four
 * read-only view properties take customer, notice number, contract number and delivery date
 * through that link. The config class maps every property and then excludes the statistic values
 * from column mapping, while LawnAllCriteria answers a query by handing itself to
 * LawnController.QueryDataAll.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.QMS;
using CYVIVO.MES.LawnWorkOrders;
using CYVIVO.EventMessages;

namespace CYVIVO.QMS.QualityExceptions.Lawns
{
    /// <summary>
    /// 草皮日报表
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(LawnAllCriteria))]
    [Label("质量异常清单-草坪日报")]
    public class LawnAll : DataEntity
    {
        [Label("异常单号")]
        public static readonly Property<string> NoProperty = P<LawnAll>.Register(e => e.No);
        public string No
        {
            get { return this.GetProperty(NoProperty); }
            set { this.SetProperty(NoProperty, value); }
        }

        /// <summary>
        /// Registered as a reference id with ReferenceType.Normal; ProductionNoteProperty below is
        /// built on this id property, so renaming or replacing it means changing both registrations
        /// together.
        /// </summary>
        [Label("生产通知单")]
        public static readonly IRefIdProperty ProductionNoteIdProperty = P<LawnAll>.RegisterRefId(e => e.ProductionNoteId, referenceType: ReferenceType.Normal);
        public double? ProductionNoteId
        {
            // The value from GetRefNullableId is cast to double? here, so the production note id
            // is exposed to callers as a nullable double rather than an integer type.
            get { return (double?)GetRefNullableId(ProductionNoteIdProperty); }
            set { this.SetRefNullableId(ProductionNoteIdProperty, value); }
        }

        /// <summary>
        /// Reference property layered on ProductionNoteIdProperty; ProductionNote goes through
        /// GetRefEntity/SetRefEntity, and the view properties further down name this reference in
        /// their path expressions, so they depend on it.
        /// </summary>
        public static readonly RefEntityProperty<LawnShopProdNote> ProductionNoteProperty = P<LawnAll>.RegisterRef(e => e.ProductionNote, ProductionNoteIdProperty);
        public LawnShopProdNote ProductionNote
        {
            get { return this.GetRefEntity(ProductionNoteProperty); }
            set { this.SetRefEntity(ProductionNoteProperty, value); }
        }

        /// <summary>
        /// Nullable decimals, so an unset roll count or area stays null and is distinct from zero.
        /// </summary>
        [Label("异常卷数")]
        public static readonly Property<decimal?> VolumesProperty = P<LawnAll>.Register(e => e.Volumes);
        public decimal? Volumes
        {
            get { return this.GetProperty(VolumesProperty); }
            set { this.SetProperty(VolumesProperty, value); }
        }

        [Label("异常面积")]
        public static readonly Property<decimal?> AreaProperty = P<LawnAll>.Register(e => e.Area);
        public decimal? Area
        {
            get { return this.GetProperty(AreaProperty); }
            set { this.SetProperty(AreaProperty, value); }
        }

        /// <summary>
        /// The column length for this property is set separately in ConfigMeta, not only by the
        /// MaxLength attribute here.
        /// </summary>
        [Label("缺陷描述")]
        [MaxLength(2000)]
        public static readonly Property<string> DefectDescriptionProperty = P<LawnAll>.Register(e => e.DefectDescription);
        public string DefectDescription
        {
            get { return this.GetProperty(DefectDescriptionProperty); }
            set { this.SetProperty(DefectDescriptionProperty, value); }
        }

        /// <summary>
        /// Kept as one string of up to 2000 characters; the Join* properties that follow are
        /// separate string properties, and nothing in this class derives them from this value or
        /// keeps them in step with it.
        /// </summary>
        [Label("缺陷代码Id")]
        [MaxLength(2000)]
        public static readonly Property<string> DefectCodesProperty = P<LawnAll>.Register(e => e.DefectCodes);
        public string DefectCodes
        {
            get { return this.GetProperty(DefectCodesProperty); }
            set { this.SetProperty(DefectCodesProperty, value); }
        }

        [Label("缺陷代码")]
        public static readonly Property<string> JoinDefectCodesProperty = P<LawnAll>.Register(e => e.JoinDefectCodes);
        public string JoinDefectCodes
        {
            get { return this.GetProperty(JoinDefectCodesProperty); }
            set { this.SetProperty(JoinDefectCodesProperty, value); }
        }

        [Label("缺陷代码描述")]
        public static readonly Property<string> JoinDefectCodeDescriptionsProperty = P<LawnAll>.Register(e => e.JoinDefectCodeDescriptions);
        [Label("缺陷代码描述")]
        public string JoinDefectCodeDescriptions
        {
            get { return this.GetProperty(JoinDefectCodeDescriptionsProperty); }
            set { this.SetProperty(JoinDefectCodeDescriptionsProperty, value); }
        }

        /// <summary>
        /// JoinCategoryDesc and JoinDefectCodeDescriptions get a column length of 1000 in
        /// ConfigMeta; the other string properties keep the length MapAllProperties gives them.
        /// </summary>
        [Label("缺陷分类描述")]
        public static readonly Property<string> JoinCategoryDescProperty = P<LawnAll>.Register(e => e.JoinCategoryDesc);
        public string JoinCategoryDesc
        {
            get { return this.GetProperty(JoinCategoryDescProperty); }
            set { this.SetProperty(JoinCategoryDescProperty, value); }
        }

        /// <summary>
        /// Nullable enum, so a record with no handling plan chosen holds null rather than the
        /// enum's first member.
        /// </summary>
        [Label("处理方案")]
        public static readonly Property<ZENNOTIAProcessMode?> SolutionTypeProperty = P<LawnAll>.Register(e => e.SolutionType);
        public ZENNOTIAProcessMode? SolutionType
        {
            get { return this.GetProperty(SolutionTypeProperty); }
            set { this.SetProperty(SolutionTypeProperty, value); }
        }

        [Label("具体方案描述")]
        public static readonly Property<string> SpecificPlanDesProperty = P<LawnAll>.Register(e => e.SpecificPlanDes);
        public string SpecificPlanDes
        {
            get { return this.GetProperty(SpecificPlanDesProperty); }
            set { this.SetProperty(SpecificPlanDesProperty, value); }
        }

        /// <summary>
        /// Both rework dates are nullable DateTime values set independently; this class does not
        /// relate one to the other.
        /// </summary>
        [Label("返工开始日期")]
        public static readonly Property<DateTime?> ReworkStartProperty = P<LawnAll>.Register(e => e.ReworkStart);
        public DateTime? ReworkStart
        {
            get { return this.GetProperty(ReworkStartProperty); }
            set { this.SetProperty(ReworkStartProperty, value); }
        }

        [Label("返工结束日期")]
        public static readonly Property<DateTime?> ReworkEndProperty = P<LawnAll>.Register(e => e.ReworkEnd);
        public DateTime? ReworkEnd
        {
            get { return this.GetProperty(ReworkEndProperty); }
            set { this.SetProperty(ReworkEndProperty, value); }
        }

        [Label("延迟原因")]
        public static readonly Property<string> DelayReasonProperty = P<LawnAll>.Register(e => e.DelayReason);
        public string DelayReason
        {
            get { return this.GetProperty(DelayReasonProperty); }
            set { this.SetProperty(DelayReasonProperty, value); }
        }

        [Label("来源")]
        public static readonly Property<LawmSource?> LawmSourceProperty = P<LawnAll>.Register(e => e.LawmSource);
        public LawmSource? LawmSource
        {
            get { return this.GetProperty(LawmSourceProperty); }
            set { this.SetProperty(LawmSourceProperty, value); }
        }

        /// <summary>
        /// 是否来源背胶巡检
        /// </summary>
        [Label("是否来源背胶巡检")]
        public static readonly Property<bool> IsFromGlueInspProperty = P<LawnAll>.Register(e => e.IsFromGlueInsp);
        public bool IsFromGlueInsp
        {
            get { return this.GetProperty(IsFromGlueInspProperty); }
            set { this.SetProperty(IsFromGlueInspProperty, value); }
        }

        /// <summary>
        /// PushCount is a plain int, so unlike the nullable counters below it always holds a
        /// number.
        /// </summary>
        [Label("推送次数")]
        public static readonly Property<int> PushCountProperty = P<LawnAll>.Register(e => e.PushCount);
        public int PushCount
        {
            get { return this.GetProperty(PushCountProperty); }
            set { this.SetProperty(PushCountProperty, value); }
        }

        /// <summary>
        /// RegisterView binds this property to a path through ProductionNote; with only a getter,
        /// it cannot be assigned through this class, and the same holds for NoticeNo, ContractNo
        /// and DeliveryDate below.
        /// </summary>
        [Label("客户名称")]
        public static readonly Property<string> CustomerNameProperty = P<LawnAll>.RegisterView(e => e.CustomerName, e => e.ProductionNote.CustShortName);
        public string CustomerName
        {
            get { return this.GetProperty(CustomerNameProperty); }
        }

        [Label("通知单号")]
        public static readonly Property<string> NoticeNoProperty = P<LawnAll>.RegisterView(e => e.NoticeNo, e => e.ProductionNote.No);
        public string NoticeNo
        {
            get { return this.GetProperty(NoticeNoProperty); }
        }

        [Label("合同号")]
        public static readonly Property<string> ContractNoProperty = P<LawnAll>.RegisterView(e => e.ContractNo, e => e.ProductionNote.ContractNo);
        public string ContractNo
        {
            get { return this.GetProperty(ContractNoProperty); }
        }

        /// <summary>
        /// Exposed as a string, so callers get the delivery date as text and must parse it
        /// themselves for date comparisons.
        /// </summary>
        [Label("交货日期")]
        public static readonly Property<string> DeliveryDateProperty = P<LawnAll>.RegisterView(e => e.DeliveryDate, e => e.ProductionNote.DeliveryDate);
        public string DeliveryDate
        {
            get { return this.GetProperty(DeliveryDateProperty); }
        }

        #region 统计列

        /// <summary>
        /// Every property from here to ShowFactoryName except LawnDetailAllList is excluded from
        /// column mapping in ConfigMeta, so its value is not read from or written to the table by
        /// the mapping and holds only what is set on the instance.
        /// </summary>
        [Label("待处理数")]
        public static readonly Property<int?> ProcessingNumProperty = P<LawnAll>.Register(e => e.ProcessingNum);
        public int? ProcessingNum
        {
            get { return this.GetProperty(ProcessingNumProperty); }
            set { this.SetProperty(ProcessingNumProperty, value); }
        }

        [Label("待复判数")]
        public static readonly Property<int?> ReviewingNumProperty = P<LawnAll>.Register(e => e.ReviewingNum);
        public int? ReviewingNum
        {
            get { return this.GetProperty(ReviewingNumProperty); }
            set { this.SetProperty(ReviewingNumProperty, value); }
        }

        /// <summary>
        /// Order quantity is a nullable decimal, while the two counters above are nullable ints.
        /// </summary>
        [Label("订单总数量")]
        public static readonly Property<decimal?> OrderNumProperty = P<LawnAll>.Register(e => e.OrderNum);
        public decimal? OrderNum
        {
            get { return this.GetProperty(OrderNumProperty); }
            set { this.SetProperty(OrderNumProperty, value); }
        }

        /// <summary>
        /// 织距
        /// </summary>
        [Label("织距")]
        public static readonly Property<string> StitchRateAllProperty = P<LawnAll>.Register(e => e.StitchRateAll);
        public string StitchRateAll
        {
            get { return this.GetProperty(StitchRateAllProperty); }
            set { this.SetProperty(StitchRateAllProperty, value); }
        }

        /// <summary>
        /// 行距
        /// </summary>
        [Label("行距")]
        public static readonly Property<string> GaugeAllProperty = P<LawnAll>.Register(e => e.GaugeAll);
        public string GaugeAll
        {
            get { return this.GetProperty(GaugeAllProperty); }
            set { this.SetProperty(GaugeAllProperty, value); }
        }

        /// <summary>
        /// 草丝颜色
        /// </summary>
        [Label("草丝颜色")]
        public static readonly Property<string> ColorAllProperty = P<LawnAll>.Register(e => e.ColorAll);
        public string ColorAll
        {
            get { return this.GetProperty(ColorAllProperty); }
            set { this.SetProperty(ColorAllProperty, value); }
        }

        /// <summary>
        /// 机台
        /// </summary>
        [Label("机台")]
        public static readonly Property<string> MachineNameAllProperty = P<LawnAll>.Register(e => e.MachineNameAll);
        public string MachineNameAll
        {
            get { return this.GetProperty(MachineNameAllProperty); }
            set { this.SetProperty(MachineNameAllProperty, value); }
        }

        /// <summary>
        /// 产品名称
        /// </summary>
        [Label("产品名称")]
        public static readonly Property<string> ItemNameAllProperty = P<LawnAll>.Register(e => e.ItemNameAll);
        public string ItemNameAll
        {
            get { return this.GetProperty(ItemNameAllProperty); }
            set { this.SetProperty(ItemNameAllProperty, value); }
        }

        /// <summary>
        /// 草丝型号
        /// </summary>
        [Label("草丝型号")]
        public static readonly Property<string> SilkModelAllProperty = P<LawnAll>.Register(e => e.SilkModelAll);
        public string SilkModelAll
        {
            get { return this.GetProperty(SilkModelAllProperty); }
            set { this.SetProperty(SilkModelAllProperty, value); }
        }

        /// <summary>
        /// Child list of LawnDetailAll rows with only a getter backed by GetLazyList, so callers
        /// work with the list instance returned and cannot assign a new one.
        /// </summary>
        [Label("日报卷号明细")]
        public static readonly ListProperty<EntityList<LawnDetailAll>> LawnDetailAllListProperty = P<LawnAll>.RegisterList(e => e.LawnDetailAllList);
        public EntityList<LawnDetailAll> LawnDetailAllList
        {
            get { return this.GetLazyList(LawnDetailAllListProperty); }
        }

        [Label("工厂")]
        public static readonly Property<string> ShowFactoryNameProperty = P<LawnAll>.Register(e => e.ShowFactoryName);
        public string ShowFactoryName
        {
            get { return this.GetProperty(ShowFactoryNameProperty); }
            set { this.SetProperty(ShowFactoryNameProperty, value); }
        }

        #endregion
    }

    /// <summary>
    /// Metadata configuration for LawnAll; ConfigMeta sets the table, column lengths and which
    /// properties have no column.
    /// </summary>
    internal class QualityExceptionsLawnAllConfig : EntityConfig<LawnAll>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps every registered property of LawnAll to
            // QUALITY_EXCEPTIONS_LAWN; the calls below then refine that mapping one property at a
            // time.
            this.Meta.MapTable("QUALITY_EXCEPTIONS_LAWN").MapAllProperties();
            // Fixes the column length of the joined defect-code descriptions at 1000, and the next
            // line does the same for the joined category descriptions.
            this.Meta.Property(LawnAll.JoinDefectCodeDescriptionsProperty).ColumnMeta.HasLength(1000);
            this.Meta.Property(LawnAll.JoinCategoryDescProperty).ColumnMeta.HasLength(1000);
            this.Meta.Property(LawnAll.DefectDescriptionProperty).ColumnMeta.HasLength(4000);//数据库已增大长度
            // Ten properties are excluded here: ProcessingNum, ReviewingNum, OrderNum,
            // StitchRateAll, GaugeAll, ColorAll, MachineNameAll, ItemNameAll, ShowFactoryName and
            // SilkModelAll; a new statistic property with no table column needs its own
            // DontMapColumn line, since MapAllProperties would otherwise map it.
            this.Meta.Property(LawnAll.ProcessingNumProperty).DontMapColumn();
            this.Meta.Property(LawnAll.ReviewingNumProperty).DontMapColumn();
            this.Meta.Property(LawnAll.OrderNumProperty).DontMapColumn();
            this.Meta.Property(LawnAll.StitchRateAllProperty).DontMapColumn();
            this.Meta.Property(LawnAll.GaugeAllProperty).DontMapColumn();
            this.Meta.Property(LawnAll.ColorAllProperty).DontMapColumn();
            this.Meta.Property(LawnAll.MachineNameAllProperty).DontMapColumn();
            this.Meta.Property(LawnAll.ItemNameAllProperty).DontMapColumn();
            this.Meta.Property(LawnAll.ShowFactoryNameProperty).DontMapColumn();
            this.Meta.Property(LawnAll.SilkModelAllProperty).DontMapColumn();

            this.Meta.EnablePhantoms();
        }
    }

    /// <summary>
    /// 质量异常清单-草坪日报查询实体
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("质量异常清单-草坪日报查询实体")]
    public class LawnAllCriteria : LawnCriteria
    {
        /// <summary>
        /// LawnAll names this class in its ConditionQueryType attribute; Fetch does no filtering of
        /// its own and leaves the whole query to LawnController.
        /// </summary>
        protected override EntityList Fetch()
        {
            // AppRuntime.Service is cast to IServiceResolver, so a runtime service of another type
            // makes the cast throw InvalidCastException; this criteria instance, with whatever
            // fields LawnCriteria defines, is passed to QueryDataAll, and the EntityList it
            // returns is the result as is.
            return ((IServiceResolver)AppRuntime.Service).Resolve<LawnController>().QueryDataAll(this);
        }
    }
}
