/*
 * Holds the search inputs for the sluggish stock list: warehouse, item code, lot code and a flag
 * for rows inside the early warning window. It fetches results by handing itself to
 * CurvedSluggishOnhandController.GetCurvedSluggishOnhand. The controller's alert pass uses it with
 * only IsInWarning set.
 */
using System;
using System.Linq.Expressions;

using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Warehouses;

namespace CYVIVO.WMS.CurvedSluggish
{
    /// <summary>
    /// 曲丝呆滞库存清单
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("曲丝呆滞库存清单")]
    public class CurvedSluggishOnhandCriteria : Criteria
    {

        /// <summary>
        /// Optional warehouse filter. The Warehouse property resolves the id to the entity.
        /// </summary>
        [Label("仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<CurvedSluggishOnhandCriteria>.RegisterRefId(e => e.WarehouseId);
        public double? WarehouseId
        {
            get { return (double?)this.GetRefId(WarehouseIdProperty); }
            set { this.SetRefId(WarehouseIdProperty, value); }
        }
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<CurvedSluggishOnhandCriteria>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
        public Warehouse Warehouse
        {
            get { return this.GetRefEntity(WarehouseProperty); }
            set { this.SetRefEntity(WarehouseProperty, value); }
        }

        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<CurvedSluggishOnhandCriteria>.Register(e => e.ItemCode);
        public string ItemCode
        {
            get { return this.GetProperty(ItemCodeProperty); }
            set { this.SetProperty(ItemCodeProperty, value); }
        }


        [Label("批次号")]
        public static readonly Property<string> LotCodeProperty = P<CurvedSluggishOnhandCriteria>.Register(e => e.LotCode);
        public string LotCode
        {
            get { return this.GetProperty(LotCodeProperty); }
            set { this.SetProperty(LotCodeProperty, value); }
        }

        /// <summary>
        /// Boolean filter, false unless set, so a new criteria does not restrict the list to
        /// warning rows.
        /// </summary>
        [Label("提前预警日期内")]
        public static readonly Property<bool> IsInWarningProperty = P<CurvedSluggishOnhandCriteria>.Register(e => e.IsInWarning);
        public bool IsInWarning
        {
            get { return this.GetProperty(IsInWarningProperty); }
            set { this.SetProperty(IsInWarningProperty, value); }
        }

        /// <summary>
        /// Runs when the framework fetches this criteria. The controller builds the result list, so
        /// any filtering on these properties happens there.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<CurvedSluggishOnhandController>().GetCurvedSluggishOnhand(this);
        }
        
    }
}
