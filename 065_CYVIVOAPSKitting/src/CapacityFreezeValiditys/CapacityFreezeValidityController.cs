/*
 * Answers two read queries over freeze rules. QueryDatas builds a filtered, sorted and paged list
 * for a search screen. It left-joins customers or items only when a code or name filter for that
 * side is given, and it loads view properties so that names come back.
 * GetCapacityFreezeValidityList looks up rules for one exact order type, customer and item
 * combination. It can also require the day count, the hours, or both to be set.
 */
using CYVIVO.APS.Kitting.CapacityFreezeValiditys.Enums;
using CYVIVO.Core.Common.Service;
using CYVIVO.CSM.Customers;
using CYVIVO.Domain;
using CYVIVO.Items;
using System.Linq;

namespace CYVIVO.APS.Kitting.CapacityFreezeValiditys
{
    public class CapacityFreezeValidityController : DomainController
    {
        public virtual EntityList QueryDatas(CapacityFreezeValidityCriteria criteria)
        {
            var queryer = this.Query<CapacityFreezeValidity>();
            var loadOptions = new EagerLoadOptions().LoadWithViewProperty();
            // A filter is added only for a criterion that has a value, so empty criteria return
            // every rule, sorted and paged.
            if (criteria.OrderType != null)
            {
                queryer.Where(p => p.OrderType != null && p.OrderType == criteria.OrderType);
            }
            // The join is added once even when both code and name are given. Matching is by
            // substring through Contains, so code "C01" also matches "C012".
            if (criteria.CustomerCode.IsNotNullOrEmpty() || criteria.CustomerName.IsNotNullOrEmpty())
            {
                queryer.LeftJoin<Customer>((x, y) => x.CustomerId == y.Id);
                if (criteria.CustomerCode.IsNotNullOrEmpty())
                {
                    queryer.Where<Customer>((x, y) => y.Code.Contains(criteria.CustomerCode));
                }
                if (criteria.CustomerName.IsNotNullOrEmpty())
                {
                    queryer.Where<Customer>((x, y) => y.Name.Contains(criteria.CustomerName));
                }
            }

            if (criteria.ItemCode.IsNotNullOrEmpty() || criteria.ItemName.IsNotNullOrEmpty())
            {
                queryer.LeftJoin<Item>((x, y) => x.ItemId == y.Id);
                if (criteria.ItemCode.IsNotNullOrEmpty())
                {
                    queryer.Where<Item>((x, y) => y.Code.Contains(criteria.ItemCode));
                }
                if (criteria.ItemName.IsNotNullOrEmpty())
                {
                    queryer.Where<Item>((x, y) => y.Name.Contains(criteria.ItemName));
                }
            }
            // Sorting and paging come directly from the criteria. loadOptions carries
            // view-property loading so that ItemName and CustomerName are filled.
            return queryer.OrderBy(criteria.OrderInfoList).ToList(criteria.PagingInfo, loadOptions);
        }

        public virtual EntityList<CapacityFreezeValidity> GetCapacityFreezeValidityList(FrozenOrderType? orderType,double? customerId,double? itemId,bool freezeHsaValue,bool validityHasValue)
        {
            // When neither flag is set there is nothing to check, so an empty list is returned
            // without querying.
            if(freezeHsaValue == false && validityHasValue == false)
            {
                return new EntityList<CapacityFreezeValidity>();
            }
            // All three keys must match the arguments exactly.
            var queryer = this.Query<CapacityFreezeValidity>().Where(p => p.OrderType==orderType && p.CustomerId==customerId && p.ItemId == itemId);
            if (freezeHsaValue)
            {
                // The flags narrow the result together, so passing both as true keeps only rows
                // that have both values set.
                queryer.Where(p=>p.FreezeDay != null);
            }
            if (validityHasValue)
            {
                queryer.Where(p => p.TermOfValidity != null);
            }
            return queryer.ToList();
        }
    }
}
