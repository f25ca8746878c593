/*
 * Defines the child record that says which critical component type is collected at which process
 * for a product model. Each record hangs under a ProductModel through a parent reference, and
 * refers by id to a ProcessExt and a Catalog entry. Every id property is paired with an entity
 * property built on that same id, so setting either side sets the one reference. Read-only view
 * properties pull the model's code and name and the catalog entry's name through those references.
 * IsRequired is the only plain stored value.
 */
using CYVIVO.Common.Catalogs;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Processes;
using System;
using System.Linq.Expressions;

namespace CYVIVO.Items
{
    using CYVIVO.Domain;
    /// <summary>
    /// 关重件采集
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("关重件采集")]
    public class CriticalComponentCollect : DataEntity
    {
        #region 属性 Properties
        /// <summary>
        /// 产品机型Id | 产品机型
        /// </summary>
        [Required]
        [Label("产品机型")]
        public static readonly IRefIdProperty ProductModelIdProperty = P<CriticalComponentCollect>.RegisterRefId<double>(e => e.ProductModelId, ReferenceType.Parent);
        /// <summary>
        /// Declared with ReferenceType.Parent, unlike the other references here, so this id ties
        /// the record to its owning product model. The getter casts the stored id straight to a
        /// non-nullable double.
        /// </summary>
        public double ProductModelId
        {
            get { return (double)GetRefId(ProductModelIdProperty); }
            set { SetRefId(ProductModelIdProperty, value); }
        }
        /// <summary>
        /// 产品机型 | 产品机型
        /// </summary>
        public static readonly RefEntityProperty<ProductModel> ProductModelProperty = P<CriticalComponentCollect>.RegisterRef(e => e.ProductModel, ProductModelIdProperty);
        /// <summary>
        /// Shares ProductModelIdProperty with ProductModelId, so assigning a model here and
        /// assigning its id there change the same reference.
        /// </summary>
        public ProductModel ProductModel
        {
            get { return GetRefEntity(ProductModelProperty); }
            set { SetRefEntity(ProductModelProperty, value); }
        }
        /// <summary>
        /// 产品机型编码 | 产品机型编码
        /// </summary>
        [Label("产品机型编码")]
        public static readonly Property<string> ProductModelCodeProperty = P<CriticalComponentCollect>.RegisterView(e => e.ProductModelCode, p => p.ProductModel.Code);
        /// <summary>
        /// View property with only a getter: its value is read through ProductModel.Code, so it
        /// changes only when the referenced model changes.
        /// </summary>
        public string ProductModelCode
        {
            get { return GetProperty(ProductModelCodeProperty); }
        }
        /// <summary>
        /// 产品机型名称 | 产品机型名称
        /// </summary>
        [Label("产品机型名称")]
        public static readonly Property<string> ProductModelNameProperty = P<CriticalComponentCollect>.RegisterView(e => e.ProductModelName, p => p.ProductModel.Name);
        public string ProductModelName
        {
            get { return GetProperty(ProductModelNameProperty); }
        }
        /// <summary>
        /// 采集工序Id | 工序
        /// </summary>
        [Required]
        [Label("采集工序")]
        public static readonly IRefIdProperty CollectProcessIdProperty = P<CriticalComponentCollect>.RegisterRefId<double>(e => e.CollectProcessId, ReferenceType.Normal);
        public double CollectProcessId
        {
            get { return (double)GetRefId(CollectProcessIdProperty); }
            set { SetRefId(CollectProcessIdProperty, value); }
        }
        /// <summary>
        /// 采集工序 | 工序
        /// </summary>
        public static readonly RefEntityProperty<ProcessExt> CollectProcessProperty = P<CriticalComponentCollect>.RegisterRef(e => e.CollectProcess, CollectProcessIdProperty);
        public ProcessExt CollectProcess
        {
            get { return GetRefEntity(CollectProcessProperty); }
            set { SetRefEntity(CollectProcessProperty, value); }
        }
        //采集关重件类型编码
        public static string CatalogTypeKey { get; set; } = "CRITICAL_COMPONENT_TYPE";
        /// <summary>
        /// 采集关重件类型Id | 目录
        /// </summary>
        [Required]
        [Label("采集关重件类型")]
        public static readonly IRefIdProperty CollectComponentTypeIdProperty = P<CriticalComponentCollect>.RegisterRefId<double>(e => e.CollectComponentTypeId, ReferenceType.Normal);
        /// <summary>
        /// Exposed as double? but read with GetRefId and marked Required, so validation expects
        /// every record to name a component type. Together with the product model and the process,
        /// it forms the key that the entity's duplicate rule checks.
        /// </summary>
        public double? CollectComponentTypeId
        {
            get { return (double?)GetRefId(CollectComponentTypeIdProperty); }
            set { SetRefId(CollectComponentTypeIdProperty, value); }
        }
        /// <summary>
        /// 采集关重件类型 | 目录
        /// </summary>
        public static readonly RefEntityProperty<Catalog> CollectComponentTypeProperty = P<CriticalComponentCollect>.RegisterRef(e => e.CollectComponentType, CollectComponentTypeIdProperty);
        public Catalog CollectComponentType
        {
            get { return GetRefEntity(CollectComponentTypeProperty); }
            set { SetRefEntity(CollectComponentTypeProperty, value); }
        }
        /// <summary>
        /// 是否必录 | 布尔型
        /// </summary>
        [Required]
        [Label("是否必录")]
        public static readonly Property<bool> IsRequiredProperty = P<CriticalComponentCollect>.Register(e => e.IsRequired);
        /// <summary>
        /// The only plain stored value on the record, as opposed to a reference or a view. As its
        /// Required flag marks, each record states whether collecting this component type is
        /// mandatory.
        /// </summary>
        public bool IsRequired
        {
            get { return GetProperty(IsRequiredProperty); }
            set { SetProperty(IsRequiredProperty, value); }
        }
        /// <summary>
        /// 关重件类型名称 | 关重件类型名称
        /// </summary>
        [Label("关重件类型名称")]
        public static readonly Property<string> CollectComponentTypeNameProperty = P<CriticalComponentCollect>.RegisterView(e => e.CollectComponentTypeName, p => p.CollectComponentType.Name);
        /// <summary>
        /// Read through CollectComponentType.Name, so it follows whatever catalog entry
        /// CollectComponentTypeId points to, and it has no setter.
        /// </summary>
        public string CollectComponentTypeName
        {
            get { return GetProperty(CollectComponentTypeNameProperty); }
        }
        #endregion
    }
}
