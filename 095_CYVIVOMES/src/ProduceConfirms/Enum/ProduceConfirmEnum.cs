/*
 * Outcome and progress codes for a production confirmation, plus one large catalogue of option
 * values. ConfirmResult and ProConfirmState are short labelled codes starting at 0.
 * TemplatureChoice gathers several option lists into one enum and tells them apart only through
 * each member's Category: UpperAirBox, LowerAirBox, UpperOven, LowerOven, BaseCloth or LineSpace.
 * The display text sits in Label. A list's numbers are not one contiguous range, and labels repeat
 * across lists, so picking the members of one list means filtering by Category, not by numeric
 * range or label text.
 */
using CYVIVO.ObjectModel;
using System;
using System.ComponentModel;

namespace CYVIVO.MES.ProduceConfirms.Enum
{
    /// <summary>
    /// 确认结果
    /// </summary>
    public enum ConfirmResult
    {
        /// <summary>
        /// OK is 0, so default(ConfirmResult) reads as OK. By value alone, a result that was never
        /// set looks the same as a passed one.
        /// </summary>
        [Label("OK")]
        OK = 0,
        [Label("NG")]
        NG = 1,
        /// <summary>
        /// UnOK is a second name for NG, not a third state. Both equal 1, so UnOK == NG is true,
        /// and renumbering NG moves UnOK with it. Formatting the value 1 as a string returns one of
        /// the two names, and .NET doesn't promise which.
        /// </summary>
        UnOK = NG,
    }

    /// <summary>
    /// 确认状态
    /// </summary>
    public enum ProConfirmState
    {
        /// <summary>
        /// New, Confirming and Completion are numbered 0 to 2 in declared order, so a
        /// zero-initialised field reads as New.
        /// </summary>
        [Label("新建")]
        New = 0,
        [Label("确认中")]
        Confirming = 1,
        [Label("确认完成")]
        Completion = 2,
    }

    /// <summary>
    /// Numbers run 1 to 38, then 50 to 73, with 39 to 49 unused. Three lists are split across two
    /// ranges: UpperOven holds 10–14 and 58–69, LowerOven holds 15–18 and 70–71, and BaseCloth
    /// holds 19–38 and 72–73. A range check such as value &gt;= 19 &amp;&amp; value &lt;= 38
    /// therefore misses BaseCloth20 and BaseCloth21.
    /// </summary>
    public enum TemplatureChoice
    {
        #region 红外加热区

        //上红外加热区
        [Label("55,60,60,60,60,60,60,60,60,55")]
        [Category("UpperAirBox")]
        One = 1,
        [Label("60,60,60,65,65,65,60,60,60,60")]
        [Category("UpperAirBox")]
        Two = 2,
        [Label("60,60,60,60,60,60,60,60,60,60")]
        [Category("UpperAirBox")]
        Three = 3,
        [Label("50,50,50,50,50,50,50,50,50,50")]
        [Category("UpperAirBox")]
        Four = 4,
        [Label("40,40,40,40,45,45,45,40,40,40")]
        [Category("UpperAirBox")]
        Five = 5,
        //下红外加热区
        [Label("60,60,60,60,60,60,60,60,60,60")]
        [Category("LowerAirBox")]
        Six = 6,
        /// <summary>
        /// LowerAirBox covers Six to Night (6–9). Six's label is the same ten-value text as Three's
        /// in UpperAirBox, and Night's matches Four's, so a label alone does not say which air box
        /// a stored choice came from.
        /// </summary>
        [Label("65,65,60,60,60,55,55,55,50,50")]
        [Category("LowerAirBox")]
        Seven = 7,
        /// <summary>
        /// Eight has five entries where its neighbours have ten. Code that splits labels on commas
        /// gets a different count per member, so it can't assume a fixed length.
        /// </summary>
        [Label("80,80,80,80,80")]
        [Category("LowerAirBox")]
        Eight = 8,
        [Label("50,50,50,50,50,50,50,50,50,50")]
        [Category("LowerAirBox")]
        Night = 9,
        #endregion

        #region 热风烘道

        //上热风烘道
        [Label("115,115,120,125,135,135,135,130,120,110")]
        [Category("UpperOven")]
        Ten = 10,
        /// <summary>
        /// Ten to Fourteen are the first UpperOven entries, each a ten-value list. The remaining
        /// UpperOven entries are 58–69 further down, and their labels hold three, eight or ten
        /// values.
        /// </summary>
        [Label("115,115,125,140,140,140,135,130,120,115")]
        [Category("UpperOven")]
        Eleven = 11,
        [Label("120,120,125,130,135,135,130,130,120,110")]
        [Category("UpperOven")]
        Twelve = 12,
        [Label("105,110,115,115,115,115,115,110,105,100")]
        [Category("UpperOven")]
        Thirteen = 13,
        [Label("90,90,95,100,100,100,100,95,90,90")]
        [Category("UpperOven")]
        Fourteen = 14,
        //下热风烘道
        [Label("80,80,80,80,80")]
        [Category("LowerOven")]
        Fifteen = 15,
        /// <summary>
        /// LowerOven starts at Fifteen (15) above. Fifteen's label is the same text as Eight's in
        /// LowerAirBox, another repeat across categories.
        /// </summary>
        [Label("60,60,60,60,60")]
        [Category("LowerOven")]
        Sixteen = 16,
        [Label("45,45,45,45,45")]
        [Category("LowerOven")]
        Sevteen = 17,

        /// <summary>
        /// None is filed under LowerOven and labelled 无. BaseCloth0 (19) and LineSpace0 (50) carry
        /// the same label in their own categories, so each list has its own empty choice under a
        /// different number.
        /// </summary>
        [Label("无")]
        [Category("LowerOven")]
        None = 18,

