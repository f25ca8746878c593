/*
 * Adds specification fields (standard value, lower and upper limits, unit) and a silk-print text
 * to the Item entity as extension properties, without changing the Item class. Each field is a
 * static property registered on P<Item> with this class as owner, and the static extension methods
 * read or write it through Item's GetProperty/SetProperty family. ItemExConfig, nested here,
 * adjusts the database column for the silk text in Item's mapping.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Items;

namespace CYVIVO.Elec.Items.Items
{

    /// <summary>
    /// 物料扩展类
    /// </summary>
    [RootEntity]
    [Serializable]
    [Label("物料扩展类")]
    [CompiledPropertyDeclarer]
    public static class ItemExtension
    {
        #region 属性定义

        /// <summary>
        /// 规格参数
        /// </summary>
        [Label("规格参数")]
        public static readonly Property<decimal?> StandardValueProperty = P<Item>.RegisterExtension<decimal?>("StandardValue", typeof(ItemExtension));
        /// <summary>
        /// 规格下限
        /// </summary>
        [Label("规格下限")]
        public static readonly Property<decimal?> MinValueProperty = P<Item>.RegisterExtension<decimal?>("MinValue", typeof(ItemExtension));
        /// <summary>
        /// 规格上限
        /// </summary>
        [Label("规格上限")]
        public static readonly Property<decimal?> MaxValueProperty = P<Item>.RegisterExtension<decimal?>("MaxValue", typeof(ItemExtension));
        /// <summary>
        /// 规格单位
        /// </summary>
        [Label("规格单位")]
        public static readonly IRefIdProperty StandardUnitIdProperty = P<Item>.RegisterExtensionRefId<double>("StandardUnitId", typeof(ItemExtension), ReferenceType.Normal, isAutoCreate: true);
        /// <summary>
        /// Registered on StandardUnitIdProperty, so the Unit entity and its id stay in step
        /// whichever of the two is set.
        /// </summary>
        public static readonly RefEntityProperty<Unit> StandardUnitProperty = P<Item>.RegisterExtensionRef<Unit>("StandardUnit", typeof(ItemExtension), StandardUnitIdProperty);
        /// <summary>
        /// 丝印
        /// </summary>
        [Label("丝印")]
        [MaxLength(80)]
        public static readonly Property<string> SilkProperty = P<Item>.RegisterExtension<string>("Silk", typeof(ItemExtension));

        #endregion

        #region 获取值与设置值
        /// <summary>
        /// 获取规格参数
        /// </summary>
        public static decimal? GetStandardValue(this Item me)
        {
            // The decimal? values come back null when nothing is stored, so null means no
            // specification rather than zero.
            return me.GetProperty(StandardValueProperty);
        }

        /// <summary>
        /// 设置规格参数
        /// </summary>
        public static void SetStandardValue(this Item me, decimal? value)
        {
            me.SetProperty(StandardValueProperty, value);
        }

        /// <summary>
        /// 获取规格下限
        /// </summary>
        public static decimal? GetMinValue(this Item me)
        {
            return me.GetProperty(MinValueProperty);
        }

        /// <summary>
        /// 设置规格下限
        /// </summary>
        public static void SetMinValue(this Item me, decimal? value)
        {
            me.SetProperty(MinValueProperty, value);
        }

        /// <summary>
        /// 获取规格上限
        /// </summary>
        public static decimal? GetMaxValue(this Item me)
        {
            return me.GetProperty(MaxValueProperty);
        }

        /// <summary>
        /// 设置规格上限
        /// </summary>
        public static void SetMaxValue(this Item me, decimal? value)
        {
            // No check here keeps MinValue at or below MaxValue; the setters store whatever is
            // passed.
            me.SetProperty(MaxValueProperty, value);
        }

        /// <summary>
        /// 获取规格单位
        /// </summary>
        public static double? GetStandardUnitId(this Item obj)
        {
            // Returns the nullable id alone, while GetStandardUnit goes through the reference
            // property, which resolves the Unit entity for that id.
            return (double?)obj.GetRefNullableId(StandardUnitIdProperty);
        }

        /// <summary>
        /// 获取规格单位
        /// </summary>
        public static Unit GetStandardUnit(this Item obj)
        {
            return obj.GetRefEntity(StandardUnitProperty);
        }

        /// <summary>
        /// 设置规格单位
        /// </summary>
        public static void SetStandardUnitId(this Item obj, double? value)
        {
            // Setting the id to null clears the unit reference; SetStandardUnit sets the same
            // reference through the entity instead.
            obj.SetRefNullableId(StandardUnitIdProperty, value);
        }

        /// <summary>
        /// 设置规格单位
        /// </summary>
        public static void SetStandardUnit(this Item obj, Unit value)
        {
            obj.SetRefEntity(StandardUnitProperty, value);
        }

        /// <summary>
        /// 获取丝印
        /// </summary>
        public static string GetSilk(this Item me)
        {
            // Silk is plain text whose column length is set in ItemExConfig below.
            return me.GetProperty(SilkProperty);
        }

        /// <summary>
        /// 设置丝印
        /// </summary>
        public static void SetSilk(this Item me, string value)
        {
            me.SetProperty(SilkProperty, value);
        }

        #endregion

        #region 配置
        internal class ItemExConfig : EntityConfig<Item>
        {
            protected override void ConfigMeta()
            {
                // Changes only the column length of the Silk property in Item's table, to 240; the
                // other extension properties keep whatever mapping Item's own configuration gives
                // them.
                Meta.Property(SilkProperty).ColumnMeta.HasLength(240);
            }
        }
        #endregion
    }
}
