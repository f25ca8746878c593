/*
 * Global setting for whether receipt into stock must check that a UDI is filled in; its value is a
 * ValidationUDIConfigValue.
 */
using System.ComponentModel;
using CYVIVO.Common.Configs;

namespace CYVIVO.WMS.Common.Configs
{
    [DisplayName("入库校验UDI必填")]
    [Description("勾选时入库验证UDI必填")]
    public class ValidationUDIConfig : GlobalConfig<ValidationUDIConfigValue>
    {
        public override ValidationUDIConfigValue DefaultValue
        {
            get
            {
                // A new value object is built on every read.
                return new ValidationUDIConfigValue();
            }
        }
    }
}
