/*
 * Carries the user's choice of an exception: the ids of the affected item labels, a defect
 * category and a free-text description. It is registered as a root entity, and its values are held
 * as managed properties through GetProperty, SetProperty and the reference helpers.
 */
using CYVIVO.Defects;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.PQC.GrassSilkBills
{
    /// <summary>
    /// 选择异常的视图模型
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("选择异常")]
    public class SelectExceptionViewModel : ViewModel
    {
        /// <summary>
        /// An array, so one selection can cover several item labels at once.
        /// </summary>
        [Label("物料标签Id")]
        public static readonly Property<double[]> ItemLabelIdProperty = P<SelectExceptionViewModel>.Register(e => e.ItemLabelId);
        public double[] ItemLabelId
        {
            get { return GetProperty(ItemLabelIdProperty); }
            set { SetProperty(ItemLabelIdProperty, value); }
        }

        [Label("缺陷分类")]
        public static readonly IRefIdProperty DefectCategoryIdProperty = P<SelectExceptionViewModel>.RegisterRefId(e => e.DefectCategoryId);
        /// <summary>
        /// Not nullable, unlike the criteria ids. The raw id is cast to double, so a category
        /// should be set before this is read.
        /// </summary>
        public double DefectCategoryId
        {
            get { return (double)GetRefId(DefectCategoryIdProperty); }
            set { SetRefId(DefectCategoryIdProperty, value); }
        }


        public static readonly RefEntityProperty<DefectCategory> DefectCategoryProperty = P<SelectExceptionViewModel>.RegisterRef(e => e.DefectCategory, DefectCategoryIdProperty);
        /// <summary>
        /// 缺陷分类
        /// </summary>
        public DefectCategory DefectCategory
        {
            get { return GetRefEntity(DefectCategoryProperty); }
            set { SetRefEntity(DefectCategoryProperty, value); }
        }

        [Label("描述")]
        public static readonly Property<string> CategoryDescriptionProperty = P<SelectExceptionViewModel>.Register(e => e.CategoryDescription);
        public string CategoryDescription
        {
            get { return GetProperty(CategoryDescriptionProperty); }
            set { SetProperty(CategoryDescriptionProperty, value); }
        }
    }
}
