/*
 * A view model for one feeder deviation record that exposes device name, asset code, start time
 * and warning as strings held in the managed property store. Its criteria type is
 * RecipeRecordViewModelCriteria, whose Fetch supplies the rows. The four properties match the
 * fields of RecipeRecordItem one for one.
 */
using System;

namespace CYVIVO.MES.AdhesiveScadaHis
{
    using CYVIVO.Domain;
    using CYVIVO.ManagedProperty;
    using CYVIVO.MetaModel;
    using CYVIVO.ObjectModel;

    [RootEntity]
    [ConditionQueryType(typeof(RecipeRecordViewModelCriteria))]
    [Label("上料机投料偏差历史记录")]
    [Serializable]
    public class RecipeRecordViewModel : ViewModel
    {
        [Label("机台名称")]
        public static readonly Property<string> DeviceNameProperty = P<RecipeRecordViewModel>.Register(e => e.DeviceName);
        public string DeviceName
        { 
            get { return GetProperty(DeviceNameProperty); }
            set { SetProperty(DeviceNameProperty, value); }
        }

        /// <summary>
        /// The name is spelled AssetCode here but AssectCode in LasihisDataViewModel, so code that
        /// copies values between the two models must use each name as written.
        /// </summary>
        [Label("机台号")]
        public static readonly Property<string> AssetCodeProperty = P<RecipeRecordViewModel>.Register(e => e.AssetCode);
        public string AssetCode
        { 
            get { return GetProperty(AssetCodeProperty); }
            set { SetProperty(AssetCodeProperty, value); }
        }

        /// <summary>
        /// StartTime is kept as text, like the startTime field of RecipeRecordItem, so no date
        /// parsing or time-zone conversion happens in this class.
        /// </summary>
        [Label("开始时间")]
        public static readonly Property<string> StartTimeProperty = P<RecipeRecordViewModel>.Register(e => e.StartTime);
        public string StartTime
        { 
            get { return GetProperty(StartTimeProperty); }
            set { SetProperty(StartTimeProperty, value); }
        }

        [Label("警告")]
        public static readonly Property<string> WarnProperty = P<RecipeRecordViewModel>.Register(e => e.Warn);
        public string Warn
        { 
            get { return GetProperty(WarnProperty); }
            set { SetProperty(WarnProperty, value); }
        }
    }
}
