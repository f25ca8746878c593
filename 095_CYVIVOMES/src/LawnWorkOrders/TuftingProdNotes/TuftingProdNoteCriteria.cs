using CYVIVO.ESop.ESops;
using CYVIVO.Items.Products;
using CYVIVO.MES.ProductionBoms;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.WoProdNoteProductGroups;
using CYVIVO.MES.WoTps;
using CYVIVO.Resources.WorkShops;
using CYVIVO.SO.SalesOrders;
using CYVIVO.Tech;
using CYVIVO.Tech.Processes;
using System;
using static CYVIVO.Domain.FilterCollection;

namespace CYVIVO.MES.LawnWorkOrders.TuftingProdNotes
{
    ///<summary>
    /// 生产通知单-簇绒 查询实体
    ///</summary>
    [Serializable]
    [ObjectModel.Label("生产通知单-簇绒 查询实体")]
    [QueryEntity]
    public class TuftingProdNoteCriteria : LawnProdNoteCriteria
    {
        #region 查询
        /// <summary>
        /// Runs the query for this criteria: the orders come back from the controller's list
        /// lookup, not from a direct data fetch here.
        /// </summary>
        protected override Domain.EntityList Fetch()
        {
            // The controller is resolved from the runtime service container on every call, so any
            // registered override of TuftingProdNoteController is the one used.
            var ctrl = AppRuntime.Service.Resolve<TuftingProdNoteController>();
            return ctrl.GetList(this);
        }
        #endregion
    }
}
