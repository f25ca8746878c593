/*
 * Declares a module config for batch production material return. Its value holds a receiving
 * warehouse, a production department and a shipper code. The warehouse and the department are each
 * stored as a nullable double id with an entity reference registered on top of it, while the
 * shipper code is a plain string. DefaultValue is a getter-only auto-property, so each config
 * instance returns the same empty value object every time.
 */
using System;
using System.ComponentModel;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Warehouses;

namespace CYVIVO.MES.BatchMaterialReturns.Configs
{
    /// <summary>
    /// 批量生产退料配置：退料接收仓库、生产部门、货主
    /// </summary>
    [DisplayName("批量生产退料配置")]
    [Description("批量生产退料提交时使用的接收仓库、生产部门与货主编码")]
    public class BatchMtlRtnDfConfig : ModuleConfig<BatchMtlRtnDfConfigValue>
    {
        /// <summary>
        /// 默认都未配置
        /// </summary>
        public override BatchMtlRtnDfConfigValue DefaultValue { get; } = new BatchMtlRtnDfConfigValue();
    }

    /// <summary>
    /// 批量生产退料配置值
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("批量生产退料配置")]
    public class BatchMtlRtnDfConfigValue : ConfigValue
    {
        #region 接收仓库
        /// <summary>
        /// Registered without a ReferenceType argument, unlike the parent links of child entities.
        /// </summary>
        [Label("接收仓库")]
        public static readonly IRefIdProperty RecWarehouseIdProperty = P<BatchMtlRtnDfConfigValue>.RegisterRefId<double>(e => e.RecWarehouseId);
        /// <summary>
        /// 接收仓库Id，未配置时为 null
        /// </summary>
        public double? RecWarehouseId { get => (double?)GetRefNullableId(RecWarehouseIdProperty); set => SetRefNullableId(RecWarehouseIdProperty, value); }
        /// <summary>
        /// Tied to RecWarehouseIdProperty, so the warehouse entity and its id are two views of one
        /// stored reference.
        /// </summary>
        public static readonly RefEntityProperty<Warehouse> RecWarehouseProperty = P<BatchMtlRtnDfConfigValue>.RegisterRef(e => e.RecWarehouse, RecWarehouseIdProperty);
        /// <summary>
        /// 接收仓库
        /// </summary>
        public Warehouse RecWarehouse { get => GetRefEntity(RecWarehouseProperty); set => SetRefEntity(RecWarehouseProperty, value); }
        #endregion

        #region 生产部门
        [Label("生产部门")]
        public static readonly IRefIdProperty ProductDepartmentIdProperty = P<BatchMtlRtnDfConfigValue>.RegisterRefId<double>(e => e.ProductDepartmentId);
        /// <summary>
        /// 生产部门Id，未配置时为 null
        /// </summary>
        public double? ProductDepartmentId { get => (double?)GetRefNullableId(ProductDepartmentIdProperty); set => SetRefNullableId(ProductDepartmentIdProperty, value); }
        /// <summary>
        /// The department is typed as Enterprise, so it references an Enterprise record.
        /// </summary>
        public static readonly RefEntityProperty<Enterprise> ProductDepartmentProperty = P<BatchMtlRtnDfConfigValue>.RegisterRef(e => e.ProductDepartment, ProductDepartmentIdProperty);
        /// <summary>
        /// 生产部门
        /// </summary>
        public Enterprise ProductDepartment { get => GetRefEntity(ProductDepartmentProperty); set => SetRefEntity(ProductDepartmentProperty, value); }
        #endregion

        #region 货主
        [Label("货主编码")]
        public static readonly Property<string> ShipperCodeProperty = P<BatchMtlRtnDfConfigValue>.Register(e => e.ShipperCode);
        /// <summary>
        /// 货主编码
        /// </summary>
        public string ShipperCode { get => GetProperty(ShipperCodeProperty); set => SetProperty(ShipperCodeProperty, value); }
        #endregion

        /// <summary>
        /// 显示接收仓库、生产部门与货主
        /// </summary>
        public override string Display()
        {
            // Each part that is not configured prints as NIL. With only a warehouse named W1 set,
            // the result is W1/NIL/NIL.
            return "{0}/{1}/{2}".FormatArgs(RecWarehouse?.Name ?? "NIL", ProductDepartment?.Name ?? "NIL", ShipperCode ?? "NIL");
        }
    }
}
