/*
 * A named area inside a warehouse that groups storage locations. It is a root entity with a code,
 * a name, a state and a normal reference to its warehouse. Its locations are WorkAreaLocation
 * children, reached through a lazily loaded list. The replenishment queries in WarehouseController
 * use the warehouse id, code and state. WorkAreaConfig maps the entity to WH_WORK_AREA.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;

namespace CYVIVO.Warehouses
{
    /// <summary>
    /// 工作区：仓库里按作业划分的一组库位（如补货、拣货的区域）
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("工作区")]
    [DisplayMember(nameof(Code))]
    public class WorkArea : DataEntity
    {
        /// <summary>
        /// 编码
        /// </summary>
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<WorkArea>.Register(e => e.Code);
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 名称
        /// </summary>
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<WorkArea>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 仓库
        /// </summary>
        [Label("仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<WorkArea>.RegisterRefId(e => e.WarehouseId, ReferenceType.Normal);
        /// <summary>
        /// A Normal reference, unlike WarehouseEmployee: a work area is its own root and is not
        /// owned by the warehouse.
        /// </summary>
        public double WarehouseId
        {
            get { return (double)GetRefId(WarehouseIdProperty); }
            set { SetRefId(WarehouseIdProperty, value); }
        }
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<WorkArea>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
        public Warehouse Warehouse
        {
            get { return GetRefEntity(WarehouseProperty); }
            set { SetRefEntity(WarehouseProperty, value); }
        }

        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<State> StateProperty = P<WorkArea>.Register(e => e.State);
        /// <summary>
        /// The replenishment lookups return only work areas whose State is Enable.
        /// </summary>
        public State State
        {
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

        /// <summary>
        /// 库位
        /// </summary>
        public static readonly ListProperty<EntityList<WorkAreaLocation>> WorkAreaLocationListProperty = P<WorkArea>.RegisterList(e => e.WorkAreaLocationList);
        /// <summary>
        /// The child rows that point back here through WorkAreaLocation.WorkAreaId.
        /// </summary>
        public EntityList<WorkAreaLocation> WorkAreaLocationList
        {
            // The list is loaded on first read, and there is no setter, so callers change the
            // returned list rather than replace it.
            get { return GetLazyList(WorkAreaLocationListProperty); }
        }

    }

    /// <summary>
    /// 工作区映射到表 WH_WORK_AREA
    /// </summary>
    internal class WorkAreaConfig : EntityConfig<WorkArea>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps every registered property to WH_WORK_AREA. No column is
            // excluded here.
            Meta.MapTable("WH_WORK_AREA").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
