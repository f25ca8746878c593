using CYVIVO.EMS.Fittings.Manages;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;


namespace CYVIVO.EMS.Fittings.Repairs
{
    /// <summary>
    /// 配件维修类型
    /// </summary>
    public enum FittingRepairType
    {
        /// <summary>
        /// 修磨
        /// </summary>
        [Label("修磨")]
        Unreceived = 0,
        /// <summary>
        /// 补齿
        /// </summary>
        [Label("补齿")]
        Received = 1
    }
    /// <summary>
    /// 单据状态
    /// </summary>
    public enum BillState
	{
        /// <summary>
        /// 新建
        /// </summary>
        [Label("新建")]
        New = 0,
        /// <summary>
        /// 完成
        /// </summary>
        [Label("已完成")]
        Finished = 1
    }

    /// <summary>
    /// 配件送返状态
    /// </summary>
    public enum DeliveryState
    {
        /// <summary>
        /// 未收货
        /// </summary>
        [Label("未收货")]
        Unreceived = 0,
        /// <summary>
        /// 已收货-正常
        /// </summary>
        [Label("已收货-正常")]
        Normal = 1,
        /// <summary>
        /// 已收货-报废
        /// </summary>
        [Label("已收货-报废")]
        Scrap = 2
    }   

 }
