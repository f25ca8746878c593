/*
 * Runs before a cost-center ASN is saved, and only for inserts or updates whose shipper code is
 * non-empty, to choose the inventory organization the document posts to. When the current
 * organization is "1610", a shipper other than "*" posts to 1020, while "*" posts to 1020 only if
 * every detail item's group code starts with "P". Any other organization forces the shipper to "*"
 * and posts to the current organization.
 */
using System;
using System.ComponentModel;
using System.Linq;
using CYVIVO;
using CYVIVO.Domain;

namespace CYVIVO.WMS.Receipt.CostCenterReceipt
{
    /// <summary>
    /// 保存前事件 设置过账库存组织
    /// </summary>
    [DisplayName("成本中心退料保存前事件")]
    [Description("成本中心退料保存前事件")]
    public class CostCenterAsnSubmitting : OnSubmitting<CYVIVO.WMS.Receipt.CostCenterAsn>
    {
        protected override void Invoke(CostCenterAsn entity, EntitySubmittingEventArgs e)
        {
            if ((e.Action == SubmitAction.Insert || e.Action == SubmitAction.Update) && entity.ShipperCode.IsNotEmpty())
            {
                if (AppRuntime.InvOrg.Value.ToString() == "1610")
                {
                    //退料离开中仓
                    if (entity.ShipperCode != "*")
                        entity.PostingInvOrg = 1020.ToString();
                    if (entity.ShipperCode == "*")
                    {
                        // All returns true for an empty detail list, so a "*" return with no lines
                        // also posts to 1020.
                        if (entity.AsnDetailList.All(p => p.Item.ItemGroup.Code.StartsWith("P", StringComparison.CurrentCultureIgnoreCase)))
                            entity.PostingInvOrg = 1020.ToString();
                        else
                            entity.PostingInvOrg = AppRuntime.InvOrg.Value.ToString();
                    }

                }
                else
                {
                    entity.ShipperCode = "*";
                    entity.PostingInvOrg = AppRuntime.InvOrg.Value.ToString();
                }
            }
        }

    }

}
