/*
 * Blocks changes to a processing scheme while any in-warehouse processing uses it. During updates,
 * Validate looks up the inventory processes tied to the scheme's Id. If any are found, it writes a
 * localized message naming the scheme code into the rule's broken description.
 */
using System.ComponentModel;
using System.Linq;
using CYVIVO;
using CYVIVO.Core;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using CYVIVO.LES;
using CYVIVO.MetaModel;
using CYVIVO.Rbac;
using CYVIVO.Resources;
using CYVIVO.Services;
using CYVIVO.WMS;
using CYVIVO.WMS.INV;
using CYVIVO.Warehouses;

namespace CYVIVO.WMS.INV.Process
{
    /// <summary>
    /// 加工方案修改验证规则
    /// </summary>
    [DisplayName("加工方案修改验证规则")]
    [Description("库存加工引用加工方案时不允许修改")]
    public class ProcessSchemeUpdate : EntityRule<ProcessScheme>
    {
        /// <inheritdoc/>
        public ProcessSchemeUpdate()
        {
            // Limits the rule to the Updating status scope, and turns on the data source
            // connection that Validate's lookup relies on.
            this.Scope = EntityStatusScopes.Updating;
            this.ConnectToDataSource = true;
        }
        /// <inheritdoc/>
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var scheme = entity as ProcessScheme;
            // A non-scheme entity or missing args leaves the rule silent.
            if(scheme != null && e != null)
            {
                var associate =AppRuntime.Service.Resolve<InvProcessController>().GetInventoryProcesses(scheme.Id, null);
                if (associate.Any())
                {
                    // Reports the failure; when no process refers to the scheme, BrokenDescription
                    // is left untouched.
                    e.BrokenDescription = StringExtension.L10nFormat("加工方案[{0}]被库内加工引用不允许修改", new object[] { scheme.Code });
                }
            }
        }
    }
}
