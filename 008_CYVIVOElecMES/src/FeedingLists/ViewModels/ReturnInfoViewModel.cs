/*
 * Plain serializable holder pairing a list of feeding-list detail rows with a message string.
 */
using System;
using System.Collections.Generic;

namespace CYVIVO.Elec.MES.FeedingLists.ViewModels
{
    [Serializable]
    public class ReturnInfoViewModel
    {
        public List<ProductFeedingListDetailViewModel> DataList { get; set; }

        public string StrMsg { get; set; }
    }
}
