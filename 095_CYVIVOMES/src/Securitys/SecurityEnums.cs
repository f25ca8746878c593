/*
 * Small labelled enums for a request outcome, a machine configuration and an interface language.
 * In RequestResult, 编制 and Failue are aliases with the same numeric values as None and Fail.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.Securitys
{
    public enum RequestResult
    {
        [Label("成功")]
        Success = 0,
        [Label("失败")]
        Fail = 1,
        // 调用方使用的值
        Error = 2,
        [Label("编制")]
        None = 3,
        /// <summary>
        /// An alias, not a new value: casting 3 to RequestResult returns the first matching name,
        /// so 编制 and None compare equal.
        /// </summary>
        编制 = None,
        Failue = Fail,
    }

    public enum MachineConfig
    {
        [Label("正常")]
        Normal = 1,
        [Label("贴牌")]
        Clip = 2,
    }

    public enum LangType
    {
        [Label("英文")]
        English = 1,
        [Label("中文")]
        Chinese = 2,
    }
}
