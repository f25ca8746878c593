/*
 * Runs a Python script string in a new IronPython engine and scope, then calls the script's
 * GetNextProcess function with the data and returns its boolean result.
 */
using System;
using CYVIVO.ISript;
using Microsoft.Scripting;
using Microsoft.Scripting.Hosting;
using IronPython.Hosting;

namespace CYVIVO.Script
{
    public class CoreScript : IScript
    {
        public bool GetNextProcessResult(string script, object data)
        {
            ScriptEngine pythonEngine = Python.CreateEngine();
            ScriptScope s = pythonEngine.CreateScope();

            pythonEngine.CreateScriptSourceFromString(script).Compile().Execute(s);

            Func<object, bool> MyFunctionWithCompiledCode = s.GetVariable<Func<object, bool>>("GetNextProcess");

            return MyFunctionWithCompiledCode(data);
        }
    }
}
