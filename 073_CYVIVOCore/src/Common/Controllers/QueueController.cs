/*
 * Exposes anonymous API endpoints that publish TestClass messages to an EventQueue, subscribe or
 * unsubscribe this controller to it by group name, and print received messages and actions to the
 * console. The queue is a static field, so every controller instance publishes to and subscribes
 * on the same object.
 */
using CYVIVO.Common.Queues;
using System.Text.Json;
using CYVIVO.Api;
using CYVIVO.Security;
using System;
using CYVIVO.Utils;
using CYVIVO.Domain;

namespace CYVIVO.Core.Common.Controllers
{

    [Serializable]
    public class TestClass
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    public class QueueController : DomainController
    {
        public static EventQueue enentQueue = new EventQueue("Test_");

        [ApiService]
        [AllowAnonymous]
        public virtual void TestMQ(string name)
        {
            enentQueue.Publish(new TestClass { Id = 3, Name = name });
        }

        [ApiService]
        [AllowAnonymous]
        public virtual void TestMQSubscribe(string group)
        {
            if (group.IsNullOrWhiteSpace()) group = "default";
            // The name passed to Subscribe is the group with Util.GetIP() appended. A blank group
            // is replaced by default before this runs.
            enentQueue.Subscribe<TestClass>(this, (msg) =>
            {
                Console.WriteLine(group + ":" + JsonSerializer.Serialize(msg));
            }, group + CYVIVO.Utils.Util.GetIP());
            Console.WriteLine("订阅组：{0}".FormatArgs(group));
        }

        [ApiService]
        [AllowAnonymous]
        public virtual void TestMQUnsubscribe(string group)
        {
            enentQueue.Unsubscribe<TestClass>(this, group);
            Console.WriteLine("取消订阅组：{0}".FormatArgs(group));
        }

    }
}
