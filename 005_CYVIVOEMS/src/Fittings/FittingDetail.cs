/*
 * Defines the fitting list entity and maps it to the EMS_FITTING_DTL table. Each value sits behind
 * a static Property field registered through P<FittingDetail>.Register, and the instance property
 * reads and writes it with GetProperty and SetProperty. FittingsDetailConfig supplies the table
 * mapping in ConfigMeta. Adding a value takes three things: a registered static field, a wrapper
 * property that uses that field, and a mapped column in the table.
 */
namespace CYVIVO.EMS.Fittings
{
    using CYVIVO.Domain;
    using CYVIVO.ManagedProperty;
    using CYVIVO.MetaModel;
    using CYVIVO.ObjectModel;
    using System;

    /// <summary>
    /// 物料配件Detail
    /// </summary>
    [RootEntity]
    [Serializable]
    [CriteriaQuery]
    [Label("物料配件清单")]
    public class FittingDetail : DataEntity
    {
        /// <summary>
        /// 是否承包
        /// </summary>
        [Label("是否承包")]
        public static readonly Property<bool> IsContractProperty = P<FittingDetail>.Register<bool>(e => e.IsContract);
        /// <summary>
        /// 是否承包
        /// </summary>           
        public bool IsContract
        {
            // The value is stored under IsContractProperty, not in a backing field, so the getter
            // and setter must name the same registered field or reads and writes will reach
            // different slots.
            get { return GetProperty(IsContractProperty); }
            set { SetProperty(IsContractProperty, value); }
        }
        /// <summary>
        /// 是否启用序列号管理
        /// </summary>
        [Label("是否启用序列号管理")]
        public static readonly Property<bool> IsSequenceProperty = P<FittingDetail>.Register<bool>(e => e.IsSequence);
        /// <summary>
        /// 是否启用序列号管理
        /// </summary>           
        public bool IsSequence
        {
            // Stored under IsSequenceProperty, which is declared just above and registered against
            // this property through the lambda e => e.IsSequence.
            get { return GetProperty(IsSequenceProperty); }
            set { SetProperty(IsSequenceProperty, value); }
        }
        /// <summary>
        /// 配件编码
        /// </summary>
        [Label("配件编码")]
        public static readonly Property<string> CodeProperty = P<FittingDetail>.Register<string>(e => e.Code);
        /// <summary>
        /// 配件编码
        /// </summary>           
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }
        /// <summary>
        /// 配件名称
        /// </summary>
        [Label("配件名称")]
        public static readonly Property<string> NameProperty = P<FittingDetail>.Register<string>(e => e.Name);
        /// <summary>
        /// 配件名称
        /// </summary>           
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }
        /// <summary>
        /// 库存数量
        /// </summary>
        [Label("库存数量")]
        public static readonly Property<decimal?> StockQtyProperty = P<FittingDetail>.Register<decimal?>(e => e.StockQty);
        /// <summary>
        /// 库存数量
        /// </summary>           
        public decimal? StockQty
        {
            // StockQty is decimal? and may be null when no quantity is set, so callers must check
            // HasValue before doing arithmetic with it.
            get { return GetProperty(StockQtyProperty); }
            set { SetProperty(StockQtyProperty, value); }
        }
        /// <summary>
        /// 安全库存量
        /// </summary>
        [Label("安全库存量")]
        public static readonly Property<decimal> SafeStockProperty = P<FittingDetail>.Register<decimal>(e => e.SafeStock);
        /// <summary>
        /// 安全库存量
        /// </summary>           
        public decimal SafeStock
        {
            // SafeStock is a plain decimal and, unlike StockQty, can never be null, so comparing
            // the two needs a null check on StockQty only.
            get { return GetProperty(SafeStockProperty); }
            set { SetProperty(SafeStockProperty, value); }
        }
        /// <summary>
        /// 配件类别
        /// </summary>
        [Label("配件类别")]
        public static readonly Property<FittingType> FittingTypeProperty = P<FittingDetail>.Register<FittingType>(e => e.FittingType);
        /// <summary>
        /// 配件类别
        /// </summary>           
        public FittingType FittingType
        {
            // FittingType is held as a registered property value through GetProperty and
            // SetProperty, not as a reference id plus entity pair like the references in the other
            // entities.
            get { return GetProperty(FittingTypeProperty); }
            set { SetProperty(FittingTypeProperty, value); }
        }
    }
    /// <summary>
    /// 物料配件 配置类
    /// </summary>
    class FittingsDetailConfig : EntityConfig<FittingDetail>
    {
        /// <summary>
        /// 实体的元数据配置
        /// </summary>
        protected override void ConfigMeta()
        {
            // ConfigMeta is the override in which the table mapping is declared. MapAllProperties,
            // EnablePhantoms and MapTable are chained calls on the same Meta, so every registered
            // property above is mapped to the EMS_FITTING_DTL table.
            Meta.MapTable("EMS_FITTING_DTL")
                        .MapAllProperties()
                        .EnablePhantoms();
        }
    }

}
