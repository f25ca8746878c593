/*
 * Defines persisted domain entities for a production system: a lawn report input row, and a
 * colour-check module. In that module each product has Lab standard values, one module-level
 * tolerance config supplies min/max ranges, and measured results are stored as LabColorReport
 * rows. LabColorCriteria.Fetch routes list queries to LabColorController.GetItems. GetColorValue
 * joins a production note, its work order's product, that product's LabColor row and the tolerance
 * config into one view model. SaveColorValue writes whatever values the caller passes as a new
 * report. The config classes map each entity to its table, and LabColorConfig also adds a
 * one-row-per-product rule.
 */
#pragma warning disable 1591, 0067
namespace CYVIVO.MES.LawnReportDatas
{
    using CYVIVO;
    using CYVIVO.Core;
    using CYVIVO.ManagedProperty;
    using CYVIVO.Domain;
    using RootEntityAttribute = CYVIVO.Domain.RootEntityAttribute;
    using System;
    using System.Linq.Expressions;
    using CYVIVO.ObjectModel;
    using CYVIVO.MetaModel;
    /// <summary>
    /// Root entity holding one row of lawn report base data; every value property except ReportName
    /// is nullable, so a row can be saved with only the report name chosen.
    /// </summary>
    [Serializable()]
    [RootEntityAttribute]
    [CriteriaQuery]
    [LabelAttribute("草坪报表基础数据录入")]
    public class LawnReportData : CYVIVO.Domain.DataEntity
    {
        [LabelAttribute("报表名称")]
        public static readonly Property<ReportNameEnum> ReportNameProperty = P<LawnReportData>.Register<ReportNameEnum>((e) => e.ReportName);

        public ReportNameEnum ReportName
        {
            get { return GetProperty(ReportNameProperty); }
            set { this.SetProperty(ReportNameProperty, value); }
        }
        [LabelAttribute("项目名称")]
        public static readonly Property<CYVIVO.MES.LawnReportDatas.ProjectNameEnum?> ProjectNameProperty = P<LawnReportData>.Register<CYVIVO.MES.LawnReportDatas.ProjectNameEnum?>((e) => e.ProjectName);

        public CYVIVO.MES.LawnReportDatas.ProjectNameEnum? ProjectName
        {
            get { return GetProperty(ProjectNameProperty); }
            set { this.SetProperty(ProjectNameProperty, value); }
        }
        /// <summary>
        /// Stores only the machine key; the Machine property below is registered against this same
        /// id property, so setting either one changes the same stored reference.
        /// </summary>
        [LabelAttribute("机台号")]
        public static readonly IRefIdProperty MachineIdProperty = P<LawnReportData>.RegisterRefId<double>((e) => e.MachineId, ReferenceType.Unidirectional);

        public double? MachineId
        {
            get { return (double?) GetRefNullableId(MachineIdProperty); }
            set { this.SetRefNullableId(MachineIdProperty, value); }
        }
        /// <summary>
        /// Navigation to the WipResource whose id is held in MachineId; it has no storage of its
        /// own beyond that key.
        /// </summary>
        [LabelAttribute("机台号")]
        public static readonly RefEntityProperty<CYVIVO.Resources.WipResources.WipResource> MachineProperty = P<LawnReportData>.RegisterRef<CYVIVO.Resources.WipResources.WipResource>((e) => e.Machine, MachineIdProperty);

        public CYVIVO.Resources.WipResources.WipResource Machine
        {
            get { return GetRefEntity<CYVIVO.Resources.WipResources.WipResource>(MachineProperty); }
            set { this.SetRefEntity(MachineProperty, value); }
        }
        /// <summary>
        /// Year and month are also kept as separate integer fields below; nothing in this class
        /// keeps them in step with YearMonth, so whoever fills the row sets each one.
        /// </summary>
        [LabelAttribute("月份(年月)")]
        public static readonly Property<System.DateTime?> YearMonthProperty = P<LawnReportData>.Register<System.DateTime?>((e) => e.YearMonth);

