/*
 * One page of shared item records, plus the inherited total count.
 */
using CYVIVO.Items;
using System;
using System.Collections.Generic;

namespace CYVIVO.QMS.ApiModel
{
    [Serializable]
    public class ItemInfoList : InfoList
    {
        public List<ItemInfo> ItemList { get; set; }
    }
}
