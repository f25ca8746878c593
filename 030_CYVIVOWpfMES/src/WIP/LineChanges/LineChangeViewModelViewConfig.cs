/*
 * Lays out the line-change dialog's detail form in a single column. The form holds a paged lookup
 * for the target resource and radio buttons for the change type. ConfigView is left empty, so only
 * the detail view gets configured.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.Resources.WipResources;
using CYVIVO.Services;
using CYVIVO.Wpf.Editors;
using CYVIVO.Wpf.MES.Security;
using System.Collections.Generic;

namespace CYVIVO.Wpf.MES.WIP.LineChanges
{
    [CompiledPropertyDeclarer]
    internal class LineChangeViewModelViewConfig : WPFViewConfig<LineChangeViewModel>
    {
        protected override void ConfigView()
        {
            
        }

      
        /// <summary>
        /// 产线换型详情
        /// </summary>
        protected override void ConfigDetailsView()
        {
            // Removes the view's own commands; the dialog's buttons are added separately by
            // ChangeLineCommand.
            View.ClearCommands();

            this.View.UseDetail(1);
            using (this.View.OrderProperties(1))
            {
                this.View.Property(p => p.ChangeResource).HasLabel("换型产线").UseDataSource((e, p, s) =>
               {
                   // The lookup lists only resources in state 上线 whose sync source is one of the
                   // two listed types. The paging arguments p and s are passed straight through to
                   // the controller.
                   return ((IServiceResolver)AppRuntime.Service).Resolve<WipResourceController>().GetWipResources(new List<ResourceState>()
                   {
                       ResourceState.上线
                   }, new List<SyncSourceType>()
                   {
                       SyncSourceType.MES企服器新增,
                       SyncSourceType.人工录入,
                   }, p, s);

               }).UsePagingLookUpEditor(e =>
               {
                   // The data is reloaded each time the popup opens, so resources whose state
                   // changed since the last opening are filtered afresh.
                   e.ReloadDataOnPopping = true;
                   // The lookup shows each resource by its Name, which also appears in the success
                   // tip.
                   e.DisplayMember = "Name";
               }).ShowInDetail(row: 1);

                // The radio editor starts on the default set by LineChangeViewModel's constructor.
                this.View.Property(p => p.ChangeType).HasLabel("换型方式").UseRadioEditor().ShowInDetail(row: 1);
            }
        }
    }
}
