/*
 * Finds the outermost package number for a package by walking a flat list of packing relations
 * upward from child to parent, returning the result through a ref parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using Newtonsoft.Json;
using CYVIVO.EventMessages;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;
using CYVIVO.Packages;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.EventMessages.WMS;
using CYVIVO.Warehouses;
using CYVIVO.Rbac;
using CYVIVO.MES.TaskManagement;
using CYVIVO.Items;

namespace CYVIVO.WMS.Receipt
{
    public partial class AsnController : DomainController
    {
        

        /// <summary>
        /// 获取顶级箱号
        /// </summary>
        private void GetTopPackNos(List<PackingRelation> packingRelations, string no, ref string topNo)
        {
            // Only the first relation matching this package is followed.
            var relation = packingRelations.FirstOrDefault(p => p.PackageNo == no);
            if (relation == null)
            {
                // A package with no relation entry counts as top-level; e.g. A with parent B, and
                // B absent, gives B.
                topNo = no;
            }
            else
            {
                if (relation.ParentNo.IsNotEmpty())
                {
                    // The deepest recursive call sets topNo.
                    GetTopPackNos(packingRelations, relation.ParentNo, ref topNo);
                }
                else
                {
                    topNo = relation.PackageNo;
                }
            }
        }
    }
}
