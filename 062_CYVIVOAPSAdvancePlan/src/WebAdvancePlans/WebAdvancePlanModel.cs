/*
 * Declares an empty root entity with a string key, labelled for the Web advance plan page. Its
 * config class adds no mapping of its own.
 */
using System;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ComponentModel;
using CYVIVO.APS.Common;
using CYVIVO.Domain.Query;
using CYVIVO.Data;
using CYVIVO.Items;
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.APS.ProductionOrders;
using CYVIVO.APS.Scheduling;
using CYVIVO.APS.Common.AdvancePlans;
using CYVIVO.Common;
using CYVIVO.Resources;

namespace CYVIVO.APS.AdvancePlan.WebAdvancePlans
{
    /// <summary>
    /// Web高级计划
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("Web高级计划")]
    public partial class WebAdvancePlanModel : Entity<string>
    {
        public WebAdvancePlanModel()
        {
        }
    }
    #region WebAdvancePlanEntityConfig

    /// <summary>
    /// Has an empty body, so the entity keeps whatever defaults EntityConfig gives.
    /// </summary>
    internal class ApDailyScheduleViewModelEntityConfig : EntityConfig<WebAdvancePlanModel>
    {
    }
    #endregion
    
}
