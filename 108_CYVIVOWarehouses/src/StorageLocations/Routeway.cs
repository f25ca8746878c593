/*
 * Defines the routeway entity, stored in WH_ROUTEWAY. A routeway belongs to a warehouse through a
 * required id, and may belong to a storage area through a nullable id; each id is paired with an
 * entity property registered on it. The controller lists enabled routeways ordered by
 * RoutewayNumber and looks up single ones by warehouse and Code. StorageLocation points here
 * through its own nullable RoutewayId.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;

namespace CYVIVO.Warehouses
{
    /// <summary>
    /// 巷道
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("巷道")]
    [DisplayMember(nameof(Code))]
    [ConditionQueryType(typeof(RoutewayCriteria))]
    public class Routeway : DataEntity
    {
        /// <summary>
        /// 编码
        /// </summary>
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<Routeway>.Register(e => e.Code);
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 名称
        /// </summary>
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<Routeway>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 巷道号
        /// </summary>
        [Label("巷道号")]
        public static readonly Property<int> RoutewayNumberProperty = P<Routeway>.Register(e => e.RoutewayNumber);
        /// <summary>
        /// Integer aisle number. GetRouteways sorts on it, so routeways numbered 2, 10 and 1 come
        /// back as 1, 2, 10, unlike a text sort of Code.
        /// </summary>
        public int RoutewayNumber
        {
            get { return GetProperty(RoutewayNumberProperty); }
            set { SetProperty(RoutewayNumberProperty, value); }
        }

        /// <summary>
        /// 仓库
        /// </summary>
        [Label("仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<Routeway>.RegisterRefId(e => e.WarehouseId, ReferenceType.Normal);
        /// <summary>
        /// Required warehouse id. Every routeway lookup in the controller filters on it.
        /// </summary>
        public double WarehouseId
        {
            get { return (double)GetRefId(WarehouseIdProperty); }
            set { SetRefId(WarehouseIdProperty, value); }
        }
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<Routeway>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
        public Warehouse Warehouse
        {
            get { return GetRefEntity(WarehouseProperty); }
            set { SetRefEntity(WarehouseProperty, value); }
        }

        /// <summary>
        /// 库区
        /// </summary>
        [Label("库区")]
        public static readonly IRefIdProperty AreaIdProperty = P<Routeway>.RegisterRefId(e => e.AreaId, ReferenceType.Normal);
        /// <summary>
        /// Nullable, unlike StorageLocation.AreaId, so a routeway may have no area. Nothing here
        /// checks that its area lies in the same warehouse as WarehouseId.
        /// </summary>
        public double? AreaId
        {
            get { return (double?)GetRefNullableId(AreaIdProperty); }
            set { SetRefNullableId(AreaIdProperty, value); }
        }
        public static readonly RefEntityProperty<StorageArea> AreaProperty = P<Routeway>.RegisterRef(e => e.Area, AreaIdProperty);
        public StorageArea Area
        {
            get { return GetRefEntity(AreaProperty); }
            set { SetRefEntity(AreaProperty, value); }
        }

        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<State> StateProperty = P<Routeway>.Register(e => e.State);
        /// <summary>
        /// GetRouteways and GetRoutewayIds return only routeways whose State is Enable.
        /// GetRouteway, which looks up by code, ignores State.
        /// </summary>
        public State State
        {
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

    }

    /// <summary>
    /// 巷道映射到表 WH_ROUTEWAY
    /// </summary>
    internal class RoutewayConfig : EntityConfig<Routeway>
    {
        protected override void ConfigMeta()
        {
            // Maps to WH_ROUTEWAY with the same setup as the other entity configs.
            Meta.MapTable("WH_ROUTEWAY").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
