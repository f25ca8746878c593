/*
 * Carries the condition-query fields that Route names through ConditionQueryType: route code,
 * source warehouse code, source address and destination address. Each is kept in a registered
 * managed property. There is no destination warehouse, dock, remark or state field, so those route
 * values cannot be set through this class.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;

namespace CYVIVO.Warehouses
{
    /// <summary>
    /// 路径查询条件
    /// </summary>
    [QueryEntity]
    [Serializable]
    [Label("路径查询条件")]
    public class RouteCriteria : Criteria
    {
        /// <summary>
        /// 编码
        /// </summary>
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<RouteCriteria>.Register(e => e.Code);
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 起始仓库编码
        /// </summary>
        [Label("起始仓库编码")]
        public static readonly Property<string> SrcWhCodeProperty = P<RouteCriteria>.Register(e => e.SrcWhCode);
        /// <summary>
        /// Takes a warehouse code, like Route.SrcWhCode, not a warehouse id.
        /// </summary>
        public string SrcWhCode
        {
            get { return GetProperty(SrcWhCodeProperty); }
            set { SetProperty(SrcWhCodeProperty, value); }
        }

        /// <summary>
        /// 起始地址
        /// </summary>
        [Label("起始地址")]
        public static readonly Property<string> SrcAddProperty = P<RouteCriteria>.Register(e => e.SrcAdd);
        /// <summary>
        /// SrcAdd and DesAdd mirror the two address fields that RouteController.GetRouteCount
        /// compares.
        /// </summary>
        public string SrcAdd
        {
            get { return GetProperty(SrcAddProperty); }
            set { SetProperty(SrcAddProperty, value); }
        }

        /// <summary>
        /// 目标地址
        /// </summary>
        [Label("目标地址")]
        public static readonly Property<string> DesAddProperty = P<RouteCriteria>.Register(e => e.DesAdd);
        public string DesAdd
        {
            get { return GetProperty(DesAddProperty); }
            set { SetProperty(DesAddProperty, value); }
        }

    }
}
