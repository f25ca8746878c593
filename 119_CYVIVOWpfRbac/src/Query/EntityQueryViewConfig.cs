/*
 * Configures the views for the saved-query entity EntityQuery. The list view gets edit, delete and
 * save commands plus three columns. The details view shows only name and share type. The advanced
 * view group becomes a form with a save command. Selection and query views receive no
 * configuration.
 */
using CYVIVO.MetaModel.View;
using CYVIVO.Wpf.Rbac.Query.Commands;
using CYVIVO.Rbac.Query;
using CYVIVO.Wpf;
using CYVIVO.MetaModel;

namespace CYVIVO.Wpf.Rbac.Query
{
    internal class EntityQueryViewConfig : WPFViewConfig<EntityQuery>
    {
        /// <summary>
        /// Group name compared against ViewGroup in ConfigView; any other group gets no extra
        /// configuration there.
        /// </summary>
        public static string AdvancedView = "AdvancedQueryView";

        protected override void ConfigView()
        {
            if (this.ViewGroup == AdvancedView)
            {
                this.View.FormEdit();
                this.ConfigAdvancedView();
            }
        }

        protected override void ConfigListView()
        {
            this.View.DomainName("保存查询条件实体");
            View.UseDefaultBehaviors();
            View.UseCommands(typeof(ListQueryEditCommand));
            View.UseCommands(typeof(ListQueryDeleteCommand));
            View.UseCommands(WPFCommandNames.ListSave);
            View.Property((EntityQuery p) => p.Name);
            // The criteria text is shown in the list but cannot be edited in place.
            View.Property((EntityQuery p) => p.CriteriaString).Readonly();
            View.Property((EntityQuery p) => p.ShareType);
        }
        protected override void ConfigDetailsView()
        {
            this.View.DomainName("保存查询条件实体");
            View.Property((EntityQuery p) => p.Name);
            View.Property((EntityQuery p) => p.ShareType);
        }

        public void ConfigAdvancedView()
        {
            this.View.UseCommands(typeof(SaveFormCommand));
        }

        protected override void ConfigSelectionView()
        {
        }

        protected override void ConfigQueryView()
        {
        }
    }
}
