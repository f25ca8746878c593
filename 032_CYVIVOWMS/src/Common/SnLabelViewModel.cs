/*
 * Plain serializable holder of an item id and an SnCount integer.
 */
using System;

namespace CYVIVO.WMS.Common
{
    [Serializable]
    public class SnLabelViewModel
    {

        public double ItemId { get; set; }

        public int SnCount { get; set; }




    }
}
