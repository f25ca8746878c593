/*
 * Reads units of measure, either the whole list or one unit by name.
 */
using System.Linq;
using CYVIVO.Domain;

namespace CYVIVO.Items.Units
{
    /// <summary>
    /// 计量单位控制器
    /// </summary>
    public class UnitsController : DomainController
    {
        /// <summary>
        /// 获取全部计量单位
        /// </summary>
        public virtual EntityList<Unit> GetUnitList()
        {
            return Query<Unit>().ToList();
        }

        /// <summary>
        /// 按名称获取计量单位（没有时返回 null）
        /// </summary>
        public virtual Unit GetUnitFromName(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            // The name must match exactly, with no trimming; a null or empty name returns null
            // without querying.
            return Query<Unit>().Where(p => p.Name == name).FirstOrDefault();
        }
    }
}
