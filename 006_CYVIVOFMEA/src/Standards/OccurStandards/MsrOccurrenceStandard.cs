using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;



namespace CYVIVO.FMEA.Standards.OccurStandards
{
    /// <summary>
    ///  频度发生度标准（SAE J1739 4）
    ///<property name="功能描述" cn="频度发生度标准（SAE J1739 4）" />
    /// </summary>
    [Label("频度（F）")]
    [DisplayMember(nameof(Index))]
    [Serializable]
    [RootEntity]
    public class MsrOccurrenceStandard : OccurrenceStandard
    {        
        /// <summary>
        /// 估计频率
        ///<property name="名称" cn="估计频率" />
        ///<property name="标识" cn="EstimatedFrequency" />
        ///<property name="数据类型" cn="String" />
        ///<property name="长度" cn="1000" />
        /// </summary>
        [Label("估计频率")]
        [MaxLength(1000)]
        public static readonly Property<string> EstimatedFrequencyProperty =
            P<MsrOccurrenceStandard>.Register<String>(e => e.EstimatedFrequency);

        /// <summary>
        /// 估计频率
        ///<property name="名称" cn="估计频率" />
        ///<property name="标识" cn="EstimatedFrequency" />
        ///<property name="数据类型" cn="String" />
        ///<property name="长度" cn="1000" />
        /// </summary>
        public string EstimatedFrequency
        {
            // Read through the registered managed property; there is no backing field.
            get { return GetProperty(EstimatedFrequencyProperty); }
            // Stored through SetProperty so the framework sees the change.
            set { SetProperty(EstimatedFrequencyProperty, value); }
        }

        /// <summary>
        /// 公司或系列产品示例
        ///<property name="名称" cn="公司或系列产品示例" />
        ///<property name="标识" cn="Example" />
        ///<property name="数据类型" cn="String" />
        ///<property name="长度" cn="1000" />
        /// </summary>
        [Label("公司或产品线示例")]
        [MaxLength(1000)]
        public static readonly Property<string> ExampleProperty =
            P<MsrOccurrenceStandard>.Register<String>(e => e.Example);

        /// <summary>
        /// 公司或系列产品示例
        ///<property name="名称" cn="公司或系列产品示例" />
        ///<property name="标识" cn="Example" />
        ///<property name="数据类型" cn="String" />
        ///<property name="长度" cn="1000" />
        /// </summary>
        public string Example
        {
            // Example is registered on this subclass, not on OccurrenceStandard.
            get { return GetProperty(ExampleProperty); }
            // Stored through SetProperty on this subclass's own Example property.
            set { SetProperty(ExampleProperty, value); }
        }
        
        /// <summary>
        /// 频度标准
        ///<property name="名称" cn="频度标准" />
        ///<property name="标识" cn="FrequencyStandard" />
        ///<property name="数据类型" cn="String" />
        ///<property name="长度" cn="1000" />
        /// </summary>
        [Label("频度标准")]
        [MaxLength(1000)]
        public static readonly Property<string> FrequencyStandardProperty =
            P<MsrOccurrenceStandard>.Register<String>(e => e.FrequencyStandard);

        /// <summary>
        /// 频度标准
        ///<property name="名称" cn="频度标准" />
        ///<property name="标识" cn="FrequencyStandard" />
        ///<property name="数据类型" cn="String" />
        ///<property name="长度" cn="1000" />
        /// </summary>
        public string FrequencyStandard
        {
            // Read through the registered managed property; there is no backing field.
            get { return GetProperty(FrequencyStandardProperty); }
            // Stored through SetProperty so the framework sees the change.
            set { SetProperty(FrequencyStandardProperty, value); }
        }
    }
}
