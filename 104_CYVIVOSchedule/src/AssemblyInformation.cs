/*
 * Exposes internals to the module assembly and its dynamic counterpart, and records the module
 * name.
 */
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("CYVIVO.Schedule")]
[assembly: InternalsVisibleTo("CYVIVO.Schedule" + Define.DynamicAssemblySuffix)]
internal class AssemblyInformation
{
    public const string ModuleName = "CYVIVO.Schedule";
}
