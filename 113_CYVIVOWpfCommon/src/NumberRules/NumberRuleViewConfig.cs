/*
 * Sets up the WPF views for NumberRule. The list view shows code, name and type, with the
 * DetailList and TemplateList children.
 */
using CYVIVO.Common.NumberRules;
using CYVIVO.MetaModel.View;

namespace CYVIVO.Wpf.Common.NumberRules
{
    class NumberRuleViewConfig : WPFViewConfig<NumberRule>
    {
        public const string AddView = "AddView";

        protected override void ConfigListView()
        {
            View.Property(p => p.Code);
            View.Property(p => p.Name);
            View.Property(p => p.Type);
            // DetailList is shown in the 上下布局 mode and TemplateList in the 行内 mode, so the two
            // child lists are laid out differently.
            View.ChildrenProperty(p => p.DetailList).Show(ChildShowInWhere.上下布局);
            View.ChildrenProperty(p => p.TemplateList).Show(ChildShowInWhere.行内);
        }

        /// <summary>
        /// Left empty, so the details view adds no properties of its own here.
        /// </summary>
        protected override void ConfigDetailsView()
        {
        }

        /// <summary>
        /// The selection view and the query view use the same three properties as the list columns,
        /// without the child lists.
        /// </summary>
        protected override void ConfigSelectionView()
        {
            View.Property(p => p.Code);
            View.Property(p => p.Name);
            View.Property(p => p.Type);
        }

        protected override void ConfigQueryView()
        {
            View.Property(p => p.Code);
            View.Property(p => p.Name);
            View.Property(p => p.Type);
        }
    }


}
