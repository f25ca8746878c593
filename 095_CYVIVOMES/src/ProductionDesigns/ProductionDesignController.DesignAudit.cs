/*
 * Approves or rejects production designs, and creates production notices from selected volume
 * segments while keeping each design's state in step with its volumes. ProDesignAudit checks the
 * design's volumes before approval, or moves the design back to ToAudit on rejection.
 * CreateLawnProdNote eager-loads the chosen volumes, checks that supermarket-grass volumes have a
 * note id, then runs the two-argument overload and UpdateDesignState in one MES transaction.
 */
using System;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Data;
using CYVIVO.MES.ProductionVolumes;
using CYVIVO.Items.Items.Enums;
using CYVIVO.MES.ProductionVolumes.Enums;

namespace CYVIVO.MES.ProductionDesigns
{
    /// <summary>
    /// 生产设计
    /// </summary>
    public partial class ProductionDesignController : DomainController
    {
        /// <summary>
        /// 更新生产设计状态
        /// </summary>
        /// <param name="design"></param>
        private void UpdateDesignState(ProductionDesign design)
        {
            if (design == null) throw new ValidationException("【生产设计】为空".L10N());
            // The state is worked out only from the volumes of this design, which are read fresh
            // here.
            var volumeLst = Query<ProductionVolume>().
                Where(p => p.ProductionDesignId == design.Id).ToList();
            //全部生产
            if (volumeLst.All(p => p.VolumeState == ProductionVolumes.Enums.ProductionVolumeState.Created))
            {
                // All is true on an empty list, so a design with no volumes also ends up as
                // AllCreate.
                design.ProductionDesignState = ProductionDesignState.AllCreate;
            }
            //部分生产
            else if (volumeLst.Any(p => p.VolumeState == ProductionVolumes.Enums.ProductionVolumeState.Created))
            {
                // Reached when some but not all volumes are Created, e.g. 2 of 3.
                design.ProductionDesignState = ProductionDesignState.PartCreate;
            }
            else
            {
                design.ProductionDesignState = ProductionDesignState.New;
            }
            // Saved right away; when called from CreateLawnProdNote, this save is inside that
            // transaction.
            RepositoryFactory.Save(design);
        }
        /// <summary>
        /// 设计审批
        /// </summary>
        /// <param name="id">设计Id号</param>
        /// <param name="isAudit">审批是否通过</param>
        public virtual void ProDesignAudit(double id,bool isAudit)
        {
            var design = this.GetById<ProductionDesign>(id);
            if (design == null)throw new ValidationException("数据异常，生产设计为空".L10N());
            if (isAudit)
            {
                if (design.AuditState == ProductionAuditState.Audited)
                    throw new ValidationException("生产设计{0}已被审核".L10nFormat(design.DesignNo));
                // AuditRemark must already be set on the stored design before approval is called.
                if (design.AuditRemark.IsNullOrWhiteSpace()) throw new ValidationException("审核意见或审核结果不能为空".L10N());
                var volumeLst = Query<ProductionVolume>().
                    Where(p => p.ProductionDesignId == design.Id).ToList();
                if (volumeLst.Any(p => p.ProductionVolumeLong == null))
                    throw new ValidationException("生产卷长不能为空".L10N());
                // A null production width fails, and so does one below the design width, e.g.
                // Width 4 with ProductionWidth 3.8.
                if (volumeLst.Any(p => p.ProductionWidth == null || p.ProductionWidth < p.Width))
                    throw new ValidationException("生产幅宽需要大于等于设计幅宽".L10N());
                var miniCost = volumeLst.Where(p => p.SingleCost < decimal.Zero).ToList();
                if (miniCost.Any())
                {
                    // Distinct contract line numbers let one message list every bad line, e.g.
                    // "10;20".
                    var contractLineNos = miniCost.Select(p => p.ContractLineNo).Distinct().ToList();
                    throw new ValidationException("设计行号{0}的单卷放耗不能小于0。".L10nFormat(string.Join(";", contractLineNos)));
                }
                design.AuditState = ProductionAuditState.Audited;
            }
            else
            {
                // Rejection does not check the volumes; it only refuses a design that is already
                // ToAudit.
                if (design.AuditState == ProductionAuditState.ToAudit)
                    throw new ValidationException("生产设计{0}已被驳回".L10nFormat(design.DesignNo));
                design.AuditState = ProductionAuditState.ToAudit;
            }
            RepositoryFactory.Save(design);
        }
        /// <summary>
        /// 根据卷号段创建生产通知单
        /// </summary>
        public virtual void CreateLawnProdNote(double[] volumeIds)
        {
            if (volumeIds == null || volumeIds.Length == 0)
                throw new ValidationException("请选择卷号段后，再创建通知单".L10N());
            // Loads each volume's design, its work-order details, their work orders and those
            // orders' products together with the volumes.
            var include = new EagerLoadOptions();
            include.LoadWith(ProductionVolume.ProductionDesignProperty);
            include.LoadWith(ProductionVolume.ProductionWorkOrderDtlListProperty);
            include.LoadWith(ProductionVolumes.ProductionWorkOrderDtl.WorkOrderProperty);
            include.LoadWith(WorkOrders.WorkOrder.ProductProperty);
            var volumeLst = Query<ProductionVolume>().
                Where(p => volumeIds.Contains(p.Id)).ToList((PagingInfo)null, include);
            // Ids that match no volume are skipped; an error is raised only when none match.
            if (volumeLst.Count <= 0)
                throw new ValidationException("没有找到卷号段".L10N());
            // The design comes from the first volume only; the other volumes' designs are not
            // compared.
            var design = volumeLst.FirstOrDefault()?.ProductionDesign;

            var nullSuperMarketGrassNo = from p in volumeLst
                                         where p.GrassVolumeType == GrassVolumeType.SuperGrass && p.SupermarketGrassNoteId == null
                                         select p.VolumeNo;
            if (nullSuperMarketGrassNo.Count() > 0)
                throw new ValidationException("当前[{0}]卷号段需维护【超市草通知单号】".L10nFormat(string.Join(",", nullSuperMarketGrassNo)));
            // scope.Complete is reached only if both calls finish without throwing.
            using (var scope = DbAccesserFactory.TransactionScope("MES", System.Data.IsolationLevel.Unspecified))
            {
                CreateLawnProdNote(design, volumeLst);
                // Recomputes the design state from its volumes after the notices are created.
                UpdateDesignState(design);
                scope.Complete();
            }
        }
    }
}
