/*
 * Defines the config for whether return-material orders need an audit. Its default is a
 * RetAsnAuditConfigValue built with the parameterless constructor, so the initial settings are
 * whatever that constructor sets.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System.ComponentModel;

namespace CYVIVO.WMS.Receipt.Configs
{
    #region RetAsnAudit
    [DisplayName("退料单是否审核")]
    [Description("退料单是否审核")]
    public class RetAsnAuditConfig : ModuleConfig<RetAsnAuditConfigValue>
    {
        /// <summary>
        /// No fields are set here. The object is created once per config instance and returned by
        /// every DefaultValue read.
        /// </summary>
        private readonly RetAsnAuditConfigValue defaultValue = new RetAsnAuditConfigValue();
        public override RetAsnAuditConfigValue DefaultValue
        {
            get { return defaultValue; }
        }
    }
    #endregion
}
