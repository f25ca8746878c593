/*
 * Holds the query parameters for routeways; Routeway's ConditionQueryType attribute names this
 * type. The parameters are a code plus optional warehouse and area ids. All three are plain
 * registered properties, so no referenced entity is loaded through them.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;

namespace CYVIVO.Warehouses
{
    /// <summary>
    /// 巷道查询条件
    /// </summary>
    [QueryEntity]
    [Serializable]
    [Label("巷道查询条件")]
    public class RoutewayCriteria : Criteria
    {
        /// <summary>
        /// 编码
        /// </summary>
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<RoutewayCriteria>.Register(e => e.Code);
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 仓库
        /// </summary>
        [Label("仓库")]
        public static readonly Property<double?> WarehouseIdProperty = P<RoutewayCriteria>.Register(e => e.WarehouseId);
        /// <summary>
        /// This is a plain double?, not a reference registration, the same choice
        /// StorageAreaCriteria makes for its warehouse id.
        /// </summary>
        public double? WarehouseId
        {
            get { return GetProperty(WarehouseIdProperty); }
            set { SetProperty(WarehouseIdProperty, value); }
        }

        /// <summary>
        /// 库区
        /// </summary>
        [Label("库区")]
        public static readonly Property<double?> AreaIdProperty = P<RoutewayCriteria>.Register(e => e.AreaId);
        /// <summary>
        /// Nullable double, so null and an actual id are distinct states. This matches the nullable
        /// AreaId on Routeway itself.
        /// </summary>
        public double? AreaId
        {
            get { return GetProperty(AreaIdProperty); }
            set { SetProperty(AreaIdProperty, value); }
        }

    }
}
