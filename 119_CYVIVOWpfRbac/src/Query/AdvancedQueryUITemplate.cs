/*
 * Defines a details UI template that shows a new EntityQuery through a custom docking layout and
 * adds a filter editor built from a caller-supplied list of grid properties. DefineBlocks swaps in
 * AdvancedQueryLayout. When the UI is generated, OnUIGenerated sets the view data, builds one
 * string filter column per entry in GridEntityProperty, and appends the filter control to the
 * layout. The layout's own Arrange docks the command bar at the top. GridEntityProperty must be
 * assigned before generation, or the filter has no columns.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel.View;
using CYVIVO.Rbac.Query;
using CYVIVO.Wpf;
using DevExpress.Xpf.Editors.Filtering;
using DevExpress.Xpf.Editors.Settings;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace CYVIVO.Wpf.Rbac.Query
{
    public class AdvancedQueryUITemplate : DetailsUITemplate
    {
        public AdvancedQueryUITemplate() : base(typeof(CYVIVO.Rbac.Query.EntityQuery), "DetailsView", null) { }

        Dictionary<string, string> _dic;

        /// <summary>
        /// When nothing has been assigned, each get returns a new empty dictionary, so entries
        /// added to that instance are not kept.
        /// </summary>
        public Dictionary<string, string> Dic
        {
            get
            {
                return _dic ?? new Dictionary<string, string>();
            }
            set => _dic = value;
        }

        List<EntityPropertyViewMeta> _gridEntityProperty;

        /// <summary>
        /// Each item becomes one filter column; unset, each get returns a new empty list.
        /// </summary>
        public List<EntityPropertyViewMeta> GridEntityProperty
        {
            get
            {
                return _gridEntityProperty ?? new List<EntityPropertyViewMeta>();
            }
            set => _gridEntityProperty = value;
        }

        protected override AggtBlocks DefineBlocks()
        {
            var blocks = base.DefineBlocks();
            // OnUIGenerated casts ui.Control to this layout type, so the two must match.
            blocks.Layout = new LayoutMeta(typeof(AdvancedQueryLayout));
            return blocks;
        }

        protected override void OnUIGenerated(ControlResult ui)
        {
            // A fresh query entity becomes the main view's data on every generation.
            var entityQuery = new EntityQuery();

            ui.MainView.Data = entityQuery;
            var layout = ui.Control as AdvancedQueryLayout;
            //filterControl
            FilterControl filterControl = new FilterControl() { Language = XmlLanguage.GetLanguage("en") };
            filterControl.Name = "filter1";
            var colums = new List<FilterColumn>();
            foreach (var item in GridEntityProperty)
            {
                FilterColumn column = new FilterColumn();
                column.FieldName = item.Name;
                column.ColumnCaption = item.Label;
                // Every column is typed as string and edited with a text box capped at 100 pixels,
                // whatever the property's own type; FieldName comes from the property name and the
                // caption from its label.
                column.ColumnType = typeof(string);
                TextEditSettings textEditSetting = new TextEditSettings();
                textEditSetting.MaxWidth = 100;
                column.EditSettings = textEditSetting;
                colums.Add(column);
            }
            filterControl.FilterColumns = colums;
            layout.Children.Add(filterControl);
            // The filter control is already in the layout when the base handling runs.
            base.OnUIGenerated(ui);
        }
    }


    public class AdvancedQueryLayout : DockPanel, ILayoutControl
    {
        /// <summary>
        /// Only the command container is placed here, docked at the top; other controls are
        /// appended by the template.
        /// </summary>
        public void Arrange(UIComponents components)
        {
            var commandsControl = components.CommandsContainer;
            SetDock(commandsControl?.Control, System.Windows.Controls.Dock.Top);
            this.Children.Add(commandsControl?.Control);
        }
    }


}
