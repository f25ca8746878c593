/*
 * Gives Customer a print-template reference, stored as a nullable double id, plus an unmapped
 * template-valued property that holds an edited template on the entity. PrintSettingIdProperty is
 * registered before PrintSettingProperty because the reference property takes the id property as
 * its key. The get and set methods only wrap the framework's reference and property accessors.
 * CustomerPrintSubmitting reads TemSetting when a customer is submitted, saves that template and
 * copies its id into PrintSettingId.
 */
using CYVIVO.CSM.Customers;
using CYVIVO.Core.Items;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;

namespace CYVIVO.Elec.MES.Customers
{
    /// <summary>
    /// 客户通用扩展
    /// </summary>
    [CompiledPropertyDeclarer]
    public static class CustomerExtension
    {
        /// <summary>
        /// 客户标签模板Id
        /// </summary>
        public static readonly IRefIdProperty PrintSettingIdProperty = P<Customer>.RegisterExtensionRefId<double>(
            "PrintSettingId",
            typeof(CustomerExtension),
            ReferenceType.Association, true);

        /// <summary>
        /// 客户标签模板
        /// </summary>
        public static readonly RefEntityProperty<LabelPrintTemplate> PrintSettingProperty = P<Customer>.
            RegisterExtensionRef<LabelPrintTemplate>(
            "PrintSetting",
            typeof(CustomerExtension),
            PrintSettingIdProperty);

        /// <summary>
        /// 获取客户打印模板ID
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static double? GetPrintSettingId(this Customer obj)
        {
            // Returns null when no template is associated; the id is a double because the
            // reference was registered with RegisterExtensionRefId<double>.
            return obj.GetRefNullableId(PrintSettingIdProperty);
        }

        /// <summary>
        /// 获取客户打印模板
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static LabelPrintTemplate GetPrintSetting(this Customer obj)
        {
            // Resolves the template through PrintSettingProperty, which is keyed by
            // PrintSettingIdProperty, so the result follows the id currently set.
            return obj.GetRefEntity(PrintSettingProperty);
        }

        /// <summary>
        /// 设置客户打印模板ID
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="value"></param>
        public static void SetPrintSettingId(this Customer obj, double? value)
        {
            // Passing null clears the association.
            obj.SetRefNullableId(PrintSettingIdProperty, value);
        }

        /// <summary>
        /// 设置客户打印模板
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="value"></param>
        public static void SetPrintSetting(this Customer obj, LabelPrintTemplate value)
        {
            obj.SetRefEntity(PrintSettingProperty, value);
        }
        /// <summary>
        /// 维护标签打印设置
        /// </summary>
        public static readonly Property<LabelPrintTemplate> TemSettingProperty = P<Customer>.RegisterExtension<LabelPrintTemplate>("TemSetting", typeof(CustomerExtension));

        /// <summary>
        /// 获取维护的标签打印设置
        /// </summary>
        /// <param name="me">对象</param>
        public static LabelPrintTemplate GetTemSetting(Customer me)
        {
            // Neither TemSetting accessor has a this parameter, so both are called as
            // CustomerExtension.GetTemSetting(customer) rather than as extension methods.
            return me.GetProperty(TemSettingProperty);
        }

        /// <summary>
        /// 设置维护的标签打印设置
        /// </summary>
        /// <param name="me">对象</param>
        /// <param name="value">属性值</param>
        public static void SetTemSetting(Customer me, LabelPrintTemplate value)
        {
            me.SetProperty(TemSettingProperty, value);
        }

        /// <summary>
        /// Keeps TemSetting out of column mapping, so it exists only on the entity object; the
        /// stored link is PrintSettingId.
        /// </summary>
        internal class CustomerExtensionConfig : EntityConfig<Customer>
        {
            protected override void ConfigMeta()
            {
                Meta.Property(TemSettingProperty).DontMapColumn();
            }
        }


    }
}
