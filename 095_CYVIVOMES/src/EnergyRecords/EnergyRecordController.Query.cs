/*
 * Pages energy records for a criteria object, adding one Where clause per filled field. For work
 * order number or product, it first collects matching production note ids from LawnWOProdNote.
 * Sorting and paging come from the criteria, and view properties are eagerly loaded with the page.
 */
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.MES.LawnWorkOrders;

namespace CYVIVO.MES.EnergyRecords
{
    public partial class EnergyRecordController
    {
        /// <summary>
        /// 实体类型的仓库（取数据库时间、保存）
        /// </summary>
        protected EntityRepository Repo<T>() where T : Entity => RepositoryFactory.Find<T>();

        /// <summary>
        /// 按查询条件分页查询能耗记录；工单号、产品按通知单关联的工单匹配
        /// </summary>
        /// <param name="criteria">查询条件</param>
        public virtual EntityList<EnergyRecord> GetEnergyRecords(EnergyRecordCriteria criteria)
        {
            var query = Query<EnergyRecord>();
            // Contains gives a substring match, so "A1" finds a note numbered "XA12".
            if (criteria.ProductionNoteNo.IsNotEmpty()) query.Where(p => p.ProductionNote.No.Contains(criteria.ProductionNoteNo));
            if (criteria.EnergyType.HasValue) query.Where(p => p.EnergyType == criteria.EnergyType.Value);
            if (criteria.MachineId.HasValue) query.Where(p => p.ProductionNote.MachineId == criteria.MachineId.Value);
            if (criteria.BeginTime != null)
            {
                // Both bounds are inclusive and either can be set alone.
                if (criteria.BeginTime.BeginValue.HasValue) query.Where(p => p.BeginTime >= criteria.BeginTime.BeginValue.Value);
                if (criteria.BeginTime.EndValue.HasValue) query.Where(p => p.BeginTime <= criteria.BeginTime.EndValue.Value);
            }
            if (criteria.WorkOrderNo.IsNotEmpty() || criteria.ItemId.HasValue)
            {
                var woNoteQuery = Query<LawnWOProdNote>();
                if (criteria.WorkOrderNo.IsNotEmpty()) woNoteQuery.Where(p => p.LawnWorkOrder.No.Contains(criteria.WorkOrderNo));
                if (criteria.ItemId.HasValue) woNoteQuery.Where(p => p.LawnWorkOrder.ProductId == criteria.ItemId.Value);
                // Loads the matching notes into memory and keeps each production note id once.
                var noteIds = woNoteQuery.ToList().Select(p => p.ProductionNoteId).Distinct().ToList();
                // No matching notes means no record can match, so an empty list is returned at
                // once, without ordering or paging.
                if (noteIds.Count == 0) return new EntityList<EnergyRecord>();
                query.Where(p => noteIds.Contains(p.ProductionNoteId));
            }
            query.OrderBy(criteria.OrderInfoList);
            return query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
