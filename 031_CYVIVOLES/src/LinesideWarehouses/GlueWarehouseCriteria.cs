/*
 * Holds the optional search values for GlueWarehouse lists: grass-roll type, warehouse, business
 * type and a creation-date range. The type, warehouse and business-type fields are nullable,
 * unlike the entity's type and business-type fields, so leaving one empty drops that filter. Fetch
 * hands the whole object to GlueWarehouseController.GetGlueWarehouses. That method applies each
 * filled value together with the ordering and paging carried by the criteria.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.MetaModel;
using CYVIVO.Items.Items.Enums;
using CYVIVO.Warehouses;
using CYVIVO.LES.LinesideWarehouses.Enums;
namespace CYVIVO.LES.LinesideWarehouses
{    
    /// <summary>
    /// 背胶工序线边仓查询对象
    /// </summary>
    [Serializable]
    [QueryEntity]
    public class GlueWarehouseCriteria : Criteria
    {

        /// <summary>
        /// 背胶工序线边仓查询对象/草卷类型
        /// </summary>
        [Label("草卷类型")]
        public static readonly Property<GrassVolumeType?> GrassVolumeTypeProperty = P<GlueWarehouseCriteria>.Register(e => e.GrassVolumeType);
        /// <summary>
        /// 背胶工序线边仓查询对象/草卷类型
        /// </summary>
        [Label("草卷类型")]
        public GrassVolumeType? GrassVolumeType
        {
            // Null means the list is not filtered by grass-roll type.
            get { return GetProperty(GrassVolumeTypeProperty); }
            set { this.SetProperty(GrassVolumeTypeProperty, value);}
        }

        /// <summary>
        /// 背胶工序线边仓查询对象/仓库
        /// </summary>
        public static readonly IRefIdProperty WarehouseIdProperty = P<GlueWarehouseCriteria>.RegisterRefId(e => e.WarehouseId);
        /// <summary>
        /// 背胶工序线边仓查询对象/仓库
        /// </summary>
        public double? WarehouseId
        {
            // Nullable here, whereas the entity's WarehouseId is required. Null skips the
            // warehouse filter.
            get { return (double?)GetRefNullableId(WarehouseIdProperty); }
            set { SetRefNullableId(WarehouseIdProperty, value); }
        }

        /// <summary>
        /// Lets the warehouse be set as an entity, while the controller query reads only
        /// WarehouseId.
        /// </summary>
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<GlueWarehouseCriteria>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
        public Warehouse Warehouse
        {
            get { return GetRefEntity(WarehouseProperty); }
            set { SetRefEntity(WarehouseProperty, value); }
        }
        /// <summary>
        /// 背胶工序线边仓查询对象/业务类型
        /// </summary>
        [Label("业务类型")]
        public static readonly Property<BusinessType?> BusinessTypeProperty = P<GlueWarehouseCriteria>.Register(e => e.BusinessType);
        /// <summary>
        /// 背胶工序线边仓查询对象/业务类型
        /// </summary>
        [Label("业务类型")]
        public BusinessType? BusinessType
        {
            // Null skips the business-type filter.
            get { return GetProperty(BusinessTypeProperty); }
            set { this.SetProperty(BusinessTypeProperty, value);}
        }
        /// <summary>
        /// 背胶工序线边仓查询对象/创建时间
        /// </summary>
        [Label("创建时间")]
        public static readonly Property<DateRange> CreateTiemProperty = P<GlueWarehouseCriteria>.Register(e => e.CreateTiem);
        /// <summary>
        /// 背胶工序线边仓查询对象/创建时间
        /// </summary>
        [Label("创建时间")]
        public DateRange CreateTiem
        {
            // The controller reads BeginValue and EndValue separately, and each bounds CreateDate
            // inclusively when it is not null.
            get { return GetProperty(CreateTiemProperty); }
            set { this.SetProperty(CreateTiemProperty, value);}
        }
    
        protected override EntityList Fetch()
        {
            // Takes the controller from AppRuntime.Service rather than constructing it. It then
            // passes this object as the complete description of the query.
            return AppRuntime.Service.Resolve<GlueWarehouseController>().GetGlueWarehouses(this);
        }
    }
    
}
