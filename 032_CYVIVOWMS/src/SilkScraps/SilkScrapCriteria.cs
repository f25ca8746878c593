/*
 * Holds the filter values for querying scrap documents (number, order state, item code and
 * warehouse), each stored as a registered managed property. When the framework asks it to fetch,
 * it resolves SilkScrapController from the service container and passes itself to GetSilkScrap,
 * which returns the result list. The warehouse filter is a reference, so WarehouseId and Warehouse
 * read and write the same link.
 */
using CYVIVO.CSM;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Warehouses;
using System;
using System.Linq.Expressions;

namespace CYVIVO.WMS.SilkScraps
{
    [Serializable]
    [QueryEntity]
    [Label("草丝报废查询实体")]
    public class SilkScrapCriteria : Criteria
    {
        [Label("单号")]
        public static readonly Property<string> NoProperty = P<SilkScrapCriteria>.Register(e => e.No);
        public string No
        {
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }

        [Label("订单状态")]
        public static readonly Property<SilkScrapOrderState?> SilkScrapOrderStateProperty = P<SilkScrapCriteria>.Register(e => e.SilkScrapOrderState);
        public SilkScrapOrderState? SilkScrapOrderState
        {
            get { return GetProperty(SilkScrapOrderStateProperty); }
            set { SetProperty(SilkScrapOrderStateProperty, value); }
        }


        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<SilkScrapCriteria>.Register(e => e.ItemCode);
        public string ItemCode
        {
            get { return this.GetProperty(ItemCodeProperty); }
            set { this.SetProperty(ItemCodeProperty, value); }
        }


        /// <summary>
        /// The id is registered with double as its type but exposed as double? and read through
        /// GetRefNullableId, so an unselected warehouse yields null; the Required attribute, not
        /// the type, marks it as mandatory.
        /// </summary>
        [Label("发货仓库")]
        [Required]
        public static readonly IRefIdProperty WarehouseIdProperty = P<SilkScrapCriteria>.RegisterRefId<double>(e => e.WarehouseId);
        public double? WarehouseId
        {
            get => (double?)GetRefNullableId(WarehouseIdProperty);
            set => SetRefNullableId(WarehouseIdProperty, value);
        }
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<SilkScrapCriteria>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
        public Warehouse Warehouse
        {
            get => GetRefEntity(WarehouseProperty);
            set => SetRefEntity(WarehouseProperty, value);
        }

        /// <summary>
        /// Resolves the controller on each call and hands over this whole criteria object, so every
        /// filter property set above reaches GetSilkScrap.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<SilkScrapController>().GetSilkScrap(this);
        }

    }
}
