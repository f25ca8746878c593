/*
 * Defines one item row of a model inspection standard and its mapping. The item is a child entity
 * that points to its owning ModelInspectionStandard through a child-parent reference. It carries
 * grass-silk series, nominal weight, root count, standard and internal-control values and ranges,
 * and two market flags, and it shows the parent's inspection type as a read-only view property.
 * ModelInspectionStandardItemConfig adds a rule that a sampling step must be set and maps the
 * entity to the QMS_INSP_ITEM_DETAIL table, except for the recurrence detail id. It also widens
 * two inherited text columns and turns on phantom and sort support.
 */
namespace CYVIVO.QMS.Standards
{
    using CYVIVO.Core.Inspections;
    using CYVIVO.Defects.InspectionItems;
    using CYVIVO.Domain;
    using CYVIVO.Domain.Validation;
    using CYVIVO.MetaModel;
    using CYVIVO.ObjectModel;
    using CYVIVO.Resources.Employees;
    using System;

    /// <summary>
    /// 型号检验标准
    /// </summary>
    [Serializable, ChildEntity, Label("型号检验标准项目"),DisplayMember("Name")]
    public class ModelInspectionStandardDetail : InspectionStandardRecurDetailBase
    {
        /// <summary>检验类型</summary>
        [Label("检验类型")]
        public static readonly Property<InspectionType> InspectionTypeProperty =  P<ModelInspectionStandardDetail>.RegisterView(e => e.InspectionType, p => p.ItemInspection.InspectionType);

        /// <summary>检验标准id属性</summary>
        [Label("型号检验标准")]
        public static readonly IRefIdProperty ItemInspectionIdProperty = P<ModelInspectionStandardDetail>.RegisterRefId<double>(e => e.ItemInspectionId, ReferenceType.ChildParent);

        /// <summary>检验标准条件</summary>
        public static readonly RefEntityProperty<ModelInspectionStandard> ItemInspectionProperty = P<ModelInspectionStandardDetail>.RegisterRef(e => e.ItemInspection, ItemInspectionIdProperty);

        /// <summary>草丝系列</summary>
        [Label("草丝系列")]
        public static readonly Property<string> GrassSilkSeriesProperty = P<ModelInspectionStandardDetail>.Register(e => e.GrassSilkSeries);

        /// <summary>标称克重</summary>
        [Label("标称克重")]
        public static readonly Property<string> StandardWeightProperty = P<ModelInspectionStandardDetail>.Register(e => e.StandardWeight);

        /// <summary>根数</summary>
        [Label("根数")]
        public static readonly Property<decimal?> RootQtyProperty = P<ModelInspectionStandardDetail>.Register(e => e.RootQty);

        /// <summary>标准值</summary>
        [Label("标准值")]
        public static readonly Property<decimal?> StandardValProperty = P<ModelInspectionStandardDetail>.Register(e => e.StandardVal);

        /// <summary>标准范围</summary>
        [Label("标准范围")]
        public static readonly Property<decimal?> StandardRangeProperty = P<ModelInspectionStandardDetail>.Register(e => e.StandardRange);

        /// <summary>内控值</summary>
        [Label("内控值")]
        public static readonly Property<decimal?> InternalControlValProperty = P<ModelInspectionStandardDetail>.Register(e => e.InternalControlVal);

        /// <summary>内控范围</summary>
        [Label("内控范围")]
        public static readonly Property<decimal?> InternalControlRangeProperty = P<ModelInspectionStandardDetail>.Register(e => e.InternalControlRange);

        /// <summary>是否美加</summary>
        [Label("是否美加")]
        public static readonly Property<bool?> UacCustomerProperty = P<ModelInspectionStandardDetail>.Register(e => e.UacCustomer);

        /// <summary>是否澳大利亚</summary>
        [Label("是否澳")]
        public static readonly Property<bool> IsAustraliaProperty = P<ModelInspectionStandardDetail>.Register(e => e.IsAustralia);
   
        /// <summary>型号检验标准Id</summary>
        public double? ItemInspectionId
        {
            // Nullable id of the owning standard; the reference is registered as ChildParent,
            // which links the item to its parent standard.
            get { return GetRefNullableId(ItemInspectionIdProperty); }
            set { SetRefNullableId(ItemInspectionIdProperty, value); }
        }

