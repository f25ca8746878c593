/*
 * Holds an owner, a topic and a bus, plus a handler that only this class can set or read.
 */
using System;
using EasyNetQ;

namespace CYVIVO.Queue
{
    public class ConsumerSession
    {
        public object Owner { get; set; }

        public string Topic { get; set; }

        private Action<string> Handler { get; set; }

        public IBus BusClient { get; set; }
    }
}
