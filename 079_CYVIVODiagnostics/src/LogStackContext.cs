/*
 * Stores and reads the stack-log switch and the stack-log context id. On the client both live in
 * DistributionContext.GlobalContext, and elsewhere in DistributionContext.ClientContext. Each
 * getter reads the same store its setter writes, so a value set on one side is read back on that
 * side. The two extension methods read the same keys from a given HybridDictionary, such as a
 * request's own context, instead of the ambient one.
 */
using CYVIVO.Context;
using System.Collections.Specialized;

namespace CYVIVO.Diagnostics
{
    /// <summary>
    /// 调用栈日志上下文
    /// </summary>
    public static class LogStackContext
    {
        /// <summary>
        /// The properties and the extension methods share these keys; values written under a
        /// changed key would no longer be found.
        /// </summary>
        private const string EnableKey = "IsLogStackEnabled";
        private const string ContextIdKey = "LogStackContextId";

        /// <summary>
        /// 日志是否可记录
        /// </summary>
        public static bool IsEnabled
        {
            get
            {
                if (AppRuntime.IsOnClient())
                {
                    // A missing key reads as false, so stack logging stays off until IsEnabled is
                    // set to true.
                    return DistributionContext.GlobalContext.GetValue<bool>(EnableKey, false);
                }
                else
                {
                    return DistributionContext.ClientContext.GetValue<bool>(EnableKey, false);
                }
            }
            set
            {
                if (AppRuntime.IsOnClient())
                {
                    DistributionContext.GlobalContext[EnableKey] = value;
                }
                else
                {
                    DistributionContext.ClientContext[EnableKey] = value;
                }
            }
        }

        /// <summary>
        /// 判断日志是否可记入
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public static bool IsLogStackEnabled(this HybridDictionary context)
        {
            // A null dictionary counts as disabled instead of throwing.
            if (context == null)
            {
                return false;
            }
            return context.GetValue<bool>(EnableKey,false);
        }        

        /// <summary>
        /// 日志上下文Id
        /// </summary>
        public static string ContextId
        {
            get
            {
                if (AppRuntime.IsOnClient())
                {
                    return DistributionContext.GlobalContext.GetValue<string>(ContextIdKey);
                }
                else
                {
                    return DistributionContext.ClientContext.GetValue<string>(ContextIdKey);
                }
            }
            set
            {
                if (AppRuntime.IsOnClient())
                {
                    DistributionContext.GlobalContext[ContextIdKey] = value;
                }
                else
                {
                    DistributionContext.ClientContext[ContextIdKey] = value;
                }
            }
        }

        /// <summary>
        /// 获取日志上下文Id
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public static string GetLogStackContextId(this HybridDictionary context)
        {
            // A null dictionary yields a null context id.
            if (context == null)
            {
                return null;
            }
            return context.GetValue<string>(ContextIdKey);
        }
    }
}
