/*
 * Implements IInvOrgInit with an InvOrgInitData method that does nothing.
 */
using CYVIVO;

namespace CYVIVO.Common.InvOrg
{
    public class DefaultInvOrgInit : IInvOrgInit
    {
        public void InvOrgInitData()
        {
            
        }
    }
}
