/*
 * Tells whether an inspection item is judged pass/fail or measured against limits. Only
 * Quantitative (0), Qualitative (1) and ChangeDate (4) are distinct values. Every other member is
 * an alias of one of the first two, so parsing any alias name yields the same value.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.Defects.InspectionItems
{
    /// <summary>
    /// 检验标识：定性项目判合格与否，定量项目录入测量值并与规格上下限比较。
    /// </summary>
    public enum CheckTag
    {
        // 045 的抽检、巡检单以 0 取录入测量值的（定量）项目
        [Label("定量")]
        Quantitative = 0,
        [Label("定性")]
        Qualitative = 1,

        /// <summary>
        /// Aliases carry no Label, so display names come only from the three labelled members. A
        /// new distinct value needs a number other than 0, 1 and 4.
        /// </summary>
        定性 = Qualitative, 属性 = Qualitative, 记数 = Qualitative,
        QualitativeCheck = Qualitative, Attribute = Qualitative, Attributes = Qualitative, AttributiveInspect = Qualitative,
        Unquantitative = Qualitative, CheckDefect = Qualitative,
        定量 = Quantitative,
        QuantitativeCheck = Quantitative, Measure = Quantitative, Measurable = Quantitative, Variables = Quantitative,
        Var = Quantitative, CheckValue = Quantitative, Numberic = Quantitative, IsQuantitative = Quantitative,
        // 打印时在抽样方案后接检验值列的项目（各单据打印写法不同）
        Required = Quantitative, Materiality = Quantitative, CheckAQLRE = Quantitative, InspectionItem = Quantitative,
        // 录入测试值的项目
        UsualItem = Quantitative, Key = Quantitative, NeedChecked = Quantitative, CheckSchedule = Quantitative, Range = Quantitative,
        Out = Quantitative, IndividualCheck = Quantitative, Quantity = Quantitative, MeasuredValue = Quantitative,
        // 不录入测试值的项目
        Text = Qualitative, Whether = Qualitative, GeneralParam = Qualitative, DefectItem = Qualitative, Macro = Qualitative,
        Apearance = Qualitative, NeedNotChecked = Qualitative, Count = Qualitative, In = Qualitative, DetectBox = Qualitative,
        NotInspect = Qualitative, Optional = Qualitative,
        // 巡检单提交不要求样本值的项目（来料检验单的同一规则跳过的也是定性项目）
        CheckReMedial = Qualitative,

        // 检验单 API 只为多点记录的项目写入样本值，即录入测量值的定量项目
        MultiplePoints = Quantitative,
        /// <summary>
        /// ChangeDate has its own value, 4, and belongs to neither group, so a test for
        /// Quantitative or Qualitative matches neither.
        /// </summary>
        [Label("变更日期")]
        ChangeDate = 4,

    }
}
