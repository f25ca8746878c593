/*
 * Codes for product feed records: review state, business type and data source.
 */
using CYVIVO.ObjectModel;


namespace CYVIVO.MES.ProductFeedRecords
{
    public enum CheckStateEnum
    {
        [Label("待审核")]
        WaitCheck = 0,

        [Label("已审核")]
        Inspectioned = 1,
    }

    public enum BusinessTypeEnum
    {
        [Label("领料")]
        Picking = 0,

        [Label("退料")]
        Return = 1,
        // 调用方使用的值
        GummedReturn = 2,
        Normal = 3,
        OrderType = 4,
        ProductType = 5,
        Returning = 6,
        // 调用方使用的值
        ProcessType = 7,
    }

    public enum DataSourceEnum
    {
        /// <summary>
        /// DataSourceEnum numbers its members differently from MaterialDeductionEnum. Here
        /// LoadingCollection is 0 and SystemCalculation is 3; there they are 3 and 2. Casting
        /// SystemCalculation (3) from this enum to that one yields LoadingCollection.
        /// </summary>
        [Label("上料采集")]
        LoadingCollection = 0,

        [Label("设备数采")]
        EquDataAcquisition = 1,

        [Label("工单倒扣")]
        ReverseDeduction = 2,
        [Label("系统计算")]
        SystemCalculation = 3,
    }
}
