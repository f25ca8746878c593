/*
 * Keeps the runtime module tree in step with saved dashboard menu modules. OnSaving builds a
 * parameter module meta for each newly created DashboardModule. It also looks up the existing root
 * for each deleted module by a key made of "#看板定义." plus the KeyLabel. After the base save,
 * OnSaved adds the new metas to CommonModel.Modules.Roots and removes the looked-up ones. The two
 * lists are fields because they carry state from OnSaving to OnSaved, so those calls must come in
 * that order.
 */
using CYVIVO.Wpf.Command;
using CYVIVO.Dashboard.Modules;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.MetaModel;
using CYVIVO.Serialization;
using CYVIVO.Dashboard.Definitions;
using CYVIVO.Wpf.Dashboard;

namespace CYVIVO.Wpf.Dashboard.Commands
{
    [Command(ImageName = "SaveEntity", Label = "保存", ToolTip = "保存数据", Gestures = "Ctrl+S", GroupType = WPFCommandGroupNames.文件)]
    public class SaveModuleCommand : CYVIVO.Wpf.Command.ListSaveCommand
    {
        /// <summary>
        /// Both lists are cleared at the start of each OnSaving, so entries from an earlier save
        /// are not added or removed twice.
        /// </summary>
        List<ModuleMeta> moduleMetaList = new List<ModuleMeta>();
        List<ModuleMeta> delModuleMetaList = new List<ModuleMeta>();
        protected override void OnSaving(ListLogicalView view)
        {
            base.OnSaving(view);
            this.moduleMetaList.Clear();
            view.Data.OfType<DashboardModule>().Where(p => p.PersistenceStatus == Domain.PersistenceStatus.Newly).ToList().ForEach(p =>
            {                
                // Each new module becomes a meta whose Parameters hand the module itself to
                // DashboardPlayerControl under the name "Module".
                var def = new WPFParameterModuleMeta
                {
                    Key = "#看板定义." + p.KeyLabel,
                    Label = p.Label,
                    EntityType = typeof(DashboardModule),
                    CustomUI = typeof(DashboardPlayerControl),
                    IsFullScreen = p.IsFullScreen,
                    Parameters =
                    {
                        { "Module" , p}
                    }
                };
                this.moduleMetaList.Add(def);
            });

            this.delModuleMetaList.Clear();
            view.Data.DeletedList.OfType<DashboardModule>().ToList().ForEach(p =>
            {
                // The key is built the same way as for new modules; for example, KeyLabel "A"
                // gives "#看板定义.A", so a module registered here is found again when it is deleted.
                var key = "#看板定义." + p.KeyLabel;
                this.delModuleMetaList.Add(CommonModel.Modules.Roots.FirstOrDefault(q => q.Key == key));
            });
        }

        protected override void OnSaved(ListLogicalView view)
        {            
            base.OnSaved(view);
            if(this.moduleMetaList.Count > 0)
            {
                this.moduleMetaList.ForEach(p =>
                {
                    CommonModel.Modules.Roots.Add(p);
                });
            }   

            if(this.delModuleMetaList.Count > 0)
            {
                this.delModuleMetaList.ForEach(p =>
                {
                    CommonModel.Modules.Roots.Remove(p);
                });
            }
        }
    }
}
