/*
 * Extends the core Warehouse type with WMS fields: category, short code, library type, frozen
 * flag, state, source key and a lazily read employee list. Each field is a static property paired
 * with a wrapper that reads and writes it through GetProperty and SetProperty. WarehouseConfig
 * maps every property onto table WH and enables phantoms.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;

namespace CYVIVO.Warehouses
{
    /// <summary>
    /// 仓库（WMS）：在核心仓库（表 WH 的编码、名称）上加入库类型、类别、冻结、状态与仓库人员
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("仓库")]
    [DisplayMember(nameof(Code))]
    [ConditionQueryType(typeof(WarehouseCriteria))]
    public class Warehouse : CYVIVO.Core.Warehouses.Warehouse
    {
        /// <summary>
        /// 仓库类别
        /// </summary>
        [Label("仓库类别")]
        public static readonly Property<string> CategoryProperty = P<Warehouse>.Register(e => e.Category);
        public string Category
        {
            get { return GetProperty(CategoryProperty); }
            set { SetProperty(CategoryProperty, value); }
        }

        /// <summary>
        /// 简码
        /// </summary>
        [Label("简码")]
        public static readonly Property<string> SimpleCodeProperty = P<Warehouse>.Register(e => e.SimpleCode);
        public string SimpleCode
        {
            get { return GetProperty(SimpleCodeProperty); }
            set { SetProperty(SimpleCodeProperty, value); }
        }

        /// <summary>
        /// 库类型
        /// </summary>
        [Label("库类型")]
        public static readonly Property<LibraryType> LibraryTypeProperty = P<Warehouse>.Register(e => e.LibraryType);
        /// <summary>
        /// LibraryType aliases share numbers, so a stored 0 cannot tell Physics from Normal or any
        /// other alias; compare by value, not by name.
        /// </summary>
        public LibraryType LibraryType
        {
            get { return GetProperty(LibraryTypeProperty); }
            set { SetProperty(LibraryTypeProperty, value); }
        }

        /// <summary>
        /// 是否冻结
        /// </summary>
        [Label("是否冻结")]
        public static readonly Property<bool> IsFrozenProperty = P<Warehouse>.Register(e => e.IsFrozen);
        /// <summary>
        /// Frozen is a flag separate from State; this class derives neither one from the other.
        /// </summary>
        public bool IsFrozen
        {
            get { return GetProperty(IsFrozenProperty); }
            set { SetProperty(IsFrozenProperty, value); }
        }

        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<State> StateProperty = P<Warehouse>.Register(e => e.State);
        public State State
        {
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

        /// <summary>
        /// 来源标识
        /// </summary>
        [Label("来源标识")]
        public static readonly Property<string> SourceKeyProperty = P<Warehouse>.Register(e => e.SourceKey);
        /// <summary>
        /// Free text with no format rule in this class.
        /// </summary>
        public string SourceKey
        {
            get { return GetProperty(SourceKeyProperty); }
            set { SetProperty(SourceKeyProperty, value); }
        }

        /// <summary>
        /// 仓库人员
        /// </summary>
        public static readonly ListProperty<EntityList<WarehouseEmployee>> EmployeeListProperty = P<Warehouse>.RegisterList(e => e.EmployeeList);
        /// <summary>
        /// There is no setter; the employees are obtained only through GetLazyList.
        /// </summary>
        public EntityList<WarehouseEmployee> EmployeeList
        {
            get { return GetLazyList(EmployeeListProperty); }
        }

    }

    /// <summary>
    /// 仓库映射到表 WH
    /// </summary>
    internal class WarehouseConfig : EntityConfig<Warehouse>
    {
        protected override void ConfigMeta()
        {
            // Every property registered on this class is mapped onto table WH.
            Meta.MapTable("WH").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