        public System.DateTime? YearMonth
        {
            get { return GetProperty(YearMonthProperty); }
            set { this.SetProperty(YearMonthProperty, value); }
        }
        [LabelAttribute("年份")]
        public static readonly Property<int?> YearProperty = P<LawnReportData>.Register<int?>((e) => e.Year);

        public int? Year
        {
            get { return GetProperty(YearProperty); }
            set { this.SetProperty(YearProperty, value); }
        }
        [LabelAttribute("月份")]
        public static readonly Property<int?> MonthProperty = P<LawnReportData>.Register<int?>((e) => e.Month);

        public int? Month
        {
            get { return GetProperty(MonthProperty); }
            set { this.SetProperty(MonthProperty, value); }
        }
        [LabelAttribute("日期(年月日)")]
        public static readonly Property<System.DateTime?> YearMonthDayProperty = P<LawnReportData>.Register<System.DateTime?>((e) => e.YearMonthDay);

        public System.DateTime? YearMonthDay
        {
            get { return GetProperty(YearMonthDayProperty); }
            set { this.SetProperty(YearMonthDayProperty, value); }
        }
        [LabelAttribute("目标单机产量")]
        public static readonly Property<decimal?> TargetQtyProperty = P<LawnReportData>.Register<decimal?>((e) => e.TargetQty);

        public decimal? TargetQty
        {
            get { return GetProperty(TargetQtyProperty); }
            set { this.SetProperty(TargetQtyProperty, value); }
        }
        [LabelAttribute("当日产量")]
        public static readonly Property<decimal?> DayQtyProperty = P<LawnReportData>.Register<decimal?>((e) => e.DayQty);

        public decimal? DayQty
        {
            get { return GetProperty(DayQtyProperty); }
            set { this.SetProperty(DayQtyProperty, value); }
        }
        /// <summary>
        /// Decimal rather than an integer count, matching the other quantity fields of the report.
        /// </summary>
        [LabelAttribute("当日开机台数")]
        public static readonly Property<decimal?> DayMachinQtyProperty = P<LawnReportData>.Register<decimal?>((e) => e.DayMachinQty);

        public decimal? DayMachinQty
        {
            get { return GetProperty(DayMachinQtyProperty); }
            set { this.SetProperty(DayMachinQtyProperty, value); }
        }
        [LabelAttribute("主要异常")]
        public static readonly Property<string> MainAbnormalProperty = P<LawnReportData>.Register<string>((e) => e.MainAbnormal);

        public string MainAbnormal
        {
            get { return GetProperty(MainAbnormalProperty); }
            set { this.SetProperty(MainAbnormalProperty, value); }
        }
    }

    /// <summary>
    /// Maps LawnReportData to its table; picked up by the framework rather than called directly,
    /// hence internal.
    /// </summary>
    internal class LawnReportDataConfig : CYVIVO.MetaModel.EntityConfig<LawnReportData>
    {
        protected override void ConfigMeta()
        {
            // Maps every registered property to a column before the next line adjusts one of them,
            // so that adjustment acts on a column the mapping already declared.
            Meta.MapTable("Lawn_Report_Data").MapAllProperties();
            // Widens the free-text abnormality column to 1000 characters; the other string-free
            // fields keep the mapping defaults.
            Meta.Property(LawnReportData.MainAbnormalProperty).ColumnMeta.HasLength(1000);
            Meta.EnablePhantoms();
        }
    }

    public class LawnReportDataController : DomainController
    {
    }
}
namespace CYVIVO.MES.LabColors
{
    using CYVIVO.Common;
    using CYVIVO;
    using CYVIVO.Core;
    using CYVIVO.ManagedProperty;
    using CYVIVO.Domain;
    using RootEntityAttribute = CYVIVO.Domain.RootEntityAttribute;
    using ConditionQueryTypeAttribute = CYVIVO.MetaModel.ConditionQueryTypeAttribute;
    using AppRuntime = CYVIVO.AppRuntime;
    using CYVIVO.Domain.Validation;
    using System;
    using System.Linq.Expressions;
    using CYVIVO.ObjectModel;
    using CYVIVO.MetaModel;
    using CYVIVO.MES.SilkWorkOrders;
    using CYVIVO.Services;
    using CYVIVO.Common.Configs;

