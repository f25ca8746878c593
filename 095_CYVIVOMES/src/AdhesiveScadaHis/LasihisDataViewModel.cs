/*
 * Describes one row of wire-drawing equipment history as a framework view model. Each value is a
 * string held in the managed property store, reached through a static Property descriptor
 * registered with P<LasihisDataViewModel>.Register and a CLR wrapper that calls GetProperty and
 * SetProperty. The class is a root entity whose condition query type is
 * LasihisDataViewModelCriteria, so rows come from that criteria's Fetch rather than being built
 * here. No property parses, converts or validates its value, so speeds and temperatures arrive and
 * stay as text.
 */
using System;

namespace CYVIVO.MES.AdhesiveScadaHis
{
    using CYVIVO.Domain;
    using CYVIVO.ManagedProperty;
    using CYVIVO.MetaModel;
    using CYVIVO.ObjectModel;

    /// <summary>
    /// ConditionQueryType ties this model to LasihisDataViewModelCriteria. Keeping every property a
    /// string means each stored value fits the Serializable marking without any extra work.
    /// </summary>
    [RootEntity]
    [ConditionQueryType(typeof(LasihisDataViewModelCriteria))]
    [Label("拉丝设备历史信息")]
    [Serializable]
    public class LasihisDataViewModel : ViewModel
    {
        /// <summary>
        /// The value is stored as text, not as DateTime, so comparing two values compares
        /// characters: "9:00" orders after "10:00".
        /// </summary>
        [Label("创建时间")]
        public static readonly Property<string> Update_TimeProperty = P<LasihisDataViewModel>.Register(e => e.Update_Time);
        public string Update_Time
        { 
            get { return GetProperty(Update_TimeProperty); }
            set { SetProperty(Update_TimeProperty, value); }
        }

        /// <summary>
        /// AssectCode is spelled this way in the descriptor, the lambda and the wrapper.
        /// RecipeRecordViewModel uses AssetCode, so code that matches the two models must use each
        /// name as written.
        /// </summary>
        [Label("机台号")]
        public static readonly Property<string> AssectCodeProperty = P<LasihisDataViewModel>.Register(e => e.AssectCode);
        public string AssectCode
        { 
            get { return GetProperty(AssectCodeProperty); }
            set { SetProperty(AssectCodeProperty, value); }
        }

        /// <summary>
        /// The four numbered ZhuJi slots share one pattern: each holds a single reading as text,
        /// and null or empty values pass through unchanged.
        /// </summary>
        [Label("主机1")]
        public static readonly Property<string> Speed_ZhuJi1Property = P<LasihisDataViewModel>.Register(e => e.Speed_ZhuJi1);
        public string Speed_ZhuJi1
        { 
            get { return GetProperty(Speed_ZhuJi1Property); }
            set { SetProperty(Speed_ZhuJi1Property, value); }
        }

        [Label("主机2")]
        public static readonly Property<string> Speed_ZhuJi2Property = P<LasihisDataViewModel>.Register(e => e.Speed_ZhuJi2);
        public string Speed_ZhuJi2
        { 
            get { return GetProperty(Speed_ZhuJi2Property); }
            set { SetProperty(Speed_ZhuJi2Property, value); }
        }

        [Label("主机3")]
        public static readonly Property<string> Speed_ZhuJi3Property = P<LasihisDataViewModel>.Register(e => e.Speed_ZhuJi3);
        public string Speed_ZhuJi3
        { 
            get { return GetProperty(Speed_ZhuJi3Property); }
            set { SetProperty(Speed_ZhuJi3Property, value); }
        }

        [Label("主机4")]
        public static readonly Property<string> Speed_ZhuJi4Property = P<LasihisDataViewModel>.Register(e => e.Speed_ZhuJi4);
        public string Speed_ZhuJi4
        { 
            get { return GetProperty(Speed_ZhuJi4Property); }
            set { SetProperty(Speed_ZhuJi4Property, value); }
        }

        /// <summary>
        /// The four JiLiang slots follow the same pattern as the ZhuJi ones, with one string per
        /// numbered unit and no unit conversion.
        /// </summary>
        [Label("计量1")]
        public static readonly Property<string> Speed_JiLiang1Property = P<LasihisDataViewModel>.Register(e => e.Speed_JiLiang1);
        public string Speed_JiLiang1
        { 
            get { return GetProperty(Speed_JiLiang1Property); }
            set { SetProperty(Speed_JiLiang1Property, value); }
        }

        [Label("计量2")]
        public static readonly Property<string> Speed_JiLiang2Property = P<LasihisDataViewModel>.Register(e => e.Speed_JiLiang2);
        public string Speed_JiLiang2
        { 
            get { return GetProperty(Speed_JiLiang2Property); }
            set { SetProperty(Speed_JiLiang2Property, value); }
        }

        [Label("计量3")]
        public static readonly Property<string> Speed_JiLiang3Property = P<LasihisDataViewModel>.Register(e => e.Speed_JiLiang3);
        public string Speed_JiLiang3
        { 
            get { return GetProperty(Speed_JiLiang3Property); }
            set { SetProperty(Speed_JiLiang3Property, value); }
        }

        [Label("计量4")]
        public static readonly Property<string> Speed_JiLiang4Property = P<LasihisDataViewModel>.Register(e => e.Speed_JiLiang4);
        public string Speed_JiLiang4
        { 
            get { return GetProperty(Speed_JiLiang4Property); }
            set { SetProperty(Speed_JiLiang4Property, value); }
        }

        /// <summary>
        /// Speed_DingXing is a single value, not a numbered set like the ZhuJi and JiLiang slots
        /// above.
        /// </summary>
        [Label("速度")]
        public static readonly Property<string> Speed_DingXingProperty = P<LasihisDataViewModel>.Register(e => e.Speed_DingXing);
        public string Speed_DingXing
        { 
            get { return GetProperty(Speed_DingXingProperty); }
            set { SetProperty(Speed_DingXingProperty, value); }
        }

        /// <summary>
        /// Temperatures are kept as strings like every other reading, so any numeric comparison has
        /// to parse them first.
        /// </summary>
        [Label("定型水箱温度")]
        public static readonly Property<string> Temp_DingxingProperty = P<LasihisDataViewModel>.Register(e => e.Temp_Dingxing);
        public string Temp_Dingxing
        { 
            get { return GetProperty(Temp_DingxingProperty); }
            set { SetProperty(Temp_DingxingProperty, value); }
        }

        [Label("牵伸水箱温度")]
        public static readonly Property<string> Temp_QianSheProperty = P<LasihisDataViewModel>.Register(e => e.Temp_QianShe);
        public string Temp_QianShe
        { 
            get { return GetProperty(Temp_QianSheProperty); }
            set { SetProperty(Temp_QianSheProperty, value); }
        }

        /// <summary>
        /// ResultItem in ScadaApiResponse has a property with the same name and the same string
        /// type, so a value can be copied straight across.
        /// </summary>
        [Label("状态")]
        public static readonly Property<string> Line_StatusProperty = P<LasihisDataViewModel>.Register(e => e.Line_Status);
        public string Line_Status
        { 
            get { return GetProperty(Line_StatusProperty); }
            set { SetProperty(Line_StatusProperty, value); }
        }
    }
}
