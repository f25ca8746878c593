/*
 * Defines a container entity identified by code, with a name, a dictionary type code, a
 * special-use flag, a state and an optional warehouse. Its item list is a child collection loaded
 * lazily on first access. Id and reference properties come in pairs: WarehouseIdProperty stores
 * the id, and WarehouseProperty loads the Warehouse through it. ContainerConfig maps all
 * properties to a table whose name the framework chooses.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Warehouses;

namespace CYVIVO.WMS.Containers
{
    /// <summary>
    /// 容器（周转箱、托盘等）：按编码管理，状态在空闲、使用中、已发运、维修之间流转，
    /// 装着的物料记在容器物料明细里。
    /// </summary>
    [Serializable]
    [RootEntity]
    [DisplayMember("Code")]
    [Label("容器")]
    public class Container : DataEntity
    {
        /// <summary>
        /// Required, at most 80 characters.
        /// </summary>
        [Label("编码")]
        [Required]
        [MaxLength(80)]
        public static readonly Property<string> CodeProperty = P<Container>.Register(e => e.Code);
        /// <summary>
        /// 编码
        /// </summary>
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        [Label("名称")]
        [MaxLength(200)]
        public static readonly Property<string> NameProperty = P<Container>.Register(e => e.Name);
        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// Stored as text up to 80 characters; the setter does not check the value against the
        /// dictionary.
        /// </summary>
        [Label("容器类型")]
        [MaxLength(80)]
        public static readonly Property<string> TypeProperty = P<Container>.Register(e => e.Type);
        /// <summary>
        /// 容器类型：数据字典 CONTAINER_TYPE 中的编码。
        /// </summary>
        public string Type
        {
            get { return GetProperty(TypeProperty); }
            set { SetProperty(TypeProperty, value); }
        }

        [Label("是否专用")]
        public static readonly Property<bool> IsSpecialUseProperty = P<Container>.Register(e => e.IsSpecialUse);
        /// <summary>
        /// 是否专用容器
        /// </summary>
        public bool IsSpecialUse
        {
            get { return GetProperty(IsSpecialUseProperty); }
            set { SetProperty(IsSpecialUseProperty, value); }
        }

        /// <summary>
        /// The setter accepts any ContainerState value, so nothing in this class restricts which
        /// state may follow which.
        /// </summary>
        [Label("状态")]
        public static readonly Property<ContainerState> StateProperty = P<Container>.Register(e => e.State);
        /// <summary>
        /// 状态
        /// </summary>
        public ContainerState State
        {
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

        /// <summary>
        /// Nullable, so a container need not belong to a warehouse; the cast to double? passes null
        /// through unchanged.
        /// </summary>
        [Label("仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<Container>.RegisterRefId(e => e.WarehouseId, ReferenceType.Normal);
        /// <summary>
        /// 仓库Id
        /// </summary>
        public double? WarehouseId
        {
            get { return (double?)GetRefNullableId(WarehouseIdProperty); }
            set { SetRefNullableId(WarehouseIdProperty, value); }
        }
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<Container>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
        /// <summary>
        /// 仓库
        /// </summary>
        public Warehouse Warehouse
        {
            get { return GetRefEntity(WarehouseProperty); }
            set { SetRefEntity(WarehouseProperty, value); }
        }

        /// <summary>
        /// Registered as a child list, and the property has no setter, so items are changed by
        /// editing the returned list.
        /// </summary>
        [Label("容器物料")]
        public static readonly ListProperty<EntityList<ContainerItem>> ContainerItemListProperty = P<Container>.RegisterList(e => e.ContainerItemList);
        /// <summary>
        /// 容器里装的物料
        /// </summary>
        public EntityList<ContainerItem> ContainerItemList { get { return GetLazyList(ContainerItemListProperty); } }
    }

    internal class ContainerConfig : EntityConfig<Container>
    {
        protected override void ConfigMeta()
        {
            // MapTable is called with no name here, unlike WarehouseConfig, so the framework picks
            // the table name.
            Meta.MapTable().MapAllProperties();
        }
    }
}
