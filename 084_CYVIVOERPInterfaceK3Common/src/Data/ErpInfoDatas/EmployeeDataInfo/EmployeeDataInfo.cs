/*
 * Types shaping a list reply of staff records: EmployeeDataInfoRest carries the reply state,
 * message, count and timestamp, and its Value list holds one EmployeeDataInfoData per person,
 * which nests a CustomProps with no members and a LangProps holding a single fdName string.
 */
using System.Collections.Generic;

namespace CYVIVO.ERPInterface.K3.Common.Data.ErpInfoDatas.EmployeeDataInfo
{
    /// <summary>
    /// 【WMS】员工基础资料信息
    /// </summary>
    public class EmployeeDataInfoRest
    {
        /// <summary>
        /// Envelope of a list reply; Value holds the staff records of type EmployeeDataInfoData.
        /// </summary>
        public int returnState { get; set; }
        public string message { get; set; }
        /// <summary>
        /// count is kept as a separate int beside Value, and nothing here ties it to the list's
        /// length.
        /// </summary>
        public int count { get; set; }
        public string timeStamp { get; set; }
        public List<EmployeeDataInfoData> Value { get; set; }
    }

    public class EmployeeDataInfoData
    {
        /// <summary>
        /// Every member of this record except the two nested objects is a string, including
        /// flag-like fields such as isAvailable and canLogin.
        /// </summary>
        public string no { get; set; }
        public string isAvailable { get; set; }
        public string docCreator { get; set; }
        public string isExternal { get; set; }
        public string alterTime { get; set; }
        public string hierarchyId { get; set; }
        /// <summary>
        /// CustomProps declares no properties, so this object carries no values.
        /// </summary>
        public CustomProps customProps { get; set; }
        public string sex { get; set; }
        public string lunid { get; set; }
        public string loginNameLower { get; set; }
        public string type { get; set; }
        public string canLogin { get; set; }
        public string password { get; set; }
        public string isBusiness { get; set; }
        public string loginName { get; set; }
        public string name { get; set; }
        public string id { get; set; }
        public LangProps langProps { get; set; }
        public string email { get; set; }
        public string mobileNo { get; set; }

    }
    public class CustomProps
    {
    }

    public class LangProps
    {
        public string fdName { get; set; }
    }


}
