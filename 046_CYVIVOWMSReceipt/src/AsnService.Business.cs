/*
 * Implements the state-changing operations on ASN receipt notices: undoing an audit, cancelling a
 * receipt, freezing and unfreezing lines, releasing, and reversing. Each public method loads the
 * notices through the resolved AsnService, checks every notice before changing any of them, and
 * stops the whole batch with a ValidationException on the first rule that fails. The changes are
 * made on the loaded entities and then persisted, most often inside a "WMS" transaction. Freezing
 * has two entry points that both pass the chosen action to the private FrozenAsnDetail, which
 * updates the detail rows and their tasks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Common.Configs;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Task;
using CYVIVO.Services;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Receipt.Configs;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// Asn 服务。
    /// </summary>
    public partial class AsnService
    {
        #region 撤销审核Asn
        /// <summary>
        /// Every notice must be in Audit state, or the batch is rejected. The lambda only changes
        /// entities in memory, so a throw on a later notice leaves earlier ones unsaved. Notices
        /// that use delivery details keep their line states as they are. Other notices have every
        /// detail reset to Save. In both cases the release fields are cleared, because a notice
        /// returned to Save can be released again.
        /// </summary>
        public virtual void CancelAuditAsn(List<double> asnIdList)
        {
            var asnList = AppRuntime.Service.Resolve<AsnService>().GetAsnList(asnIdList);
            if (asnList.Any(f => f.AsnState != AsnState.Audit))
                throw new ValidationException("ASN单状态已经不是审核".L10N());
            asnList.ForEach(p =>
            {
                if (p.IsEnableDelivery)
                {
                    // With delivery enabled, any receipt detail line means receiving has started,
                    // so the undo is refused.
                    if (p.AsnDetailList.Any())
                        throw new ValidationException("收货明细已有数据，不能撤销审核".L10N());

                    if (p.AsnDeliveryDetailList.Any(f => f.CancelQty > 0))
                        throw new ValidationException("存在送货明细大于0的数据，不能撤销审核".L10N());
                }
                else
                {
                    // Without delivery, recorded serial numbers or a cancelled line block the
                    // undo, since resetting the lines to Save would orphan that data.
                    if (CheckIsExistsSn(p.Id))
                        throw new ValidationException("已有序列号数据，不能撤销审核".L10N());

                    if (p.AsnDetailList.Any(f => f.AsnState == AsnState.Cancel))
                        throw new ValidationException("存在取消状态的明细，不能撤销审核".L10N());

                    p.AsnDetailList.ForEach(f => f.AsnState = AsnState.Save);
                }

                p.IsRelease = false;
                p.ReleaseDate = null;
                p.ReleaserId = null;
                p.AsnState = AsnState.Save;
            });
            // All notices are saved in one call after every check has passed.
            RepositoryFactory.Save(asnList);
        }
        #endregion
        #region 虚拟仓撤销审核ASN
        /// <summary>
        /// Virtual-warehouse variant: it keeps the Audit state check but skips the delivery, serial
        /// number and cancelled-line checks, and always resets every detail to Save.
        /// </summary>
        public virtual void CancelVirtualWhAuditAsn(List<double> asnIdList)
        {
            var asnList = AppRuntime.Service.Resolve<AsnService>().GetAsnList(asnIdList);
            if (asnList.Any(f => f.AsnState != AsnState.Audit))
                throw new ValidationException("ASN单状态已经不是审核".L10N());
            asnList.ForEach(p =>
            {
                p.IsRelease = false;
                p.ReleaseDate = null;
                p.ReleaserId = null;
                p.AsnState = AsnState.Save;
                p.AsnDetailList.ForEach(a => a.AsnState = AsnState.Save);
            });
            RepositoryFactory.Save(asnList);
        }
        #endregion

        #region 取消收货
        /// <summary>
        /// A detail qualifies for cancellation when it is PartCollect or Collect, QuaInspection or
        /// PartGrounding without IQC, or Grounding with IQC. Each notice must have at least one
        /// such detail. Their ids are collected across all notices and passed to AsnCancelData
        /// together, and Complete is reached only when no check throws.
        /// </summary>
        public virtual void CancelCollectAsn(List<double> asnIdList)
        {
            var asnList = AppRuntime.Service.Resolve<AsnService>().GetAsnList(asnIdList);

            #region ASN单收货最大时间取消限制

            var asnIsEnabelConfig = ConfigService.GetConfig<AsnIsEnabelConfigValue>(new AsnIsEnabelConfig(), typeof(Asn));
            // The time limit applies only when the config exists. For example, with
            // CancelTimeLimit 24 and the oldest notice created 30 hours ago, 30 >= 24, so the
            // cancel is refused.
            if (null != asnIsEnabelConfig)
            {
                // The time limit is checked against the earliest creation date among the notices,
                // so every notice is within the limit. An empty id list makes Min throw, so this
                // line throws when the config is present.
                var createDate = asnList.Min(a => a.CreateDate);
                if ((DateTime.Now - createDate).TotalHours >= asnIsEnabelConfig.CancelTimeLimit)
                {
                    throw new ValidationException(OverCancelTimeLimitStr);
                }
            }
            #endregion
            using (var tran = DbAccesserFactory.TransactionScope("WMS"))
            {
                var asnDtlIds = new List<double>();
                asnList.ForEach(p =>
                {
                    var tempAsnDtlList = p.AsnDetailList.Where(f => f.AsnState == AsnState.PartCollect || f.AsnState == AsnState.Collect || (f.AsnState == AsnState.QuaInspection && !f.IsNeedIqc)
                    || (f.AsnState == AsnState.PartGrounding && !f.IsNeedIqc) || (f.AsnState == AsnState.Grounding && f.IsNeedIqc)).ToList();
                    if (tempAsnDtlList.Count == 0)
                        throw new ValidationException("没有符合取消条件的明细".L10N());
                    // Serial numbers are looked up only for the qualifying details, so serials on
                    // other lines do not block the cancel.
                    var asnSnList = AppRuntime.Service.Resolve<AsnService>().GetAsnSn(tempAsnDtlList.Select(a => a.Id).ToList());
                    //校验如果有必填序列号的料号则校验下面逻辑
                    if (asnSnList.Any())
                    {
                        //判断如果关联的序列号状态是否是入库状态
                        var lstSn = AppRuntime.Service.Resolve<PackingLabelSnService>().GetLabelSnBaseDatas(asnSnList.Select(f => f.SN).Distinct().ToList()); //查询该SN状态是否是入库状态
                        // Every linked serial must still be InStoraged. A serial that has moved on
                        // can no longer be taken back.
                        if (lstSn.Any(a => a.SNState != CYVIVO.WMS.Common.SNState.InStoraged))
                        {
                            //如果发现需要取消的明细关联的非某些料上架类型的必填序列号中存在序列号状态不是入库状态，则报错提示
                            throw new ValidationException("需取消的明细关联的序列号状态存在不是入库状态".L10N());
                        }
                        //如果最上级条码的数量与条码明细的数量不等，则报错处理
                        var roots = AppRuntime.Service.Resolve<PackingLabelExService>().GetPackingLabelRoots(lstSn.Select(f => f.Sn).ToList());
                        // The roots are grouped by label number and quantity. The LowestQty values
                        // in each group must add up to the root's Qty. For example, a root with
                        // Qty 10 and rows of 4 and 6 passes, while rows of 4 and 5 throw. This
                        // keeps partially split labels from being cancelled.
                        roots.GroupBy(f => new { f.No, f.Qty }).ForEach(a =>
                        {
                            if (a.Sum(f => f.LowestQty) != a.Key.Qty)
                                throw new ValidationException("序列号数量不等于最上级条码[{0}]的数量".L10nFormat(a.Key.No));
                        });
                    }
                    asnDtlIds.AddRange(tempAsnDtlList.Select(a => a.Id).ToList());
                });
                this.AsnCancelData(asnList, asnDtlIds, true);
                tran.Complete();
            }
        }
        #endregion

        #region 虚拟仓取消收货
        /// <summary>
        /// Virtual-warehouse cancel with the same time-limit check, but only fully collected
        /// (Collect) details count, and no serial or label checks are made. A notice with no
        /// Collect detail makes the whole call throw.
        /// </summary>
        public virtual void CancelVirtualCollectAsn(List<double> asnIdList)
        {
            var asnList = AppRuntime.Service.Resolve<AsnService>().GetAsnList(asnIdList);
            #region ASN单收货最大时间取消限制

            var asnIsEnabelConfig = ConfigService.GetConfig<AsnIsEnabelConfigValue>(new AsnIsEnabelConfig(), typeof(Asn));
            if (null != asnIsEnabelConfig)
            {
                var createDate = asnList.Min(a => a.CreateDate);
                if ((DateTime.Now - createDate).TotalHours >= asnIsEnabelConfig.CancelTimeLimit)
                {
                    throw new ValidationException(OverCancelTimeLimitStr);
                }
            }
            #endregion
            using (var tran = DbAccesserFactory.TransactionScope("WMS"))
            {
                var asnDtlIds = new List<double>();
                asnList.ForEach(p =>
                {
                    var tempAsnDtlList = p.AsnDetailList.Where(f => f.AsnState == AsnState.Collect).ToList();
                    if (tempAsnDtlList.Count == 0)
                        throw new ValidationException("没有符合取消条件的明细".L10N());
                });
                // The fourth argument separates this call from the normal cancel in AsnCancelData.
                this.AsnCancelData(asnList, asnDtlIds, true, true);
                tran.Complete();
            }

        }
        #endregion

        #region 冻结/解冻ASN
        /// <summary>
        /// Freezes or unfreezes whole notices. The direction is not passed in; it is inferred from
        /// the current line flags.
        /// </summary>
        public virtual void FrozenAsn(List<double> asnIdList, string frozenReason)
        {
            var asnList = AppRuntime.Service.Resolve<AsnService>().GetAsnList(asnIdList);
            //不存在于系统
            if (asnList.Count < asnIdList.Count)
            {
                throw new ValidationException("您想冻结/解冻的ASN单不存在于系统！".L10N());
            }

            //1．ASN单冻结时，当单据没审核，则该冻结失败
            var asnNoList = asnList.Where(p => p.AsnState == AsnState.Save).Select(p => p.No).ToList();
            if (asnNoList.Count > 0)
            {
                throw new ValidationException("ASN单号为:{0}还没审核，不能冻结/解冻！".L10nFormat(string.Join(",", asnNoList)));
            }
            //2.当单据被执行了“取消”或者完成了的操作，不关这边存在行冻结，这个操作不允许执行
            asnNoList = asnList.Where(p => p.AsnState == AsnState.Grounding || p.AsnState == AsnState.PartGrounding || p.AsnState == AsnState.Cancel).Select(p => p.No).ToList();
            if (asnNoList.Count > 0)
            {
                throw new ValidationException("ASN单号为:{0}已完成或已取消，不能冻结/解冻！".L10nFormat(string.Join(",", asnNoList)));
            }
            var actionList = new List<bool>();
            var asnDetailIdList = new List<double>();
            asnList.ForEach(p =>
            {
                asnDetailIdList.AddRange(p.AsnDetailList.Select(q => q.Id).ToList());
                // The value is true when a notice still has an unfrozen line, which means
                // "freeze". A notice whose lines are all frozen gives false, which means
                // "unfreeze".
                var isAllFrozen = p.AsnDetailList.Any(q => q.IsFrozen == false);
                if (!actionList.Contains(isAllFrozen))
                {
                    actionList.Add(isAllFrozen); //记录操作类型
                }
            });
            //当某明细状态为取消时，是不能冻结的，因为明细集合不允许取消（取消只能调取消收货接口，已经不存在于系统），那冻结比较的时候就会异常
            if (actionList.Count > 1)
            {
                throw new ValidationException("不能同时执行冻结、解冻操作！".L10nFormat(string.Join(",", asnNoList)));
            }
            // All detail ids of the loaded notices are passed on, so every line of each notice
            // changes together.
            FrozenAsnDetail(asnList, asnDetailIdList, actionList[0], frozenReason);
        }
        #endregion


        #region 冻结/解冻ASN单明细
        /// <summary>
        /// 冻结/解冻ASN单明细，返回提示信息。
        /// </summary>
        public virtual string FrozenAsnDetail(List<double> asnDetailIdList, string frozenReason)
        {
            // Reports problems through the returned text instead of throwing. An empty string
            // means the change was applied.
            string message = string.Empty;
            var asnDetailList = new EntityList<AsnDetail>();
            var asnList = AppRuntime.Service.Resolve<AsnService>().GetAsnListByDetailId(asnDetailIdList);
            asnList.ForEach(p =>
            {
                asnDetailList.AddRange(p.AsnDetailList.Where(q => asnDetailIdList.Contains(q.Id)).ToList());
            });
            // Only details that belong to a loaded notice and appear in the id list are counted. A
            // count mismatch means some id was not found.
            if (asnDetailList.Count != asnDetailIdList.Count)
            {
                message = "您想冻结/解冻的ASN单明细不存在于系统！".L10N();
                return message;
            }
            //1．ASN单明细冻结时，当单据没审核，则该冻结失败
            var asnLineNoList = asnDetailList.Where(p => p.AsnState == AsnState.Save).Select(p => p.LineNo).ToList();
            if (asnLineNoList.Count > 0)
            {
                message = string.Format("行号为:{0}还没审核，不能冻结/解冻！".L10nFormat(string.Join(",", asnLineNoList)));
                return message;
            }
            //2.当单据被执行了“取消”或者完成了的操作，不关这边存在行冻结，这个操作不允许执行
            asnLineNoList = asnDetailList.Where(p => p.AsnState == AsnState.Grounding || p.AsnState == AsnState.Cancel).Select(p => p.LineNo).ToList();
            if (asnLineNoList.Count > 0)
            {
                message = string.Format("行号为:{0}还没审核，不能冻结/解冻！".L10nFormat(string.Join(",", asnLineNoList)));
                return message;
            }
            // Distinct IsFrozen values of the selected lines. More than one value means the lines
            // are mixed.
            List<bool> actionList = asnDetailList.Select(f => f.IsFrozen).Distinct().ToList();
            if (actionList.Count > 1)
            {
                message = string.Format("不能同时执行冻结、解冻操作！".L10nFormat(string.Join(",", asnLineNoList)));
                return message;
            }
            // The action is the opposite of the shared current state. For example, lines that all
            // have IsFrozen false give [false], so action is true and they are frozen.
            var action = !actionList[0];
            FrozenAsnDetail(asnList, asnDetailIdList, action, frozenReason);
            return message;
        }


        /// <summary>
        /// Runs inside one "WMS" transaction. When freezing, the reason is written only on lines
        /// not yet frozen, so a line that is already frozen keeps its earlier reason. Unfreezing
        /// clears the reason. Each line's flag and reason are written through
        /// UpdateAsnDetailFrozenData, and then the tasks for those lines are set to Frozen or
        /// Waitting.
        /// </summary>
        private void FrozenAsnDetail(EntityList<Asn> asnList, List<double> asnDetailIdList, bool action, string frozenReason)
        {
            using (var tran = DbAccesserFactory.TransactionScope("WMS"))
            {
                asnList.ForEach(p =>
                {
                    var asnDetailList = AppRuntime.Service.Resolve<AsnService>().GetAsnDetailList(asnDetailIdList);
                    //4. ASN明细已经部分上架或已全部上架完成的行，则该动作失败
                    if (asnDetailList.Any(c => c.AsnState == AsnState.PartGrounding || c.AsnState == AsnState.Grounding))
                        throw new ValidationException("ASN明细已经部分上架或已全部上架完成,不能进行冻结/解冻操作".L10N());

                    asnDetailList.ForEach(q =>
                    {
                        //5. 冻结后对应的明细行生成冻结原因，提示给仓管员明细行被冻结的原因
                        //6. 解冻后清空冻结原因信息
                        if (action == true)
                        {
                            if (!q.IsFrozen.Equals(action))
                                q.FrozenReason = frozenReason;
                        }
                        else
                        {
                            q.FrozenReason = string.Empty;
                        }
                        q.IsFrozen = action; //是否要冻结
                        AppRuntime.Service.Resolve<AsnService>().UpdateAsnDetailFrozenData(q.Id, q.IsFrozen, q.FrozenReason);
                    });

                    if (action == true)
                    {
                        //任务表中明细状态修改为冻结
                        AppRuntime.Service.Resolve<TaskController>().UpdateBillDtlTaskState(p.OrderType, asnDetailList.Select(t => t.Id).ToList(), TaskState.Frozen, e =>
                        {
                            e.FrozenById = AppRuntime.IdentityId;
                            e.FrozenDate = DateTime.Now;
                        }
                        , query =>
                        {
                            //过滤掉 上架完成 和 上架关闭 的任务
                            query.Where(q => q.State != TaskState.ShelfOver && q.State != TaskState.ShelfClosed);
                        });
                    }
                    else
                    {
                        //任务表中明细状态修改为解冻
                        AppRuntime.Service.Resolve<TaskController>().UpdateBillDtlTaskState(p.OrderType, asnDetailList.Select(t => t.Id).ToList(), TaskState.Waitting, e =>
                        {
                            // Unfreezing clears the freezer and date and returns the tasks to
                            // Waitting.
                            e.FrozenById = null;
                            e.FrozenDate = null;
                        }
                        , query =>
                        {
                            //过滤掉 上架完成 和 上架关闭 的任务
                            query.Where(q => q.State != TaskState.ShelfOver && q.State != TaskState.ShelfClosed);
                        });
                    }
                });
                tran.Complete();
            }
        }
        #endregion



        #region 释放ASN
        /// <summary>
        /// Release requires notices that exist, are audited, have no frozen line and are not
        /// already released. The release fields are then set and saved in a "WMS" transaction.
        /// </summary>
        public virtual void ReleaseAsn(List<double> asnIdList, double releaseId, DateTime releaseTime)
        {
            var asnList = AppRuntime.Service.Resolve<AsnService>().GetAsnList(asnIdList);
            //不存在于系统
            if (asnList.Count < asnIdList.Count)
            {
                throw new ValidationException("您想释放的ASN单不存在于系统！".L10N());
            }

            var asnNoList = asnList.Where(p => p.AsnState == AsnState.Save).Select(p => p.No).ToList();
            if (asnNoList.Count > 0)
            {
                throw new ValidationException("ASN单号为:{0}还没审核，不能释放！".L10nFormat(string.Join(",", asnNoList)));
            }
            //1. 释放时，当单据中存在行冻结，这个操作不允许执行
            asnNoList = this.IncludeFrozen(asnList);
            if (asnNoList.Count > 0)
            {
                throw new ValidationException("ASN单号为:{0}中存在行冻结，不能释放！".L10nFormat(string.Join(",", asnNoList)));
            }
            //2. 执行了释放操作，则再次执行释放就会提示异常，例如：单据10001当前是释放状态，则如果再次执行释放，则会提示异常，提示不允许这么操作
            asnNoList = asnList.Where(p => p.IsRelease == true).Select(p => p.No).ToList();
            if (asnNoList.Count > 0)
            {
                throw new ValidationException("ASN单号为:{0}已经释放，不能重复操作！".L10nFormat(string.Join(",", asnNoList)));
            }

            using (var tran = DbAccesserFactory.TransactionScope("WMS"))
            {
                asnList.ForEach(p =>
                {
                    p.IsRelease = true;
                    p.ReleaserId = releaseId;
                    p.ReleaseDate = releaseTime;
                });
                RepositoryFactory.Save(asnList);
                // The purchase order receiving state is updated in the same transaction, so it
                // stays consistent with the saved release flags.
                this.UpdatePuchaseOrderReceivingState(asnList); //更新关联采购单的收货状态
                tran.Complete();
            }
        }
        #endregion
        #region ASN反下达
        /// <summary>
        /// Reversal is allowed only for notices that are fully shelved (Grounding). The caller's
        /// releaseId and releaseTime are stored as the reverser and the reverse date.
        /// </summary>
        public virtual void ReverseAsn(List<double> asnIdList, double releaseId, DateTime releaseTime)
        {
            var asnList = AppRuntime.Service.Resolve<AsnService>().GetAsnList(asnIdList);
            //不存在于系统
            if (asnList.Count < asnIdList.Count)
            {
                throw new ValidationException("您想反下达的ASN单不存在于系统！".L10N());
            }

            //2.当单据未完成的，则不允许这里的操作
            var asnNoList = asnList.Where(p => p.AsnState != AsnState.Grounding).Select(p => p.No).ToList();
            // Any notice not yet in Grounding blocks the whole batch.
            if (asnNoList.Count > 0)
                throw new ValidationException("ASN单号为:{0}还没完成，不能允许反下达！".L10nFormat(string.Join(",", asnNoList)));

            using (var tran = DbAccesserFactory.TransactionScope("WMS"))
            {
                asnList.ForEach(p =>
                {
                    p.IsReverse = true;
                    p.ReverserById = releaseId;
                    p.ReverseDate = releaseTime;
                });
                // Only the reverse flags change here. The state and the details are left as they
                // are.
                RepositoryFactory.Save(asnList);
                tran.Complete();
            }
        }
        #endregion
    }
}
