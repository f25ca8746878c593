/*
 * On submission of a stock count rule, an insert or update checks that the rule's range lists
 * warehouses and then saves the rule's run setting, while a delete removes the stored run setting.
 * The setting is taken from the rule's extension property when present, otherwise loaded through
 * the controller, and a default one is created only when neither exists. Each failed check throws
 * a ValidationException with a localized message.
 */
using System;
using CYVIVO.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Services;
using System.ComponentModel;

namespace CYVIVO.WMS.INV.Count
{
    [DisplayName("盘点规则保存运行设置")]
    [Description("盘点规则保存运行设置")]
    public class StockCountRuleSubmitted : OnSubmitted<StockCountRule>
    {
        protected override void Invoke(StockCountRule entity, EntitySubmittedEventArgs e)
        {
            if (e.Action == SubmitAction.Insert || e.Action == SubmitAction.Update)
            {
                // The range is looked up by rule id; a missing range or an empty WarehousesIds
                // list rejects the insert or update.
                var rang = AppRuntime.Service.Resolve<StockCountRuleController>().GetStockCountRuleRange(entity.Id);
                if (rang == null || rang.WarehousesIds.IsNullOrEmpty())
                    throw new ValidationException("盘点范围仓库不能为空".L10N());
                var stockCountRuleRunSetting = entity.GetProperty(StockCountRuleRunSettingDetailProperty.StockCountRuleRunSettingProperty);
                if (stockCountRuleRunSetting == null)
                {
                    // No setting is attached, so the stored one is loaded; only if none is stored
                    // is a default built (close time enabled, create at 06:00, close at 22:00,
                    // Accumulation handling) and saved at once.
                    stockCountRuleRunSetting = AppRuntime.Service.Resolve<StockCountRuleController>().GetStockCountRuleRunSetting(entity.Id);
                    if (stockCountRuleRunSetting == null)
                    {
                        stockCountRuleRunSetting = new StockCountRuleRunSetting
                        {
                            StockCountRuleId = entity.Id,
                            IsEnableCloseTime = true,
                            EveryDayCreateTime = DateTime.Parse("2000-01-01 06:00"),
                            EveryDayCloseTime = DateTime.Parse("2000-01-01 22:00"),
                            CloseStockCountHandle = CloseStockCountHandle.Accumulation
                        };
                        RepositoryFactory.Save(stockCountRuleRunSetting);
                    }
                }
                else if (stockCountRuleRunSetting.PersistenceStatus != PersistenceStatus.Unchaged)
                {
                    // An attached setting that is unchanged is skipped. A changed one with Id 0
                    // has never been stored, so its status is forced to New and Save inserts it
                    // instead of updating.
                    if (stockCountRuleRunSetting.Id == 0)
                        stockCountRuleRunSetting.PersistenceStatus = PersistenceStatus.New;
                    // Relinked to this rule before validation, so the saved setting always points
                    // at the rule being submitted.
                    stockCountRuleRunSetting.StockCountRuleId = entity.Id;
                    if (!stockCountRuleRunSetting.EveryDayCreateTime.HasValue)
                    {
                        throw new ValidationException("每天创建时间不能为空".L10N());
                    }
                    // The close time is required only while IsEnableCloseTime is true.
                    if (stockCountRuleRunSetting.IsEnableCloseTime && !stockCountRuleRunSetting.EveryDayCloseTime.HasValue)
                    {
                        throw new ValidationException("每天关闭时间不能为空".L10N());
                    }

                    RepositoryFactory.Save(stockCountRuleRunSetting);
                }
                return;
            }
            //删除直接物理删除
            if (e.Action == SubmitAction.Delete)
            {
                // The stored setting is loaded by rule id; marking it Delete and saving removes
                // it, and when none exists nothing happens.
                var t = AppRuntime.Service.Resolve<StockCountRuleController>().GetStockCountRuleRunSetting(entity.Id);
                if (t != null)
                {
                    t.PersistenceStatus = PersistenceStatus.Delete;
                    RepositoryFactory.Save(t);
                }
            }
        }
    }
}
