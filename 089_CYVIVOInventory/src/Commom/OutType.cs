/*
 * Outbound types: None is 0, the enum default, and SCRA is scrap outbound.
 */
using System;
using CYVIVO.ObjectModel;

namespace CYVIVO.Inventory.Commom
{
    /// <summary>
    /// 出库类型
    /// </summary>
    public enum OutType
    {
        [Label("未指定")]
        None = 0,

        [Label("报废出库")]
        SCRA = 1,
    }
}
