using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace CYVIVO.Core.Interfases.Datas
{
    /// <summary>
    /// Sap接口返回基类
    /// </summary>
    [Serializable]
    public class SapBaseReturn
    {
        /// <summary>
        /// Sap返回结果
        /// </summary>
        public string RES { get; set; }

        /// <summary>
        /// SAP错误信息
        /// </summary>
        public string MSG { get; set; }
        /// <summary>
        /// 总数
        /// </summary>
        public int TOTALNUM { get; set; }

        /// <summary>
        /// 成功数量
        /// </summary>
        public int SUCCNUM { get; set; }

        /// <summary>
        /// 失败数量
        /// </summary>
        public int FAILNUM { get; set; }

        /// <summary>
        /// Sap明细
        /// </summary>
        public List<DETAILSItem> DETAILS { get; set; } = new List<DETAILSItem>();
    }
}
