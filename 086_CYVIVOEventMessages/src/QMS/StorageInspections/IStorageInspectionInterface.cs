using CYVIVO.Services;

namespace CYVIVO.EventMessages.QMS.StorageInspections
{
    /// <summary>
    /// DefalitIStorageInspectionInterface is the fallback implementation.
    /// </summary>
    [Service(FallbackType = typeof(DefalitIStorageInspectionInterface))]
    public interface IStorageInspectionInterface
    {
        /// <summary>
        /// 成品入库
        /// </summary>
        /// <param name="labelSn"></param>
        double CreateStorageInspection(CreateStorageInspectionParam labelSn);

        /// <summary>
        /// 根据送货单号 + 装箱号删除
        /// </summary>
        /// <param name="DeliveryNo"></param>
        /// <param name="PackingLabelNo"></param>
        bool DeleteStorageInspection(string DeliveryNo, string PackingLabelNo);
    }
}
