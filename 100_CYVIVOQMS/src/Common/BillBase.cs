/*
 * Defines the shared abstract root entity for inspection bills on top of BillCore. Each field is a
 * static descriptor registered through P<BillBase>, and each instance property simply forwards to
 * GetProperty/SetProperty or to the reference accessors with that descriptor. Plain Register
 * fields hold values on the bill itself. RegisterRefId plus RegisterRef pairs tie an id to a
 * referenced entity. RegisterView fields read through those references (Item, InspectionMode,
 * FailedListAudit, Inspector). Concrete bills must supply ContextSourceId and BillDetails.
 */
using CYVIVO.Common;
using CYVIVO.Defects.InspectionItems;
using CYVIVO.Domain;
using CYVIVO.EventMessages;
using CYVIVO.Items;
using CYVIVO.ObjectModel;
using CYVIVO.QMS.AuditFailedList;
using CYVIVO.Rbac;
using System;

namespace CYVIVO.QMS.Common
{
    /// <summary>检验单基类
    /// </summary>
    [Serializable]
    [RootEntity]
    public abstract class BillBase : BillCore
    {
        /// <summary>
        /// The constructor assigns Qty through its setter. For a decimal? property, default is
        /// null, so a new bill starts with an explicitly stored null quantity rather than zero.
        /// </summary>
        protected BillBase()
        {
            Qty = default;
        }

        /// <summary>检验方式ID
        /// </summary>
        [Label("检验方式")]
        public static readonly IRefIdProperty InspectionModeIdProperty = P<BillBase>.RegisterRefId(e => e.InspectionModeId, ReferenceType.Property);

        /// <summary>检验方式ID
        /// </summary>
        public double InspectionModeId
        {
            // The id is read with the non-nullable GetRefId and cast to double. This differs from
            // FailedListAuditId, which uses the nullable accessor pair. The inspection-mode
            // reference is therefore handled as a non-optional id.
            get { return (double)GetRefId(InspectionModeIdProperty); }
            set { SetRefId(InspectionModeIdProperty, value); }
        }

        /// <summary>
        /// RegisterRef is handed InspectionModeIdProperty, which links the entity reference to that
        /// id descriptor. Static readonly initializers run in textual order, so the id field must
        /// stay above this line. Otherwise RegisterRef would receive an uninitialized (null) field.
        /// </summary>
        public static readonly RefEntityProperty<InspectionMode> InspectionModeProperty = P<BillBase>.RegisterRef(e => e.InspectionMode, InspectionModeIdProperty);
        /// <summary>检验方式引用
        /// </summary>
        public InspectionMode InspectionMode
        {
            // GetRefEntity resolves the InspectionMode through the descriptor registered above.
            // The entity and InspectionModeId are two views of the same reference.
            get { return GetRefEntity(InspectionModeProperty); }
            set { SetRefEntity(InspectionModeProperty, value); }
        }

        /// <summary>分类检验标准ID
        /// </summary>
        [Label("分类检验标准ID")]
        public static readonly Property<double?> CategoryStandardIdProperty = P<BillBase>.Register(e => e.CategoryStandardId);


        /// <summary>分类检验标准ID
        /// </summary>
        public double? CategoryStandardId
        {
            // CategoryStandardId, ItemStandardId and ModelStandardId are plain nullable doubles
            // rather than RefId registrations. No entity navigation exists for them in this class,
            // and null is a legal value.
            get { return GetProperty(CategoryStandardIdProperty); }
            set { SetProperty(CategoryStandardIdProperty, value); }
        }

        /// <summary>物料检验项目标准ID
        /// </summary>
        [Label("物料检验项目标准ID")]
        public static readonly Property<double?> ItemStandardIdProperty = P<BillBase>.Register(e => e.ItemStandardId);


        /// <summary>物料检验项目标准ID
        /// </summary>
        public double? ItemStandardId
        {
            get { return GetProperty(ItemStandardIdProperty); }
            set { SetProperty(ItemStandardIdProperty, value); }
        }

        /// <summary>产品型号检验标准版本ID
        /// </summary>
        [Label("产品型号检验标准版本ID")]
        public static readonly Property<double?> ModelStandardIdProperty = P<BillBase>.Register(e => e.ModelStandardId);

        /// <summary>产品型号检验标准版本ID
        /// </summary>
        public double? ModelStandardId
        {
            // The standard ids are paired with the separate string version fields further down
            // (CategoryStandardVer, ProductStandardVer, ModelStandardVer). Those strings are
            // stored on the bill rather than read through a view.
            get { return GetProperty(ModelStandardIdProperty); }
            set { SetProperty(ModelStandardIdProperty, value); }
        }

