/*
 * Holds the input for adding or replacing fittings: one FittingChange header plus a list of detail
 * view models. Two composite key classes override Equals and GetHashCode to compare by field
 * values, so keys built separately with the same fields match each other.
 */
using CYVIVO.Domain;
using CYVIVO.Warehouses;
using System;
using System.Collections.Generic;

namespace CYVIVO.EMS.Fittings.Changes.ViewModels
{
    /// <summary>
    /// 新增，更换配件
    /// </summary>
    [Serializable]
    public class AddFittingChangeInfo
    {
        /// <summary>
        /// 配件更换记录
        /// </summary>
        public FittingChange FittingChange { get; set; }

        /// <summary>
        /// 配件更换记录清单
        /// </summary>
        public List<FittingChangeDetailViewModel> FittingChangeDetailVMList { get; set; }
    }

    /// <summary>
    /// 设备台帐和单元主体
    /// </summary>
    public class DicAccountUnitKey
    {
        /// <summary>
        /// 单元
        /// </summary>
        public double EquipUnitId { get; set; }
        /// <summary>
        /// 设备台帐
        /// </summary>
        public double EquipAccountId { get; set; }

        
        /// <summary>
        /// Two keys are equal when both EquipAccountId and EquipUnitId match. The reference check
        /// short-circuits first, and null or any other type fails the is test.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == this)
                return true;
            if (!(obj is DicAccountUnitKey))
                return false;

            var another = obj as DicAccountUnitKey;
            if (another.EquipAccountId != EquipAccountId)
                return false;

            if (another.EquipUnitId != EquipUnitId)
                return false;

            return true;
        }

        
        public override int GetHashCode()
        {
            // Sums the two ids before hashing, so account 1 with unit 2 and account 2 with unit 1
            // both hash 3.0. They share a hash code, and Equals still tells them apart.
            return (EquipAccountId + this.EquipUnitId).GetHashCode();
        }
    }

    /// <summary>
    /// 物料和序列号主体
    /// </summary>
    public class DicFittingNoItemKey
    {
        /// <summary>
        /// 物料
        /// </summary>
        public double ItemId { get; set; }

        /// <summary>
        /// 序列号
        /// </summary>
        public string FittingNo { get; set; }

        
        /// <summary>
        /// Equal when ItemId matches and FittingNo matches by string comparison, which is
        /// case-sensitive and treats two null serial numbers as equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == this)
                return true;
            if (!(obj is DicFittingNoItemKey))
                return false;

            var another = obj as DicFittingNoItemKey;
            if (another.ItemId != ItemId)
                return false;

            if (another.FittingNo != FittingNo)
                return false;

            return true;
        }

        
        public override int GetHashCode()
        {
            // Concatenates the id text with the serial number, so ItemId 5 with "A1" gives "5A1",
            // and a null FittingNo adds nothing, giving "5". Pairs such as 5 with "1A" and 51 with
            // "A" yield the same text, and Equals still separates them.
            return (ItemId.ToString() + FittingNo).GetHashCode();
        }
    }
}
