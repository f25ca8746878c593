/*
 * WPF view configuration for HostClusterCriteria that overrides nothing, so the query form uses
 * base class defaults.
 */
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.MetaModel.View;
using CYVIVO.Wpf;
using CYVIVO.Wpf.Command;
using CYVIVO.ObjectModel;
using CYVIVO.Services;

namespace CYVIVO.Wpf.Common.Cluster
{
    internal class HostClusterCriteriaViewConfig : WPFViewConfig<HostClusterCriteria>
    {

    }
}
