/*
 * Declares a template-parsing service whose registered implementation returns an empty string for
 * any template and object.
 */
namespace CYVIVO.ISript
{
    [Services.Service(typeof(EmptyRazorScript))]
    public interface IRazorScript
    {
        string Parse(string tpl, object obj);
    }

    class EmptyRazorScript : IRazorScript
    {
        public string Parse(string tpl, object obj)
        {
            return "";
        }
    }
}
