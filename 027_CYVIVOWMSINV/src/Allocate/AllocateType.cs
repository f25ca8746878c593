using System.ComponentModel;
using CYVIVO.ObjectModel;
using CYVIVO.LES;

namespace CYVIVO.WMS.INV.Allocate
{
    /// <summary>
    /// 调拨类型
    /// </summary>
    public enum AllocateType
    {


        /// <summary>
        /// 直接调拨
        /// </summary>
        [Category("ALLOCATE")]
        [Label("直接调拨")]
        DirectAllocate = 0,

        /// <summary>
        /// 两部调拨
        /// </summary>
        [Category("ALLOCATE")]
        [Label("两步调拨")]
        TwoAllocate = 1,

        
        /// <summary>
        /// 调拨入库
        /// </summary>
        [Category("ALLOCATEIN")]
        [Label("调拨入库")]
        AllocateIn = 2,
       

    }
}
