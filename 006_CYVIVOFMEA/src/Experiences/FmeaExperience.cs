/*
 * Defines the FMEA experience library root entity and its table mapping. Each value is a
 * registered property that is read and written through the base entity's GetProperty/SetProperty
 * or reference helpers, so each static property field and its instance accessor must stay paired.
 * Queries for this entity are described by FmeaExperienceCriteria, and FmeaExperienceConfig maps
 * its properties onto the FMEA_EXP table.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.FMEA.Common.Configs;
using CYVIVO.FMEA.FmeaRangePlans;
using CYVIVO.FMEA.Standards;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.FMEA.Experiences
{
    /// <summary>
    /// FMEA经验库
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(FmeaExperienceCriteria))]
    [EntityWithConfig(typeof(VersonConfig))]
    [Label("FMEA经验库")]
    [DisplayMember("ItemName")]
    public class FmeaExperience : DataEntity
    {
        /// <summary>
        /// FMEA范围计划ID
        /// </summary>
        [Label("FMEA范围及计划")]
        public static readonly IRefIdProperty FmeaRangePlanIdProperty = P<FmeaExperience>.RegisterRefId<double>(e => e.FmeaRangePlanId);
        /// <summary>
        /// Stores the foreign key that FmeaRangePlan below also uses; both accessors go through
        /// FmeaRangePlanIdProperty, so setting either one changes the same reference.
        /// </summary>
        public double FmeaRangePlanId
        {
            get { return GetRefId(FmeaRangePlanIdProperty); }
            set { SetRefId(FmeaRangePlanIdProperty, value); }
        }

        /// <summary>
        /// FMEA范围计划
        /// </summary>
        public static readonly RefEntityProperty<FmeaRangePlan> FmeaRangePlanProperty = P<FmeaExperience>.RegisterRef(e => e.FmeaRangePlan, FmeaRangePlanIdProperty);
        public FmeaRangePlan FmeaRangePlan
        {
            get { return GetRefEntity(FmeaRangePlanProperty); }
            set { SetRefEntity(FmeaRangePlanProperty, value); }
        }
         /// <summary>
        /// 产品名称
        /// </summary>
        [Label("产品名称")]
        public static readonly Property<string> ItemNameProperty = P<FmeaExperience>.Register(e => e.ItemName);
        /// <summary>
        /// Kept as a plain string, separate from Item, and named by DisplayMember as the text shown
        /// for the entity.
        /// </summary>
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        /// 产品Id
        /// </summary>
        [Label("产品")]
        public static readonly IRefIdProperty ItemIdProperty = P<FmeaExperience>.RegisterRefId<double>(e => e.ItemId);
        /// <summary>
        /// Backing key for Item; the ItemCode view property below is read through this reference.
        /// </summary>
        public double ItemId
        {
            get { return GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }

        /// <summary>
        /// 产品
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty =P<FmeaExperience>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// FMEA类别
        /// </summary>
        [Label("FMEA类别")]
        public static readonly Property<FmeaType> FmeaTypeProperty = P<FmeaExperience>.Register(e => e.FmeaType);
        /// <summary>
        /// The list query in FmeaExperienceDao filters on the FmeaType of the joined FmeaStandard,
        /// not on this column, so the two can differ without changing search results.
        /// </summary>
        public FmeaType FmeaType
        {
            get { return GetProperty(FmeaTypeProperty); }
            set { SetProperty(FmeaTypeProperty, value); }
        }

        /// <summary>
        /// 风险评估标准
        /// </summary>
        [Label("风险评估标准")]
        public static readonly Property<string> FmeaStandardNameProperty = P<FmeaExperience>.Register(e => e.FmeaStandardName);
        /// <summary>
        /// Stored as a name only; this class has no reference property to a standard entity.
        /// </summary>
        public string FmeaStandardName
        {
            get { return GetProperty(FmeaStandardNameProperty); }
            set { SetProperty(FmeaStandardNameProperty, value); }
        }

        /// <summary>
        /// 保密程度
        /// </summary>
        [Label("保密级别")]
        public static readonly Property<SecurityLevel> SecurityLevelProperty = P<FmeaExperience>.Register(e => e.SecurityLevel);
        public SecurityLevel SecurityLevel
        {
            get { return GetProperty(SecurityLevelProperty); }
            set { SetProperty(SecurityLevelProperty, value); }
        }

        /// <summary>
        /// 责任人名称
        /// </summary>
        [Label("责任人")]
        public static readonly Property<string> ResponsiblePersonNameProperty = P<FmeaExperience>.Register(e => e.ResponsiblePersonName);
        /// <summary>
        /// Stores only the name; the criteria's responsible-person filter is applied to the joined
        /// FmeaRangePlan's ResponsiblePersonId, not to this field.
        /// </summary>
        public string ResponsiblePersonName
        {
            get { return GetProperty(ResponsiblePersonNameProperty); }
            set { SetProperty(ResponsiblePersonNameProperty, value); }
        }

        /// <summary>
        /// 产品编码
        /// </summary>
        [Label("产品编码")]
        public static readonly Property<string> ItemCodeProperty = P<FmeaExperience>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        /// <summary>
        /// Read-only view property taken from Item.Code; the DAO and service loads for this entity
        /// pass LoadWithViewProperty when fetching.
        /// </summary>
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
        }

    }

    internal class FmeaExperienceConfig : EntityConfig<FmeaExperience>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps every registered property onto FMEA_EXP, so a property added
            // above is mapped there as well.
            Meta.MapTable("FMEA_EXP").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
