using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;



namespace CYVIVO.FMEA.Standards.OccurStandards
{
    /// <summary>
    /// 设计发生度标准（SAE J1739 4,已选）
    ///<property name="功能描述" cn="设计发生度标准（SAE J1739 4,已选）" />
    /// </summary>
    [Label("发生度（O）")]
    [DisplayMember(nameof(Index))]
    [Serializable]
    [RootEntity]
    public class DesignOccurrenceStandard : OccurrenceStandard
    {      
        /// <summary>
        /// 对失效起因发生的预测
        ///<property name="名称" cn="对失效起因发生的预测" />
        ///<property name="标识" cn="Forecast" />
        ///<property name="数据类型" cn="String" />
        ///<property name="长度" cn="1000" />
        /// </summary>
        [Label("对失效起因发生的预测")]
        [MaxLength(1000)]
        public static readonly Property<string> ForecastProperty =
            P<DesignOccurrenceStandard>.Register<String>(e => e.Forecast);

        /// <summary>
        /// 对失效起因发生的预测
        ///<property name="名称" cn="对失效起因发生的预测" />
        ///<property name="标识" cn="Forecast" />
        ///<property name="数据类型" cn="String" />
        ///<property name="长度" cn="1000" />
        /// </summary>
        public string Forecast
        {
            // Read through the registered managed property; there is no backing field.
            get { return GetProperty(ForecastProperty); }
            // Stored through SetProperty so the framework sees the change.
            set { SetProperty(ForecastProperty, value); }
        }

        /// <summary>
        /// 发生度标准
        ///<property name="名称" cn="发生度标准" />
        ///<property name="标识" cn="Standard" />
        ///<property name="数据类型" cn="String" />
        ///<property name="长度" cn="1000" />
        /// </summary>
        [Label("发生度标准")]
        [MaxLength(1000)]
        public static readonly Property<string> StandardProperty =
            P<DesignOccurrenceStandard>.Register<String>(e => e.Standard);

        /// <summary>
        /// 发生度标准
        ///<property name="名称" cn="发生度标准" />
        ///<property name="标识" cn="Standard" />
        ///<property name="数据类型" cn="String" />
        ///<property name="长度" cn="1000" />
        /// </summary>
        public string Standard
        {
            // Read through the registered managed property; there is no backing field.
            get { return GetProperty(StandardProperty); }
            // Stored through SetProperty so the framework sees the change.
            set { SetProperty(StandardProperty, value); }
        }
       
        /// <summary>
        /// 公司或系列产品示例
        ///<property name="名称" cn="公司或系列产品示例" />
        ///<property name="标识" cn="Example" />
        ///<property name="数据类型" cn="String" />
        ///<property name="长度" cn="1000" />
        /// </summary>
        [Label("企业或产品线示例")]
        [MaxLength(1000)]
        public static readonly Property<string> ExampleProperty =
            P<DesignOccurrenceStandard>.Register<String>(e => e.Example);

        /// <summary>
        /// 公司或系列产品示例
        ///<property name="名称" cn="公司或系列产品示例" />
        ///<property name="标识" cn="Example" />
        ///<property name="数据类型" cn="String" />
        ///<property name="长度" cn="1000" />
        /// </summary>
        public string Example
        {
            // This Example is registered on this subclass, separately from any Example on other
            // standard types.
            get { return GetProperty(ExampleProperty); }
            // Stored through SetProperty on this subclass's own Example property.
            set { SetProperty(ExampleProperty, value); }
        }
    }
}
