/*
 * Keeps one last-update time per interface code in InterfaceTimestamp rows. Reading returns
 * DateTime.MinValue when no row exists. Updating creates the row on first use and overwrites it
 * afterwards.
 */
using System;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.ERPInterface.Common.Logs;

namespace CYVIVO.ERPInterface.Common.Helper
{
    /// <summary>
    /// 接口时间戳控制器：读取与更新各接口的最后更新时间
    /// </summary>
    public class InterfaceTimestampController : DomainController
    {
        /// <summary>
        /// 取接口的最后更新时间；从未下载过时为 DateTime.MinValue（全量下载）
        /// </summary>
        public virtual DateTime GetLastUpdateDate(string code, string name = null)
        {
            // The lookup matches by code only.
            var timestamp = Query<InterfaceTimestamp>().Where(p => p.Code == code).FirstOrDefault();
            return timestamp?.LastUpdateDate ?? DateTime.MinValue;
        }

        /// <summary>
        /// 更新接口的最后更新时间，没有记录时新建
        /// </summary>
        public virtual void UpdateInterfaceTimestamp(string code, string name, DateTime lastUpdateDate)
        {
            var timestamp = Query<InterfaceTimestamp>().Where(p => p.Code == code).FirstOrDefault();
            if (timestamp == null)
            {
                timestamp = new InterfaceTimestamp { Code = code };
            }
            // An empty name keeps the stored name; a new row then has no name.
            if (!string.IsNullOrEmpty(name)) timestamp.Name = name;
            timestamp.LastUpdateDate = lastUpdateDate;
            RF.Save(timestamp);
        }
    }
}