    /// <summary>
    /// Module-level configuration for the colour tolerance ranges; GetColorValue reads it through
    /// ConfigService with the LabColor type as the key.
    /// </summary>
    [System.ComponentModel.DisplayName("测色容差值设置")]
    [System.ComponentModel.Description("测色容差值设置")]
    public class ColorTolerConfig : ModuleConfig<ColorTolerConfigValue>
    {
        /// <summary>
        /// All six bounds start at zero, so until someone saves a config every range is 0 to 0.
        /// </summary>
        private readonly ColorTolerConfigValue defaultValue = new ColorTolerConfigValue() {
        LMin = decimal.Zero, LMax = decimal.Zero, AMin = decimal.Zero, AMax = decimal.Zero, BMin = decimal.Zero , BMax = decimal.Zero};
        /// <summary>
        /// Returns the same instance on every call for a given config object, so a caller that
        /// edits the returned value changes the default seen by later callers of that object.
        /// </summary>
        public override ColorTolerConfigValue DefaultValue
        {
            get
            {
                return this.defaultValue;
            }
        }
    }

    /// <summary>
    /// Value object behind ColorTolerConfig; each channel has a lower and an upper tolerance, and
    /// the fields are non-nullable, so an unset bound reads as zero.
    /// </summary>
    [Serializable()]
    [RootEntityAttribute]
    [LabelAttribute("测色容差值设置")]
    public class ColorTolerConfigValue : ConfigValue
    {
        [LabelAttribute("L容差下限")]
        public static readonly Property<decimal> LMinProperty = P<ColorTolerConfigValue>.Register<decimal>((e) => e.LMin);

        public decimal LMin
        {
            get { return GetProperty(LMinProperty); }
            set { this.SetProperty(LMinProperty, value); }
        }
        [LabelAttribute("L容差上限")]
        public static readonly Property<decimal> LMaxProperty = P<ColorTolerConfigValue>.Register<decimal>((e) => e.LMax);

        public decimal LMax
        {
            get { return GetProperty(LMaxProperty); }
            set { this.SetProperty(LMaxProperty, value); }
        }

        [LabelAttribute("A容差下限")]
        public static readonly Property<decimal> AMinProperty = P<ColorTolerConfigValue>.Register<decimal>((e) => e.AMin);

        public decimal AMin
        {
            get { return GetProperty(AMinProperty); }
            set { this.SetProperty(AMinProperty, value); }
        }
        [LabelAttribute("A容差上限")]
        public static readonly Property<decimal> AMaxProperty = P<ColorTolerConfigValue>.Register<decimal>((e) => e.AMax);

        public decimal AMax
        {
            get { return GetProperty(AMaxProperty); }
            set { this.SetProperty(AMaxProperty, value); }
        }

        [LabelAttribute("B容差下限")]
        public static readonly Property<decimal> BMinProperty = P<ColorTolerConfigValue>.Register<decimal>((e) => e.BMin);

        public decimal BMin
        {
            get { return GetProperty(BMinProperty); }
            set { this.SetProperty(BMinProperty, value); }
        }
        [LabelAttribute("B容差上限")]
        public static readonly Property<decimal> BMaxProperty = P<ColorTolerConfigValue>.Register<decimal>((e) => e.BMax);

        public decimal BMax
        {
            get { return GetProperty(BMaxProperty); }
            set { this.SetProperty(BMaxProperty, value); }
        }
        /// <summary>
        /// Builds a one-line summary of the three ranges by concatenating each Min and Max with
        /// their ToString output, in L, A, B order.
        /// </summary>
        public override string Display()
        {
            return "L范围：" + this.LMin.ToString() + "~" + this.LMax.ToString() + ";A范围：" + this.AMin.ToString() + "~" + this.AMax.ToString()
                + "B范围：" + this.BMin.ToString() + "~" + this.BMax.ToString();
        }
    }

