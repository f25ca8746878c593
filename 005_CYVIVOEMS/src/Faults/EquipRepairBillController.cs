/*
 * Looks up the fault symptoms that fit a piece of equipment by going from its account to its
 * model's equipment type, with optional keyword matching on code or name.
 */
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Equipments.EquipAccounts;

namespace CYVIVO.EMS.Faults
{
    /// <summary>
    /// 设备报修单（故障现象）
    /// </summary>
    public class EquipRepairBillController : DomainController
    {
        /// <summary>
        /// 设备所属设备类型的故障现象，可按编码或名称关键字过滤，可分页（pagingInfo 为 null 时取全部）
        /// </summary>
        public virtual EntityList<EquipFaultPhen> GetEquipFaultMsgByFaEquipType(double equipId, string keyword, PagingInfo pagingInfo)
        {
            // Walks from the equipment account to its model and then to the model's equipment type
            // id. Any missing link in that chain gives null.
            var typeId = RF.GetById<EquipAccount>(equipId)?.EquipModel?.EquipTypeId;
            // Unknown equipment, or equipment whose model has no type, yields an empty list rather
            // than an error.
            if (typeId == null) return new EntityList<EquipFaultPhen>();
            var query = Query<EquipFaultPhen>().Where(p => p.EquipTypeId == typeId);
            if (!string.IsNullOrWhiteSpace(keyword)) query = query.Where(p => p.Code.Contains(keyword) || p.Name.Contains(keyword));
            return query.OrderBy(p => p.Code).ToList(pagingInfo);
        }
    }
}
