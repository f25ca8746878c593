/*
 * Defines the route entity, a persisted record naming a source warehouse and address, a
 * destination warehouse and address, the docks it uses, a remark and an enable state; RouteConfig
 * maps it to table WH_ROUTE. Every value sits in a managed property registered once as a static
 * field, and the instance accessors only forward to GetProperty and SetProperty. RouteController
 * reads Code, SrcWhCode, SrcAdd, DesAdd and State when it looks up or counts routes, and
 * RouteCriteria is linked as the condition-query type.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;

namespace CYVIVO.Warehouses
{
    /// <summary>
    /// 路径：两个地址（巷道、站台、站台组）之间可以走的路线
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("路径")]
    [DisplayMember(nameof(Code))]
    [ConditionQueryType(typeof(RouteCriteria))]
    public class Route : DataEntity
    {
        /// <summary>
        /// 编码
        /// </summary>
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<Route>.Register(e => e.Code);
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 起始仓库编码
        /// </summary>
        [Label("起始仓库编码")]
        public static readonly Property<string> SrcWhCodeProperty = P<Route>.Register(e => e.SrcWhCode);
        /// <summary>
        /// Holds the warehouse code, not its id; RouteController.GetRoutes turns a warehouse id
        /// into that warehouse's Code before matching this field.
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
        public static readonly Property<string> SrcAddProperty = P<Route>.Register(e => e.SrcAdd);
        /// <summary>
        /// Matched by equality against the from-address in RouteController.GetRouteCount.
        /// </summary>
        public string SrcAdd
        {
            get { return GetProperty(SrcAddProperty); }
            set { SetProperty(SrcAddProperty, value); }
        }

        /// <summary>
        /// 目标仓库编码
        /// </summary>
        [Label("目标仓库编码")]
        public static readonly Property<string> DesWhCodeProperty = P<Route>.Register(e => e.DesWhCode);
        public string DesWhCode
        {
            get { return GetProperty(DesWhCodeProperty); }
            set { SetProperty(DesWhCodeProperty, value); }
        }

        /// <summary>
        /// 目标地址
        /// </summary>
        [Label("目标地址")]
        public static readonly Property<string> DesAddProperty = P<Route>.Register(e => e.DesAdd);
        /// <summary>
        /// Paired with SrcAdd, a route counts only in its own direction, so a route from A to B
        /// does not make B to A passable.
        /// </summary>
        public string DesAdd
        {
            get { return GetProperty(DesAddProperty); }
            set { SetProperty(DesAddProperty, value); }
        }

        /// <summary>
        /// 站台
        /// </summary>
        [Label("站台")]
        public static readonly Property<string> DocksProperty = P<Route>.Register(e => e.Docks);
        public string Docks
        {
            get { return GetProperty(DocksProperty); }
            set { SetProperty(DocksProperty, value); }
        }

        /// <summary>
        /// 备注
        /// </summary>
        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<Route>.Register(e => e.Remark);
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }

        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<State> StateProperty = P<Route>.Register(e => e.State);
        /// <summary>
        /// Only routes with State.Enable are returned by GetRoutes or counted by GetRouteCount;
        /// GetRouteByCode returns a route whatever its state.
        /// </summary>
        public State State
        {
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

    }

    /// <summary>
    /// 路径映射到表 WH_ROUTE
    /// </summary>
    internal class RouteConfig : EntityConfig<Route>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("WH_ROUTE").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
