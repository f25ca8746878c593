/*
 * Hooks document saves at two points. Before submit, an inserted document whose name matches an
 * existing module config is rejected when the current organization differs from the document's
 * source organization. Inserts and updates then stamp the current organization, fill a missing
 * Uuid and copy the newest layout revision onto the document. After submit, the matching module
 * config (the menu entry) is found by key, then by display URL, or created. Inserts and updates
 * rewrite its fields from the document, deletes mark it deleted, and it is saved only when dirty.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Mda.Metadatas.Modules;
using CYVIVO.ObjectModel;
using System;
using System.ComponentModel;

namespace CYVIVO.ReportServerCore.Documents.Events
{
    /// <summary>
    /// 提交前事件。
    /// </summary>
    [DisplayName("提交前触发")]
    [Description("提交前触发")]
    public class DocumentOnSubmitEvent : OnSubmitting<DocumentBase>
    {
        /// <summary>
        /// 当用户提交实体之前触发的操作
        /// </summary>
        /// <param name="entity">文档</param>
        /// <param name="e">事件参数</param>
        protected override void Invoke(DocumentBase entity, EntitySubmittingEventArgs e)
        {
            // A non-null result means a module config already carries this document's name.
            var moduleConfig = AppRuntime.Service.Resolve<ModuleConfigController>().GetModuleConfigByName(entity.Name);
            switch (e.Action)
            {
                case SubmitAction.Insert:
                    if (moduleConfig != null)
                    {
                        // A name clash is tolerated only when the current organization equals the
                        // document's source organization; otherwise the insert stops with a
                        // localized validation error that names the document.
                        if (AppRuntime.InvOrg != entity.SourceInvOrgId)
                        {
                            throw new ValidationException("名称:[{0}]与菜单名称相同请重命名".FormatArgs(entity.Name).L10N());
                        }

                    }
                    //插入
                    InsertAction(entity);
                    break;
                case SubmitAction.Update:
                    //更新
                    UpdateAction(entity);
                    break;
                // Delete shares the default branch, so deletions are neither checked nor stamped
                // before submit.
                case SubmitAction.Delete:
                default:
                    break;
            }
        }

        /// <summary>
        /// 插入前事件处理
        /// </summary>
        /// <param name="entity">实体信息</param>
        private void InsertAction(DocumentBase entity)
        {
            SetEntityPropertyValue(entity);
        }

        /// <summary>
        /// 更新前事件处理
        /// </summary>
        /// <param name="entity">实体信息</param>
        private void UpdateAction(DocumentBase entity)
        {
            SetEntityPropertyValue(entity);
        }

        /// <summary>
        /// 实体中属性赋值
        /// </summary>
        /// <param name="entity">实体</param>
        private void SetEntityPropertyValue(DocumentBase entity)
        {
            // The organization is overwritten on every insert and update, so the organization of
            // the saving context replaces any value set earlier.
            entity.InvOrgId = AppRuntime.InvOrg;
            // A Uuid is generated only when blank, so an existing identifier survives updates; the
            // "N" format yields 32 hex digits with no hyphens.
            if (string.IsNullOrWhiteSpace(entity.Uuid))
            {
                entity.Uuid = Guid.NewGuid().ToString("N");
            }
            // Copying the latest revision's store mode, content, preview and version keeps the
            // document's own layout fields equal to its newest LayoutRevision; with no revision,
            // the current values stay.
            var lastLayout = entity.LastLayout;
            if (lastLayout != null)
            {
                entity.LayoutStoreMode = lastLayout.LayoutStoreMode;
                entity.LayoutContent = lastLayout.Content;
                entity.PreviewBytes = lastLayout.PreviewBytes;
                entity.LayoutVersion = lastLayout.Version;
            }
        }
    }

    /// <summary>
    /// 文档后置事件
    /// </summary>
    [DisplayName("文档同步模块")]
    [Description("用户操作文档定义提交后，同步数据至模块定义(为菜单服务)")]
    public class DocumentOnSubmitted : OnSubmitted<DocumentBase>
    {
        /// <summary>
        /// Resolved once when the handler instance is constructed and reused by every Invoke call
        /// on it.
        /// </summary>
        protected ModuleConfigController moduleConfigController = AppRuntime.Service.Resolve<ModuleConfigController>();

        protected override void Invoke(DocumentBase entity, EntitySubmittedEventArgs e)
        {
            // The menu key is the label prefix plus the document name, so renaming a document
            // makes a new key; the entry made under the former name is found by the document's
            // url and takes the new key.
            var moduleKey = "{0}{1}".FormatArgs(DocumentController.ModuleKeyLabel, entity.Name);
            var config = moduleConfigController.GetModuleConfig(moduleKey) ?? GetDocumentModuleConfig(entity) ?? CreateModuleConfig(moduleKey);

            if ((e.Action == SubmitAction.Insert || e.Action == SubmitAction.Update))
            {
                config.Key = moduleKey;
                config.Platform = Common.Platform.Platform.Web;
                config.IsInside = false;
                config.Label = entity.Name;
                config.EntityType = entity.EntityType;
                var customUrl = "/Modules/Reports/Display/{0}".FormatArgs(entity.Id);
                config.CustomUrl = "http://#domainName#{0}".FormatArgs(customUrl);
            }
            else if (e.Action == SubmitAction.Delete)
            {
                // Removal is expressed by setting the persistence status, which the save below
                // carries out.
                config.PersistenceStatus = PersistenceStatus.Deleted;
            }

            // The save is skipped when nothing changed, so resubmitting an unchanged document
            // writes nothing to the module configuration.
            if (config.IsDirty)
            {
                RepositoryFactory.Save(config);
            }
        }

        /// <summary>
        /// Fallback lookup by display URL. The URL is built from the document id, so it stays the
        /// same across renames. The text must match the URL that Invoke writes, character for
        /// character, or the old entry is not found.
        /// </summary>
        private Mda.Metadatas.Modules.ModuleConfig GetDocumentModuleConfig(DocumentBase entity)
        {
            var customUrl = "http://#domainName#/Modules/Reports/Display/{0}".FormatArgs(entity.Id);
            return DB.Query<Mda.Metadatas.Modules.ModuleConfig>().Where(p => p.CustomUrl == customUrl).FirstOrDefault();
        }

        /// <summary>
        /// Last resort when neither key nor URL matched; GenerateId gives the new config its
        /// identifier before Invoke fills in the fields and saves it.
        /// </summary>
        private Mda.Metadatas.Modules.ModuleConfig CreateModuleConfig(string moduleKey)
        {
            var config = new Mda.Metadatas.Modules.ModuleConfig { Key = moduleKey };
            config.GenerateId();
            return config;
        }
    }
}
