using System;
using System.Collections.Generic;

namespace CYVIVO.EventMessages.WCS
{
    /// <summary>
    /// 向WCS发送请求（由WCS接口模块实现；没有时为 stubs/Wcs 的替身，只记日志）
    /// </summary>
    [CYVIVO.Services.Service(FallbackType = typeof(WcsRequestStandIn))]
    public interface IWcsRequest
    {
        /// <summary>
        /// 发送指令
        /// </summary>
        void SendInstruct(InstructData data);

        /// <summary>
        /// 发送取消指令
        /// </summary>
        void SendCancelInstruct(CancelInstructData data);
    }

    /// <summary>
    /// 指令请求
    /// </summary>
    [Serializable]
    public class InstructData
    {
        /// <summary>
        /// 仓库编码
        /// </summary>
        public string WarehouseCode { get; set; }

        /// <summary>
        /// 指令明细
        /// </summary>
        public List<InstructDetailData> Instructs { get; set; } = new List<InstructDetailData>();
    }

    /// <summary>
    /// 指令明细
    /// </summary>
    [Serializable]
    public class InstructDetailData
    {
        /// <summary>
        /// 托盘条码
        /// </summary>
        public string Barcode { get; set; }

        /// <summary>
        /// 优先级
        /// </summary>
        public int Priority { get; set; }

        /// <summary>
        /// 指令类型
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// 起始地址
        /// </summary>
        public string Start_Addr { get; set; }

        /// <summary>
        /// 目标地址
        /// </summary>
        public string Dest_Addr { get; set; }
    }

    /// <summary>
    /// 取消指令请求
    /// </summary>
    [Serializable]
    public class CancelInstructData
    {
        /// <summary>
        /// 仓库编码
        /// </summary>
        public string WarehouseCode { get; set; }

        /// <summary>
        /// 托盘条码
        /// </summary>
        public List<string> Barcode { get; set; }
    }
}
