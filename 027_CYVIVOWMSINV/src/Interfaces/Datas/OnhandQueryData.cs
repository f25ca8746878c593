/*
 * Adds only a nullable query type to the inherited on-hand query fields.
 */
using CYVIVO.Inventory.Onhands;
using System;

namespace CYVIVO.WMS.INV.Interfaces.Datas
{
    public class OnhandQueryData : OnhandQueryDataBase
    {
        /// <summary>
        /// 查询类型(1:卡板搬移;2:库存搬移)
        /// </summary>
        public int? Type { get; set; }
    }
}
