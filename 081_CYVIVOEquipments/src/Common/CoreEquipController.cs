/*
 * Read-only queries over equipment types and equipment accounts.
 */
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Equipments.EquipAccounts;
using CYVIVO.Equipments.EquipTypes;

namespace CYVIVO.Equipments
{
    /// <summary>
    /// 设备台账与设备类型的查询（供 WCS、质量等模块使用）
    /// </summary>
    public class CoreEquipController : DomainController
    {
        /// <summary>
        /// 全部设备类型，按类型编码排序
        /// </summary>
        public virtual EntityList<EquipType> GetArsEquipType()
        {
            return this.Query<EquipType>().OrderBy(p => p.TypeCode).ToList();
        }

        /// <summary>
        /// 安装在某仓库（安装位置为仓库编码）的设备台账，按设备类型编码、设备编码排序（同类设备相邻）
        /// </summary>
        public virtual EntityList<EquipAccount> GetArsEquipAccountByWHCode(string warehouseCode)
        {
            // LoadWithViewProperty eager-loads view properties; GetEquipAccountByCode returns its
            // account without these options.
            var list = this.Query<EquipAccount>().Where(p => p.InstallationLocation == warehouseCode)
                .ToList(new EagerLoadOptions().LoadWithViewProperty());
            // Sorting runs in memory after the query. LINQ ToList yields a plain List, so the
            // sorted items are copied into a new EntityList to match the return type.
            var sorted = list.OrderBy(p => p.EquipTypeCode).ThenBy(p => p.Code).ToList();
            var result = new EntityList<EquipAccount>();
            result.AddRange(sorted);
            return result;
        }

        /// <summary>
        /// 按 Id 取设备台账（没有时为空列表）
        /// </summary>
        public virtual EntityList<EquipAccount> GetEquipAccount(double equipId)
        {
            return this.Query<EquipAccount>().Where(p => p.Id == equipId).ToList(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 按设备编码取设备台账（没有时返回 null）
        /// </summary>
        public virtual EquipAccount GetEquipAccountByCode(string code)
        {
            // If several accounts share a code, the first row the query returns is taken, since no
            // ordering is applied.
            return this.Query<EquipAccount>().Where(p => p.Code == code).FirstOrDefault();
        }
    }
}
