/*
 * Carries a fixed custom identity for the current caller. OutputPrincipal builds an OutputIdentity
 * from the same name, ids and optional context and exposes it as its Identity. The identity always
 * reports itself as authenticated, with type "Custom", and both types are marked serializable.
 */
using System;
using Newtonsoft.Json;
using CYVIVO.Security;
using System.Collections.Specialized;
using System.Security.Principal;

namespace CYVIVO.Util.Auth
{

    [Serializable]
    public class OutputPrincipal : IPrincipal, IPlatformPrincipal
    {
        public OutputPrincipal(string name, double id, double userId, HybridDictionary context = null)
        {
            this.Identity = new OutputIdentity(name, id, userId, context);
        }

        public IIdentity Identity { get; private set; }

        public bool IsInRole(string role)
        {
            // Role checks are not available, and any call throws NotSupportedException.
            throw new NotSupportedException();
        }

    }
    [Serializable]
    public class OutputIdentity : IIdentity, IPlatformIdentity
    {
        public OutputIdentity(string name, double id, double userId,
            HybridDictionary context = null
            )
        {
            this.Name = name;
            this.Id = id;
            this.UserId = userId;

            // The context is kept as passed and may be null.
            this.Context = context;
        }

        public string AuthenticationType { get { return "Custom"; } }

        public bool IsAuthenticated { get { return true; } }

        public string Name { get; private set; }

        public double Id { get; private set; }

        public double UserId { get; private set; }

        public HybridDictionary Context { get; private set; }


    }
}
