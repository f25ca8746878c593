/*
 * Represents one production run of a work-in-progress product under a work order. It records the
 * product it belongs to, the optional work order, the barcode, the next process to run and whether
 * the run is finished. Each relation is a reference id paired with a navigation property
 * registered on it: ProductId to WipProduct, WorkOrderId to WorkOrder and NextProcessId to
 * Process. Pass records, defects and route cards refer back to a version by its Id. The config
 * maps it to WIP_PRODUCT_VERSION.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Core.WorkOrders;
using CYVIVO.Core.Processs;

namespace CYVIVO.MES.WIP.Products
{
    /// <summary>
    /// 在制品版本：产品在某工单下的一次生产（条码、下一工序、是否完成）
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("在制品版本")]
    public class WipProductVersion : DataEntity
    {
        /// <summary>
        /// Product id, registered with RegisterRefId&lt;double&gt;. It is therefore non-nullable,
        /// and its getter casts to double.
        /// </summary>
        [Label("在制品")]
        public static readonly IRefIdProperty ProductIdProperty = P<WipProductVersion>.RegisterRefId<double>(e => e.ProductId, ReferenceType.Normal);
        /// <summary>
        /// 在制品Id
        /// </summary>
        public double ProductId
        {
            get { return (double)GetRefId(ProductIdProperty); }
            set { SetRefId(ProductIdProperty, value); }
        }
        public static readonly RefEntityProperty<WipProduct> ProductProperty = P<WipProductVersion>.RegisterRef(e => e.Product, ProductIdProperty);
        /// <summary>
        /// 在制品
        /// </summary>
        public WipProduct Product
        {
            get { return GetRefEntity(ProductProperty); }
            set { SetRefEntity(ProductProperty, value); }
        }

        /// <summary>
        /// Registered for a nullable property, so a version can exist with no work order. The
        /// getter casts to double? so that case comes back as null.
        /// </summary>
        [Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<WipProductVersion>.RegisterRefId(e => e.WorkOrderId, ReferenceType.Normal);
        /// <summary>
        /// 工单Id
        /// </summary>
        public double? WorkOrderId
        {
            get { return (double?)GetRefId(WorkOrderIdProperty); }
            set { SetRefId(WorkOrderIdProperty, value); }
        }
        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<WipProductVersion>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);
        /// <summary>
        /// 工单
        /// </summary>
        public WorkOrder WorkOrder
        {
            get { return GetRefEntity(WorkOrderProperty); }
            set { SetRefEntity(WorkOrderProperty, value); }
        }

        /// <summary>
        /// Barcode of this version. It is named Sn here and Barcode on WipProductProcess.
        /// </summary>
        [Label("条码")]
        public static readonly Property<string> SnProperty = P<WipProductVersion>.Register(e => e.Sn);
        /// <summary>
        /// 条码
        /// </summary>
        public string Sn
        {
            get { return GetProperty(SnProperty); }
            set { SetProperty(SnProperty, value); }
        }

        /// <summary>
        /// Nullable, so a version can have no next process recorded. Like the work order, it is a
        /// reference to a Process entity.
        /// </summary>
        [Label("下一工序")]
        public static readonly IRefIdProperty NextProcessIdProperty = P<WipProductVersion>.RegisterRefId(e => e.NextProcessId, ReferenceType.Normal);
        /// <summary>
        /// 下一工序Id
        /// </summary>
        public double? NextProcessId
        {
            get { return (double?)GetRefId(NextProcessIdProperty); }
            set { SetRefId(NextProcessIdProperty, value); }
        }
        public static readonly RefEntityProperty<Process> NextProcessProperty = P<WipProductVersion>.RegisterRef(e => e.NextProcess, NextProcessIdProperty);
        /// <summary>
        /// 下一工序
        /// </summary>
        public Process NextProcess
        {
            get { return GetRefEntity(NextProcessProperty); }
            set { SetRefEntity(NextProcessProperty, value); }
        }

        /// <summary>
        /// Finish flag for the version as a whole. It is a bool, separate from the Work/Finish
        /// state kept on each WipProductProcess pass.
        /// </summary>
        [Label("是否完成")]
        public static readonly Property<bool> IsFinishProperty = P<WipProductVersion>.Register(e => e.IsFinish);
        /// <summary>
        /// 是否完成
        /// </summary>
        public bool IsFinish
        {
            get { return GetProperty(IsFinishProperty); }
            set { SetProperty(IsFinishProperty, value); }
        }
    }

    internal class WipProductVersionConfig : EntityConfig<WipProductVersion>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("WIP_PRODUCT_VERSION").MapAllProperties();
        }
    }
}
