using System;
using System.Collections.Generic;

namespace CYVIVO.ERPInterface.K3.Data
{
    /// <summary>
    /// 追溯码处理后回传服务器、接口参数类
    /// </summary>
 
   
    [Serializable]
    public class SecurityHttpPost
    {
        /// <summary>
        /// 总条数
        /// </summary>
        public int total { get; set; }
        /// <summary>
        /// 追溯码集合
        /// </summary>
        public List<RowsItem> rows { get; set; }
    }
    /// <summary>
    /// One trace-code row returned in SecurityHttpPost.rows. Property names must match the reply
    /// keys.
    /// </summary>
    public class RowsItem
    {
        /// <summary>
        /// 主机码
        /// </summary>
        public string HostCodeStr { get; set; }
        /// <summary>
        /// 厂商码
        /// </summary>
        public string HandleCodeStr { get; set; }
        /// <summary>
        /// 厂商码(B)
        /// </summary>
        public string HandleCodeStrB { get; set; }
        /// <summary>
        /// 隐藏码
        /// </summary>
        public string HideCode { get; set; }
        /// <summary>
        /// 统一码A
        /// </summary>
        public string UnionCodeA { get; set; }
        /// <summary>
        /// 统一码B
        /// </summary>
        public string UnionCodeB { get; set; }
        /// <summary>
        /// 统一码C
        /// </summary>
        public string UnionCodeC { get; set; }
        /// <summary>
        /// 入库单号
        /// </summary>
        public string PutCodeNum { get; set; }
        /// <summary>
        /// 关联时间
        /// </summary>
        public string UnionTime { get; set; }
        /// <summary>
        /// 部门名称
        /// </summary>
        public string DepartMentName { get; set; }
        /// <summary>
        /// 产品名称
        /// </summary>
        public string ProdName { get; set; }
        /// <summary>
        /// 型号类型
        /// </summary>
        public string ModelTypeName { get; set; }
        /// <summary>
        /// 语言类型
        /// </summary>
        public string LanguageTypeName { get; set; }
        /// <summary>
        /// 追溯关联编号
        /// </summary>
        public string DataUnionID { get; set; }
    }
}
