/*
 * Defines the child rows of an item inspection standard. Each detail belongs to one parent through
 * a tree-parent reference and adds product-specific values: silk series, nominal weight, root
 * count, standard and internal-control values with their ranges, and customer-market flags. It
 * also exposes the parent's inspection type as a read-only view. Its config class requires a
 * sampling step on every row, maps the rows to their own table with long text columns, keeps one
 * inherited id unmapped and enables sorting.
 */
using CYVIVO.Core.Inspections;
using CYVIVO.CSM.Customers;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using CYVIVO.Services;
using System;

namespace CYVIVO.QMS.Standards
{
    [Serializable]
    [ChildEntity]
    [CYVIVO.ObjectModel.DisplayMember(nameof(ItemInspectionStandardDetail.Name))]
    [CYVIVO.ObjectModel.Label("检验标准项目")]
    public class ItemInspectionStandardDetail : InspectionStandardRecurDetailBase
    {
        [Label("料号检验标准")]
        public static readonly IRefIdProperty ItemInspectionIdProperty = P<ItemInspectionStandardDetail>.RegisterRefId<double>(e => e.ItemInspectionId, ReferenceType.TreeParent);
        public double? ItemInspectionId
        {
            get { return GetRefNullableId(ItemInspectionIdProperty); }
            set { SetRefNullableId(ItemInspectionIdProperty, value); }
        }
        public static readonly RefEntityProperty<ItemInspectionStandard> ItemInspectionProperty = P<ItemInspectionStandardDetail>.RegisterRef(e => e.ItemInspection, ItemInspectionIdProperty);
        public ItemInspectionStandard ItemInspection
        {
            get { return GetRefEntity(ItemInspectionProperty); }
            set { this.SetRefEntity(ItemInspectionProperty, value); }
        }

        /// <summary>
        /// 草丝系列
        /// </summary>
        [CYVIVO.ObjectModel.Label("草丝系列")]
        public static readonly Property<string> GrassSilkSeriesProperty = P<ItemInspectionStandardDetail>.Register(e => e.GrassSilkSeries);
        public string GrassSilkSeries
        {
            get { return GetProperty(GrassSilkSeriesProperty); }
            set { this.SetProperty(GrassSilkSeriesProperty, value); }
        }

        [Label("标称克重")]
        public static readonly Property<string> StandardWeightProperty = P<ItemInspectionStandardDetail>.Register(e => e.StandardWeight);
        /// <summary>
        /// Nominal weight is stored as free text, unlike the numeric root count and value fields,
        /// so no arithmetic or range check can be run on it here.
        /// </summary>
        public string StandardWeight
        {
            get { return GetProperty(StandardWeightProperty); }
            set { this.SetProperty(StandardWeightProperty, value); }
        }
        [Label("根数")]
        public static readonly Property<decimal?> RootQtyProperty = P<ItemInspectionStandardDetail>.Register(e => e.RootQty);
        public decimal? RootQty
        {
            get { return GetProperty(RootQtyProperty); }
            set { this.SetProperty(RootQtyProperty, value); }
        }
        /// <summary>
        /// 标准值
        /// </summary>
        [Label("标准值")]
        public static readonly Property<decimal?> StandardValProperty = P<ItemInspectionStandardDetail>.Register(e => e.StandardVal);
        /// <summary>
        /// Standard value and standard range are independent nullable decimals; this code sets no
        /// relation between them or between them and the internal-control pair.
        /// </summary>
        public decimal? StandardVal { get { return GetProperty(StandardValProperty); } set { this.SetProperty(StandardValProperty, value); } }

        /// <summary>
        /// 标准范围
        /// </summary>
        [Label("标准范围")]
        public static readonly Property<decimal?> StandardRangeProperty = P<ItemInspectionStandardDetail>.Register(e => e.StandardRange);
        public decimal? StandardRange { get { return GetProperty(StandardRangeProperty); } set { this.SetProperty(StandardRangeProperty, value); } }

