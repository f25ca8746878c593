using System.Collections.Generic;
using CYVIVO.Core;
using CYVIVO.Services;

namespace CYVIVO.EventMessages.EMS.EquipAccount
{
    /// <summary>
    /// 模具台账接口
    /// </summary>
    [Service(FallbackType = typeof(DefaultMoldAccount))]
    public interface IMoldAccount
    {
        /// <summary>
        /// 保存信息
        /// </summary>
        void SaveMoldLifeRecord(List<MoldLifeInfo> infos);

        /// <summary>
        /// 单据作废，删除信息
        /// </summary>
        /// <param name="infos"></param>
        void NullifyMoldLife(List<MoldLifeInfo> infos);

        /// <summary>
        /// 生成模具卡片
        /// </summary>
        void CreateMoldProduct(List<double> cardIds);

        /// <summary>
        /// 领用时 增加已存在的使用记录
        /// </summary>
        bool AddMoldLifeRecordIfExists(double itemId, double useDepartmentId, string storageBillNo, decimal storageQty);
    }
}
