/*
 * Configures the detail log entity. It maps the entity to table SYS_UL_TRANS_LOG_DTL and limits
 * ValidateMessage and ProcessMessage to 4000 characters, both in validation and in column length.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ObjectModel;
using Newtonsoft.Json;

namespace CYVIVO.ERPInterface.Common.K3Logs
{
    internal class SysUploadTransLogDtlConfig : CYVIVO.MetaModel.EntityConfig<SysUploadTransLogDtl>
    {
        protected override void AddValidations(CYVIVO.MetaModel.IValidationDeclarer rules)
        {
            base.AddValidations(rules);
            // These rules use the same 4000 limit as the columns set in ConfigMeta. A longer
            // message is therefore caught by validation.
            rules.AddRule(SysUploadTransLogDtl.ValidateMessageProperty, new StringLengthRangeRule() { Max = 4000 });
            rules.AddRule(SysUploadTransLogDtl.ProcessMessageProperty, new StringLengthRangeRule() { Max = 4000 });
        }

        protected override void ConfigMeta()
        {
            Meta.MapTable("SYS_UL_TRANS_LOG_DTL").MapAllProperties();
            Meta.Property(SysUploadTransLogDtl.ProcessMessageProperty).ColumnMeta.HasLength(4000);
            Meta.Property(SysUploadTransLogDtl.ValidateMessageProperty).ColumnMeta.HasLength(4000);
            //启用影子属性
            Meta.EnablePhantoms();
        }
    }
}
