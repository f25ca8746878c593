/*
 * Configures how DashboardDefinition entities are shown. It sets inline editing with the default
 * behaviors and commands, chooses the columns of the list, query and selection views, and puts a
 * lower limit on the layout scale editor.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Dashboard.Definitions;
using CYVIVO.MetaModel;
using CYVIVO.MetaModel.View;
using CYVIVO.Wpf.Editors;
using CYVIVO.Wpf.Common.Diagram;
using CYVIVO.Serialization;

namespace CYVIVO.Wpf.Dashboard.Definitions
{
    class DashboardDefinitionViewConfig : WPFViewConfig<DashboardDefinition>
    {
        protected override void ConfigView()
        {
            View.InlineEdit().UseDefaultBehaviors().UseDefaultCommands()
                .HasDelegate(DashboardDefinition.NameProperty);
        }

        protected override void ConfigListView()
        {
            View.Property(p => p.Code);
            View.Property(p => p.Name);
            // Type can be edited only while the row is still new. After the row is saved, the
            // column becomes read-only.
            View.Property(p => p.Type).Readonly(p => p.PersistenceStatus != Domain.PersistenceStatus.Newly);
            // The spin editor keeps LayoutScale at 1 or more; no upper bound is set.
            View.Property(p => p.LayoutScale).UseSpinEditor(w =>
            {
                const int min = 1;
                w.MinValue = min;

            });


        }

        protected override void ConfigQueryView()
        {
            View.Property(p => p.Code);
            View.Property(p => p.Name);
            View.Property(p => p.Type);
        }
        protected override void ConfigSelectionView()
        {
            View.Property(p => p.Code);
            View.Property(p => p.Name);
            View.Property(p => p.Type);
        }
    }
}
