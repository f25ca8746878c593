/*
 * Query criteria for adhesive-back production notes whose Fetch hands itself to
 * AdhesiveBackNoteController.GetList, so whatever filter values are set on it shape the returned
 * list.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Tech.Processs;
using CYVIVO.Services;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.Items;
using CYVIVO.Tech;
using CYVIVO.Rbac;
using CYVIVO.Resources.WipResources;
using CYVIVO.Resources.Employees;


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
        protected override EntityList Fetch()
        {
            // The controller is resolved from the service container on every fetch.
            return AppRuntime.Service.Resolve<AdhesiveBackNoteController>().GetList(this);
        }
    }
}