        /// <summary>型号检验标准</summary>
        public ModelInspectionStandard ItemInspection
        {
            // Reads the parent standard entity through ItemInspectionIdProperty; the
            // InspectionType view below is taken from this parent.
            get { return GetRefEntity(ItemInspectionProperty); }
            set { SetRefEntity(ItemInspectionProperty, value); }
        }

        /// <summary>草丝系列</summary>
        public string GrassSilkSeries
        {
            get { return GetProperty(GrassSilkSeriesProperty); }
            set { SetProperty(GrassSilkSeriesProperty, value); }
        }

        /// <summary>标称克重</summary>
        public string StandardWeight
        {
            // Nominal weight is kept as a string, not a number, so it must be parsed before any
            // arithmetic.
            get { return GetProperty(StandardWeightProperty); }
            set { SetProperty(StandardWeightProperty, value); }
        }

        /// <summary>根数</summary>
        public decimal? RootQty
        {
            // Root count and the four value and range fields are nullable decimals, so each can
            // stay empty.
            get { return GetProperty(RootQtyProperty); }
            set { SetProperty(RootQtyProperty, value); }
        }

        /// <summary>标准值</summary>
        public decimal? StandardVal
        {
            get { return GetProperty(StandardValProperty); }
            set { SetProperty(StandardValProperty, value); }
        }

        /// <summary>标准范围</summary>
        public decimal? StandardRange
        {
            get { return GetProperty(StandardRangeProperty); }
            set { SetProperty(StandardRangeProperty, value); }
        }

        /// <summary>内控值</summary>
        public decimal? InternalControlVal
        {
            get { return GetProperty(InternalControlValProperty); }
            set { SetProperty(InternalControlValProperty, value); }
        }

        /// <summary>内控范围</summary>
        public decimal? InternalControlRange
        {
            get { return GetProperty(InternalControlRangeProperty); }
            set { SetProperty(InternalControlRangeProperty, value); }
        }

        /// <summary>是否美加</summary>
        public bool? UacCustomer
        {
            // Nullable flag: unlike IsAustralia it can hold no value as well as true or false.
            get { return GetProperty(UacCustomerProperty); }
            set { SetProperty(UacCustomerProperty, value); }
        }

        /// <summary>是否澳大利亚</summary>
        public bool IsAustralia
        {
            // Non-nullable, so this flag always reads as true or false.
            get { return GetProperty(IsAustraliaProperty); }
            set { SetProperty(IsAustraliaProperty, value); }
        }

        /// <summary>检验类型</summary>
        public InspectionType InspectionType
        {
            // Getter only: the value is a view registered on the path
            // ItemInspection.InspectionType, so it follows the parent standard and is changed
            // there, not here.
            get { return GetProperty(InspectionTypeProperty); }
        }
    }

    /// <summary>
    /// 检验内容配置类
    /// </summary>
    internal class ModelInspectionStandardItemConfig : EntityConfig<ModelInspectionStandardDetail>
    {
        /// <summary>
        /// Keeps the base class validations and then adds a handler rule for the sampling step.
        /// </summary>
        protected override void AddValidations(IValidationDeclarer rules)
        {
            base.AddValidations(rules);
            //验证是否为空
            rules.AddRule(new HandlerRule { Handler = (o, e) =>
            {
                ModelInspectionStandardDetail entity = o.CastTo<ModelInspectionStandardDetail>();
              // SamplingStepId comes from a base class; an item with no sampling step id breaks
              // the rule whenever it is validated.
              if (!entity.SamplingStepId.HasValue)
              {
                   e.BrokenDescription = "抽样过程不可为空".L10N();
               }
            } });
        }

        protected override void ConfigMeta()
        {
            // 映射表
            Meta.MapTable("QMS_INSP_ITEM_DETAIL").MapAllProperties();
            // MapAllProperties maps every property to a column, so the recurrence detail id,
            // declared on InspectionStandardRecurDetailBase, is excluded here and not stored in
            // this table.
            Meta.Property(InspectionStandardRecurDetailBase.RecurInspDetailIdProperty).DontMapColumn();
            // Inspection basis and technical requirements, both declared on InspectionItemBase,
            // get 3000-length columns in this table.
            Meta.Property(InspectionItemBase.InspectionBasisProperty).ColumnMeta.HasLength(3000);
            Meta.Property(InspectionItemBase.TechnicalRequirementsProperty).ColumnMeta.HasLength(3000);
            /*获取幻象模型*/
            Meta.EnablePhantoms();
            /*创建排序信息*/
            Meta.EnableSort();
        }
    }
}
