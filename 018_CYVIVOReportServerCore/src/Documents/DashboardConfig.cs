/*
 * Declares an entity configuration for Dashboard that adds nothing to the inherited settings.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;

namespace CYVIVO.ReportServerCore.Documents
{
    internal class DashboardConfig : EntityConfig<Dashboard>
    {
    }
}
