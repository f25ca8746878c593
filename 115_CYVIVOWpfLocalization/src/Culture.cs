/*
 * Configures how Culture and CultureInfoModel appear in the WPF client. CultrueViewConfig makes
 * the culture list inline-editable, swaps in the culture-specific save and delete commands, and
 * adds the three translate commands. Its list view lets Code be picked from a drop-down of
 * CultureInfoModel rows supplied by CultureController, with Code's read-only state tied to the
 * edit status. CultureInfoModelViewConfig supplies the columns of that drop-down.
 */
using CYVIVO.Domain;
using CYVIVO.Localization;
using CYVIVO.Localization.Configs;
using CYVIVO.MetaModel;
using CYVIVO.MetaModel.View;
using CYVIVO.Resources;
using CYVIVO.Services;
using CYVIVO.Wpf.Behaviors;
using CYVIVO.Wpf.Command;
using CYVIVO.Wpf.Editors;
using CYVIVO.Wpf.Localization.Commands;
using System;
using System.Linq;
using System.Security.Cryptography;
namespace CYVIVO.Wpf.Localization
{
    internal class CultrueViewConfig : WPFViewConfig<Culture>
    {
        protected override void ConfigView()
        {
            View.HasDelegate(Culture.NameProperty);
            // ReplaceCommands swaps the default ListSave and ListDelete for CultureSaveCommand,
            // which reloads after saving, and DeleteCultureCommand, which protects the development
            // culture.
            View.InlineEdit()
                .UseDefaultBehaviors()
                .UseDefaultCommands()
                .ReplaceCommands(WPFCommandNames.ListSave, typeof(CultureSaveCommand))
                .ReplaceCommands(WPFCommandNames.ListDelete, typeof(DeleteCultureCommand))
                .UseCommands(typeof(BaiduTranslateCommand))
                .UseCommands(typeof(BingTranslateCommand))
                .UseCommands(typeof(YoudaoTranslateCommand));
        }
        protected override void ConfigListView()
        {
            using (View.OrderProperties(1))
            {
                // Code is picked from a single-select list of CultureInfoModel rows. The model's
                // Code is both the shown text and the stored value, so the Culture entity keeps
                // just the code string.
                View.Property(p => p.Code)
                    .UseSelectionViewMeta(new SelectionViewMeta
                    {
                        SelectionMode = EntitySelectionMode.Single,
                        SelectionEntityType = typeof(CultureInfoModel),
                        DisplayMemberPath = CultureInfoModel.CodeProperty,
                        SelectedValuePath = CultureInfoModel.CodeProperty,
                        DataSourceProvider = (Entity e,PagingInfo p,string k)=>
                        {
                            // The provider ignores the entity, paging info and search key, so
                            // every opening of the drop-down returns the full list from
                            // GetCultureInfoAll.
                            return AppRuntime.Service.Resolve<CultureController>()
                            .GetCultureInfoAll();
                        }
                    })
                    .UseEditor("Platform_EntitySelection_DropDown")
                    .Readonly(DataEntityStatus.IsEditStatusProperty);
                View.Property(p => p.Name);
                View.Property(p => p.BingApiCode);
                View.Property(p => p.BaiduApiCode);
            }
        }
        /// <summary>
        /// The query panel filters by Code and Name only.
        /// </summary>
        protected override void ConfigQueryView()
        {
            using (View.OrderProperties(1))
            {
                View.Property(p => p.Code);
                View.Property(p => p.Name);
            }
        }
        /// <summary>
        /// When a Culture is picked from a selection list elsewhere, Code and Name are shown.
        /// </summary>
        protected override void ConfigSelectionView()
        {
            using (View.OrderProperties(1))
            {
                View.Property(p => p.Code);
                View.Property(p => p.Name);
            }
        }
    }
    /// <summary>
    /// Supplies the columns for the CultureInfoModel rows behind the Code drop-down in
    /// CultrueViewConfig.
    /// </summary>
    internal class CultureInfoModelViewConfig : WPFViewConfig<CultureInfoModel>
    {
        protected override void ConfigListView()
        {
            View.Property(p => p.Code);
            View.Property(p => p.Name);
        }
        protected override void ConfigSelectionView()
        {
            View.Property(p => p.Code);
            View.Property(p => p.Name);
        }
    }
}
