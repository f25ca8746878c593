using CYVIVO.MetaModel.View;

namespace CYVIVO.Wpf.Resources
{
    /// <summary>
    /// 视图配置中为企业资源（车间、产线…）的引用属性选编辑器：View.Property(p =&gt; p.Resource).UseEnterpriseResourceEditor()。
    /// </summary>
    public static class EnterpriseResourceEditorExtension
    {
        /// <summary>分页选择企业资源</summary>
        public static WPFEntityPropertyViewMeta<T> UseEnterpriseResourceEditor<T>(this WPFEntityPropertyViewMeta<T> meta)
            => meta.UsePagingLookUpEditor();
    }
}
