/*
 * Validation exception whose default message reports a data error.
 */
using CYVIVO.Core.Common;
using CYVIVO.Domain.Validation;

namespace CYVIVO.APS.Simulations{
    public class SchedulingException : ValidationException{
        public SchedulingException(string msg = "数据异常") : base(msg){}
    }
}
