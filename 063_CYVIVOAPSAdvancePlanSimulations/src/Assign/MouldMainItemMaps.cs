/*
 * Copies a MouldMainItem's id, mould id, item id, quantity, Sam and same-mode flag field by field
 * into a new MouldMainItemViewModel, with no lookups or conversions involved.
 */
using CYVIVO.APS.AdvancePlan.Simulations.Assign.ViewModel;
using CYVIVO.APS.SubResources;
using MouldMainItemViewModel = CYVIVO.APS.AdvancePlan.Simulations.Assign.ViewModel.MouldMainItemViewModel;

namespace CYVIVO.APS.AdvancePlan.Simulations.Assign
{
    public static class MouldMainItemMaps
    {
        public static MouldMainItemViewModel ToMouldMainItemViewModel(this MouldMainItem mouldMainItem)
        {
            var viewModel = new MouldMainItemViewModel();
            viewModel.MouldId = mouldMainItem.MouldId;
            viewModel.Qty = mouldMainItem.Qty;
            viewModel.Sam = mouldMainItem.Sam;
            viewModel.IsSameMode = mouldMainItem.IsSameMode;
            viewModel.ItemId = mouldMainItem.ItemId;
            viewModel.Id = mouldMainItem.Id;
            return viewModel;
        }
    }
}
