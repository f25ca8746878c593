/*
 * Row shown in the production lot list. It adds two values to the base ViewModel: the color
 * masterbatch number and the id of the production note the lot first came from. Both are stored
 * through managed properties.
 */
using System;
using System.ComponentModel.DataAnnotations;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

using CYVIVO.Core;

namespace CYVIVO.MES.ProductionNotes.ProductLots.ViewModels
{
    /// <summary>
    /// 生产批次列表ViewModel
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("生产批次列表ViewModel")]
    public class ProductLotViewModel : ViewModel
    {
		/// <summary>
        /// 色母号
        /// </summary>
        [Label("色母号")]
        public static readonly Property<string> ColorMotherProperty = P<ProductLotViewModel>.Register(e => e.ColorMother);

        /// <summary>
        /// 色母号
        /// </summary>
        public string ColorMother
        {
            get { return GetProperty(ColorMotherProperty); }
            set { this.SetProperty(ColorMotherProperty, value); }
        }
        
        /// <summary>
        /// 原生产通知单Id
        /// </summary>
        [Label("原生产通知单Id")]
        public static readonly Property<double> OriginalProdNoteIdProperty = P<ProductLotViewModel>.Register(e => e.OriginalProdNoteId);

        /// <summary>
        /// 原生产通知单Id
        /// </summary>
        public double OriginalProdNoteId
        {
            // Unlike the nullable ids in the criteria, this id is typed double, so it cannot hold
            // null.
            get { return GetProperty(OriginalProdNoteIdProperty); }
            set { this.SetProperty(OriginalProdNoteIdProperty, value); }
        }
        
    }
}
