/*
 * Configures the module metadata screens: an inline-edited list with default commands plus undo,
 * redo and export, a details view and a query view. The list view attaches ModuleEditViewBehavior
 * so that choosing an entity type or key can pull in a built-in module's settings. It supplies
 * three custom editors: entity types, view groups from default groups plus their views' extension
 * groups, and public concrete non-generic UITemplate types from UI module assemblies. Drop-down
 * values are qualified type names; the shown text is the label attribute, else the full name.
 */
using System;
using CYVIVO.Mda.Metadatas.Modules;
using DevExpress.Xpf.Editors;
using CYVIVO.MetaModel;
using CYVIVO.MetaModel.View;
using static CYVIVO.MetaModel.View.UIModel;
using CYVIVO.Modules;
using CYVIVO.Reflection;
using CYVIVO.Wpf.Editors;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Wpf.Command;
using DevExpress.Xpf.Bars;

namespace CYVIVO.Wpf.Mda.ModuleMetadatas
{
    internal class ModuleMetadataViewConfig : WPFViewConfig<ModuleMetadata>
    {
        protected override void ConfigView()
        {
            // Undo, redo and export are added on top of the default command set.
            this.View.UseDefaultBehaviors()
                .InlineEdit()
                .UseDefaultCommands()
                .UseCommands(typeof(UndoCommand))
                .UseCommands(typeof(RedoCommand))
                .UseCommands(typeof(ExportCommand));
        }

        protected override void ConfigListView()
        {
            // The behaviour is added only in the list configuration, so the override prompt comes
            // from edits made through this list.
            this.View.AddBehavior(typeof(ModuleEditViewBehavior));
            this.View.Property(p => p.IsOverride).Readonly();
            this.View.Property(p => p.Key);
            this.View.Property(p => p.Name);
            this.View.Property(p => p.EntityType)
                .UseDropDownEditor(() =>
                {
                    // Keys are qualified type names, the same form ModuleEditViewBehavior compares
                    // against when matching a built-in module.
                    IDictionary<string, string> dic = new Dictionary<string, string>();
                    CommonModel.Entities.EnsureAllLoaded();
                    foreach (var item in CommonModel.Entities)
                    {
                        // Dictionary.Add throws on a duplicate key, so two entities with the same
                        // qualified name would raise here. The label attribute's text is used when
                        // present, otherwise the type's full name.
                        dic.Add(item.EntityType.GetQualifiedName(), item.EntityType.GetSingleAttribute<CYVIVO.ObjectModel.LabelAttribute>()?.Label ?? item.EntityType.FullName);
                    }
                    return dic;
                });
            this.View.Property(p => p.ViewGroup)
                .UseDynamicEditor(editor =>
                {
                    // ValueMember and DisplayMember both read the group name, so the stored
                    // ViewGroup value is the same string that is shown.
                    ComboBoxEdit comboBoxEdit = new ComboBoxEdit
                    {
                        ValueMember = "Key",
                        DisplayMember = "Value"
                    };
                    // EditValue is bound to the property path of this editor's metadata, tying the
                    // combo box to the ViewGroup value.
                    comboBoxEdit.SetBinding(BaseEdit.EditValueProperty, editor.Meta.DisplayPath());
                    // The HashSet starts with the default groups and absorbs extension groups, so
                    // a group named by several views appears once.
                    var groups = new HashSet<string>(ViewConfig.DefaultViewGroups);
                    foreach (var viewGroup in ViewConfig.DefaultViewGroups)
                    {
                        // For each default group, a module view of the current object's type is
                        // created only to read its ExtendsionViewGroups.
                        var view = Views.CreateView(editor.Context.CurrentObject.GetType(),viewGroup,null,BlockConfigType.Module);
                        foreach (var view2 in view.ExtendsionViewGroups)
                        {
                            groups.Add(view2);
                        }
                    }
                    foreach (var item in groups)
                    {
                        comboBoxEdit.Items.Add(new { Key = item, Value = item });
                    }
                    return comboBoxEdit;
                });
            this.View.Property(p => p.Template)
                .UseDropDownEditor(() =>
                {
                    IDictionary<string,string> dic = new Dictionary<string, string>();
                    // Only assemblies of modules whose instance is a UIModule are scanned, and
                    // their types are read through GetTypesSafely.
                    foreach (var type in ClientRuntime.GetAllModules()
                        .Where(f=>f.Instance is UIModule)
                        .SelectMany(f=>f.Assembly.GetTypesSafely())
                        .Where(f=>typeof(UITemplate).IsAssignableFrom(f) && !f.IsGenericType && !f.IsAbstract && f.IsPublic))
                    {
                        var targetTypeAttribute= type.GetSingleAttribute<DevExpress.Mvvm.UI.Interactivity.TargetTypeAttribute>();
                        // A type carrying a TargetType attribute is listed only when the attribute
                        // points back at the type itself; types without the attribute are listed
                        // whenever they pass the filter above.
                        if(targetTypeAttribute==null||targetTypeAttribute.TargetType == type)
                            dic.Add(type.GetQualifiedName(), type.GetSingleAttribute<CYVIVO.ObjectModel.LabelAttribute>()?.Label??type.FullName);
                    }
                    return dic;
                });
            this.View.Property(p => p.CustomUi);
            this.View.Property(p => p.AggtBlocksName);
            this.View.Property(p => p.IsFullScreen);
            this.View.Property(p => p.TryAutoLoadData);
            this.View.Property(p => p.IsOnlyAdmin);
            this.View.ChildrenProperty(p => p.CustomOperationList);
        }

        /// <summary>
        /// The details view repeats the list fields without custom editors, without the behaviour
        /// and without IsOnlyAdmin.
        /// </summary>
        protected override void ConfigDetailsView()
        {
            this.View.Property(p => p.IsOverride).Readonly();
            this.View.Property(p => p.Key);
            this.View.Property(p => p.Name);
            this.View.Property(p => p.EntityType);
            this.View.Property(p => p.ViewGroup);
            this.View.Property(p => p.Template);
            this.View.Property(p => p.CustomUi);
            this.View.Property(p => p.AggtBlocksName);
            this.View.Property(p => p.IsFullScreen);
            this.View.Property(p => p.TryAutoLoadData);
            this.View.ChildrenProperty(p => p.CustomOperationList);
        }

        /// <summary>
        /// Queries can filter on the override flag, key, name and entity type.
        /// </summary>
        protected override void ConfigQueryView()
        {
            this.View.Property(p => p.IsOverride);
            this.View.Property(p => p.Key);
            this.View.Property(p => p.Name);
            this.View.Property(p => p.EntityType);
        }
    }
}
