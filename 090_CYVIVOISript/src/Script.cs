/*
 * Declares a service that judges a script against data, with a fallback that ignores both
 * arguments and always returns true.
 */
namespace CYVIVO.ISript
{
    [Services.Service(FallbackType = typeof(DefaultScript))]
    public interface IScript
    {
        bool GetNextProcessResult(string script, object data);
    }

    public class DefaultScript : IScript
    {
        public bool GetNextProcessResult(string script, object data)
        {
            return true;
        }
    }
}
