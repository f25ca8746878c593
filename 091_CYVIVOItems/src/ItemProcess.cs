/*
 * Defines the process (工序) root entity and maps it to the TECH_Process table. Each stored value is
 * declared as a static Property registered through P<ItemProcess>, and its CLR property only
 * forwards to GetProperty and SetProperty. Two references, ProductFamily and Segment, are each
 * split into an id property and an entity property tied to that id. Several read-only view
 * properties built with RegisterView pull code and name values through those references.
 * ItemProcessConfig then maps the table, indexes one column and enables phantoms.
 */
using System;
using System.ComponentModel;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.ProcessSegments;
using CYVIVO.Util;


namespace CYVIVO.Items {

#region Entity

    /// <summary>
    ///工序
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("工序")]
    [DisplayMember(nameof(ItemProcess.Name))]
    public class ItemProcess : DataEntity, IStateEntity {
        #region Define

        #region 顺序

        /// <summary>
        /// 顺序 Property
        /// </summary>
        [Label("顺序")]
        public static readonly Property<int?> OrderNumProperty = P<ItemProcess>.Register(e => e.OrderNum);

        /// <summary>
        /// 顺序
        /// </summary>
        public int? OrderNum {
            // OrderNum is int?, so an unset order is null rather than zero, and any code that
            // sorts on it must allow for null.
            get { return GetProperty(OrderNumProperty); }
            set { SetProperty(OrderNumProperty, value); }
        }
        #endregion 顺序

        #region 编码

        /// <summary>
        /// 编码 Property
        /// </summary>
        [Label("编码")]
        [NotDuplicate]
        [MaxLength(40)]
        [Required]
        public static readonly Property<string> CodeProperty = P<ItemProcess>.Register(e => e.Code);

        /// <summary>
        /// 编码
        /// </summary>
        public string Code {
            // The attributes on CodeProperty make Code required, not duplicated and at most 40
            // characters. These accessors only pass values through, so the rules are enforced
            // wherever the framework validates, not here.
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        #endregion 编码

        #region 名称

        /// <summary>
        /// 名称 Property
        /// </summary>
        [Label("名称")]
        [NotDuplicate]
        [MaxLength(40)]
        [Required]
        public static readonly Property<string> NameProperty = P<ItemProcess>.Register(e => e.Name);

        /// <summary>
        /// 名称
        /// </summary>
        public string Name {
            // Name carries the same three rules as Code. It is also the class's DisplayMember and
            // the only column that ItemProcessConfig indexes.
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        #endregion 名称

        #region 引用数量

        /// <summary>
        /// 引用数量 Property
        /// </summary>
        [Label("引用数量")]
        public static readonly Property<int> ReferenceTimesProperty = P<ItemProcess>.Register(e => e.ReferenceTimes);

        /// <summary>
        /// 引用数量
        /// </summary>
        public int ReferenceTimes {
            // ReferenceTimes is a non-nullable int, so unlike OrderNum it has no unset state.
            // Nothing in this class changes it.
            get { return GetProperty(ReferenceTimesProperty); }
            set { SetProperty(ReferenceTimesProperty, value); }
        }

        #endregion 引用数量

        #region 产品族

        /// <summary>
        /// 引用产品族 Property
        /// </summary>
        [Label("产品族")]
        public static readonly IRefIdProperty ProductFamilyIdProperty = P<ItemProcess>.RegisterRefId<double>(e => e.ProductFamilyId, ReferenceType.Normal);

        /// <summary>
        /// 产品族
        /// </summary>
        public double ProductFamilyId {
            // The cast to double matches the RegisterRefId<double> type argument, and the property
            // itself is non-nullable, unlike SegmentId.
            get { return (double)GetRefId(ProductFamilyIdProperty); }
            set { SetRefId(ProductFamilyIdProperty, value); }
        }

        /// <summary>
        /// ProductFamily is the entity side of the same reference whose id is ProductFamilyId;
        /// ProductFamilyProperty below is registered against ProductFamilyIdProperty to link the
        /// two.
        /// </summary>
        public ProductFamily ProductFamily {
            get { return GetRefEntity(ProductFamilyProperty); }
            set { SetRefEntity(ProductFamilyProperty, value); }
        }

        /// <summary>
        /// Static fields initialize in textual order, so this line must stay below
        /// ProductFamilyIdProperty. If it were moved above, the id property passed here would still
        /// be null.
        /// </summary>
        public static readonly RefEntityProperty<ProductFamily> ProductFamilyProperty = P<ItemProcess>.RegisterRef(e => e.ProductFamily, ProductFamilyIdProperty);

        #endregion 产品族

        #region 工段

        /// <summary>
        /// 引用工段 Property
        /// </summary>
        [Label("工段")]
        public static readonly IRefIdProperty SegmentIdProperty = P<ItemProcess>.RegisterRefId<double>(e => e.SegmentId, ReferenceType.Normal);

        /// <summary>
        /// 工段
        /// </summary>
        public double? SegmentId {
            // The segment id is double? and uses the nullable reference accessors, so a process
            // may have no segment at all.
            get { return (double?)GetRefNullableId(SegmentIdProperty); }
            set { SetRefNullableId(SegmentIdProperty, value); }
        }

        public ProcessSegment Segment {
            get { return GetRefEntity(SegmentProperty); }
            set { SetRefEntity(SegmentProperty, value); }
        }

        /// <summary>
        /// The same ordering rule applies: SegmentIdProperty must be declared above this
        /// registration.
        /// </summary>
        public static readonly RefEntityProperty<ProcessSegment> SegmentProperty = P<ItemProcess>.RegisterRef(e => e.Segment, SegmentIdProperty);

        #endregion 工段

        #region 启用入站控制

        /// <summary>
        /// 启用入站控制 Property
        /// </summary>
        [Label("启用入站控制")]
        public static readonly Property<bool?> EnableMoveInControlProperty = P<ItemProcess>.Register(e => e.EnableMoveInControl);

        /// <summary>
        /// 启用入站控制
        /// </summary>
        public bool? EnableMoveInControl {
            // EnableMoveInControl is bool?, so it has three states: true, false and unset.
            get { return GetProperty(EnableMoveInControlProperty); }
            set { SetProperty(EnableMoveInControlProperty, value); }
        }
        #endregion 启用入站控制

        #region 产品族编码

        /// <summary>
        /// 产品族编码 Property
        /// </summary>
        [Label("产品族编码")]
        public static readonly Property<string> CategoryCodeProperty = P<ItemProcess>.RegisterView(e => e.CategoryCode, p => p.ProductFamily.Code);

        /// <summary>
        /// 产品族编码
        /// </summary>
        public string CategoryCode {
            // CategoryCode is a view property with only a getter. Its value comes from the
            // ProductFamily.Code path given to RegisterView, not from anything set on this entity.
            get { return GetProperty(CategoryCodeProperty); }
        }

        #endregion 产品族编码

        #region 产品族

        /// <summary>
        /// 产品族 Property
        /// </summary>
        [Label("产品族")]
        public static readonly Property<string> CategoryNameProperty = P<ItemProcess>.RegisterView(e => e.CategoryName, p => p.ProductFamily.Name);

        /// <summary>
        /// 产品族
        /// </summary>
        public string CategoryName {
            // CategoryName reads ProductFamily.Name, the same path as ProductFamilyName below, and
            // CategoryCode reads the same path as ProductFamilyCode. Each pair therefore yields
            // one value under two names.
            get { return GetProperty(CategoryNameProperty); }
        }
        #endregion 产品族

        #region 产品族编码

        /// <summary>
        /// 产品族编码 Property
        /// </summary>
        [Label("产品族编码")]
        public static readonly Property<string> ProductFamilyCodeProperty = P<ItemProcess>.RegisterView(e => e.ProductFamilyCode, p => p.ProductFamily.Code);

        /// <summary>
        /// 产品族编码
        /// </summary>
        public string ProductFamilyCode {
            get { return GetProperty(ProductFamilyCodeProperty); }
        }

        #endregion 产品族编码

        #region 产品族名称

        /// <summary>
        /// 产品族名称 Property
        /// </summary>
        [Label("产品族名称")]
        public static readonly Property<string> ProductFamilyNameProperty = P<ItemProcess>.RegisterView(e => e.ProductFamilyName, p => p.ProductFamily.Name);

        /// <summary>
        /// 产品族名称
        /// </summary>
        public string ProductFamilyName {
            get { return GetProperty(ProductFamilyNameProperty); }
        }
        #endregion 产品族名称

        #region 产品族分类

        /// <summary>
        /// 产品族分类 Property
        /// </summary>
        [Label("产品族分类")]
        public static readonly Property<string> ProductFamilyCategoryCodeProperty = P<ItemProcess>.RegisterView(e => e.ProductFamilyCategoryCode, p => p.ProductFamily.Category.Code);

        /// <summary>
        /// 产品族分类
        /// </summary>
        public string ProductFamilyCategoryCode {
            // ProductFamilyCategoryCode goes two references deep, through ProductFamily and then
            // its Category, while the other views follow one reference.
            get { return GetProperty(ProductFamilyCategoryCodeProperty); }
        }

        #endregion 产品族分类

        #region 工段名称

        /// <summary>
        /// 工段名称 Property
        /// </summary>
        [Label("工段名称")]
        public static readonly Property<string> SegmentNameProperty = P<ItemProcess>.RegisterView(e => e.SegmentName, p => p.Segment.Name);

        /// <summary>
        /// 工段名称
        /// </summary>
        public string SegmentName {
            // SegmentName is the only view that follows Segment rather than ProductFamily.
            get { return GetProperty(SegmentNameProperty); }
        }
        #endregion 工段名称

        #region 来源主键

        /// <summary>
        /// 来源主键 Property
        /// </summary>
        [Label("来源主键")]
        public static readonly Property<string> SourceKeyProperty = P<ItemProcess>.Register(e => e.SourceKey);

        /// <summary>
        /// 来源主键
        /// </summary>
        public string SourceKey {
            // SourceKey and SourceType below are plain stored values with no validation
            // attributes.
            get { return GetProperty(SourceKeyProperty); }
            set { SetProperty(SourceKeyProperty, value); }
        }

        #endregion 来源主键

        #region 来源

        /// <summary>
        /// 来源 Property
        /// </summary>
        [Label("来源")]
        public static readonly Property<SourceType> SourceTypeProperty = P<ItemProcess>.Register(e => e.SourceType);

        /// <summary>
        /// 来源
        /// </summary>
        public SourceType SourceType {
            get { return GetProperty(SourceTypeProperty); }
            set { SetProperty(SourceTypeProperty, value); }
        }

        #endregion 来源

        #region 状态

        /// <summary>
        /// 状态 Property
        /// </summary>
        [Label("状态")]
        public static readonly Property<State> StateProperty = P<ItemProcess>.Register(e => e.State);

        /// <summary>
        /// 状态
        /// </summary>
        public State State {
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

        #endregion 状态

        #region 并行工序

        /// <summary>
        /// 并行工序 Property
        /// </summary>
        [Label("并行工序")]
        public static readonly Property<bool> IsParallelProperty = P<ItemProcess>.Register(e => e.IsParallel);

        /// <summary>
        /// 并行工序
        /// </summary>
        public bool IsParallel {
            get { return GetProperty(IsParallelProperty); }
            set { SetProperty(IsParallelProperty, value); }
        }

        #endregion 并行工序

        #region 过程检查

        /// <summary>
        /// 是否过程检；强卡 Property
        /// </summary>
        [Label("过程检是否强卡")]
        public static readonly Property<bool> IsCheckSamplingProperty = P<ItemProcess>.Register(e => e.IsCheckSampling);

        /// <summary>
        /// 是否过程检；强卡
        /// </summary>
        public bool IsCheckSampling {
            // IsCheckSampling and IsSingleReport use block-bodied accessors, but like the rest
            // they only forward to their registered properties.
            get {
                return GetProperty(IsCheckSamplingProperty);
            }
            set {
                SetProperty(IsCheckSamplingProperty, value);
            }
        }
        #endregion 过程检查

        #region 是否单体扫描报工
/// <summary>
        /// 是否单体扫描报工 Property
        /// </summary>
        [Label("是否单体扫描报工")]
        public static readonly Property<bool> IsSingleReportProperty = P<ItemProcess>.Register(e => e.IsSingleReport);

        /// <summary>
        /// 是否单体扫描报工
        /// </summary>
        public bool IsSingleReport {
            get {
                return GetProperty(IsSingleReportProperty);
            }
            set {
                SetProperty(IsSingleReportProperty, value);
            }
        }
        #endregion 是否单体扫描报工
        #endregion Define
    }

#endregion Entity

#region Config

    /// <summary>
    /// ConfigMeta maps the entity to TECH_Process through MapAllProperties, then changes one
    /// column's metadata and enables phantoms.
    /// </summary>
    internal class ItemProcessConfig : EntityConfig<ItemProcess> {
        protected override void ConfigMeta() {
            Meta.MapTable("TECH_Process").MapAllProperties();
            // Only Name gets an index here, even though Code is also marked NotDuplicate.
            Meta.Property(ItemProcess.NameProperty).ColumnMeta.HasIndex();
            Meta.EnablePhantoms();
        }
    }

#endregion Config
}
