/*
 * Configures the return-location selection view. Its location property is a paging lookup editor
 * that shows location names. The lookup's rows come from the return locations for the view model's
 * work order and transaction. Location rows display code and name.
 */
using CYVIVO.Common;
using CYVIVO.LES.RetreatItemManage;
using CYVIVO.MES.FailRecords;
using CYVIVO.Services;
using System;
using System.Linq;

namespace CYVIVO.Wpf.MES.WIP.RepairCollections
{
    public class SelectionLocViewModelViewConfig : WPFViewConfig<SelectionLocViewModel>
    {
        protected override void ConfigView()
        {
            View.Property(p => p.LocationViewModel).UseDataSource((source,paging,keyword) => {
                var viewModel = source as SelectionLocViewModel;
                // The source is cast to SelectionLocViewModel so its WorkOrderId and TransactionId
                // can drive the query. Each result becomes a LocationViewModel carrying the same
                // Id, Name and Code.
                var list = AppRuntime.Service.Resolve<RetreatItemManageController>().GetReturnLocList(viewModel.WorkOrderId, viewModel.TransactionId).Select(t=>new LocationViewModel { Id=t.Id, Name=t.Name, Code=t.Code}).AsEntityList();
                // The total count is set to the number of rows returned, so the lookup treats the
                // loaded list as the complete set.
                list.SetTotalCount(list.Count);
                return list;
            }).UsePagingLookUpEditor(p=>
            {
                p.DisplayMember =((CYVIVO.Wpf.MES.WIP.RepairCollections.LocationViewModel.NameProperty.Name));
            }).Show();

        }
    }

    public class LocationViewModelViewConfig : WPFViewConfig<LocationViewModel>
    {
        protected override void ConfigView()
        {
            View.Property(p => p.Code).Show();
            View.Property(p => p.Name).Show();

        }
    }
}
