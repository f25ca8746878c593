/*
 * Holds the filter values for a sowing-station search and turns them into one database query. Each
 * value lives in a property registered on the class, and Fetch reads those values back when the
 * criteria runs. A filter is added only for a value that is set, so an empty criteria returns
 * every station, one page at a time.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// 播种站查询条件：编码、名称按包含匹配，仓库、类型、状态按相等匹配；结果按编码排序并分页。
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("播种站查询")]
    public class SowStationCriteria : Criteria
    {
        /// <summary>
        /// Each filter is a static registered property, paired with a wrapper whose getter and
        /// setter go through GetProperty and SetProperty with that registration.
        /// </summary>
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<SowStationCriteria>.Register(e => e.Code);
        public string Code
        {
            get { return this.GetProperty(CodeProperty); }
            set { this.SetProperty(CodeProperty, value); }
        }

        [Label("名称")]
        public static readonly Property<string> NameProperty = P<SowStationCriteria>.Register(e => e.Name);
        public string Name
        {
            get { return this.GetProperty(NameProperty); }
            set { this.SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// Nullable, so an unset warehouse adds no filter; type and state behave the same way.
        /// </summary>
        [Label("仓库")]
        public static readonly Property<double?> WarehouseIdProperty = P<SowStationCriteria>.Register(e => e.WarehouseId);
        public double? WarehouseId
        {
            get { return this.GetProperty(WarehouseIdProperty); }
            set { this.SetProperty(WarehouseIdProperty, value); }
        }

        [Label("播种站类型")]
        public static readonly Property<SowStationType?> SowStationTypeProperty = P<SowStationCriteria>.Register(e => e.SowStationType);
        public SowStationType? SowStationType
        {
            get { return this.GetProperty(SowStationTypeProperty); }
            set { this.SetProperty(SowStationTypeProperty, value); }
        }

        [Label("状态")]
        public static readonly Property<State?> StateProperty = P<SowStationCriteria>.Register(e => e.State);
        public State? State
        {
            get { return this.GetProperty(StateProperty); }
            set { this.SetProperty(StateProperty, value); }
        }

        protected override EntityList Fetch()
        {
            var query = DB.Query<SowStation>();
            // A null or empty code adds no filter, and a code such as "A1" matches any station
            // code that contains it.
            if (!string.IsNullOrEmpty(this.Code)) query.Where(p => p.Code.Contains(this.Code));
            if (!string.IsNullOrEmpty(this.Name)) query.Where(p => p.Name.Contains(this.Name));
            if (this.WarehouseId.HasValue)
            {
                // The nullable value is unwrapped into a local first, and the filter then compares
                // against that plain value.
                var warehouseId = this.WarehouseId.Value;
                query.Where(p => p.WarehouseId == warehouseId);
            }
            if (this.SowStationType.HasValue)
            {
                var type = this.SowStationType.Value;
                query.Where(p => p.SowStationType == type);
            }
            if (this.State.HasValue)
            {
                var state = this.State.Value;
                query.Where(p => p.State == state);
            }
            // Sorting is added before ToList, so the page chosen through PagingInfo is cut from
            // stations in code order.
            query.OrderBy(p => p.Code);
            return query.ToList(this.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
