namespace CYVIVO.ControlChart.SpcUtils
{
    /// <summary>
    /// 过程标准差的估计方式
    /// </summary>
    public enum EstimateMode
    {
        /// <summary>按控制图公式由组内极差/标准差估计（R̄/d2、S̄/c4、MR̄/d2）</summary>
        UsingFormula = 0,

        /// <summary>合并（组内）标准差</summary>
        UsingPoolValue = 1,

        /// <summary>全部数据的样本标准差</summary>
        CalStd = 2,
    }
}
