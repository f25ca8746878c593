using System;
using System.ComponentModel.DataAnnotations;

namespace CYVIVO.Core.Interfases.Datas
{
    /// <summary>
    /// 扣料大类报工
    /// </summary>
    [Serializable]
    public class DeductItemInfo
    {
        /// <summary>
        /// 累计合格自动进站数
        /// </summary>
        public decimal comTotal1 { get; set; }

        /// <summary>
        /// 累计合格手动进站数
        /// </summary>
        public decimal comTotal2 { get; set; }

        /// <summary>
        /// 累计不合格数
        /// </summary>
        public decimal comTotal3 { get; set; }

        /// <summary>
        /// 生产异常数量
        /// </summary>
        public decimal comTotal4 { get; set; }

        /// <summary>
        /// 不合格墙上删除数量（免检和工艺管控）
        /// </summary>
        public decimal comTotal7 { get; set; }

        /// <summary>
        /// 虚拟拆分数量
        /// </summary>
        public decimal comTotal8 { get; set; }

        /// <summary>
        /// 设备编码
        /// </summary>
        public string assetCode { get; set; }

        /// <summary>
        /// 作业编码
        /// </summary>
        public string workOrder { get; set; }
    }
}
