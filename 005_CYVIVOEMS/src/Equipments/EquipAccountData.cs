/*
 * Serializable record carrying an equipment account's numeric Id and its Code.
 */
using System;

namespace CYVIVO.EMS.Equipments
{
    /// <summary>
    /// 设备投入账数据
    /// </summary>
    [Serializable]
    public class EquipAccountData
    {
        public double Id { get; set; }

        public string Code { get; set; }
    }
}
