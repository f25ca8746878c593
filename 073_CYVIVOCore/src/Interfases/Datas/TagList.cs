using System;
using System.ComponentModel.DataAnnotations;

namespace CYVIVO.Core.Interfases.Datas
{
    /// <summary>
    /// SCADA数据实体类
    /// </summary>
    [Serializable]
    public class TagList
    {
        /// <summary>
        /// 变量编码
        /// </summary>
        public string TagID { get; set; }

        /// <summary>
        /// 变量的值
        /// </summary>
        public string Value { get; set; }
    }
}
