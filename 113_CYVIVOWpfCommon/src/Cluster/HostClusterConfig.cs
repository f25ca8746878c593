/*
 * Entity configuration for HostCluster whose constructor adds nothing beyond the base class.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Common.Catalogs;

namespace CYVIVO.Wpf.Common.Cluster
{
    class HostClusterConfig : EntityConfig<HostCluster>
    {
        public HostClusterConfig()
        {

        }
    }
}
