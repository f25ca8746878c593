/*
 * Maps a SubResource onto a new SubResourceViewModel for the front end, copying its id, name,
 * algorithm marking, sub-resource type id and state directly, with no lookups.
 */
using CYVIVO.APS.AdvancePlan.Simulations.Assign.ViewModel;
using CYVIVO.APS.SubResources;

namespace CYVIVO.APS.AdvancePlan.Simulations.Assign
{
    public static class SubResourceMaps
    {
        /// <summary>
        /// 子资源转为前端使用对象
        /// </summary>
        public static SubResourceViewModel ToSubResourceViewModel(this SubResource subResource)
        {
            SubResourceViewModel viewModel = new SubResourceViewModel();
            viewModel.Id = subResource.Id;
            viewModel.Name = subResource.Name;
            viewModel.Code = subResource.Name;
            viewModel.Remark = subResource.Name;
            viewModel.AlgorithmMarking = subResource.AlgorithmMarking;
            viewModel.SubResourceTypeId = subResource.SubResourceTypeId;
            viewModel.State = subResource.State;
            return viewModel;
        }
    }
}
