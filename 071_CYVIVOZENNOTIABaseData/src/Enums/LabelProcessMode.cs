using CYVIVO.ObjectModel;

namespace CYVIVO.ZENNOTIA.BaseData.Enums
{
    /// <summary>
    /// Handling of a faulty label. The values are implicit, 0 through 3 in declaration order, so
    /// inserting or reordering members renumbers them.
    /// </summary>
    public enum LabelProcessMode
    {
        /// <summary>
        /// 返工返修
        /// </summary>
        [Label("返工返修")]
        ReworkRepair,
        /// <summary>
        /// 让步
        /// </summary>
        [Label("让步")]
        PQCConcession,
        /// <summary>
        /// 呆滞
        /// </summary>
        [Label("呆滞")]
        Dead,
        /// <summary>
        /// 报废
        /// </summary>
        [Label("报废")]
        Scrap,
        /// <summary>
        /// 返回业管中心
        /// </summary>
        [Label("返回业管中心")]
        ReturnBP,
        /// <summary>
        /// 降级使用
        /// </summary>
        [Label("降级使用")]
        Demotion,
        // 调用方的别名
        Rework = ReworkRepair, Scrapped = Scrap,
    }
}
