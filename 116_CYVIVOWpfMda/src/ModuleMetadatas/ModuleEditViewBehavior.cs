/*
 * Watches the entity currently selected in a module-metadata view and, when its EntityType or Key
 * changes, looks for a built-in module that matches. On a match the user is asked whether to
 * override it. Agreeing copies the built-in module's settings and operations into the record and
 * marks it as an override; refusing clears the key and entity type. With no match the override
 * flag is cleared. OnAttach subscribes to selection changes, and each change moves the
 * PropertyChanged subscription onto the newly current entity.
 */
using DevExpress.Mvvm.UI;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Mda.Metadatas.Modules;
using System;
using System.Linq;
using System.ComponentModel;

namespace CYVIVO.Wpf.Mda.ModuleMetadatas
{
    /// <summary>
    /// 模块编辑界面行为
    /// </summary>
    public class ModuleEditViewBehavior : ViewBehavior
    {
        /// <summary>
        /// Entity whose PropertyChanged this behaviour is subscribed to, kept so the handler can be
        /// removed when the selection moves.
        /// </summary>
        private Entity Current;
        /// <summary>
        /// True while the handler writes back into the record, so property changes it causes itself
        /// do not start another lookup.
        /// </summary>
        private bool isChanging;
        protected override void OnAttach()
        {
            this.View.CurrentChanged += View_CurrentChanged;
        }

        /// <summary>
        /// 当前实体改变
        /// </summary>
        private void View_CurrentChanged(object sender, EventArgs e)
        {
            // A null selection returns early and leaves the previous entity's subscription in
            // place.
            if (this.View.Current == null)
            {
                return;
            }
            // Subscribing to the new entity before unsubscribing the old one means that
            // reselecting the same entity still leaves exactly one handler attached.
            this.View.Current.PropertyChanged += Current_PropertyChanged;
            if (this.Current != null)
            {
                this.Current.PropertyChanged -= this.Current_PropertyChanged;
            }
            this.Current = this.View.Current;
        }

        /// <summary>
        /// 覆盖内置模块
        /// </summary>
        private void Current_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only changes to EntityType or Key trigger a lookup, and only when the change did not
            // come from this handler.
            if (!this.isChanging
                && (e.PropertyName == ModuleMetadata.EntityTypeProperty.Name
                    || e.PropertyName == ModuleMetadata.KeyProperty.Name))
            {
                WPFModuleMeta module = null;
                ModuleMetadata moduleMetadata = sender as ModuleMetadata;
                try
                {
                    this.isChanging = true;
                    if (e.PropertyName == ModuleMetadata.EntityTypeProperty.Name)
                    {
                        // An EntityType change matches the first root module whose entity type's
                        // qualified name equals the new string; roots without an entity type are
                        // skipped, and a match that is not a WPFModuleMeta becomes null.
                        module = CommonModel.Modules.Roots.FirstOrDefault(f => f.EntityType != null && f.EntityType.GetQualifiedName() == moduleMetadata.EntityType) as WPFModuleMeta;
                    }
                    else
                    {
                        // A Key change looks the built-in module up by key instead.
                        module = CommonModel.Modules.FindModule(moduleMetadata.Key) as WPFModuleMeta;
                    }
                    if (module != null)
                    {
                        // The prompt text is localized and formatted with the built-in module's
                        // label.
                        if (ClientRuntime.MessageService.AskQuestion("是否覆盖内置模块定义:{0}".L10nFormat(module.Label)))
                        {
                            // Any PropertyChanged raised by these assignments, including for Key
                            // and EntityType, is ignored because isChanging is set.
                            moduleMetadata.Key = module.Key;
                            moduleMetadata.IsOverride = true;
                            moduleMetadata.IsFullScreen = module.IsFullScreen;
                            moduleMetadata.Name = module.Label;
                            moduleMetadata.Template = module.BlocksTemplate?.GetQualifiedName();
                            moduleMetadata.TryAutoLoadData = module.TryAutoLoadData;
                            moduleMetadata.IsOnlyAdmin = module.IsOnlyAdmin;
                            moduleMetadata.ViewGroup = module.ViewGroup;
                            moduleMetadata.AggtBlocksName = module.AggtBlocksName;
                            moduleMetadata.CustomUi = module.AggtBlocksName;
                            moduleMetadata.EntityType = module.EntityType?.GetQualifiedName();
                            // Existing operations are cleared first, so the list ends up holding
                            // exactly the built-in module's operations, each pointing back to this
                            // record.
                            moduleMetadata.CustomOperationList.Clear();
                            foreach (var oper in module.CustomOpertions)
                            {
                                moduleMetadata.CustomOperationList.Add(new ModuleOperationMetadata()
                                {
                                    Key = oper.Name,
                                    Name = oper.Label,
                                    ModuleMetadata = moduleMetadata
                                });
                            }
                        }
                        else
                        {
                            // Declining blanks both lookup fields, discarding the value that
                            // produced the match.
                            moduleMetadata.Key = string.Empty;
                            moduleMetadata.EntityType = null;
                        }
                    }
                    else
                    {
                        // With no matching built-in module the record is no longer marked as an
                        // override.
                        moduleMetadata.IsOverride = false;
                    }
                }
                finally
                {
                    // Reset in finally so an exception from the lookup or prompt cannot leave
                    // every later change ignored.
                    this.isChanging = false;
                }
            }
        }
    }
}
