/*
 * Defines the model inspection standard, a root entity keyed by product model rather than by item,
 * which owns a lazily loaded list of model detail rows. Its config requires the model and rejects
 * duplicate type/model/name/version combinations. It maps the entity to the same table name the
 * item inspection standard uses, with an index on inspection type.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using CYVIVO.Services;
using System;

namespace CYVIVO.QMS.Standards
{
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(ModelInspectionStandardCriteria))]
    [CYVIVO.ObjectModel.Label("型号检验标准")]
    [DisplayMember(nameof(ModelInspectionStandard.Version))]
    public class ModelInspectionStandard : InspectionStandardBase
    {
        public ModelInspectionStandard()
        {

            State = State.FormFilling;
        }

        [Label("产品型号"), MaxLength(240)]
        public static readonly Property<string> ModelProperty = P<ModelInspectionStandard>.Register(e => e.Model);
        public string Model
        {
            get { return GetProperty(ModelProperty); }
            set { this.SetProperty(ModelProperty, value); }
        }

        [Label("检验项目明细")]
        public static readonly ListProperty<EntityList<ModelInspectionStandardDetail>> DetailListProperty = P<ModelInspectionStandard>.RegisterList(e => e.DetailList);
        public EntityList<ModelInspectionStandardDetail> DetailList { get { return GetLazyList(DetailListProperty); } }
    }
    #region Meta
    internal class ModelInspectionStandardConfig : EntityConfig<ModelInspectionStandard>
    {
        protected override void AddValidations(IValidationDeclarer rules)
        {
            base.AddValidations(rules);
            rules.AddRule(new HandlerRule()//产品型号必填
            {
                Handler = (o, e) =>
                {
                    ModelInspectionStandard entity = o.CastTo<ModelInspectionStandard>();
                    // Unlike the item standard, there is no item alternative here, so a null or
                    // empty model fails.
                    if (entity.Model.IsNullOrEmpty()) e.BrokenDescription = "产品型号必填".L10N();
                }
            });
            // Model replaces the item id in this key, so two standards may share type, name and
            // version when their models differ.
            rules.Add(new NotDuplicateRule()//检验类型，产品型号，检验标准名称，检验标准版本不能重复
            {
                Properties = { ModelInspectionStandard.InspectionTypeProperty, ModelInspectionStandard.ModelProperty, ModelInspectionStandard.NameProperty, ModelInspectionStandard.VersionProperty },
                MessageBuilder = entity => "【检验类型】、【产品型号】、【检验标准名称】、【检验标准版本】  不能重复".L10N()
            });
        }

        protected override void ConfigMeta()
        {

            // This is the same table name as in ItemInspectionStandardConfig, so both entity types
            // read and write rows of one table.
            Meta.MapTable("QMS_INSP_ITEM_STD").MapAllProperties();
            Meta.EnablePhantoms();
            Meta.Property(ModelInspectionStandard.InspectionTypeProperty).ColumnMeta.HasIndex();
        }
    }
    #endregion
}
