/*
 * Serves HTTP requests by mapping the request path to a Python file under the scripting folder of
 * the current directory and running that file in IronPython. The script gets App, Config, Service,
 * HttpContext, Request and Response as globals and must define HttpApi. The integer HttpApi
 * returns decides how ApiResult is written. 0 writes it as text, 1 writes it as bytes, and any
 * other value writes nothing.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.Scripting.Hosting;
using Microsoft.Scripting;
using CYVIVO.ISript;
using System;
using System.IO;
using System.Text;
using IronPython.Hosting;
using IronPython.Runtime;
using IronPython.Modules;
using System.Collections.Generic;

namespace CYVIVO.Script
{
    public class HttpApiScriptService : IHttpApiScripting
    {
        private static string makeFullpath(string baseDir, string path)
        {
            return Path.Combine(baseDir, path);
        }

        public RequestDelegate ProcessUrlRequest { get; } = async (context) =>
        {
            string path = context.Request.Path;
            // Only the part before any '?' names the script.
            int queryit = path.IndexOf('?');
            string python_path;
            if (queryit != -1)
            {
                python_path = path.Substring(0, queryit);
            }
            else
            {
                python_path = path;
            }
            string exec_dir = Directory.GetCurrentDirectory();
            // script_root ends with one separator so that the prefix check matches this folder
            // only, not a sibling such as scripting2.
            string script_root = Path.GetFullPath(makeFullpath(exec_dir, "scripting"))
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // For example, /api/users resolves to <cwd>/scripting/api/users.py. GetFullPath
            // collapses '..' segments, so a path that climbs out of the folder fails the prefix
            // test and gets 404.
            string script_path = Path.GetFullPath(makeFullpath(exec_dir, "scripting/" + python_path.TrimStart('/') + ".py"));
            if (!script_path.StartsWith(script_root, StringComparison.Ordinal))
            {
                context.Response.StatusCode = 404;
                return;
            }

            var script_file = new FileInfo(script_path);
            if (!script_file.Exists)
            {   //404 file not find
                context.Response.StatusCode = 404;
                return;
            }

            ScriptEngine pythonEngine = Python.CreateEngine();

            // Adding the scripting folder to the search path lets scripts import modules that sit
            // next to them. The paths are written back only when something was added.
            var search_paths = pythonEngine.GetSearchPaths();
            int old_count = search_paths.Count;
            var lib_path = makeFullpath(exec_dir, @"scripting");
            if (Directory.Exists(lib_path))
            {
                search_paths.Add(lib_path);
            }
            if (old_count != search_paths.Count)
            {
                pythonEngine.SetSearchPaths(search_paths);
            }

            var python_code = File.ReadAllText(script_file.FullName);
            var script_source = pythonEngine.CreateScriptSourceFromString(python_code);
            var scope = pythonEngine.CreateScope();
            scope.SetVariable("App", AppRuntime.App);
            scope.SetVariable("Config", AppRuntime.Config);
            scope.SetVariable("Service", AppRuntime.Service);
            scope.SetVariable("HttpContext", context);
            scope.SetVariable("Request", context.Request);
            scope.SetVariable("Response", context.Response);

            // Running the module defines its functions in scope, so HttpApi and ApiResult can only
            // be looked up after this call.
            script_source.Execute(scope);

            Func<int> HttpApiFunc = () => 0;
            // Without HttpApi, a UTF-8 error message is written and the request ends.
            if (!scope.TryGetVariable<Func<int>>("HttpApi", out HttpApiFunc))
            {
                var buffer = Encoding.UTF8.GetBytes("无HttpApi函数，不符合API定义！");
                context.Response.Body.Write(buffer, 0, buffer.Length);
                return;
            }

            //获取返回值类型方式
            //1.返回字符串 return 0
            //2.返回Byte[]；  return 1
            int return_type = HttpApiFunc();

            if (return_type == 0)
            {
                Func<string> fg = scope.GetVariable("ApiResult");
                await context.Response.WriteAsync(fg());
            }
            else if (return_type == 1)
            {
                // Each ByteArray element is converted with Convert.ToByte into a plain byte array
                // before writing.
                Func<ByteArray> fg = scope.GetVariable("ApiResult");
                ByteArray fgg = fg();
                List<byte> bb = new List<byte>();
                for (int i = 0, f = fgg.Count; i < f; i++)
                {
                    bb.Add(Convert.ToByte(fgg[i]));
                }
                byte[] buffer = bb.ToArray();
                context.Response.Body.Write(buffer, 0, buffer.Length);
            }
        };
    }
}
