/*
 * Configures the entity rule view as a form-edited list with default behaviours and the rule add,
 * edit and delete commands. Inside an ordering scope starting at 1, fields are split between list
 * columns (name, declaring type, rule type, state) and form-only fields (description, property,
 * script).
 */
using DevExpress.Xpf.Editors;
using CYVIVO.Mda.Metadatas.Domain;
using CYVIVO.Wpf.Mda.Domain.Comnamd;

namespace CYVIVO.Wpf.Mda.Domain
{
    internal class EntityRuleViewConfig : WPFViewConfig<EntityRule>
    {
        protected override void ConfigView()
        {
            // FormEdit, the default behaviours and the three rule commands are chained on the same
            // view before any field is registered.
            this.View.FormEdit()
                .UseDefaultBehaviors()
                .UseCommands(typeof(RuleAddCommand), typeof(RuleEditCommand), typeof(RuleDeleteCommand));
            using (this.View.OrderProperties(1))
            {
                this.View.Property(p => p.Name).ShowInList(200);
                this.View.Property(p => p.Description).Show(ShowInWhere.Form | ShowInWhere.Add | ShowInWhere.Edit);
                this.View.Property(p => p.Property).Show(ShowInWhere.Form | ShowInWhere.Add | ShowInWhere.Edit);
                this.View.Property(p => p.DeclareType).ShowInList(250);
                // RuleType is the one field shown both on the form, add and edit screens and as a
                // 200-wide list column.
                this.View.Property(p => p.RuleType).Show(ShowInWhere.Form | ShowInWhere.Add | ShowInWhere.Edit).ShowInList(200);
                this.View.Property(p => p.Script).Show(ShowInWhere.Form | ShowInWhere.Add | ShowInWhere.Edit);
                this.View.Property(p => p.State).ShowInList(80);

            }
        }
    }
}
