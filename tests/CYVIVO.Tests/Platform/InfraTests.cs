/*
 * Exercises the platform's shared infrastructure through its public entry points: translation and
 * string helpers, value conversion, argument checks, batched processing, thread-context capture,
 * named locks, type naming, logging, encryption, authentication, enum labels, permissions and the
 * log context. Several tests change process-wide state held on AppRuntime, L10nManager, LogManager
 * or DistributionContext. Most of those restore it in finally blocks so that later tests see the
 * earlier translator, culture, logger, handler or permission provider. Private helper types such
 * as MemoryLogger, TestProvider and TestUsers stand in for the real logger, authentication
 * provider and user service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CYVIVO.Context;
using CYVIVO.DataAuth;
using CYVIVO.DataPortal;
using CYVIVO.Localization;
using CYVIVO.Logging;
using CYVIVO.Reflection;
using CYVIVO.Security;
using CYVIVO.Security.Authentications;
using CYVIVO.Threading;
using CYVIVO.Utils;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 基础设施：多语言与字符串帮助方法、类型转换、分批处理、线程上下文、日志、数据权限、身份验证
    /// </summary>
    public class InfraTests
    {
        /// <summary>
        /// Swaps the global translator and culture, runs func, then restores both in finally.
        /// Restoring matters even when func throws, because every later L10N call in the process
        /// reads these same two values.
        /// </summary>
        private static T WithCulture<T>(string culture, ITranslator translator, Func<T> func)
        {
            var oldTranslator = L10nManager.Translator;
            var oldCulture = AppRuntime.ResourceService.Culture;
            L10nManager.Translator = translator;
            AppRuntime.ResourceService.Culture = culture;
            try
            {
                return func();
            }
            finally
            {
                L10nManager.Translator = oldTranslator;
                AppRuntime.ResourceService.Culture = oldCulture;
            }
        }

        [Fact]
        public void L10N_ReturnsTranslationInCurrentCulture_AndTheTextItselfOtherwise()
        {
            // Registered under the neutral "en" key, yet the test expects an "en-US" lookup to
            // find it.
            var translator = new DictionaryTranslator().Add("en", "测试用的单据已关闭", "The test bill is closed");

            Assert.Equal("The test bill is closed", WithCulture("en-US", translator, () => "测试用的单据已关闭".L10N()));
            Assert.Equal("测试用的单据已关闭", WithCulture("zh-CN", translator, () => "测试用的单据已关闭".L10N()));
            // Text with no entry in the translator comes back unchanged rather than empty or null.
            Assert.Equal("测试用的没有译文", WithCulture("en-US", translator, () => StringExtension.L10N("测试用的没有译文")));
            // With no translator set, L10N returns the source text even in a culture that has a
            // translation.
            Assert.Equal("测试用的单据已关闭", WithCulture("en-US", null, () => "测试用的单据已关闭".L10N()));
        }

        [Fact]
        public void L10nFormat_TranslatesTheFormatThenFillsTheArguments()
        {
            // The format string itself is the translation key, so it is translated first and the
            // arguments are filled in afterwards.
            var translator = new DictionaryTranslator().Add("en-US", "测试用的物料[{0}]数量{1}", "Test item [{0}] qty {1}");

            Assert.Equal("Test item [A01] qty 5", WithCulture("en-US", translator, () => "测试用的物料[{0}]数量{1}".L10nFormat("A01", 5)));
            Assert.Equal("测试用的物料[A01]数量5", WithCulture("zh-CN", translator, () => StringExtension.L10nFormat("测试用的物料[{0}]数量{1}", "A01", 5)));
        }

        [Fact]
        public void L10nFormat_WithTooFewArguments_KeepsTheMessageInsteadOfThrowing()
        {
            // Two placeholders but only one argument: a plain string.Format would throw
            // FormatException here, and the test expects the untranslated pattern plus the
            // supplied "3" instead.
            var text = "行{0}的数量{1}不足".L10nFormat("3");

            Assert.StartsWith("行{0}的数量{1}不足", text);
            Assert.Contains("3", text);
        }

        [Fact]
        public void StringHelpers_TestEmptinessAndFormat()
        {
            string nothing = null;
            Assert.True(nothing.IsNullOrEmpty());
            Assert.True("".IsNullOrEmpty());
            // A single space counts as not empty, whereas IsNullOrWhiteSpace below treats
            // whitespace as blank.
            Assert.False(" ".IsNullOrEmpty());
            Assert.True("a".IsNotEmpty());
            Assert.False(nothing.IsNotEmpty());
            Assert.True("  ".IsNullOrWhiteSpace());
            Assert.Equal("LPN[P1]在库位L2", "LPN[{0}]在库位{1}".FormatArgs("P1", "L2"));
            // The same emptiness helpers also work on collections.
            Assert.True(new List<int>().IsNullOrEmpty());
            Assert.True(new List<int> { 1 }.IsNotEmpty());
        }

        [Fact]
        public void ToIdList_ParsesSeparatedIdsAndSkipsBadOnes()
        {
            // Commas and semicolons both act as separators and surrounding spaces are ignored. The
            // empty item between ",," and the non-numeric "x" are dropped, leaving 1, 22 and 3.5
            // as doubles.
            Assert.Equal(new List<double> { 1, 22, 3.5 }, "1, 22,,x;3.5".ToIdList());
            // A null string yields an empty list instead of throwing.
            Assert.Empty(((string)null).ToIdList());
        }

        private enum Color { Red = 1, Blue = 2 }

        [Fact]
        public void ConvertTo_ConvertsValuesAndFallsBackToTheDefaultOnlyWhenAsked()
        {
            Assert.Equal(12.5, "12.5".ConvertTo<double>());
            Assert.Equal(3m, 3.0d.ConvertTo<decimal>());
            // Enum targets accept either the member name, as here, or the underlying number, as on
            // the next line.
            Assert.Equal(Color.Blue, "Blue".ConvertTo<Color>());
            Assert.Equal(Color.Red, 1.ConvertTo<Color>());
            Assert.Null(((object)null).ConvertTo<int?>());
            // DBNull converts to the supplied default, 7, and not to default(int).
            Assert.Equal(7, DBNull.Value.ConvertTo(7));
            // The true flag turns a parse failure into the given fallback of 500. Without it, on
            // the next line, the same input throws.
            Assert.Equal(500d, "abc".ConvertTo<double>(500, true));
            Assert.ThrowsAny<Exception>(() => "abc".ConvertTo<double>());
            // ConvertOrDefault swallows the failure and yields default(decimal), 0.
            Assert.Equal(0m, StringExtension.ConvertOrDefault<decimal>("n/a"));
        }

        [Fact]
        public void Check_RejectsMissingArguments()
        {
            Assert.Throws<ArgumentNullException>(() => Check.NotNull<object>(null, "value"));
            Assert.Throws<ArgumentException>(() => Check.NotNullOrEmpty("", "code"));
            Assert.Throws<ArgumentException>(() => Check.NotNullOrWhiteSpace(" ", "code"));
            // AssertNotNull raises the platform's own exception type and passes the given text
            // through as its message, unlike the Argument* checks above.
            var exc = Assert.Throws<PlatformException>(() => Check.AssertNotNull<object>(null, "单据不能为空"));
            Assert.Equal("单据不能为空", exc.Message);
        }

        [Fact]
        public void SplitContains_QueriesInBatchesAndMergesTheResults()
        {
            var batches = new List<int>();
            // 2500 ids are enough to force more than one batch.
            var ids = Enumerable.Range(1, 2500).Select(i => (double)i).ToList();

            // The callback sees each batch, records its size and returns the even ids;
            // SplitContains concatenates what every batch returns.
            var result = ids.SplitContains(batch => { batches.Add(batch.Count); return batch.Where(i => i % 2 == 0); });

            // Batches of 1000, 1000 and 500 show the default batch size is 1000. The 1250 results
            // are the even numbers from 2 to 2500.
            Assert.Equal(new[] { 1000, 1000, 500 }, batches);
            Assert.Equal(1250, result.Count);

            var executed = new List<int>();
            // An explicit size of 2000 splits 2500 ids into 2000 and 500.
            DataProcessEx.SplitDataExecute(ids, batch => executed.Add(batch.Count), 2000);
            Assert.Equal(new[] { 2000, 500 }, executed);
        }

        [Fact]
        public void WithCurrentThreadContext_CarriesUserOrganizationAndContextToAnotherThread()
        {
            AppRuntime.Principal = new DataPortalPrincipal(11, 22, "tester");
            AppRuntime.InvOrg = 101;
            // TraceId placed in the client context should surface later as LogContext.TraceId on
            // the other thread.
            DistributionContext.ClientContext["TraceId"] = "T-1";
            double identityId = 0;
            int? invOrg = null;
            string traceId = null;

            // The returned delegate runs the lambda with the principal, inventory organisation and
            // client context captured here, at the point of wrapping.
            var action = AsyncHelper.WithCurrentThreadContext(() =>
            {
                identityId = AppRuntime.IdentityId;
                invOrg = AppRuntime.InvOrg;
                traceId = LogContext.TraceId;
            });
            var thread = new Thread(() => action()) { IsBackground = true };
            // SuppressFlow stops Thread.Start from copying the execution context to the new
            // thread. Any values the lambda sees therefore come from the wrapper's own capture and
            // not from ambient flow.
            using (ExecutionContext.SuppressFlow())
                thread.Start();
            thread.Join();

            // 11 is the first constructor argument of DataPortalPrincipal, read back as
            // AppRuntime.IdentityId.
            Assert.Equal(11, identityId);
            Assert.Equal(101, invOrg);
            Assert.Equal("T-1", traceId);
        }

        [Fact]
        public void InvokeSafe_RunsInTheBackgroundAndHandsErrorsToTheHandler()
        {
            Exception caught = null;
            // The action always throws, and the handler stores the exception so the test can
            // inspect it.
            var task = AsyncHelper.InvokeSafe(() => throw new InvalidOperationException("失败"), e => caught = e);

            task.Wait(5000);

            // The task still ends successfully: the exception is delivered to the handler instead
            // of faulting the task.
            Assert.True(task.IsCompletedSuccessfully);
            Assert.IsType<InvalidOperationException>(caught);
        }

        [Fact]
        public void SyncLocker_LetsOneHolderOfANameInAtATime()
        {
            var inside = 0;
            var maxInside = 0;
            // Eight tasks compete for the same lock name. Each holds it for about 10 ms so that
            // overlaps would show up if the lock let more than one in.
            var tasks = Enumerable.Range(0, 8).Select(_ => Task.Run(() =>
            {
                using (SyncLocker.Lock("infra-test-lock"))
                {
                    // inside counts the tasks currently in the locked block, and maxInside keeps
                    // the highest count seen.
                    var now = Interlocked.Increment(ref inside);
                    InterlockedMax(ref maxInside, now);
                    Thread.Sleep(10);
                    Interlocked.Decrement(ref inside);
                }
            })).ToArray();

            Task.WaitAll(tasks);

            Assert.Equal(1, maxInside);
            // Once every holder has disposed its lock, the name is no longer reported as locked.
            Assert.False(SyncLocker.IsLocked("infra-test-lock"));
        }

        /// <summary>
        /// Lock-free "raise to at least value": it retries the compare-exchange until target is
        /// already greater than or equal to value, or the swap succeeds without another thread
        /// changing target in between.
        /// </summary>
        private static void InterlockedMax(ref int target, int value)
        {
            int current;
            while ((current = target) < value && Interlocked.CompareExchange(ref target, value, current) != current) { }
        }

        [Fact]
        public void TypeHelper_NamesTypesSoThatTheyCanBeLoadedAgain()
        {
            var types = new[] { typeof(string), typeof(List<LoginUser>), typeof(LoginUser), typeof(int?) };

            foreach (var type in types)
            {
                // Each name must load back to the identical Type object, with throwOnError set so
                // that a bad name fails the test. The list covers system, generic, project and
                // nullable types.
                Assert.Same(type, Type.GetType(TypeHelper.GetKnownTypeName(type, false), true));
                Assert.Same(type, Type.GetType(type.GetQualifiedName(), true));
            }
            // The name for a generic type over a project type carries no assembly version.
            Assert.DoesNotContain("Version=", TypeHelper.GetKnownTypeName(typeof(List<LoginUser>), false));
            Assert.Equal(TypeHelper.GetKnownTypeName(typeof(LoginUser)), TypeHelper.GetRuntimeTypeFullName(typeof(LoginUser)));
            // The hierarchy runs from the type itself up to object, nearest base first.
            Assert.Equal(new[] { typeof(ArgumentNullException), typeof(ArgumentException), typeof(SystemException), typeof(Exception), typeof(object) },
                TypeHelper.GetHierarchy(typeof(ArgumentNullException)));
            // Finds the closed form of an open generic interface that List<int> implements.
            Assert.Equal(typeof(IEnumerable<int>), typeof(List<int>).GetGenericType(typeof(IEnumerable<>)));
        }

        /// <summary>
        /// Collects log lines in memory, each prefixed with its level. Errors get the exception
        /// message appended after " !" so the test can match on it.
        /// </summary>
        private class MemoryLogger : ILogger
        {
            public readonly List<string> Lines = new List<string>();
            /// <summary>
            /// Each write locks the list so that concurrent writers cannot corrupt it.
            /// </summary>
            public void Info(string message) { lock (Lines) Lines.Add("INFO " + message); }
            public void Warn(string message) { lock (Lines) Lines.Add("WARN " + message); }
            public void Error(string message, Exception exception = null) { lock (Lines) Lines.Add("ERROR " + message + (exception == null ? "" : " !" + exception.Message)); }
        }

        [Fact]
        public void LogManager_WritesNamedLogsToTheRuntimeLogger()
        {
            // The runtime logger is global, so the previous one is put back in finally.
            var old = AppRuntime.Logger;
            var logger = new MemoryLogger();
            AppRuntime.Logger = logger;
            try
            {
                LogManager.GetLogger("error_logger").Error("保存失败", new InvalidOperationException("锁"));
                LogManager.Logger.Warn("警告");
            }
            finally
            {
                AppRuntime.Logger = old;
            }

            // A named logger is expected to prefix its messages with the name in brackets. "!锁"
            // comes from the inner exception appended by MemoryLogger.
            Assert.Contains(logger.Lines, l => l.StartsWith("ERROR [error_logger] 保存失败") && l.EndsWith("!锁"));
            // The default LogManager.Logger writes the message without a name prefix.
            Assert.Contains("WARN 警告", logger.Lines);
        }

        [Fact]
        public void LogRequesting_LetsHandlersChangeTheLogBeforeItIsWritten()
        {
            // The handler overwrites the user on the RequestLog it receives, standing in for
            // masking done before writing.
            Action<RequestLog> mask = log => log.User = "******";
            // LogRequesting is a static event, so the handler is removed in finally to keep it
            // from affecting other tests.
            LogManager.LogRequesting += mask;
            try
            {
                var log = new RequestLog { User = "admin" };
                new TestListener().Raise(log);
                Assert.Equal("******", log.User);
            }
            finally
            {
                LogManager.LogRequesting -= mask;
            }
        }

        /// <summary>
        /// Exposes the protected OnLogRequesting so the test can raise the event directly with its
        /// own RequestLog.
        /// </summary>
        private class TestListener : LogListerner
        {
            public void Raise(RequestLog log) => this.OnLogRequesting(log);
        }

        [Fact]
        public void CryptographyHelper_EncryptsReversiblyAndHashesLikeBitConverter()
        {
            var data = System.Text.Encoding.ASCII.GetBytes("secret-pwd");
            // Takes plaintext bytes plus a key and a second string, and returns a string;
            // decryption needs both strings again.
            var cipher = CryptographyHelper.Encrypt(data, "spc-key", "5EBDFB902CDA436E");

            Assert.NotEqual("secret-pwd", cipher);
            Assert.Equal(data, CryptographyHelper.Decrypt(cipher, "spc-key", "5EBDFB902CDA436E"));
            // The hash is expected as uppercase hex byte pairs joined by dashes.
            Assert.Equal("E1-0A-DC-39-49-BA-59-AB-BE-56-E0-57-F2-0F-88-3E", CryptographyHelper.MD5("123456"));
        }

        /// <summary>
        /// Registers this provider under the key "InfraTest", which must equal the user's
        /// AuthenticateType, with "测试验证" as its display name.
        /// </summary>
        [AuthenticationMode("InfraTest", "测试验证", 9)]
        private class TestProvider : AuthenticateProvider
        {
            public override void Authenticate(string userName, string password)
            {
                // Only the password "right" passes. Any other raises PasswordIncorrect.
                if (password != "right") throw new AuthenticationException(AuthenticationErrorCode.PasswordIncorrect, "密码错误");
            }
        }

        private class TestUsers : IUserService
        {
            /// <summary>
            /// Returns a user only for the code "u1", and that user is tied to the "InfraTest"
            /// provider. Every other lookup in this stub returns null or a minimum date.
            /// </summary>
            public LoginUser GetByCode(string code) => code == "u1" ? new LoginUser { Id = 5, Code = "u1", AuthenticateType = "InfraTest" } : null;
            public LoginUser GetById(double userId) => null;
            public LoginUser GetByCardNumber(string cardNumber) => null;
            public string GetCode(double userId) => null;
            public int? GetCurInvOrgCode(double userId) => null;
            public InvOrg GetCurInvOrg(double userId) => null;
            public string ResetPassword(double id) => null;
            public DateTime GetModifyPwdTimeStamp(double userId) => DateTime.MinValue;
        }

        [Fact]
        public void AuthenticateManager_UsesTheProviderOfTheUsersAuthenticationType()
        {
            var manager = new AuthenticateManager();
            manager.RegisterProvider<TestProvider>();
            // The manager looks up users through the registered IUserService, which is replaced
            // here.
            AppRuntime.Service.Register<IUserService>(new TestUsers());

            Assert.Equal(5, manager.Authenticate("u1", "right").Id);
            var wrong = Assert.Throws<AuthenticationException>(() => manager.Authenticate("u1", "wrong"));
            Assert.Equal(AuthenticationErrorCode.PasswordIncorrect, wrong.ErrorCode);
            // An unknown user gives the combined UserOrPasswordIncorrect code, not
            // PasswordIncorrect.
            var missing = Assert.Throws<AuthenticationException>(() => manager.Authenticate("nobody", "right"));
            Assert.Equal(AuthenticationErrorCode.UserOrPasswordIncorrect, missing.ErrorCode);
            Assert.Equal("测试验证", manager.GetProviderName("InfraTest"));
        }
    
        private enum Grade
        {
            [CYVIVO.ObjectModel.Label("合格")]
            [System.ComponentModel.Category("QC")]
            Pass = 1,
            [CYVIVO.ObjectModel.Label("不合格")]
            Fail = 2,
            /// <summary>
            /// Unknown has no Label, so its label falls back to the member name.
            /// </summary>
            Unknown = 3
        }

        [Fact]
        public void EnumViewModel_MapsValuesToLabelsAndBack()
        {
            var models = EnumViewModel.GetByEnumType(typeof(Grade));

            // Models come back in declaration order, with one per enum member.
            Assert.Equal(new[] { "合格", "不合格", "Unknown" }, models.Select(m => m.Label));
            Assert.Equal("QC", models[0].Category);
            Assert.Equal("不合格", EnumViewModel.EnumToLabel(Grade.Fail));
            Assert.Equal(Grade.Pass, EnumViewModel.LabelToEnum("合格", typeof(Grade)));
            // "unknown" still matches the member Unknown, so label lookup here ignores case.
            Assert.Equal(Grade.Unknown, EnumViewModel.LabelToEnum("unknown", typeof(Grade)));
            // A label that matches nothing yields null and does not throw.
            Assert.Null(EnumViewModel.LabelToEnum("没有", typeof(Grade)));
        }

        private class DenyAllProvider : PermissionProvider
        {
            /// <summary>
            /// Grants only the command "查看明细" and refuses every other command.
            /// </summary>
            protected override bool HasCommand(string moduleKey, string scopeKey, string commandKey) => commandKey == "查看明细";
        }

        [Fact]
        public void PermissionService_AsksTheRegisteredProvider()
        {
            AppRuntime.Service.Register<PermissionProvider>(new DenyAllProvider());
            try
            {
                Assert.False(PermissionService.HasCommand("m", "m", "删除"));
                Assert.True(PermissionService.HasCommand("m", "m", "查看明细"));
                // The module check is not overridden here, and the test expects it to still allow
                // the module.
                Assert.True(PermissionService.CanShowModule("m"));
            }
            finally
            {
                // Puts an allow-all provider back so that later permission checks anywhere in the
                // run are not limited to "查看明细".
                AppRuntime.Service.Register<PermissionProvider>(new AllowAllPermissionProvider());
            }
            Assert.True(PermissionService.HasCommand("m", "m", "删除"));
        }

        [Fact]
        public void LogContext_ReadsTraceAndSignatureFromTheClientContext()
        {
            // Clears the client context so the null TraceId below does not depend on earlier
            // tests, such as the thread-context test that set "T-1".
            DistributionContext.Replace(null, null);
            Assert.Null(LogContext.TraceId);

            DistributionContext.ClientContext["TraceId"] = "T-9";
            DistributionContext.ClientContext["SignatureById"] = "42";
            LogContext.SignatureType = "审核";

            Assert.Equal("T-9", LogContext.TraceId);
            // The stored string "42" is read back as a number.
            Assert.Equal(42, LogContext.SignatureById);
            // Setting SignatureType writes straight into the client context under the same key
            // name.
            Assert.Equal("审核", DistributionContext.ClientContext["SignatureType"]);
        }
    }
}
