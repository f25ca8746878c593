
namespace CYVIVO.ReportServerCore
{
    static class AssemblyInformation
    {
        /// <summary>
        /// The module name must match the assembly name shown here, CYVIVO.ReportServerCore.
        /// </summary>
        public const string ModuleName = "CYVIVO.ReportServerCore";
    }
}
