/*
 * Input kinds for a pre-production confirmation item, and a retired set of confirming departments.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.PrenatalPreparas.Enums
{
    public enum ConnfirmTypeEnum
    {
        [Label("定量")]
        Quantitative = 0,

        [Label("定性")]
        Qualitative = 1,

        [Label("判断")]
        Determine = 2,

        [Label("日期")]
        Date = 3,

        [Label("文本")]
        Text = 4,

        [Label("有无")]
        YesNo = 5,

        [Label("选择")]
        Choice = 6,
        // 调用方使用的值
        DataTime = 7,
        /// <summary>
        /// This member and the two after it have no Label attribute, like DataTime above, unlike
        /// the labelled members 0 to 6.
        /// </summary>
        TemplatureChoice = 8,
        TextType = 9,
        ValueType = 10,
    }
    
    public enum ConfirmEnterpriseEnum_old
    {
        [Label("保全")]
        Preservation = 0,
        [Label("生产")]
        Production = 1,
        [Label("质检")]
        QualityInspection = 2,
        [Label("工艺")]
        Process = 3
    }

}
