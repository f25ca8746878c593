/*
 * Subtype of the no-resource exception that keeps the same task list but defaults to an empty
 * message.
 */
using System.Collections.Generic;
using CYVIVO.APS.Common.Schedulings;

namespace CYVIVO.APS.Simulations{
    public class NoneSamException : NoneResToSetException{
        public NoneSamException(List<ProductionTask> lstTask,string msg = "")
            : base(lstTask, msg){}
    }
}
