using System.ComponentModel;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.Json;
using CYVIVO.Common.Configs.Json.Generic;
using CYVIVO.Customization;
using CYVIVO.Domain;
using CYVIVO.FileCenters;
using CYVIVO.Rbac.Auth;
using CYVIVO.Rbac.Auth.Role;
using CYVIVO.Rbac.Manager;
using CYVIVO.Rbac.Manager.Organitzations;
using CYVIVO.Rbac.Manager.Roles;
using CYVIVO.Rbac.Manager.Users;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Template;
using CYVIVO.WMS.TemplateContent;

namespace CYVIVO.WMS.Shipment.Shipment.OtherOutSO
{
    /// <summary>
    /// 其他出库单报废配置
    /// </summary>
    [DisplayName("其他出库单报废配置")]
    [Description("其他出库单报废配置")]
    public class SoScrapItemConfig : ModuleConfig<SoScrapItemConfigValue>
    {
        /// <summary>
        /// Each read builds a new SoScrapItemConfigValue, so callers never share or change one
        /// default instance.
        /// </summary>
        public override SoScrapItemConfigValue DefaultValue
        {
            get { return new SoScrapItemConfigValue(); }
        }
    }
}
