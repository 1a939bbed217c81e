/*
 * Checks LP numbers entered in a control against lists of allowed values that Initialize builds
 * from the control element's "style" attribute. One list is kept for input from the control and
 * one for the dynamic limitation, in a dictionary keyed by source. Validate runs the base integer
 * check first and then requires membership in the list for the value's source. The allowed dynamic
 * values are also shown in the tooltip.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Linq;

namespace XMAT.CommandProcessors
{
    /// <summary>
    /// サブスクライバToLP収容一覧用のコントロールを扱うクラス。
    /// LP番号欄に該当する。
    /// </summary>
    class LpEvaluator : IntEvaluator
    {
        private const long minValue = 0;
        private const long staticMaxValue = 31; // 前ソフトの仕様に従う (LP#31 まで指定可能)。
        private long dynamicMaxValue;

        /// <summary>
        /// 指定可能な値。ソースによって指定可能な値が違うため、Dictionaryとする。
        /// </summary>
        private Dictionary<SourceElementType, List<long>> validLpDictionary;

        public LpEvaluator(XmlElement controlElement, XmlElement valueElement, XmlElement dynamicLimitationElement)
            : base(controlElement, valueElement, dynamicLimitationElement)
        {
        }

        public override void Initialize()
        {
            validLpDictionary = new Dictionary<SourceElementType, List<long>>
            {
                { SourceElementType.Control, new List<long>() },
                { SourceElementType.DynamicLimitation, new List<long>() },
            };

            // Fills the list with multiples of skip, starting at 0 and staying below 31. For skip
            // 4 this gives 0, 4, 8, …, 28, and for skip 8 it gives 0, 8, 16, 24.
            Action<long, List<long>> setValidLpList = (long skip, List<long> validLpList) =>
            {
                validLpList.Clear();
                for (var i = 0L; i < staticMaxValue; i += skip) { validLpList.Add(i); }
            };

            var style = ControlElement.GetAttribute("style");
            switch(style)
            {
                // The control list allows every fourth LP. The dynamic list is the "index"
                // attribute of each polled lps/lp element, in document order. long.Parse throws if
                // an index is not an integer.
                case "dependsOnSystemData": // システムデータに依存する。現在のポーリングしているデータを表示。
                    setValidLpList(4, validLpDictionary[SourceElementType.Control]);
                    foreach (XmlElement element in ValuesLoginPbxElement.SelectNodes(string.Format("{0}/{1}", "lps", "lp")))
                    {
                        validLpDictionary[SourceElementType.DynamicLimitation].Add(long.Parse(element.GetAttribute("index")));
                    }
                    break;
                case "every2":
                case "every4":
                case "every8":
                    // Strips the "every" prefix to get the step. For example, "every8" leaves "8",
                    // so both lists become 0, 8, 16, 24.
                    var skip = int.Parse(style.Remove(0, "every".Length));
                    setValidLpList(skip, validLpDictionary[SourceElementType.Control]);
                    setValidLpList(skip, validLpDictionary[SourceElementType.DynamicLimitation]);
                    break;
                default:
                    throw new ApplicationException(); // PCPro に未定義の style のため、例外を送出。設定ファイルのミス。
            }

            // The dynamic list is empty when no lp elements were polled, and then minValue is
            // used.
            dynamicMaxValue = validLpDictionary[SourceElementType.DynamicLimitation].DefaultIfEmpty(minValue).Last();

            // Runs only after both lists and dynamicMaxValue are set.
            base.Initialize();
        }

        /// <summary>
        /// Both bounds are the same for every source, so narrower limits come only from the list
        /// membership check in Validate.
        /// </summary>
        public override long GetMinValue(SourceElementType sourceElementType) { return minValue; }
        public override long GetMaxValue(SourceElementType sourceElementType) { return staticMaxValue; }

        protected override string GetIndividualToolTipText(bool forBatch)
        {
            // Lists the dynamic-limitation values joined by ", ", for example "0, 4, 8".
            return string.Format("{0} : {1}", Properties.Resources.ToolTipEffectiveValue, string.Join(", ", validLpDictionary[SourceElementType.DynamicLimitation]));
        }

        public override ValidateResult SetAttribute(string name, string value)
        {
            // Style is rejected because the allowed lists are built from it once, in Initialize.
            if (name == "style")
            {
                return new ValidateResult(Properties.Resources.ReadOnly);
            }

            return base.SetAttribute(name, value);
        }

        protected override ValidateResult Validate(string value, SourceElementType sourceElementType)
        {
            var result = base.Validate(value, sourceElementType);
            if (result.IsError) { return result; }

            // With "every4" and source Control, 6 fails here and 8 passes.
            if (!validLpDictionary[sourceElementType].Contains(long.Parse(value)))
            {
                // The message tells a user whether the control rules or the polled system data
                // rejected the value.
                return new ValidateResult(
                    sourceElementType == SourceElementType.Control ? Properties.Resources.InvalidValue : Properties.Resources.InvalidValueBySystemData);
            }

            return new ValidateResult();
        }
    }
}
