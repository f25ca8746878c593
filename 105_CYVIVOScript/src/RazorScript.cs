/*
 * Renders a Razor template with a model, keyed by the template's MD5 so identical text reuses one
 * compilation. Null or empty templates return unchanged.
 */
using RazorEngine;
using CYVIVO.ISript;
using CYVIVO.Security;

namespace CYVIVO.Script
{
    class RazorScript : IRazorScript
    {
        public string Parse(string template, object obj)
        {
            if (string.IsNullOrEmpty(template))
            {
                return template;
            }

            var key = CryptographyHelper.MD5(template);
            return Engine.Razor.RunCompile(template, key, null, obj);
        }
    }
}
