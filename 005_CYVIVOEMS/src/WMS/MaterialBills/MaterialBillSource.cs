/*
 * Source of a material requisition: project, project sample, cabinet, individual order, other or
 * R&D, numbered 0 to 5.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.EMS.WMS.MaterialBills
{
    /// <summary>
    /// 领料单的单据来源
    /// </summary>
    public enum MaterialBillSource
    {
        [Label("工程")]
        Project = 0,
        [Label("工程样板")]
        ProjectSample = 1,
        [Label("橱柜")]
        Cupboard = 2,
        [Label("散单")]
        Individual = 3,
        [Label("其它")]
        Other = 4,
        [Label("研发")]
        Development=5,
    }
}
