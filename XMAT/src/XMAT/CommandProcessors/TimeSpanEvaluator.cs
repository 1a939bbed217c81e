/*
 * Presents the elapsed time between the "fromDateTime" and "toDateTime" attributes of the value
 * element as a read-only value. Initialize stamps both with the current time, so the span starts
 * at zero. SetAttribute parses the new from, to or decimalPlaces value and stores it. It then
 * calls updateValue, which writes the span in milliseconds to "millisecond" and a formatted text,
 * cut to decimalPlaces fraction digits, to Value. Direct edits are refused by Validate, and
 * SetValue ignores them.
 */
using System;
using System.Xml;
using System.Text.RegularExpressions;
using PbxCommunicator;
using System.Text;


namespace XMAT.CommandProcessors
{
    class TimeSpanEvaluator : Evaluator
    {
        public static string DateTimeFormat = @"yyyy-MM-dd HH:mm:ss.fff";

        public TimeSpanEvaluator(XmlElement controlElement, XmlElement valueElement, XmlElement dynamicLimitationElement)
            : base(controlElement, valueElement, dynamicLimitationElement)
        {
        }

        public override void Initialize()
        {
            // The base runs first, so the stamps below overwrite any from/to values it may have
            // set.
            base.Initialize();

            var now = DateTime.Now;
            ValueElement.SetAttribute("fromDateTime", now.ToString(DateTimeFormat));
            ValueElement.SetAttribute("toDateTime", now.ToString(DateTimeFormat));

            // Both stamps are equal here, so the value is a zero span.
            updateValue();
            Status = ControlStatus.Validated;
        }

        protected override ValidateResult Validate(string value, SourceElementType sourceElementType)
        {
            return new ValidateResult(Properties.Resources.ReadOnly);
        }

        public override ValidateResult SetValue(string value)
        {
            return new ValidateResult();
        }

        public override ValidateResult SetAttribute(string name, string value)
        {
            // Built up front and returned for any of the three known attributes whose new value
            // does not parse.
            var result = new ValidateResult(string.Format(Properties.Resources.Process_InvalidAttributeValue, name));

            var fromDateTime = ToDateTime(ValueElement.GetAttribute("fromDateTime"));
            var toDateTime = ToDateTime(ValueElement.GetAttribute("toDateTime"));
            // uint.Parse throws if the current decimalPlaces attribute is missing or not a
            // non-negative integer.
            var decimalPlaces = uint.Parse(ValueElement.GetAttribute("decimalPlaces"));
            switch (name)
            {
                case "fromDateTime":
                    fromDateTime = ToDateTime(value);
                    if (fromDateTime == null)
                    {
                        return result;
                    }
                    break;

                case "toDateTime":
                    toDateTime = ToDateTime(value);
                    if (toDateTime == null)
                    {
                        return result;
                    }
                    break;

                case "decimalPlaces":
                    if (!uint.TryParse(value, out decimalPlaces))
                    {
                        return result;
                    }
                    break;

                default:
                    // Other attribute names go to the base class, and the value is not recomputed
                    // for them.
                    return base.SetAttribute(name, value);
            }

            // The raw string is stored as given, not reformatted with DateTimeFormat.
            ValueElement.SetAttribute(name, value);
            updateValue();

            return new ValidateResult();
        }

        private void updateValue()
        {
            var fromDateTime = ToDateTime(ValueElement.GetAttribute("fromDateTime"));
            var toDateTime = ToDateTime(ValueElement.GetAttribute("toDateTime"));
            // Both stamps must parse, or .Value throws. A "to" earlier than "from" gives a
            // negative span.
            var timespan = toDateTime.Value - fromDateTime.Value;
            ValueElement.SetAttribute("millisecond", timespan.TotalMilliseconds.ToString());

            var decimalPlaces = int.Parse(ValueElement.GetAttribute("decimalPlaces"));
            // For a span of "1.02:03:04.5670000", group 1 is "1.02:03:04" and group 3 is
            // "5670000". A whole-second span such as "00:00:00" leaves group 3 empty.
            var match = Regex.Match(timespan.ToString(), @"\A(-?(\d+\.)?\d{2}:\d{2}:\d{2})\.?(\d+)?\Z");
            var sb = new StringBuilder(match.Groups[1].Value);

            if (0 < decimalPlaces)
            {
                sb.Append(".");
                // The fraction is padded with zeros and then cut to length. With 3 places the
                // example gives "1.02:03:04.567", and a zero span with 2 places gives
                // "00:00:00.00".
                sb.Append((match.Groups.Count == 4 ? match.Groups[3].Value : string.Empty)
                    .PadRight(decimalPlaces, '0').Substring(0, decimalPlaces));
            }

            Value = sb.ToString();
        }

        private static DateTime? ToDateTime(string value)
        {
            DateTime result;
            if (!DateTime.TryParse(value, out result))
            {
                return null;
            }

            return result;
        }

        /// <summary>
        /// Whatever status is assigned, Validated is written.
        /// </summary>
        public override ControlStatus Status { set { ValueElement.SetAttribute("status", ControlStatus.Validated.ToString()); } }
        public override int MaxLength { get { return MaxDisplayLength; } }
        /// <summary>
        /// MaxLength reports the same -1 as MaxDisplayLength.
        /// </summary>
        public override int MaxDisplayLength { get { return -1; } }

        protected override string GetIndividualToolTipText(bool forBatch)
        {
            return string.Empty;
        }

        /// <summary>
        /// 自身のValueElementが、親が持つ子ValueElementのリストに現れないかどうかを返す。
        /// 親ノードより先にDisableStatusManagerによって設定されるDisabledTagがなど、
        /// 親ノードが管理する変数によって設定された"__disabled"の値を読み込む際に特別に扱いたい場合に用いる。
        /// </summary>
        /// <param name="isConsiderDisabledAsInvisible">DisabledTagの値がtrueの場合に、Invisibleである扱うかどうか</param>
        /// <returns>trueの場合は親ノードが子ValueElementのリストを作る前に確定しておいた値として扱え、falseの場合は値が固まっていないので、自身で計算するなりと各Evaluatorで処理を記述する必要がある。</returns>
        public override bool IsValueElementVisibleToAncestorNode(bool isConsiderDisabledAsInvisible)
        {
            // When the disabled flag is to be treated as invisible, this evaluator always reports
            // itself as not visible.
            if (isConsiderDisabledAsInvisible) { return false; }
            return base.IsValueElementVisibleToAncestorNode(isConsiderDisabledAsInvisible);
        }
    }
}
