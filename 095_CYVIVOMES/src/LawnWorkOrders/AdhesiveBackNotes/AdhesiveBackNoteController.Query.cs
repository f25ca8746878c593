/*
 * Lists adhesive back notes matching the given criteria by handing the query to the lawn
 * production note controller.
 */
using CYVIVO.Domain;

namespace CYVIVO.MES.LawnWorkOrders.AdhesiveBackNotes
{
    public partial class AdhesiveBackNoteController
    {
        /// <summary>
        /// 按查询条件分页查询背胶通知单
        /// </summary>
        /// <param name="criteria">查询条件</param>
        public virtual EntityList<AdhesiveBackNote> GetList(AdhesiveBackNoteCriteria criteria)
        {
            // The criteria are passed on as given, and the type argument fixes the entity type of
            // the returned list.
            return Resolve<LawnProdNoteController>().GetList<AdhesiveBackNote>(criteria);
        }
    }
}
