/*
 * Validation exception whose default message states that no solution was found.
 */
using CYVIVO.Core.Common;
using CYVIVO.APS;
using CYVIVO.Domain.Validation;
namespace CYVIVO.APS.Simulations
{
    public class NoneSolutionException : ValidationException
    {
        public NoneSolutionException(string msg = "没有解决方案"):base(msg){}
    }
}
