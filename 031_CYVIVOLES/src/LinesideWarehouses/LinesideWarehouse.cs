/*
 * Defines one line-side warehouse rule. It maps a process, a machine resource, a business type and
 * an optional inspection result and handling mode to a receiving warehouse. The rule also holds an
 * optional storage location and an optional transfer warehouse. Required references are
 * non-nullable doubles, and optional ones are nullable. Read-only view properties expose the codes
 * and names of the referenced warehouse, location and transfer warehouse. The config maps the
 * entity to table LINESIDE_WH with every property.
 */
using System;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.EventMessages;
using CYVIVO.LES.LinesideWarehouses.Enums;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.WipResources;
using CYVIVO.Tech.Processs;
using CYVIVO.Warehouses;

namespace CYVIVO.LES.LinesideWarehouses
{
    /// <summary>
    /// 产线线边仓：工序+资源+业务类型+检验结果+处理方案 对应的入库仓库、库位和调拨仓库
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("产线线边仓维护")]
    public class LinesideWarehouse : DataEntity
    {
        /// <summary>
        /// 工序
        /// </summary>
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<LinesideWarehouse>.RegisterRefId(e => e.ProcessId);
        /// <summary>
        /// Required: the getter casts the ref id straight to double, so a rule always names a
        /// process.
        /// </summary>
        public double ProcessId
        {
            get { return (double)GetRefId(ProcessIdProperty); }
            set { SetRefId(ProcessIdProperty, value); }
        }
        public static readonly RefEntityProperty<Process> ProcessProperty = P<LinesideWarehouse>.RegisterRef(e => e.Process, ProcessIdProperty);
        public Process Process
        {
            get { return GetRefEntity(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }

        /// <summary>
        /// 资源（机台）
        /// </summary>
        [Label("资源")]
        public static readonly IRefIdProperty WipResouceIdProperty = P<LinesideWarehouse>.RegisterRefId(e => e.WipResouceId);
        /// <summary>
        /// The machine the rule applies to, also required. The misspelled name is used as it stands
        /// throughout this class and its view properties.
        /// </summary>
        public double WipResouceId
        {
            get { return (double)GetRefId(WipResouceIdProperty); }
            set { SetRefId(WipResouceIdProperty, value); }
        }
        public static readonly RefEntityProperty<WipResource> WipResouceProperty = P<LinesideWarehouse>.RegisterRef(e => e.WipResouce, WipResouceIdProperty);
        public WipResource WipResouce
        {
            get { return GetRefEntity(WipResouceProperty); }
            set { SetRefEntity(WipResouceProperty, value); }
        }

        /// <summary>
        /// 业务类型
        /// </summary>
        [Label("业务类型")]
        public static readonly Property<BusinessType> BusinessTypeProperty = P<LinesideWarehouse>.Register(e => e.BusinessType);
        /// <summary>
        /// A plain enum value, not a reference, so it is always set and has no null case.
        /// </summary>
        public BusinessType BusinessType
        {
            get { return GetProperty(BusinessTypeProperty); }
            set { SetProperty(BusinessTypeProperty, value); }
        }

        /// <summary>
        /// 检验结果
        /// </summary>
        [Label("检验结果")]
        public static readonly Property<InspectionResult?> InspectionResultProperty = P<LinesideWarehouse>.Register(e => e.InspectionResult);
        /// <summary>
        /// Nullable, so a rule can leave the inspection result open instead of matching one value.
        /// </summary>
        public InspectionResult? InspectionResult
        {
            get { return GetProperty(InspectionResultProperty); }
            set { SetProperty(InspectionResultProperty, value); }
        }

        /// <summary>
        /// 处理方案
        /// </summary>
        [Label("处理方案")]
        public static readonly Property<ZENNOTIAProcessMode?> ProcessModeProperty = P<LinesideWarehouse>.Register(e => e.ProcessMode);
        /// <summary>
        /// The handling mode is optional in the same way, stored as a nullable ZENNOTIAProcessMode.
        /// </summary>
        public ZENNOTIAProcessMode? ProcessMode
        {
            get { return GetProperty(ProcessModeProperty); }
            set { SetProperty(ProcessModeProperty, value); }
        }

        /// <summary>
        /// 入库仓库
        /// </summary>
        [Label("入库仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<LinesideWarehouse>.RegisterRefId(e => e.WarehouseId);
        /// <summary>
        /// The receiving warehouse is required. Its code and name are exposed below through the
        /// view properties.
        /// </summary>
        public double WarehouseId
        {
            get { return (double)GetRefId(WarehouseIdProperty); }
            set { SetRefId(WarehouseIdProperty, value); }
        }
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<LinesideWarehouse>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
        public Warehouse Warehouse
        {
            get { return GetRefEntity(WarehouseProperty); }
            set { SetRefEntity(WarehouseProperty, value); }
        }

        /// <summary>
        /// 入库库位
        /// </summary>
        [Label("入库库位")]
        public static readonly IRefIdProperty StorageLocationIdProperty = P<LinesideWarehouse>.RegisterRefId(e => e.StorageLocationId);
        /// <summary>
        /// Optional: with no storage location, LocaltionCode has no location to read from.
        /// </summary>
        public double? StorageLocationId
        {
            get { return (double?)GetRefNullableId(StorageLocationIdProperty); }
            set { SetRefNullableId(StorageLocationIdProperty, value); }
        }
        public static readonly RefEntityProperty<StorageLocation> StorageLocationProperty = P<LinesideWarehouse>.RegisterRef(e => e.StorageLocation, StorageLocationIdProperty);
        public StorageLocation StorageLocation
        {
            get { return GetRefEntity(StorageLocationProperty); }
            set { SetRefEntity(StorageLocationProperty, value); }
        }

        /// <summary>
        /// 调拨仓库
        /// </summary>
        [Label("调拨仓库")]
        public static readonly IRefIdProperty AllocateWarehouseIdProperty = P<LinesideWarehouse>.RegisterRefId(e => e.AllocateWarehouseId);
        /// <summary>
        /// The transfer warehouse is optional and independent of the receiving warehouse. It feeds
        /// AllocateWhCodeView and AllocateWhNameView.
        /// </summary>
        public double? AllocateWarehouseId
        {
            get { return (double?)GetRefNullableId(AllocateWarehouseIdProperty); }
            set { SetRefNullableId(AllocateWarehouseIdProperty, value); }
        }
        public static readonly RefEntityProperty<Warehouse> AllocateWarehouseProperty = P<LinesideWarehouse>.RegisterRef(e => e.AllocateWarehouse, AllocateWarehouseIdProperty);
        public Warehouse AllocateWarehouse
        {
            get { return GetRefEntity(AllocateWarehouseProperty); }
            set { SetRefEntity(AllocateWarehouseProperty, value); }
        }

        /// <summary>
        /// 入库仓库编码
        /// </summary>
        [Label("入库仓库编码")]
        public static readonly Property<string> WarehouseCodeProperty = P<LinesideWarehouse>.RegisterView(e => e.WarehouseCode, e => e.Warehouse.Code);
        /// <summary>
        /// A view property registered on the path Warehouse.Code, so its value comes from the
        /// referenced warehouse rather than from a column of its own. The name, location and
        /// transfer properties below follow the same pattern.
        /// </summary>
        public string WarehouseCode
        {
            get { return GetProperty(WarehouseCodeProperty); }
            set { SetProperty(WarehouseCodeProperty, value); }
        }

        /// <summary>
        /// 入库仓库名称
        /// </summary>
        [Label("入库仓库名称")]
        public static readonly Property<string> WarehouseNameProperty = P<LinesideWarehouse>.RegisterView(e => e.WarehouseName, e => e.Warehouse.Name);
        public string WarehouseName
        {
            get { return GetProperty(WarehouseNameProperty); }
            set { SetProperty(WarehouseNameProperty, value); }
        }

        /// <summary>
        /// 入库库位编码
        /// </summary>
        [Label("入库库位编码")]
        public static readonly Property<string> LocaltionCodeProperty = P<LinesideWarehouse>.RegisterView(e => e.LocaltionCode, e => e.StorageLocation.Code);
        /// <summary>
        /// Reads StorageLocation.Code through the optional location reference. The property name
        /// keeps its spelling as registered.
        /// </summary>
        public string LocaltionCode
        {
            get { return GetProperty(LocaltionCodeProperty); }
            set { SetProperty(LocaltionCodeProperty, value); }
        }

        /// <summary>
        /// 调拨仓库编码
        /// </summary>
        [Label("调拨仓库编码")]
        public static readonly Property<string> AllocateWhCodeViewProperty = P<LinesideWarehouse>.RegisterView(e => e.AllocateWhCodeView, e => e.AllocateWarehouse.Code);
        /// <summary>
        /// Reads the transfer warehouse's code. AllocateWhNameView below reads its name by the same
        /// path.
        /// </summary>
        public string AllocateWhCodeView
        {
            get { return GetProperty(AllocateWhCodeViewProperty); }
            set { SetProperty(AllocateWhCodeViewProperty, value); }
        }

        /// <summary>
        /// 调拨仓库名称
        /// </summary>
        [Label("调拨仓库名称")]
        public static readonly Property<string> AllocateWhNameViewProperty = P<LinesideWarehouse>.RegisterView(e => e.AllocateWhNameView, e => e.AllocateWarehouse.Name);
        public string AllocateWhNameView
        {
            get { return GetProperty(AllocateWhNameViewProperty); }
            set { SetProperty(AllocateWhNameViewProperty, value); }
        }
    }

    /// <summary>
    /// Entity mapping for LinesideWarehouse, kept internal to this assembly.
    /// </summary>
    internal class LinesideWarehouseConfig : EntityConfig<LinesideWarehouse>
    {
        protected override void ConfigMeta()
        {
            // Every registered property, including the view properties, is included in the mapping
            // to the LINESIDE_WH table.
            Meta.MapTable("LINESIDE_WH").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
