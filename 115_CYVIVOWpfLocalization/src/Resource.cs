/*
 * A client-side resource service backed by a per-culture XML cache in RootDirectory/Cultures, plus
 * view setup for Resource and ResourceCriteria. The constructor registers the cached file for the
 * current culture right away, or an empty dictionary if there is no file. Load and culture changes
 * call LoadResources, which compares the server's culture version with the file's Version
 * attribute. If the file is current it is read; otherwise the dictionary is fetched from
 * CultureController and written back to the file.
 */
using CYVIVO.Domain;
using CYVIVO.Localization;
using CYVIVO.MetaModel;
using CYVIVO.MetaModel.View;
using CYVIVO.Resources;
using CYVIVO.Services;
using CYVIVO.Wpf.Behaviors;
using CYVIVO.Wpf.Command;
using CYVIVO.Wpf.Controls;
using CYVIVO.Wpf.Localization.Commands;
using CYVIVO.Wpf.Editors;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Text;
using System.Xml;


namespace CYVIVO.Wpf.Localization
{
    /// <summary>
    /// Wpf本地资源化服务
    /// </summary>
    public class WpfResourceLocalization : ResourceLocalization
    {
        /// <summary>
        /// 初始化Wpf本地资源化服务
        /// </summary>
        public WpfResourceLocalization()
        {
            // The collection is created before Init, so it exists when Module later adds cultures
            // to it.
            Cultures = new ObservableCollection<NameValue>();
            // Init is virtual and called from the constructor, so an override runs before the body
            // of any derived constructor.
            Init();
        }
        /// <summary>
        /// 当文化改变
        /// </summary>
        protected override void OnCultureChanged()
        {
            base.OnCultureChanged();
            // After the base handles the switch, the new Culture's dictionary comes from
            // LoadResources and is registered. A culture change can therefore trigger a server
            // call and a file write.
            this.Register(this.Culture, LoadResources());
        }
        /// <summary>
        /// 加载资源（由继承者实现）
        /// </summary>
        public override void Load()
        {
            // Takes the same path as a culture change, but for the culture already current. Module
            // calls this once the cultures are known.
            this.Register(this.Culture, LoadResources());
        }
        /// <summary>
        /// 初始化
        /// </summary>
        protected virtual void Init()
        {
            // For example, with Culture "en-US" the file is RootDirectory/Cultures/en-US.xml. No
            // version check or server call happens here; that waits for Load.
            var cultureFile = Path.Combine(AppRuntime.Provider.RootDirectory, "Cultures", Culture + ".xml");
            if (File.Exists(cultureFile))
            {
                this.Register(this.Culture, LoadLocalCulture(cultureFile));
            }else
            {
                // With no cache file the culture is still registered, holding an empty dictionary.
                this.Register(this.Culture, new ResourceDictionary());
            }
        }
        /// <summary>
        /// 读取本地化资源
        /// </summary>
        /// <param name="cultrueFile">文化资源文件</param>
        /// <returns>资源字典</returns>
        private ResourceDictionary LoadLocalCulture(string cultrueFile)
        {
            // The dictionary is created before the try, so a failed read still returns the entries
            // read so far, or an empty dictionary.
            var resource = new ResourceDictionary();
            try
            {
                using (XmlTextReader reader = new XmlTextReader(cultrueFile))
                {
                    // DTD processing is prohibited, so a file containing a DTD fails to read and
                    // ends in the catch below.
                    reader.DtdProcessing = DtdProcessing.Prohibit;
                    while (reader.Read())
                    {
                        // The first Resources element hands the reader to LoadLocalResources,
                        // which reads to the end of the document. The outer loop therefore ends
                        // after that element.
                        if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "Resources")
                        {
                            LoadLocalResources(reader, resource);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                AppRuntime.Logger.Error("读取本地文化资源", ex);
            }
            return resource;
        }
        /// <summary>
        /// 读取从本地化资源文件
        /// </summary>
        /// <param name="reader">读取器</param>
        /// <param name="resource">资源字典</param>
        private void LoadLocalResources(XmlTextReader reader, ResourceDictionary resource)
        {
            // Reads forward with no end-of-element check, so Resource elements anywhere after the
            // Resources start tag are taken.
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "Resource")
                {
                    var p = ReadFromAttributes(reader);
                    // The first value for a key wins, and later duplicates of that key are
                    // ignored.
                    if (!resource.ContainsKey(p["Key"]))
                        resource.Add(p["Key"], p["Value"]);
                }
            }
        }
        /// <summary>
        /// 从属性中读取
        /// </summary>
        /// <param name="reader">读取器</param>
        /// <returns>属性</returns>
        private Properties ReadFromAttributes(XmlReader reader)
        {
            // Collects every attribute of the current element by name. An element without
            // attributes gives an empty set.
            Properties p = new Properties();
            if (reader.HasAttributes)
            {
                for (int i = 0; i < reader.AttributeCount; i++)
                {
                    reader.MoveToAttribute(i);
                    string value = reader.Value;
                    // Interns the value in the reader's name table; the stored string has the same
                    // content.
                    value = reader.NameTable.Add(value);
                    p[reader.Name] = value;
                }
                // Moves from the last attribute back to the element, so the caller's next Read
                // continues from the element.
                reader.MoveToElement();
            }
            return p;
        }
        /// <summary>
        /// 保存文化
        /// </summary>
        /// <param name="cultureFile">文化文件</param>
        /// <param name="cultureCode">文化编码</param>
        /// <param name="resources">资源字典</param>
        private void SaveCulture(string cultureFile, string cultureCode, ResourceDictionary resources)
        {
            // Writes only when the controller returns a culture for the code. Otherwise the
            // existing file is left as it is.
            var culture = AppRuntime.Service.Resolve<CultureController>().GetCulture(cultureCode);
            if (culture != null)
            {
                // Creates the folder and file first if they are missing, then the writer
                // overwrites the file.
                EnsureExistFile(cultureFile);
                // The output is a Culture element with Code and Version attributes, holding one
                // Resources element with a Resource element per entry, each carrying Key and
                // Value.
                using (XmlTextWriter writer = new XmlTextWriter(cultureFile, Encoding.UTF8))
                {
                    writer.Formatting = Formatting.Indented;
                    writer.WriteStartDocument();
                    writer.WriteStartElement("Culture");
                    writer.WriteAttributeString("Code", culture.Code);
                    // GetCultureConfigVersion reads this Version back to decide whether the cache
                    // is current.
                    writer.WriteAttributeString("Version", culture.Version.ToString());
                    writer.WriteStartElement("Resources");
                    foreach (var kv in resources)
                    {
                        writer.WriteStartElement("Resource");
                        writer.WriteAttributeString("Key", kv.Key);
                        // Each value is stored as the text from its ToString.
                        writer.WriteAttributeString("Value", kv.Value.ToString());
                        writer.WriteEndElement();
                    }
                    // Closes Resources; WriteEndDocument then closes the still-open Culture
                    // element.
                    writer.WriteEndElement();
                    writer.WriteEndDocument();
                }
            }
        }
        /// <summary>
        /// 确保存在文化文件
        /// </summary>
        /// <param name="cultureFile">文文化件</param>
        private void EnsureExistFile(string cultureFile)
        {
            // Creates the Cultures folder on first use. The stream from File.Create is closed at
            // once so the writer can open the file.
            if (!File.Exists(cultureFile))
            {
                if (!Directory.Exists(Path.GetDirectoryName(cultureFile)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(cultureFile));
                }
                File.Create(cultureFile).Close();
            }
        }
        /// <summary>
        /// 加载资源
        /// </summary>
        /// <returns>资源字典</returns>
        private ResourceDictionary LoadResources()
        {
            // The server-side version of the current culture, compared below with the file's
            // Version.
            var cultrueVsersion = AppRuntime.Service.Resolve<CultureController>().GetCultureVersion(this.Culture);
            var cultrueFile = Path.Combine(AppRuntime.Provider.RootDirectory, "Cultures", Culture + ".xml");
            if (File.Exists(cultrueFile))
            {
                var configVersion = GetCultureConfigVersion(cultrueFile);
                // The file is used when its Version is positive and the server's is not newer. For
                // example, server 3 with file 3 reads the file, while server 4 with file 3
                // refetches. A file version of 0, which also covers a missing or unparsable
                // attribute, always refetches.
                if (configVersion > 0 && cultrueVsersion <= configVersion)
                {
                    return LoadLocalCulture(cultrueFile);
                }
                else
                {
                    // Refetched data is written back to the same file, so the next start reads it
                    // from disk if the version has not changed.
                    var datas = AppRuntime.Service.Resolve<CultureController>().GetResourceDictionary(this.Culture);
                    SaveCulture(cultrueFile, this.Culture, datas);
                    return datas;
                }
            }
            else
            {
                var datas = AppRuntime.Service.Resolve<CultureController>().GetResourceDictionary(this.Culture);
                // With no cache file, an empty result is returned but not saved, so no empty file
                // is created.
                if (datas.Count > 0)
                {
                    SaveCulture(cultrueFile, this.Culture, datas);
                }
                return datas;
            }
        }
        /// <summary>
        /// 获取本地化文化文件版本号
        /// </summary>
        /// <param name="cultrueFile">文化资源文件</param>
        /// <returns>配置文件版本号</returns>
        private int GetCultureConfigVersion(string cultrueFile)
        {
            // Any failure here, such as an unreadable file or a missing or non-numeric Version, is
            // logged, and the method returns 0.
            try
            {
                using (XmlTextReader reader = new XmlTextReader(cultrueFile))
                {
                    reader.DtdProcessing = DtdProcessing.Prohibit;
                    while (reader.Read())
                    {

                        // Only the first Culture start element is consulted.
                        if (reader.IsStartElement() && reader.LocalName == "Culture")
                        {
                            // GetAttribute returns null when Version is absent, and int.Parse then
                            // throws into the catch.
                            return int.Parse(reader.GetAttribute("Version"));
                        }
                    }
                }
            }catch(Exception ex)
            {
                Logging.LogManager.Logger.Error(ex);
            }
            return 0;
        }
    }
    /// <summary>
    /// The Resource grid uses inline editing with a memento behavior alongside Undo and Redo, plus
    /// the resource save command. Menu commands open the culture list and switch collecting on or
    /// off.
    /// </summary>
    internal class ResourceViewConfig : WPFViewConfig<Resource>
    {
        /// <summary>
        /// 默认
        /// </summary>
        protected override void ConfigView()
        {
            View.UseDefaultBehaviors();
        }
        /// <summary>
        /// 初始化列表视图
        /// </summary>
        protected override void ConfigListView()
        {
            View.InlineEdit()
                .AddBehavior(new MementoViewBehavior())
                .UseCommands(WPFCommandNames.ListEdit, typeof(ResourceSaveCommand))
                .UseCommands(WPFCommandNames.Undo,WPFCommandNames.Redo)
                .UseCommands(typeof(CultureCommand), typeof(EnableCollectionCommand), typeof(DisableCollectionCommand));
            using (View.OrderProperties(1))
            {
                // The culture name, read through the Culture reference, and Key are read-only, so
                // only Value can be edited inline. Key and Value are shown at width 300.
                View.Property(p => p.Culture.Name).HasLabel("文化").Readonly();
                View.Property(p => p.Key).ShowInList(300).Readonly();
                View.Property(p => p.Value).ShowInList(300);
            }
        }
    }
    internal class ResourceCriteriaViewConfig : WPFViewConfig<ResourceCriteria>
    {
        protected override void ConfigView()
        {
            using (View.OrderProperties(1))
            {
                // Culture is picked in a look-up that stores the entity Id and reloads its list
                // each time it opens, so newly added cultures appear.
                View.Property(p => p.CultureId)
                    .Show(ShowInWhere.Query)
                    .UseLookUpEditor(e =>
                    {
                        e.ValueMember = Entity.IdProperty.Name;
                        e.ReloadDataOnPopping = true;
                    });
                View.Property(p => p.Key).Show(ShowInWhere.Query);
                View.Property(p => p.Value).Show(ShowInWhere.Query);
                // IsFilter appears as a query option. FilterTranslatedCommand also sets it, but
                // only for a single query.
                View.Property(p => p.IsFilter).HasLabel("过滤翻译项").Show(ShowInWhere.Query);
            }
        }
    }
}