        /// <summary>生产批次
        /// </summary>
        [Label("生产批次")]
        [MaxLength(1000)]
        public static readonly Property<string> BatchNoProperty = P<BillBase>.Register(e => e.BatchNo);


        /// <summary>生产批次
        /// </summary>
        public string BatchNo
        {
            // The MaxLength(1000) attribute on the descriptor constrains this value.
            get { return GetProperty(BatchNoProperty); }
            set { SetProperty(BatchNoProperty, value); }
        }

        /// <summary>数量
        /// </summary>
        [Label("数量")]
        [Required]
        [MinValue(0d)]
        public static readonly Property<decimal?> QtyProperty = P<BillBase>.Register(e => e.Qty);
        /// <summary>数量
        /// </summary>
        public decimal? Qty
        {
            // The type is decimal?, while the descriptor carries Required and MinValue(0d). Null
            // is therefore representable in memory and is the value the constructor sets, whereas
            // the attributes describe the accepted range: zero and above, present.
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        /// <summary>物料id
        /// </summary>
        [Label("物料编码")]
        public static readonly IRefIdProperty ItemIdProperty = P<BillBase>.RegisterRefId(e => e.ItemId, ReferenceType.Property);

        /// <summary>物料id
        /// </summary>
        public double ItemId
        {
            // Like InspectionModeId, this uses the non-nullable GetRefId with a double cast.
            // ItemCode, ItemName, ProductType and ItemSpecificationModel all read through the Item
            // reference tied to this id.
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }

        /// <summary>物料
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<BillBase>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>物料
        /// </summary>
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>产品编码
        /// </summary>
        [Label("产品编码")]
        public static readonly Property<string> ItemCodeProperty = P<BillBase>.RegisterView(e => e.ItemCode, p => p.Item.Code);

        /// <summary>产品编码
        /// </summary>
        public string ItemCode
        {
            // ItemCode and ItemName are registered as views over Item.Code and Item.Name but still
            // expose setters. ProductType and ItemSpecificationModel, by contrast, are
            // getter-only.
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }
        /// <summary>产品名称
        /// </summary>
        [Label("产品名称")]
        public static readonly Property<string> ItemNameProperty = P<BillBase>.RegisterView(e => e.ItemName, p => p.Item.Name);

        /// <summary>产品名称
        /// </summary>
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        /// <summary>属性名
        /// </summary>
        [Label("属性名")]
        public static readonly Property<string> ProductTypeProperty = P<BillBase>.RegisterView(e => e.ProductType, p => p.Item.ProductType);

        /// <summary>属性名
        /// </summary>
        public string ProductType
        {
            // This is read-only and derived from Item.ProductType through the view registration.
            // Its value follows whichever Item the bill references.
            get { return GetProperty(ProductTypeProperty); }
        }

        /// <summary>规格型号
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> ItemSpecificationModelProperty = P<BillBase>.RegisterView(e => e.ItemSpecificationModel, p => p.Item.SpecificationModel);

        /// <summary>规格型号
        /// </summary>
        public string ItemSpecificationModel
        {
            get { return GetProperty(ItemSpecificationModelProperty); }
        }

        /// <summary>检验员
        /// </summary>
        [Label("检验员")]
        public static readonly Property<string> InspectorNameProperty = P<BillBase>.RegisterView(e => e.InspectorName, p => p.Inspector.Name);

        /// <summary>检验员
        /// </summary>
        public string InspectorName
        {
            get { return GetProperty(InspectorNameProperty); }
        }

        /// <summary>判定结果
        /// </summary>
        [Label("判定结果")]
        public static readonly Property<InspectionResult?> DecisionResultProperty = P<BillBase>.Register(e => e.DecisionResult);

        /// <summary>判定结果
        /// </summary>
        public InspectionResult? DecisionResult
        {
            // The nullable enum allows a bill to carry no DecisionResult value at all, distinct
            // from any InspectionResult member.
            get { return GetProperty(DecisionResultProperty); }
            set { SetProperty(DecisionResultProperty, value); }
        }

        /// <summary>是否合单
        /// </summary>
        [Label("是否合单")]
        public static readonly Property<bool> IsMergeProperty = P<BillBase>.Register(e => e.IsMerge);

        /// <summary>是否合单
        /// </summary>
        public bool IsMerge
        {
            // IsMerge is a simple flag. It is stored independently of MergeState below, and
            // nothing here keeps the two in step.
            get { return GetProperty(IsMergeProperty); }
            set { SetProperty(IsMergeProperty, value); }
        }

        /// <summary>备注
        /// </summary>
        [Label("备注")]
        [MaxLength(2000)]
        public static readonly Property<string> MemoProperty = P<BillBase>.Register(e => e.Memo);


        /// <summary>备注
        /// </summary>
        public string Memo
        {
            get { return GetProperty(MemoProperty); }
            set { SetProperty(MemoProperty, value); }
        }

        /// <summary>产品标准版本
        /// </summary>
        [Label("产品标准版本")]
        public static readonly Property<string> ProductStandardVerProperty = P<BillBase>.Register(e => e.ProductStandardVer);


        /// <summary>产品标准版本
        /// </summary>
        public string ProductStandardVer
        {
            get { return GetProperty(ProductStandardVerProperty); }
            set { SetProperty(ProductStandardVerProperty, value); }
        }

        /// <summary>分类标准版本
        /// </summary>
        [Label("分类标准版本")]
        public static readonly Property<string> CategoryStandardVerProperty = P<BillBase>.Register(e => e.CategoryStandardVer);


        /// <summary>分类标准版本
        /// </summary>
        public string CategoryStandardVer
        {
            get { return GetProperty(CategoryStandardVerProperty); }
            set { SetProperty(CategoryStandardVerProperty, value); }
        }

        /// <summary>型号标准版本
        /// </summary>
        [Label("型号标准版本")]
        public static readonly Property<string> ModelStandardVerProperty = P<BillBase>.Register(e => e.ModelStandardVer);
        

        /// <summary>型号标准版本
        /// </summary>
        public string ModelStandardVer
        {
            get { return GetProperty(ModelStandardVerProperty); }
            set { SetProperty(ModelStandardVerProperty, value); }
        }

        /// <summary>草丝型号
        /// </summary>
        [Label("草丝型号")]
        public static readonly Property<string> SilkModelProperty = P<BillBase>.Register(e => e.SilkModel);


        /// <summary>草丝型号
        /// </summary>
        public string SilkModel
        {
            get { return GetProperty(SilkModelProperty); }
            set { SetProperty(SilkModelProperty, value); }
        }

        /// <summary>是否存在重点监控项目
        /// </summary>
        [Label("是否存在重点监控项目")]
        public static readonly Property<bool> HasKeyInspItemsProperty = P<BillBase>.Register(e => e.HasKeyInspItems);

        /// <summary>是否存在重点监控项目
        /// </summary>
        public bool HasKeyInspItems
        {
            // This is a stored flag, not computed from inspection items in this class. Whoever
            // builds the bill must set it.
            get { return GetProperty(HasKeyInspItemsProperty); }
            set { SetProperty(HasKeyInspItemsProperty, value); }
        }

        /// <summary>美加澳
        /// </summary>
        [Label("美加澳")]
        public static readonly Property<bool?> UacCustomerProperty = P<BillBase>.Register(e => e.UacCustomer);

        /// <summary>美加澳
        /// </summary>
        public bool? UacCustomer
        {
            // This is a three-state value: true, false, or null when not set.
            get { return GetProperty(UacCustomerProperty); }
            set { SetProperty(UacCustomerProperty, value); }
        }

        /// <summary>合单状态
        /// </summary>
        [Label("合单状态")]
        public static readonly Property<MergeState> MergeStateProperty = P<BillBase>.Register(e => e.MergeState);


        /// <summary>合单状态
        /// </summary>
        public MergeState MergeState
        {
            // MergeState is a non-nullable enum, so an unset bill reports the enum's zero value
            // rather than null.
            get { return GetProperty(MergeStateProperty); }
            set { SetProperty(MergeStateProperty, value); }
        }

        /// <summary>不合格审核ID
        /// </summary>
        [Label("不合格审核")]
        public static readonly IRefIdProperty FailedListAuditIdProperty = P<BillBase>.RegisterRefId(e => e.FailedListAuditId, ReferenceType.Property);

        /// <summary>不合格审核ID
        /// </summary>
        public double? FailedListAuditId
        {
            // The id uses GetRefNullableId/SetRefNullableId and is exposed as double?, so a bill
            // may have no FailedListAudit. The process-mode, state and memo views below all read
            // through this optional reference.
            get { return (double?)GetRefNullableId(FailedListAuditIdProperty); }
            set { SetRefNullableId(FailedListAuditIdProperty, value); }
        }

        /// <summary>
        /// This is registered after FailedListAuditIdProperty for the same
        /// static-initialization-order reason as the other reference pairs.
        /// </summary>
        public static readonly RefEntityProperty<FailedListAudit> FailedListAuditProperty = P<BillBase>.RegisterRef(e => e.FailedListAudit, FailedListAuditIdProperty);
        /// <summary>不合格审核引用
        /// </summary>
        public FailedListAudit FailedListAudit
        {
            get { return GetRefEntity(FailedListAuditProperty); }
            set { SetRefEntity(FailedListAuditProperty, value); }
        }

        /// <summary>处理方式
        /// </summary>
        [Label("处理方式")]
        public static readonly Property<ProcessMode?> FailedListAuditProcessModeProperty = P<BillBase>.RegisterView(e => e.FailedListAuditProcessMode, p => p.FailedListAudit.ProcessMode);

        /// <summary>处理方式
        /// </summary>
        public ProcessMode? FailedListAuditProcessMode
        {
            // The view over FailedListAudit.ProcessMode is declared as ProcessMode?, leaving room
            // for null in the value type.
            get { return GetProperty(FailedListAuditProcessModeProperty); }
        }

        /// <summary>
        /// Unlike its neighbours, the auditor display text is a plain Register field, not a view
        /// through FailedListAudit. Its value is whatever was last assigned through the setter.
        /// </summary>
        [Label("审核人")]
        public static readonly Property<string> FailedListAuditorsDisplayProperty = P<BillBase>.Register(e => e.FailedListAuditorsDisplay);
        public string FailedListAuditorsDisplay
        {
            get { return GetProperty(FailedListAuditorsDisplayProperty); }
            set { SetProperty(FailedListAuditorsDisplayProperty, value); }
        }

        /// <summary>审核状态
        /// </summary>
        [Label("审核状态")]
        public static readonly Property<AudittingState?> FailedListAudittingStateProperty = P<BillBase>.RegisterView(e => e.FailedListAudittingState, p => p.FailedListAudit.AudittingState);

        /// <summary>审核状态
        /// </summary>
        public AudittingState? FailedListAudittingState
        {
            // This is read-only and taken from FailedListAudit.AudittingState through the view
            // registration.
            get { return GetProperty(FailedListAudittingStateProperty); }
        }

        /// <summary>备注
        /// </summary>
        [Label("备注")]
        public static readonly Property<string> FailedListAuditMemoProperty = P<BillBase>.RegisterView(e => e.FailedListAuditMemo, p => p.FailedListAudit.Memo);

        /// <summary>备注
        /// </summary>
        public string FailedListAuditMemo
        {
            // This is a separate field from the bill's own Memo. It reads FailedListAudit.Memo
            // through the view and has no setter.
            get { return GetProperty(FailedListAuditMemoProperty); }
        }

        /// <summary>检验方式名称
        /// </summary>
        [Label("检验方式名称")]
        public static readonly Property<string> InspectionModeNameProperty = P<BillBase>.RegisterView(e => e.InspectionModeName, p => p.InspectionMode.Name);

        /// <summary>检验方式名称
        /// </summary>
        public string InspectionModeName
        {
            // This is read-only and taken from InspectionMode.Name, so it follows
            // InspectionModeId.
            get { return GetProperty(InspectionModeNameProperty); }
        }

        /// <summary>已生成异常通知单
        /// </summary>
        [Label("已生成异常通知单")]
        public static readonly Property<bool> IsDebugNoticeProperty = P<BillBase>.Register(e => e.IsDebugNotice);
        /// <summary>是否已生成异常通知单
        /// </summary>
        public bool IsDebugNotice
        {
            // This is a stored boolean with a public setter. The class itself never sets it, so
            // its value depends entirely on callers.
            get { return GetProperty(IsDebugNoticeProperty); }
            set { SetProperty(IsDebugNoticeProperty, value); }
        }

        /// <summary>
        /// Each concrete bill supplies this get-only id. BillBase declares it abstract and gives it
        /// no value of its own.
        /// </summary>
        public abstract double ContextSourceId { get; }

        /// <summary>
        /// Each concrete bill returns its own detail collection here as an EntityList. This lets
        /// code holding a BillBase reach the details without knowing the subclass.
        /// </summary>
        public abstract EntityList BillDetails { get; }
    }

}
