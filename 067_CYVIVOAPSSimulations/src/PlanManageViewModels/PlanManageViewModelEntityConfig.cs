/*
 * Builds the plan-management view model's metadata from a PlanManageModel query filtered to
 * negative IDs, mapping every property except the supplier name, with tree behaviour turned off.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Resources;
using CYVIVO.Domain.Query;

namespace CYVIVO.APS.Simulations.PlanManageViewModels
{
    internal class PlanManageViewModelEntityConfig : EntityConfig<PlanManageViewModel>
    {
        protected override void ConfigMeta()
        {
            Meta.MapView(() => From<PlanManageModel>().Where(t => t.ID < 0)).MapAllProperties();
            // The supplier name gets no column mapping, unlike the properties mapped above.
            Meta.Property(PlanManageViewModel.SupplierNameProperty).DontMapColumn();
            Meta.IsTreeEntity = false;
        }
    }
}
