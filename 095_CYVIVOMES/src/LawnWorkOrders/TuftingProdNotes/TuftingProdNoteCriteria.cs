/*
 * Query criteria for tufting production notices, which add a ShowDetail flag to the inherited lawn
 * criteria and hand themselves to TuftingProdNoteController to build the result list.
 */
using CYVIVO.MES.ProductionNotes;
using CYVIVO.Tech;
using System;
using CYVIVO.Domain;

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
        /// <summary>
        /// 是否显示明细（开台记录）
        /// </summary>
        [ObjectModel.Label("显示明细")]
        public static readonly Property<bool> ShowDetailProperty = P<TuftingProdNoteCriteria>.Register(e => e.ShowDetail);
        public bool ShowDetail
        {
            get { return GetProperty(ShowDetailProperty); }
            set { SetProperty(ShowDetailProperty, value); }
        }

        #region 查询
        protected override Domain.EntityList Fetch()
        {
            // The controller is resolved from the service container on each fetch and receives
            // this whole object, ShowDetail included, so GetList decides how the flag shapes the
            // list.
            var ctrl = AppRuntime.Service.Resolve<TuftingProdNoteController>();
            return ctrl.GetList(this);
        }
        #endregion
    }
}
