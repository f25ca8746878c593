/*
 * Binding kinds for a finished upload; 1 records writing the bill number back, and no member has
 * value 2.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// 出库单上传ERP成功后记下的绑定类型（取值同上传方式：0 保存、3 提交）
    /// </summary>
    public enum UploadBindLogType
    {
        [Label("创建")]
        Creator = 0,
        [Label("回写单号")]
        SetBillNo = 1,
        [Label("提交")]
        Submit = 3,
    }
}
