/*
 * Typed accessors for trace and signature values kept under fixed keys in the client dictionary of
 * DistributionContext. Every getter reads the current call's dictionary. Every setter goes through
 * Set, which removes the key on null, so a cleared value and a never-set value look the same.
 */
using System;
using System.Globalization;

namespace CYVIVO.Context
{
    /// <summary>
    /// 日志上下文：随请求从客户端传来的跟踪号与电子签名信息（保存在 <see cref="DistributionContext.ClientContext"/> 中）
    /// </summary>
    public static class LogContext
    {
        public const string TraceIdKey = "TraceId";
        public const string SignatureByKey = "SignatureBy";
        public const string SignatureByIdKey = "SignatureById";
        public const string SignatureTypeKey = "SignatureType";

        /// <summary>
        /// 本次操作的跟踪号；为空时不记录实体日志与签名
        /// </summary>
        public static string TraceId
        {
            // HybridDictionary returns null for a missing key, so an unset trace id reads as null;
            // any non-string value is turned into its text form.
            get => DistributionContext.ClientContext[TraceIdKey]?.ToString();
            set => Set(TraceIdKey, value);
        }

        /// <summary>
        /// 签名人（姓名）
        /// </summary>
        public static string SignatureBy
        {
            get => DistributionContext.ClientContext[SignatureByKey]?.ToString();
            set => Set(SignatureByKey, value);
        }

        /// <summary>
        /// 签名人的Id
        /// </summary>
        public static double? SignatureById
        {
            get
            {
                // A stored double is returned as is; any other value is parsed from its invariant
                // text. For example, the string "42" gives 42.0, and "abc" gives null instead of
                // throwing.
                var value = DistributionContext.ClientContext[SignatureByIdKey];
                if (value == null) return null;
                if (value is double d) return d;
                return double.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out var id)
                    ? id
                    : (double?)null;
            }
            set => Set(SignatureByIdKey, value);
        }

        /// <summary>
        /// 签名类型
        /// </summary>
        public static string SignatureType
        {
            get => DistributionContext.ClientContext[SignatureTypeKey]?.ToString();
            set => Set(SignatureTypeKey, value);
        }

        private static void Set(string key, object value)
        {
            // Removing the key rather than storing null keeps the dictionary free of null entries.
            if (value == null) DistributionContext.ClientContext.Remove(key);
            else DistributionContext.ClientContext[key] = value;
        }
    }
}
