/*
 * Root entity recording a processing time for a process and a product, optionally narrowed to a
 * product model, together with a sales area, stored in TECH_PROC_DURATION. Process and product are
 * required references held as non-nullable double ids, while the product model id is nullable.
 * Each reference pairs an id descriptor with an entity descriptor registered on it.
 */
using System;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Tech.Processs
{
    /// <summary>
    /// 工序加工时长：某工序加工某产品（或某产品型号）的时长，按销售区域区分，表 TECH_PROC_DURATION
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("工序加工时长")]
    public class ProcessDuration : DataEntity
    {
        #region 属性

        /// <summary>
        /// 工序
        /// </summary>
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<ProcessDuration>.RegisterRefId(e => e.ProcessId, ReferenceType.Normal);
        /// <summary>
        /// Non-nullable id read through GetRefId and cast to double, so a row always names a
        /// process; it is a Normal reference, not a parent link, so the duration is its own root
        /// and not a child of Process.
        /// </summary>
        public double ProcessId
        {
            get { return (double)GetRefId(ProcessIdProperty); }
            set { SetRefId(ProcessIdProperty, value); }
        }
        public static readonly RefEntityProperty<Process> ProcessProperty = P<ProcessDuration>.RegisterRef(e => e.Process, ProcessIdProperty);
        public Process Process
        {
            get { return GetRefEntity(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }

        /// <summary>
        /// 产品
        /// </summary>
        [Label("产品")]
        public static readonly IRefIdProperty ProductIdProperty = P<ProcessDuration>.RegisterRefId(e => e.ProductId, ReferenceType.Normal);
        /// <summary>
        /// Product as an Item reference, required like the process.
        /// </summary>
        public double ProductId
        {
            get { return (double)GetRefId(ProductIdProperty); }
            set { SetRefId(ProductIdProperty, value); }
        }
        public static readonly RefEntityProperty<Item> ProductProperty = P<ProcessDuration>.RegisterRef(e => e.Product, ProductIdProperty);
        public Item Product
        {
            get { return GetRefEntity(ProductProperty); }
            set { SetRefEntity(ProductProperty, value); }
        }

        /// <summary>
        /// 产品型号（为空时对该工序的所有型号有效）
        /// </summary>
        [Label("产品型号")]
        public static readonly IRefIdProperty ProductModelIdProperty = P<ProcessDuration>.RegisterRefId(e => e.ProductModelId, ReferenceType.Normal);
        /// <summary>
        /// Nullable and read through GetRefNullableId; a null model leaves the row tied only to its
        /// process and product.
        /// </summary>
        public double? ProductModelId
        {
            get { return (double?)GetRefNullableId(ProductModelIdProperty); }
            set { SetRefNullableId(ProductModelIdProperty, value); }
        }
        public static readonly RefEntityProperty<ProductModel> ProductModelProperty = P<ProcessDuration>.RegisterRef(e => e.ProductModel, ProductModelIdProperty);
        public ProductModel ProductModel
        {
            get { return GetRefEntity(ProductModelProperty); }
            set { SetRefEntity(ProductModelProperty, value); }
        }

        /// <summary>
        /// 加工时长
        /// </summary>
        [Label("加工时长")]
        public static readonly Property<decimal> DurationsProperty = P<ProcessDuration>.Register(e => e.Durations);
        /// <summary>
        /// Decimal duration; this entity does not fix a unit, so readers must agree on one.
        /// </summary>
        public decimal Durations
        {
            get { return GetProperty(DurationsProperty); }
            set { SetProperty(DurationsProperty, value); }
        }

        /// <summary>
        /// 销售区域
        /// </summary>
        [Label("销售区域")]
        public static readonly Property<DurationSalesArea> DurationSalesAreaProperty = P<ProcessDuration>.Register(e => e.DurationSalesArea);
        /// <summary>
        /// Non-nullable value, so every row carries a sales area alongside its process, product and
        /// model.
        /// </summary>
        public DurationSalesArea DurationSalesArea
        {
            get { return GetProperty(DurationSalesAreaProperty); }
            set { SetProperty(DurationSalesAreaProperty, value); }
        }

        #endregion
    }

    /// <summary>
    /// 工序加工时长表映射
    /// </summary>
    internal class ProcessDurationConfig : EntityConfig<ProcessDuration>
    {
        /// <summary>
        /// Same setup as ProcessConfig: an explicit table name, all registered properties mapped,
        /// and phantoms enabled.
        /// </summary>
        protected override void ConfigMeta()
        {
            Meta.MapTable("TECH_PROC_DURATION").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
