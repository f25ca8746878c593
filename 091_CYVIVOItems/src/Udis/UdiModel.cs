/*
 * Machine model entity for UDI labels that holds a code, a display name and a shelf life, stored
 * as an amount plus a ShelfLifeUnit of day, month or year. Nothing here converts the amount
 * between units; the two values are only stored, in UDI_MODEL with phantoms enabled.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Items
{
    /// <summary>
    /// 保质期单位
    /// </summary>
    public enum ShelfLifeUnit
    {
        /// <summary>
        /// Each member is named by its own label text, and the numbers 0 to 2 are set explicitly.
        /// </summary>
        [Label("天")]
        天 = 0,
        [Label("月")]
        月 = 1,
        [Label("年")]
        年 = 2,
    }

    /// <summary>
    /// 机器型号（UDI）：型号名称及UDI有效期（保质期及单位）
    /// </summary>
    [RootEntity]
    [Label("机器型号")]
    [DisplayMember(nameof(Name))]
    [Serializable]
    public class UdiModel : DataEntity
    {
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<UdiModel>.Register(e => e.Code);
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        [Label("型号")]
        public static readonly Property<string> NameProperty = P<UdiModel>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        [Label("保质期")]
        public static readonly Property<decimal?> ShelfLifeProperty = P<UdiModel>.Register(e => e.ShelfLife);
        /// <summary>
        /// Nullable, so a model may have no shelf life. ShelfLifeUnit is not nullable and reads as
        /// 天 (0) when unset.
        /// </summary>
        public decimal? ShelfLife
        {
            get { return GetProperty(ShelfLifeProperty); }
            set { SetProperty(ShelfLifeProperty, value); }
        }

        [Label("保质期单位")]
        public static readonly Property<ShelfLifeUnit> ShelfLifeUnitProperty = P<UdiModel>.Register(e => e.ShelfLifeUnit);
        public ShelfLifeUnit ShelfLifeUnit
        {
            get { return GetProperty(ShelfLifeUnitProperty); }
            set { SetProperty(ShelfLifeUnitProperty, value); }
        }
    }

    /// <summary>
    /// 机器型号配置
    /// </summary>
    internal class UdiModelConfig : EntityConfig<UdiModel>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("UDI_MODEL").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
