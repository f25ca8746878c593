/*
 * Defines the row shape for a feeder feeding-detail listing. It is a view model whose fields are
 * registered as managed properties. Each field pairs a static Property descriptor with an instance
 * accessor that reads and writes through GetProperty and SetProperty. The ConditionQueryType
 * attribute links the type to SkilFeedDetailViewModelCriteria, whose Fetch supplies the rows as an
 * EntityList. Apart from StartTime, every value is held as a string, including ratios, weights and
 * feed amounts, so this class does no parsing or range checking of its own.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;

namespace CYVIVO.MES.SkilFeedDetails
{

    /// <summary>
    /// Serializable lets instances be serialized. RootEntity marks the type as top-level, and
    /// ConditionQueryType names the criteria class that carries its query conditions.
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(SkilFeedDetailViewModelCriteria))]
    [Label("上料机投料明细表")]
    public class SkilFeedDetailViewModel : ViewModel
    {
        
        /// <summary>
        /// The Register lambda ties this descriptor to the AssetCode accessor of the same type. The
        /// accessor must read and write through this same descriptor, or a value set through one
        /// will not be seen through the other.
        /// </summary>
        [Label("机台号")]
        public static readonly Property<string> AssetCodeProperty = P<SkilFeedDetailViewModel>.Register(e => e.AssetCode);

        /// <summary>
        /// There is no backing field here. The value lives in the managed property store reached
        /// through GetProperty and SetProperty, so any extra logic for a field has to sit in these
        /// getters and setters.
        /// </summary>
        public string AssetCode
        {
            get { return GetProperty(AssetCodeProperty); }
            set { SetProperty(AssetCodeProperty, value); }
        }
        
        /// <summary>
        /// Same-named AssetCode and WorkOrder fields also appear on
        /// SkilFeedDetailViewModelCriteria. Any matching between criteria values and row values
        /// happens outside these two classes.
        /// </summary>
        [Label("订单号")]
        public static readonly Property<string> WorkOrderProperty = P<SkilFeedDetailViewModel>.Register(e => e.WorkOrder);

        public string WorkOrder
        {
            get { return GetProperty(WorkOrderProperty); }
            set { SetProperty(WorkOrderProperty, value); }
        }
        /// <summary>
        /// Ratio fields come in pairs per pipe: ComProN holds the configured share and ComProN_Act
        /// the actual share. Both are text, so a value such as "25%" or "0.25" is kept exactly as
        /// supplied.
        /// </summary>
        [Label("管道1占比")]
        public static readonly Property<string> ComPro1Property = P<SkilFeedDetailViewModel>.Register(e => e.ComPro1);

        public string ComPro1
        {
            get { return GetProperty(ComPro1Property); }
            set { SetProperty(ComPro1Property, value); }
        }
        [Label("管道1实际占比")]
        public static readonly Property<string> ComPro1_ActProperty = P<SkilFeedDetailViewModel>.Register(e => e.ComPro1_Act);

        public string ComPro1_Act
        {
            get { return GetProperty(ComPro1_ActProperty); }
            set { SetProperty(ComPro1_ActProperty, value); }
        }
        [Label("管道2占比")]
        public static readonly Property<string> ComPro2Property = P<SkilFeedDetailViewModel>.Register(e => e.ComPro2);

        public string ComPro2
        {
            get { return GetProperty(ComPro2Property); }
            set { SetProperty(ComPro2Property, value); }
        }
        [Label("管道2实际占比")]
        public static readonly Property<string> ComPro2_ActProperty = P<SkilFeedDetailViewModel>.Register(e => e.ComPro2_Act);

        public string ComPro2_Act
        {
            get { return GetProperty(ComPro2_ActProperty); }
            set { SetProperty(ComPro2_ActProperty, value); }
        }
        [Label("管道3占比")]
        public static readonly Property<string> ComPro3Property = P<SkilFeedDetailViewModel>.Register(e => e.ComPro3);

        public string ComPro3
        {
            get { return GetProperty(ComPro3Property); }
            set { SetProperty(ComPro3Property, value); }
        }
        [Label("管道3实际占比")]
        public static readonly Property<string> ComPro3_ActProperty = P<SkilFeedDetailViewModel>.Register(e => e.ComPro3_Act);

        public string ComPro3_Act
        {
            get { return GetProperty(ComPro3_ActProperty); }
            set { SetProperty(ComPro3_ActProperty, value); }
        }
        [Label("管道4占比")]
        public static readonly Property<string> ComPro4Property = P<SkilFeedDetailViewModel>.Register(e => e.ComPro4);

        public string ComPro4
        {
            get { return GetProperty(ComPro4Property); }
            set { SetProperty(ComPro4Property, value); }
        }

        [Label("管道4实际占比")]
        public static readonly Property<string> ComPro4_ActProperty = P<SkilFeedDetailViewModel>.Register(e => e.ComPro4_Act);

        public string ComPro4_Act
        {
            get { return GetProperty(ComPro4_ActProperty); }
            set { SetProperty(ComPro4_ActProperty, value); }
        }

        /// <summary>
        /// Pipe numbering jumps from 4 to 7. The class has no fields for pipes 5 or 6, so pipes 1
        /// to 4, 7 and 8 are the only ones a row carries, for ratio pairs and actual feeds alike.
        /// </summary>
        [Label("管道7占比")]
        public static readonly Property<string> ComPro7Property = P<SkilFeedDetailViewModel>.Register(e => e.ComPro7);

        public string ComPro7
        {
            get { return GetProperty(ComPro7Property); }
            set { SetProperty(ComPro7Property, value); }
        }

        [Label("管道7实际占比")]
        public static readonly Property<string> ComPro7_ActProperty = P<SkilFeedDetailViewModel>.Register(e => e.ComPro7_Act);

        public string ComPro7_Act
        {
            get { return GetProperty(ComPro7_ActProperty); }
            set { SetProperty(ComPro7_ActProperty, value); }
        }

        [Label("管道8占比")]
        public static readonly Property<string> ComPro8Property = P<SkilFeedDetailViewModel>.Register(e => e.ComPro8);

        public string ComPro8
        {
            get { return GetProperty(ComPro8Property); }
            set { SetProperty(ComPro8Property, value); }
        }

        [Label("管道8实际占比")]
        public static readonly Property<string> ComPro8_ActProperty = P<SkilFeedDetailViewModel>.Register(e => e.ComPro8_Act);

        public string ComPro8_Act
        {
            get { return GetProperty(ComPro8_ActProperty); }
            set { SetProperty(ComPro8_ActProperty, value); }
        }

        /// <summary>
        /// Total is a plain string. Nothing in this class checks that the ActualFeed values add up
        /// to it: feeds "10" and "20" with Total "35" are stored unchanged.
        /// </summary>
        [Label("总重量")]
        public static readonly Property<string> TotalProperty = P<SkilFeedDetailViewModel>.Register(e => e.Total);

        public string Total
        {
            get { return GetProperty(TotalProperty); }
            set { SetProperty(TotalProperty, value); }
        }

        /// <summary>
        /// ActualFeedN holds the actual fed amount for the same pipe numbers as the ratio pairs,
        /// one field per pipe, again as text with no conversion.
        /// </summary>
        [Label("管道1实际投料")]
        public static readonly Property<string> ActualFeed1Property = P<SkilFeedDetailViewModel>.Register(e => e.ActualFeed1);

        public string ActualFeed1
        {
            get { return GetProperty(ActualFeed1Property); }
            set { SetProperty(ActualFeed1Property, value); }
        }

        [Label("管道2实际投料")]
        public static readonly Property<string> ActualFeed2Property = P<SkilFeedDetailViewModel>.Register(e => e.ActualFeed2);

        public string ActualFeed2
        {
            get { return GetProperty(ActualFeed2Property); }
            set { SetProperty(ActualFeed2Property, value); }
        }

        [Label("管道3实际投料")]
        public static readonly Property<string> ActualFeed3Property = P<SkilFeedDetailViewModel>.Register(e => e.ActualFeed3);

        public string ActualFeed3
        {
            get { return GetProperty(ActualFeed3Property); }
            set { SetProperty(ActualFeed3Property, value); }
        }

        [Label("管道4实际投料")]
        public static readonly Property<string> ActualFeed4Property = P<SkilFeedDetailViewModel>.Register(e => e.ActualFeed4);

        public string ActualFeed4
        {
            get { return GetProperty(ActualFeed4Property); }
            set { SetProperty(ActualFeed4Property, value); }
        }

        [Label("管道7实际投料")]
        public static readonly Property<string> ActualFeed7Property = P<SkilFeedDetailViewModel>.Register(e => e.ActualFeed7);

        public string ActualFeed7
        {
            get { return GetProperty(ActualFeed7Property); }
            set { SetProperty(ActualFeed7Property, value); }
        }

        [Label("管道8实际投料")]
        public static readonly Property<string> ActualFeed8Property = P<SkilFeedDetailViewModel>.Register(e => e.ActualFeed8);

        public string ActualFeed8
        {
            get { return GetProperty(ActualFeed8Property); }
            set { SetProperty(ActualFeed8Property, value); }
        }
        /// <summary>
        /// 开始时间
        /// </summary>
        [Label("开始时间")]
        public static readonly Property<DateTime> StartTimeProperty = P<SkilFeedDetailViewModel>.Register(e => e.StartTime);

        /// <summary>
        /// StartTime is the only non-string field. As a DateTime it is a value type, so it cannot
        /// hold null the way the string fields can.
        /// </summary>
        public DateTime StartTime
        {
            get { return GetProperty(StartTimeProperty); }
            set { SetProperty(StartTimeProperty, value); }
        }
    }
}
