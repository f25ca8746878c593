/*
 * Reads ScadaDataCollect records by application method, either as one record that also matches a
 * SCADA table name or as a list ordered by table name.
 */
using System;
using CYVIVO.Domain;

namespace CYVIVO.EMS.ScadaDataCollects
{
    /// <summary>
    /// SCADA数采点位
    /// </summary>
    public class ScadaDataCollectController : DomainController
    {
        /// <summary>
        /// 按应用方式与数采表名取数采点位
        /// </summary>
        /// <param name="appMethod">应用方式</param>
        /// <param name="scadaTableName">数采表名</param>
        public virtual ScadaDataCollect GetScadaDataCollectt(AppMethod appMethod, string scadaTableName)
        {
            // Returns null when nothing matches. No ordering is applied, so if several records
            // share the method and table name, which one comes back is not defined.
            return this.Query<ScadaDataCollect>().Where(p => p.AppMethod == appMethod && p.ScadaTableName == scadaTableName).FirstOrDefault();
        }

        /// <summary>
        /// 按应用方式取数采点位，可分页（pagingInfo 为 null 时取全部）
        /// </summary>
        public virtual EntityList<ScadaDataCollect> GetScadaDataCollectt(AppMethod appMethod, PagingInfo pagingInfo)
        {
            // Sorting by ScadaTableName before ToList gives the pages a defined order. The order
            // among records that share a table name is still not fixed.
            return this.Query<ScadaDataCollect>().Where(p => p.AppMethod == appMethod).OrderBy(p => p.ScadaTableName).ToList(pagingInfo);
        }
    }
}
