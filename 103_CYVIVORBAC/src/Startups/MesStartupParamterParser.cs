/*
 * Parses command-line arguments into a case-insensitive map from names to values that can be
 * queried and consumed. Current builds one shared parser lazily from the process arguments.
 * PopParamterValue removes each value as it is read.
 */
using System;
using System.Collections.Generic;

namespace CYVIVO.Startups
{
    /// <summary>
    /// 启动参数解析：命令行中的 name=value、-name value、/name:value 形式的参数
    /// </summary>
    public class MesStartupParamterParser
    {
        private static MesStartupParamterParser _current;
        private static readonly object _lock = new object();

        private readonly Dictionary<string, string> _paramters = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// 当前进程启动参数的解析器
        /// </summary>
        public static MesStartupParamterParser Current
        {
            get
            {
                // Double-checked locking builds the instance only once. The first argument, which
                // is the program path, is dropped before parsing.
                if (_current == null)
                {
                    lock (_lock)
                    {
                        if (_current == null)
                        {
                            var args = Environment.GetCommandLineArgs();
                            var rest = new string[Math.Max(0, args.Length - 1)];
                            if (rest.Length > 0) Array.Copy(args, 1, rest, 0, rest.Length);
                            _current = new MesStartupParamterParser(rest);
                        }
                    }
                }
                return _current;
            }
        }

        public MesStartupParamterParser(string[] args)
        {
            if (args == null) return;
            for (int i = 0; i < args.Length; i++)
            {
                var arg = args[i];
                if (string.IsNullOrWhiteSpace(arg)) continue;
                // Traced forms: "port=80" and "/port:80" both give port with value 80. "-port 80"
                // takes the next argument as the value unless it starts with - or /. "-debug"
                // followed by "-x" gives debug with an empty value. A later duplicate overwrites
                // an earlier one.
                var text = arg.TrimStart('-', '/');
                var sep = text.IndexOfAny(new[] { '=', ':' });
                // The check sep > 0 keeps a leading = or : from splitting. The first of either
                // character splits, so "a=b:c" gives a with the value "b:c".
                if (sep > 0)
                {
                    _paramters[text.Substring(0, sep)] = text.Substring(sep + 1);
                }
                else if (text.Length < arg.Length && i + 1 < args.Length && !args[i + 1].StartsWith("-") && !args[i + 1].StartsWith("/"))
                {
                    _paramters[text] = args[++i];
                }
                else
                {
                    _paramters[text] = string.Empty;
                }
            }
        }

        /// <summary>
        /// 是否有该参数
        /// </summary>
        public bool HasParamter(string name)
        {
            lock (_paramters) return _paramters.ContainsKey(name);
        }

        /// <summary>
        /// 取出参数值并移除该参数（只能取一次），没有时为 null
        /// </summary>
        public string PopParamterValue(string name)
        {
            // Removing the entry makes a second call return null. The lock guards the map against
            // concurrent callers.
            lock (_paramters)
            {
                if (!_paramters.TryGetValue(name, out var value)) return null;
                _paramters.Remove(name);
                return value;
            }
        }
    }
}
