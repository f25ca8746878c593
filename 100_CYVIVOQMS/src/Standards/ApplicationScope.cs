/*
 * Scope of an inspection standard: domestic or export sale, stored as 0 or 1.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.QMS.Standards
{
    /// <summary>
    /// 检验标准适用范围
    /// </summary>
    public enum ApplicationScope
    {
        [Label("内销")]
        Inner = 0,
        [Label("外销")]
        Outer = 1,
    }
}
