/*
 * A system sender and its settings. TestAlertSenderConfg holds a single TestString value stored as
 * JSON. TestAlertSystemSender is registered through its attributes, naming TestSenderConfig in
 * Sender and TestAlertSenderConfg in AlertSystemSender. It creates no send parameter, sends
 * nothing, and leaves cancellation to its base class.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;

using CYVIVO.Domain.Validation;
using CYVIVO.Common.Alert;
using CYVIVO.Common.Sender;
using CYVIVO.Services;
using Newtonsoft.Json;
using CYVIVO.Alert.SenderPlugs;
using CYVIVO.Common.Sender.SystemSender;

namespace CYVIVO.Alert.AlertSystemSenders
{
    /// <summary>
    /// 系统提醒
    /// </summary>
    [Label("测试预警触发任务配置")]
    [Serializable]
    [RootEntity]
    public class TestAlertSenderConfg : AlertSystemSenderConfig
    {
        #region 
        [Label("测试配置")]
        public static readonly Property<string> TestStringProperty = P<TestAlertSenderConfg>.Register<string>(e => e.TestString);
        public string TestString
        {
            get { return this.GetProperty(TestStringProperty); }
            set { this.SetProperty(TestStringProperty, value); }
        }

        /// <summary>
        /// Null, empty or whitespace input keeps the existing TestString.
        /// </summary>
        public override void Initialize(string value)
        {
            if (value.IsNullOrWhiteSpace())
                return;

            var obj = JsonConvert.DeserializeObject<TestAlertSenderConfg>(value);
            this.TestString = obj.TestString;
        }


        public override string ToString()
        {
            // Produces text such as {"TestString":"abc"}, the form that Initialize reads back.
            return JsonConvert.SerializeObject(new
            {
                this.TestString
            });
        }
    #endregion
    }


    /// <summary>
    /// 系统提醒
    /// </summary>
    [Serializable]
    [RootEntity]
    [Sender("测试预警系统推送插件",      typeof(TestSenderConfig),SenderType.SystemSender)]
    [AlertSystemSender(typeof(TestAlertSenderConfg))]
    public class TestAlertSystemSender : SystemSenderBase
    {
        /// <summary>
        /// Returns null for every result, severity level and entity, so callers receive no
        /// parameter to send.
        /// </summary>
        public override ISendParam CreateSendParam(AlertResultBase result, AlertLevel severityLevel, Entity paramEntity)
        {
            return null;
        }

        public override void Send(ISendParam param)
        {

        }

        /// <summary>
        /// Hands the cancellation JSON straight to the base class's handling.
        /// </summary>
        public override void onAutoCancel(string paramJson)
        {
            base.onAutoCancel(paramJson);
        }
    }
}
