/*
 * Holds one detail row of a combination substitution: an item and its replacement item, each with
 * an extended property string, a display name and a property list. It also holds the replacement
 * rate, and a priority that is shared within its CombinationGroup under the parent identified by
 * CombinationReplaceId.
 */
using System;
using System.Collections.Generic;
using CYVIVO.Core.Common.Service;
using CYVIVO.Items.ProductBoms.Models;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Kitting.CombinationReplaces.Models
{
    [Serializable]
    public class ComReplaceDetailInfo
    {
        public double CombinationReplaceId { get; set; }
        public string CombinationGroup { get; set; }
        public double ItemId { get; set; }
        public string ItemExtProp { get; set; }
        public string ItemExtPropName { get; set; }
        public List<ItemPropertyInfo> PropertyInfoList { get; set; }

        public double ReplaceItemId { get; set; }
        public string ReplaceItemExtProp { get; set; }
        public string ReplaceItemExtPropName { get; set; }
        public List<ItemPropertyInfo> ReplacePropertyInfoList { get; set; }

        public decimal ReplaceRate { get; set; }
        public int Priority { get; set; }
    }
}
