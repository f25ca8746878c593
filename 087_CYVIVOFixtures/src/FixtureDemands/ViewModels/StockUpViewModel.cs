/*
 * Holds a stock-up confirmation form: the chosen PrepareState and a prompt text in Tips, both kept
 * as registered managed properties read and written through GetProperty and SetProperty.
 */
using System;
using System.ComponentModel.DataAnnotations;
using CYVIVO.Core.Common;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.Fixtures.FixtureDemands.ViewModels
{
    [Serializable]
    [RootEntity]
    [Label("备货确认视图")]
    public class StockUpViewModel : ViewModel
    {
        public StockUpViewModel()
        {
            // The prompt is set at construction and passed through L10N, so each new instance
            // starts with localized text rather than an empty Tips.
            this.Tips = "选择工治具准备状态".L10N();
        }
        [Label("工治具准备状态")]
        public static readonly Property<PrepareState> PrepareStateProperty = P<StockUpViewModel>.Register(e => e.PrepareState);
        public PrepareState PrepareState
        {
            get { return GetProperty(PrepareStateProperty); }
            set { this.SetProperty(PrepareStateProperty, value); }
        }

        [Label("提示")]
        public static readonly Property<string> TipsProperty = P<StockUpViewModel>.Register(e => e.Tips);
        public string Tips
        {
            get { return GetProperty(TipsProperty); }
            set { this.SetProperty(TipsProperty, value); }
        }
    }
}
