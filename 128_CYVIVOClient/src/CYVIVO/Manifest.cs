/*
 * Reads the module tree from a manifest XML stream and can create an empty manifest file. Read
 * walks each Module element recursively, so nested Module elements become References at any depth.
 * Only the Module elements directly under the root are returned as top-level entries.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace CYVIVO
{
    /// <summary>
    /// 客户端程序的清单（Manifest.xml）：程序的各模块与版本，模块可引用其它模块。
    /// 更新服务器上放一份，客户端目录中一份，两者的版本比较决定是否要更新。
    /// 格式：&lt;Manifest&gt;&lt;Module Name="main" Version="1.0.0"&gt;&lt;Module Name="..." Version="..."/&gt;&lt;/Module&gt;&lt;/Manifest&gt;
    /// </summary>
    public static class Manifest
    {
        /// <summary>清单中的一个模块</summary>
        public class ModuleInfo
        {
            public string Name { get; set; }

            public string Version { get; set; }

            /// <summary>它引用的模块</summary>
            public List<ModuleInfo> Reference { get; } = new List<ModuleInfo>();
        }

        /// <summary>读出清单的顶层模块（读完后关闭流）</summary>
        public static IList<ModuleInfo> Load(Stream stream)
        {
            // Load takes ownership of the stream and disposes it even if parsing throws.
            using (stream)
            {
                return XDocument.Load(stream).Root.Elements("Module").Select(Read).ToList();
            }
        }

        private static ModuleInfo Read(XElement element)
        {
            // A missing Name or Version attribute becomes null rather than causing an error.
            var module = new ModuleInfo { Name = (string)element.Attribute("Name"), Version = (string)element.Attribute("Version") };
            module.Reference.AddRange(element.Elements("Module").Select(Read));
            return module;
        }

        /// <summary>清单文件不存在时写一份没有模块的清单</summary>
        public static void EnsureManifestFile(string path)
        {
            // An existing file is left untouched. Otherwise the result is a bare Manifest root
            // with no modules, which Load reads as an empty list.
            if (!File.Exists(path)) new XDocument(new XElement("Manifest")).Save(path);
        }
    }
}
