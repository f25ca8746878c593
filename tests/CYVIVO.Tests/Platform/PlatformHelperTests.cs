/*
 * Covers assorted helpers: dynamic IN-style lambda construction, date formatting, nested
 * event-trace scopes with listeners, HTTP header and error handling, type hierarchies, dotted
 * configuration keys, service resolution and lenient text and number conversions. Global state is
 * changed only through EventTrace listeners, AppRuntime.Config and the runtime service container.
 * The listener and the config are restored in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using CYVIVO.Configuration;
using CYVIVO.Core;
using CYVIVO.Core.Common;
using CYVIVO.Core.Lib.Extent;
using CYVIVO.Diagnostics;
using CYVIVO.Reflection;
using CYVIVO.Services;
using Microsoft.Extensions.Configuration;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 平台帮助类：动态 IN 条件、日期格式、事件追踪、HTTP 帮助、类型层次、配置与服务解析
    /// </summary>
    public class PlatformHelperTests
    {
        public class Row
        {
            public double Id { get; set; }
            public double? ParentId { get; set; }
            public string Code { get; set; }
        }

        [Fact]
        public void CreateContainsExpression_ConvertsValuesToThePropertyType()
        {
            var rows = new[] { new Row { Id = 1, ParentId = 10 }, new Row { Id = 2 }, new Row { Id = 3, ParentId = 30 } };

            // int 集合对 double 属性；再对可空属性，保留空值
            var byId = new List<int> { 1, 3 }.CreateContainsExpression<Row>("x", "Id").Compile();
            // 30 and null against ParentId: row 2 (null) and row 3 (30) match, while row 1 (10)
            // does not.
            var byParent = ExpressionEx.CreateContainsExpression<Row>(new object[] { 30, null }, "x", nameof(Row.ParentId)).Compile();

            Assert.Equal(new double[] { 1, 3 }, rows.Where(byId).Select(r => r.Id));
            Assert.Equal(new double[] { 2, 3 }, rows.Where(byParent).Select(r => r.Id));
        }

        [Fact]
        public void DateTimeFormat_WritesLongAndShortText()
        {
            // 14:30:09 checks that the long format uses a 24-hour clock and zero-padded seconds.
            var d = new DateTime(2024, 3, 5, 14, 30, 9);

            Assert.Equal("2024-03-05 14:30:09", d.ToLongFormat2());
            Assert.Equal("2024-03-05", DateTimeFormat.ToShortFormat1((DateTime?)d));
            // A null date formats as an empty string, not null.
            Assert.Equal("", DateTimeFormat.ToShortFormat1((DateTime?)null));
            // The YYYMMdd2 format must produce text that DateTime.Parse reads back to the same
            // date.
            Assert.Equal(d.Date, DateTime.Parse(d.ToString(DateTimeFormat.YYYMMdd2)));
        }

        private class RecordingListener : EventTraceListener
        {
            public readonly List<(string Target, object Context, string Key, int Index, int Level)> Written = new();
            /// <summary>
            /// Accepts only string contexts, so a scope started with an int is never written.
            /// </summary>
            public override bool CanWrite(string target, object context) => context is string;
            /// <summary>
            /// Records the shared stack state as it is at the moment each scope finishes.
            /// </summary>
            public override void Write(string target, object context, long elapsed)
                => Written.Add((target, context, EventTrace.StackKey, EventTrace.StackIndex, EventTrace.StackLevel));
        }

        [Fact]
        public void EventTrace_NestedScopesShareStackAndReachListeners()
        {
            var listener = new RecordingListener();
            EventTrace.AddListener(listener);
            try
            {
                using (EventTrace.Start("Outer", "a"))
                {
                    using (EventTrace.Start("Inner", "b")) { }
                    // The context 42 is not a string, so CanWrite rejects this scope.
                    using (EventTrace.Start("Skipped", 42)) { }
                }
                // Once the outermost scope is disposed, no stack key remains.
                Assert.Null(EventTrace.StackKey);
            }
            finally { EventTrace.RemoveListener(listener); }

            // 内层先结束；CanWrite 为假的段不写
            Assert.Equal(new[] { "Inner", "Outer" }, listener.Written.Select(w => w.Target));
            // Both writes carry the same key, so nested scopes share one stack.
            Assert.Equal(listener.Written[0].Key, listener.Written[1].Key);
            // The inner scope is at index 1 and level 1, while the outer scope below is at index 0
            // and level 0.
            Assert.Equal((1, 1), (listener.Written[0].Index, listener.Written[0].Level));
            Assert.Equal((0, 0), (listener.Written[1].Index, listener.Written[1].Level));
        }

        [Fact]
        public void HttpHelper_ReadsCharsetAndReportsTransportErrorsWithoutThrowing()
        {
            var headers = new WebHeaderCollection { ["Content-Type"] = "application/json; charset=gb2312" };
            // The charset is taken from the Content-Type parameter.
            Assert.Equal("gb2312", HttpHelper.GetEncodingFromHeaders(headers));
            Assert.Null(HttpHelper.GetEncodingFromHeaders(new WebHeaderCollection { ["Content-Type"] = "text/plain" }));

            // Nothing is expected to listen on loopback port 1, so the call fails at the transport
            // layer. Post returns the exception in its result instead of throwing.
            var result = HttpHelper.Post("http://127.0.0.1:1/api", new { A = 1 });
            Assert.NotNull(result.Exception);
        }

        private class Base { }
        private class Middle : Base { }
        private class Leaf : Middle { }

        [Fact]
        public void GetHierarchy_StopsBeforeTheGivenBaseType()
        {
            // The given base type is excluded, leaving only Leaf and Middle.
            Assert.Equal(new[] { typeof(Leaf), typeof(Middle) }, typeof(Leaf).GetHierarchy(typeof(Base)));
            // Without a stop type, the hierarchy ends at object.
            Assert.Equal(typeof(object), typeof(Leaf).GetHierarchy().Last());
        }

        [Fact]
        public void AppConfiguration_ReadsDottedKeysFromTheRuntimeConfig()
        {
            var old = AppRuntime.Config;
            try
            {
                AppRuntime.Config = new CYVIVO.Configuration.AppConfig(new ConfigurationBuilder()
                    .AddInMemoryCollection(new Dictionary<string, string> { ["Erp:BaseUrl"] = "http://erp/", ["Erp:Lcid"] = "2052" }).Build());

                // Dots in the key map to ':' section separators in Microsoft configuration.
                Assert.Equal("http://erp/", AppConfiguration.GetConfig<string>("Erp.BaseUrl"));
                // The value is converted from the stored "2052" string to int.
                Assert.Equal(2052, AppConfiguration.GetConfig<int>("Erp.Lcid"));
                // A missing key gives null instead of throwing.
                Assert.Null(AppConfiguration.GetConfig<string>("Erp.Missing"));
            }
            finally { AppRuntime.Config = old; }
        }

        public class RegisteredService { }

        [Fact]
        public void ServiceResolver_ResolvesFromTheRuntimeContainer()
        {
            var instance = new RegisteredService();
            AppRuntime.Service.Register<RegisteredService>(instance);

            // The same instance is expected through the container cast, the static
            // IServiceResolver.Service and Resolver.
            Assert.Same(instance, ((IServiceResolver)AppRuntime.Service).Resolve<RegisteredService>());
            Assert.Same(instance, IServiceResolver.Service.Resolve<RegisteredService>());
            Assert.Same(instance, Resolver.Resolve<RegisteredService>());
        }

        private enum Shade { Red, Green, Blue }

        [Fact]
        public void Extent_ConvertsTextAndNumbersWithDefaults()
        {
            Assert.True(Shade.Green.Belongs(Shade.Red, Shade.Green));
            // Belongs accepts both params values and an array.
            Assert.False(Shade.Blue.Belongs(new[] { Shade.Red, Shade.Green }));

            // Rounded to three places: 1.23456 becomes 1.235.
            Assert.Equal(1.235m, "1.23456".ToDecimal(3));
            // Unparsable text gives 0, while ToNullDecimal below gives null for empty text.
            Assert.Equal(0m, "abc".ToDecimal(-1));
            Assert.Null("".ToNullDecimal(-1));
            // Surrounding spaces are ignored, and DBNull converts to 0.
            Assert.Equal(12.5d, Extension_Number.ToDouble(" 12.5 "));
            Assert.Equal(0d, Extension_Number.ToDouble(DBNull.Value));
            // Null entries are skipped: (10 + 20) / 2 = 15 and not (10 + 0 + 20) / 3 = 10.
            Assert.Equal(15m, new List<decimal?> { 10m, null, 20m }.ToAvgValue());
            // The text is trimmed, and inner spaces and '*' each become '%': "ab cd*e" yields
            // "ab%cd%e".
            Assert.Equal("ab%cd%e", "  ab cd*e ".ToFuzzyQuery());
        }
    }
}
