/*
 * Supplies the default for the spinneret replacement-time warning setting, with GaoMiHour and
 * PuTongHour both starting at 0. One shared default instance is returned on each read.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using System.ComponentModel;
namespace CYVIVO.MES.SilkWorkOrders.Configs
{
    [DisplayName("喷丝板更换时间预警配置")]
    [Description("喷丝板更换时间预警配置")]
    public class QsWarnAlertConfig : ModuleConfig<QsWarnAlertConfigValue>
    {
        public override QsWarnAlertConfigValue DefaultValue
        {
            get { return defaultValue; }
        }
        private readonly QsWarnAlertConfigValue defaultValue = new QsWarnAlertConfigValue()
        {
            GaoMiHour = 0,
            PuTongHour = 0,
        };
    }
}
