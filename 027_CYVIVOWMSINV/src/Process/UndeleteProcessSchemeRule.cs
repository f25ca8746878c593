/*
 * Refuses to delete a processing scheme that in-warehouse processing still references, building on
 * NoReferencedRule. The constructor registers InventoryProcess's scheme-id property as the
 * reference to check. It also supplies a builder for the rejection message.
 */
using System;
using System.ComponentModel;
using CYVIVO;
using CYVIVO.Core;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using CYVIVO.MetaModel;
using CYVIVO.Rbac;
using CYVIVO.Resources;
using CYVIVO.Warehouses;
using CYVIVO.WMS;
using CYVIVO.WMS.INV;

namespace CYVIVO.WMS.INV.Process
{
    /// <summary>
    /// 删除加工方案验证规则
    /// </summary>
    [DisplayName("NoReferencedRule验证规则")]
    [Description("库内加工已经关联加工方案规则，不能删除")]
    public class UndeleteProcessSchemeRule : NoReferencedRule<ProcessScheme>
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public UndeleteProcessSchemeRule()
        {
            this.Properties.Add(InventoryProcess.ProcessSchemeIdProperty);
            this.MessageBuilder = (o, e) =>
            {
                // The builder casts its first argument to ProcessScheme. It fills the localized
                // template with that scheme's code and the referencing entity's label.
                var process = o as ProcessScheme;
                var args = new Object[] { process.Code, "库内加工" };
                var message = StringExtension.L10nFormat("加工方案[{0}]已经被[{1}]引用，不能删除", args);
                return message;
            };
        }
    }
}
