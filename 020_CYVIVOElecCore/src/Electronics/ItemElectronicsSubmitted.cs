/*
 * After an Item is persisted or updated, saves its electronics detail. When the item has no detail
 * attached and none is stored, it creates one. Before saving, it checks that every enabled feature
 * has valid values: MSD humidity handling, warming, mixing, viscosity, electrostatic grade and
 * open stay life. The panel quantity is checked in every case. All failures are gathered into one
 * message and thrown as a single ValidationException, so the detail is saved only when every check
 * passes.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using System;
using System.ComponentModel;

namespace CYVIVO.Elec.Core.Electronics
{
    /// <summary>
    /// 物料保存后需要保存电子行业
    /// </summary>
    [DisplayName("物料保存后需要保存电子行业")]
    [Description("物料保存后需要保存电子行业")]
    public class ItemElectronicsSubmitted : OnSubmitted<CYVIVO.Items.Item>
    {
        /// <summary>
        /// 扩展方法
        /// </summary>
        /// <param name="entity">实体</param>
        /// <param name="e">提交实体时间</param>
        protected override void Invoke(CYVIVO.Items.Item entity, EntitySubmittedEventArgs e)
        {
            // Submit actions other than Persist and Update leave the detail untouched.
            if (e.Action == SubmitAction.Persist || e.Action == SubmitAction.Update)
            {
                ItemElectronics itemElec = entity.GetProperty<ItemElectronics>(ItemElectronicsDetailProperty.ItemElectronicsProperty);
                if (itemElec == null)
                {
                    // When a stored record already exists and none is attached, the handler
                    // returns, so saving an item never creates a second record for it.
                    int count = AppRuntime.Service.Resolve<ItemElectronicsController>().GetItemElectronicsCount(entity.Id);

                    if (count > 0)
                    {
                        return;
                    }

                    // The new detail is linked both by ItemId and by the Item reference to the
                    // item just saved.
                    itemElec = new ItemElectronics();
                    itemElec.ItemId = entity.Id;
                    itemElec.Item = entity;
                }

                // A detail that is attached but Unchanged is neither validated nor saved.
                if (itemElec != null && itemElec.PersistenceStatus != PersistenceStatus.Unchanged)
                {
                    // 如果是新增，将状态设置为新增
                    if (itemElec.Id == 0)
                    {
                        // Marking it New makes the save below insert the detail.
                        itemElec.PersistenceStatus = PersistenceStatus.New;
                    }
                    itemElec.ItemId = entity.Id;  // 兼容老数据
                    // Collects every failure so that all problems are reported at once. Most
                    // messages end with "\r\n"; the last three checks append theirs without a line
                    // break.
                    string msg = string.Empty;

                    if (itemElec.IsUseMSD)//使用湿敏，进行验证
                    {
                        if (!itemElec.HumSenGradeType.HasValue)
                        {
                            msg += "MSD湿敏等级不能为空".L10N() + "\r\n";
                        }

                        // A missing value, zero or a negative value all fail. The same rule
                        // applies to each later "must be greater than 0" check.
                        if (!itemElec.MSDThickness.HasValue || itemElec.MSDThickness.Value <= 0)
                        {
                            msg += "MSD厚度(mm)必须大于0".L10N() + "\r\n";
                        }

                        if (!itemElec.FloorLifeWarning.HasValue)
                        {
                            msg += "可暴露时间预警(H)不能为空".L10N() + "\r\n";
                        }
                    }

                    if (itemElec.IsUseWarmingHour)//使用回温，进行验证
                    {
                        if (!itemElec.WarmingHourLowLimit.HasValue || itemElec.WarmingHourLowLimit.Value <= 0)
                        {
                            msg += "回温时长下限(H)必须大于0".L10N() + "\r\n";
                        }

                        if (!itemElec.WarmingStayHour.HasValue || itemElec.WarmingStayHour.Value <= 0)
                        {
                            msg += "回温后放置寿命(H)必须大于0".L10N() + "\r\n";
                        }

                        if (!itemElec.WarmingCountUpLimit.HasValue || itemElec.WarmingCountUpLimit.Value <= 0)
                        {
                            msg += "可回温次数上限必须大于0".L10N() + "\r\n";
                        }
                    }

                    if (itemElec.IsUseMixStayHour)//使用搅拌，进行验证
                    {
                        if (!itemElec.MixStayHour.HasValue || itemElec.MixStayHour.Value <= 0)
                        {
                            msg += "搅拌后放置寿命(H)必须大于0".L10N() + "\r\n";
                        }
                    }

                    if (itemElec.IsUsePAS)//使用点胶粘度，进行验证
                    {
                        if (!itemElec.PASLowLimit.HasValue || itemElec.PASLowLimit.Value <= 0)
                        {
                            msg += "粘度标准(Pa.s)下限必须大于0".L10N() + "\r\n";
                        }

                        if (!itemElec.PASUpLimit.HasValue || itemElec.PASUpLimit.Value <= 0)
                        {
                            msg += "粘度标准(Pa.s)上限必须大于0".L10N() + "\r\n";
                        }

                        // Compared only when both limits are present. Equal limits pass; for
                        // example, a lower limit of 5 with an upper limit of 3 fails.
                        if (itemElec.PASLowLimit.HasValue && itemElec.PASUpLimit.HasValue && itemElec.PASUpLimit.Value < itemElec.PASLowLimit.Value)
                        {
                            msg += "粘度标准(Pa.s)上限必须大于等于粘度标准(Pa.s)下限".L10N() + "\r\n";
                        }
                    }

                    if (itemElec.IsUseElecSenGrade && !itemElec.ElecSenGradeType.HasValue)//使用静电等级，进行验证
                    {
                        msg += "静电敏感等级不能为空".L10N();
                    }

                    // Checked whatever feature flags are set, so every saved detail has a panel
                    // quantity of at least 1.
                    if (itemElec.PanelQty < 1)//拼版数验证
                    {
                        msg += "拼版数最小值为1".L10N();
                    }

                    if (itemElec.IsOpenStayHour && (!itemElec.OpenStayHour.HasValue || itemElec.OpenStayHour.Value <= 0))//开封后放置寿命验证
                    {
                        msg += "开封后放置寿命必须大于0".L10N();
                    }

                    if (msg.IsNotEmpty())
                    {
                        // Throwing here stops the handler before the save, so an invalid detail is
                        // never stored.
                        throw new ValidationException(msg);
                    }

                    // Reached only when every check passes. It writes the detail, either new or
                    // changed.
                    RepositoryFactory.Save(itemElec);
                }
            }
        }
    }
}
