/*
 * Queries process steps, loading each with its view properties. The queries cover all steps of one
 * element, the first step matching an element and a name, and the steps with the given ids.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core.Common.Dao;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.FMEA.ProcessFmea
{
    /// <summary>
    /// ProcessDetailDao
    /// </summary> 
    public class ProcessFmeaDetailDao : BaseDao<ProcessFmeaDetail>
    {
        public EntityList<ProcessFmeaDetail> GetListByElementId(double elementId)
        {
            return this.Query()
                .Where(c => c.ProcessFmeaElementId == elementId)
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// FirstOrDefault yields null when nothing matches. Names are not unique per element, so
        /// with several matches only the first is returned.
        /// </summary>
        public ProcessFmeaDetail Get(double elementId, string name)
        {
            return this.Query()
                .Where(c => c.ProcessFmeaElementId == elementId && c.ProcessName == name).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }


        /// <summary>
        /// Filters on the Id values contained in ids, so an id that is null or unknown matches
        /// nothing.
        /// </summary>
        public EntityList<ProcessFmeaDetail> GetList(List<double?> ids)
        {
            return this.Query()
                .Where(c => ids.Contains(c.Id))
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
