/*
 * Describes one file attached to a production design. It is a child entity whose link to its
 * design, ProductionDesignId, is registered as a parent reference, and it also holds the file's
 * URL, type and name. The id and the ProductionDesign entity property share one registered
 * reference, and ProductionDesignAttachmentConfig maps the rows to PRODUCTION_OA_FILE.
 */
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.MES.ProductionDesigns
{
	/// <summary>
	/// 通知单附件
	/// </summary>
	[Serializable]
	[ChildEntity]
	[Label("通知单附件")]
	public class ProductionDesignAttachment : DataEntity
	{
		/// <summary>
		/// 生产设计
		/// </summary>
		[Label("生产设计")]
		public static readonly IRefIdProperty ProductionDesignIdProperty = P<ProductionDesignAttachment>.RegisterRefId(e => e.ProductionDesignId, ReferenceType.Parent);
		/// <summary>
		/// 生产设计
		/// </summary>
		public double ProductionDesignId
		{
			// The id is a non-nullable double, so each attachment must reference a design; casting
			// a missing id to double throws instead of returning a default.
			get { return (double)GetRefId(ProductionDesignIdProperty); }
			set { SetRefId(ProductionDesignIdProperty, value); }
		}

		/// <summary>
		/// 生产设计实体
		/// </summary>
		public static readonly RefEntityProperty<ProductionDesign> ProductionDesignProperty = P<ProductionDesignAttachment>.RegisterRef(e => e.ProductionDesign, ProductionDesignIdProperty);
		/// <summary>
		/// 生产设计实体
		/// </summary>
		public ProductionDesign ProductionDesign
		{
			// Assigning the entity updates the same reference that ProductionDesignId reads. This
			// is the back link for entries in ProductionDesign.ProductionDesignAttachmentList.
			get { return GetRefEntity(ProductionDesignProperty); }
			set { SetRefEntity(ProductionDesignProperty, value); }
		}
		/// <summary>
		/// 附件地址
		/// </summary>
		[Label("附件地址")]
		public static readonly Property<string> FileUrlProperty = P<ProductionDesignAttachment>.Register(e => e.FileUrl);
		/// <summary>
		/// 附件地址
		/// </summary>
		public string FileUrl
		{
			get { return GetProperty(FileUrlProperty); }
			set { SetProperty(FileUrlProperty, value); }
		}

		/// <summary>
		/// 附件类型
		/// </summary>
		[Label("附件类型")]
		public static readonly Property<string> FileTypeProperty = P<ProductionDesignAttachment>.Register(e => e.FileType);
		/// <summary>
		/// 附件类型
		/// </summary>
		public string FileType
		{
			get { return GetProperty(FileTypeProperty); }
			set { SetProperty(FileTypeProperty, value); }
		}

		/// <summary>
		/// 附件名称
		/// </summary>
		[Label("附件名称")]
		public static readonly Property<string> FileNameProperty = P<ProductionDesignAttachment>.Register(e => e.FileName);
		/// <summary>
		/// 附件名称
		/// </summary>
		public string FileName
		{
			// Only attachments carry a file name; the design's own FileUrl and FileType have no
			// matching name field.
			get { return GetProperty(FileNameProperty); }
			set { SetProperty(FileNameProperty, value); }
		}
	}
}
