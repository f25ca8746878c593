/*
 * Abstract root entity for a group of properties in a detail view, holding whether it can be
 * collapsed, its label and an optional column count; Label is the display member.
 */
using System;
using CYVIVO.Domain;
using System.ComponentModel.DataAnnotations;
using CYVIVO.ObjectModel;
using System.Linq.Expressions;

namespace CYVIVO.Mda.Metadatas.Views
{
    [Serializable]
    [RootEntity]
    [Label("明细属性分组")]
    [DisplayMember("Label")]
    public abstract class DetailPropertyGroupBase : DataEntity
    {
        [Label("是否可以收起")]
        public static readonly Property<Boolean> CollapsableProperty = P<DetailPropertyGroupBase>.Register(e => e.Collapsable);
        public Boolean Collapsable
        {
            get { return GetProperty(CollapsableProperty); }
            set { SetProperty(CollapsableProperty, value); }
        }        



        [Label("分组名称")]
        public static readonly Property<String> LabelProperty = P<DetailPropertyGroupBase>.Register(e => e.Label);
        /// <summary>
        /// Also the display member named on the class, so this is the text shown for the group.
        /// </summary>
        public String Label
        {
            get { return GetProperty(LabelProperty); }
            set { SetProperty(LabelProperty, value); }
        }


        /// <summary>
        /// Nullable, so a group can leave the column count unset, and null stays distinct from
        /// zero.
        /// </summary>
        [Label("列数")]
        public static readonly Property<Int32?> ColumnCountProperty = P<DetailPropertyGroupBase>.Register(e => e.ColumnCount);
        public Int32? ColumnCount
        {
            get { return GetProperty(ColumnCountProperty); }
            set { SetProperty(ColumnCountProperty, value); }
        }
        
    }
}
