/*
 * Serves read-only queries about back-glue shared machines: the share rows of a production note,
 * the machines those rows point to, and the lines linked to the back-glue process filtered by a
 * criteria object. Each method builds its query and runs it at once.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using System.Linq;
using System.Linq.Expressions;
using System.Collections.Generic;
using CYVIVO.Common;
using CYVIVO.Core.Processs.Enums;
using CYVIVO.Resources.WipResources;
using CYVIVO.Tech.Processs;

namespace CYVIVO.MES.ProductionNotes.ProductNoteShareMachines
{
    public class ProdNoteShareMachController : DomainController
    {
        public virtual EntityList<ProductNoteShareMachine> GetsProductNoteShareMachines(double noteId, PagingInfo pagingInfo, IList<OrderInfo> sortInfo)
        {
            // Rows are filtered by note id, sorted by sortInfo and paged, with the machine code
            // and name view properties loaded along with them.
            return Query<ProductNoteShareMachine>().Where(p => p.ProductionNoteId == noteId).OrderBy(sortInfo).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        public virtual EntityList<CYVIVO.Resources.WipResources.WipResource> GetsShareMachines(double noteId)
        {
            // Null paging returns every share row of the note, with Machine eager-loaded. The
            // in-memory Select then yields one machine per row, so a machine listed twice appears
            // twice.
            return Query<ProductNoteShareMachine>()
                .Where(p => p.ProductionNoteId == noteId)
                .Select(p => p.MachineId)
                .ToList(null, new EagerLoadOptions().LoadWith(ProductNoteShareMachine.MachineProperty))
                .Select(p => p.Machine).AsEntityList();
        }

        /// <summary>
        /// 背胶工序的产线（机台）选择：按编码、名称模糊匹配，分页
        /// </summary>
        /// <param name="criteria">查询条件</param>
        public virtual EntityList<WipResource> GetBackGlueWipResourceList(BackGlueProcWipRescSelCriteria criteria)
        {
            // Only the first process whose PrimaryName is BackGlue is used, and with none the
            // method returns an empty list.
            var process = Query<Process>().Where(p => p.PrimaryName == ProcessNameEnum.BackGlue).FirstOrDefault();
            if (process == null) return new EntityList<WipResource>();
            var processId = process.Id;
            // Distinct removes lines linked to the process more than once. For example, line ids
            // 3, 3, 7 become 3, 7.
            var lineIds = Query<ProcessLine>().Where(p => p.ProcessId == processId).ToList().Select(p => p.LineId).Distinct().ToList();
            if (lineIds.Count == 0) return new EntityList<WipResource>();
            var query = Query<WipResource>().Where(p => lineIds.Contains(p.Id));
            if (criteria.Code.IsNotEmpty()) query.Where(p => p.Code.Contains(criteria.Code));
            if (criteria.Name.IsNotEmpty()) query.Where(p => p.Name.Contains(criteria.Name));
            if (criteria.OrderInfoList != null && criteria.OrderInfoList.Count > 0) query.OrderBy(criteria.OrderInfoList);
            else query.OrderBy(p => p.Code);
            // Paging comes from criteria.PagingInfo, and view properties are loaded with each
            // resource.
            return query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
