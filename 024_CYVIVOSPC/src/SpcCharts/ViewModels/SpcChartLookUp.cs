/*
 * Supports a pop-up picker that filters values for a control chart. SpcChartLookUpCriteria holds
 * the search text, the definition id, the condition set and the selected condition. Its Fetch
 * resolves SpcChartLookUpController and passes the whole criteria to it. SpcChartLookUpViewModel
 * is the row type, with one Value string. The ConditionQueryType attribute on it names the
 * criteria class as its query type.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.SPC.SpcCharts.ViewModels
{
    [Serializable]
    [QueryEntity]
    [Label("SPC控制图弹窗界面查询实体")]
    public class SpcChartLookUpCriteria : Criteria
    {
        #region Value
        [Label("值")]
        public static readonly Property<string> ValueProperty = P<SpcChartLookUpCriteria>.Register(e => e.Value);
        public string Value
        {
            get
            {
                return GetProperty(ValueProperty);
            }
            set
            {
                SetProperty(ValueProperty, value);
            }
        }
        #endregion


        #region ControlChartDefinitionId
        [Label("控制图定义Id")]
        public static readonly Property<double> ControlChartDefinitionIdProperty = P<SpcChartLookUpCriteria>.Register(e => e.ControlChartDefinitionId);
        public double ControlChartDefinitionId
        {
            get
            {
                return GetProperty(ControlChartDefinitionIdProperty);
            }
            set
            {
                SetProperty(ControlChartDefinitionIdProperty, value);
            }
        }
        #endregion
        #region 条件列表
        [Label("过滤条件")]
        public static readonly Property<object> ConditionsProperty = P<SpcChartLookUpCriteria>.Register(e => e.Conditions);
        public object Conditions
        {
            get
            {
                return GetProperty(ConditionsProperty);
            }
            set
            {
                SetProperty(ConditionsProperty, value);
            }
        }
        #endregion
        #region  选择的当前条件
        [Label("当前条件")]
        public static readonly Property<string> CurrentConditionProperty = P<SpcChartLookUpCriteria>.Register(e => e.CurrentCondition);
        public string CurrentCondition
        {
            get
            {
                return GetProperty(CurrentConditionProperty);
            }
            set
            {
                SetProperty(CurrentConditionProperty, value);
            }
        }
        #endregion
        /// <summary>
        /// The criteria object itself is passed to GetDataList, so every property set on it reaches
        /// the controller in one call.
        /// </summary>
        protected override EntityList Fetch()
        {
            return (AppRuntime.Service).Resolve<SpcChartLookUpController>().GetDataList(this);
        }
    }

    /// <summary>
    /// Links to SpcChartLookUpCriteria through ConditionQueryType. The rows it describes carry
    /// nothing but a Value string.
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("数据筛选")]
    [ConditionQueryType(typeof(SpcChartLookUpCriteria))]
    public class SpcChartLookUpViewModel : ViewModel
    {
        #region Value
        [Label("值")]
        public static readonly Property<string> ValueProperty = P<SpcChartLookUpViewModel>.Register(e => e.Value);
        public string Value
        {
            get
            {
                return GetProperty(ValueProperty);
            }
            set
            {
                SetProperty(ValueProperty, value);
            }
        }
        #endregion
    }
}
