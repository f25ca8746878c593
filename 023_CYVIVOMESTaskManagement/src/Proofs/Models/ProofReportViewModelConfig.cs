/*
 * Maps the report entity onto a query rather than its own table. The query produces one row per
 * proof item, joined to its task, its material and that material's item.
 */
using CYVIVO.EventMessages;
using CYVIVO.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.Rbac;

namespace CYVIVO.MES.TaskManagement.Proofs.Models
{
    /// <summary>
    /// Holds the meta configuration for ProofReportViewModel; ConfigMeta is its only override.
    /// </summary>
    internal class ProofReportViewModelConfig : EntityConfig<ProofReportViewModel>
    {
        protected override void ConfigMeta()
        {
            // The task join is inner, so proof items whose ProofTaskId matches no task are
            // dropped, while both material joins are left joins that keep the item and leave the
            // material columns null. The second left join matches the material's ItemId to Item,
            // so MaterialCode and MaterialName describe the material's item, not the product. Each
            // alias is the entity property name split by underscores, such as Item_Code for
            // ItemCode. MapAllProperties maps the entity's properties onto these columns, so a new
            // property needs an alias in the same form.
            Meta.MapView(() => DB.Query<ProofItem>()
                .Join<ProofTask>((a, b) => a.ProofTaskId == b.Id)
                .LeftJoin<ProofMaterial>((a, b) => a.MaterialId == b.Id)
                .LeftJoin<ProofMaterial, Items.Item>((a, b) => a.ItemId == b.Id)
                .Select<ProofTask, ProofMaterial, Item>((pitem, task, material, item) =>
                    new
                    {
                        Id = pitem.Id,
                        No = task.No,
                        Applicant = task.Applicant,
                        Item_Code = task.ItemCode,
                        Item_Name = task.ItemName,
                        Product_Length = task.ProductLength,
                        Applicant_Qty = task.ApplicantQty,
                        Qty = task.Qty,
                        Perpiece_Processing_Time = task.PerpieceProcessingTime,
                        Job_Time = task.JobTime,
                        Proof_Material_Id = pitem.MaterialId,
                        Material_Code = item.Code,
                        Material_Name = item.Name,
                        Material_Specification_Model = item.SpecificationModel,
                        Material_Type = pitem.MaterialType,
                        Material_Length = pitem.MaterialLength,
                        Material_Diameter = pitem.MaterialDiameter,
                        Material_Inside_Diameter = pitem.MaterailInsideDiameter,
                        Material_Outside_Diameter = pitem.MaterialOuterDiameter,
                        Material_Density = pitem.MaterialDensity,
                        Knife_Thick = pitem.KnifeThick,
                        Craft_Head = pitem.CraftHead,
                        Have_Guide = pitem.HaveGuide,
                        Item_Head = pitem.ItemHead,
                        Item_Tail = pitem.ItemTail,
                        Datum_Size = pitem.DatumSize,
                        Default_Allow_Rate = pitem.DefaultAllowRate,
                        Number_Per_Kg = pitem.NumberPerKg
                    })
                .ToQuery()
            ).MapAllProperties();
        }
    }
}
