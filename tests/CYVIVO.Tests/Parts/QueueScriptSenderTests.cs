/*
 * Tests three services by swapping them into AppRuntime and putting back what was there: the
 * RabbitMQ event bus with the remoting bus and the SPC event queue, the Razor script service, and
 * the push plug that loads the WeChat Work alert sender by assembly and class name. The queue test
 * and the sender test keep the runtime's config, buses, app or logger before replacing them and
 * restore them in finally blocks, because this global state is shared with the other tests of the
 * DataTests collection. The sender test asserts on the text written to an in-memory logger.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using CYVIVO.Common.Employees;
using CYVIVO.Common.Queues;
using CYVIVO.Common.Sender;
using CYVIVO.Configuration;
using CYVIVO.Domain;
using CYVIVO.DataSync.DataSyncPush;
using CYVIVO.Event.MQueue;
using CYVIVO.Event.Remoting;
using CYVIVO.EventMessages.DataTrace.PushMsg.PackageRetention;
using CYVIVO.ISript;
using CYVIVO.Logging;
using CYVIVO.Senders.WxWorkSender;
using CYVIVO.SPC.SpcCharts.Pushers;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 102 的消息队列（RabbitMQ）、105 的 Razor 脚本、107 的企业微信推送（024 的 SPC 异常推送经它发出）
    /// </summary>
    [Collection("DataTests")]
    public class QueueScriptSenderTests
    {
        /// <summary>
        /// Probe event for the remoting bus and the SPC queue; handlers compare its Key, so events
        /// from other tests or runs are ignored.
        /// </summary>
        public class QueueProbe
        {
            public string Key { get; set; }
        }

        /// <summary>
        /// Keeps every logged line in a list so a test can assert on the exact text; the lock
        /// serializes adds when logging happens on several threads.
        /// </summary>
        private class MemoryLogger : ILogger
        {
            public readonly List<string> Lines = new List<string>();
            public void Info(string message) { lock (Lines) Lines.Add(message); }
            public void Warn(string message) { lock (Lines) Lines.Add(message); }
            /// <summary>
            /// The exception's text is appended straight after the message with no separator; a
            /// null exception adds nothing, since concatenating null gives an empty string.
            /// </summary>
            public void Error(string message, Exception exception = null) { lock (Lines) Lines.Add(message + exception); }
        }

        [Fact]
        public async Task With_RabbitMQ_configured_pushed_events_reach_their_subscribers_through_the_broker_and_unacknowledged_ones_come_again()
        {
            // The broker connection comes from CYVIVO_TEST_RABBITMQ and falls back to a broker on
            // the local host with the guest account when the variable is unset or blank.
            var rabbit = Environment.GetEnvironmentVariable("CYVIVO_TEST_RABBITMQ");
            if (string.IsNullOrWhiteSpace(rabbit)) rabbit = "host=127.0.0.1;username=guest;password=guest";
            // The current config and both buses are kept so the finally block can put them back
            // after the queue module replaces them.
            var previousConfig = AppRuntime.Config;
            var localQueue = AppRuntime.MQueueEventBus;
            var localRemoting = AppRuntime.RemotingEventBus;
            var stop = new CancellationTokenSource();
            // One owner object keys the subscriptions, so the finally block can remove them by it.
            var owner = new object();
            // The config holds only the queue connection string; the module initialized next reads
            // it and is expected to install a RabbitMqEventBus, which the following assert checks.
            AppRuntime.Config = new AppConfig(new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string> { ["CyvivoQueueConnectionString"] = rabbit }).Build());
            try
            {
                new CYVIVO.Queue.Module().Initialize(new RepositoryMapping.TestApp());
                Assert.IsType<CYVIVO.Queue.RabbitMqEventBus>(AppRuntime.MQueueEventBus);

                // 076 的数据同步推送（调度服务器上的监听不自动确认）：未确认的消息再投递一次
                var workOrderId = (double)Random.Shared.Next(1, int.MaxValue);
                var pushed = new BlockingCollection<SubscribeEventArgs<DataSyncPushEvent>>();
                await AppRuntime.MQueueEventBus.SubscribeAsync<DataSyncPushEvent>(args =>
                {
                    // Messages of any other work order are acknowledged and dropped, so they
                    // neither reach the collection nor come back again.
                    if (JsonConvert.DeserializeObject<PackageRetentionMsg>(args.Body.Message ?? "{}")?.WorkOrderId != workOrderId) { args.Ack = true; return; }
                    pushed.Add(args);
                    // The first delivery (count 1) stays unacknowledged, so the broker sends it
                    // again; the second (count 2) is acknowledged, so no third comes, which the
                    // one-second TryTake below checks.
                    args.Ack = args.DeliveryCount > 1;
                }, stop, new SubscribeOptions { AutoAck = false });
                AppRuntime.Service.Resolve<DataSyncPushController>().SendDataSyncPushMsg(new PackageRetentionMsg { WorkOrderId = workOrderId });
                Assert.True(pushed.TryTake(out var first, 20000));
                // The body's MsgType carries the full name of the pushed message type, and the
                // first delivery has a count of 1.
                Assert.Equal((typeof(PackageRetentionMsg).FullName, 1), (first.Body.MsgType, first.DeliveryCount));
                Assert.True(pushed.TryTake(out var again, 20000));
                Assert.Equal(2, again.DeliveryCount);
                Assert.False(pushed.TryTake(out _, 1000));

                // 跨进程事件总线与事件队列
                var key = Guid.NewGuid().ToString("N");
                // The handler sets the event only for its own Key; Wait with a timeout returns
                // false if it is never set, failing the assert after 20 seconds.
                var remoted = new ManualResetEventSlim();
                AppRuntime.RemotingEventBus.Subscribe<QueueProbe>(owner, e => { if (e.Key == key) remoted.Set(); });
                AppRuntime.RemotingEventBus.Publish(new QueueProbe { Key = key });
                Assert.True(remoted.Wait(20000));
                var queued = new ManualResetEventSlim();
                EventQueue.Spc.Subscribe<QueueProbe>(owner, e => { if (e.Key == key) queued.Set(); });
                EventQueue.Spc.Publish(new QueueProbe { Key = key });
                Assert.True(queued.Wait(20000));
            }
            finally
            {
                // Cancelling the token ends the broker subscription before the SPC subscription is
                // removed and the adapter, buses and config are put back.
                stop.Cancel();
                EventQueue.Spc.Unsubscribe<QueueProbe>(owner);
                EventQueue.SetAdapter(new EmptyEventQueueAdapter());
                // The previous buses are restored by registering them in the service container
                // again, not by assigning AppRuntime properties.
                AppRuntime.Service.Register<IMQueueEventBus>(localQueue);
                AppRuntime.Service.Register<IRemotingEventBus>(localRemoting);
                AppRuntime.Config = previousConfig;
            }
        }

        [Fact]
        public void A_razor_script_renders_its_model_again_with_each_new_model_and_leaves_an_empty_template_as_it_is()
        {
            // Initializing the script module registers the IRazorScript service resolved next.
            new CYVIVO.Script.Module().Initialize(new RepositoryMapping.TestApp());
            var script = AppRuntime.Service.Resolve<IRazorScript>();
            // The template prints the model's Value, then one Name=Value; pair for each alert
            // info, with the text tag keeping that markup out of the output.
            var template = "SPC 异常 @Model.Value：@foreach (var i in Model.AlertInfoList) {<text>@i.Name=@i.Value;</text>}";

            var first = new ViolateRuleAlertResult { Value = 3.5m, AlertInfoList = new List<ViolateRulePusher> { new ViolateRulePusher { Name = "规则", Value = "连续 7 点<上升>" } } };
            // The value's angle brackets come out as &lt; and &gt;, so model values are
            // HTML-encoded, and the decimal 3.5 prints as 3.5.
            Assert.Equal("SPC 异常 3.5：规则=连续 7 点&lt;上升&gt;;", script.Parse(template, first));
            var second = new ViolateRuleAlertResult { Value = 1m, AlertInfoList = new List<ViolateRulePusher>() };
            // Rendering the same template with a new model and an empty list gives only the prefix
            // with 1, so nothing from the first model carries over.
            Assert.Equal("SPC 异常 1：", script.Parse(template, second));
            Assert.Equal("", script.Parse("", first));
        }

        [Fact]
        public void An_spc_rule_violation_alert_goes_through_the_wechat_work_sender_to_the_receivers_with_its_lines()
        {
            // The Employee table is migrated because the receiver is an employee id and the
            // expected log line names that employee's code.
            PartTables.Migrate(typeof(Employee));
            var code = "WX" + Guid.NewGuid().ToString("N").Substring(0, 8);
            var employee = new Employee { Code = code, Name = "质量工程师" };
            RF.Save(employee);
            // The plug refers to the sender only by its assembly name and full type name, both
            // taken here from the sender's type.
            var sender = typeof(ViolateRuleWxWorkAlerterSender);
            var pusher = new Pusher
            {
                Name = "SPC异常",
                PushPlug = new PushPlug { Name = "SPC异常企业微信推送插件", DllName = sender.Assembly.GetName().Name, PushClass = sender.FullName,
                    Config = new WxWorkSenderConfig { CorpId = "corp-1", CorpSecret = "secret", AgentId = "1000002" }.ToString() },
            };
            pusher.ReceiverList.Add(new Receiver { ReceiverType = ReceiverType.Single, ReceiverId = employee.Id });
            // The name 预警时间 appears twice; the expected text shows the repeated name opening a new
            // block after an empty <br/> line.
            var result = new ViolateRuleAlertResult
            {
                AlertInfoList = new List<ViolateRulePusher>
                {
                    new ViolateRulePusher { Name = "预警时间", Value = "2024-05-01 08:00" }, new ViolateRulePusher { Name = "规则", Value = "超出控制限" },
                    new ViolateRulePusher { Name = "预警时间", Value = "2024-05-01 09:00" },
                }
            };
            // A test app with the SPC module added is made current only around Send, and both it
            // and the logger are put back in the finally block even if Send throws.
            var app = new RepositoryMapping.TestApp();
            app.Modules.Add(new CYVIVO.SPC.Module());
            var previousApp = AppRuntime.App;
            var previousLogger = AppRuntime.Logger;
            var log = new MemoryLogger();
            AppRuntime.App = app;
            AppRuntime.Logger = log;
            try
            {
                AppRuntime.Service.Resolve<PushPlugController>().Send(pusher, result);
            }
            finally
            {
                AppRuntime.App = previousApp;
                AppRuntime.Logger = previousLogger;
            }

            var nl = Environment.NewLine;
            // The expected line starts with a greeting, names the agent and the employee code, and
            // ends every entry with <br/> followed by Environment.NewLine.
            Assert.Contains($"企业微信消息（未发送，连不到企业微信）：应用 1000002 发给 {code}：您好! <br/>{nl}预警时间: 2024-05-01 08:00<br/>{nl}规则: 超出控制限<br/>{nl}<br/>{nl}预警时间: 2024-05-01 09:00<br/>{nl}", log.Lines);
        }
    }
}