    /// <summary>
    /// One row per product giving its Lab standard values; the EntityWithConfig attribute ties the
    /// ColorTolerConfig module to this entity, which is the type GetColorValue passes to
    /// ConfigService.
    /// </summary>
    [Serializable()]
    [RootEntityAttribute]
    [ConditionQueryType(typeof(CYVIVO.MES.LabColors.LabColorCriteria))]
    [CYVIVO.Common.Configs.EntityWithConfig(typeof(CYVIVO.MES.LabColors.ColorTolerConfig))]
    [LabelAttribute("色母Lab标准值")]
    public class LabColor : CYVIVO.Domain.DataEntity
    {
        [LabelAttribute("产品编码")]
        public static readonly IRefIdProperty ProductIdProperty = P<LabColor>.RegisterRefId<double>((e) => e.ProductId, ReferenceType.Unidirectional);

        /// <summary>
        /// Non-nullable wrapper over a nullable reference id: the getter casts the stored value
        /// straight to double.
        /// </summary>
        public double ProductId
        {
            get { return (double) GetRefNullableId(ProductIdProperty); }
            set { this.SetRefNullableId(ProductIdProperty, value); }
        }
        /// <summary>
        /// Navigation to the Item whose id is in ProductId; both properties share one stored key.
        /// </summary>
        [LabelAttribute("产品编码")]
        public static readonly RefEntityProperty<CYVIVO.Items.Item> ProductProperty = P<LabColor>.RegisterRef<CYVIVO.Items.Item>((e) => e.Product, ProductIdProperty);

        public CYVIVO.Items.Item Product
        {
            get { return GetRefEntity<CYVIVO.Items.Item>(ProductProperty); }
            set { this.SetRefEntity(ProductProperty, value); }
        }
        [LabelAttribute("L标准值")]
        public static readonly Property<decimal> LStandValueProperty = P<LabColor>.Register<decimal>((e) => e.LStandValue);

        public decimal LStandValue
        {
            get { return GetProperty(LStandValueProperty); }
            set { this.SetProperty(LStandValueProperty, value); }
        }
        [LabelAttribute("A标准值")]
        public static readonly Property<decimal> AStandValueProperty = P<LabColor>.Register<decimal>((e) => e.AStandValue);

        public decimal AStandValue
        {
            get { return GetProperty(AStandValueProperty); }
            set { this.SetProperty(AStandValueProperty, value); }
        }
        [LabelAttribute("B标准值")]
        public static readonly Property<decimal> BStandValueProperty = P<LabColor>.Register<decimal>((e) => e.BStandValue);

        public decimal BStandValue
        {
            get { return GetProperty(BStandValueProperty); }
            set { this.SetProperty(BStandValueProperty, value); }
        }
        /// <summary>
        /// View property read through the Product reference rather than stored on the row, which is
        /// why GetItems eager-loads view properties.
        /// </summary>
        [LabelAttribute("产品名称")]
        public static readonly Property<string> ProductNameProperty = P<LabColor>.RegisterView<string>((e) => e.ProductName, (p) => p.Product.Name);

        public string ProductName
        {
            get { return GetProperty(ProductNameProperty); }
            set { this.SetProperty(ProductNameProperty, value); }
        }
    }

    /// <summary>
    /// Table mapping and validation for LabColor.
    /// </summary>
    internal class LabColorConfig : CYVIVO.MetaModel.EntityConfig<LabColor>
    {
        /// <summary>
        /// Runs the base rules first, then adds the duplicate check so it is appended to them.
        /// </summary>
        protected override void AddValidations(CYVIVO.MetaModel.IValidationDeclarer rules)
        {
            base.AddValidations(rules);
            // Rejects saving a LabColor whose ProductId already belongs to another row, so each
            // product has at most one set of standard values, the key GetColorValue relies on when
            // it takes the first match; the message inserts the product's name.
            rules.AddRule(new CYVIVO.Domain.Validation.NotDuplicateRule()
            {
                Properties =
                {
                    LabColor.ProductIdProperty
                },
                MessageBuilder = (e) => "[{0}]产品已存在。".L10nFormat(((LabColor) e).Product.Name)
            });
        }

