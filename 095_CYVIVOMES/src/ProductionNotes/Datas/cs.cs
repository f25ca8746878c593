/*
 * A serializable generic wrapper for one codes value, set by the constructor or property; the
 * empty constructor allows creating it unset.
 */
using System;

namespace CYVIVO.MES.ProductionNotes.Datas
{
    /// <summary>
    /// SCADA 接口请求参数：设备编码（多个以逗号分隔）
    /// </summary>
    [Serializable]
    public class cs<T>
    {
        public cs() { }

        public cs(T codes)
        {
            this.codes = codes;
        }

        /// <summary>
        /// 设备编码
        /// </summary>
        public T codes { get; set; }
    }
}
