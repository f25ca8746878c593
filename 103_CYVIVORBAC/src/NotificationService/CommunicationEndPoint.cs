/*
 * Defines the stored record for a notification sending channel, which holds only a category
 * string, and registers its storage mapping so the record can be loaded and saved.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.NotificationService
{
    /// <summary>
    /// 通知的发送通道（如 Email、System、Gateway、WeChat、DingTalk）
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("通知通道")]
    [DisplayMember("Catalog")]
    public class CommunicationEndPoint : DataEntity
    {
        /// <summary>
        /// 通道类别
        /// </summary>
        [Label("类别")]
        public static readonly Property<string> CatalogProperty = P<CommunicationEndPoint>.Register(e => e.Catalog);
        public string Catalog
        {
            get { return GetProperty(CatalogProperty); }
            set { SetProperty(CatalogProperty, value); }
        }
    }

    /// <summary>
    /// Maps the entity to a table and maps every registered property, so a newly registered
    /// property is stored without changing this class.
    /// </summary>
    internal class CommunicationEndPointConfig : EntityConfig<CommunicationEndPoint>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable().MapAllProperties();
        }
    }
}
