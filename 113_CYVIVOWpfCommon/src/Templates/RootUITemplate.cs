/*
 * UI template for a root entity. It builds the aggregate block set from the entity's metadata,
 * with a list view as the main block, for the given type and view group. For tree entities, it
 * expands every node each time the main view's data changes.
 */
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.PropertyGrid;
using CYVIVO.AutoUI;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.MetaModel.View;
using CYVIVO.Security;
using CYVIVO.Services;
using CYVIVO.Wpf.Common.Catalogs;
using CYVIVO.Wpf.Common.NumberRules;
using CYVIVO.Wpf.Common.Portals.Commands;
using CYVIVO.Wpf.Common.Portals.Editors;
using CYVIVO.Wpf.Common.Templates;
using CYVIVO.Wpf.Common.Users;
using CYVIVO.Wpf.Command;
using CYVIVO.Wpf.Editors;
using CYVIVO.Common.Portals;
using CYVIVO.Common.Configs.Global;
using CYVIVO.Wpf.Common.Sort;
using System;
using CYVIVO.Common.Configs.Module;

namespace CYVIVO.Wpf.Common.Templates
{
    public class RootUITemplate : UITemplate
    {
        /// <summary>
        /// ViewGroup is stored along with the type; DefineBlocks reads only EntityType.
        /// </summary>
        public RootUITemplate(Type type, string viewGroup)
        {
            EntityType = type;
            ViewGroup = viewGroup;
        }

        protected override AggtBlocks DefineBlocks()
        {
            var type = EntityType;
            var entityMeta = CommonModel.Entities.Get(type);
            var listBlock = new Block(type, "ListView");
            return DefineAggtBlocks(entityMeta, listBlock);
        }

        protected override void OnUIGenerated(ControlResult ui)
        {
            base.OnUIGenerated(ui);
            // The handler runs after each DataChanged, so nodes are expanded again after every
            // refresh. The ?. skips expansion when the grid's view is not a TreeListView.
            if (ui.MainView.Meta.EntityMeta.IsTreeEntity)
            {
                // 确保默认展开刷新完成
                ui.MainView.DataChanged += (s, e) =>
                {
                    (((GridControl)(ui.MainView as ListLogicalView).Control).View as TreeListView)?.ExpandAllNodes();
                };
            }
        }
    }
}
