/*
 * Root view model that holds a colour as a plain code and name pair.
 */
using System;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;

namespace CYVIVO.MES.ProductionNotes.Silks.ViewModels
{
    /// <summary>
    /// Marked RootEntity and derived from ViewModel, so it stands alone and has no parent link,
    /// unlike ProductSpinPlate.
    /// </summary>
    [Label("喷丝板-颜色")]
    [RootEntity]
    [Serializable]
    public class ColourViewModel : Domain.ViewModel
    {
        /// <summary>
        /// 编码
        /// </summary>
        [Label("编码")]
        public static readonly Domain.Property<string> CodeProperty = P<ColourViewModel>.Register(e => e.Code);
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 名称
        /// </summary>
        [Label("名称")]
        public static readonly Domain.Property<string> NameProperty = P<ColourViewModel>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }
    }
}
