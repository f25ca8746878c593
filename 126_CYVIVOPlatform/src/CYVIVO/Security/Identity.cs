/*
 * Contracts for platform identities and principals. It also provides an anonymous principal whose
 * nested identity reports itself as unauthenticated, with zero ids, an empty name and a null
 * context, and whose IsInRole always returns false.
 */
using System;
using System.Collections.Specialized;
using System.Security.Principal;

namespace CYVIVO.Security
{
    /// <summary>
    /// 平台身份
    /// </summary>
    public interface IPlatformIdentity : IIdentity
    {
        double Id { get; }

        double UserId { get; }

        /// <summary>
        /// May be null, as the anonymous identity shows, so callers must check before use.
        /// </summary>
        HybridDictionary Context { get; }
    }

    /// <summary>
    /// 平台用户
    /// </summary>
    public interface IPlatformPrincipal : IPrincipal
    {
    }

    /// <summary>
    /// 匿名用户
    /// </summary>
    [Serializable]
    public class AnonymousPrincipal : IPlatformPrincipal
    {
        /// <summary>
        /// Each AnonymousPrincipal creates its own identity instance.
        /// </summary>
        public IIdentity Identity { get; } = new AnonymousIdentity();

        public bool IsInRole(string role) => false;

        [Serializable]
        private class AnonymousIdentity : IPlatformIdentity
        {
            public string AuthenticationType => "Anonymous";

            public bool IsAuthenticated => false;

            public string Name => string.Empty;

            public double Id => 0;

            public double UserId => 0;

            public HybridDictionary Context => null;
        }
    }
}
