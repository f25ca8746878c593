/*
 * Row model for a station choice, carrying the station, its point position, and the code and name
 * of the item there; DisplayMember makes Stance the shown text.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using System;

namespace CYVIVO.Elec.MES.FeedingLists.ViewModels
{
    /// <summary>
    /// 视图模型：站位
    /// </summary>
    [Serializable]
    [RootEntity]
    [DisplayMember(nameof(Stance))]
    [Label("站位")]
    public class StanceViewModel : ViewModel
    {
        /// <summary>
        /// 站位
        /// </summary>
        [Label("站位")]
        public static readonly Property<string> StanceProperty = P<StanceViewModel>.Register(e => e.Stance);
        /// <summary>
        /// 站位
        /// </summary>
        public string Stance
        {
            get { return GetProperty(StanceProperty); }
            // The setter writes through StanceProperty, the same managed-property path used by
            // every accessor in this model.
            set { SetProperty(StanceProperty, value); }
        }
        /// <summary>
        /// 点位
        /// </summary>
        [Label("点位")]
        public static readonly Property<string> GsspProperty = P<StanceViewModel>.Register(e => e.Gssp);
        /// <summary>
        /// 点位
        /// </summary>
        public string Gssp
        {
            // Gssp holds the same kind of value as GsspViewModel.Gssp and uses the same label.
            get { return GetProperty(GsspProperty); }
            set { SetProperty(GsspProperty, value); }
        }
        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<StanceViewModel>.Register(e => e.ItemCode);
        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode
        {
            // ItemCode is registered with plain Register, not RegisterView as in
            // ProgramDetailViewModel, so it must be filled in directly rather than read from an
            // Item reference.
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }
        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<StanceViewModel>.Register(e => e.ItemName);
        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName
        {
            // ItemName is likewise a standalone string; nothing here keeps it consistent with
            // ItemCode.
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }
    }
}
