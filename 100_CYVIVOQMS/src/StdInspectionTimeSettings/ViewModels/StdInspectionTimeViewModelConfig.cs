/*
 * Maps the view model onto a query instead of a table. Each StandardInspectionTime is joined to
 * its QualityCategory through the reference and projected into one view row.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;

namespace CYVIVO.QMS.StdInspectionTimeSettings.ViewModels
{
    /// <summary>
    /// 标准检验时间设置视图实体配置
    /// </summary>
    internal class StdInspectionTimeViewModelConfig : EntityConfig<StdInspectionTimeViewModel>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps every view model property onto this projection. CreatedBy is
            // filled from the setting's CreateBy, and Code and Name come from the joined category.
            this.Meta.MapView(() => from st in Query<StandardInspectionTime>() 
                                    from qc in st.Join(e => e.QualityCategory)
                                    select new StdInspectionTimeViewModel
                                    {
                                        // Id comes from the stored setting, not from the category.
                                        // This lets SyncStdInspectionTimeData find the setting
                                        // with RF.GetById(item.Id).
                                        Id = st.Id,
                                        CreateDate = st.CreateDate,
                                        CreatedBy = st.CreateBy,
                                        UpdateBy = st.UpdateBy,
                                        UpdateDate = st.UpdateDate,
                                        QualityCategoryId = st.QualityCategoryId,
                                        ConfigInspetionTime = st.ConfigInspetionTime,
                                        QualityCategory = qc,
                                        Code = qc.Code,
                                        Name = qc.Name
                                    }).MapAllProperties();
        }
    }
}
