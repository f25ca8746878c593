using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace CYVIVO.Core.Interfases.Datas
{
    /// <summary>
    /// SCADA数据实体基类
    /// </summary>
    [Serializable]
    public class ScadaBaseReturn
    {
        /// <summary>
        /// 是否成功
        /// </summary>
        public bool Status { get; set; }

        /// <summary>
        /// 返回信息
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Tag点列表
        /// </summary>
        public List<TagList> TagList { get; set; } = new List<TagList>();
    }
}