        protected override void ConfigMeta()
        {
            Meta.MapTable("LAB_COLOR").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }

    /// <summary>
    /// Query and save operations for the colour-check module; its methods are virtual so the
    /// runtime can supply the instance through AppRuntime.Service.Resolve, as
    /// LabColorCriteria.Fetch does.
    /// </summary>
    public class LabColorController : DomainController
    {
        /// <summary>
        /// Lists LabColor rows, optionally narrowed to one product, using the paging carried by the
        /// criteria.
        /// </summary>
        public virtual CYVIVO.Domain.EntityList<LabColor> GetItems(LabColorCriteria criteria)
        {
            var query = this.Query<LabColor>();
            // A null ProductId means no product was chosen, so the condition is skipped and every
            // row is returned, page by page.
            if (criteria.ProductId.HasValue)
            {
                query.Where(p => p.ProductId == criteria.ProductId);
            }
            // Loading view properties fills ProductName from the referenced Item in the same
            // query.
            var items = query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
            return items;
        }

        /// <summary>
        /// Lists saved colour reports, narrowed by production note number and by work order number,
        /// both reached through the report's SilkProd reference.
        /// </summary>
        public virtual CYVIVO.Domain.EntityList<LabColorReport> GetReports(LabColorReportCriteria criteria)
        {
            var query = this.Query<LabColorReport>();
            // Only an empty string skips this condition; for example ProductNo "" with WoNo "W1"
            // leaves just the work order condition below.
            if (criteria.ProductNo != "")
            {
                query.Where(p => p.SilkProd.ProductionNote.No == criteria.ProductNo);
            }
            if (criteria.WoNo != "")
            {
                query.Where(p => p.SilkProd.WorkOrder.No == criteria.WoNo);
            }
            // Same paging and view-property loading as GetItems.
            var items = query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
            return items;
        }
        /// <summary>
        /// Builds the values needed to check a measurement for one production note: the product's
        /// L, A and B standard values plus the configured Min/Max for each channel. Each lookup
        /// that finds nothing throws a ValidationException whose message names the missing piece,
        /// checked in order: production note, tolerance config, then the product's standard values.
        /// </summary>
        public virtual LabColorViewModel GetColorValue(double productionNoteId)
        {
            LabColorViewModel viewModel = new LabColorViewModel();
            // Matches on the note's ProductionNoteId field, not its own Id, and takes the first
            // match.
            SilkWOProdNote production = this.Query<SilkWOProdNote>().Where(p => p.ProductionNoteId == productionNoteId).FirstOrDefault();
            if(production == null)
            {
                throw new CYVIVO.Domain.Validation.ValidationException("获取草丝生产通知单失败".L10N());
            }

            // Reads the tolerance saved for the LabColor module; a null result is treated as not
            // configured yet.
            var config = ConfigService.GetConfig(new ColorTolerConfig(), typeof(LabColor));
            if (config == null)
            {
                throw new ValidationException("请先在色母Lab标准值模块配置容差".L10N());
            }
            // The product comes from the note's work order, so the standard values are those of
            // the product that order makes.
            LabColor entityValue = this.Query<LabColor>().Where(p => p.ProductId == production.WorkOrder.ProductId).FirstOrDefault();
            if (entityValue == null)
            {
                throw new ValidationException("未匹配到色母Lab标准值，请先配置".L10N());
            }

            // Copies standard value and tolerance side by side per channel; for example L standard
            // 50 with LMin -1 and LMax 1 gives the caller everything to judge a reading of 50.8.
            viewModel.LStandValue = entityValue.LStandValue;
            viewModel.LMax = config.LMax;
            viewModel.LMin = config.LMin;
            
            viewModel.AStandValue = entityValue.AStandValue;
            viewModel.AMax = config.AMax;
            viewModel.AMin = config.AMin;

            viewModel.BStandValue = entityValue.BStandValue;
            viewModel.BMax = config.BMax;
            viewModel.BMin = config.BMin;
            return viewModel;
        }

