/*
 * Defines a serializable query object for manuscript files with name, OA process ID, download
 * status and item fields, each registered as a framework property and read or written through
 * GetProperty/SetProperty or the reference-id helpers. When the query runs, Fetch resolves a
 * ManuscriptfileController from the application service container and passes this criteria object
 * to it. The controller therefore sees whatever values were set here.
 */
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using System;
using System.Linq.Expressions;

namespace CYVIVO.MES.Manuscriptfiles
{
	/// <summary>
	/// 稿件文件查询
	/// </summary>
	[Serializable]
	[QueryEntity]
	[CYVIVO.ObjectModel.Label("稿件文件查询")]
	public class ManuscriptfileCriteria : Criteria
	{
		/// <summary>
		/// 稿件名称
		/// </summary>		
		[CYVIVO.ObjectModel.Label("稿件名称")]
		public static readonly Property<string> NameProperty = P<ManuscriptfileCriteria>.Register<string>(e => e.Name);
		public string Name
		{
			get
			{
				return GetProperty(NameProperty);
			}
			set
			{
				SetProperty(NameProperty, value);
			}
		}
		/// <summary>
		/// OA流程ID
		/// </summary>		
		[CYVIVO.ObjectModel.Label("OA流程ID")]
		public static readonly Property<string> OaProcessIdProperty = P<ManuscriptfileCriteria>.Register<string>(e => e.OaProcessId);
		public string OaProcessId
		{
			get
			{
				return GetProperty(OaProcessIdProperty);
			}
			set
			{
				SetProperty(OaProcessIdProperty, value);
			}
		}
		/// <summary>
		/// 文件下载状态
		/// </summary>		
		[CYVIVO.ObjectModel.Label("文件下载状态")]
		public static readonly Property<ManuscriptDownloadStatus?> FileDownloadStatusProperty = P<ManuscriptfileCriteria>.Register<ManuscriptDownloadStatus?>(e => e.FileDownloadStatus);
		/// <summary>
		/// Nullable, so the status can be left unset.
		/// </summary>
		public ManuscriptDownloadStatus? FileDownloadStatus
		{
			get
			{
				return GetProperty(FileDownloadStatusProperty);
			}
			set
			{
				SetProperty(FileDownloadStatusProperty, value);
			}
		}
		/// <summary>
		/// 物料
		/// </summary>		
		[CYVIVO.ObjectModel.Label("物料")]
		public static readonly IRefIdProperty ItemIdProperty = P<ManuscriptfileCriteria>.RegisterRefId<double>(e => e.ItemId, ReferenceType.Association);
		/// <summary>
		/// The id is registered as a double reference with Association type but exposed as
		/// nullable, so "no item" is stored as null rather than zero.
		/// </summary>
		public double? ItemId
		{
			get
			{
				return (double?)GetRefNullableId(ItemIdProperty);
			}
			set
			{
				SetRefNullableId(ItemIdProperty, value);
			}
		}
		/// <summary>
		/// 物料
		/// </summary>
		public static readonly RefEntityProperty<Item> ItemProperty = P<ManuscriptfileCriteria>.RegisterRef<Item>(e => e.Item, ItemIdProperty);
		/// <summary>
		/// Registered against ItemIdProperty, which pairs this entity reference with the id field
		/// above.
		/// </summary>
		public Item Item
		{
			get
			{
				return GetRefEntity(ItemProperty);
			}
			set
			{
				SetRefEntity(ItemProperty, value);
			}
		}

		protected override EntityList Fetch()
		{
			// The service container is cast to IServiceResolver, so a container without that
			// interface fails here with an invalid cast.
			var controller = ((IServiceResolver)AppRuntime.Service).Resolve<ManuscriptfileController>();
			// The whole criteria object is passed, so every filter field set above reaches the
			// controller.
			var list = controller.GetManuscriptfiles(this);
			return list;
		}
	}
}
