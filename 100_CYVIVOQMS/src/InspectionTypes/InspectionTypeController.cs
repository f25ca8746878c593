/*
 * Decides which inspection types the quality module handles and turns an inspection type into a
 * list of item-type integers. Three query methods build that list through GetItmeTypeList and pass
 * it, with paging and keyword, to an item or standards-document service resolved at call time. The
 * methods are virtual, so a subclass can change the type rules that every query here depends on.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core.Common.Service;
using CYVIVO.Core.Inspections;
using CYVIVO.MetaModel;
using CYVIVO.Items;
using CYVIVO.Domain;
using CYVIVO.QMS.StandardDocuments;

namespace CYVIVO.QMS.InspectionTypes
{

    /// <summary>
    /// 质量检验-检验类型工厂
    /// </summary>
    public class InspectionTypeController : DomainService
    {
        /// <summary>
        /// 获取QMS中维护的检验类型
        /// </summary>
        /// <returns></returns>
        public virtual List<InspectionType> GetQmsInspectionTypes()
        {
            // A new list is built on each call, so a caller may add or remove entries without
            // affecting later calls; it holds nine types.
            return new List<InspectionType>()
            {
                InspectionType.IQC,
                InspectionType.PreProduction,
                InspectionType.PQC,
                InspectionType.ProduceSelfInspect,
                InspectionType.ProduceMiddleInspect,
                InspectionType.ProduceFinalInspect,
                InspectionType.ShipmentInspect,
                InspectionType.OQC,
                InspectionType.Returns
            };
        }
        /// <summary>
        /// Only the self, middle and final production inspections count here, so passing
        /// InspectionType.PQC itself returns false.
        /// </summary>
        public virtual bool IsPqcInspType(InspectionType type)
        {
            return type == InspectionType.ProduceSelfInspect
                || type == InspectionType.ProduceFinalInspect
                || type == InspectionType.ProduceMiddleInspect;
        }
        /// <summary>
        /// Only shipment inspection and OQC return true; every other type, including Returns,
        /// returns false.
        /// </summary>
        public virtual bool IsOqcInspType(InspectionType type)
        {
            return type == InspectionType.ShipmentInspect
                || type == InspectionType.OQC;
        }
        /// <summary>
        /// Paging and keyword are passed through unchanged; only the inspection type is converted
        /// first.
        /// </summary>
        public virtual EntityList<QualityCategory> GetQualitySmallCategories(InspectionType? inspectionType, PagingInfo pagingInfo, string keyword)
        {
            var typeList = GetItmeTypeList(inspectionType);
            return AppRuntime.Service.Resolve<ItemController>().GetQualitySmallCategories(typeList,pagingInfo, keyword);
        }
        public virtual EntityList<Item> GetItemsFormType(InspectionType? inspectionType, State state, PagingInfo pagingInfo, string keyword)
        {
            var typeList = GetItmeTypeList(inspectionType);
            // The item service takes keyword before pagingInfo, the reverse of this method's own
            // parameter order.
            return AppRuntime.Service.Resolve<ItemController>().GetItemsFormType(typeList, state, keyword, pagingInfo);
        }

        public virtual EntityList<QualityCategory> GetCorrespondQualityCategory(InspectionType? inspectionType, PagingInfo pagingInfo, string keyword)
        {
            var typeList = GetItmeTypeList(inspectionType);
            // The final argument to the standards-document service is passed as null.
            return AppRuntime.Service.Resolve<StandardsDocController>().GetCorrespondQualityCategory(typeList, pagingInfo, keyword, null);
        }
        /// <summary>
        /// A null inspection type, or one not named in either branch, falls through to the widest
        /// item-type set.
        /// </summary>
        public virtual List<int> GetItmeTypeList(InspectionType? inspectionType)
        {
            List<ItemType> itemTypes;
            // Production self, middle and final inspections, OQC and shipment inspection check
            // finished goods, so they map to Product and ProductAndSemi.
            if (inspectionType == InspectionType.ProduceSelfInspect
                || inspectionType == InspectionType.ProduceMiddleInspect
                || inspectionType == InspectionType.ProduceFinalInspect
                || inspectionType == InspectionType.OQC
                || inspectionType == InspectionType.ShipmentInspect)
            {
                itemTypes = new List<ItemType>()
                {
                    ItemType.Product,
                    ItemType.ProductAndSemi
                };
            }
            else if (inspectionType == InspectionType.IQC
                || inspectionType == InspectionType.PQC
                || inspectionType == InspectionType.PreProduction)
            {
                // IQC, PQC and pre-production inspection map to RawMaterial and Product.
                itemTypes = new List<ItemType>()
                {
                    ItemType.RawMaterial,
                    ItemType.Product
                };
            }
            else
            {
                // Reached for Returns, for null and for any type not listed above, giving all
                // three item types.
                itemTypes = new List<ItemType>()
                {
                    ItemType.RawMaterial,
                    ItemType.Product,
                    ItemType.ProductAndSemi
                };
            }
            // Converts each enum to its underlying integer. For IQC the result is
            // [(int)ItemType.RawMaterial, (int)ItemType.Product], in that order.
            var typeList = itemTypes.Select(p => (int)p).ToList();
            return typeList;
        }
    }
}
