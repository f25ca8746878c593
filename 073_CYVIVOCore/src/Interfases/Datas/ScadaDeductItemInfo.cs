using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace CYVIVO.Core.Interfases.Datas
{
    /// <summary>
    /// 扣料大类报工基类
    /// </summary>
    [Serializable]
    public class ScadaDeductItemInfo
    {
        /// <summary>
        /// 执行状态
        /// </summary>
        public bool Status { get; set; }

        /// <summary>
        /// 错误信息
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// 扣料大类信息
        /// </summary>
        public List<DeductItemInfo> Result { get; set; } = new List<DeductItemInfo>();
    }
}
