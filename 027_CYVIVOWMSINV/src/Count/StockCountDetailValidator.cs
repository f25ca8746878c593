/*
 * Three required-field rules for stock count details, each applied only when IsNewInventory is
 * true. ItemRequire treats an ItemId of 0 as empty. AreaRequire and LocationRequire check for a
 * null area or location, but only under count dimensions that include that level. A CountDimension
 * of 0 is treated like the fullest dimension. Failures set e.BrokenDescription.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Commom;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using System.ComponentModel;

namespace CYVIVO.WMS.INV.Count
{
    /// <summary>物料数据校验</summary>
    [DisplayName("物料非空验证规则")]
    [Description("物料 不能为空")]
    public class ItemRequire : PropertyRule<StockCountDetail>
    {
        protected override IManagedProperty Property
        {
            get
            {
                return StockCountDetail.ItemIdProperty;
            }
        }

        /// <summary>校验</summary>
        /// <param name="entity"></param>
        /// <param name="e"></param>
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var stockCountDetail = entity as StockCountDetail;
            // The item counts as missing when ItemId equals 0. Details whose IsNewInventory is
            // false are never checked.
            if (stockCountDetail != null && stockCountDetail.IsNewInventory && stockCountDetail.ItemId == 0)
            {
                e.BrokenDescription = "物料 不能为空".L10N();
            }
        }
    }

    /// <summary>库区数据校验</summary>
    [DisplayName("库区非空验证规则")]
    [Description("库区 不能为空")]
    public class AreaRequire : PropertyRule<StockCountDetail>
    {
        protected override IManagedProperty Property
        {
            get
            {
                return StockCountDetail.StorageAreaIdProperty;
            }
        }

        /// <summary>校验</summary>
        /// <param name="entity"></param>
        /// <param name="e"></param>
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var stockCountDetail = entity as StockCountDetail;
            // An area is required for ItemArea, ItemAreaLoc, ItemAreaLocBatch and CountDimension
            // 0. For example, a new detail with ItemAreaLoc and no StorageAreaId fails. Any other
            // dimension lets a null area through.
            if (stockCountDetail != null && stockCountDetail.IsNewInventory && stockCountDetail.StorageAreaId == null
                && (stockCountDetail.CountDimension == CountDimension.ItemArea
                || stockCountDetail.CountDimension == CountDimension.ItemAreaLoc
                || stockCountDetail.CountDimension == CountDimension.ItemAreaLocBatch
                || stockCountDetail.CountDimension == 0))
            {
                e.BrokenDescription = "库区 不能为空".L10N();
            }
        }
    }

    /// <summary>库位数据校验</summary>
    [DisplayName("库位非空验证规则")]
    [Description("库位 不能为空")]
    public class LocationRequire : PropertyRule<StockCountDetail>
    {
        protected override IManagedProperty Property
        {
            get
            {
                return StockCountDetail.StorageLocationIdProperty;
            }
        }

        /// <summary>校验</summary>
        /// <param name="entity"></param>
        /// <param name="e"></param>
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var stockCountDetail = entity as StockCountDetail;
            // ItemArea is not in this list, so counting at area level needs an area but no
            // location. A location is required only for ItemAreaLoc, ItemAreaLocBatch and 0.
            if (stockCountDetail != null && stockCountDetail.IsNewInventory && stockCountDetail.StorageLocationId == null
                && (stockCountDetail.CountDimension == CountDimension.ItemAreaLoc
                || stockCountDetail.CountDimension == CountDimension.ItemAreaLocBatch
                || stockCountDetail.CountDimension == 0))
            {
                e.BrokenDescription = "库位 不能为空".L10N();
            }
        }
    }
}
