/*
 * Picks an ExceptionStrategy subclass by name from an ExceptionType value and forwards a warehouse
 * code and pallet number to it.
 */
using CYVIVO.Domain;

namespace CYVIVO.WCS.Exceptions
{
    public class ExceptionContext
    {
        private readonly ExceptionStrategy _exceptionStrategy;

        public ExceptionContext(ExceptionType exceptionType)
        {
            // The class name is this type's namespace plus the enum member name, so Exception03
            // gives CYVIVO.WCS.Exceptions.Exception03. If no class matches that name, GetType
            // returns null and CreateInstance throws.
            var exceptionCodeFile = System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Namespace + "." + exceptionType.ToString();
            var type = System.Type.GetType(exceptionCodeFile);
            _exceptionStrategy = System.Activator.CreateInstance(type) as ExceptionStrategy;
        }

        public void HandelException(string warehouseCode, string lpn)
        {
            _exceptionStrategy.HandleException(warehouseCode, lpn);
        }
    }
}
