namespace CYVIVO.EventMessages.QMS.StorageInspections
{
    /// <summary>
    /// 入库报检接口默认实现类
    /// </summary>
    public class DefalitIStorageInspectionInterface : IStorageInspectionInterface
    {
        /// <summary>
        /// 创建入库报检单
        /// </summary>
        /// <param name="data">参数</param>
        /// <returns>报检单主键</returns>
        public double CreateStorageInspection(CreateStorageInspectionParam data)
        {
            // Returns 0 as the key because no inspection bill is created.
            return 0;
        }

        /// <summary>
        /// 删除入库报检单
        /// </summary>
        /// <param name="DeliveryNo">发货通知单编号</param>
        /// <param name="PackingLabelNo">条码</param>
        /// <returns></returns>
        public bool DeleteStorageInspection(string DeliveryNo, string PackingLabelNo)
        {
            // Returns false because nothing is deleted.
            return false;
        }
    }
}
