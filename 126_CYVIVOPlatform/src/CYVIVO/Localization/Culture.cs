/*
 * Defines the Culture entity mapped to LOC_CULTURE, and CultureInfoModel, an unmapped row used to
 * list .NET cultures. It also holds the table mapping for Culture and a submit hook that raises
 * Culture.Version. Each insert or update passing through the hook adds one to Version, so a client
 * comparing it with a cached value can tell that the culture was saved again.
 */
using System;
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Localization
{
    /// <summary>
    /// 语言文化：编码（如 en-US）、名称、翻译接口中的语言代码，以及资源的版本（每次保存加一，客户端据此更新缓存的资源文件）
    /// </summary>
    [DisplayMember("Name")]
    [Serializable]
    [RootEntity]
    [Label("文化")]
    public class Culture : DataEntity
    {
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<Culture>.Register(e => e.Code);
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        [Label("名称")]
        public static readonly Property<string> NameProperty = P<Culture>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// These are the codes the Bing and Baidu translation services use for this language, kept
        /// separately from Code.
        /// </summary>
        [Label("必应语言代码")]
        public static readonly Property<string> BingApiCodeProperty = P<Culture>.Register(e => e.BingApiCode);
        public string BingApiCode
        {
            get { return GetProperty(BingApiCodeProperty); }
            set { SetProperty(BingApiCodeProperty, value); }
        }

        [Label("百度语言代码")]
        public static readonly Property<string> BaiduApiCodeProperty = P<Culture>.Register(e => e.BaiduApiCode);
        public string BaiduApiCode
        {
            get { return GetProperty(BaiduApiCodeProperty); }
            set { SetProperty(BaiduApiCodeProperty, value); }
        }

        [Label("版本")]
        public static readonly Property<int> VersionProperty = P<Culture>.Register(e => e.Version);
        public int Version
        {
            get { return GetProperty(VersionProperty); }
            set { SetProperty(VersionProperty, value); }
        }
    }

    /// <summary>
    /// .NET 认识的一种语言文化（选择文化编码时列出）
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("语言文化")]
    public class CultureInfoModel : ViewModel
    {
        /// <summary>
        /// Filled from CultureInfo.Name and DisplayName by CultureController.GetCultureInfoAll.
        /// </summary>
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<CultureInfoModel>.Register(e => e.Code);
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        [Label("名称")]
        public static readonly Property<string> NameProperty = P<CultureInfoModel>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }
    }

    internal class CultureConfig : EntityConfig<Culture>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties gives each registered property, including Version, a column in
            // LOC_CULTURE.
            Meta.MapTable("LOC_CULTURE").MapAllProperties();
            Meta.DisableInvOrg();
        }
    }

    /// <summary>
    /// 文化保存时版本加一（它的资源保存后也保存它），客户端发现版本比缓存的新时重新下载资源
    /// </summary>
    [DisplayName("文化版本")]
    public class CultureVersionOnSubmitting : OnSubmitting<Culture>
    {
        protected override void Invoke(Culture entity, EntitySubmittingEventArgs e)
        {
            // Deletes leave Version unchanged. For example, a culture at version 4 that is updated
            // is saved with version 5.
            if (e.Action == SubmitAction.Insert || e.Action == SubmitAction.Update)
                entity.Version++;
        }
    }
}