        #endregion

        #region 基布
        [Label("无")]
        [Category("BaseCloth")]
        BaseCloth0 = 19,
        [Label("单")]
        [Category("BaseCloth")]
        BaseCloth1 = 20,
        [Label("单+网")]
        [Category("BaseCloth")]
        BaseCloth2 = 21,
        [Label("复合")]
        [Category("BaseCloth")]
        BaseCloth3 = 22,
        [Label("复+网")]
        [Category("BaseCloth")]
        BaseCloth4 = 23,
        [Label("双单")]
        [Category("BaseCloth")]
        BaseCloth5 = 24,
        [Label("大化纤")]
        [Category("BaseCloth")]
        BaseCloth6 = 25,
        [Label("单+玻纤+单")]
        [Category("BaseCloth")]
        BaseCloth7 = 26,
        [Label("双单+网")]
        [Category("BaseCloth")]
        BaseCloth8 = 27,
        [Label("高渗水（白）")]
        [Category("BaseCloth")]
        BaseCloth9 = 28,
        [Label("高渗水（黑）")]
        [Category("BaseCloth")]
        BaseCloth10 = 29,
        [Label("高渗水（绿）")]
        [Category("BaseCloth")]
        BaseCloth11 = 30,
        [Label("单+58克玻纤")]
        [Category("BaseCloth")]
        BaseCloth12 = 31,
        [Label("单+玻纤+大化纤")]
        [Category("BaseCloth")]
        BaseCloth13 = 32,
        [Label("单+大化纤")]
        [Category("BaseCloth")]
        BaseCloth14 = 33,
        [Label("PRT-AB")]
        [Category("BaseCloth")]
        BaseCloth15 = 34,
        [Label("PRT-AG")]
        [Category("BaseCloth")]
        BaseCloth16 = 35,
        [Label("PRT-RCX")]
        [Category("BaseCloth")]
        BaseCloth17 = 36,

        [Label("新玻纤（BS）")]
        [Category("BaseCloth")]
        BaseCloth18 = 37,
        [Label("新玻纤（BF）")]
        [Category("BaseCloth")]
        BaseCloth19 = 38,

        /// <summary>
        /// BaseCloth resumes at 72 after 38. Ordering BaseCloth members by value puts BT and BU
        /// last, once the LineSpace and oven numbers in between are filtered out.
        /// </summary>
        [Label("BT")]
        [Category("BaseCloth")]
        BaseCloth20 = 72,

        [Label("BU")]
        [Category("BaseCloth")]
        BaseCloth21 = 73,
        #endregion

        #region 间距
        /// <summary>
        /// LineSpace uses 50–57 only, with 50 as its empty choice. Members are listed by number,
        /// not by fraction size: 51 is 3/8 while 54 is 3/16.
        /// </summary>
        [Label("无")]
        [Category("LineSpace")]
        LineSpace0 = 50,
        [Label("3/8")]
        [Category("LineSpace")]
        LineSpace1 = 51,
        [Label("3/4")]
        [Category("LineSpace")]
        LineSpace2 = 52,
        [Label("5/8")]
        [Category("LineSpace")]
        LineSpace3 = 53,
        [Label("3/16")]
        [Category("LineSpace")]
        LineSpace4 = 54,
        [Label("5/32")]
        [Category("LineSpace")]
        LineSpace5 = 55,
        [Label("1/2")]
        [Category("LineSpace")]
        LineSpace6 = 56,
        [Label("5/16")]
        [Category("LineSpace")]
        LineSpace7 = 57,
        #endregion

        #region 烘道---上
        /// <summary>
        /// Second UpperOven block, 58–69. It shares the category of Ten to Fourteen, so a list
        /// built by Category shows both blocks together.
        /// </summary>
        [Label("135,135,135")]
        [Category("UpperOven")]
        UpperOven58 = 58,
        [Label("145,145,145")]
        [Category("UpperOven")]
        UpperOven59 = 59,
        [Label("70,70,70,70,70,70,70,70")]
        [Category("UpperOven")]
        UpperOven60 = 60,
        [Label("70,70,75,75,75,75,70,70")]
        [Category("UpperOven")]
        UpperOven61 = 61,
        [Label("80,80,80,80,80,80,80,80")]
        [Category("UpperOven")]
        UpperOven62 = 62,
        [Label("80,80,85,85,85,85,80,80")]
        [Category("UpperOven")]
        UpperOven63 = 63,
        [Label("90,90,95,95,95,95,90,90")]
        [Category("UpperOven")]
        UpperOven64 = 64,
        [Label("120,120,125,125,125,125,120,120")]
        [Category("UpperOven")]
        UpperOven65 = 65,
        [Label("100,100,110,110,110,110,110,110,100,100")]
        [Category("UpperOven")]
        UpperOven66 = 66,
        [Label("115,115,120,120,120,120,120,120,115,115")]
        [Category("UpperOven")]
        UpperOven67 = 67,
        [Label("120,120,125,125,125,125,125,125,120,120")]
        [Category("UpperOven")]
        UpperOven68 = 68,
        [Label("125,125,130,130,130,130,130,130,125,125")]
        [Category("UpperOven")]
        UpperOven69 = 69,
        #endregion

        #region 烘道---下
        /// <summary>
        /// LowerOven's last two members, 70 and 71, with four values each, join Fifteen to None
        /// (15–18) in the same category.
        /// </summary>
        [Label("60,60,60,60")]
        [Category("LowerOven")]
        LowerOven70 = 70,
        [Label("40,40,40,40")]
        [Category("LowerOven")]
        LowerOven71 = 71,
        #endregion



    }
}
