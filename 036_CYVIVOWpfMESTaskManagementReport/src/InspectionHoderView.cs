/*
 * Carries data between the serial listener and the parser. InspectionDeviceFrameEventArgs holds
 * one raw frame as the listener raises it. InspectionDeviceMessage holds the parser's result: a
 * device type, a declared count and a list of values.
 */
using System;
using System.Collections.Generic;

namespace CYVIVO.Wpf.MES.TaskManagement.Reports
{


    #region 设备消息解析

    /// <summary>
    /// 检测仪器报文解析结果。
    /// 报文格式：设备类型;数据项数量;检测值1;检测值2;...;检测值N
    /// </summary>
    public class InspectionDeviceMessage
    {
        /// <summary>设备类型（报文首段，原样透传）</summary>
        public string DeviceType { get; set; }

        /// <summary>报文声明的数据项数量（第二段转整数的结果）</summary>
        public int DeclaredCount { get; set; }

        /// <summary>检测值列表</summary>
        public List<decimal> Values { get; set; }
    }

    #endregion

    #region 设备串口监听（通用基础设施）

    /// <summary>
    /// 串口收到一帧后的事件参数（来源无关的纯数据）
    /// </summary>
    public class InspectionDeviceFrameEventArgs : EventArgs
    {
        public InspectionDeviceFrameEventArgs(string frame)
        {
            // The listener passes frames already trimmed of line breaks, spaces and null
            // characters, and never empty.
            this.Frame = frame;
        }

        /// <summary>设备原始发送的一帧文本数据</summary>
        public string Frame { get; private set; }
    }

    #endregion
}
