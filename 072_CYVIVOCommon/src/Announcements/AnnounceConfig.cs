/*
 * Defines a global homepage configuration whose value holds a group name, a company name and an
 * announcement refresh interval. When nothing else is stored, the value comes from a built-in
 * default instance.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Documents;
using CYVIVO.Domain;
using CYVIVO.Domain.Serialization;
using CYVIVO.ObjectModel;
using System;
using System.ComponentModel;

namespace CYVIVO.Common.Announcements
{
	/// <summary>
	/// 公告配置
	/// </summary>
	[DisplayName("首页公告配置")]
    [Description("设置首页的集团、公司、公告的刷新间隔")]
    public class AnnounceConfig : GlobalConfig<AnnounceConfigValue>
    {
        /// <summary>
        /// One default instance is kept per config object, and DefaultValue returns that same
        /// object each time, so a caller that edits the returned value changes the default.
        /// </summary>
        private AnnounceConfigValue _defaultValue = new AnnounceConfigValue();

        public override AnnounceConfigValue DefaultValue
        {
            get
            {
                return _defaultValue;
            }
        }
    }

    [Serializable]
    [RootEntity]
    public class AnnounceConfigValue : ConfigValue
    {
        /// <summary>
        /// These values are what DefaultValue returns: the default Company is the default Group
        /// followed by a slash and a suffix, and the interval is 3.
        /// </summary>
        public AnnounceConfigValue()
        {
            Group = "示例集团";
            Company = $"示例集团/S-MOM智能制造";
            AnnouncementTime = 3;
        }

        [Label("公司")]
        public static readonly Property<string> CompanyProperty = P<AnnounceConfigValue>.Register(e => e.Company);
        public string Company { get => GetProperty(CompanyProperty); set => SetProperty(CompanyProperty, value); }        
        
        [Label("集团")]
        public static readonly Property<string> GroupProperty = P<AnnounceConfigValue>.Register(e => e.Group);
        public string Group { get => GetProperty(GroupProperty); set => SetProperty(GroupProperty, value); }

        [Label("公告刷新间隔")]
        public static readonly Property<int> AnnouncementTimeProperty = P<AnnounceConfigValue>.Register(e => e.AnnouncementTime);
        public int AnnouncementTime { get => GetProperty(AnnouncementTimeProperty); set => SetProperty(AnnouncementTimeProperty, value); }

    }

}
