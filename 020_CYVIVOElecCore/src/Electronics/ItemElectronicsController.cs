/*
 * Answers questions about an item from its ItemElectronics record, matched by ItemId, and from the
 * two ABC-category configurations. The questions are: its electronics record, whether it uses MSD
 * or MPN checks, whether over-issue is allowed, its attrition rate, and its panel quantity.
 * Single-item lookups take the first matching record and fall back to a default when there is
 * none. The ABC methods load the Item, read its category, fetch the matching config value through
 * GetConfig or GetRateConfig and pick the A, B or C field. GetPanelQty serves the IProductPanelQty
 * interface. GetItemElectronicsCount is what ItemElectronicsSubmitted uses to avoid creating a
 * second record.
 */
using CYVIVO.Core.Common;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.ProductPanelQtys;
using CYVIVO.Items;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace CYVIVO.Elec.Core.Electronics
{
    /// <summary>
    /// 物料的电子行业控制器
    /// </summary>
    public class ItemElectronicsController : DomainController, IProductPanelQty
    {
        /// <summary>
        /// 根据物料ID获取对应的电子行业
        /// </summary>
        /// <param name="itemId">物料ID</param>
        /// <returns>对应的电子行业</returns>
        public virtual ItemElectronics GetItemElectronics(double itemId)
        {
            // Takes the first match with view properties eagerly loaded, and returns null when the
            // item has no record.
            ItemElectronics itemElec = this.Query<ItemElectronics>().Where(p => p.ItemId == itemId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());

            return itemElec;
        }

        /// <summary>
        /// 根据物料ID获取对应的电子行业数量
        /// </summary>
        /// <param name="itemId">物料ID</param>
        /// <returns>对应的电子行业数量</returns>
        public virtual int GetItemElectronicsCount(double itemId)
        {
            // A nonzero count tells the submit handler that a stored record already exists.
            return this.Query<ItemElectronics>().Where(p => p.ItemId == itemId).Count();
        }

        /// <summary>
        /// 根据物料ID列表获取对应的电子行业列表
        /// </summary>
        /// <param name="itemIds">物料ID列表</param>
        /// <returns>对应的电子行业列表</returns>
        public virtual EntityList<ItemElectronics> GetItemElectronicsList(List<double> itemIds)
        {
            var query = this.Query<ItemElectronics>();
            // Builds an ItemId-in-list predicate. When no predicate is built, an empty list is
            // returned and the query is not run.
            var containsExpression = ExpressionEx.CreateContainsExpression<ItemElectronics>(itemIds, "x", "ItemId");
            if (containsExpression == null)
            {
                return new EntityList<ItemElectronics>();
            }

            return query.Where(containsExpression).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 根据物料Id获取是否过炉收货验证MPN
        /// </summary>
        /// <param name="itemId">物料ID</param>
        public virtual void GetIsUseMpn(double itemId)
        {
            // Returns nothing. It throws a ValidationException when the item's record requires MPN
            // checking, and returns normally when the record is missing or the flag is off.
            ItemElectronics itemElec = this.Query<ItemElectronics>().Where(p => p.ItemId == itemId).FirstOrDefault();

            bool isUseMpn = false;
            if (itemElec != null)
            {
                isUseMpn = itemElec.IsUseMpn;
            }

            if (isUseMpn)
            {
                throw new ValidationException("需要收货验证MPN，不允许生成并导入序列号！".L10N());
            }
        }

        /// <summary>
        /// 根据物料Id获取是否使用湿敏
        /// </summary>
        /// <param name="itemId">物料ID</param>
        /// <returns>是否使用湿敏</returns>
        public virtual bool IsUseMSD(double itemId)
        {
            // Gives false when the item has no record, through the bool default of FirstOrDefault.
            return this.Query<ItemElectronics>().Where(p => p.ItemId == itemId).Select(p => p.IsUseMSD).FirstOrDefault<bool>();
        }

        /// <summary>
        /// 查找配置
        /// </summary>
        /// <returns>配置值</returns>
        public virtual Configs.AbcCategoryConfigValue GetConfig()
        {
            // Reads the over-issue configuration held for the Item entity type, passing a new
            // config object on each call.
            return CYVIVO.Common.Configs.ConfigService.GetConfig(new Configs.AbcCategoryConfig(), typeof(Item));
        }

        /// <summary>
        /// Reads the attrition-rate configuration held for the Item entity type, in the same way as
        /// GetConfig.
        /// </summary>
        public virtual Configs.AbcCategoryRateConfigValue GetRateConfig()
        {
            return CYVIVO.Common.Configs.ConfigService.GetConfig(new Configs.AbcCategoryRateConfig(), typeof(Item));
        }

        /// <summary>
        /// 根据物料Id获取物料ABC分类是否允许超发
        /// </summary>
        /// <param name="itemId">物料ID</param>
        /// <returns>是否允许超发</returns>
        public virtual bool IsAllowOut(double itemId)
        {
            // The loaded item is used without a null check, so the id must belong to an existing
            // item.
            Item item = RF.GetById<Item>(itemId);
            // An item with no category, a missing config, or a category other than A, B or C gives
            // false.
            if (item.ABCCategory != null)
            {
                Configs.AbcCategoryConfigValue value = this.GetConfig();
                if (value != null)
                {
                    if (item.ABCCategory == AbcType.A)
                    {
                        return value.IsAllowOutA;
                    }
                    else if (item.ABCCategory == AbcType.B)
                    {
                        return value.IsAllowOutB;
                    }
                    else if (item.ABCCategory == AbcType.C)
                    {
                        return value.IsAllowOutC;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 获取物料抛料率
        /// </summary>
        /// <param name="itemId">物料ID</param>
        /// <returns>抛料率</returns>
        public virtual decimal ItemABCRate(double itemId)
        {
            Item item = RF.GetById<Item>(itemId);
            // Stays 0 when the item has no category, the config is missing, or the category is not
            // A, B or C.
            decimal rate = 0;
            if (item.ABCCategory != null)
            {
                Configs.AbcCategoryRateConfigValue value = this.GetRateConfig();
                if (value != null)
                {
                    // For example, a category B item with BRate set to 3 returns 3.
                    switch (item.ABCCategory)
                    {
                        case AbcType.A:
                            rate = value.ARate;
                            break;
                        case AbcType.B:
                            rate = value.BRate;
                            break;
                        case AbcType.C:
                            rate = value.CRate;
                            break;
                    }
                }
            }

            return rate;
        }

        /// <summary>
        /// 获取物料抛料率
        /// </summary>
        /// <param name="itemIds">物料ID列表</param>
        /// <returns>抛料率</returns>
        public virtual Dictionary<double, decimal> ItemABCRate(List<double> itemIds)
        {
            // Unlike the single-item overload, items with no category, or a category other than A,
            // B or C, are left out of the dictionary instead of being mapped to 0. When the config
            // is missing, the dictionary is empty.
            Dictionary<double, decimal> dic = new Dictionary<double, decimal>();

            // Loads all items in one call and reads the rate config once, rather than per item.
            EntityList<Item> items = AppRuntime.Service.Resolve<ItemController>().GetItemList(itemIds);

            Configs.AbcCategoryRateConfigValue value = this.GetRateConfig();

            foreach (Item item in items)
            {
                if (item.ABCCategory != null)
                {
                    if (value != null)
                    {
                        switch (item.ABCCategory)
                        {
                            case AbcType.A:
                                dic.Add(item.Id, value.ARate);
                                break;
                            case AbcType.B:
                                dic.Add(item.Id, value.BRate);
                                break;
                            case AbcType.C:
                                dic.Add(item.Id, value.CRate);
                                break;
                        }
                    }
                }
            }

            return dic;
        }

        /// <summary>
        /// 获取所有物料属性定义
        /// </summary>
        /// <returns>物料属性定义</returns>
        public virtual EntityList<ItemPropertyDefinition> GetItemPropertyDefinitionList()
        {
            // Returns every property definition with no filter.
            return this.Query<ItemPropertyDefinition>().ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        public virtual int GetPanelQty(double productId)
        {
            // When the product has no record, 1 is returned, so callers never get 0 from a missing
            // record. Records saved through ItemElectronicsSubmitted are checked to hold at least
            // 1.
            var productElec = this.Query<ItemElectronics>().Where(p => p.ItemId == productId).FirstOrDefault();
            if (productElec != null)
                return productElec.PanelQty;
            else
                return 1;
        }
    }
}
