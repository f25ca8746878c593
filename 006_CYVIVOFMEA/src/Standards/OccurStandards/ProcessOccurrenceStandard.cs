using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;



namespace CYVIVO.FMEA.Standards.OccurStandards
{
    /// <summary>
    ///  过程发生度标准
    ///<property name="功能描述" cn="过程发生度标准" />
    /// </summary>
    [Label("发生度（O）")]
    [DisplayMember(nameof(Index))]
    [Serializable]
    [RootEntity]
    public class ProcessOccurrenceStandard : OccurrenceStandard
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
            P<ProcessOccurrenceStandard>.Register<String>(e => e.Forecast);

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
        /// 控制类型
        ///<property name="名称" cn="控制类型" />
        ///<property name="标识" cn="CategoriesOfControl" />
        ///<property name="数据类型" cn="String" />
        ///<property name="长度" cn="1000" />
        /// </summary>
        [Label("控制类型")]
        [MaxLength(1000)]
        public static readonly Property<string> CategoriesOfControlProperty =
            P<ProcessOccurrenceStandard>.Register<String>(e => e.CategoriesOfControl);

        /// <summary>
        /// 控制类型
        ///<property name="名称" cn="控制类型" />
        ///<property name="标识" cn="CategoriesOfControl" />
        ///<property name="数据类型" cn="String" />
        ///<property name="长度" cn="1000" />
        /// </summary>
        public string CategoriesOfControl
        {
            // Read through the registered managed property; there is no backing field.
            get { return GetProperty(CategoriesOfControlProperty); }
            // Stored through SetProperty so the framework sees the change.
            set { SetProperty(CategoriesOfControlProperty, value); }
        }

        /// <summary>
        /// 预防控制
        ///<property name="名称" cn="预防控制" />
        ///<property name="标识" cn="PreventionAndControl" />
        ///<property name="数据类型" cn="String" />
        ///<property name="长度" cn="1000" />
        /// </summary>
        [Label("预防控制")]
        [MaxLength(1000)]
        public static readonly Property<string> PreventionAndControlProperty =
            P<ProcessOccurrenceStandard>.Register<String>(e => e.PreventionAndControl);

        /// <summary>
        /// 预防控制
        ///<property name="名称" cn="预防控制" />
        ///<property name="标识" cn="PreventionAndControl" />
        ///<property name="数据类型" cn="String" />
        ///<property name="长度" cn="1000" />
        /// </summary>
        public string PreventionAndControl
        {
            // Read through the registered managed property; there is no backing field.
            get { return GetProperty(PreventionAndControlProperty); }
            // Stored through SetProperty so the framework sees the change.
            set { SetProperty(PreventionAndControlProperty, value); }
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
            P<ProcessOccurrenceStandard>.Register<String>(e => e.Example);

        /// <summary>
        /// 公司或系列产品示例
        ///<property name="名称" cn="公司或系列产品示例" />
        ///<property name="标识" cn="Example" />
        ///<property name="数据类型" cn="String" />
        ///<property name="长度" cn="1000" />
        /// </summary>
        public string Example
        {
            // This Example is registered on this subclass only.
            get { return GetProperty(ExampleProperty); }
            // Stored through SetProperty on this subclass's own Example property.
            set { SetProperty(ExampleProperty, value); }
        }
    }
}
