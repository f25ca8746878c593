using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using System;
using System.Linq;
using CYVIVO.Items;
using CYVIVO;
using CYVIVO.Resources.ProcessSegments;

namespace CYVIVO.APS.ProductionOrderBoms
{
    /// <summary>
    /// 生产订单BOM明细 该对象定义为生产订单BOM的明细， 
    /// 对象包含有生产订单BOM的基本信息，主要用户合成生产订单BOM单据。 
    /// 作业类型:
    ///   （无）
    /// 父实体:
    ///   CYVIVO.APS.ProductionOrderBoms.ProductionOrderBom
    /// 引用文档:
    ///   CYVIVO.Items.Item
    ///   CYVIVO.Resources.ProcessSegments.ProcessSegment
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("生产订单BOM明细")]
    public class ProductionOrderBomDetail : global::CYVIVO.Domain.DataEntity
    {
        #region 公开属性([public]-properties)
        #region 生产订单BOM

        /// <summary>
        /// 该属性对应一个引用实体的标识， 对属性实体的引用，通过这个属性，可以引用到一个ProductionOrderBom的具体实例。
        /// 引用该实例， 可以知道该属性的详细信息。 空值表示无引用。     
        /// </summary>
        [Label("生产订单BOM")]
        public static readonly IRefIdProperty ProductionOrderBomIdProperty=P<ProductionOrderBomDetail>.RegisterRefId<double>(e=>e.ProductionOrderBomId, ReferenceType.Parent);
        /// <summary>
        /// 该属性对应一个引用实体的标识， 对属性实体的引用，通过这个属性，可以引用到一个ProductionOrderBom的具体实例。
        /// 引用该实例， 可以知道该属性的详细信息。 空值表示无引用。     
        /// </summary>
        public double ProductionOrderBomId
        {
            get
            {
                return  (double)GetRefId(ProductionOrderBomIdProperty);
            }
            set
            {
                SetRefId(ProductionOrderBomIdProperty, value);
            }
        }
        
        /// <summary>
        /// 定义名称为“生产订单BOM”的引用
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.APS.ProductionOrderBoms.ProductionOrderBom> RefPropertyNameProperty=P<ProductionOrderBomDetail>.RegisterRef(e=>e.ProductionOrderBom, ProductionOrderBomIdProperty);
        /// <summary>
        /// 生产订单BOM
        /// </summary>
        public ProductionOrderBom ProductionOrderBom
        {
            get => GetRefEntity(RefPropertyNameProperty);
            set => SetRefEntity(RefPropertyNameProperty, value);
        }
        
        #endregion
        #region 替代料值
        /// <summary>
        /// 替代料值
        /// </summary>
        [Label("替代料值")]
        public static readonly Property<ReplateItemType> ReplateItemTypeProperty=P<ProductionOrderBomDetail>.Register(e=>e.ReplateItemType);
        /// <summary>
        /// 替代料值
        /// </summary>
        public ReplateItemType ReplateItemType
        {
            get { return GetProperty(ReplateItemTypeProperty); }
            set { SetProperty(ReplateItemTypeProperty, value);}
        }
        
        #endregion
        #region 需求数量
	    /// <summary>
        /// 需求数量
        /// </summary>
        [Required]
        [MinValue(0)]
        [Label("需求数量")]
        public static readonly Property<Decimal> DemandQtyProperty=P<ProductionOrderBomDetail>.Register(e=>e.DemandQty);
        /// <summary>
        /// 需求数量
        /// </summary>
        public decimal DemandQty
        {
            get { return GetProperty(DemandQtyProperty); }
            set { SetProperty(DemandQtyProperty, value);}
        }
        
        #endregion
        #region 备注
	    /// <summary>
        /// 备注
        /// </summary>
        [Label("备注")]
        public static readonly Property<string> RemarkProperty=P<ProductionOrderBomDetail>.Register(e=>e.Remark);
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value);}
        }
        #endregion

        #region 物料编码
     
        /// <summary>
        /// 该属性对应一个引用实体的标识， 对属性实体的引用，通过这个属性，可以引用到一个SIE.Items.Item的具体实例。
        /// 引用该实例， 可以知道该属性的详细信息。 空值表示无引用。     
        /// </summary>
        [Label("物料编码")]
		public static readonly IRefIdProperty ItemIdProperty=P<ProductionOrderBomDetail>.RegisterRefId<double>(e=>e.ItemId, ReferenceType.Single);
        /// <summary>
        /// 该属性对应一个引用实体的编号， 对属性实体的重新编号，通过这个属性，可以引用到一个SIE.Items.Item的具体实例。
        /// 引用该实例， 可以知道该属性的详细信息。 空值表示无引用。     
        /// </summary>
 		public double ItemId
        {
            get
            {
                return  (double)GetRefId(ItemIdProperty);
            }
            set
            {
                SetRefId(ItemIdProperty, value);
            }
        }
        /// <summary>
        /// 定义名称为“物料编码”的引用
        /// </summary>
        [Label("物料编码")]
        public static readonly RefEntityProperty<CYVIVO.Items.Item> ItemProperty=P<ProductionOrderBomDetail>.RegisterRef(e=>e.Item, ItemIdProperty);
        /// <summary>
        /// 物料编码
        /// </summary>
        public CYVIVO.Items.Item Item
        {
            get => GetRefEntity(ItemProperty);
            set => SetRefEntity(ItemProperty, value);
        }
        
        #endregion
        #region 主物料编码
     
        /// <summary>
        /// 该属性对应一个引用实体的标识， 对属性实体的引用，通过这个属性，可以引用到一个SIE.Items.Item的具体实例。
        /// 引用该实例， 可以知道该属性的详细信息。 空值表示无引用。     
        /// </summary>
        [Label("主物料编码")]
		public static readonly IRefIdProperty MainMaterialIdProperty=P<ProductionOrderBomDetail>.RegisterRefId<double>(e=>e.MainMaterialId, ReferenceType.Single);
        /// <summary>
        /// 该属性对应一个引用实体的编号， 对属性实体的重新编号，通过这个属性，可以引用到一个SIE.Items.Item的具体实例。
        /// 引用该实例， 可以知道该属性的详细信息。 空值表示无引用。     
        /// </summary>
 		public double? MainMaterialId
        {
            get
            {
                return  (double?)GetRefNullableId(MainMaterialIdProperty);
            }
            set
            {
                SetRefNullableId(MainMaterialIdProperty, value);
            }
        }
        /// <summary>
        /// 定义名称为“主物料编码”的引用
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Items.Item> MainMaterialProperty=P<ProductionOrderBomDetail>.RegisterRef(e=>e.MainMaterial, MainMaterialIdProperty);
        /// <summary>
        /// 主物料编码
        /// </summary>
        public CYVIVO.Items.Item MainMaterial
        {
            get => GetRefEntity(MainMaterialProperty);
            set => SetRefEntity(MainMaterialProperty, value);
        }
        
        #endregion
        #region 扩展属性
	    /// <summary>
        /// 扩展属性
        /// </summary>
        [Label("扩展属性")]
        public static readonly Property<string> ItemExtPropProperty=P<ProductionOrderBomDetail>.Register(e=>e.ItemExtProp);
        /// <summary>
        /// 扩展属性
        /// </summary>
        public string ItemExtProp
        {
            get { return GetProperty(ItemExtPropProperty); }
            set { SetProperty(ItemExtPropProperty, value);}
        }
        #endregion
        #region  扩展属性值
	    /// <summary>
        ///  扩展属性值
        /// </summary>
        [Label(" 扩展属性值")]
        public static readonly Property<string> ItemExtPropNameProperty=P<ProductionOrderBomDetail>.Register(e=>e.ItemExtPropName);
        /// <summary>
        ///  扩展属性值
        /// </summary>
        public string ItemExtPropName
        {
            get { return GetProperty(ItemExtPropNameProperty); }
            set { SetProperty(ItemExtPropNameProperty, value);}
        }
        #endregion


        #region 启用扩展属性
        /// <summary>
        /// 启用扩展属性
        /// </summary>
        public static readonly Property<bool> ItemEnableExtendPropertyProperty =
        P<ProductionOrderBomDetail>.RegisterView(e => e.ItemEnableExtendProperty, p => p.Item.EnableExtendProperty);

        /// <summary>
        /// 启用扩展属性
        /// </summary>
        public bool ItemEnableExtendProperty
        {
            get { return GetProperty(ItemEnableExtendPropertyProperty); }
            set { SetProperty(ItemEnableExtendPropertyProperty, value); }
        }
        #endregion
        #region 工段
     
        /// <summary>
        /// 该属性对应一个引用实体的标识， 对属性实体的引用，通过这个属性，可以引用到一个SIE.Resources.ProcessSegments.ProcessSegment的具体实例。
        /// 引用该实例， 可以知道该属性的详细信息。 空值表示无引用。     
        /// </summary>
        [Label("工段")]
		public static readonly IRefIdProperty ProcessSegmentIdProperty=P<ProductionOrderBomDetail>.RegisterRefId<double>(e=>e.ProcessSegmentId, ReferenceType.Single);
        /// <summary>
        /// 该属性对应一个引用实体的编号， 对属性实体的重新编号，通过这个属性，可以引用到一个SIE.Resources.ProcessSegments.ProcessSegment的具体实例。
        /// 引用该实例， 可以知道该属性的详细信息。 空值表示无引用。     
        /// </summary>
 		public double? ProcessSegmentId
        {
            get
            {
                return  (double?)GetRefNullableId(ProcessSegmentIdProperty);
            }
            set
            {
                SetRefNullableId(ProcessSegmentIdProperty, value);
            }
        }
        /// <summary>
        /// 定义名称为“工段”的引用
        /// </summary>
        public static readonly RefEntityProperty<ProcessSegment> ProcessSegmentProperty=P<ProductionOrderBomDetail>.RegisterRef(e=>e.ProcessSegment, ProcessSegmentIdProperty);
        /// <summary>
        /// 工段
        /// </summary>
        public ProcessSegment ProcessSegment
        {
            get => GetRefEntity(ProcessSegmentProperty);
            set => SetRefEntity(ProcessSegmentProperty, value);
        }
        
        #endregion


        #region 物料名称

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty =
        P<ProductionOrderBomDetail>.RegisterView(e => e.ItemName, p => p.Item.Name);

        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
        }

        #endregion


        #region 规格型号

        /// <summary>
        /// 规格型号
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> ItemSpecificationModelProperty =
        P<ProductionOrderBomDetail>.RegisterView(e => e.ItemSpecificationModel, p => p.Item.SpecificationModel);

        /// <summary>
        /// 规格型号
        /// </summary>
        public string ItemSpecificationModel
        {
            get { return GetProperty(ItemSpecificationModelProperty); }
        }
        #endregion


        #region 工段名称
        /// <summary>
        /// 工段名称
        /// </summary>
        [Label("工段名称")]
        public static readonly Property<string> ProcessSegmentNameProperty =
        P<ProductionOrderBomDetail>.RegisterView(e => e.ProcessSegmentName, p => p.ProcessSegment.Name);

        /// <summary>
        /// 工段名称
        /// </summary>
        public string ProcessSegmentName
        {
            get { return GetProperty(ProcessSegmentNameProperty); }
        }
        #endregion
        #endregion
    }

    /// <summary>
    /// APS_PRO_ORDER_BOM_DETAIL
    /// </summary>
    internal class ProductionOrderBomDetailConfig : EntityConfig<ProductionOrderBomDetail>
    {
        protected override void ConfigMeta()
        {           
            Meta.MapTable("APS_PRO_ORDER_BOM_DETAIL").MapAllProperties();
            Meta.EnablePhantoms();

        }
    }
}
