/*
 * Defines a stored root entity that links a grass-roll type, business type, inspection result and
 * process mode to an inbound warehouse and storage location, with an optional allocation
 * warehouse. Each value lives in a statically registered managed property. The instance getters
 * and setters go through GetProperty/SetProperty or the reference-id helpers. Each reference id is
 * paired with a reference-entity property, and four getter-only view properties expose the code
 * and name of the linked warehouse and location. GlueWarehouseConfig adds validation and the table
 * mapping, and GlueWarehouseController looks rows up by these values.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.MetaModel;
using CYVIVO.Core.Lib.Extent;
using CYVIVO.Items.Items.Enums;
using CYVIVO.Common;
using CYVIVO.Warehouses;
using CYVIVO.EventMessages;
using CYVIVO.LES.LinesideWarehouses.Enums;
namespace CYVIVO.LES.LinesideWarehouses
{    
    /// <summary>
    /// 背胶工序线边仓
    /// </summary>
    
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(GlueWarehouseCriteria))]
    [Label("背胶工序线边仓维护")]
    public class GlueWarehouse : DataEntity
    {
        /// <summary>
        /// 背胶工序线边仓/草卷类型
        /// </summary>
        [Label("草卷类型")]
        public static readonly Property<GrassVolumeType> GrassVolumeTypeProperty = P<GlueWarehouse>.Register(e => e.GrassVolumeType);
        /// <summary>
        /// 背胶工序线边仓/草卷类型
        /// </summary>
        [Label("草卷类型")]
        public GrassVolumeType GrassVolumeType
        {
            // Part of the four-value key, with BusinessType, InspectionResult and ProcessMode,
            // that GlueWarehouseConfig checks for duplicates and
            // GlueWarehouseController.GetGlueWarehouse matches on.
            get { return GetProperty(GrassVolumeTypeProperty); }
            set { this.SetProperty(GrassVolumeTypeProperty, value);}
        }
    
        /// <summary>
        /// 背胶工序线边仓/仓库
        /// </summary>
        [Label("入库仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<GlueWarehouse>.RegisterRefId(e => e.WarehouseId);
        /// <summary>
        /// 背胶工序线边仓/仓库
        /// </summary>
        [Label("入库仓库")]
        public double WarehouseId
        {
            // The id is non-nullable here, so the stored id is cast straight to double.
            // StorageLocationId and AllocateWarehouseId use the nullable helpers instead and may
            // be left empty.
            get { return (double)GetRefId(WarehouseIdProperty); }
            set { SetRefId(WarehouseIdProperty, value); }
        }

        /// <summary>
        /// Registered against WarehouseIdProperty, so this entity and the id above describe the
        /// same link.
        /// </summary>
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<GlueWarehouse>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
        public Warehouse Warehouse
        {
            // WarehouseCode and WarehouseName below are declared as paths through this reference.
            get { return GetRefEntity(WarehouseProperty); }
            set { SetRefEntity(WarehouseProperty, value); }
        }
        
        /// <summary>
        /// 背胶工序线边仓/库位
        /// </summary>
        [Label("入库库位")]
        public static readonly IRefIdProperty StorageLocationIdProperty = P<GlueWarehouse>.RegisterRefId(e => e.StorageLocationId);
        /// <summary>
        /// 背胶工序线边仓/库位
        /// </summary>
        [Label("入库库位")]
        public double? StorageLocationId
        {
            // Nullable, so a row may name a warehouse without naming a storage location.
            get { return (double?)GetRefNullableId(StorageLocationIdProperty); }
            set { SetRefNullableId(StorageLocationIdProperty, value); }
        }

        /// <summary>
        /// Tied to StorageLocationIdProperty in the same way that WarehouseProperty is tied to
        /// WarehouseIdProperty. LocaltionCode and LocaltionName read through it.
        /// </summary>
        public static readonly RefEntityProperty<StorageLocation> StorageLocationProperty = P<GlueWarehouse>.RegisterRef(e => e.StorageLocation, StorageLocationIdProperty);
        public StorageLocation StorageLocation
        {
            get { return GetRefEntity(StorageLocationProperty); }
            set { SetRefEntity(StorageLocationProperty, value); }
        }
        /// <summary>
        /// 背胶工序线边仓/检验结果
        /// </summary>
        [Label("检验结果")]
        public static readonly Property<InspectionResult?> InspectionResultProperty = P<GlueWarehouse>.Register(e => e.InspectionResult);
        /// <summary>
        /// 背胶工序线边仓/检验结果
        /// </summary>
        [Label("检验结果")]
        public InspectionResult? InspectionResult
        {
            // Null means no inspection result. Validation forbids a value for three business
            // types, and the controller lookup compares it exactly.
            get { return GetProperty(InspectionResultProperty); }
            set { this.SetProperty(InspectionResultProperty, value);}
        }
    
        /// <summary>
        /// 背胶工序线边仓/处理方案
        /// </summary>
        [Label("处理方案")]
        public static readonly Property<ZENNOTIAProcessMode?> ProcessModeProperty = P<GlueWarehouse>.Register(e => e.ProcessMode);
        /// <summary>
        /// 背胶工序线边仓/处理方案
        /// </summary>
        [Label("处理方案")]
        public ZENNOTIAProcessMode? ProcessMode
        {
            // Validation forbids a value when InspectionResult is Qualified. The controller lookup
            // compares this value only when the inspection result is PilingSpareAnalysis and a
            // mode is passed; otherwise it requires null.
            get { return GetProperty(ProcessModeProperty); }
            set { this.SetProperty(ProcessModeProperty, value);}
        }
    
        /// <summary>
        /// 背胶工序线边仓/业务类型
        /// </summary>
        [Label("业务类型")]
        public static readonly Property<BusinessType> BusinessTypeProperty = P<GlueWarehouse>.Register(e => e.BusinessType);
        /// <summary>
        /// 背胶工序线边仓/业务类型
        /// </summary>
        [Label("业务类型")]
        public BusinessType BusinessType
        {
            // Not nullable, so every row carries a business type. OutWorkFeedSO, ByProductIn and
            // CostCenterIn forbid values in InspectionResult and ProcessMode.
            get { return GetProperty(BusinessTypeProperty); }
            set { this.SetProperty(BusinessTypeProperty, value);}
        }
        
        /// <summary>
        /// 背胶工序线边仓/到工序调拨仓库
        /// </summary>
        [Label("调拨仓库")]
        public static readonly IRefIdProperty AllocateWarehouseIdProperty = P<GlueWarehouse>.RegisterRefId(e => e.AllocateWarehouseId);
        /// <summary>
        /// 背胶工序线边仓/到工序调拨仓库
        /// </summary>
        [Label("调拨仓库")]
        public double? AllocateWarehouseId
        {
            // Optional, unlike WarehouseId, so a row need not name an allocation warehouse.
            get { return (double?)GetRefNullableId(AllocateWarehouseIdProperty); }
            set { SetRefNullableId(AllocateWarehouseIdProperty, value); }
        }

        /// <summary>
        /// A second Warehouse reference, kept separate from Warehouse by being registered against
        /// AllocateWarehouseIdProperty.
        /// </summary>
        public static readonly RefEntityProperty<Warehouse> AllocateWarehouseProperty = P<GlueWarehouse>.RegisterRef(e => e.AllocateWarehouse, AllocateWarehouseIdProperty);
        public Warehouse AllocateWarehouse
        {
            get { return GetRefEntity(AllocateWarehouseProperty); }
            set { SetRefEntity(AllocateWarehouseProperty, value); }
        }

        /// <summary>
        /// 背胶工序线边仓/仓库编号
        /// </summary>
        [Label("入库仓库编码")]
        public static readonly Property<string> WarehouseCodeProperty = P<GlueWarehouse>.RegisterView(e => e.WarehouseCode, e => e.Warehouse.Code);
        /// <summary>
        /// 背胶工序线边仓/仓库编号
        /// </summary>
        [Label("入库仓库编码")]
        public string WarehouseCode
        {
            // Getter only, because the value is declared by the path Warehouse.Code.
            // GetGlueWarehouses and GetGlueWarehouse request it through LoadWithViewProperty.
            get { return GetProperty(WarehouseCodeProperty); }
        }
    
        /// <summary>
        /// 背胶工序线边仓/仓库名称
        /// </summary>
        [Label("入库仓库名称")]
        public static readonly Property<string> WarehouseNameProperty = P<GlueWarehouse>.RegisterView(e => e.WarehouseName, e => e.Warehouse.Name);
        /// <summary>
        /// 背胶工序线边仓/仓库名称
        /// </summary>
        [Label("入库仓库名称")]
        public string WarehouseName
        {
            // Getter only, declared by the path Warehouse.Name.
            get { return GetProperty(WarehouseNameProperty); }
        }
    
        /// <summary>
        /// 背胶工序线边仓/库位编码
        /// </summary>
        [Label("入库库位编码")]
        public static readonly Property<string> LocaltionCodeProperty = P<GlueWarehouse>.RegisterView(e => e.LocaltionCode, e => e.StorageLocation.Code);
        /// <summary>
        /// 背胶工序线边仓/库位编码
        /// </summary>
        [Label("入库库位编码")]
        public string LocaltionCode
        {
            // Getter only, declared by the path StorageLocation.Code. It depends on the nullable
            // StorageLocationId link.
            get { return GetProperty(LocaltionCodeProperty); }
        }
    
        /// <summary>
        /// 背胶工序线边仓/库位名称
        /// </summary>
        [Label("入库库位名称")]
        public static readonly Property<string> LocaltionNameProperty = P<GlueWarehouse>.RegisterView(e => e.LocaltionName, e => e.StorageLocation.Name);
        /// <summary>
        /// 背胶工序线边仓/库位名称
        /// </summary>
        [Label("入库库位名称")]
        public string LocaltionName
        {
            // Getter only, declared by the path StorageLocation.Name.
            get { return GetProperty(LocaltionNameProperty); }
        }
    }
}
