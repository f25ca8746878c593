/*
 * Holds the query criteria for the warehouse selection list, adding a WarehouseIds string to
 * everything WarehouseCriteria already carries. SelectWarehouseViewModel names this type in its
 * ConditionQueryType attribute.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.Services;
using CYVIVO.Warehouses;

namespace CYVIVO.WMS.Shipment.Kittings
{
    [Serializable]
    [QueryEntity]
    [Label("仓库查询")]
    public class SelectWarehouseViewModelCriteria : WarehouseCriteria
    {
        public static readonly Property<string> WarehouseIdsProperty = P<SelectWarehouseViewModelCriteria>.Register(e => e.WarehouseIds);
        public string WarehouseIds
        {
            get { return GetProperty<string>(WarehouseIdsProperty); }
            set { SetProperty(WarehouseIdsProperty, value); }
        }

        /// <summary>
        /// Resolves KittingController and hands it this whole object, inherited warehouse fields
        /// included. Any filtering by WarehouseIds is done inside GetWarehouseData.
        /// </summary>
        protected override EntityList Fetch()
        {
            return Resolve<KittingController>().GetWarehouseData(this);
        }
    }
}
