using System;
using System.Collections;
using System.Collections.Specialized;
using System.Text;
using App.DataPortal.Invocation;
using Xunit;
using CYVIVO.DataPortal;
using CYVIVO.Security;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 数据门户按名称调用 [ApiService] 方法（许可证审核之后的部分）
    /// </summary>
    public class InvocationTests
    {
        private static HybridDictionary Context(string ticket) => new HybridDictionary
        {
            ["ClientIPAddress"] = "127.0.0.1",
            ["Ticket"] = ticket
        };

        private static string Ticket(DateTime expired) =>
            SecurityManager.Encrypt(Encoding.UTF8.GetBytes(expired.ToString("o") + ",7,8,tester"));

        [Fact]
        public void An_api_service_method_is_found_by_its_controller_and_method_names_and_invoked_for_a_valid_ticket()
        {
            var response = InvocationRunner.InvokeWithTimeout(new ApiRequest
            {
                ApiType = "MiController",
                Method = "GetTestData",
                Context = Context(Ticket(DateTime.Now.AddHours(1)))
            });

            Assert.True(response.Success, response.Message);
            Assert.Equal(5, ((ICollection)response.Result).Count);
        }

        [Fact]
        public void An_expired_ticket_or_an_unknown_method_is_refused()
        {
            var expired = InvocationRunner.InvokeWithTimeout(new ApiRequest
            {
                ApiType = "MiController",
                Method = "GetTestData",
                Context = Context(Ticket(DateTime.Now.AddHours(-1)))
            });
            var unknown = InvocationRunner.InvokeWithTimeout(new ApiRequest
            {
                ApiType = "MiController",
                Method = "NoSuchMethod",
                Context = Context(Ticket(DateTime.Now.AddHours(1)))
            });

            Assert.False(expired.Success);
            Assert.Contains("Ticket无效", expired.Message);
            Assert.False(unknown.Success);
            Assert.Contains("NoSuchMethod", unknown.Message);
        }
    }
}
