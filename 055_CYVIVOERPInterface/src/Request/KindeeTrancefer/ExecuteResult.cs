/*
 * Returned by Execute so the caller can run a follow-up action on the same order, for example
 * reading its Records; a null action is ignored.
 */
using CYVIVO.Domain;
using CYVIVO.ERPInterface.K3.Common.KindeeTrancefer;
using System;

namespace CYVIVO.ERPInterface.Request.KindeeTrancefer
{
    public class ExecuteResult<T> where T : Entity, new()
    {
        public ExecuteResult(BaseOrder<T> order)
        {
            Order = order;
        }

        public BaseOrder<T> Order { get; private set; }

        public void AfterExecute(Action<BaseOrder<T>> action = null)
        {
            if (action == null) return;
            action(Order);
        }
    }
}
