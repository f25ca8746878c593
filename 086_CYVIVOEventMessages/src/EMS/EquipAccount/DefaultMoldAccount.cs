/*
 * Fallback for IMoldAccount whose methods either do nothing or refuse. The life-record check
 * reports false and mold card creation does nothing. Saving or nullifying mold life records throws
 * a localized ValidationException.
 */
using System.Collections.Generic;
using CYVIVO.Domain.Validation;

namespace CYVIVO.EventMessages.EMS.EquipAccount
{
    public class DefaultMoldAccount : IMoldAccount
    {
        public virtual bool AddMoldLifeRecordIfExists(double itemId, double useDepartmentId, string storageBillNo, decimal storageQty)
        {
            return false;
        }

        public virtual void CreateMoldProduct(List<double> cardIds)
        {
        }

        public void SaveMoldLifeRecord(List<MoldLifeInfo> infos)
        {
            throw new ValidationException("创建保存模具寿命统计记录接口未实现".L10N());
        }
        
        public void NullifyMoldLife(List<MoldLifeInfo> infos)
        {
            throw new ValidationException("作废模具寿命统计记录信息接口未实现".L10N());
        }
    }
}
