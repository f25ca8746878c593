using CYVIVO.Domain;
using CYVIVO.MetaModel;
using System.Linq;
using System.Linq.Expressions;
using System.Collections.Generic;
using CYVIVO.Common;

namespace CYVIVO.MES.ProductionNotes.ProductNoteShareMachines
{
    /// <summary>
    /// Queries for the machines shared for backing glue on a production notice.
    /// </summary>
    public class ProdNoteShareMachController : DomainController
    {
        /// <summary>
        /// Returns the share rows for one notice, with sorting and paging as given by the caller.
        /// View properties such as the machine code and name are loaded eagerly, so showing them
        /// costs no extra query for each row.
        /// </summary>
        public virtual EntityList<ProductNoteShareMachine> GetsProductNoteShareMachines(double noteId, PagingInfo pagingInfo, IList<OrderInfo> sortInfo)
        {
            return Query<ProductNoteShareMachine>().Where(p => p.ProductionNoteId == noteId).OrderBy(sortInfo).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// Returns the machines shared on one notice rather than the link rows. No paging is
        /// applied, so every match is loaded. The Machine reference is loaded eagerly, so reading
        /// p.Machine in the last step uses the loaded data.
        /// </summary>
        public virtual EntityList<CYVIVO.Resources.WipResources.WipResource> GetsShareMachines(double noteId)
        {
            return Query<ProductNoteShareMachine>()
                .Where(p => p.ProductionNoteId == noteId)
                .Select(p => p.MachineId)
                .ToList(null, new EagerLoadOptions().LoadWith(ProductNoteShareMachine.MachineProperty))
                .Select(p => p.Machine).AsEntityList();
        }
    }
}
