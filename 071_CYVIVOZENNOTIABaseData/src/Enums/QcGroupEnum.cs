using CYVIVO.ObjectModel;

namespace CYVIVO.ZENNOTIA.BaseData.Enums
{
    /// <summary>
    /// QC小组的枚举
    /// </summary>
    public  enum QcGroupEnum
    {
        /// <summary>
        /// QC小组
        /// </summary>
        [Label("QC小组")]
        QcGroup = 0x02,
    }
}
