/*
 * Pairs a lowest-level count with inbound package data, whose object is created on construction so
 * it starts non-null.
 */
using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.Interfaces.Datas
{
    public class OutPackageNoData
    {
        /// <summary>
        /// 最低层级
        /// </summary>
        public int LowLevelCount { get; set; }

        /// <summary>
        /// 入库托盘数据
        /// </summary>
        public InPackageNoData InPackageNoData { get; set; }=new InPackageNoData();
    }
}
