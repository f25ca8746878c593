using CYVIVO.Common.Configs.CommonConfigs;
using System.ComponentModel;

namespace CYVIVO.PQC.Configs
{
    /// <summary>
    /// 新批次号生成规则
    /// </summary>
    [DisplayName("新批次号生成规则")]
    [Description("新批次号生成规则")]
    public class LotConfig : NoConfig
    {
    }
}
