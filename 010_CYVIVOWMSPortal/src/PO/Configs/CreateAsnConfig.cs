/*
 * Defines a module setting that chooses which ASN detail kind is generated. Its default value
 * lives in one instance field and is returned by every DefaultValue read, with delivery details
 * switched on.
 */
using CYVIVO.Domain;
using CYVIVO.Common.Configs;
using System.ComponentModel;

namespace CYVIVO.WMS.Portal.PO.Configs
{
    [DisplayName("创建ASN单的送货明细或收货明细配置")]
    [Description("创建ASN单的送货明细或收货明细配置")]
    public class CreateAsnConfig : ModuleConfig<CreateAsnConfigValue>
    {
        private readonly CreateAsnConfigValue defaultValue = new CreateAsnConfigValue
        {
            CreateAsnDeliveryDtl=true
        };

        public override CreateAsnConfigValue DefaultValue
        {
            get
            {
                return this.defaultValue;
            }
        }
    }
}
