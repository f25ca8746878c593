using System.ComponentModel.DataAnnotations;

namespace CYVIVO.WCS.ProcessInstructs.FinishInstructs
{
    /// <summary>
    /// 验证仓库类型
    /// </summary>
    public enum ValidateWarehouseType
    {
        /// <summary>
        /// From仓库
        /// </summary>
        From = 0,
        /// <summary>
        /// To仓库
        /// </summary>
        To = 1
    }
}