        /// <summary>
        /// 内控值
        /// </summary>
        [Label("内控值")]
        public static readonly Property<decimal?> InternalControlValProperty = P<ItemInspectionStandardDetail>.Register(e => e.InternalControlVal);
        public decimal? InternalControlVal { get { return GetProperty(InternalControlValProperty); } set { this.SetProperty(InternalControlValProperty, value); } }

        /// <summary>
        /// 内控范围
        /// </summary>
        [Label("内控范围")]
        public static readonly Property<decimal?> InternalControlRangeProperty = P<ItemInspectionStandardDetail>.Register(e => e.InternalControlRange);
        public decimal? InternalControlRange { get { return GetProperty(InternalControlRangeProperty); } set { this.SetProperty(InternalControlRangeProperty, value); } }

        /// <summary>
        /// 是否美加
        /// </summary>
        [Label("是否美加")]
        public static readonly Property<bool?> UacCustomerProperty = P<ItemInspectionStandardDetail>.Register(e => e.UacCustomer);
        /// <summary>
        /// This flag is nullable, so it has three states (unset, true, false), while the two flags
        /// below are plain bools that stay false until set.
        /// </summary>
        public bool? UacCustomer { get { return GetProperty(UacCustomerProperty); } set { this.SetProperty(UacCustomerProperty, value); } }

        /// <summary>
        /// 是否澳
        /// </summary>
        [Label("是否澳")]
        public static readonly Property<bool> IsAustraliaProperty = P<ItemInspectionStandardDetail>.Register(e => e.IsAustralia);
        public bool IsAustralia { get { return GetProperty(IsAustraliaProperty); } set { SetProperty(IsAustraliaProperty, value); } }

        [Label("是否Lorrenia客户")]
        public static readonly Property<bool> LorreniaCustomerProperty = P<ItemInspectionStandardDetail>.Register(e => e.LorreniaCustomer);
        public bool LorreniaCustomer { get { return GetProperty(LorreniaCustomerProperty); } set { SetProperty(LorreniaCustomerProperty, value); } }

        [CYVIVO.ObjectModel.Label("检验类型")]
        public static readonly Property<InspectionType> InspectionTypeProperty = P<ItemInspectionStandardDetail>.RegisterView(e => e.InspectionType, p => p.ItemInspection.InspectionType);
        public InspectionType InspectionType { get { return GetProperty(InspectionTypeProperty); } }
    }

    #region Meta
    internal class InspectionStandardItemConfig : EntityConfig<ItemInspectionStandardDetail>
    {
        protected override void AddValidations(IValidationDeclarer rules)
        {
            base.AddValidations(rules);
            rules.AddRule(new HandlerRule()
            {
                Handler = (o, e) =>
                {
                    ItemInspectionStandardDetail entity = o.CastTo<ItemInspectionStandardDetail>();
                    // SamplingStepId comes from the inherited base; a row without a sampling step
                    // fails validation, whatever its other fields hold.
                    if (!entity.SamplingStepId.HasValue)
                    {
                        e.BrokenDescription = "抽样过程不可为空".L10N();
                    }
                }
            });
        }

        protected override void ConfigMeta()
        {
            Meta.MapTable("QMS_INSP_ITEM_DETAIL").MapAllProperties();
            // The inherited recurring-detail id is kept off the table, so it is not persisted with
            // the row.
            Meta.Property(ItemInspectionStandardDetail.RecurInspDetailIdProperty).DontMapColumn();
            // Inspection basis and technical requirements, both inherited long-text fields, get
            // columns of length 3000, and values longer than that do not fit the column.
            Meta.Property(ItemInspectionStandardDetail.InspectionBasisProperty).ColumnMeta.HasLength(3000);
            Meta.Property(ItemInspectionStandardDetail.TechnicalRequirementsProperty).ColumnMeta.HasLength(3000);
            Meta.EnablePhantoms();
            Meta.EnableSort();
        }
    }
    #endregion
}
