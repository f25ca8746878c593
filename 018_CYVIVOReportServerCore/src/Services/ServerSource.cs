/*
 * Defines the server-source root entity: a data entity holding a name, a source address, a
 * description and a level. Each CLR property reads and writes through GetProperty/SetProperty on
 * its static registered Property field rather than a backing field, so code that works with
 * metadata or validation refers to those fields. The constructor sets the level to User, so a new
 * source is user-level unless the caller changes it.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.ReportServerCore.Services
{
    /// <summary>
    /// 后台服务源表
    /// </summary>
    [Serializable]
    [RootEntity]
    [DisplayMember(nameof(Name))]
    [Label("服务源定义")]
    [CriteriaQuery]
    public class ServerSource : DataEntity
    {
        /// <summary>
        /// 名称
        /// </summary>
        [Label("名称")]
        [MaxLength(40)]
        public static readonly Property<string> NameProperty = P<ServerSource>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 服务源
        /// </summary>
        [Label("源地址")]
        [MaxLength(100)]
        public static readonly Property<string> SourceProperty = P<ServerSource>.Register(e => e.Source);
        /// <summary>
        /// MaxLength here is 100, while ServerSourceConfig gives the Source column a length of 200.
        /// </summary>
        public string Source
        {
            get { return GetProperty(SourceProperty); }
            set { SetProperty(SourceProperty, value); }
        }

        /// <summary>
        /// 源描述
        /// </summary>
        [Label("源描述")]
        [MaxLength(1000)]
        public static readonly Property<string> SourceDescriptionProperty = P<ServerSource>.Register(e => e.SourceDescription);
        public string SourceDescription
        {
            get { return GetProperty(SourceDescriptionProperty); }
            set { SetProperty(SourceDescriptionProperty, value); }
        }

        /// <summary>
        /// 源级别
        /// </summary>
        [Label("源级别")]
        public static readonly Property<ServerSourceLevels> SourceLevelsProperty = P<ServerSource>.Register(e => e.SourceLevel);
        /// <summary>
        /// The property field is named SourceLevelsProperty while the CLR property is SourceLevel;
        /// code that refers to the level by its field must use the plural name.
        /// </summary>
        public ServerSourceLevels SourceLevel
        {
            get { return GetProperty(SourceLevelsProperty); }
            set { SetProperty(SourceLevelsProperty, value); }
        }

        public ServerSource()
        {
            SourceLevel = ServerSourceLevels.User;
        }

    }
}
