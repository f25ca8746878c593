/*
 * Defines the filter object for querying in-transit supply, holding item code, item type, document
 * number and special number as registered properties. When the framework asks it to fetch, it
 * resolves SupplyOnwayService from AppRuntime's service container and passes itself to QueryDatas.
 * The service therefore receives every filter value in one object, and the list it returns is
 * handed back unchanged.
 */
using CYVIVO.APS.Kitting.SupplyOnways.Models;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Domain;
using CYVIVO.EventMessages;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Warehouses;
using CYVIVO.Items;
using CYVIVO.Services;
using System;

namespace CYVIVO.APS.Kitting.SupplyOnways
{
    [Serializable]
    [QueryEntity]
    [Label("在途查询条件")]
    public class SupplyOnwayCriteria : Criteria
    {
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<SupplyOnwayCriteria>.Register(e => e.ItemCode);
        [Label("基本类型")]
        public static readonly Property<ItemType?> ItemTypeProperty = P<SupplyOnwayCriteria>.Register(e => e.ItemType);

        [Label("单据编号")]
        public static readonly Property<string> DocNumberProperty = P<SupplyOnwayCriteria>.Register(e => e.DocNumber);
        [Label("专用号")]
        public static readonly Property<string> SpecialNoProperty = P<SupplyOnwayCriteria>.Register(e => e.SpecialNo);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }
        /// <summary>
        /// Exposed without a setter, so this wrapper gives no way to assign the item type filter.
        /// </summary>
        public ItemType? ItemType
        {
            get { return GetProperty(ItemTypeProperty); }
        }

        public string DocNumber
        {
            get { return GetProperty(DocNumberProperty); }
            set { SetProperty(DocNumberProperty, value); }
        }
        public string SpecialNo
        {
            get { return GetProperty(SpecialNoProperty); }
            set { SetProperty(SpecialNoProperty, value); }
        }

        /// <summary>
        /// Passes this whole criteria object rather than single values, so a filter property added
        /// to this class reaches the service without changing this call.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<SupplyOnwayService>().QueryDatas(this);
        }

    }
}
