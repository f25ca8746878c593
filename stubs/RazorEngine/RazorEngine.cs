// Stand-in for RazorEngine's Engine.Razor.RunCompile, which 105's RazorScript calls. The served
// RazorEngine (3.3.0) has no such member and compiles its templates through CodeDom, which .NET 10
// does not support. The template is compiled and rendered by the served RazorLight, once a name
// (later calls with the same name render the compiled template with their own model). Written values
// are HTML-encoded (markup characters only: Chinese text is written as it is).
using System;
using System.Text.Encodings.Web;
using System.Text.Unicode;
using Microsoft.CodeAnalysis;
using RazorLight;

namespace RazorEngine
{
    public static class Engine
    {
        public static RazorEngineService Razor { get; } = new RazorEngineService();
    }

    public class RazorEngineService
    {
        // Templates compile against the assemblies that RazorLight references (the program's .deps.json keeps no
        // compile references) and this program's own assembly.
        private readonly RazorLightEngine _engine = new RazorLightEngineBuilder()
            .UseNoProject()
            .SetOperatingAssembly(typeof(RazorLightEngine).Assembly)
            .AddMetadataReferences(MetadataReference.CreateFromFile(typeof(RazorEngineService).Assembly.Location))
            .UseMemoryCachingProvider()
            .AddPrerenderCallbacks(page => ((TemplatePageBase)page).HtmlEncoder = HtmlEncoder.Create(UnicodeRanges.All))
            .Build();

        /// <summary>
        /// Renders the template with the model (no model type: the template reads it as dynamic).
        /// </summary>
        public string RunCompile(string templateSource, string name, Type modelType = null, object model = null)
        {
            var cached = _engine.Handler.Cache.RetrieveTemplate(name);
            var rendering = cached.Success
                ? _engine.RenderTemplateAsync(cached.Template.TemplatePageFactory(), model)
                : _engine.CompileRenderStringAsync(name, templateSource, model);
            return rendering.GetAwaiter().GetResult();
        }
    }
}
