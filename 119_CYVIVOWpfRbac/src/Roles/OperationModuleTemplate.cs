/*
 * Builds the module-operation management screen as a flat list of tree rows generated from the
 * module models. GetData walks each top-level module, and BulidTreeData adds a root row for it.
 * GetChildModel then recurses into submodules, and GetChildBlock adds a page row per block with
 * one row per operation under it. Every row except a root points to its parent through TreePId,
 * which is set to the parent row's Id. Once the UI is generated, the list is loaded
 * asynchronously.
 */
using System.Collections.Generic;
using DevExpress.Mvvm.UI.Interactivity;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Wpf.Command;
using CYVIVO.Wpf.Rbac.Roles.Models;

namespace CYVIVO.Wpf.Rbac.Roles
{
    [System.ComponentModel.Description("专用于模块操作管理界面模板")]
    [TargetType(typeof(OperationModuleViewModel))]
    [Label("模块操作管理模板")]
    internal class OperationModuleTemplate : ListUITemplate<OperationModuleViewModel>
    {
        protected override void OnUIGenerated(ControlResult ui)
        {
            base.OnUIGenerated(ui);

            var lv = ui.MainView as ListLogicalView;
            lv.DataLoader.LoadDataAsync(() => GetData());
            // Marking the data saved on each change keeps these generated rows, which come from
            // module models rather than storage, from being treated as pending edits.
            ui.MainView.DataChanged += (o, e) =>
            {
                ((IDirtyAware)ui.MainView.Data).MarkSaved();
            };
        }

        /// <summary>
        /// Roots are appended in the order GetModels returns them, and each root is followed by its
        /// whole subtree.
        /// </summary>
        private IDomainComponent GetData()
        {
            EntityList<OperationModuleViewModel> list = new EntityList<OperationModuleViewModel>();
            foreach (var model in ModuleModelFactory.Current.GetModels())
            {
                list.AddRange(BulidTreeData(model));
            }
            return list;
        }

        private EntityList<OperationModuleViewModel> BulidTreeData(ModuleModel model)
        {
            var list = new EntityList<OperationModuleViewModel>();

            var parent = new OperationModuleViewModel()
            {
                Name = model.Label,
            };
            list.Add(parent);
            // Submodules are added before blocks, so a module's row is followed first by its
            // submodule subtrees and then by its page rows.
            GetChildModel(model, (string)parent.Id, list);
            GetChildBlock(model, (string)parent.Id, list);

            return list;
        }

        private void GetChildModel(ModuleModel moduleModel, string parentId, EntityList<OperationModuleViewModel> entityList)
        {
            foreach (var child in moduleModel.Modules)
            {
                var p = new OperationModuleViewModel()
                {
                    Name = child.Label
                    ,
                    TreePId = parentId
                };
                entityList.Add(p);
                // The recursion handles any nesting depth, and each child's rows are added right
                // after it, before its next sibling.
                GetChildModel(child, (string)p.Id, entityList);
                GetChildBlock(child, (string)p.Id, entityList);
            }
        }

        private void GetChildBlock(ModuleModel moduleModel, string parentId, EntityList<OperationModuleViewModel> entityList)
        {
            foreach (var child in moduleModel.Blocks)
            {
                var p = new OperationModuleViewModel()
                {
                    Name = child.Label + "页面"
                    ,
                    TreePId = parentId
                };
                entityList.Add(p);

                // Operation rows are the only ones built from a model object. For example, a block
                // labelled "Users" with an operation "Add" yields the rows "Users页面" and "Add操作",
                // and the second row's TreePId is the first row's Id.
                foreach (var opModel in child.Operations)
                {
                    var op = new OperationModuleViewModel(opModel)
                    {
                        Name = opModel.Label + "操作"
                        ,
                        TreePId = (string)p.Id
                    };
                    entityList.Add(op);
                }
            }
        }
    }
}
