using System;
using CYVIVO.Base;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.CuttingIssueOrders;
using CYVIVO.ObjectModel;
using CYVIVO.Tech.Processs;
using CYVIVO.Services;
using CYVIVO.Tech.Routes;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.SchedulingOrders;
using CYVIVO.CSM.CustomerOrders;
using CYVIVO.ZENNOTIA.BaseData.KeyIdNames;
using CYVIVO.ZENNOTIA.BaseData.ProductionNoteNames;
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.ZENNOTIA.BaseData.WarehouseManagements;
using CYVIVO.ZENNOTIA.BaseData.ClassificationDefinitions;
using CYVIVO.Items.MaterialCods;
using CYVIVO.Items;
using CYVIVO.Tech;
using CYVIVO.Tech.Commons;
using CYVIVO.Rbac;
using CYVIVO.Tech.Prices;
using CYVIVO.Resources.WipResources;
using CYVIVO.Resources.Teams;
using CYVIVO.Resources.Employees;
using CYVIVO.MES.ProReports;


namespace CYVIVO.MES.LawnWorkOrders.AdhesiveBackNotes
{
    /// <summary>
    /// 生产通知单-背胶 查询实体
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("生产通知单-背胶 查询实体")]
    public class AdhesiveBackNoteCriteria : LawnProdNoteCriteria
    {
        /// <summary>
        /// Runs when the criteria object is queried; the filter fields come from
        /// LawnProdNoteCriteria and are passed as they are.
        /// </summary>
        protected override EntityList Fetch()
        {
            // Resolves the controller on each fetch, so whatever implementation is registered at
            // that time does the search for the backing notes.
            return AppRuntime.Service.Resolve<AdhesiveBackNoteController>().GetList(this);
        }
    }
}
