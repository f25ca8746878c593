/*
 * Builds a shared list query for tufting notes, loads one page with view properties, then passes
 * the page, criteria and query on for the extra display fields.
 */
using CYVIVO.Domain;

namespace CYVIVO.MES.LawnWorkOrders.TuftingProdNotes
{
    public partial class TuftingProdNoteController
    {
        /// <summary>
        /// 按查询条件分页查询簇绒通知单，并填写干坯单号、开台记录、筒子数等显示字段
        /// </summary>
        /// <param name="criteria">查询条件</param>
        public virtual EntityList<TuftingProdNote> GetList(TuftingProdNoteCriteria criteria)
        {
            var query = Resolve<LawnProdNoteController>().CreateListQuery<TuftingProdNote>(criteria);
            var notes = query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
            // The query goes along with the page, so later filling can reuse the same filter.
            return SetValueAttachedField(notes, criteria, query);
        }
    }
}
