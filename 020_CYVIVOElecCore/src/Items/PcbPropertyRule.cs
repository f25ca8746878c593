/*
 * Holds the validation rules for PCB item properties and their detail rows, each scoped to create
 * and edit. A rule reports a problem by assigning e.BrokenDescription. Several checks in one rule
 * can assign it in the same call, and they run in source order. Three rules check a
 * PcbItemProperty against its panel type, combine type and details. PcbPropertyDtlExtPropRule
 * checks each detail row, and ProductNotDuplicateRule keeps one product from appearing twice under
 * the same parent.
 */
using System;
using System.ComponentModel;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.Services;

namespace CYVIVO.Elec.Core.Items
{
    /// <summary>
    ///  阴阳板验证
    /// </summary>
    [DisplayName("阴阳板验证规则")]
    [Description("选择【阴阳板】，拼板类型必须是拼板")]
    public class TwoPanelRule : EntityRule<PcbItemProperty>
    {
        /// <summary>
        ///  初始化阴阳板验证
        /// </summary>
        public TwoPanelRule()
        {
            // Only create and edit are included in the scope.
            Scope = EntityStatusScopes.Create | EntityStatusScopes.Edit;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var t = entity as PcbItemProperty;
            // A record with IsTwoPanel set passes only with PanelType.Panel. For example,
            // IsTwoPanel true with Single fails, while IsTwoPanel false passes whatever the panel
            // type is.
            if (t.IsTwoPanel && t.PanelType != PanelType.Panel)
            {
                e.BrokenDescription = "【{0}】选择【阴阳板】，拼板类型必须是拼板".L10nFormat(t.Item.Code);
            }
        }
    }
    