        /// <summary>
        /// Stores one measurement as a new LabColorReport exactly as passed: differences, alerts
        /// and result strings are computed by the caller and are not recomputed or checked here.
        /// Saving the Min/Max used with the report keeps the ranges in effect at measurement time
        /// even if the config changes later.
        /// </summary>
        public virtual void SaveColorValue(double productionNoteId,
            decimal LStandValue, decimal LGetValue, string LAlert, decimal LDiffValue, decimal LMin, decimal LMax, string LResultValue
            , decimal AStandValue, decimal AGetValue, string AAlert, decimal ADiffValue,decimal AMin, decimal AMax, string AResultValue
            , decimal BStandValue, decimal BGetValue, string BAlert,decimal BDiffValue, decimal BMin, decimal BMax, string BResultValue,
            decimal EDiffValue, string EResultValue)
        {
            // Looks up the note the same way GetColorValue does, by its ProductionNoteId field.
            SilkWOProdNote production = this.Query<SilkWOProdNote>().Where(p => p.ProductionNoteId == productionNoteId).FirstOrDefault();
            LabColorReport entity = new LabColorReport();
            // The report links to the SilkWOProdNote row's own Id, which is a different value from
            // the productionNoteId argument used to find it.
            entity.SilkProdId = production.Id;
            entity.LStandValue = LStandValue;
            entity.LGetValue = LGetValue;
            entity.LAlert = LAlert;
            entity.LDiffValue = LDiffValue;
            entity.LMin = LMin;
            entity.LMax = LMax;
            entity.LResultValue = LResultValue;
            entity.AStandValue = AStandValue;
            entity.AGetValue = AGetValue;
            entity.AAlert = AAlert;
            entity.ADiffValue = ADiffValue;
            entity.AMin = AMin;
            entity.AMax = AMax;
            entity.AResultValue = AResultValue;
            entity.BStandValue = BStandValue;
            entity.BGetValue = BGetValue;
            entity.BAlert = BAlert;
            entity.BDiffValue = BDiffValue;
            entity.BMin = BMin;
            entity.BMax = BMax;
            entity.BResultValue = BResultValue;
            entity.EDiffValue = EDiffValue;
            entity.EResultValue = EResultValue;
            // Saves directly through the repository factory; each call inserts a new report, so
            // calling twice for the same note stores two rows.
            Domain.RepositoryFactory.Save(entity);
        }
    }

    /// <summary>
    /// Query object for the LabColor list; its only filter is the optional product.
    /// </summary>
    [Serializable()]
    [QueryEntity()]
    public class LabColorCriteria : CYVIVO.Domain.Criteria
    {
        [LabelAttribute("产品编码")]
        public static readonly IRefIdProperty ProductIdProperty = P<LabColorCriteria>.RegisterRefId<double>((e) => e.ProductId, ReferenceType.Unidirectional);

        /// <summary>
        /// Nullable here, unlike on LabColor, so leaving it empty makes GetItems return all
        /// products.
        /// </summary>
        public double? ProductId
        {
            get { return (double?) GetRefNullableId(ProductIdProperty); }
            set { this.SetRefNullableId(ProductIdProperty, value); }
        }
        [LabelAttribute("产品编码")]
        public static readonly RefEntityProperty<CYVIVO.Items.Item> ProductProperty = P<LabColorCriteria>.RegisterRef<CYVIVO.Items.Item>((e) => e.Product, ProductIdProperty);

        public CYVIVO.Items.Item Product
        {
            get { return GetRefEntity<CYVIVO.Items.Item>(ProductProperty); }
            set { this.SetRefEntity(ProductProperty, value); }
        }

        /// <summary>
        /// Hands itself to LabColorController.GetItems, so the product filter and PagingInfo on
        /// this criteria decide what is fetched.
        /// </summary>
        protected override CYVIVO.Domain.EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<LabColorController>().GetItems(this);
        }
    }
}
#pragma warning restore 1591
