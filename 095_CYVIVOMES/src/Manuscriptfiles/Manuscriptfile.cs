/*
 * Defines a persisted root entity for a manuscript file, holding its name, a document-system file
 * ID, an OA process ID, a download status and a list of ManuscriptfileDetail entries. Each value
 * is kept through a static Property descriptor registered with P<Manuscriptfile> and read or
 * written with GetProperty and SetProperty, not in a field of its own. ManuscriptfileConfig maps
 * the entity to the MANUSCRIPT_FILE table.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using CYVIVO.Services;

namespace CYVIVO.MES.Manuscriptfiles
{
    /// <summary>
    /// Manuscriptfile
    /// </summary>
    [Serializable]
    [RootEntity, CriteriaQuery]
    [Label("稿件文件表")]
    public class Manuscriptfile : DataEntity
    {
		#region Constructor
        public Manuscriptfile() 
        { 
            // Every instance built through this constructor starts as NotDownloaded, before any
            // caller or loader sets the status.
            FileDownloadStatus = ManuscriptDownloadStatus.NotDownloaded;
        }
		#endregion Constructor

		#region Properties
        #region Name
        /// <summary>
        /// The static descriptor is the key under which Name's value is stored; the lambda binds it
        /// to the Name property, and the label is its display text.
        /// </summary>
        [Label("稿件名称")]
        public static readonly Property<string> NameProperty = P<Manuscriptfile>.Register<string>(e => e.Name);
        /// <summary>
        /// 稿件名称
        /// <summary>
        public string Name
        {
            // The value comes from the framework's property store through the descriptor, so there
            // is no backing field to set directly.
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }
        #endregion Name

        #region DocumentSystemFileId
        [Label("文档系统文件ID")]
        public static readonly Property<string> DocumentSystemFileIdProperty = P<Manuscriptfile>.Register<string>(e => e.DocumentSystemFileId);
        /// <summary>
        /// 文档系统文件ID
        /// <summary>
        public string DocumentSystemFileId
        {
            get { return GetProperty(DocumentSystemFileIdProperty); }
            set { SetProperty(DocumentSystemFileIdProperty, value); }
        }
        #endregion DocumentSystemFileId

        #region OaProcessId
        [Label("OA流程ID")]
        public static readonly Property<string> OaProcessIdProperty = P<Manuscriptfile>.Register<string>(e => e.OaProcessId);
        /// <summary>
        /// OA流程ID
        /// <summary>
        public string OaProcessId
        {
            get { return GetProperty(OaProcessIdProperty); }
            set { SetProperty(OaProcessIdProperty, value); }
        }
        #endregion OaProcessId

        #region FileDownloadStatus
        [Label("文件下载状态")]
        public static readonly Property<ManuscriptDownloadStatus> FileDownloadStatusProperty = P<Manuscriptfile>.Register<ManuscriptDownloadStatus>(e => e.FileDownloadStatus);
        /// <summary>
        /// 文件下载状态
        /// <summary>
        public ManuscriptDownloadStatus FileDownloadStatus
        {
            get { return GetProperty(FileDownloadStatusProperty); }
            set { SetProperty(FileDownloadStatusProperty, value); }
        }
        #endregion FileDownloadStatus

        #region ManuscriptfileDetailList
        /// <summary>
        /// Registered with RegisterList rather than Register, so it describes a child collection
        /// and not a scalar value.
        /// </summary>
        [Label("明细列表")]
        public static readonly ListProperty<EntityList<ManuscriptfileDetail>> ManuscriptfileDetailListProperty = P<Manuscriptfile>.RegisterList<EntityList<ManuscriptfileDetail>>(e => e.ManuscriptfileDetailList);
        /// <summary>
        /// 明细列表
        /// <summary>
        public EntityList<ManuscriptfileDetail> ManuscriptfileDetailList
        {
            // The collection has no setter and is obtained through GetLazyList, so callers add or
            // remove details on the returned list instead of replacing it.
            get { return GetLazyList(ManuscriptfileDetailListProperty); }
        }
        #endregion ManuscriptfileDetailList

        #endregion Properties
    }

	#region help class
	/// <summary>
    /// ManuscriptfileConfig
    /// </summary>
    internal class ManuscriptfileConfig : EntityConfig<Manuscriptfile>
    {
        /// <summary>
        /// ConfigMeta
        /// </summary>
        protected override void ConfigMeta()
        {
            // MapAllProperties is called on the table mapping, so a property newly registered on
            // Manuscriptfile is picked up here without editing this method.
            Meta.MapTable(@"MANUSCRIPT_FILE").MapAllProperties();
			Meta.EnablePhantoms();
        }
    }
	#endregion
}
