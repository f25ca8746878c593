/*
 * Defines the conditions for searching plan records by item code, item name and process route.
 * Running the query passes this criteria object itself to ItemPlanExController.GetItemPlanList,
 * which builds the result list. Each condition is a registered managed property. The route
 * condition is stored once as a nullable id, with a reference entity property bound to that same
 * id.
 */
using System;

using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;

using CYVIVO.APS.ProcessTechRoutes;

namespace CYVIVO.APS.Items
{
    #region 查询条件
    /// <summary>
    /// 计划资料查询
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("计划资料查询")]
    public class ItemPlanExCriteria : Criteria
    {
        #region 属性定义

        /// <summary>
        /// 料品代号
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<ItemPlanExCriteria>.Register(e => e.ItemCode);
        /// <summary>
        /// 料品代号
        /// </summary>
        public string ItemCode
        {
            // Both accessors go through ItemCodeProperty, so the value lives in the framework's
            // property store rather than in a field.
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// 料品名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<ItemPlanExCriteria>.Register(e => e.ItemName);
        /// <summary>
        /// 料品名称
        /// </summary>
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        /// 制程路线
        /// </summary>
        [Label("制程路线")]
        public static readonly IRefIdProperty ProcessTechRouteIdProperty = P<ItemPlanExCriteria>.RegisterRefId<double>(e => e.ProcessTechRouteId);
        /// <summary>
        /// 制程路线
        /// </summary>
        public Double? ProcessTechRouteId
        {
            get 
            {
                // The id is read as nullable, so a criteria with no route chosen gives null
                // instead of a number.
                return GetRefNullableId(ProcessTechRouteIdProperty); 
            }
            set 
            {
                // Writing null clears the route condition; ProcessTechRouteProperty is registered
                // on this id property, so the entity view follows the same stored id.
                this.SetRefNullableId(ProcessTechRouteIdProperty, value);
            }
        }

        /// <summary>
        /// 制程路线
        /// </summary>
        public static readonly RefEntityProperty<ProcessTechRoute> ProcessTechRouteProperty =
            P<ItemPlanExCriteria>.RegisterRef(e => e.ProcessTechRoute, ProcessTechRouteIdProperty);
        /// <summary>
        /// 制程路线
        /// </summary>
        public ProcessTechRoute ProcessTechRoute
        {
            get { return GetRefEntity(ProcessTechRouteProperty); }
            set { SetRefEntity(ProcessTechRouteProperty, value); }
        }

        #endregion

        /// <summary>
        /// 执行查询
        /// </summary>
        /// <returns>查询结果</returns>
        protected override EntityList Fetch()
        {
            // The controller is resolved on every call and receives this criteria, so whatever
            // conditions are set at that moment are what the query sees.
            return AppRuntime.Service.Resolve<ItemPlanExController>().GetItemPlanList(this);
        }
    }
    #endregion
}
