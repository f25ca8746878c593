/*
 * Runs after an item is added or edited and makes sure the item has a PCB property record, saving
 * any pending change to it. If the item's loaded state holds no PCB property, a default record is
 * written, unless the controller already counts one in the database. If the loaded record has
 * changed, each of its details is marked new or modified by comparing it with the rows stored
 * under the record's Id. The record is then checked and saved through the repository.
 */
using System;
using System.ComponentModel;
using System.Linq;
using CYVIVO.Common;
using CYVIVO.Core;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.Services;

namespace CYVIVO.Elec.Core.Items
{
    /// <summary>
    /// 物料保存后需要保存PCB物料属性
    /// </summary>
    [DisplayName("物料保存后需要保存PCB物料属性")]
    [Description("物料保存后需要保存PCB物料属性")]
    public class PCBPropertySubmitted : OnSubmitted<Item>
    {
        protected override void Invoke(Item entity, EntitySubmittedEventArgs e)
        {
            // Add and Edit take the same path. A PCB property that is present but has
            // PersistenceStatus Unchanged matches neither branch below, so nothing is written for
            // it.
            if (e.Action == SubmitAction.Edit || e.Action == SubmitAction.Add)
            {
                var controller = AppRuntime.Service.Resolve<PcbPropertyController>();
                //取上下文
                var pcbItemProperty = entity.GetProperty(PcbDetailProperty.PcbItemPropertyProperty);
                //当在物料编辑上下文中没有找到PCB属性时，说明此时编辑的物料可能是一条新增的物料，也有可能是一条已经存在的物料。
                if (pcbItemProperty == null)
                {
                    //通过此物料从数据库查找现有PCB属性
                    var count = controller.GetPcbItemPropertyCount(entity.Id);
                    //如果记录数大于0，则无须处理
                    if (count > 0)
                    {
                        // A stored record already exists, so no second default record is created
                        // when the item is saved again.
                        return;
                    }

                    //否则给此物料生成一条默认数据
                    pcbItemProperty = new PcbItemProperty();
                    // The new record is linked to the submitted item by its Id. It starts with
                    // PanelQty 1 and ExposedHour 0 and has no details.
                    pcbItemProperty.ItemId = entity.Id;
                    pcbItemProperty.PanelQty = 1;
                    pcbItemProperty.ExposedHour = 0;
                    //通过仓储保存
                    RepositoryFactory.Save(pcbItemProperty);
                }
                else if (pcbItemProperty != null && pcbItemProperty.PersistenceStatus != PersistenceStatus.Unchanged)
                {
                    //当在物料编辑上下文中找到PCB属性时，说明此时编辑的物料正在编辑物料时新增的PCB属性

                    //将主表的当前 ITEM_id 附加上去，当索引主表被保存后，不需要回填ITEM_id
                    pcbItemProperty.ItemId = entity.Id;

                    //1.设置新增的明细状态、2.设置修改的明细状态
                    //查找PCB属性下的所有明细
                    var oldDtls = controller.GetPcbPropertyDetailsByProdId(pcbItemProperty.Id);
                    //需要查找现有的明细数据
                    var oldDtlIds = oldDtls.Select(p => p.Id).ToList();
                    //需要新增行集合
                    var addList = pcbItemProperty.Details.Where(p => !oldDtlIds.Contains(p.Id)).ToList();
                    //设置新增
                    addList.ForEach(p => p.PersistenceStatus = PersistenceStatus.New);
                    //已存在集合
                    var existing = pcbItemProperty.Details.Where(p => oldDtlIds.Contains(p.Id)).ToList();
                    //设置修改
                    existing.ForEach(p => p.PersistenceStatus = PersistenceStatus.Modified);

                    //组合板或组合产品时需要维护明细
                    if (pcbItemProperty.IsUsePCB && pcbItemProperty.CombineType == CombineType.Combine ||
                        (pcbItemProperty.IsUsePCBA && pcbItemProperty.ProCombineType == ProCombineType.Combine))
                    {
                        //校验物料明细行数不足时，不允许保存
                        if (existing.Count + addList.Count < 2)
                        {
                            // existing and addList together hold every row in Details, so this is
                            // the detail count. For example, one kept row and no new rows gives 1
                            // and is rejected, while one kept row and one new row gives 2 and
                            // passes.
                            throw new ValidationException("PCB物料明细必须要有两种或两种以上子产品".L10N());
                        }
                    }

                    // PCB物料数据异常时，不允许保存
                    if (pcbItemProperty.CombineType == CombineType.None)
                    {
                        // Runs for every changed record, whichever combine branch applied above,
                        // and stops the save before the repository call below.
                        throw new ValidationException("PCB物料属性数据异常，重复提交".L10N());
                    }

                    //通过仓储保存
                    RepositoryFactory.Save(pcbItemProperty);
                }
            }
        }
    }
}
