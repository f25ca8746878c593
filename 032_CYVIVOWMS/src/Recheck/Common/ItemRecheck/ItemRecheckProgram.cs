/*
 * Defines a recheck program as a root entity with a code and a maximum recheck count, plus child
 * detail rows that each give a recheck ordinal (Sort) and a number of days (LimitDays). Each
 * detail points back to its program through a parent reference id. The program reaches its details
 * through a list property. Two config classes map both entities to tables with all their
 * registered properties.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Recheck.Common.ItemRecheck
{
    /// <summary>
    /// 物料复检方案
    /// </summary>
    [Serializable]
    [RootEntity]
    [DisplayMember("Code")]
    [Label("物料复检方案")]
    public class ItemRecheckProgram : DataEntity
    {
        /// <summary>
        /// The attributes make Code required and cap it at 80 characters, and DisplayMember on the
        /// class names it as the entity's display member.
        /// </summary>
        [Label("编码")]
        [Required]
        [MaxLength(80)]
        public static readonly Property<string> CodeProperty = P<ItemRecheckProgram>.Register(e => e.Code);
        /// <summary>
        /// 编码
        /// </summary>
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// MaxRecheckCount is a decimal while Sort on the details is an int, and nothing in these
        /// classes ties this limit to the number of detail rows or to their highest Sort.
        /// </summary>
        [Label("最大复检次数")]
        public static readonly Property<decimal> MaxRecheckCountProperty = P<ItemRecheckProgram>.Register(e => e.MaxRecheckCount);
        /// <summary>
        /// 最大复检次数
        /// </summary>
        public decimal MaxRecheckCount
        {
            get { return GetProperty(MaxRecheckCountProperty); }
            set { SetProperty(MaxRecheckCountProperty, value); }
        }

        /// <summary>
        /// The list has only a getter, so callers change the contents of the returned list instead
        /// of assigning a new one.
        /// </summary>
        public static readonly ListProperty<EntityList<ItemRecheckProgramDetail>> ItemRecheckProgramDetailListProperty = P<ItemRecheckProgram>.RegisterList(e => e.ItemRecheckProgramDetailList);
        /// <summary>
        /// 复检方案明细
        /// </summary>
        public EntityList<ItemRecheckProgramDetail> ItemRecheckProgramDetailList
        {
            get { return GetLazyList(ItemRecheckProgramDetailListProperty); }
        }
    }

    /// <summary>
    /// 物料复检方案明细：第几次复检延长的天数
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("物料复检方案明细")]
    public class ItemRecheckProgramDetail : DataEntity
    {
        /// <summary>
        /// ReferenceType.Parent marks the program as the owner of its details, which matches
        /// ChildEntity on this class and the detail list on ItemRecheckProgram.
        /// </summary>
        [Label("复检方案")]
        public static readonly IRefIdProperty ItemRecheckProgramIdProperty = P<ItemRecheckProgramDetail>.RegisterRefId(e => e.ItemRecheckProgramId, ReferenceType.Parent);
        public double ItemRecheckProgramId
        {
            get { return GetRefId(ItemRecheckProgramIdProperty); }
            set { SetRefId(ItemRecheckProgramIdProperty, value); }
        }
        /// <summary>
        /// The entity reference is registered over ItemRecheckProgramIdProperty, so it and
        /// ItemRecheckProgramId are two views of the same link.
        /// </summary>
        public static readonly RefEntityProperty<ItemRecheckProgram> ItemRecheckProgramProperty = P<ItemRecheckProgramDetail>.RegisterRef(e => e.ItemRecheckProgram, ItemRecheckProgramIdProperty);
        public ItemRecheckProgram ItemRecheckProgram
        {
            get { return GetRefEntity(ItemRecheckProgramProperty); }
            set { SetRefEntity(ItemRecheckProgramProperty, value); }
        }

        /// <summary>
        /// For example, a row with Sort 2 and LimitDays 30 gives 30 days for the second recheck;
        /// nothing here keeps Sort values unique or gap-free within one program.
        /// </summary>
        [Label("复检次数")]
        public static readonly Property<int> SortProperty = P<ItemRecheckProgramDetail>.Register(e => e.Sort);
        /// <summary>
        /// 第几次复检
        /// </summary>
        public int Sort
        {
            get { return GetProperty(SortProperty); }
            set { SetProperty(SortProperty, value); }
        }

        [Label("延长天数")]
        public static readonly Property<int> LimitDaysProperty = P<ItemRecheckProgramDetail>.Register(e => e.LimitDays);
        /// <summary>
        /// 复检合格后有效期延长天数
        /// </summary>
        public int LimitDays
        {
            get { return GetProperty(LimitDaysProperty); }
            set { SetProperty(LimitDaysProperty, value); }
        }
    }

    /// <summary>
    /// MapTable().MapAllProperties() maps the entity to its table together with every registered
    /// property, so a property added above is covered without changes here.
    /// </summary>
    internal class ItemRecheckProgramDetailConfig : EntityConfig<ItemRecheckProgramDetail>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable().MapAllProperties();
        }
    }

    internal class ItemRecheckProgramConfig : EntityConfig<ItemRecheckProgram>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable().MapAllProperties();
        }
    }
}
