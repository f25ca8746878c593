using CYVIVO.Services;

namespace CYVIVO.EventMessages.EMS.Repairs
{
    /// <summary>
    /// 设备维修单接口（生产端为设备报修）
    /// </summary>
    [Service(FallbackType = typeof(CYVIVO.EMS.Repairs.RepairController))]
    public interface IEquipRepairBill
    {
        /// <summary>
        /// 为设备创建维修单
        /// </summary>
        /// <param name="equipId">设备台账Id</param>
        /// <param name="fixtureId">工装（模头/喷丝板）Id，无则为 0</param>
        /// <param name="prodNoteId">生产通知单Id</param>
        /// <param name="remark">故障说明</param>
        void CreateEquipRepairBill(double equipId, double fixtureId, double prodNoteId, string remark);
    }
}
