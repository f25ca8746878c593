/*
 * Defines the sub-resource type entity, with a required, unique code and name of at most 80
 * characters and an algorithm marking, mapped to table APS_SUBRES_TYPE. Two rules guard it. One
 * blocks deletion while any SubResource points at it through SubResourceTypeId. The other, on
 * update, asks SubResourceController whether any sub-resource uses the type, and only then loads
 * the stored row to see if AlgorithmMarking was changed. A type with no sub-resources can
 * therefore have its algorithm marking edited freely.
 */
using CYVIVO.APS.SubResStrategys;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.ProcessTechTypes;
using CYVIVO.Services;
using System;
using System.ComponentModel;

namespace CYVIVO.APS.SubResources
{
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("副资源类型")]
    [DisplayMember(nameof(Code))]
    public class SubResourceType : DataEntity
    {
        /// <summary>
        /// 编码
        /// </summary>
        [Required]
        [NotDuplicate]
        [MaxLength(80)]
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<SubResourceType>.Register(e => e.Code);

        /// <summary>
        /// 编码
        /// </summary>
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 名称
        /// </summary>
        [Required]
        [NotDuplicate]
        [MaxLength(80)]
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<SubResourceType>.Register(e => e.Name);

        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 算法类型
        /// </summary>
        [Label("算法类型")]
        public static readonly Property<AlgorithmMarking> AlgorithmMarkingProperty = P<SubResourceType>.Register(e => e.AlgorithmMarking);

        /// <summary>
        /// Unlike Code and Name, this carries no Required or length attribute.
        /// </summary>
        public AlgorithmMarking AlgorithmMarking
        {
            get { return GetProperty(AlgorithmMarkingProperty); }
            set { SetProperty(AlgorithmMarkingProperty, value); }
        }
    }

    #region 实体配置类

    internal class SubResourceTypeConfig : EntityConfig<SubResourceType>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("APS_SUBRES_TYPE").MapAllProperties();
            EntityMetaPhantomExtension.EnablePhantoms(Meta);
        }
    }

    [DisplayName("被副资源引用的副资源类型，不允许删除")]
    [Description("被副资源引用的副资源类型，不允许删除")]
    public class SubResourceTypeReferencedRule : NoReferencedRule<SubResourceType>
    {
        public SubResourceTypeReferencedRule()
        {
            // SubResource.SubResourceTypeIdProperty is the column the base rule looks at for
            // references to this type.
            this.Properties.Add(SubResource.SubResourceTypeIdProperty);

            MessageBuilder = (o, e) =>
            {
                // The message names the type by Code, matching the DisplayMember set on the
                // entity.
                var subResourceType = o as SubResourceType;
                return "副资源类型[{0}]被副资源引用，不能删除".L10nFormat(subResourceType.Code);
            };
        }
    }
    #endregion


    #region 验证规则类
    [DisplayName("算法类型更新验证规则")]
    [Description("副资源已经引用该类型，不能修改算法类型")]
    public class SubResourceTypeUpdateRule : EntityRule<SubResourceType>
    {
        #region 构造函数
        public SubResourceTypeUpdateRule()
        {
            //使用范围
            Scope = EntityStatusScopes.Update;
            //连接到后台
            ConnectToDataSource = true;
        }
        #endregion

        protected override void Validate(CYVIVO.Domain.IEntity entity, RuleArgs e)
        {
            var subResType = entity as SubResourceType;

            var subResRepo = AppRuntime.Service.Resolve<SubResourceController>();

            // Example: a type with marking A that is used by a sub-resource is saved with marking
            // B, so this returns true, the stored row still holds A, and the save is refused; an
            // unused type skips the database read and saves with B.
            var result = subResRepo.IsReferencedBySubResource(subResType.Id);
            //以及引用该算法类型的副资源
            if (result)
            {
                //DB上存在的副资源类型
                SubResourceType dbSubResType = RF.GetById<SubResourceType>(subResType.Id, null);

                // A missing stored row leaves the rule passing.
                if (dbSubResType != null)
                {
                    //与数据库中该数据的算法类型不等 则不允许修改
                    if (subResType.AlgorithmMarking != dbSubResType.AlgorithmMarking)
                    {
                        // L10N is used because this message has no placeholder, so it does not
                        // name the type.
                        e.BrokenDescription = "副资源已经引用该类型，不能修改算法类型".L10N();
                    }
                }
            }
        }
    }
    #endregion
}
