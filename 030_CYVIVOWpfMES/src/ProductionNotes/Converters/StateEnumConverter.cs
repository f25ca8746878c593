/*
 * Turns values of fourteen enum types into their ToLabel display text for a binding, and maps
 * edited text back to an enum member. Convert tests the value against each enum type in turn and
 * returns the label of the match. For null or empty text it returns "", and for anything else it
 * returns the value itself. ConvertBack chooses the enum by the binding's target type and
 * delegates to LabelToEnum, which searches that enum's members for a label equal to the text. Both
 * methods list the same fourteen types, so a labelled value can round-trip back to its enum.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.Defects.InspectionItems;
using CYVIVO.MES.FirstArticleAssurances;
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.Items.ItemInbounds.Enums;
using CYVIVO.Core.Enums;
using CYVIVO.Fixtures.Fixtures.Accounts;
using CYVIVO.MES.ProduceConfirms.Enum;
using CYVIVO.MES.PrenatalPreparas.Enums;
using CYVIVO.EMS.ScadaDataCollects;
using CYVIVO.Fixtures;
using CYVIVO.MES.ProductBatchRecipes;


namespace CYVIVO.Wpf.MES.ProductionNotes.Converters
{
    //生产通知单状态转换
    class StateEnumConverter : IValueConverter
    {
        /// <summary>
        /// Each test checks the exact boxed runtime type, so a value of an enum not listed here
        /// falls through to the generic handling at the end instead of being labelled.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                if (value is SpinPlateState)
                {
                    SpinPlateState SpinPlateState = (SpinPlateState)value;
                    return SpinPlateState.ToLabel();
                }

                if (value is CheckTag)
                {
                    CheckTag checkTag = (CheckTag)value;
                    return checkTag.ToLabel();
                }

                if (value is FfaConfirmResult)
                {
                    FfaConfirmResult result = (FfaConfirmResult)value;
                    return result.ToLabel();
                }

                if (value is ConfirmEnterpriseEnum)
                {
                    ConfirmEnterpriseEnum enterpriseEnum = (ConfirmEnterpriseEnum)value;
                    return enterpriseEnum.ToLabel();
                }

                if (value is FfaState)
                {
                    FfaState FfaState = (FfaState)value;
                    return FfaState.ToLabel();
                }

                if (value is InboundType)
                {
                    InboundType inboundType = (InboundType)value;
                    return inboundType.ToLabel();
                }

                if (value is UseState)
                {
                    UseState useState = (UseState)value;
                    return useState.ToLabel();
                }
                if (value is YesNo)
                {
                    YesNo exchangeType = (YesNo)value;
                    return exchangeType.ToLabel();
                }

                if (value is FixtureAccountState)
                {
                    FixtureAccountState fixtureAccountState = (FixtureAccountState)value;
                    return fixtureAccountState.ToLabel();
                }

                if (value is FactoryEnum)
                {
                    FactoryEnum factoryEnum = (FactoryEnum)value;
                    return factoryEnum.ToLabel();
                }
                if (value is ProConfirmState)
                {
                    ProConfirmState proConfirmState = (ProConfirmState)value;
                    return proConfirmState.ToLabel();
                }

                if (value is ConnfirmTypeEnum)
                {
                    ConnfirmTypeEnum connfirmTypeEnum = (ConnfirmTypeEnum)value;
                    return connfirmTypeEnum.ToLabel();
                }
                if (value is SiloCode)
                {
                    SiloCode siloCode = (SiloCode)value;
                    return siloCode.ToLabel();
                }
                if (value is ProdNoteState)
                {
                    ProdNoteState prodNoteState = (ProdNoteState)value;
                    return prodNoteState.ToLabel();
                }
            }

            // Reached for null and for any unlisted value; both null and a value whose text is
            // empty display as an empty string rather than a null binding result.
            if (value == null || value.ToString() == "")
            {
                return "";
            }

            // Numbers, strings and other types are returned as they are, so the binding shows
            // their default text.
            return value;
        }

        /// <summary>
        /// The target type, not the incoming text, decides which enum is searched; the text must
        /// match a label exactly, including case.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (targetType == typeof(SpinPlateState))
            {
                return LabelToEnum<SpinPlateState>(value);
            }

            if (targetType == typeof(CheckTag))
            {
                return LabelToEnum<CheckTag>(value);
            }

            if (targetType == typeof(FfaConfirmResult))
            {
                return LabelToEnum<FfaConfirmResult>(value);
            }

            if (targetType == typeof(ConfirmEnterpriseEnum))
            {
                return LabelToEnum<ConfirmEnterpriseEnum>(value);
            }

            if (targetType == typeof(FfaState))
            {
                return LabelToEnum<FfaState>(value);
            }

            if (targetType == typeof(InboundType))
            {
                return LabelToEnum<InboundType>(value);
            }

            if (targetType == typeof(UseState))
            {
                return LabelToEnum<UseState>(value);
            }

            if (targetType == typeof(YesNo))
            {
                return LabelToEnum<YesNo>(value);
            }

            if (targetType == typeof(FixtureAccountState))
            {
                return LabelToEnum<FixtureAccountState>(value);
            }

            // For these four enums, null or empty input returns null before any lookup, so
            // clearing the field yields no value; the other enums go straight to LabelToEnum.
            if (targetType == typeof(FactoryEnum))
            {
                if (value == null || value.ToString() == "")
                {
                    return null;
                }
                return LabelToEnum<FactoryEnum>(value);
            }

            if (targetType == typeof(ProConfirmState))
            {
                if (value == null || value.ToString() == "")
                {
                    return null;
                }
                return LabelToEnum<ProConfirmState>(value);
            }

            if (targetType == typeof(ConnfirmTypeEnum))
            {
                if (value == null || value.ToString() == "")
                {
                    return null;
                }
                return LabelToEnum<ConnfirmTypeEnum>(value);
            }

            if (targetType == typeof(SiloCode))
            {
                if (value == null || value.ToString() == "")
                {
                    return null;
                }
                return LabelToEnum<SiloCode>(value);
            }

            if (targetType == typeof(ProdNoteState))
            {
                return LabelToEnum<ProdNoteState>(value);
            }

            // Any target type outside the list gives null, whatever the text.
            return null;
        }

        /// <summary>
        /// 根据显示文本查找对应的枚举值，找不到时返回null
        /// </summary>
        private static object LabelToEnum<T>(object value) where T : struct
        {
            // Members come in Enum.GetValues order, so if two members share a label, the first one
            // found there is returned.
            var values = System.Enum.GetValues(typeof(T)).Cast<T>();
            // Labels are computed lazily, once for the Contains test and again in the search
            // below.
            IEnumerable<object> labels = values.Select(p => ((System.Enum)(object)p).ToLabel());
            // Contains uses object equality, so only a value equal to some label passes; text with
            // no matching label returns null rather than the enum's default member.
            if (labels.Contains(value))
            {
                // Compares each member's label with the value's text to pick the matching member,
                // which is then boxed into the object result.
                T result = values.FirstOrDefault(x => ((System.Enum)(object)x).ToLabel() == value.ToString());
                return result;
            }
            return null;
        }
    }
}
