/*
 * A sample alert plug-in and its settings. Run reads a TestAlertPlugConfig from the alert context
 * and returns a TestAlertResult whose Value is the configured ResultValue, or 2 when no value is
 * set, along with the configured Line and a fixed list of two strings. The config keeps Line and
 * ResultValue in registered managed properties and stores them as JSON: ToString writes both
 * fields and Initialize copies them back, so a string produced by ToString restores the same
 * values.
 */
using System;
using System.Collections.Generic;
using CYVIVO.Alert.AlertManages;
using CYVIVO.Common.Alert;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;



using Newtonsoft.Json;


namespace CYVIVO.Alert.AlertPlugs
{
    /// <summary>
    /// 测试预警配置配置
    /// </summary>
    [Serializable]
    [RootEntity]
    [Alert("测试预警", typeof(TestAlertPlugConfig), typeof(TestAlertResult), "说明XXX")]
    public class TestAlertPlug : AlertBase
    {
        public override AlertResultBase Run()
        {
            // The cast gives null when Context is null or holds a different config type, and both
            // cases fall through to the default below instead of throwing.
            var config = this.Context?.Config as TestAlertPlugConfig;
            // This is the default result value. For example, a config with ResultValue 5 returns
            // 5, while a missing config or a null ResultValue returns 2.
            decimal count = 2;
            if (config != null)
                if (config.ResultValue.HasValue)
                   count= config.ResultValue.Value;
            //返回结果
            var alertResult = new TestAlertResult()
            {
                Value = count,
                Line = config?.Line,
                TestValue = new List<string>() { "111", "2222" }
            };

          

            return alertResult;
        }
    }


    /// <summary>
    /// 测试预警配置配置
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("预警配置测试模块")]
    public class TestAlertPlugConfig : AlertConfig
    {
        [Label("产线")]
        public static readonly Property<string> LineProperty = P<TestAlertPlugConfig>.Register(e => e.Line);
        public string Line
        {
            get { return this.GetProperty(LineProperty); }
            set { this.SetProperty(LineProperty, value); }
        }

        [Label("预警结果值")]
        public static readonly Property<decimal?> ResultValueProperty = P<TestAlertPlugConfig>.Register(e => e.ResultValue);
        public decimal? ResultValue
        {
            get { return this.GetProperty(ResultValueProperty); }
            set { this.SetProperty(ResultValueProperty, value); }
        }


        public override void Initialize(string value)
        {
            // Null, empty or whitespace input leaves the current Line and ResultValue unchanged.
            if (value.IsNullOrWhiteSpace())
                return;

            // The JSON is read into a separate instance, and only its two fields are copied onto
            // this one.
            var obj = JsonConvert.DeserializeObject<TestAlertPlugConfig>(value);

            this.Line = obj.Line;
            this.ResultValue = obj.ResultValue;
        }


        public override string ToString()
        {
            // An anonymous object is serialized so the text holds only Line and ResultValue, for
            // example {"Line":"A1","ResultValue":3.5}, which Initialize reads back.
            return JsonConvert.SerializeObject(new
            {
                this.Line,
                this.ResultValue
            });
        }
    }

    //建立测试预警
    public class TestAlertResult : AlertResultBase
    {
        [Label("产线")]
        public string Line { get; set; }

        [Label("测试值")]
        public List<string> TestValue { get; set; }
    }
}
