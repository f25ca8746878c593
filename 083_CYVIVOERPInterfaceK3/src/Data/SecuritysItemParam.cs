using System;
using System.Collections.Generic;
using CYVIVO.Services;
using CYVIVO.ERPInterface.Common.Helper;
using CYVIVO.Common;
using CYVIVO.ERPInterface.Common.Datas;

namespace CYVIVO.ERPInterface.K3.Data
{
    /// <summary>
    /// 型号请求返回数据
    /// </summary>
    [Serializable]
    public class SecurityItemParam
    {
        /// <summary>
        /// 总条数
        /// </summary>
        public decimal total { get; set; }
        /// <summary>
        /// 型号集合
        /// </summary>
        public List<SecurityItemData> rows { get; set; }
    }

    /// <summary>
    /// 型号数据
    /// </summary>
    [Serializable]
    public class SecurityItemData
    {
        /// <summary>
        /// 型号编码
        /// </summary>
        public string ModelTypeID { get; set; }
        /// <summary>
        /// 型号名称
        /// </summary>
        public string ModelTypeName { get; set; }
  
    }
}
