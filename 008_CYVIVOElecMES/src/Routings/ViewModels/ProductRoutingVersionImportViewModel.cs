/*
 * Holds the ids and display names of a process BOM routing version, its routing, main product and
 * process segment for an import, as a serializable root view model. Each value pairs a static
 * descriptor, registered through P<ProductRoutingVersion>.RegisterRefId with a lambda over
 * ProductRoutingVersion, with an instance property. That property reads and writes through the
 * base GetProperty and SetProperty using the descriptor. Values live in each instance's property
 * store, so a getter returns what the matching setter last stored.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;

using CYVIVO.Domain;
using CYVIVO.Elec.MES.Processes;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Services;

namespace CYVIVO.Elec.MES.Routings.ViewModels
{
    /// <summary>
    /// 导入工序Bom工艺路线版本
    /// </summary>
    [Serializable]
    [RootEntity]
    [CYVIVO.ObjectModel.Label("导入工序Bom工艺路线版本")]
    public class ProductRoutingVersionImportViewModel : CYVIVO.Domain.ViewModel
    {
        /// <summary>
        /// 工艺路线版本Id
        /// </summary>
        public static readonly IRefIdProperty RoutingVersionIdProperty = P<ProductRoutingVersion>.RegisterRefId(e => e.RoutingVersionId, ReferenceType.Normal);

        /// <summary>
        /// Ids are typed double. The getter unboxes the stored object with a (double) cast, which
        /// succeeds only when a boxed double is stored, as the setter stores.
        /// </summary>
        public double RoutingVersionId
        {
            get { return (double)GetProperty(RoutingVersionIdProperty); }
            set { this.SetProperty(RoutingVersionIdProperty, value); }
        }

        /// <summary>
        /// 工艺路线版本名称
        /// </summary>
        public static readonly IRefIdProperty RoutingVersionNameProperty = P<ProductRoutingVersion>.RegisterRefId(e => e.RoutingVersion.Name, ReferenceType.Normal);

        /// <summary>
        /// Name descriptors point at a navigation path such as e.RoutingVersion.Name, while id
        /// descriptors point at a direct member. Both use the same RegisterRefId call with
        /// ReferenceType.Normal.
        /// </summary>
        public string RoutingVersionName
        {
            // A string cast of a stored null yields null instead of failing, unlike the double
            // unboxing in the id getters.
            get { return (string)GetProperty(RoutingVersionNameProperty); }
            set { this.SetProperty(RoutingVersionNameProperty, value); }
        }

        /// <summary>
        /// 工艺路线Id
        /// </summary>
        public static readonly IRefIdProperty RoutingIdProperty = P<ProductRoutingVersion>.RegisterRefId(e => e.RoutingId, ReferenceType.Normal);

        /// <summary>
        /// Same pattern as RoutingVersionId, bound to the routing's id member.
        /// </summary>
        public double RoutingId
        {
            get { return (double)GetProperty(RoutingIdProperty); }
            set { this.SetProperty(RoutingIdProperty, value); }
        }

        /// <summary>
        /// 工艺路线名称
        /// </summary>
        public static readonly IRefIdProperty RoutingNameProperty = P<ProductRoutingVersion>.RegisterRefId(e => e.Routing.Name, ReferenceType.Normal);

        public string RoutingName
        {
            get { return (string)GetProperty(RoutingNameProperty); }
            set { this.SetProperty(RoutingNameProperty, value); }
        }

        /// <summary>
        /// 主产品Id
        /// </summary>
        public static readonly IRefIdProperty ProductIdProperty = P<ProductRoutingVersion>.RegisterRefId(e => e.ProductId, ReferenceType.Normal);

        /// <summary>
        /// Holds the main product's id; ProductCode below carries that product's code text.
        /// </summary>
        public double ProductId
        {
            get { return (double)GetProperty(ProductIdProperty); }
            set { this.SetProperty(ProductIdProperty, value); }
        }

        /// <summary>
        /// 主产品代号
        /// </summary>
        public static readonly IRefIdProperty ProductCodeProperty = P<ProductRoutingVersion>.RegisterRefId(e => e.Product.Code, ReferenceType.Normal);

        /// <summary>
        /// The product's code text, read with a string cast like the other names, so an unset code
        /// reads as null.
        /// </summary>
        public string ProductCode
        {
            get { return (string)GetProperty(ProductCodeProperty); }
            set { this.SetProperty(ProductCodeProperty, value); }
        }

        /// <summary>
        /// 工序段Id
        /// </summary>
        public static readonly IRefIdProperty ProcessSegmentIdProperty = P<ProductRoutingVersion>.RegisterRefId(e => e.ProcessSegmentId, ReferenceType.Normal);

        /// <summary>
        /// The process segment id follows the same double unboxing rule as the other ids.
        /// </summary>
        public double ProcessSegmentId
        {
            get { return (double)GetProperty(ProcessSegmentIdProperty); }
            set { this.SetProperty(ProcessSegmentIdProperty, value); }
        }

        /// <summary>
        /// 工序段名称
        /// </summary>
        public static readonly IRefIdProperty ProcessSegmentNameProperty = P<ProductRoutingVersion>.RegisterRefId(e => e.ProcessSegment.Name, ReferenceType.Normal);
        
        public string ProcessSegmentName
        {
            // Reads the segment name from the store; it pairs with ProcessSegmentId as the other
            // name and id pairs do.
            get { return (string)GetProperty(ProcessSegmentNameProperty); }
            set { this.SetProperty(ProcessSegmentNameProperty, value); }
        }
    }
}
