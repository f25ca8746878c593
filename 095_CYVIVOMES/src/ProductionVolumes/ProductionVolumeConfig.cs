/*
 * Sets up storage and validation for ProductionVolume. Every property is mapped to the
 * PRODUCTION_VOLUME table, CutType defaults to Feedstock, SilkName gets a column length of 2000,
 * and phantoms are enabled. Validation keeps the base rules and adds four handler rules. Each rule
 * fills a broken description naming the VolumeNo when the width is not above zero, when the box
 * range does not match BoxQty, or when the production length or width is below the design value.
 */
using CYVIVO.ZENNOTIA.BaseData;
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.DataAuth;
using CYVIVO.Domain.Validation;
using CYVIVO.LogData;
using CYVIVO.MetaModel;

namespace CYVIVO.MES.ProductionVolumes
{
    internal class ProductionVolumeConfig : EntityConfig<ProductionVolume>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("PRODUCTION_VOLUME").MapAllProperties();
            Meta.Property(ProductionVolume.CutTypeProperty).ColumnMeta.DefaultValue = CutType.Feedstock;
            Meta.Property(ProductionVolume.SilkNameProperty).ColumnMeta.HasLength(2000);
            Meta.EnablePhantoms();
        }

        protected override void AddValidations(IValidationDeclarer rules)
        {
            base.AddValidations(rules);

            rules.AddRule(new HandlerRule
            {
                Handler = (o, e) =>
                {
                    var entity = o.CastTo<ProductionVolume>();
                    if (entity.Width <= 0)
                    {
                        e.BrokenDescription = "卷号段【{0}】 幅宽应该大于零".L10nFormat(entity.VolumeNo);
                    }
                }
            });

            rules.AddRule(new HandlerRule
            {
                Handler = (o, e) =>
                {
                    var entity = o.CastTo<ProductionVolume>();
                    // The box range counts both ends, so StartBoxNum 5 and EndBoxNum 9 make 5
                    // boxes, and only BoxQty 5 passes.
                    var der = (entity.EndBoxNum - entity.StartBoxNum + 1) == entity.BoxQty;
                    if (!der)
                    {
                        e.BrokenDescription = "卷号段【{0}】 卷数不正确".L10nFormat(entity.VolumeNo);
                    }
                }
            });

            rules.AddRule(new HandlerRule
            {
                Handler = (o, e) =>
                {
                    var entity = o.CastTo<ProductionVolume>();
                    // Equal values pass and only a production length shorter than the design
                    // length fails; the width rule below works the same way.
                    if (entity.ProductionVolumeLong < entity.VolumeLong)
                    {
                        e.BrokenDescription = "卷号段【{0}】生产卷长需要大于等于设计卷长".L10nFormat(entity.VolumeNo);
                    }
                }
            });

            rules.AddRule(new HandlerRule
            {
                Handler = (o, e) =>
                {
                    var entity = o.CastTo<ProductionVolume>();
                    if (entity.ProductionWidth < entity.Width)
                    {
                        e.BrokenDescription = "卷号段【{0}】生产幅宽需要大于等于设计幅宽".L10nFormat(entity.VolumeNo);
                    }
                }
            });
        }
    }
}
