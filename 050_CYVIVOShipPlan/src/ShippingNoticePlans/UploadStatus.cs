using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace CYVIVO.ShipPlan.ShippingNoticePlans
{
    /// <summary>
    /// 单据上传的状态
    /// </summary>
    public enum UploadStatus : byte
    {
        /// <summary>
        /// 推送成功
        /// </summary>
        Push = 0,

        /// <summary>
        /// 保存成功
        /// </summary>
        Save = 1,

        /// <summary>
        /// 保存并提交成功
        /// </summary>
        Submit = 2,

        /// <summary>
        /// 保存并提交并审核成功
        /// </summary>
        Audit = 3,
    }
}
