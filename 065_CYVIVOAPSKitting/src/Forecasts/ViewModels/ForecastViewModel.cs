/*
 * Holds one forecast row for a single item and year: a required item reference with its numeric
 * id, a required year, fifty-three weekly and twelve monthly decimal quantities, and a second year
 * and item id labelled as the values before editing. Each value sits behind a static descriptor
 * registered through P<ForecastViewModel>. Every accessor reads or writes through that descriptor
 * with GetProperty/SetProperty, GetRefId/SetRefId or GetRefEntity/SetRefEntity, never through a
 * backing field. The class attributes mark it as a root entity and tie it to
 * ForecastViewModelCriteria as its condition query type. No member computes, validates or copies
 * one value into another; every slot is independent.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;
using System.Linq.Expressions;

namespace CYVIVO.APS.Kitting.Forecasts.ViewModels
{
    /// <summary>
    /// 预测查询结果集
    /// </summary>
    [Serializable]
    [LabelAttribute("预测订单")]
    [RootEntity]
    [ConditionQueryType(typeof(ForecastViewModelCriteria))]
    public class ForecastViewModel : CYVIVO.Domain.ViewModel
    {

        /// <summary>
        /// 年
        /// </summary>
        [LabelAttribute("年")]
        [Required]
        public static readonly Property<int> YearProperty = P<ForecastViewModel>.Register(e => e.Year);
        /// <summary>
        /// 年
        /// </summary>
        public int Year
        {
            // The value is fetched by handing YearProperty to GetProperty, so the static
            // descriptor, not a field, is the key for this slot. The Required and Label attributes
            // are attached to that descriptor field, not to this accessor.
            get { return this.GetProperty(YearProperty); }
            // Writes go through the same YearProperty that the getter reads, so a value set here
            // is the value read back; if the two ever named different descriptors, that would stop
            // being true. No range check happens here, so any int, including 0 or a negative
            // number, is passed on unchanged.
            set { this.SetProperty(YearProperty, value); }
        }

        /// <summary>
        /// 第1周
        /// </summary>
        [LabelAttribute("第1周")]
        public static readonly Property<decimal> Week1Property = P<ForecastViewModel>.Register(e => e.Week1);
        /// <summary>
        /// 第1周
        /// </summary>
        public decimal Week1
        {
            // Each week accessor pairs with the descriptor of the same number, from Week1 with
            // Week1Property up to Week53 with Week53Property. When adding or copying one of these
            // blocks, the Register lambda, the getter and the setter must all name the same week.
            // Otherwise two columns would silently share one stored value.
            get { return this.GetProperty(Week1Property); }
            // Week quantities are decimal, so fractions add exactly in base ten. Setting Week1 to
            // 0.1 and Week2 to 0.2 gives a sum of exactly 0.3, where double arithmetic would give
            // 0.30000000000000004. There is no sign check, so negative amounts are stored as
            // given.
            set { this.SetProperty(Week1Property, value); }
        }


        /// <summary>
        /// 第2周
        /// </summary>
        [LabelAttribute("第2周")]
        public static readonly Property<decimal> Week2Property = P<ForecastViewModel>.Register(e => e.Week2);
        /// <summary>
        /// 第2周
        /// </summary>
        public decimal Week2
        {
            // Week slots do not affect one another: writing Week2 does not shift, total or clear
            // any neighbouring week.
            get { return this.GetProperty(Week2Property); }
            // The setter accepts any decimal, including values with many fractional digits such as
            // 12.3456. No rounding happens here, so any rounding to whole units has to happen
            // before assignment.
            set { this.SetProperty(Week2Property, value); }
        }


        /// <summary>
        /// 第3周
        /// </summary>
        [LabelAttribute("第3周")]
        public static readonly Property<decimal> Week3Property = P<ForecastViewModel>.Register(e => e.Week3);
        /// <summary>
        /// 第3周
        /// </summary>
        public decimal Week3
        {
            get { return this.GetProperty(Week3Property); }
            set { this.SetProperty(Week3Property, value); }
        }


        /// <summary>
        /// 第4周
        /// </summary>
        [LabelAttribute("第4周")]
        public static readonly Property<decimal> Week4Property = P<ForecastViewModel>.Register(e => e.Week4);
        /// <summary>
        /// 第4周
        /// </summary>
        public decimal Week4
        {
            get { return this.GetProperty(Week4Property); }
            set { this.SetProperty(Week4Property, value); }
        }


        /// <summary>
        /// 第5周
        /// </summary>
        [LabelAttribute("第5周")]
        public static readonly Property<decimal> Week5Property = P<ForecastViewModel>.Register(e => e.Week5);
        /// <summary>
        /// 第5周
        /// </summary>
        public decimal Week5
        {
            get { return this.GetProperty(Week5Property); }
            set { this.SetProperty(Week5Property, value); }
        }


        /// <summary>
        /// 第6周
        /// </summary>
        [LabelAttribute("第6周")]
        public static readonly Property<decimal> Week6Property = P<ForecastViewModel>.Register(e => e.Week6);
        /// <summary>
        /// 第6周
        /// </summary>
        public decimal Week6
        {
            get { return this.GetProperty(Week6Property); }
            set { this.SetProperty(Week6Property, value); }
        }


        /// <summary>
        /// 第7周
        /// </summary>
        [LabelAttribute("第7周")]
        public static readonly Property<decimal> Week7Property = P<ForecastViewModel>.Register(e => e.Week7);
        /// <summary>
        /// 第7周
        /// </summary>
        public decimal Week7
        {
            // Weeks are reached only through these fixed, numbered properties, and this class
            // offers no indexer or collection over them. Code that loops over week numbers must
            // map each number to its descriptor, for example week 7 to Week7Property.
            get { return this.GetProperty(Week7Property); }
            set { this.SetProperty(Week7Property, value); }
        }


        /// <summary>
        /// 第8周
        /// </summary>
        [LabelAttribute("第8周")]
        public static readonly Property<decimal> Week8Property = P<ForecastViewModel>.Register(e => e.Week8);
        /// <summary>
        /// 第8周
        /// </summary>
        public decimal Week8
        {
            get { return this.GetProperty(Week8Property); }
            set { this.SetProperty(Week8Property, value); }
        }


        /// <summary>
        /// 第9周
        /// </summary>
        [LabelAttribute("第9周")]
        public static readonly Property<decimal> Week9Property = P<ForecastViewModel>.Register(e => e.Week9);
        /// <summary>
        /// 第9周
        /// </summary>
        public decimal Week9
        {
            get { return this.GetProperty(Week9Property); }
            set { this.SetProperty(Week9Property, value); }
        }


        /// <summary>
        /// 第10周
        /// </summary>
        [LabelAttribute("第10周")]
        public static readonly Property<decimal> Week10Property = P<ForecastViewModel>.Register(e => e.Week10);
        /// <summary>
        /// 第10周
        /// </summary>
        public decimal Week10
        {
            get { return this.GetProperty(Week10Property); }
            set { this.SetProperty(Week10Property, value); }
        }


        /// <summary>
        /// 第11周
        /// </summary>
        [LabelAttribute("第11周")]
        public static readonly Property<decimal> Week11Property = P<ForecastViewModel>.Register(e => e.Week11);
        /// <summary>
        /// 第11周
        /// </summary>
        public decimal Week11
        {
            get { return this.GetProperty(Week11Property); }
            set { this.SetProperty(Week11Property, value); }
        }


        /// <summary>
        /// 第12周
        /// </summary>
        [LabelAttribute("第12周")]
        public static readonly Property<decimal> Week12Property = P<ForecastViewModel>.Register(e => e.Week12);
        /// <summary>
        /// 第12周
        /// </summary>
        public decimal Week12
        {
            get { return this.GetProperty(Week12Property); }
            set { this.SetProperty(Week12Property, value); }
        }


        /// <summary>
        /// 第13周
        /// </summary>
        [LabelAttribute("第13周")]
        public static readonly Property<decimal> Week13Property = P<ForecastViewModel>.Register(e => e.Week13);
        /// <summary>
        /// 第13周
        /// </summary>
        public decimal Week13
        {
            get { return this.GetProperty(Week13Property); }
            set { this.SetProperty(Week13Property, value); }
        }


        /// <summary>
        /// 第14周
        /// </summary>
        [LabelAttribute("第14周")]
        public static readonly Property<decimal> Week14Property = P<ForecastViewModel>.Register(e => e.Week14);
        /// <summary>
        /// 第14周
        /// </summary>
        public decimal Week14
        {
            get { return this.GetProperty(Week14Property); }
            set { this.SetProperty(Week14Property, value); }
        }


        /// <summary>
        /// 第15周
        /// </summary>
        [LabelAttribute("第15周")]
        public static readonly Property<decimal> Week15Property = P<ForecastViewModel>.Register(e => e.Week15);
        /// <summary>
        /// 第15周
        /// </summary>
        public decimal Week15
        {
            get { return this.GetProperty(Week15Property); }
            set { this.SetProperty(Week15Property, value); }
        }


        /// <summary>
        /// 第16周
        /// </summary>
        [LabelAttribute("第16周")]
        public static readonly Property<decimal> Week16Property = P<ForecastViewModel>.Register(e => e.Week16);
        /// <summary>
        /// 第16周
        /// </summary>
        public decimal Week16
        {
            get { return this.GetProperty(Week16Property); }
            set { this.SetProperty(Week16Property, value); }
        }


        /// <summary>
        /// 第17周
        /// </summary>
        [LabelAttribute("第17周")]
        public static readonly Property<decimal> Week17Property = P<ForecastViewModel>.Register(e => e.Week17);
        /// <summary>
        /// 第17周
        /// </summary>
        public decimal Week17
        {
            get { return this.GetProperty(Week17Property); }
            set { this.SetProperty(Week17Property, value); }
        }


        /// <summary>
        /// 第18周
        /// </summary>
        [LabelAttribute("第18周")]
        public static readonly Property<decimal> Week18Property = P<ForecastViewModel>.Register(e => e.Week18);
        /// <summary>
        /// 第18周
        /// </summary>
        public decimal Week18
        {
            get { return this.GetProperty(Week18Property); }
            set { this.SetProperty(Week18Property, value); }
        }


        /// <summary>
        /// 第19周
        /// </summary>
        [LabelAttribute("第19周")]
        public static readonly Property<decimal> Week19Property = P<ForecastViewModel>.Register(e => e.Week19);
        /// <summary>
        /// 第19周
        /// </summary>
        public decimal Week19
        {
            get { return this.GetProperty(Week19Property); }
            set { this.SetProperty(Week19Property, value); }
        }


        /// <summary>
        /// 第20周
        /// </summary>
        [LabelAttribute("第20周")]
        public static readonly Property<decimal> Week20Property = P<ForecastViewModel>.Register(e => e.Week20);
        /// <summary>
        /// 第20周
        /// </summary>
        public decimal Week20
        {
            get { return this.GetProperty(Week20Property); }
            set { this.SetProperty(Week20Property, value); }
        }


        /// <summary>
        /// 第21周
        /// </summary>
        [LabelAttribute("第21周")]
        public static readonly Property<decimal> Week21Property = P<ForecastViewModel>.Register(e => e.Week21);
        /// <summary>
        /// 第21周
        /// </summary>
        public decimal Week21
        {
            get { return this.GetProperty(Week21Property); }
            set { this.SetProperty(Week21Property, value); }
        }


        /// <summary>
        /// 第22周
        /// </summary>
        [LabelAttribute("第22周")]
        public static readonly Property<decimal> Week22Property = P<ForecastViewModel>.Register(e => e.Week22);
        /// <summary>
        /// 第22周
        /// </summary>
        public decimal Week22
        {
            get { return this.GetProperty(Week22Property); }
            set { this.SetProperty(Week22Property, value); }
        }


        /// <summary>
        /// 第23周
        /// </summary>
        [LabelAttribute("第23周")]
        public static readonly Property<decimal> Week23Property = P<ForecastViewModel>.Register(e => e.Week23);
        /// <summary>
        /// 第23周
        /// </summary>
        public decimal Week23
        {
            get { return this.GetProperty(Week23Property); }
            set { this.SetProperty(Week23Property, value); }
        }


        /// <summary>
        /// 第24周
        /// </summary>
        [LabelAttribute("第24周")]
        public static readonly Property<decimal> Week24Property = P<ForecastViewModel>.Register(e => e.Week24);
        /// <summary>
        /// 第24周
        /// </summary>
        public decimal Week24
        {
            get { return this.GetProperty(Week24Property); }
            set { this.SetProperty(Week24Property, value); }
        }


        /// <summary>
        /// 第25周
        /// </summary>
        [LabelAttribute("第25周")]
        public static readonly Property<decimal> Week25Property = P<ForecastViewModel>.Register(e => e.Week25);
        /// <summary>
        /// 第25周
        /// </summary>
        public decimal Week25
        {
            get { return this.GetProperty(Week25Property); }
            set { this.SetProperty(Week25Property, value); }
        }


        /// <summary>
        /// 第26周
        /// </summary>
        [LabelAttribute("第26周")]
        public static readonly Property<decimal> Week26Property = P<ForecastViewModel>.Register(e => e.Week26);
        /// <summary>
        /// 第26周
        /// </summary>
        public decimal Week26
        {
            // Descriptors such as Week26Property are static readonly, so each is created once for
            // the type and shared by every instance. Only the values set through them belong to a
            // single row.
            get { return this.GetProperty(Week26Property); }
            set { this.SetProperty(Week26Property, value); }
        }


        /// <summary>
        /// 第27周
        /// </summary>
        [LabelAttribute("第27周")]
        public static readonly Property<decimal> Week27Property = P<ForecastViewModel>.Register(e => e.Week27);
        /// <summary>
        /// 第27周
        /// </summary>
        public decimal Week27
        {
            get { return this.GetProperty(Week27Property); }
            set { this.SetProperty(Week27Property, value); }
        }


        /// <summary>
        /// 第28周
        /// </summary>
        [LabelAttribute("第28周")]
        public static readonly Property<decimal> Week28Property = P<ForecastViewModel>.Register(e => e.Week28);
        /// <summary>
        /// 第28周
        /// </summary>
        public decimal Week28
        {
            get { return this.GetProperty(Week28Property); }
            set { this.SetProperty(Week28Property, value); }
        }


        /// <summary>
        /// 第29周
        /// </summary>
        [LabelAttribute("第29周")]
        public static readonly Property<decimal> Week29Property = P<ForecastViewModel>.Register(e => e.Week29);
        /// <summary>
        /// 第29周
        /// </summary>
        public decimal Week29
        {
            get { return this.GetProperty(Week29Property); }
            set { this.SetProperty(Week29Property, value); }
        }


        /// <summary>
        /// 第30周
        /// </summary>
        [LabelAttribute("第30周")]
        public static readonly Property<decimal> Week30Property = P<ForecastViewModel>.Register(e => e.Week30);
        /// <summary>
        /// 第30周
        /// </summary>
        public decimal Week30
        {
            get { return this.GetProperty(Week30Property); }
            set { this.SetProperty(Week30Property, value); }
        }


        /// <summary>
        /// 第31周
        /// </summary>
        [LabelAttribute("第31周")]
        public static readonly Property<decimal> Week31Property = P<ForecastViewModel>.Register(e => e.Week31);
        /// <summary>
        /// 第31周
        /// </summary>
        public decimal Week31
        {
            get { return this.GetProperty(Week31Property); }
            set { this.SetProperty(Week31Property, value); }
        }


        /// <summary>
        /// 第32周
        /// </summary>
        [LabelAttribute("第32周")]
        public static readonly Property<decimal> Week32Property = P<ForecastViewModel>.Register(e => e.Week32);
        /// <summary>
        /// 第32周
        /// </summary>
        public decimal Week32
        {
            get { return this.GetProperty(Week32Property); }
            set { this.SetProperty(Week32Property, value); }
        }


        /// <summary>
        /// 第33周
        /// </summary>
        [LabelAttribute("第33周")]
        public static readonly Property<decimal> Week33Property = P<ForecastViewModel>.Register(e => e.Week33);
        /// <summary>
        /// 第33周
        /// </summary>
        public decimal Week33
        {
            get { return this.GetProperty(Week33Property); }
            set { this.SetProperty(Week33Property, value); }
        }


        /// <summary>
        /// 第34周
        /// </summary>
        [LabelAttribute("第34周")]
        public static readonly Property<decimal> Week34Property = P<ForecastViewModel>.Register(e => e.Week34);
        /// <summary>
        /// 第34周
        /// </summary>
        public decimal Week34
        {
            get { return this.GetProperty(Week34Property); }
            set { this.SetProperty(Week34Property, value); }
        }


        /// <summary>
        /// 第35周
        /// </summary>
        [LabelAttribute("第35周")]
        public static readonly Property<decimal> Week35Property = P<ForecastViewModel>.Register(e => e.Week35);
        /// <summary>
        /// 第35周
        /// </summary>
        public decimal Week35
        {
            get { return this.GetProperty(Week35Property); }
            set { this.SetProperty(Week35Property, value); }
        }


        /// <summary>
        /// 第36周
        /// </summary>
        [LabelAttribute("第36周")]
        public static readonly Property<decimal> Week36Property = P<ForecastViewModel>.Register(e => e.Week36);
        /// <summary>
        /// 第36周
        /// </summary>
        public decimal Week36
        {
            get { return this.GetProperty(Week36Property); }
            set { this.SetProperty(Week36Property, value); }
        }


        /// <summary>
        /// 第37周
        /// </summary>
        [LabelAttribute("第37周")]
        public static readonly Property<decimal> Week37Property = P<ForecastViewModel>.Register(e => e.Week37);
        /// <summary>
        /// 第37周
        /// </summary>
        public decimal Week37
        {
            get { return this.GetProperty(Week37Property); }
            set { this.SetProperty(Week37Property, value); }
        }


        /// <summary>
        /// 第38周
        /// </summary>
        [LabelAttribute("第38周")]
        public static readonly Property<decimal> Week38Property = P<ForecastViewModel>.Register(e => e.Week38);
        /// <summary>
        /// 第38周
        /// </summary>
        public decimal Week38
        {
            get { return this.GetProperty(Week38Property); }
            set { this.SetProperty(Week38Property, value); }
        }


        /// <summary>
        /// 第39周
        /// </summary>
        [LabelAttribute("第39周")]
        public static readonly Property<decimal> Week39Property = P<ForecastViewModel>.Register(e => e.Week39);
        /// <summary>
        /// 第39周
        /// </summary>
        public decimal Week39
        {
            get { return this.GetProperty(Week39Property); }
            set { this.SetProperty(Week39Property, value); }
        }


        /// <summary>
        /// 第40周
        /// </summary>
        [LabelAttribute("第40周")]
        public static readonly Property<decimal> Week40Property = P<ForecastViewModel>.Register(e => e.Week40);
        /// <summary>
        /// 第40周
        /// </summary>
        public decimal Week40
        {
            get { return this.GetProperty(Week40Property); }
            set { this.SetProperty(Week40Property, value); }
        }


        /// <summary>
        /// 第41周
        /// </summary>
        [LabelAttribute("第41周")]
        public static readonly Property<decimal> Week41Property = P<ForecastViewModel>.Register(e => e.Week41);
        /// <summary>
        /// 第41周
        /// </summary>
        public decimal Week41
        {
            get { return this.GetProperty(Week41Property); }
            set { this.SetProperty(Week41Property, value); }
        }


        /// <summary>
        /// 第42周
        /// </summary>
        [LabelAttribute("第42周")]
        public static readonly Property<decimal> Week42Property = P<ForecastViewModel>.Register(e => e.Week42);
        /// <summary>
        /// 第42周
        /// </summary>
        public decimal Week42
        {
            get { return this.GetProperty(Week42Property); }
            set { this.SetProperty(Week42Property, value); }
        }


        /// <summary>
        /// 第43周
        /// </summary>
        [LabelAttribute("第43周")]
        public static readonly Property<decimal> Week43Property = P<ForecastViewModel>.Register(e => e.Week43);
        /// <summary>
        /// 第43周
        /// </summary>
        public decimal Week43
        {
            get { return this.GetProperty(Week43Property); }
            set { this.SetProperty(Week43Property, value); }
        }


        /// <summary>
        /// 第44周
        /// </summary>
        [LabelAttribute("第44周")]
        public static readonly Property<decimal> Week44Property = P<ForecastViewModel>.Register(e => e.Week44);
        /// <summary>
        /// 第44周
        /// </summary>
        public decimal Week44
        {
            get { return this.GetProperty(Week44Property); }
            set { this.SetProperty(Week44Property, value); }
        }


        /// <summary>
        /// 第45周
        /// </summary>
        [LabelAttribute("第45周")]
        public static readonly Property<decimal> Week45Property = P<ForecastViewModel>.Register(e => e.Week45);
        /// <summary>
        /// 第45周
        /// </summary>
        public decimal Week45
        {
            get { return this.GetProperty(Week45Property); }
            set { this.SetProperty(Week45Property, value); }
        }


        /// <summary>
        /// 第46周
        /// </summary>
        [LabelAttribute("第46周")]
        public static readonly Property<decimal> Week46Property = P<ForecastViewModel>.Register(e => e.Week46);
        /// <summary>
        /// 第46周
        /// </summary>
        public decimal Week46
        {
            get { return this.GetProperty(Week46Property); }
            set { this.SetProperty(Week46Property, value); }
        }


        /// <summary>
        /// 第47周
        /// </summary>
        [LabelAttribute("第47周")]
        public static readonly Property<decimal> Week47Property = P<ForecastViewModel>.Register(e => e.Week47);
        /// <summary>
        /// 第47周
        /// </summary>
        public decimal Week47
        {
            get { return this.GetProperty(Week47Property); }
            set { this.SetProperty(Week47Property, value); }
        }


        /// <summary>
        /// 第48周
        /// </summary>
        [LabelAttribute("第48周")]
        public static readonly Property<decimal> Week48Property = P<ForecastViewModel>.Register(e => e.Week48);
        /// <summary>
        /// 第48周
        /// </summary>
        public decimal Week48
        {
            get { return this.GetProperty(Week48Property); }
            set { this.SetProperty(Week48Property, value); }
        }


        /// <summary>
        /// 第49周
        /// </summary>
        [LabelAttribute("第49周")]
        public static readonly Property<decimal> Week49Property = P<ForecastViewModel>.Register(e => e.Week49);
        /// <summary>
        /// 第49周
        /// </summary>
        public decimal Week49
        {
            get { return this.GetProperty(Week49Property); }
            set { this.SetProperty(Week49Property, value); }
        }


        /// <summary>
        /// 第50周
        /// </summary>
        [LabelAttribute("第50周")]
        public static readonly Property<decimal> Week50Property = P<ForecastViewModel>.Register(e => e.Week50);
        /// <summary>
        /// 第50周
        /// </summary>
        public decimal Week50
        {
            get { return this.GetProperty(Week50Property); }
            set { this.SetProperty(Week50Property, value); }
        }


        /// <summary>
        /// 第51周
        /// </summary>
        [LabelAttribute("第51周")]
        public static readonly Property<decimal> Week51Property = P<ForecastViewModel>.Register(e => e.Week51);
        /// <summary>
        /// 第51周
        /// </summary>
        public decimal Week51
        {
            get { return this.GetProperty(Week51Property); }
            set { this.SetProperty(Week51Property, value); }
        }


        /// <summary>
        /// 第52周
        /// </summary>
        [LabelAttribute("第52周")]
        public static readonly Property<decimal> Week52Property = P<ForecastViewModel>.Register(e => e.Week52);
        /// <summary>
        /// 第52周
        /// </summary>
        public decimal Week52
        {
            // 52 × 7 = 364, which is one day short of a common year and two days short of a leap
            // year. That remainder is what the Week53 slot after this one leaves room for.
            get { return this.GetProperty(Week52Property); }
            set { this.SetProperty(Week52Property, value); }
        }


        /// <summary>
        /// 第53周
        /// </summary>
        [LabelAttribute("第53周")]
        public static readonly Property<decimal> Week53Property = P<ForecastViewModel>.Register(e => e.Week53);
        /// <summary>
        /// 第53周
        /// </summary>
        public decimal Week53
        {
            // Nothing in this class checks Week53 against Year, so a value can be stored here for
            // any year, whether or not that year reaches a fifty-third week.
            get { return this.GetProperty(Week53Property); }
            set { this.SetProperty(Week53Property, value); }
        }


        /// <summary>
        /// 产品月预测值
        /// </summary>
        [LabelAttribute("1月")]
        public static readonly Property<decimal> Month1Property = P<ForecastViewModel>.Register(e => e.Month1);
        /// <summary>
        /// 产品月预测值
        /// </summary>
        public decimal Month1
        {
            // Month1 through Month12 share the same summary text and differ only in their
            // descriptor and their label, 1月 to 12月. When these blocks are edited, the descriptor
            // number, the label number and the accessor name must stay equal.
            get { return this.GetProperty(Month1Property); }
            // Monthly values are separate slots, not totals of the weeks. Setting Week1 through
            // Week4 to 10 each leaves Month1 at whatever it held before, so code that needs the
            // two views to agree must write both.
            set { this.SetProperty(Month1Property, value); }
        }


        /// <summary>
        /// 产品月预测值
        /// </summary>
        [LabelAttribute("2月")]
        public static readonly Property<decimal> Month2Property = P<ForecastViewModel>.Register(e => e.Month2);
        /// <summary>
        /// 产品月预测值
        /// </summary>
        public decimal Month2
        {
            get { return this.GetProperty(Month2Property); }
            set { this.SetProperty(Month2Property, value); }
        }


        /// <summary>
        /// 产品月预测值
        /// </summary>
        [LabelAttribute("3月")]
        public static readonly Property<decimal> Month3Property = P<ForecastViewModel>.Register(e => e.Month3);
        /// <summary>
        /// 产品月预测值
        /// </summary>
        public decimal Month3
        {
            get { return this.GetProperty(Month3Property); }
            set { this.SetProperty(Month3Property, value); }
        }


        /// <summary>
        /// 产品月预测值
        /// </summary>
        [LabelAttribute("4月")]
        public static readonly Property<decimal> Month4Property = P<ForecastViewModel>.Register(e => e.Month4);
        /// <summary>
        /// 产品月预测值
        /// </summary>
        public decimal Month4
        {
            get { return this.GetProperty(Month4Property); }
            set { this.SetProperty(Month4Property, value); }
        }


        /// <summary>
        /// 产品月预测值
        /// </summary>
        [LabelAttribute("5月")]
        public static readonly Property<decimal> Month5Property = P<ForecastViewModel>.Register(e => e.Month5);
        /// <summary>
        /// 产品月预测值
        /// </summary>
        public decimal Month5
        {
            get { return this.GetProperty(Month5Property); }
            set { this.SetProperty(Month5Property, value); }
        }


        /// <summary>
        /// 产品月预测值
        /// </summary>
        [LabelAttribute("6月")]
        public static readonly Property<decimal> Month6Property = P<ForecastViewModel>.Register(e => e.Month6);
        /// <summary>
        /// 产品月预测值
        /// </summary>
        public decimal Month6
        {
            get { return this.GetProperty(Month6Property); }
            set { this.SetProperty(Month6Property, value); }
        }


        /// <summary>
        /// 产品月预测值
        /// </summary>
        [LabelAttribute("7月")]
        public static readonly Property<decimal> Month7Property = P<ForecastViewModel>.Register(e => e.Month7);
        /// <summary>
        /// 产品月预测值
        /// </summary>
        public decimal Month7
        {
            get { return this.GetProperty(Month7Property); }
            set { this.SetProperty(Month7Property, value); }
        }


        /// <summary>
        /// 产品月预测值
        /// </summary>
        [LabelAttribute("8月")]
        public static readonly Property<decimal> Month8Property = P<ForecastViewModel>.Register(e => e.Month8);
        /// <summary>
        /// 产品月预测值
        /// </summary>
        public decimal Month8
        {
            get { return this.GetProperty(Month8Property); }
            set { this.SetProperty(Month8Property, value); }
        }


        /// <summary>
        /// 产品月预测值
        /// </summary>
        [LabelAttribute("9月")]
        public static readonly Property<decimal> Month9Property = P<ForecastViewModel>.Register(e => e.Month9);
        /// <summary>
        /// 产品月预测值
        /// </summary>
        public decimal Month9
        {
            get { return this.GetProperty(Month9Property); }
            set { this.SetProperty(Month9Property, value); }
        }


        /// <summary>
        /// 产品月预测值
        /// </summary>
        [LabelAttribute("10月")]
        public static readonly Property<decimal> Month10Property = P<ForecastViewModel>.Register(e => e.Month10);
        /// <summary>
        /// 产品月预测值
        /// </summary>
        public decimal Month10
        {
            get { return this.GetProperty(Month10Property); }
            set { this.SetProperty(Month10Property, value); }
        }


        /// <summary>
        /// 产品月预测值
        /// </summary>
        [LabelAttribute("11月")]
        public static readonly Property<decimal> Month11Property = P<ForecastViewModel>.Register(e => e.Month11);
        /// <summary>
        /// 产品月预测值
        /// </summary>
        public decimal Month11
        {
            get { return this.GetProperty(Month11Property); }
            set { this.SetProperty(Month11Property, value); }
        }


        /// <summary>
        /// 产品月预测值
        /// </summary>
        [LabelAttribute("12月")]
        public static readonly Property<decimal> Month12Property = P<ForecastViewModel>.Register(e => e.Month12);
        /// <summary>
        /// 产品月预测值
        /// </summary>
        public decimal Month12
        {
            // Month12 is the last of the twelve monthly slots, and this class has no yearly total
            // property. A year's sum has to be computed by the caller; for example, twelve months
            // of 100 each give 1200.
            get { return this.GetProperty(Month12Property); }
            set { this.SetProperty(Month12Property, value); }
        }


        /// <summary>
        /// 物料Id
        /// </summary>
        public static readonly IRefIdProperty ItemIdProperty = P<ForecastViewModel>.RegisterRefId(e => e.ItemId);
        /// <summary>
        /// 物料Id
        /// </summary>
        public double ItemId
        {
            // ItemId is typed as double, which holds every whole number up to 2^53
            // (9007199254740992) exactly. Beyond that, neighbouring integers collapse:
            // 9007199254740993 cannot be represented and reads as 9007199254740992.
            get
            {
                // GetRefId reads the id held for ItemIdProperty, and the explicit cast turns it
                // into this property's double. ItemProperty was registered against this same
                // descriptor, so this is the id of the Item reference below.
                return (double)GetRefId(ItemIdProperty);
            }
            // The setter passes the double on without conversion or check, so a value such as 0 or
            // a negative number is not rejected here.
            set
            {
                // The id is written through SetRefId on ItemIdProperty, the key that ItemProperty
                // was registered with. Writing it therefore changes which item the row refers to;
                // it does not edit any field of an Item object.
                SetRefId(ItemIdProperty, value);
            }
        }

        /// <summary>
        /// 物料
        /// </summary>
        [LabelAttribute("物料")]
        [Required]
        public static readonly RefEntityProperty<CYVIVO.Items.Item> ItemProperty = P<ForecastViewModel>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>
        /// 物料
        /// </summary>
        public CYVIVO.Items.Item Item
        {
            get
            {
                // GetRefEntity works through ItemProperty, which was registered with
                // ItemIdProperty as its id. The entity returned here and the ItemId number
                // therefore describe the same reference from two sides.
                return GetRefEntity(ItemProperty);
            }
            set
            {
                // SetRefEntity stores the reference through ItemProperty. The Required attribute
                // is attached to ItemProperty, not to ItemIdProperty, so the requirement is
                // declared on the entity side of the pair.
                SetRefEntity(ItemProperty, value);
            }
        }
        /// <summary>
        /// 年(修改前)
        /// </summary>
        [LabelAttribute("年(修改前)")]
        public static readonly Property<int> OriginalYearProperty = P<ForecastViewModel>.Register(e => e.OriginalYear);
        /// <summary>
        /// 年(修改前)
        /// </summary>
        public int OriginalYear
        {
            // OriginalYear is a plain int slot labelled as the year before editing. Nothing in
            // this class copies Year into it, so it holds only what callers set; comparing the two
            // shows whether a row's year was changed.
            get { return this.GetProperty(OriginalYearProperty); }
            // Unlike Year, OriginalYear carries no Required attribute, and the setter stores any
            // int unchanged.
            set { this.SetProperty(OriginalYearProperty, value); }
        }

        /// <summary>
        /// 物料(修改前)
        /// </summary>
        [LabelAttribute("物料(修改前)")]
        public static readonly Property<double> OriginalItemIdProperty = P<ForecastViewModel>.Register(e => e.OriginalItemId);
        /// <summary>
        /// 物料(修改前)
        /// </summary>
        public double OriginalItemId
        {
            // OriginalItemId is registered with Register as a plain double, not with
            // RegisterRefId, so it carries no link to an Item entity. It can only be compared as a
            // number with ItemId; for instance, OriginalItemId 42 against ItemId 57 shows the
            // row's item was changed.
            get { return this.GetProperty(OriginalItemIdProperty); }
            // Keeping the earlier year and item id in their own slots lets one row hold the old
            // and the new year-and-item pair side by side. Nothing here keeps them in step with
            // Year or ItemId, so callers must set them.
            set { this.SetProperty(OriginalItemIdProperty, value); }
        }
    }

}
