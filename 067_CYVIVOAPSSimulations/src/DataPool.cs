/*
 * Holds a simulation and a From–To time window, and reads that simulation's task and facility
 * dictionaries; subclasses can fill in data by overriding Load.
 */
using CYVIVO.APS.Common.Facilitys;
using CYVIVO.APS.Common.Schedulings;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.Simulations
{
    public class DataPool
    {
        public DataPool(DateTime from, DateTime to, Simulation sim)
        {
            Sim = sim;
            From = from;
            To = to;
        }

        public static readonly string KeyDivision = "|";

        /// <summary>
        /// This is a deferred LINQ query that filters only when enumerated, so it reflects the
        /// dictionary at that moment and skips tasks marked Delete.
        /// </summary>
        public IEnumerable<ProductionTask> GetAllVps()
        {
            var lt = (from x in Sim.DicAllProdTask.Values
                      where (x.OperateType != DBOperateType.Delete)
                      select x);
            return lt;
        }


        protected Simulation Sim { get; set; }

        public DateTime From { get; set; }
        public DateTime To { get; set; }

        public virtual void Load()
        {
        }

        /// <summary>
        /// Returns null when no simulation is set or the facility ID is absent.
        /// </summary>
        public Facility GetFacility(double faId)
        {
            if (Sim == null || !Sim.DicAllFacility.ContainsKey(faId))
                return null;
            return Sim.DicAllFacility[faId];
        }
    }
}
