/*
 * Builds the read-side queries for lawn production notices. GetVolumes returns one page of a
 * notice's volume rows, filtered on the notice id and on that notice's process. GetList pages
 * whatever CreateListQuery builds from a LawnProdNoteCriteria. CreateListQuery turns each
 * criterion that is set into one condition on the same queryer and adds the criteria's ordering
 * last, so GetList and other callers receive an already sorted query. Both paging paths load view
 * properties eagerly.
 */
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.LawnWorkOrders
{
    public partial class LawnProdNoteController
    {
        /// <summary>
        /// 获取生产通知单明细（卷号段）：通知单的工序须为指定工序，按排序分页
        /// </summary>
        /// <param name="noteId">通知单标识</param>
        /// <param name="processName">工序</param>
        /// <param name="pagingInfo">分页</param>
        /// <param name="sortInfo">排序</param>
        public virtual EntityList<ProductionNotes.ProductNodeVolumns.ProductNoteVolume> GetVolumes(double noteId,
            CYVIVO.Core.Processs.Enums.ProcessNameEnum processName, PagingInfo pagingInfo, System.Collections.Generic.List<OrderInfo> sortInfo)
        {
            // A volume row is returned only when it belongs to noteId and that notice's process
            // primary name equals processName, so a matching id under another process gives an
            // empty page. Sorting is applied before ToList takes the page, so pages follow
            // sortInfo.
            return this.Query<ProductionNotes.ProductNodeVolumns.ProductNoteVolume>()
                .Where(p => p.ProdNoteId == noteId && p.ProdNote.Process.PrimaryName == processName)
                .OrderBy(sortInfo).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 按草坪通知单查询条件分页查询通知单（计划签单、车间通知单、簇绒、背胶共用）
        /// </summary>
        /// <typeparam name="T">通知单类型</typeparam>
        /// <param name="criteria">查询条件</param>
        public virtual EntityList<T> GetList<T>(LawnProdNoteCriteria criteria) where T : ProductionNote
        {
            // Paging comes from criteria.PagingInfo and is applied after the sort that
            // CreateListQuery has already added. T selects which notice type is queried.
            return this.CreateListQuery<T>(criteria).ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 由查询条件生成通知单查询（含排序）
        /// </summary>
        public virtual IEntityQueryer<T> CreateListQuery<T>(LawnProdNoteCriteria criteria) where T : ProductionNote
        {
            // Every condition below is optional and is skipped when its criterion is empty or
            // null, so an empty criteria object queries all notices of type T.
            var query = Query<T>();
            // Text criteria match by substring, so No "A12" matches a notice numbered "LN-A12-01".
            if (criteria.No.IsNotEmpty()) query.Where(p => p.No.Contains(criteria.No));
            if (criteria.ContractNo.IsNotEmpty()) query.Where(p => p.ContractNo.Contains(criteria.ContractNo));
            if (criteria.WorkOrderNo.IsNotEmpty()) query.Where(p => p.WorkOrderNo.Contains(criteria.WorkOrderNo));
            if (criteria.CustShortName.IsNotEmpty()) query.Where(p => p.CustShortName.Contains(criteria.CustShortName));
            // Version is the one text criterion compared for exact equality rather than by
            // substring.
            if (criteria.Version.IsNotEmpty()) query.Where(p => p.Version == criteria.Version);
            if (criteria.JoinWidths.IsNotEmpty()) query.Where(p => p.JoinWidths.Contains(criteria.JoinWidths));
            if (criteria.PackageFilm.IsNotEmpty()) query.Where(p => p.PackageFilm.Contains(criteria.PackageFilm));
            // Nullable criteria such as State filter only when HasValue is true, by equality with
            // the stored value.
            if (criteria.State.HasValue) query.Where(p => p.State == criteria.State.Value);
            if (criteria.ScheduleState.HasValue) query.Where(p => p.ScheduleState == criteria.ScheduleState.Value);
            if (criteria.NoteType.HasValue) query.Where(p => p.NoteType == criteria.NoteType.Value);
            if (criteria.SubmitState.HasValue) query.Where(p => p.SubmitState == criteria.SubmitState.Value);
            if (criteria.ProductionType.HasValue) query.Where(p => p.ProductionType == criteria.ProductionType.Value);
            if (criteria.ResignState.HasValue) query.Where(p => p.ResignState == criteria.ResignState.Value);
            if (criteria.CutType.HasValue) query.Where(p => p.CutType == criteria.CutType.Value);
            if (criteria.GrassVolumeType.HasValue) query.Where(p => p.GrassVolumeType == criteria.GrassVolumeType.Value);
            if (criteria.IsSampleOrderNew.HasValue) query.Where(p => p.IsSampleOrderNew == criteria.IsSampleOrderNew.Value);
            if (criteria.IsPatternGrass.HasValue)
            {
                // The YesNo criterion is turned into a bool before the lambda, so the condition
                // compares the bool property with a plain value. YesNo.Yes keeps pattern grass
                // notices, and any other value keeps the rest.
                var isPatternGrass = criteria.IsPatternGrass.Value == YesNo.Yes;
                query.Where(p => p.IsPatternGrass == isPatternGrass);
            }
            if (criteria.LawnTechConfirm.HasValue) query.Where(p => p.LawnTechConfirm == criteria.LawnTechConfirm.Value);
            if (criteria.FlatBatchConfirm.HasValue) query.Where(p => p.FlatBatchConfirm == criteria.FlatBatchConfirm.Value);
            if (criteria.CurveBatchConfirm.HasValue) query.Where(p => p.CurveBatchConfirm == criteria.CurveBatchConfirm.Value);
            if (criteria.MachineId.HasValue) query.Where(p => p.MachineId == criteria.MachineId.Value);
            if (criteria.CreateById.HasValue) query.Where(p => p.CreateBy == criteria.CreateById.Value);

            // Each date range is skipped when its range object is null. Either end may be absent,
            // and both ends are inclusive, so with only BeginValue set, every notice on or after
            // that value matches.
            if (criteria.DeliveryDate != null)
            {
                if (criteria.DeliveryDate.BeginValue.HasValue) query.Where(p => p.DeliveryDate >= criteria.DeliveryDate.BeginValue.Value);
                if (criteria.DeliveryDate.EndValue.HasValue) query.Where(p => p.DeliveryDate <= criteria.DeliveryDate.EndValue.Value);
            }
            if (criteria.PlanBeginDate != null)
            {
                if (criteria.PlanBeginDate.BeginValue.HasValue) query.Where(p => p.PlanBeginDate >= criteria.PlanBeginDate.BeginValue.Value);
                if (criteria.PlanBeginDate.EndValue.HasValue) query.Where(p => p.PlanBeginDate <= criteria.PlanBeginDate.EndValue.Value);
            }
            if (criteria.PlanEndDate != null)
            {
                if (criteria.PlanEndDate.BeginValue.HasValue) query.Where(p => p.PlanEndDate >= criteria.PlanEndDate.BeginValue.Value);
                if (criteria.PlanEndDate.EndValue.HasValue) query.Where(p => p.PlanEndDate <= criteria.PlanEndDate.EndValue.Value);
            }
            if (criteria.ReleaseDate != null)
            {
                if (criteria.ReleaseDate.BeginValue.HasValue) query.Where(p => p.ReleaseDate >= criteria.ReleaseDate.BeginValue.Value);
                if (criteria.ReleaseDate.EndValue.HasValue) query.Where(p => p.ReleaseDate <= criteria.ReleaseDate.EndValue.Value);
            }
            if (criteria.SigningTime != null)
            {
                if (criteria.SigningTime.BeginValue.HasValue) query.Where(p => p.SigningTime >= criteria.SigningTime.BeginValue.Value);
                if (criteria.SigningTime.EndValue.HasValue) query.Where(p => p.SigningTime <= criteria.SigningTime.EndValue.Value);
            }
            if (criteria.ResignDate != null)
            {
                if (criteria.ResignDate.BeginValue.HasValue) query.Where(p => p.ResignDate >= criteria.ResignDate.BeginValue.Value);
                if (criteria.ResignDate.EndValue.HasValue) query.Where(p => p.ResignDate <= criteria.ResignDate.EndValue.Value);
            }
            if (criteria.AuditFinishDate != null)
            {
                if (criteria.AuditFinishDate.BeginValue.HasValue) query.Where(p => p.AuditFinishDate >= criteria.AuditFinishDate.BeginValue.Value);
                if (criteria.AuditFinishDate.EndValue.HasValue) query.Where(p => p.AuditFinishDate <= criteria.AuditFinishDate.EndValue.Value);
            }
            if (criteria.CreateDate != null)
            {
                if (criteria.CreateDate.BeginValue.HasValue) query.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue.Value);
                if (criteria.CreateDate.EndValue.HasValue) query.Where(p => p.CreateDate <= criteria.CreateDate.EndValue.Value);
            }
            if (criteria.UpdateDate != null)
            {
                if (criteria.UpdateDate.BeginValue.HasValue) query.Where(p => p.UpdateDate >= criteria.UpdateDate.BeginValue.Value);
                if (criteria.UpdateDate.EndValue.HasValue) query.Where(p => p.UpdateDate <= criteria.UpdateDate.EndValue.Value);
            }
            // Ordering is added after all filters, from criteria.OrderInfoList. The query is
            // returned without being run, so callers choose paging and load options.
            query.OrderBy(criteria.OrderInfoList);
            return query;
        }
    }
}
