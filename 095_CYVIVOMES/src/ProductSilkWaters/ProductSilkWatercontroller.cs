/*
 * Looks up the water-deduction standard for a product by water type and silk series. The second
 * overload maps a type label to the enum through a supplied dictionary and then calls the first.
 */
using System;
using System.Collections.Generic;
using CYVIVO.Domain;

namespace CYVIVO.MES.ProductSilkWaters
{
    /// <summary>
    /// 产品草丝扣水标准的查询
    /// </summary>
    public class ProductSilkWatercontroller : DomainController
    {
        /// <summary>
        /// 按分类与草丝系列取扣水标准，没有时为 null
        /// </summary>
        /// <param name="waterType">分类</param>
        /// <param name="silkSeries">草丝系列</param>
        public virtual ProductSilkWater GetProductSilkWater(WaterTypeEnum waterType, string silkSeries)
        {
            // Both values must match exactly. If several rows match, the first one returned is
            // used, and null is returned when none match.
            return Query<ProductSilkWater>().Where(p => p.WaterType == waterType && p.SilkSeries == silkSeries).FirstOrDefault();
        }

        /// <summary>
        /// 按分类标签与草丝系列取扣水标准；标签不在 <paramref name="waterTypes"/>（标签→分类）中时为 null
        /// </summary>
        /// <param name="waterTypes">分类标签与分类值的对照</param>
        /// <param name="waterTypeLabel">分类标签</param>
        /// <param name="silkSeries">草丝系列</param>
        public virtual ProductSilkWater GetProductSilkWater(Dictionary<string, Enum> waterTypes, string waterTypeLabel, string silkSeries)
        {
            // A null dictionary, a null label or a label that is not a key all return null instead
            // of throwing.
            if (waterTypes == null || waterTypeLabel == null || !waterTypes.TryGetValue(waterTypeLabel, out var value))
            {
                return null;
            }
            // The stored value must box a WaterTypeEnum. A value of any other enum type fails this
            // cast with an exception.
            return GetProductSilkWater((WaterTypeEnum)value, silkSeries);
        }
    }
}
