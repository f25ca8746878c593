/*
 * Entity configuration for the audit settings. It maps the entity to its table with all
 * properties, widens the auditor column, enables phantoms, and adds a rule that keeps each
 * inspection type unique across settings on add and update.
 */
namespace CYVIVO.QMS.AuditFailedList
{
    using CYVIVO.Domain;
    using CYVIVO.Domain.Validation;
    using CYVIVO.MetaModel;


    /// <summary>
    /// 不合格审核设置 配置信息
    /// </summary>
    internal class FailedListAuditSettingsConfig : EntityConfig<FailedListAuditSettings>
    {
        protected override void AddValidations(IValidationDeclarer rules)
        {
            //同一种检验类型只能有一个不合格审核设置
            rules.AddRule(new NotDuplicateRule()
            {
                Properties = { FailedListAuditSettings.InspecitonTypeProperty },
                MessageBuilder = o =>
                {
                    var entity = o as FailedListAuditSettings;
                    // When the inspection type is empty, the message shows the word for empty in
                    // place of a type label.
                    return "已经存在[检验类型]为{0}的[不合格审核设置]".L10nFormat(entity.InspecitonType.HasValue ? entity.InspecitonType.Value.ToLabel() : "空");
                }
            },
            new RuleMeta()
            {
                Scope = EntityStatusScopes.Add | EntityStatusScopes.Update
            });
        }

        /// <summary>
        /// 配置数据库对应和属性信息
        /// </summary>
        protected override void ConfigMeta()
        {
            Meta.MapTable("QMS_FAILED_AUDIT_SETTINGS")
                .MapAllProperties();

            // Sets the column length to 4000, which is above the 2000 declared on the property
            // itself.
            Meta.Property(FailedListAuditSettings.AuditorsProperty).ColumnMeta.HasLength(4000);

            Meta.EnablePhantoms();
        }
    }
}
