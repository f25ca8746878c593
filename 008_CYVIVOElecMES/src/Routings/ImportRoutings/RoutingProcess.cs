/*
 * Pairs a product routing version id with a process id.
 */
using CYVIVO.Domain;

namespace CYVIVO.Elec.MES.Routings.ImportRoutings
{
    class RoutingProcess
    {
        public double ProductRoutingVersionId { get; set; }

        public double ProcessId { get; set; }
    }
}
