/*
 * Lets a user pick an entry of one configured catalog type, storing its Code and showing its Name.
 * CreateEditSettingsCore builds CatalogSettings, and when those settings are applied to a
 * CatalogControl, AssignToEdit hooks its DataContextChanged and EditValueChanged events. A
 * data-context change records the bound entity in Source, tags the control with its id, fills its
 * items and applies read-only rules; an edit-value change writes the value back to Source. Code
 * lookups use a lazily loaded list that GetCatalog grows on misses.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Data;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.MetaModel.View;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.Wpf;
using CYVIVO.Wpf.Editors;
using CYVIVO.Wpf.Controls;
using DevExpress.Xpf.Grid.LookUp;
using CYVIVO.Common.Catalogs;

namespace CYVIVO.Wpf.Common.Catalogs
{
    public class CatalogEditor : BaseEditor<CatalogEditorConfig>
    {
        public const string EditorName = "CatalogEditor";

        protected override BaseEditSettings CreateEditSettingsCore()
        {
            // An empty or null CatalogType stops editor creation with a localized
            // ValidationException.
            if (Config.CatalogType.IsNullOrEmpty())
            {
                throw new ValidationException("未设置快码类型".L10N());
            }

            var settings = new CatalogSettings();
            // The back reference lets display text resolve through this editor's catalog cache,
            // and the action wires each created control to this editor.
            settings.CatalogEditor = this;
            settings.AssignToEditAction = AssignToEdit;
            settings.DisplayMember = Catalog.NameProperty.Name;
            settings.ValueMember = Catalog.CodeProperty.Name;
            settings.IsTextEditable = true;
            settings.AllowNullInput = true;
            settings.IsPopupAutoWidth = false;
            return settings;
        }

        private CatalogControl CatalogControl
        {
            get;
            set;
        }

        private Entity Source
        {
            get;
            set;
        }

        private EntityList<Catalog> _values;
        /// <summary>
        /// Fetched once per editor for Config.CatalogType on first access; GetCatalog appends to
        /// this same list.
        /// </summary>
        private EntityList<Catalog> Values
        {
            get
            {
                if (_values == null)
                { 
                    _values = AppRuntime.Service.Resolve<CatalogController>().GetCatalogList(Config.CatalogType);
                }
                return _values;
            }
        }

        public Catalog GetCatalog(string catalogCode)
        {
            Catalog catalog = Values.FirstOrDefault(p => Equals(p.Code, catalogCode));
            if (catalog != null)
            {
                return catalog;
            }
            else
            {
                // On a miss the controller is asked for that one code; if it has none, a
                // placeholder uses the code as both Name and Code, so an unknown "X9" displays as
                // "X9". The result is cached, so the next lookup of that code skips the
                // controller.
                catalog = AppRuntime.Service.Resolve<CatalogController>().GetCatalog(Config.CatalogType, catalogCode);
                if (catalog == null)
                {
                    catalog = new Catalog { Name = catalogCode, Code = catalogCode };
                }
                Values.Add(catalog);
                return catalog;
            }
        }

        private class CatalogSettings : LookUpEditSettings
        {
            static CatalogSettings()
            {
                // Registers the control and settings pair once with the DevExpress provider;
                // optimized requests get a lightweight InplaceBaseEdit, others a full
                // CatalogControl.
                EditorSettingsProvider.Default.RegisterUserEditor2(typeof(CatalogControl),
                    typeof(CatalogSettings),
                    delegate (bool optimized)
                    {
                        if (optimized)
                            return new InplaceBaseEdit();
                        return new CatalogControl();
                    },
                    () => new CatalogSettings());
            }

            public CatalogEditor CatalogEditor
            {
                get;
                set;
            }

            public override string GetDisplayText(object editValue, bool applyFormatting)
            {
                // Non-empty values show the catalog Name, which may call the controller and cache
                // a placeholder; null or empty values use the base text.
                if (editValue != null && !editValue.ToString().IsNullOrEmpty())
                {
                    var catalog = CatalogEditor.GetCatalog(editValue.ToString());
                    return catalog?.Name;
                }
                return base.GetDisplayText(editValue, applyFormatting);
            }

            public Action<CatalogControl> AssignToEditAction
            {
                get;
                set;
            }

            protected override void AssignToEditCore(IBaseEdit edit)
            {
                base.AssignToEditCore(edit);
                var lookUp = edit as CatalogControl;
                // Other edits, such as the optimized InplaceBaseEdit, keep only the base settings.
                if (lookUp == null) return;
                AssignToEditAction(lookUp);
            }
        }

        private void AssignToEdit(CatalogControl catalogControl)
        {
            // Removing before adding keeps each handler attached at most once per control.
            if (CatalogControl != catalogControl)
            {
                this.CatalogControl = catalogControl;
                CatalogControl.DataContextChanged -= OnLookUpDataContextChanged;
                CatalogControl.DataContextChanged += OnLookUpDataContextChanged;

                CatalogControl.EditValueChanged -= OnLookUpEditValueChanged;
                CatalogControl.EditValueChanged += OnLookUpEditValueChanged;
            }
        }

        private void OnLookUpEditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            if (Source == null) return;
            if ((object)Source is CriteriaQuery)
            {
                var criteriaQuery = (object)Source as CriteriaQuery;
                // Empty text clears the criterion to null rather than storing an empty string.
                if (e.NewValue != null && !e.NewValue.ToString().IsNullOrEmpty())
                {
                    criteriaQuery[Meta.PropertyMeta.Name] = e.NewValue;
                }
                else
                {
                    criteriaQuery[Meta.PropertyMeta.Name] = null;
                }
                return;
            }
            // Tag holds the id of the entity the control was last bound to; compared as strings, a
            // mismatch means the change is not written to Source.
            if (Source.GetId()?.ToString() == (sender as CatalogControl).Tag?.ToString())
            {
                Source.SetProperty(Meta.PropertyMeta.ManagedProperty, e.NewValue);
            }
        }

        private void OnLookUpDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // In a grid the data context is cell data whose row is the entity, in a form the
            // entity itself; anything else leaves Source null.
            Entity rowData = (e.NewValue as DevExpress.Xpf.Grid.EditGridCellData)?.RowData.Row as Entity ?? e.NewValue as Entity;
            Source = rowData;
            (sender as CatalogControl).Tag = Source?.GetId();
            string catalogCode = Source?.GetProperty(Meta?.PropertyMeta.ManagedProperty) as string;
            if(catalogCode!=null)
            {
                // When the entity already has a code, a one-item source with that catalog is set
                // and the code selected before the full list for the type replaces it below.
                CatalogControl.ItemsSource = new System.Collections.Generic.List<Catalog> { GetCatalog(catalogCode) };
                CatalogControl.EditValue = catalogCode;
            }
            CatalogControl.ItemsSource = AppRuntime.Service.Resolve<CatalogController>().GetCatalogList(Config.CatalogType);
            SetReadOnly(CatalogControl, Source);
        }

        protected override FrameworkElement CreateEditingElement()
        {
            var edit = base.CreateEditingElement();
            (edit as BaseEdit)?.EditValueType = null;
            return edit;
        }

        private void SetValueBinding(CatalogControl maskEdit, Entity source)
        {
            var valueBinding = new Binding(Catalog.CodeProperty.Name);
            valueBinding.Mode = BindingMode.OneWay;
            valueBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            valueBinding.Source = source;
            valueBinding.ValidationRules.Add(EntityValidationRule.Instance);
            maskEdit.SetBinding(BaseEdit.EditValueProperty, valueBinding);
        }

        private void SetReadOnly(CatalogControl catalogControl, Entity source)
        {
            if (Meta.IsReadonly)
            {
                // A ReadonlyProperty binding set below replaces this local value, so that property
                // takes precedence over IsReadonly.
                CatalogControl.SetValue(UIElement.IsEnabledProperty, false);
            }
            if (Meta.ReadonlyProperty != null)
            {
                var readOnlyBinding = new Binding(Meta.ReadonlyProperty.Name);
                readOnlyBinding.Mode = BindingMode.OneWay;
                readOnlyBinding.Source = source;
                // Inverted because the source means read-only while the target is IsEnabled.
                readOnlyBinding.Converter = new DevExpress.Xpf.Core.BoolInverseConverter();
                CatalogControl.SetBinding(UIElement.IsEnabledProperty, readOnlyBinding);
            }
            else if (Meta.ReadonlyIndicator != null)
            {
                // Evaluated once against the source; it is re-evaluated only when the data context
                // changes again.
                CatalogControl.IsEnabled = !Meta.ReadonlyIndicator(source);
            }
        }
    }
}
