/*
 * Defines a CPK analysis setting: its status, code, project, a topic string of combination
 * conditions, the start and finish times of analysis, and an optional control chart definition. A
 * queue request names a setting by id, and reports refer to a setting by id. The detail query
 * filters details through their report's setting id. All values go through the framework's
 * registered properties.
 */
using System;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.Core.Common.Dao;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.SPC.ControlChartDefinitions;



namespace CYVIVO.SPC.CpkReport.Settings
{
    /// <summary>
    /// CPK分析报表
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("CPK分析报表")]
    public class CpkReportSetting : DataEntity
    {

        #region 属性

        /// <summary>
        /// 报表状态
        /// </summary>
        [Label("报表状态")]
        public static readonly Property<CpkReportStatus> StatusProperty = P<CpkReportSetting>.Register(e => e.Status);
        /// <summary>
        /// Uses the CpkReportStatus enum; this entity enforces no order between status values.
        /// </summary>
        public CpkReportStatus Status
		{
            get { return GetProperty(StatusProperty); }
            set { SetProperty(StatusProperty, value); }
		}
		
        /// <summary>
        /// 编码
        /// </summary>
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<CpkReportSetting>.Register(e => e.Code);
        public string Code
		{
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
		}
		
        /// <summary>
        /// 项目
        /// </summary>
        [Label("项目")]
        public static readonly Property<string> ProjectProperty = P<CpkReportSetting>.Register(e => e.Project);
        public string Project
		{
            get { return GetProperty(ProjectProperty); }
            set { SetProperty(ProjectProperty, value); }
		}

        /// <summary>
        /// 组合条件
        /// </summary>
        [Label("组合条件")]
        [MaxLength(400)]
        public static readonly Property<string> TopicProperty = P<CpkReportSetting>.Register(e => e.Topic);
        /// <summary>
        /// The attribute limits the value to 400 characters, while the config gives the column a
        /// length of 800.
        /// </summary>
        public string Topic
        {
            get { return GetProperty(TopicProperty); }
            set { SetProperty(TopicProperty, value); }
        }

        /// <summary>
        /// 开始分析时间
        /// </summary>
        [Label("开始分析时间")]
        public static readonly Property<DateTime?> BeginTimeProperty = P<CpkReportSetting>.Register(e => e.BeginTime);
        /// <summary>
        /// Both times are nullable, so either may be unset; nothing here checks that EndTime comes
        /// after BeginTime.
        /// </summary>
        public DateTime? BeginTime
        {
            get { return GetProperty(BeginTimeProperty); }
            set { SetProperty(BeginTimeProperty, value); }
        }

        /// <summary>
        /// 完成分析时间
        /// </summary>
        [Label("完成分析时间")]
        public static readonly Property<DateTime?> EndTimeProperty = P<CpkReportSetting>.Register(e => e.EndTime);
        public DateTime? EndTime
        {
            get { return GetProperty(EndTimeProperty); }
            set { SetProperty(EndTimeProperty, value); }

        }



        /// <summary>
        /// 控制图定义
        /// </summary>
        [Label("控制图定义")]
        public static readonly IRefIdProperty ControlChartDefinitionIdProperty = P<CpkReportSetting>.RegisterRefId(e => e.ControlChartDefinitionId);
        /// <summary>
        /// Nullable, so a setting may have no control chart definition, unlike the report's
        /// required setting id.
        /// </summary>
        public double? ControlChartDefinitionId
        {
            get { return (double?)GetRefNullableId(ControlChartDefinitionIdProperty); }
            set { SetRefNullableId(ControlChartDefinitionIdProperty, value); }
        }

        /// <summary>
        /// 控制图定义【引用】
        /// </summary>
        public static readonly RefEntityProperty<ControlChartDefinition> ControlChartDefinitionProperty = P<CpkReportSetting>.RegisterRef(e => e.ControlChartDefinition, ControlChartDefinitionIdProperty);
        /// <summary>
        /// Registered on ControlChartDefinitionIdProperty, so this entity and the id describe one
        /// link.
        /// </summary>
        public ControlChartDefinition ControlChartDefinition
        {
            get { return GetRefEntity(ControlChartDefinitionProperty); }
            set { SetRefEntity(ControlChartDefinitionProperty, value); }
        }

        #endregion


    }
}
