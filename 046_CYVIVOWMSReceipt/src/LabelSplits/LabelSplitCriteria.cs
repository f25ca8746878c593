/*
 * Holds the filter values for a label split query and hands them to the data layer. Each public
 * property reads and writes its value through a statically registered Property object rather than
 * a backing field, so the framework can track and label it. When the query runs, Fetch resolves
 * LabelSplitController and passes this whole object to GetLabelSplit. That controller decides how
 * each value filters the results.
 */
using System;
using System.ComponentModel;
using CYVIVO.Core.Lib;
using CYVIVO.Domain;
using CYVIVO.Common;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.Items;

namespace CYVIVO.WMS.Receipt.LabelSplits
{
    [QueryEntity, Serializable]
    [Label("库存分卷查询实体")]
    public class LabelSplitCriteria : Criteria
    {
        //标签
        [Label("标签")]
        public static readonly Property<string> NoProperty = P<LabelSplitCriteria>.Register(e => e.No);
        public string No
        {
            get { return GetProperty(NoProperty); }
            set { this.SetProperty(NoProperty, value); }
        }

        //通知单号
        [Label("通知单号")]
        public static readonly Property<string> NoteNoProperty = P<LabelSplitCriteria>.Register(e => e.NoteNo);
        public string NoteNo
        {
            get { return GetProperty(NoteNoProperty); }
            set { this.SetProperty(NoteNoProperty, value); }
        }

        /// <summary>
        /// ItemId and Item are a pair: ItemProperty is registered against ItemIdProperty, so the id
        /// and the referenced Item entity describe the same item. The nullable Double lets the
        /// criteria hold no item at all.
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<LabelSplitCriteria>.RegisterRefId<Double>(e => e.ItemId, ReferenceType.Strong);
        //物料ID
        public Double? ItemId
        {
            get { return GetRefNullableId(ItemIdProperty); }
            set { SetRefNullableId(ItemIdProperty, value); }
        }

        public static readonly RefEntityProperty<Item> ItemProperty = P<LabelSplitCriteria>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        [Label("卷号")]
        public static readonly Property<string> VolumeNoSortieProperty = P<LabelSplitCriteria>.Register(e => e.VolumeNoSortie);
        /// <summary>
        /// 卷号
        /// </summary>
        public string VolumeNoSortie
        {
            get { return GetProperty(VolumeNoSortieProperty); }
            set { SetProperty(VolumeNoSortieProperty, value); }
        }

        /// <summary>
        /// The DateTimePart.DateTime metadata makes the create-date range carry a time of day as
        /// well as a date.
        /// </summary>
        [Label("创建时间")]
        public static readonly Property<DateRange> CreateDateProperty = P<LabelSplitCriteria>.Register(e => e.CreateDate, new PropertyMetadata<DateRange>() { DateTimePart = DateTimePart.DateTime });
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateRange CreateDate
        {
            get { return GetProperty(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }

        /// <summary>
        /// ProjectNo is one free string whose label names an order number and a line number
        /// together. That is the same order/line form that LabelSplitDetailSubmitting requires of a
        /// detail's NewProjectNo.
        /// </summary>
        [Label("销售订单号/行号")]
        public static readonly Property<string> ProjectNoProperty = P<LabelSplitCriteria>.Register(e => e.ProjectNo);
        public string ProjectNo
        {
            get { return GetProperty(ProjectNoProperty); }
            set { SetProperty(ProjectNoProperty, value); }
        }

        [Label("物料描述")]
        public static readonly Property<string> DescriptionProperty = P<LabelSplitCriteria>.Register(c => c.Description);
        /// <summary>
        /// 物料描述
        /// </summary>
        public string Description
        {
            get { return GetProperty(DescriptionProperty); }
            set { SetProperty(DescriptionProperty, value); }
        }

        /// <summary>
        /// Returns whatever list the controller builds; no filtering happens in this class itself.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<LabelSplitController>().GetLabelSplit(this);
        }
    }
}
