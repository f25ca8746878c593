using System;
using CYVIVO.Domain;

namespace CYVIVO.Equipments.EquipModels
{
    /// <summary>
    /// 设备型号
    /// </summary>
    public class EquipModelController : DomainController
    {
        /// <summary>
        /// 按型号编码取设备型号（没有时返回 null）
        /// </summary>
        /// <param name="code">型号编码</param>
        public virtual EquipModel GetEquipModelByCode(string code)
        {
            return this.Query<EquipModel>().Where(p => p.Code == code).FirstOrDefault();
        }
    }
}
