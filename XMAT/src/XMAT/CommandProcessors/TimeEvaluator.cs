/*
 * Keeps a time of day as a DateTime on one fixed base date, shown as "HH:mm" or "HH:mm:ss"
 * depending on the dynamic "showSecond" flag. Every assignment to the DateTime property also
 * writes the "valueHMS" and "valueHM" attributes. Validate parses text and, as a side effect, sets
 * DateTime. SetPartialValue rebuilds the time from the hour, minute and second attributes.
 * GetCalculatedControlValue saves and restores DateTime around its Validate calls so that stepping
 * a value leaves the state untouched. Comparison orders by that DateTime.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace XMAT.CommandProcessors
{
    internal class TimeEvaluator : Evaluator
    {
        #region 静的フィールド
        /// <summary>
        /// Maps each attribute written on every DateTime assignment to its format: seconds for
        /// "valueHMS", none for "valueHM".
        /// </summary>
        private static List<KeyValuePair<string, string>> formattedValueList = new Dictionary<string, string>() 
        {
            { "valueHMS", TimeEvaluator.GetDisplayFormat(true) },
            { "valueHM", TimeEvaluator.GetDisplayFormat(false) }
        }.ToList();

        /// <summary>
        /// Captured once when the type is first used, so every instance shares the same date and
        /// only the time part ever differs.
        /// </summary>
        private static DateTime baseDateTime = DateTime.Now;
        #endregion // 静的フィールド

        #region 静的メソッド
        public static string GetDisplayFormat(bool isShowSecond)
        {
            string format = "HH:mm";
            if (isShowSecond) { format += ":ss"; }
            return format;
        }
        #endregion // 静的メソッド


        #region プロパティ
        public DateTime DateTime
        {
            get { return this.dateTime; }

            protected set
            {
                this.dateTime = value;
                // Both formatted attributes are written on every assignment, so they always match
                // the stored time, whichever format the control shows.
                TimeEvaluator.formattedValueList.ForEach
                (
                    kvp => this.ValueElement.SetAttribute(kvp.Key, value.ToString(kvp.Value))
                );
            }
        }
        private DateTime dateTime;
        #endregion // プロパティ


        #region コンストラクタ
        public TimeEvaluator(XmlElement controlElement, XmlElement valueElement, XmlElement dynamicLimitationElement)
            : base(controlElement, valueElement, dynamicLimitationElement)
        {
        }
        #endregion // コンストラクタ

        #region

        /// <summary>
        /// 画面の初期化処理
        /// </summary>
        public override void Initialize()
        {
            // Hour, minute and second are written as "00" before DateTime is built from them, so
            // the attributes exist for later int.Parse reads.
            this.Hour = 0;
            this.Minute = 0;
            this.Second = 0;
            this.DateTime = new DateTime
            (
                TimeEvaluator.baseDateTime.Year, TimeEvaluator.baseDateTime.Month, TimeEvaluator.baseDateTime.Day,
                this.Hour, this.Minute, this.Second
            );
            base.Initialize();
        }
        #endregion

        #region 値の編集
        protected override ValidateResult Validate(string value, SourceElementType sourceElementType)
        {
            if (string.IsNullOrEmpty(value))
            {
                return this.IsOmissible ? new ValidateResult() : new ValidateResult(XMAT.Properties.Resources.NotOmissible);
            }

            try
            {
                // Parsing gives only a time of day, which is moved onto the shared base date. For
                // example, "13:45" becomes base date 13:45:00. Even a successful check changes
                // DateTime, which is why callers that only want to test a value restore it
                // afterwards.
                this.DateTime = TimeEvaluator.baseDateTime.Date + DateTime.ParseExact(value, this.DateTimeFormat, null).TimeOfDay;
            }
            catch
            {
                return new ValidateResult(XMAT.Properties.Resources.InvalidCharacterOrFormat);
            }

            return new ValidateResult();
        }
        #endregion // 値のバリデート定義

        #region Setアトリビュート
        public override ValidateResult SetAttribute(string name, string value)
        {
            switch (name)
            {
                case "hour":
                case "minute":
                case "second":
                    // The parts are checked and applied together through SetPartialValue, so a bad
                    // part never reaches the attributes.
                    return this.SetPartialValue(name, value);
                case "showSecond":
                    return new ValidateResult(XMAT.Properties.Resources.ReadOnly);
                default:
                    return base.SetAttribute(name, value);
            }
        }

        /// <summary>
        /// 部分値(時/分/秒)の設定
        /// </summary>
        protected ValidateResult SetPartialValue(string name, string value)
        {
            int intValue;
            if (!int.TryParse(value, out intValue))
            {
                return new ValidateResult(XMAT.Properties.Resources.InvalidCharacterOrFormat);
            }

            int newHour = this.Hour;
            int newMinute = this.Minute;
            int newSecond = this.Second;
            // Only the named part changes, and the other two keep their current attribute values.
            // The default branch is reachable only if a caller other than SetAttribute passes
            // another name.
            switch (name)
            {
                case "hour":
                    newHour = intValue;
                    break;
                case "minute":
                    newMinute = intValue;
                    break;
                case "second":
                    newSecond = intValue;
                    break;
                default:
                    throw new ApplicationException();
            }
            try
            {
                // The DateTime constructor throws ArgumentOutOfRangeException for out-of-range
                // parts such as hour 24 or minute 60. Because it runs first, a rejected part
                // leaves all three attributes unchanged.
                this.DateTime = new DateTime(TimeEvaluator.baseDateTime.Year, TimeEvaluator.baseDateTime.Month, TimeEvaluator.baseDateTime.Day, newHour, newMinute, newSecond);
                this.Hour = newHour;
                this.Minute = newMinute;
                this.Second = newSecond;
                // Value is set in this format, so seconds are dropped when showSecond is false.
                this.Value = this.DateTime.ToString(this.DateTimeFormat);
            }
            catch (ArgumentOutOfRangeException)
            {
                return new ValidateResult(XMAT.Properties.Resources.InvalidCharacterOrFormat);
            }
            return new ValidateResult();
        }
        #endregion // Setアトリビュート

        /// <summary>
        /// Reads the parts back from DateTime, which Validate set when the value was parsed.
        /// </summary>
        protected override void SetPartialValues()
        {
            if (string.IsNullOrEmpty(this.Value))
            {
                return;
            }
            this.Hour = this.DateTime.Hour;
            this.Minute = this.DateTime.Minute;
            this.Second = this.DateTime.Second;
        }

        public override string GetDisplayValue()
        {
            return this.DateTime.ToString(this.DateTimeFormat);
        }

        #region プロパティ
        public bool IsShowSecond
        {
            get
            {
                return bool.Parse(this.DynamicLimitationElement.GetAttribute("showSecond"));
            }
            set
            {
                // Stored in lower case ("true"/"false") to match what bool.Parse reads and the XML
                // convention.
                this.DynamicLimitationElement.SetAttribute("showSecond", value.ToString().ToLower());
            }
        }

        public string DateTimeFormat
        {
            get
            {
                // The colons are quoted so they stay literal, whatever the culture's time
                // separator.
                string format = "HH':'mm";
                if (this.IsShowSecond) { format += "':'ss"; }
                return format;
            }
        }

        public int Hour
        {
            get 
            { 
                return int.Parse(this.ValueElement.GetAttribute("hour")); 
            }
            set 
            { 
                this.ValueElement.SetAttribute("hour", value.ToString().PadLeft(2, '0')); 
            }
        }

        public int Minute
        {
            get 
            { 
                return int.Parse(this.ValueElement.GetAttribute("minute")); 
            }
            set 
            { 
                this.ValueElement.SetAttribute("minute", value.ToString().PadLeft(2, '0')); 
            }
        }

        public int Second
        {
            get
            {
                // Reads as 0 when seconds are hidden, so a leftover "second" attribute cannot
                // shift an HH:mm value in SetPartialValue.
                return this.IsShowSecond ? int.Parse(this.ValueElement.GetAttribute("second")) : 0;
            }
            set
            {
                this.ValueElement.SetAttribute("second", value.ToString().PadLeft(2, '0'));
            }
        }

        public override int MaxLength
        {
            get { return this.MaxDisplayLength; }
        }

        public override int MaxDisplayLength
        {
            // The longest display is "HH:mm:ss", which has 8 characters.
            get { return 8; }
        }
        #endregion

        #region ツールチップ
        protected override string GetIndividualToolTipText(bool forBatch)
        {
            return string.Format("{0} : {1}", XMAT.Properties.Resources.ToolTipRange, this.IsShowSecond ? "00:00:00 - 23:59:59" : "00:00 - 23:59");
        }
        #endregion

        #region Overrides of Evaluator

        #region Implementation of IComparable
        public override int CompareTo(object other)
        {
            return this.DateTime.CompareTo(((TimeEvaluator)other).DateTime);
        }
        #endregion // Implementation of IComparable

        public override string GetMinControlValue()
        {
            return this.IsShowSecond ? "00:00:00" : "00:00";
        }

        public override string GetMaxControlValue()
        {
            return this.IsShowSecond ? "23:59:59" : "23:59";
        }

        public override string GetCalculatedControlValue(string baseValue, int delta)
        {
            // base値が正当な値かどうかチェック
            DateTime currentDateTime = this.DateTime;
            bool isBaseError = this.Validate(baseValue).IsError;
            this.DateTime = currentDateTime;
            if (isBaseError) { return null; }

            string calculatedValue;
            try
            {
                // ParseExact with no date part uses the current date, so both times share one
                // date, and the check below catches crossing midnight.
                DateTime baseDateTime = DateTime.ParseExact(baseValue, this.DateTimeFormat, null);
                // The step is one second or one minute per delta, depending on which fields are
                // shown. For example, "23:59" + 1 minute gives the next day, so the result is
                // null.
                DateTime calculatedDateTime = (this.IsShowSecond) ? baseDateTime.AddSeconds(delta) : baseDateTime.AddMinutes(delta);

                // 加算減算の結果が0:00 または23:59を超えた日付に設定された場合は
                if (baseDateTime.Date != calculatedDateTime.Date) { return null; }

                calculatedValue = calculatedDateTime.ToString(this.DateTimeFormat);
            }
            catch 
            { 
                return null; 
            }

            // 正当な値かどうか最終チェック
            bool isCalculatedError = this.Validate(calculatedValue).IsError;
            // The second Validate also changes DateTime, so it is restored again before returning.
            this.DateTime = currentDateTime;
            if (isCalculatedError) { return null; }

            return calculatedValue;
        }

        #endregion
    }
}
