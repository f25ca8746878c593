/*
 * Holds a snapshot of an adhesive-backing production line as a serializable root view model made
 * only of framework-managed properties. These cover ten upper and ten lower oven readings, ten
 * upper and ten lower fan readings, line speed, line status, start and end times, a temperature
 * alarm, two winding-roller values and a creation-time text. Each value is a pair: a static
 * descriptor field and a public property. The property keeps no backing field; its getter and
 * setter pass that descriptor to GetProperty and SetProperty on the ViewModel base, so the
 * descriptor is the only key to the stored value. Nothing here computes or checks values; the type
 * only carries them.
 */
using System;

using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.WorkFlow;
using CYVIVO.ESop;
using CYVIVO.Packages;
namespace CYVIVO.MES.AdhesiveScadaHis
{
    /// <summary>
    /// The Label gives the screen title, which reads as an adhesive-backing production status view.
    /// ConditionQueryType names AdhesiveScadaHisViewModelCriteria through typeof, so renaming or
    /// moving that criteria class without updating this line fails at compile time, not at run
    /// time.
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(AdhesiveScadaHisViewModelCriteria))]
    [Label ( "背胶生产现状查看" ) ]
    public class AdhesiveScadaHisViewModel:ViewModel
    {
        #region DynamicScript    
         /// <summary>
         /// Every value uses the same three-part block: a Label with the display text (here upper
         /// oven no. 1), a static readonly Property&lt;T&gt; whose type argument matches the CLR
         /// property's type, and a Register call whose lambda names that same property. When
         /// copying a block to add a reading, change all three names together, or two properties
         /// can end up sharing or crossing one descriptor.
         /// </summary>
         [Label ( "上烘箱1号" ) ]
                public static readonly CYVIVO.Domain.Property<string> Temp_01_upProperty = P<AdhesiveScadaHisViewModel>.Register ( e => e . Temp_01_up );

                /// <summary>
                /// The reading is held as a string, not a number, so it is whatever text was
                /// written. Code that compares or charts temperatures must parse it first and
                /// handle empty or unparsable text itself. As text, "95" sorts after "100" because
                /// '9' is greater than '1'.
                /// </summary>
                public string Temp_01_up 
                {
                // Reads through the descriptor, so the value returned is the one SetProperty last
                // stored under Temp_01_upProperty on this instance, not a field of this class.
                get { return GetProperty ( Temp_01_upProperty ); }
                // The getter and setter must name the same descriptor. If this setter used
                // Temp_02_upProperty, writing Temp_01_up would change what Temp_02_up reads and
                // leave this property unchanged.
                set { SetProperty ( Temp_01_upProperty , value ); }
                } 
         /// <summary>
         /// Upper ovens are numbered 01 to 10 in the names and 1 to 10 in the labels. The zero
         /// padding keeps the names in numeric order when sorted as text, so Temp_02_up comes
         /// before Temp_10_up.
         /// </summary>
         [Label ( "上烘箱2号" ) ]
                public static readonly CYVIVO.Domain.Property<string> Temp_02_upProperty = P<AdhesiveScadaHisViewModel>.Register ( e => e . Temp_02_up );

                public string Temp_02_up 
                {
                get { return GetProperty ( Temp_02_upProperty ); }
                set { SetProperty ( Temp_02_upProperty , value ); }
                } 
         [Label ( "上烘箱3号" ) ]
                public static readonly CYVIVO.Domain.Property<string> Temp_03_upProperty = P<AdhesiveScadaHisViewModel>.Register ( e => e . Temp_03_up );

                public string Temp_03_up 
                {
                get { return GetProperty ( Temp_03_upProperty ); }
                set { SetProperty ( Temp_03_upProperty , value ); }
                } 
         /// <summary>
         /// Static field initializers run in textual order during type initialization. Temp_01_up
         /// is therefore registered before Temp_02_up and so on, down to Update_Time, and all of
         /// this happens before any getter or setter first touches a descriptor.
         /// </summary>
         [Label ( "上烘箱4号" ) ]
                public static readonly CYVIVO.Domain.Property<string> Temp_04_upProperty = P<AdhesiveScadaHisViewModel>.Register ( e => e . Temp_04_up );

                public string Temp_04_up 
                {
                get { return GetProperty ( Temp_04_upProperty ); }
                set { SetProperty ( Temp_04_upProperty , value ); }
                } 
         [Label ( "上烘箱5号" ) ]
                public static readonly CYVIVO.Domain.Property<string> Temp_05_upProperty = P<AdhesiveScadaHisViewModel>.Register ( e => e . Temp_05_up );

                public string Temp_05_up 
                {
                get { return GetProperty ( Temp_05_upProperty ); }
                set { SetProperty ( Temp_05_upProperty , value ); }
                } 
         [Label ( "上烘箱6号" ) ]
                public static readonly CYVIVO.Domain.Property<string> Temp_06_upProperty = P<AdhesiveScadaHisViewModel>.Register ( e => e . Temp_06_up );

                public string Temp_06_up 
                {
                get { return GetProperty ( Temp_06_upProperty ); }
                set { SetProperty ( Temp_06_upProperty , value ); }
                } 
         [Label ( "上烘箱7号" ) ]
                public static readonly CYVIVO.Domain.Property<string> Temp_07_upProperty = P<AdhesiveScadaHisViewModel>.Register ( e => e . Temp_07_up );

                public string Temp_07_up 
                {
                get { return GetProperty ( Temp_07_upProperty ); }
                set { SetProperty ( Temp_07_upProperty , value ); }
                } 
         [Label ( "上烘箱8号" ) ]
                public static readonly CYVIVO.Domain.Property<string> Temp_08_upProperty = P<AdhesiveScadaHisViewModel>.Register ( e => e . Temp_08_up );

                public string Temp_08_up 
                {
                get { return GetProperty ( Temp_08_upProperty ); }
                set { SetProperty ( Temp_08_upProperty , value ); }
                } 
         [Label ( "上烘箱9号" ) ]
                public static readonly CYVIVO.Domain.Property<string> Temp_09_upProperty = P<AdhesiveScadaHisViewModel>.Register ( e => e . Temp_09_up );

                public string Temp_09_up 
                {
                get { return GetProperty ( Temp_09_upProperty ); }
                set { SetProperty ( Temp_09_upProperty , value ); }
                } 
         /// <summary>
         /// This is the tenth and last upper oven. Nothing in the class loops over ovens by index,
         /// so an eleventh oven would need its own descriptor and property, such as Temp_11_up,
         /// written out like the others.
         /// </summary>
         [Label ( "上烘箱10号" ) ]
                public static readonly CYVIVO.Domain.Property<string> Temp_10_upProperty = P<AdhesiveScadaHisViewModel>.Register ( e => e . Temp_10_up );

                public string Temp_10_up 
                {
                get { return GetProperty ( Temp_10_upProperty ); }
                set { SetProperty ( Temp_10_upProperty , value ); }
                } 
         /// <summary>
         /// The lower-oven block mirrors the upper one: Temp_01_down to Temp_10_down, labelled 1 to
         /// 10. Upper oven n and lower oven n are paired only by the shared number in their names.
         /// </summary>
         [Label ( "下烘箱1号" ) ]
                public static readonly CYVIVO.Domain.Property<string> Temp_01_downProperty = P<AdhesiveScadaHisViewModel>.Register ( e => e . Temp_01_down );

                public string Temp_01_down 
                {
                get { return GetProperty ( Temp_01_downProperty ); }
                set { SetProperty ( Temp_01_downProperty , value ); }
                } 
         [Label ( "下烘箱2号" ) ]
                public static readonly CYVIVO.Domain.Property<string> Temp_02_downProperty = P<AdhesiveScadaHisViewModel>.Register ( e => e . Temp_02_down );

                public string Temp_02_down 
                {
                get { return GetProperty ( Temp_02_downProperty ); }
                set { SetProperty ( Temp_02_downProperty , value ); }
                } 
         [Label ( "下烘箱3号" ) ]
                public static readonly CYVIVO.Domain.Property<string> Temp_03_downProperty = P<AdhesiveScadaHisViewModel>.Register ( e => e . Temp_03_down );

                public string Temp_03_down 
                {
                get { return GetProperty ( Temp_03_downProperty ); }
                set { SetProperty ( Temp_03_downProperty , value ); }
                } 
         [Label ( "下烘箱4号" ) ]
                public static readonly CYVIVO.Domain.Property<string> Temp_04_downProperty = P<AdhesiveScadaHisViewModel>.Register ( e => e . Temp_04_down );

                public string Temp_04_down 
                {
                get { return GetProperty ( Temp_04_downProperty ); }
                set { SetProperty ( Temp_04_downProperty , value ); }
                } 
         [Label ( "下烘箱5号" ) ]
                public static readonly CYVIVO.Domain.Property<string> Temp_05_downProperty = P<AdhesiveScadaHisViewModel>.Register ( e => e . Temp_05_down );

                public string Temp_05_down 
                {
                get { return GetProperty ( Temp_05_downProperty ); }
                set { SetProperty ( Temp_05_downProperty , value ); }
                } 
         [Label ( "下烘箱6号" ) ]
                public static readonly CYVIVO.Domain.Property<string> Temp_06_downProperty = P<AdhesiveScadaHisViewModel>.Register ( e => e . Temp_06_down );

                public string Temp_06_down 
                {
                get { return GetProperty ( Temp_06_downProperty ); }
                set { SetProperty ( Temp_06_downProperty , value ); }
                } 
         [Label ( "下烘箱7号" ) ]
                public static readonly CYVIVO.Domain.Property<string> Temp_07_downProperty = P<AdhesiveScadaHisViewModel>.Register ( e => e . Temp_07_down );

                public string Temp_07_down 
                {
                get { return GetProperty ( Temp_07_downProperty ); }
                set { SetProperty ( Temp_07_downProperty , value ); }
                } 
         [Label ( "下烘箱8号" ) ]
                public static readonly CYVIVO.Domain.Property<string> Temp_08_downProperty = P<AdhesiveScadaHisViewModel>.Register ( e => e . Temp_08_down );

                public string Temp_08_down 
                {
                get { return GetProperty ( Temp_08_downProperty ); }
                set { SetProperty ( Temp_08_downProperty , value ); }
                } 
         [Label ( "下烘箱9号" ) ]
                public static readonly CYVIVO.Domain.Property<string> Temp_09_downProperty = P<AdhesiveScadaHisViewModel>.Register ( e => e . Temp_09_down );

                public string Temp_09_down 
                {
                get { return GetProperty ( Temp_09_downProperty ); }
                set { SetProperty ( Temp_09_downProperty , value ); }
                } 
         [Label ( "下烘箱10号" ) ]
                public static readonly CYVIVO.Domain.Property<string> Temp_10_downProperty = P<AdhesiveScadaHisViewModel>.Register ( e => e . Temp_10_down );

                /// <summary>
                /// This is the last lower oven, which gives twenty oven values in all: ten with the
                /// _up suffix and ten with _down.
                /// </summary>
                public string Temp_10_down 
                {
                get { return GetProperty ( Temp_10_downProperty ); }
                set { SetProperty ( Temp_10_downProperty , value ); }
                } 
         /// <summary>
         /// Fan readings use the Speed_ prefix with the same 01 to 10 numbering and up/down
         /// suffixes as the ovens. Speed_device further down also starts with Speed_ but is
         /// labelled as the line speed, not a fan.
         /// </summary>
         [Label ( "上风机1号" ) ]
                public static readonly CYVIVO.Domain.Property<string> Speed_01_upProperty = P<AdhesiveScadaHisViewModel>.Register ( e => e . Speed_01_up );

                /// <summary>
                /// Like the oven values, fan readings are strings. A value such as "1200" must be
                /// parsed before any arithmetic, and text comparison would put "900" above "1200".
                /// </summary>
                public string Speed_01_up 
                {
                get { return GetProperty ( Speed_01_upProperty ); }
                set { SetProperty ( Speed_01_upProperty , value ); }
                } 
         [Label ( "上风机2号" ) ]
                public static readonly CYVIVO.Domain.Property<string> Speed_02_upProperty = P<AdhesiveScadaHisViewModel>.Register ( e => e . Speed_02_up );

                public string Speed_02_up 
                {
                get { return GetProperty ( Speed_02_upProperty ); }
                set { SetProperty ( Speed_02_upProperty , value ); }
                } 
         [Label ( "上风机3号" ) ]
                public static readonly CYVIVO.Domain.Property<string> Speed_03_upProperty = P<AdhesiveScadaHisViewModel>.Register ( e => e . Speed_03_up );

                public string Speed_03_up 
                {
                get { return GetProperty ( Speed_03_upProperty ); }
                set { SetProperty ( Speed_03_upProperty , value ); }
                } 
         [Label ( "上风机4号" ) ]
                public static readonly CYVIVO.Domain.Property<string> Speed_04_upProperty = P<AdhesiveScadaHisViewModel>.Register ( e => e . Speed_04_up );

                public string Speed_04_up 
                {
                get { return GetProperty ( Speed_04_upProperty ); }
                set { SetProperty ( Speed_04_upProperty , value ); }
                } 
         [Label ( "上风机5号" ) ]
                public static readonly CYVIVO.Domain.Property<string> Speed_05_upProperty = P<AdhesiveScadaHisViewModel>.Register ( e => e . Speed_05_up );

                public string Speed_05_up 
                {
                get { return GetProperty ( Speed_05_upProperty ); }
                set { SetProperty ( Speed_05_upProperty , value ); }
                } 
         [Label ( "上风机6号" ) ]
                public static readonly CYVIVO.Domain.Property<string> Speed_06_upProperty = P<AdhesiveScadaHisViewModel>.Register ( e => e . Speed_06_up );

                public string Speed_06_up 
                {
                get { return GetProperty ( Speed_06_upProperty ); }
                set { SetProperty ( Speed_06_upProperty , value ); }
                } 
         [Label ( "上风机7号" ) ]
                public static readonly CYVIVO.Domain.Property<string> Speed_07_upProperty = P<AdhesiveScadaHisViewModel>.Register ( e => e . Speed_07_up );

                public string Speed_07_up 
                {
                get { return GetProperty ( Speed_07_upProperty ); }
                set { SetProperty ( Speed_07_upProperty , value ); }
                } 
         [Label ( "上风机8号" ) ]
                public static readonly CYVIVO.Domain.Property<string> Speed_08_upProperty = P<AdhesiveScadaHisViewModel>.Register ( e => e . Speed_08_up );

                public string Speed_08_up 
                {
                get { return GetProperty ( Speed_08_upProperty ); }
                set { SetProperty ( Speed_08_upProperty , value ); }
                } 
         [Label ( "上风机9号" ) ]
                public static readonly CYVIVO.Domain.Property<string> Speed_09_upProperty = P<AdhesiveScadaHisViewModel>.Register ( e => e . Speed_09_up );

                public string Speed_09_up 
                {
                get { return GetProperty ( Speed_09_upProperty ); }
                set { SetProperty ( Speed_09_upProperty , value ); }
                } 
         /// <summary>
         /// This is the tenth upper fan, which closes the upper-fan group of ten.
         /// </summary>
         [Label ( "上风机10号" ) ]
                public static readonly CYVIVO.Domain.Property<string> Speed_10_upProperty = P<AdhesiveScadaHisViewModel>.Register ( e => e . Speed_10_up );

                public string Speed_10_up 
                {
                get { return GetProperty ( Speed_10_upProperty ); }
                set { SetProperty ( Speed_10_upProperty , value ); }
                } 
         /// <summary>
         /// The lower-fan block mirrors the upper fans, Speed_01_down to Speed_10_down. Lower fan n
         /// and upper fan n share the number n.
         /// </summary>
         [Label ( "下风机1号" ) ]
                public static readonly CYVIVO.Domain.Property<string> Speed_01_downProperty = P<AdhesiveScadaHisViewModel>.Register ( e => e . Speed_01_down );

                public string Speed_01_down 
                {
                get { return GetProperty ( Speed_01_downProperty ); }
                set { SetProperty ( Speed_01_downProperty , value ); }
                } 
         [Label ( "下风机2号" ) ]
                public static readonly CYVIVO.Domain.Property<string> Speed_02_downProperty = P<AdhesiveScadaHisViewModel>.Register ( e => e . Speed_02_down );

                public string Speed_02_down 
                {
                get { return GetProperty ( Speed_02_downProperty ); }
                set { SetProperty ( Speed_02_downProperty , value ); }
                } 
         [Label ( "下风机3号" ) ]
                public static readonly CYVIVO.Domain.Property<string> Speed_03_downProperty = P<AdhesiveScadaHisViewModel>.Register ( e => e . Speed_03_down );

                public string Speed_03_down 
                {
                get { return GetProperty ( Speed_03_downProperty ); }
                set { SetProperty ( Speed_03_downProperty , value ); }
                } 
         [Label ( "下风机4号" ) ]
                public static readonly CYVIVO.Domain.Property<string> Speed_04_downProperty = P<AdhesiveScadaHisViewModel>.Register ( e => e . Speed_04_down );

                public string Speed_04_down 
                {
                get { return GetProperty ( Speed_04_downProperty ); }
                set { SetProperty ( Speed_04_downProperty , value ); }
                } 
         [Label ( "下风机5号" ) ]
                public static readonly CYVIVO.Domain.Property<string> Speed_05_downProperty = P<AdhesiveScadaHisViewModel>.Register ( e => e . Speed_05_down );

                public string Speed_05_down 
                {
                get { return GetProperty ( Speed_05_downProperty ); }
                set { SetProperty ( Speed_05_downProperty , value ); }
                } 
         [Label ( "下风机6号" ) ]
                public static readonly CYVIVO.Domain.Property<string> Speed_06_downProperty = P<AdhesiveScadaHisViewModel>.Register ( e => e . Speed_06_down );

                public string Speed_06_down 
                {
                get { return GetProperty ( Speed_06_downProperty ); }
                set { SetProperty ( Speed_06_downProperty , value ); }
                } 
         [Label ( "下风机7号" ) ]
                public static readonly CYVIVO.Domain.Property<string> Speed_07_downProperty = P<AdhesiveScadaHisViewModel>.Register ( e => e . Speed_07_down );

                public string Speed_07_down 
                {
                get { return GetProperty ( Speed_07_downProperty ); }
                set { SetProperty ( Speed_07_downProperty , value ); }
                } 
         [Label ( "下风机8号" ) ]
                public static readonly CYVIVO.Domain.Property<string> Speed_08_downProperty = P<AdhesiveScadaHisViewModel>.Register ( e => e . Speed_08_down );

                public string Speed_08_down 
                {
                get { return GetProperty ( Speed_08_downProperty ); }
                set { SetProperty ( Speed_08_downProperty , value ); }
                } 
         [Label ( "下风机9号" ) ]
                public static readonly CYVIVO.Domain.Property<string> Speed_09_downProperty = P<AdhesiveScadaHisViewModel>.Register ( e => e . Speed_09_down );

                public string Speed_09_down 
                {
                get { return GetProperty ( Speed_09_downProperty ); }
                set { SetProperty ( Speed_09_downProperty , value ); }
                } 
         [Label ( "下风机10号" ) ]
                public static readonly CYVIVO.Domain.Property<string> Speed_10_downProperty = P<AdhesiveScadaHisViewModel>.Register ( e => e . Speed_10_down );

                /// <summary>
                /// This is the last of the forty numbered readings (20 oven, 20 fan). All the
                /// remaining properties are single values, not numbered series.
                /// </summary>
                public string Speed_10_down 
                {
                get { return GetProperty ( Speed_10_downProperty ); }
                set { SetProperty ( Speed_10_downProperty , value ); }
                } 
         /// <summary>
         /// This is the one line-speed value, labelled speed. Its name shares the Speed_ prefix
         /// with the fans, but it has no number or up/down suffix.
         /// </summary>
         [Label ( "速度" ) ]
                public static readonly CYVIVO.Domain.Property<string> Speed_deviceProperty = P<AdhesiveScadaHisViewModel>.Register ( e => e . Speed_device );

                /// <summary>
                /// The speed is stored as text, like the fan readings. Any unit or number format is
                /// whatever the writer put in.
                /// </summary>
                public string Speed_device 
                {
                get { return GetProperty ( Speed_deviceProperty ); }
                set { SetProperty ( Speed_deviceProperty , value ); }
                } 
         /// <summary>
         /// The line status is free text. No fixed set of states is enforced here, so any string,
         /// including an empty one, is accepted and stored as is.
         /// </summary>
         [Label ( "状态" ) ]
                public static readonly CYVIVO.Domain.Property<string> Line_StatusProperty = P<AdhesiveScadaHisViewModel>.Register ( e => e . Line_Status );

                /// <summary>
                /// Readers that branch on status must compare against the exact strings writers
                /// use, since nothing in this class normalises case or spacing.
                /// </summary>
                public string Line_Status 
                {
                get { return GetProperty ( Line_StatusProperty ); }
                set { SetProperty ( Line_StatusProperty , value ); }
                } 
         /// <summary>
         /// StartTime and EndTime are the only DateTime properties. Because DateTime is a value
         /// type, neither can hold null; an unset time must be read as whatever value the base
         /// returns for it.
         /// </summary>
         [Label ( "开始时间" ) ]
                public static readonly CYVIVO.Domain.Property<System.DateTime> StartTimeProperty = P<AdhesiveScadaHisViewModel>.Register ( e => e . StartTime );

                /// <summary>
                /// The setter stores any DateTime without relating it to EndTime. For example, a
                /// start at 10:00 with an end at 09:00 is kept as written.
                /// </summary>
                public System.DateTime StartTime 
                {
                get { return GetProperty ( StartTimeProperty ); }
                set { SetProperty ( StartTimeProperty , value ); }
                } 
         /// <summary>
         /// This is the end of the time span that starts at StartTime, labelled end time.
         /// </summary>
         [Label ( "结束时间" ) ]
                public static readonly CYVIVO.Domain.Property<System.DateTime> EndTimeProperty = P<AdhesiveScadaHisViewModel>.Register ( e => e . EndTime );

                /// <summary>
                /// As with StartTime, ordering the two times and checking the span between them is
                /// up to callers.
                /// </summary>
                public System.DateTime EndTime 
                {
                get { return GetProperty ( EndTimeProperty ); }
                set { SetProperty ( EndTimeProperty , value ); }
                } 
         /// <summary>
         /// The temperature alarm is a separate text value. It is not derived from the twenty oven
         /// readings in this class, so it changes only when something writes it.
         /// </summary>
         [Label ( "温度报警" ) ]
                public static readonly CYVIVO.Domain.Property<string> WarnProperty = P<AdhesiveScadaHisViewModel>.Register ( e => e . Warn );

                /// <summary>
                /// Because Warn is set on its own, it can disagree with the oven values it refers
                /// to; the class keeps no link between them.
                /// </summary>
                public string Warn 
                {
                get { return GetProperty ( WarnProperty ); }
                set { SetProperty ( WarnProperty , value ); }
                } 
         /// <summary>
         /// Da_Juan1 and Da_Juan2 are labelled as winding rollers 1 and 2. They follow the same
         /// string pattern, use numbers without zero padding, and have no up/down suffix.
         /// </summary>
         [Label ( "打卷棍1" ) ]
                public static readonly CYVIVO.Domain.Property<string> Da_Juan1Property = P<AdhesiveScadaHisViewModel>.Register ( e => e . Da_Juan1 );

                public string Da_Juan1 
                {
                get { return GetProperty ( Da_Juan1Property ); }
                set { SetProperty ( Da_Juan1Property , value ); }
                } 
         /// <summary>
         /// This is the second winding-roller value. Its descriptor and property must be changed
         /// together with Da_Juan1's if the pair is renamed.
         /// </summary>
         [Label ( "打卷棍2" ) ]
                public static readonly CYVIVO.Domain.Property<string> Da_Juan2Property = P<AdhesiveScadaHisViewModel>.Register ( e => e . Da_Juan2 );

                public string Da_Juan2 
                {
                get { return GetProperty ( Da_Juan2Property ); }
                set { SetProperty ( Da_Juan2Property , value ); }
                } 
         /// <summary>
         /// Update_Time is labelled as creation time, but unlike StartTime and EndTime it is a
         /// string. Its format is whatever the writer supplied, and it sorts as text, not by date.
         /// </summary>
         [Label ( "创建时间" ) ]
                public static readonly CYVIVO.Domain.Property<string> Update_TimeProperty = P<AdhesiveScadaHisViewModel>.Register ( e => e . Update_Time );

                /// <summary>
                /// Callers that need a date from Update_Time must parse the string and handle empty
                /// or malformed text. This class never converts it.
                /// </summary>
                public string Update_Time 
                {
                get { return GetProperty ( Update_TimeProperty ); }
                set { SetProperty ( Update_TimeProperty , value ); }
                } 
       #endregion DynamicScript  
    }
}
