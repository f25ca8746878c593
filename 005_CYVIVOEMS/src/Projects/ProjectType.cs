/*
 * Project kinds: spot check, maintenance and verification, with values spaced by five (0, 5, 10).
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.EMS.Projects
{
    /// <summary>
    /// 项目类型
    /// </summary>
    public enum ProjectType
    {
        [Label("点检")]
        Check = 0,

        [Label("保养")]
        Maintain = 5,

        [Label("校验")]
        Verify = 10
    }
}
