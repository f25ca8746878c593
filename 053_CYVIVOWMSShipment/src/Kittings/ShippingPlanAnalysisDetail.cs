/*
 * Defines one detail row of a shipping plan analysis and its table mapping: a decimal quantity
 * assigned from a warehouse under a lot code. Each row points to its parent through an id
 * registered as a composition reference, and optionally to a warehouse whose code and name are
 * exposed as read-only view columns.
 */
using CYVIVO.ObjectModel;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq.Expressions;
using System.Xml.Serialization;
using CYVIVO.WMS.Shipment.Kittings;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.Warehouses;
using CYVIVO.Warehouses.Enums;
using CYVIVO.Packages;
using CYVIVO.LES;

namespace CYVIVO.WMS.Shipment.Kittings
{
    #region CL01~02: ShippingPlanAnalysisDetail
    /// <summary>
    /// Marked RootEntity even though each row is tied to a ShippingPlanAnalysis through a
    /// composition reference.
    /// </summary>
    [Serializable]
    [ObjectModel.Label("预分配情况")]
    [RootEntity]
    public class ShippingPlanAnalysisDetail : DataEntity
    {
        [Label("分配数量")]
        public static readonly Property<decimal> QtyProperty = P<ShippingPlanAnalysisDetail>.Register(e => e.Qty);
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// Nullable warehouse id read with GetRefNullableId, so a row may carry no warehouse;
        /// WarehouseCode and WarehouseName then have no reference to read through.
        /// </summary>
        [Label("仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<ShippingPlanAnalysisDetail>.RegisterRefId(e => e.WarehouseId);
        public double? WarehouseId
        {
            get { return GetRefNullableId(WarehouseIdProperty); }
            set { SetRefNullableId(WarehouseIdProperty, value); }
        }
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<ShippingPlanAnalysisDetail>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
        public Warehouse Warehouse
        {
            get { return GetRefEntity(WarehouseProperty); }
            set { SetRefEntity(WarehouseProperty, value); }
        }

        /// <summary>
        /// Composition reference to the owning analysis; unlike the warehouse id it is
        /// non-nullable, so every row needs a parent id.
        /// </summary>
        [Label("发货计划分析")]
        public static readonly IRefIdProperty ShippingPlanAnalysisIdProperty = P<ShippingPlanAnalysisDetail>.RegisterRefId(e => e.ShippingPlanAnalysisId, ReferenceType.Composition);
        public double ShippingPlanAnalysisId
        {
            get { return GetRefId(ShippingPlanAnalysisIdProperty); }
            set { SetRefId(ShippingPlanAnalysisIdProperty, value); }
        }
        public static readonly RefEntityProperty<ShippingPlanAnalysis> ShippingPlanAnalysisProperty = P<ShippingPlanAnalysisDetail>.RegisterRef(e => e.ShippingPlanAnalysis, ShippingPlanAnalysisIdProperty);
        public ShippingPlanAnalysis ShippingPlanAnalysis
        {
            get { return GetRefEntity(ShippingPlanAnalysisProperty); }
            set { SetRefEntity(ShippingPlanAnalysisProperty, value); }
        }

        [Label("分配批次")]
        public static readonly Property<string> LotCodeProperty = P<ShippingPlanAnalysisDetail>.Register(e => e.LotCode);
        public string LotCode
        {
            get { return GetProperty(LotCodeProperty); }
            set { SetProperty(LotCodeProperty, value); }
        }

        /// <summary>
        /// Read-only view columns derived through the Warehouse reference path, with no setters.
        /// </summary>
        [Label("仓库编码")]
        public static readonly Property<string> WarehouseCodeProperty = P<ShippingPlanAnalysisDetail>.RegisterView(e => e.WarehouseCode, p => p.Warehouse.Code);
        public string WarehouseCode
        {
            get { return GetProperty(WarehouseCodeProperty); }
        }

        [Label("仓库名称")]
        public static readonly Property<string> WarehouseNameProperty = P<ShippingPlanAnalysisDetail>.RegisterView(e => e.WarehouseName, p => p.Warehouse.Name);
        public string WarehouseName
        {
            get { return GetProperty(WarehouseNameProperty); }
        }

    }
    #endregion
    #region CL01~02: ShippingPlanAnalysisDetailConfig
    /// <summary>
    /// Maps every property to SHIP_PlAN_AN_DTL with no column length overrides, unlike the parent's
    /// config, and calls EnablePhantoms as the parent config does.
    /// </summary>
    internal class ShippingPlanAnalysisDetailConfig : EntityConfig<ShippingPlanAnalysisDetail>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("SHIP_PlAN_AN_DTL")
            .MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
    #endregion

}
