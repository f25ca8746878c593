/*
 * Codes for an on-duty record: the department, the work site and the kind of user. Member names
 * are written in Chinese to match their labels.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.OnWorkRecords
{
    /// <summary>
    /// 上岗部门
    /// </summary>
    public enum OnWorkProductDepart
    {
        [Label("草坪")]
        草坪 = 0,
        [Label("草丝")]
        草丝 = 1,
        [Label("原料")]
        原料 = 2,
        [Label("质量")]
        质量 = 3,
        [Label("仓储")]
        仓储 = 4,
        [Label("计划")]
        计划 = 5,
        [Label("工艺")]
        工艺 = 6,
        [Label("设备")]
        设备 = 7
    }

    /// <summary>
    /// 上班局点
    /// </summary>
    public enum OnWorkRecordEnum
    {
        /// <summary>
        /// Site values are fixed numbers, 1610 and 1010, rather than a count from zero. Stored
        /// records hold these numbers, so they have to stay as written.
        /// </summary>
        [Label("工业园")]
        工业园 = 1610,

        [Label("施河")]
        施河 = 1010
    }

    /// <summary>
    /// 用户类型
    /// </summary>
    public enum OnWorkUserType
    {
        [Label("办公室")]
        办公室 = 0,

        [Label("车间一线")]
        车间一线 = 1
    }

}
