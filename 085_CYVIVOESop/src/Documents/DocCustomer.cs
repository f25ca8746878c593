/*
 * Defines a child entity that links one document collection to one customer. Each link is stored
 * as a double id and is paired with a registered entity property. The collection link is
 * registered as Required and the customer link as Logical. Three get-only view properties (code,
 * name and short name) take their values through the Customer reference, so they depend on that
 * reference. DocCustomerConfig maps the entity to its table.
 */
using System;
using System.ComponentModel.DataAnnotations;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;

using CYVIVO.Common;
using CYVIVO.CSM.Customers;using System.Linq.Expressions;

namespace CYVIVO.ESop.Documents
{
    [Serializable]
    //数据结构
    [ChildEntity]
    [Label("文档集合与客户")]
    [DisplayMember("Id")]
	public class DocCustomer : DataEntity
	{
	#region 属性定义

		//客户
		//标准引用
		[Label("客户")]
		public static readonly IRefIdProperty CustomerIdProperty = P<DocCustomer>.RegisterRefId(e => e.CustomerId, ReferenceType.Logical);
		/// <summary>
		/// Binding this to CustomerIdProperty makes the Customer and CustomerId accessors act on
		/// one registered reference.
		/// </summary>
		public static readonly RefEntityProperty<Customer> CustomerProperty = P<DocCustomer>.RegisterRef(e => e.Customer, CustomerIdProperty);

		public double CustomerId
		{
			// GetRefId returns the id untyped, and it is cast to double, the id type used for
			// every reference in these entities.
			get { return (double)GetRefId(CustomerIdProperty); }
			set { SetRefId(CustomerIdProperty, value); }
		}
		public Customer Customer
		{
			get { return GetRefEntity(CustomerProperty); }
			set { SetRefEntity(CustomerProperty, value); }
		}

		//文档集合
		//标准引用
		[Label("文档集合")]
		public static readonly IRefIdProperty DocumentCollectionIdProperty = P<DocCustomer>.RegisterRefId(e => e.DocumentCollectionId, ReferenceType.Required);
		/// <summary>
		/// This is paired with DocumentCollectionIdProperty, which is registered as Required,
		/// unlike the Logical customer link.
		/// </summary>
		public static readonly RefEntityProperty<DocumentCollection> DocumentCollectionProperty = P<DocCustomer>.RegisterRef(e => e.DocumentCollection, DocumentCollectionIdProperty);

		public double DocumentCollectionId
		{
			get { return (double)GetRefId(DocumentCollectionIdProperty); }
			set { SetRefId(DocumentCollectionIdProperty, value); }
		}
		public DocumentCollection DocumentCollection
		{
			get { return GetRefEntity(DocumentCollectionProperty); }
			set { SetRefEntity(DocumentCollectionProperty, value); }
		}

		//客户编码
		//原生属性
		[Label("客户编码")]
		public static readonly Property<string> CustomerCodeProperty = P<DocCustomer>.RegisterView(e => e.CustomerCode, p => p.Customer.Code);
		public string CustomerCode
		{
			get { return GetProperty(CustomerCodeProperty); }
		}

		//客户名称
		//原生属性
		[Label("客户名称")]
		public static readonly Property<string> CustomerNameProperty = P<DocCustomer>.RegisterView(e => e.CustomerName, p => p.Customer.Name);
		public string CustomerName
		{
			get { return GetProperty(CustomerNameProperty); }
		}

		//客户简称
		//原生属性
		[Label("客户简称")]
		public static readonly Property<string> ShortNameProperty = P<DocCustomer>.RegisterView(e => e.ShortName, p => p.Customer.ShortName);
		public string ShortName
		{
			get { return GetProperty(ShortNameProperty); }
		}


	#endregion
	}
}
