/*
 * Describes one child row of a wave rule that ties the rule to a warehouse. It keeps two
 * non-nullable ids, one for the warehouse and one for the parent WaveRule, and each id is paired
 * with an entity property resolved from it. The warehouse code, name and state are exposed as
 * getter-only view properties whose values are read through the Warehouse reference rather than
 * set on the detail itself.
 */
using System;
using System.Linq.Expressions;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.WMS.Shipment;
using CYVIVO.Warehouses;

namespace CYVIVO.WMS.Shipment
{
    [Serializable]
    [ChildEntity]
    [Label("波次规则明细")]
    public class WaveRuleDetail : DataEntity
    {
        public WaveRuleDetail() { }

        public static readonly IRefIdProperty WarehouseIdProperty = P<WaveRuleDetail>.RegisterRefId<double>(e => e.WarehouseId);
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<WaveRuleDetail>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
        public double WarehouseId
        {
            get { return (double)GetRefId(WarehouseIdProperty); }
            set { SetRefId(WarehouseIdProperty, value); }
        }
        public Warehouse Warehouse
        {
            get { return GetRefEntity(WarehouseProperty); }
            set { SetRefEntity(WarehouseProperty, value); }
        }

        /// <summary>
        /// The second lambda gives the path the value is read from, here the referenced warehouse's
        /// Code; with no setter, the only way to change it is to point WarehouseId at another
        /// warehouse.
        /// </summary>
        [Label("仓库编码")]
        public static readonly Property<string> WarehouseCodeProperty = P<WaveRuleDetail>.RegisterView(e => e.WarehouseCode, p => p.Warehouse.Code);
        public string WarehouseCode
        {
            get { return GetProperty(WarehouseCodeProperty); }
        }

        [Label("仓库名称")]
        public static readonly Property<string> WarehouseNameProperty = P<WaveRuleDetail>.RegisterView(e => e.WarehouseName, p => p.Warehouse.Name);
        public string WarehouseName
        {
            get { return GetProperty(WarehouseNameProperty); }
        }

        [Label("状态")]
        public static readonly Property<State> WarehouseStateProperty = P<WaveRuleDetail>.RegisterView(e => e.WarehouseState, p => p.Warehouse.State);
        public State WarehouseState
        {
            get { return GetProperty(WarehouseStateProperty); }
        }

        /// <summary>
        /// ReferenceType.Parent marks WaveRule as the entity that owns this child, unlike the plain
        /// warehouse reference above; both ids are read with GetRefId and cast to non-nullable
        /// double.
        /// </summary>
        public static readonly IRefIdProperty WaveRuleIdProperty = P<WaveRuleDetail>.RegisterRefId<double>(e => e.WaveRuleId, ReferenceType.Parent);
        public static readonly RefEntityProperty<WaveRule> WaveRuleProperty = P<WaveRuleDetail>.RegisterRef(e => e.WaveRule, WaveRuleIdProperty);
        public double WaveRuleId
        {
            get { return (double)GetRefId(WaveRuleIdProperty); }
            set { SetRefId(WaveRuleIdProperty, value); }
        }
        public WaveRule WaveRule
        {
            get { return GetRefEntity(WaveRuleProperty); }
            set { SetRefEntity(WaveRuleProperty, value); }
        }

    }

}