    /// <summary>
    ///  拼板类型、组合板验证规则
    /// </summary>
    [DisplayName("拼板类型、组合板验证规则")]
    [Description("拼板类型、组合板验证规则")]
    public class PanelAndCombineTypeRule : EntityRule<PcbItemProperty>
    {
        /// <summary>
        ///  初始化拼板类型、组合板验证规则
        /// </summary>
        public PanelAndCombineTypeRule()
        {
            Scope = EntityStatusScopes.Create | EntityStatusScopes.Edit;
        }
        
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var t = entity as PcbItemProperty;
            // Only PCB-type items are checked, and for any other item type this rule sets no
            // message.
            if (t.Item.Type == ItemType.PCB)
            {
                //拼板类型为单板时，拼板数必须等于1
                if (t.PanelType == PanelType.Single)
                {
                    // Single requires exactly 1. For example, PanelQty 2 fails and PanelQty 1
                    // passes.
                    if (t.PanelQty != 1)
                    {
                        e.BrokenDescription = "【{0}】拼板类型为单板时，拼板数必须等于1".L10nFormat(t.Item.Code);
                    }
                }
                //拼板类型为拼板时，拼板数必须大于零
                if (t.PanelType == PanelType.Panel)
                {
                    // Panel accepts any positive count, and 0 or a negative count fails.
                    if (t.PanelQty <= 0)
                    {
                        e.BrokenDescription = "【{0}】拼板类型为拼板时，拼板数必须大于零".L10nFormat(t.Item.Code);
                    }
                }

                //拼版类型为【单板】时，组合板类型必须是【常规板】
                if (t.PanelType == PanelType.Single && t.CombineType != CombineType.Routine)
                {
                    // Single must pair with Routine. The labels come from ToLabel, so the message
                    // shows display names.
                    e.BrokenDescription = "【{0}】拼版类型为【{1}】，组合板类型必须是【{2}】"
                            .L10nFormat(t.Item.Code, PanelType.Single.ToLabel(), CombineType.Routine.ToLabel());
                }

                //组合板为【组合板】时，拼版类型必须为【拼版】
                if (t.CombineType == CombineType.Combine && t.PanelType !=PanelType.Panel)
                {
                    // This is the converse pairing, where Combine requires Panel. Single with
                    // Combine trips both this check and the one above, and this message is
                    // assigned last.
                    e.BrokenDescription = "【{0}】组合板类型为【{1}】,拼板类型必须为【{2}】，"
                            .L10nFormat(t.Item.Code, CombineType.Combine.ToLabel(),PanelType.Panel.ToLabel());
                }
            }
        }
    }
    
    /// <summary>
    ///  组合板时明细不能为空验证规则
    /// </summary>
    [DisplayName("组合板时明细不能为空验证规则")]
    [Description("组合板时明细不能为空验证规则")]
    public class PcbPropertyDtlRule : EntityRule<PcbItemProperty>
    {
        /// <summary>
        ///  初始化组合板时明细不能为空验证规则
        /// </summary>
        public PcbPropertyDtlRule()
        {
            Scope = EntityStatusScopes.Create | EntityStatusScopes.Edit;
        }
        
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            // The PCB branch uses PanelType, CombineType and IsUsePCB. The other branch uses
            // ProCombineType and IsUsePCBA.
            var t = entity as PcbItemProperty;
            //PCB
            if (t.Item.Type == ItemType.PCB)
            {
                //拼版类型为【拼版】、组合板为【组合板】时，明细不能为空
                if (t.PanelType == PanelType.Panel && t.CombineType == CombineType.Combine)
                {
                    // With Panel and Combine, an empty detail list fails only when IsUsePCB is
                    // set. With IsUsePCB false, no details pass.
                    if (t.IsUsePCB && !t.Details.Any())
                    {
                        e.BrokenDescription = "【{0}】拼版类型为【拼版】、组合板为【组合板】时，明细不能为空".L10nFormat(t.Item.Code);
                    }
                }
                else if (t.Details.Any())
                {
                    // Any other panel and combine pair must have no detail rows, whatever IsUsePCB
                    // is. For example, Single with one row fails.
                    e.BrokenDescription = "【{0}】拼版类型不为【拼版】或组合板不为【组合板】时，明细不能存在明细".L10nFormat(t.Item.Code);
                }
            }
            else //PCBA
            {
                //产品组合类型为【组合产品】时，明细不能为空
                if (t.ProCombineType == ProCombineType.Combine)
                {
                    // An empty detail list fails here only when IsUsePCBA is set.
                    if (t.IsUsePCBA && !t.Details.Any())
                    {
                        e.BrokenDescription = "【{0}】产品组合类型为【组合产品】时，明细不能为空".L10nFormat(t.Item.Code);
                    }
                }
                else if (t.Details.Any())
                {
                    // Any ProCombineType other than Combine must have no detail rows.
                    e.BrokenDescription = "【{0}】产品组合类型不为【组合产品】时，明细不能存在明细".L10nFormat(t.Item.Code);
                }
            }
        }
    }
    
    /// <summary>
    ///  子产品启用扩展属性，扩展属性不能为空；数量必须大于0
    /// </summary>
    [DisplayName("子产品启用扩展属性，扩展属性不能为空；数量必须大于0")]
    [Description("子产品启用扩展属性，扩展属性不能为空；数量必须大于0")]
    public class PcbPropertyDtlExtPropRule : EntityRule<PcbPropertyDetail>
    {
        /// <summary>
        ///  初始化子产品启用扩展属性，扩展属性不能为空；数量必须大于0验证规则
        /// </summary>
        public PcbPropertyDtlExtPropRule()
        {
            Scope = EntityStatusScopes.Create | EntityStatusScopes.Edit;
        }
        
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var t = entity as PcbPropertyDetail;
            // Rows with no product are skipped, so neither the extension check nor the quantity
            // check runs for them.
            if (t.Product != null)
            {
                //子产品启用扩展属性，扩展属性不能为空
                if (t.Product.EnableExtendProperty && string.IsNullOrEmpty(t.ProductExtProp))
                {
                    // The message names the parent's item code first and the sub-product code
                    // second.
                    e.BrokenDescription = "【{0}】子产品【{1}】启用扩展属性，扩展属性不能为空"
                            .L10nFormat(t.PcbItemProperty.Item.Code,t.Product.Code);
                }

                // Checked separately from the extension check. When both fail, this message is
                // assigned after the other one.
                if (t.Qty <= 0)
                {
                    e.BrokenDescription = "【{0}】子产品【{1}】数量必须大于0"
                            .L10nFormat(t.PcbItemProperty.Item.Code,t.Product.Code);
                }
            }
        }
    }
    
    /// <summary>
    ///  子产品物料非重复验证规则
    /// </summary>
    [DisplayName("子产品物料非重复验证规则")]
    [Description("子产品物料非重复验证规则")]
    public class ProductNotDuplicateRule : NotDuplicateRule<PcbPropertyDetail>
    {
        /// <summary>
        ///  初始化子产品物料非重复验证规则
        /// </summary>
        public ProductNotDuplicateRule()
        {
            // PcbItemPropertyId and ProductId together form the duplicate key. The same product
            // may appear under different parents but not twice under one parent.
            Properties.Add(PcbPropertyDetail.PcbItemPropertyIdProperty);
            Properties.Add(PcbPropertyDetail.ProductIdProperty);
            MessageBuilder = e =>
            {
                // The message is built from the row's own Product code.
                var t = e as PcbPropertyDetail;
                return $"子产品[{t.Product.Code}]已维护，不允许重复维护！";
            };
        }
    }
}
