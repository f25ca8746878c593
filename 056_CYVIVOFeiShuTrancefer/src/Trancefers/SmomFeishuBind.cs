/*
 * Stores one link between a FeiShu record id and a local row's numeric key. Each link has a
 * reference to the SmomFeishuSyncConfig that produced it and a BindType string.
 * SmomFeishuBindController fills BindType with the config name and finds links by PrimaryKey
 * together with BindType.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using System;

namespace CYVIVO.FeiShu.Trancefer.Trancefers
{
    /// <summary>
    /// 飞书绑定关系实体
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("关联表")]
    public class SmomFeishuBind : DataEntity
    {
        /// <summary>
        /// 飞书ID
        /// </summary>
        [Label("飞书ID")]
        public static readonly Property<string> RecordIdProperty = P<SmomFeishuBind>.Register(e => e.RecordId);

        /// <summary>
        /// 主键ID
        /// </summary>
        [Label("主键ID")]
        public static readonly Property<double> PrimaryKeyProperty = P<SmomFeishuBind>.Register(e => e.PrimaryKey);


        /// <summary>
        /// 飞书ID
        /// </summary>
        public string RecordId
        {
            // A string, as the FeiShu API returns it in the created record info.
            get { return GetProperty(RecordIdProperty); }
            set { SetProperty(RecordIdProperty, value); }
        }

        /// <summary>
        /// 主键ID
        /// </summary>
        public double PrimaryKey
        {
            // The local key held as a double, the same type the records' Fields.ID uses.
            get { return GetProperty(PrimaryKeyProperty); }
            set { SetProperty(PrimaryKeyProperty, value); }
        }


        /// <summary>
        /// 主配置
        /// </summary>

        [Label("主配置")]
        public static readonly IRefIdProperty SyncConfigIdProperty = P<SmomFeishuBind>.RegisterRefId(e => e.SyncConfigId);
        /// <summary>
        /// The raw id of the linked config; setting it updates the reference that SyncConfig
        /// resolves.
        /// </summary>
        public double SyncConfigId
        {
            get { return GetRefId(SyncConfigIdProperty); }
            set { SetRefId(SyncConfigIdProperty, value); }
        }

        /// <summary>
        /// Registered on SyncConfigIdProperty, so SyncConfig and SyncConfigId stay two views of the
        /// same link.
        /// </summary>
        public static readonly RefEntityProperty<SmomFeishuSyncConfig> SyncConfigProperty = P<SmomFeishuBind>.RegisterRef(e => e.SyncConfig, SyncConfigIdProperty);
        public SmomFeishuSyncConfig SyncConfig
        {
            get { return this.GetRefEntity(SyncConfigProperty); }
            set { this.SetRefEntity(SyncConfigProperty, value); }
        }

        /// <summary>
        /// 上传类型
        /// </summary>

        [Label("上传类型")]
        public static readonly Property<string> BindTypeProperty = P<SmomFeishuBind>.Register(e => e.BindType);
        /// <summary>
        /// Holds the config name that GetBindType passes in, so links for different configs with
        /// the same PrimaryKey stay apart.
        /// </summary>
        public string BindType
        {
            get { return GetProperty(BindTypeProperty); }
            set { SetProperty(BindTypeProperty, value); }
        }
    }
}
