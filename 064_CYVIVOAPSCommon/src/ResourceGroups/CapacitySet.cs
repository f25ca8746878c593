/*
 * Holds one month of per-day capacity figures for a resource group as an entity mapped to a table.
 * Year and Month pick the month, Day1 through Day31 carry one nullable value per calendar day, and
 * a strong reference ties the row to its ResourceGroup. Every value lives in the base DataEntity's
 * property store and is reached through a static Property descriptor registered with
 * P<CapacitySet>, so the CLR properties are thin wrappers with no logic of their own.
 * CapacitySetConfig supplies the metadata, mapping the entity onto the APS_CAPACITY_SET table and
 * enabling phantoms.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;
using System.ComponentModel.DataAnnotations;

namespace CYVIVO.APS.Common.ResourceGroups
{
    /// <summary>
    /// [Serializable] marks instances for runtime serialization. The static descriptor fields are
    /// never part of that state, since static fields do not belong to any instance.
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("产能设定")]
    public class CapacitySet : DataEntity
    {
        #region properties
        /// <summary>
        /// 年份
        /// </summary>
        [Label("年份")]
        public static readonly Property<string> YearProperty = P<CapacitySet>.Register(e => e.Year);
        /// <summary>
        /// Year is a string, so nothing here limits it to digits or a range, and a value with a
        /// leading space counts as different from the same value without one. Callers that compare
        /// it with a numeric year must convert it themselves.
        /// </summary>
        public string Year
        {
            // The getter and setter pass the static descriptor rather than a backing field. Every
            // accessor pair below follows this pattern, so adding a field means registering a new
            // descriptor and wrapping it the same way.
            get { return GetProperty(YearProperty); }
            set { SetProperty(YearProperty, value); }
        }

        /// <summary>
        /// 月份
        /// </summary>
        [Label("月份")]
        public static readonly Property<int> MonthProperty = P<CapacitySet>.Register(e => e.Month);
        /// <summary>
        /// Month is a plain int with no range check in this class, so 0, 13 or negative values are
        /// stored as given.
        /// </summary>
        public int Month
        {
            get { return GetProperty(MonthProperty); }
            set { SetProperty(MonthProperty, value); }
        }

        /// <summary>
        /// 1日
        /// </summary>
        [Label("1日")]
        public static readonly Property<double?> Day1Property = P<CapacitySet>.Register(e => e.Day1);
        /// <summary>
        /// The day slots are double?, so an empty day (null) stays distinct from a day whose
        /// capacity is 0. For example, with Day1 = 8, Day2 = null and Day3 = 0, a sum using ?? 0
        /// gives 8 and loses the difference between the last two days.
        /// </summary>
        public double? Day1
        {
            get { return GetProperty(Day1Property); }
            set { SetProperty(Day1Property, value); }
        }
        /// <summary>
        /// 2日
        /// </summary>
        [Label("2日")]
        public static readonly Property<double?> Day2Property = P<CapacitySet>.Register(e => e.Day2);
        public double? Day2
        {
            get { return GetProperty(Day2Property); }
            set { SetProperty(Day2Property, value); }
        }

        /// <summary>
        /// 3日
        /// </summary>
        [Label("3日")]
        public static readonly Property<double?> Day3Property = P<CapacitySet>.Register(e => e.Day3);
        public double? Day3
        {
            get { return GetProperty(Day3Property); }
            set { SetProperty(Day3Property, value); }
        }

        /// <summary>
        /// 4日
        /// </summary>
        [Label("4日")]
        public static readonly Property<double?> Day4Property = P<CapacitySet>.Register(e => e.Day4);
        public double? Day4
        {
            get { return GetProperty(Day4Property); }
            set { SetProperty(Day4Property, value); }
        }

        /// <summary>
        /// 5日
        /// </summary>
        [Label("5日")]
        public static readonly Property<double?> Day5Property = P<CapacitySet>.Register(e => e.Day5);
        public double? Day5
        {
            get { return GetProperty(Day5Property); }
            set { SetProperty(Day5Property, value); }
        }

        /// <summary>
        /// 6日
        /// </summary>
        [Label("6日")]
        public static readonly Property<double?> Day6Property = P<CapacitySet>.Register(e => e.Day6);
        public double? Day6
        {
            get { return GetProperty(Day6Property); }
            set { SetProperty(Day6Property, value); }
        }

        /// <summary>
        /// 7日
        /// </summary>
        [Label("7日")]
        public static readonly Property<double?> Day7Property = P<CapacitySet>.Register(e => e.Day7);
        public double? Day7
        {
            get { return GetProperty(Day7Property); }
            set { SetProperty(Day7Property, value); }
        }

        /// <summary>
        /// 8日
        /// </summary>
        [Label("8日")]
        public static readonly Property<double?> Day8Property = P<CapacitySet>.Register(e => e.Day8);
        public double? Day8
        {
            get { return GetProperty(Day8Property); }
            set { SetProperty(Day8Property, value); }
        }

        /// <summary>
        /// 9日
        /// </summary>
        [Label("9日")]
        public static readonly Property<double?> Day9Property = P<CapacitySet>.Register(e => e.Day9);
        public double? Day9
        {
            get { return GetProperty(Day9Property); }
            set { SetProperty(Day9Property, value); }
        }

        /// <summary>
        /// 10日
        /// </summary>
        [Label("10日")]
        public static readonly Property<double?> Day10Property = P<CapacitySet>.Register(e => e.Day10);
        public double? Day10
        {
            get { return GetProperty(Day10Property); }
            set { SetProperty(Day10Property, value); }
        }


        /// <summary>
        /// 11日
        /// </summary>
        [Label("11日")]
        public static readonly Property<double?> Day11Property = P<CapacitySet>.Register(e => e.Day11);
        public double? Day11
        {
            get { return GetProperty(Day11Property); }
            set { SetProperty(Day11Property, value); }
        }
        /// <summary>
        /// 12日
        /// </summary>
        [Label("12日")]
        public static readonly Property<double?> Day12Property = P<CapacitySet>.Register(e => e.Day12);
        public double? Day12
        {
            get { return GetProperty(Day12Property); }
            set { SetProperty(Day12Property, value); }
        }
        /// <summary>
        ///13日
        /// </summary>
        [Label("13日")]
        public static readonly Property<double?> Day13Property = P<CapacitySet>.Register(e => e.Day13);
        public double? Day13
        {
            get { return GetProperty(Day13Property); }
            set { SetProperty(Day13Property, value); }
        }

        /// <summary>
        /// 14日
        /// </summary>
        [Label("14日")]
        public static readonly Property<double?> Day14Property = P<CapacitySet>.Register(e => e.Day14);
        public double? Day14
        {
            get { return GetProperty(Day14Property); }
            set { SetProperty(Day14Property, value); }
        }
        /// <summary>
        ///15日
        /// </summary>
        [Label("15日")]
        public static readonly Property<double?> Day15Property = P<CapacitySet>.Register(e => e.Day15);
        public double? Day15
        {
            get { return GetProperty(Day15Property); }
            set { SetProperty(Day15Property, value); }
        }
        /// <summary>
        ///16日
        /// </summary>
        [Label("16日")]
        public static readonly Property<double?> Day16Property = P<CapacitySet>.Register(e => e.Day16);
        public double? Day16
        {
            get { return GetProperty(Day16Property); }
            set { SetProperty(Day16Property, value); }
        }
        /// <summary>
        ///17日
        /// </summary>
        [Label("17日")]
        public static readonly Property<double?> Day17Property = P<CapacitySet>.Register(e => e.Day17);
        public double? Day17
        {
            get { return GetProperty(Day17Property); }
            set { SetProperty(Day17Property, value); }
        }
        /// <summary>
        ///18日
        /// </summary>
        [Label("18日")]
        public static readonly Property<double?> Day18Property = P<CapacitySet>.Register(e => e.Day18);
        public double? Day18
        {
            get { return GetProperty(Day18Property); }
            set { SetProperty(Day18Property, value); }
        }

        /// <summary>
        ///19日
        /// </summary>
        [Label("19日")]
        public static readonly Property<double?> Day19Property = P<CapacitySet>.Register(e => e.Day19);
        public double? Day19
        {
            get { return GetProperty(Day19Property); }
            set { SetProperty(Day19Property, value); }
        }
        /// <summary>
        ///20日
        /// </summary>
        [Label("20日")]
        public static readonly Property<double?> Day20Property = P<CapacitySet>.Register(e => e.Day20);
        public double? Day20
        {
            get { return GetProperty(Day20Property); }
            set { SetProperty(Day20Property, value); }
        }



        /// <summary>
        ///21日
        /// </summary>
        [Label("21日")]
        public static readonly Property<double?> Day21Property = P<CapacitySet>.Register(e => e.Day21);
        public double? Day21
        {
            get { return GetProperty(Day21Property); }
            set { SetProperty(Day21Property, value); }
        }
        /// <summary>
        ///22日
        /// </summary>
        [Label("22日")]
        public static readonly Property<double?> Day22Property = P<CapacitySet>.Register(e => e.Day22);
        public double? Day22
        {
            get { return GetProperty(Day22Property); }
            set { SetProperty(Day22Property, value); }
        }
        /// <summary>
        ///23日
        /// </summary>
        [Label("23日")]
        public static readonly Property<double?> Day23Property = P<CapacitySet>.Register(e => e.Day23);
        public double? Day23
        {
            get { return GetProperty(Day23Property); }
            set { SetProperty(Day23Property, value); }
        }
        /// <summary>
        ///24日
        /// </summary>
        [Label("24日")]
        public static readonly Property<double?> Day24Property = P<CapacitySet>.Register(e => e.Day24);
        public double? Day24
        {
            get { return GetProperty(Day24Property); }
            set { SetProperty(Day24Property, value); }
        }
        /// <summary>
        ///25日
        /// </summary>
        [Label("25日")]
        public static readonly Property<double?> Day25Property = P<CapacitySet>.Register(e => e.Day25);
        public double? Day25
        {
            get { return GetProperty(Day25Property); }
            set { SetProperty(Day25Property, value); }
        }
        /// <summary>
        ///26日
        /// </summary>
        [Label("26日")]
        public static readonly Property<double?> Day26Property = P<CapacitySet>.Register(e => e.Day26);
        public double? Day26
        {
            get { return GetProperty(Day26Property); }
            set { SetProperty(Day26Property, value); }
        }
        /// <summary>
        ///27日
        /// </summary>
        [Label("27日")]
        public static readonly Property<double?> Day27Property = P<CapacitySet>.Register(e => e.Day27);
        public double? Day27
        {
            get { return GetProperty(Day27Property); }
            set { SetProperty(Day27Property, value); }
        }
        /// <summary>
        ///28日
        /// </summary>
        [Label("28日")]
        public static readonly Property<double?> Day28Property = P<CapacitySet>.Register(e => e.Day28);
        public double? Day28
        {
            get { return GetProperty(Day28Property); }
            set { SetProperty(Day28Property, value); }
        }
        /// <summary>
        ///29日
        /// </summary>
        [Label("29日")]
        public static readonly Property<double?> Day29Property = P<CapacitySet>.Register(e => e.Day29);
        /// <summary>
        /// Day29 through Day31 exist on every row, whatever the month. Nothing here clears or
        /// rejects them for shorter months, so with Month = 2 a value set in Day30 is stored like
        /// any other. Slot DayN always holds day N, with no offset taken from Year or Month.
        /// </summary>
        public double? Day29
        {
            get { return GetProperty(Day29Property); }
            set { SetProperty(Day29Property, value); }
        }
        /// <summary>
        ///30日
        /// </summary>
        [Label("30日")]
        public static readonly Property<double?> Day30Property = P<CapacitySet>.Register(e => e.Day30);
        public double? Day30
        {
            get { return GetProperty(Day30Property); }
            set { SetProperty(Day30Property, value); }
        }
        /// <summary>
        ///31日
        /// </summary>
        [Label("31日")]
        public static readonly Property<double?> Day31Property = P<CapacitySet>.Register(e => e.Day31);
        /// <summary>
        /// Day31 is the last slot. The class offers no indexer over the 31 descriptors, so code
        /// that reads a day by number has to map N to DayNProperty itself.
        /// </summary>
        public double? Day31
        {
            get { return GetProperty(Day31Property); }
            set { SetProperty(Day31Property, value); }
        }

        #endregion
        #region Reference
        /// <summary>
        /// This field must be declared before ResourceGroupProperty because static field
        /// initializers run in textual order. RegisterRef below reads this field, and if the two
        /// declarations were swapped it would receive null. ReferenceType.Strong is the link kind
        /// handed to the registration.
        /// </summary>
        public static readonly IRefIdProperty ResourceGroupIdProperty = P<CapacitySet>.RegisterRefId(e => e.ResourceGroupId, ReferenceType.Strong);
        /// <summary>
        /// Exposes the foreign key to ResourceGroup as a double, so callers assign and compare the
        /// group id in that type.
        /// </summary>
        public double ResourceGroupId
        {
            // The explicit cast turns GetRefId's result into the double this property exposes. A
            // stored id that cannot be cast to double makes the getter fail rather than return a
            // default.
            get { return (double)GetRefId(ResourceGroupIdProperty); }
            set { SetRefId(ResourceGroupIdProperty, value); }
        }

        /// <summary>
        /// RegisterRef receives ResourceGroupIdProperty as its id descriptor. This pairs the
        /// navigation property with the id above, so both describe the same link and have to stay
        /// registered together.
        /// </summary>
        public static readonly RefEntityProperty<ResourceGroup> ResourceGroupProperty = P<CapacitySet>.RegisterRef(e => e.ResourceGroup, ResourceGroupIdProperty);
        public ResourceGroup ResourceGroup
        {
            // GetRefEntity and SetRefEntity use the same descriptor, so reading and assigning the
            // group both go through the base class's reference handling rather than a field here.
            get { return GetRefEntity(ResourceGroupProperty); }
            set { SetRefEntity(ResourceGroupProperty, value); }
        }
        #endregion
    }

    /// <summary>
    /// The internal metadata class for CapacitySet is tied to it by its
    /// EntityConfig&lt;CapacitySet&gt; base. It has no state and only overrides ConfigMeta.
    /// </summary>
    internal class CapacitySetConfig : EntityConfig<CapacitySet>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties is chained on the result of MapTable, so the table name is set
            // before the properties are mapped. No column is named one by one here, so mapping
            // Day1 to Day31 and ResourceGroupId is left to that one call.
            Meta.MapTable("APS_CAPACITY_SET").MapAllProperties();
            // EnablePhantoms is a separate statement on the same Meta object and runs after the
            // chained table and property mapping.
            Meta.EnablePhantoms();
        }
    }
}
