/*
 * Opens disposable scopes that set org-filter keys in DistributionContext.ClientContext for
 * InvOrgIdInterceptor to read. With limits rows to a list of org ids, and WithAll turns the filter
 * off.
 */
using System;
using CYVIVO.ComponentModel;
using CYVIVO.Context;
using System.Collections.Generic;

namespace CYVIVO.Common.InvOrg
{
    public class InvOrgs
    {
        public static IDisposable With(List<double> ingorgs)
        {
            DistributionContext.ClientContext["InvOrgs"] = ingorgs;
            return Disposable.Create(() =>
            {
                // Disposing removes the key instead of restoring an earlier value. So ending an
                // inner scope also clears a list set by an enclosing one.
                DistributionContext.ClientContext.Remove("InvOrgs");
            });
        }

        [Obsolete]
        public static IDisposable WithAll(bool isDisableInvOrg)
        {
            DistributionContext.ClientContext["IsDisableInvOrg"] = isDisableInvOrg;
            return Disposable.Create(() =>
            {
                DistributionContext.ClientContext.Remove("IsDisableInvOrg");
            });
        }
        public static IDisposable WithAll()
        {
            DistributionContext.ClientContext["IsDisableInvOrg"] = true;
            return Disposable.Create(() =>
            {
                DistributionContext.ClientContext.Remove("IsDisableInvOrg");
            });
        }

    }
}
