using System;
using System.Collections.Generic;
using CYVIVO.Services;
using CYVIVO.ERPInterface.Common.Helper;
using CYVIVO.Common;
using CYVIVO.ERPInterface.Common.Datas;

namespace CYVIVO.ERPInterface.K3.Data
{
    /// <summary>
    /// 部门请求返回数据
    /// </summary>
    [Serializable]
    public class SecurityDepartmentParam
    {
        /// <summary>
        /// 总条数
        /// </summary>
        public decimal total { get; set; } 
        /// <summary>
        /// 部门集合
        /// </summary>
        public List<SecurityDepartmentData> rows { get; set; }
    }

    /// <summary>
    /// 部门数据
    /// </summary>
    [Serializable]
    public class SecurityDepartmentData
    {
        /// <summary>
        /// 部门ID
        /// </summary>
        public string DepartMentID { get; set; }
        /// <summary>
        /// 部门名称
        /// </summary>
        public string DepartMentName { get; set; }
        /// <summary>
        /// 父节点ID
        /// </summary>
        public string FatherID { get; set; }
       
    }
}
