/*
 * Defines a logic area as a persisted root entity listed by Code: a coded, named group inside one
 * warehouse. The locations in an area are not stored on the area itself. They are held as
 * LogicAreaLocation rows, which WarehouseController counts and joins. LogicAreaConfig maps the
 * entity to WH_LOGIC_AREA.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;

namespace CYVIVO.Warehouses
{
    /// <summary>
    /// 逻辑分区：仓库内按业务划分的一组库位（上架策略的来源/目标分区）
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("逻辑分区")]
    [DisplayMember(nameof(Code))]
    public class LogicArea : DataEntity
    {
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<LogicArea>.Register(e => e.Code);
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        [Label("名称")]
        public static readonly Property<string> NameProperty = P<LogicArea>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        [Label("仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<LogicArea>.RegisterRefId(e => e.WarehouseId, ReferenceType.Normal);
        /// <summary>
        /// Non-nullable, so each area belongs to exactly one warehouse through WarehouseId and the
        /// Warehouse reference registered on it.
        /// </summary>
        public double WarehouseId
        {
            get { return (double)GetRefId(WarehouseIdProperty); }
            set { SetRefId(WarehouseIdProperty, value); }
        }
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<LogicArea>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
        public Warehouse Warehouse
        {
            get { return GetRefEntity(WarehouseProperty); }
            set { SetRefEntity(WarehouseProperty, value); }
        }

        [Label("状态")]
        public static readonly Property<State> StateProperty = P<LogicArea>.Register(e => e.State);
        /// <summary>
        /// State is stored, but the location queries in WarehouseController do not filter on it.
        /// </summary>
        public State State
        {
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }
    }

    /// <summary>
    /// Maps all properties to WH_LOGIC_AREA; unlike the rule and reason configs, it does not call
    /// EnablePhantoms.
    /// </summary>
    internal class LogicAreaConfig : EntityConfig<LogicArea>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("WH_LOGIC_AREA").MapAllProperties();
        }
    }
}
