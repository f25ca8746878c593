/*
 * Holds the filter values for listing control chart records. When fetched, it passes itself to
 * SpcChartsMultiController.GetSpcChartList and returns the resulting list. Its fields mirror the
 * record view model, but the running state and the station Id are nullable here, where the record
 * has plain types. Both run-time filters are date ranges rather than single timestamps. ItemName,
 * DataPeriod, Type and the computed columns have no counterpart in this class.
 */
using System;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using static CYVIVO.SPC.ControlChartRules.GetDataMode;
using CYVIVO.SPC.ControlChartDefinitions;
using CYVIVO.SPC.InputDatas;
using CYVIVO.SPC.ControlChartRules;
using CYVIVO.SPC.InspectionStations;

namespace CYVIVO.SPC.SpcChartsMulti.ViewModels
{
    /// <summary>
    /// QueryEntity marks this class as a query object. The record view model points back to it
    /// through its ConditionQueryType attribute.
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("控制图清单查询实体")]
    public class SpcChartRecordViewModelCriteria : Criteria
    {
        #region field
        /// <summary>
        /// 编码
        /// </summary>
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<SpcChartRecordViewModelCriteria>.Register(e => e.Code);
        /// <summary>
        /// 编码
        /// </summary>	
        public string Code
        {
            // Code, Project and Topic are plain strings. How each one is matched is decided by the
            // controller that receives this criteria.
            get { return this.GetProperty(CodeProperty); }
            set { this.SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 项目
        /// </summary>
        [Label("项目")]
        public static readonly Property<string> ProjectProperty = P<SpcChartRecordViewModelCriteria>.Register(e => e.Project);
        /// <summary>
        /// 项目
        /// </summary>	
        public string Project
        {
            get { return this.GetProperty(ProjectProperty); }
            set { this.SetProperty(ProjectProperty, value); }
        }

        /// <summary>
        /// 主题
        /// </summary>
        [Label("主题")]
        public static readonly Property<string> TopicProperty = P<SpcChartRecordViewModelCriteria>.Register(e => e.Topic);
        /// <summary>
        /// 主题
        /// </summary>	
        public string Topic
        {
            get { return this.GetProperty(TopicProperty); }
            set { this.SetProperty(TopicProperty, value); }
        }

        /// <summary>
        /// 检验站台Id
        /// </summary>
        [Label("检验站台")]
        public static readonly IRefIdProperty InspectionStationIdProperty = P<SpcChartRecordViewModelCriteria>.RegisterRefId<double>(e => e.InspectionStationId, ReferenceType.Normal);
        /// <summary>
        /// 检验站台Id
        /// </summary>
        public double? InspectionStationId
        {
            // The Id is nullable here, although the record's InspectionStationId is a plain
            // double, so a query can leave the station filter empty.
            get { return (double?)this.GetRefNullableId(InspectionStationIdProperty); }
            set { this.SetRefNullableId(InspectionStationIdProperty, value); }
        }
        /// <summary>
        /// 检验站台
        /// </summary>
        public static readonly RefEntityProperty<InspectionStation> InspectionStationProperty = P<SpcChartRecordViewModelCriteria>.RegisterRef(e => e.InspectionStation, InspectionStationIdProperty);
        /// <summary>
        /// 检验站台 
        /// </summary>
        public InspectionStation InspectionStation
        {
            get { return this.GetRefEntity(InspectionStationProperty); }
            set { this.SetRefEntity(InspectionStationProperty, value); }
        }

        /// <summary>
        /// 运行状态
        /// </summary>
        [Label("运行状态")]
        public static readonly Property<RunningState?> RunningStateProperty = P<SpcChartRecordViewModelCriteria>.Register(e => e.RunningState);
        /// <summary>
        /// 运行状态
        /// </summary>	
        public RunningState? RunningState
        {
            // The state is nullable so that no state need be chosen. The record's RunningState is
            // not nullable.
            get { return this.GetProperty(RunningStateProperty); }
            set { this.SetProperty(RunningStateProperty, value); }
        }

        /// <summary>
        /// 控制图定义Id
        /// </summary>
        [Label("控制图定义")]
        public static readonly IRefIdProperty ControlChartDefinitionIdProperty = P<SpcChartRecordViewModelCriteria>.RegisterRefId<double>(e => e.ControlChartDefinitionId, ReferenceType.Normal);
        /// <summary>
        /// 控制图定义Id
        /// </summary>
        public double? ControlChartDefinitionId
        {
            // Null leaves the control chart definition unfiltered from this object's side.
            get { return (double?)this.GetRefNullableId(ControlChartDefinitionIdProperty); }
            set { this.SetRefNullableId(ControlChartDefinitionIdProperty, value); }
        }
        /// <summary>
        /// 控制图定义
        /// </summary>
        public static readonly RefEntityProperty<ControlChartDefinition> ControlChartDefinitionProperty = P<SpcChartRecordViewModelCriteria>.RegisterRef(e => e.ControlChartDefinition, ControlChartDefinitionIdProperty);
        /// <summary>
        /// 控制图定义 
        /// </summary>
        public ControlChartDefinition ControlChartDefinition
        {
            get { return this.GetRefEntity(ControlChartDefinitionProperty); }
            set { this.SetRefEntity(ControlChartDefinitionProperty, value); }
        }

        /// <summary>
        /// 数据手工录入Id
        /// </summary>
        [Label("数据手工录入")]
        public static readonly IRefIdProperty ManuallyInputDataIdProperty = P<SpcChartRecordViewModelCriteria>.RegisterRefId<double>(e => e.ManuallyInputDataId, ReferenceType.Normal);
        /// <summary>
        /// 数据手工录入Id
        /// </summary>
        public double? ManuallyInputDataId
        {
            // Null leaves the manual input record unfiltered from this object's side.
            get { return (double?)this.GetRefNullableId(ManuallyInputDataIdProperty); }
            set { this.SetRefNullableId(ManuallyInputDataIdProperty, value); }
        }
        /// <summary>
        /// 数据手工录入
        /// </summary>
        public static readonly RefEntityProperty<ManuallyInputData> ManuallyInputDataProperty = P<SpcChartRecordViewModelCriteria>.RegisterRef(e => e.ManuallyInputData, ManuallyInputDataIdProperty);
        /// <summary>
        /// 数据手工录入 
        /// </summary>
        public ManuallyInputData ManuallyInputData
        {
            get { return this.GetRefEntity(ManuallyInputDataProperty); }
            set { this.SetRefEntity(ManuallyInputDataProperty, value); }
        }

        /// <summary>
        /// 获取数据方式
        /// </summary>
        [Label("数据获取方式")]
        public static readonly Property<GetDataMode?> GetDataModeProperty = P<SpcChartRecordViewModelCriteria>.Register(e => e.GetDataMode);
        /// <summary>
        /// 获取数据方式
        /// </summary>	
        public GetDataMode? GetDataMode
        {
            // GetDataModeProperty carries no Required attribute here, unlike on the record, so a
            // query may leave the mode null.
            get { return this.GetProperty(GetDataModeProperty); }
            set { this.SetProperty(GetDataModeProperty, value); }
        }



        /// <summary>
        /// 最后一次开始时间
        /// </summary>
        [Label("最后一次开始时间")]
        public static readonly Property<DateRange> LastRunStartTimeProperty = P<SpcChartRecordViewModelCriteria>.Register(e => e.LastRunStartTime);
        /// <summary>
        /// 最后一次开始时间
        /// </summary>	
        public DateRange LastRunStartTime
        {
            // The filter is a DateRange rather than the record's DateTime?, so it carries a span
            // of dates instead of one instant.
            get { return this.GetProperty(LastRunStartTimeProperty); }
            set { this.SetProperty(LastRunStartTimeProperty, value); }
        }

        /// <summary>
        ///最后一次结束时间
        /// </summary>
        [Label("最后一次结束时间")]
        public static readonly Property<DateRange> LastRunEndTimeProperty = P<SpcChartRecordViewModelCriteria>.Register(e => e.LastRunEndTime);
        /// <summary>
        /// 最后一次结束时间
        /// </summary>	
        public DateRange LastRunEndTime
        {
            // Like the start filter, this is a DateRange set against the record's nullable end
            // time.
            get { return this.GetProperty(LastRunEndTimeProperty); }
            set { this.SetProperty(LastRunEndTimeProperty, value); }
        }
        #endregion

        #region lifecycle
        /// <summary>
        /// This overrides the base fetch step. On every call it resolves SpcChartsMultiController
        /// from the runtime container. It then returns the list that the controller builds from the
        /// filter values this object currently holds.
        /// </summary>
        protected override EntityList Fetch()
        {
            SpcChartsMultiController controller = AppRuntime.Service.Resolve<SpcChartsMultiController>();
         
            return controller.GetSpcChartList(this);
        }
        #endregion
    }
}
