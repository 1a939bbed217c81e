/*
 * Validates and stores a date control whose value is text in 'yyyy-MM' form, or 'yyyy-MM-dd' when
 * the dynamic limitation element's showDay is true. The date is kept in the dateTime field, and
 * assigning the DateTime property also writes it to ValueElement in three display formats, while
 * Year, UpperYear, LowerYear, Month, Day and DayOfWeek each read and write their own attribute
 * there. Initialize must run before any DateTime assignment because it builds the list of
 * formatted attributes. Single parts are changed through SetAttribute, which rebuilds the date,
 * checks it against minDate and maxDate, then refreshes Value and every part attribute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Threading;

namespace XMAT.CommandProcessors
{
    internal class DateEvaluator : Evaluator
    {
        private DateTime dateTime;
        private List<KeyValuePair<string, string>> formattedValueList;

        /// <summary>
        /// Only the ja-JP culture uses the culture's short date pattern with the year first; every
        /// other culture gets a fixed month-first pattern, with the weekday appended as '(ddd)' or
        /// ' - ddd' when requested.
        /// </summary>
        public static string GetDisplayFormat(bool showDay, bool showDayOfWeek = true)
        {
            string format;
            if (Thread.CurrentThread.CurrentCulture.Name == "ja-JP")
            {
                if (showDay)
                {
                    format = Thread.CurrentThread.CurrentCulture.DateTimeFormat.ShortDatePattern;
                    if (showDayOfWeek)
                    {
                        format += "(ddd)";
                    }
                }
                else
                {
                    format = "yyyy/MM";
                }
            }
            else
            {
                if (showDay)
                {
                    format = "MM/dd/yyyy";
                    if (showDayOfWeek)
                    {
                        format += " - ddd";
                    }
                }
                else
                {
                    format = "MM/yyyy";
                }
            }
            return format;
        }
        public DateTime DateTime
        {
            get
            {
                return dateTime;
            }
            protected set
            {
                dateTime = value;
                // Every attribute in formattedValueList is rewritten with the date in its own
                // format, which keeps the display attributes in step with the field.
                formattedValueList.ForEach(kvp => ValueElement.SetAttribute(kvp.Key, value.ToString(kvp.Value)));
            }
        }

        public DateEvaluator(XmlElement controlElement, XmlElement valueElement, XmlElement dynamicLimitationElement)
            : base(controlElement, valueElement, dynamicLimitationElement)
        {
            // The limits are checked once, against the control element; a reversed pair is
            // reported on the dynamic limitation element.
            if (GetMinDate(SourceElementType.Control) > GetMaxDate(SourceElementType.Control))
            {
                throw new ControlException(dynamicLimitationElement, Properties.Resources.MinimumAndMaxmumValueIsReversed);
            }
        }

        public override void Initialize()
        {
            // Attribute names map to the full, without-weekday and year-month formats; the list
            // has to exist before the DateTime assignment below, because that setter iterates it.
            formattedValueList = new Dictionary<string, string>
            {
                {"valueYMDW", GetDisplayFormat(true)},
                {"valueYMD", GetDisplayFormat(true, false)},
                {"valueYM", GetDisplayFormat(false, false)},
            }.ToList();
            DateTime now = DateTime.Now;
            // Starts at today, or at the first of the current month when days are hidden, which
            // agrees with Day reporting 1 in that mode.
            DateTime = new DateTime(now.Year, now.Month, IsShowDay ? now.Day : 1);
            this.Year = dateTime.Year;
            this.Month = dateTime.Month;
            this.Day = dateTime.Day;
            // DayOfWeek enum names are English whatever the culture, so Wednesday becomes 'WED'.
            this.DayOfWeek = dateTime.DayOfWeek.ToString().Substring(0,3).ToUpper();
            base.Initialize();
        }

        protected override ValidateResult Validate(string value, SourceElementType sourceElementType)
        {
            if (string.IsNullOrEmpty(value))
            {
                if (this.IsOmissible)
                    return new ValidateResult();
                else
                    return new ValidateResult(Properties.Resources.NotOmissible);
            }
            DateTime parsed;
            try
            {
                // The date is parsed into a local and only assigned to the property, which
                // writes the formatted attributes, once the range checks below accept it.
                parsed = DateTime.ParseExact(value, DateTimeFormat, null);
            }
            catch
            {
                return new ValidateResult(Properties.Resources.InvalidCharacterOrFormat);
            }
            // Limits come from the element selected by sourceElementType, so one value can pass
            // against one source and fail against another.
            if (parsed < GetMinDate(sourceElementType))
            {
                return new ValidateResult(Properties.Resources.TooSmallerThanMinimum);
            }
            if (parsed > GetMaxDate(sourceElementType))
            {
                return new ValidateResult(Properties.Resources.TooLargerThanMaximum);
            }
            // This assignment means a successful validation changes the stored date and its
            // formatted attributes; GetCalculatedControlValue saves and restores the date around
            // its validations because of it.
            DateTime = parsed;
            return new ValidateResult();
        }

        /// <summary>
        /// Part attributes go to SetPartialValue, the weekday, showDay and limit attributes are
        /// refused as read-only, and all other names fall through to the base class.
        /// </summary>
        public override ValidateResult SetAttribute(string name, string value)
        {
            switch (name)
            {
                case "year":
                case "upperYear":
                case "lowerYear":
                case "month":
                case "day":
                    return SetPartialValue(name, value);
                case "dayOfTheWeek":
                case "showDay":
                case "minDate":
                case "maxDate":
                    return new ValidateResult(Properties.Resources.ReadOnly);
                default:
                    return base.SetAttribute(name, value);
            }
        }

        /// <summary>
        /// Starts from the current parts, replaces the named one and rebuilds the date. The year
        /// can be set whole or as two-digit halves: with year 1999, upperYear is 19 and lowerYear
        /// 99, and setting lowerYear to 5 formats '19' and '05' into 1905.
        /// </summary>
        protected ValidateResult SetPartialValue(string name, string value)
        {
            int partValue;
            if (!int.TryParse(value, out partValue))
            {
                return new ValidateResult(Properties.Resources.InvalidCharacterOrFormat);
            }
            int year = this.Year;
            int upperYear = this.Year / 100;
            int lowerYear = this.Year % 100;
            int month = this.Month;
            int day = this.Day;
            switch (name)
            {
                case "year":
                    year = partValue;
                    break;
                case "upperYear":
                    upperYear = partValue;
                    // Halves are held to 0-99 so the D2 formatting yields exactly two digits for
                    // each.
                    if (upperYear < 0 || upperYear > 99)
                    {
                        return new ValidateResult(Properties.Resources.InvalidCharacterOrFormat);
                    }
                    year = int.Parse(string.Format("{0:D2}{1:D2}", upperYear, lowerYear));
                    break;
                case "lowerYear":
                    lowerYear = partValue;
                    if (lowerYear < 0 || lowerYear > 99)
                    {
                        return new ValidateResult(Properties.Resources.InvalidCharacterOrFormat);
                    }
                    year = int.Parse(string.Format("{0:D2}{1:D2}", upperYear, lowerYear));
                    break;
                case "month":
                    month = partValue;
                    break;
                case "day":
                    day = partValue;
                    break;
            }
            try
            {
                // The DateTime constructor throws ArgumentOutOfRangeException for month 13, a day
                // past the end of the month or year 0; the catch reports these as a format error.
                DateTime tmpDateTime = new DateTime(year, month, day);
                if (tmpDateTime < GetMinDate(SourceElementType.DynamicLimitation))
                {
                    return new ValidateResult(Properties.Resources.TooSmallerThanMinimum);
                }
                if (tmpDateTime > GetMaxDate(SourceElementType.DynamicLimitation))
                {
                    return new ValidateResult(Properties.Resources.TooLargerThanMaximum);
                }
                DateTime = tmpDateTime;
                Value = tmpDateTime.ToString(DateTimeFormat);
                // Only when the rebuilt Value validates are the part attributes rewritten from
                // dateTime, so Year, its two halves, Month, Day and DayOfWeek agree with the new
                // date.
                if (!Validate(this.Value, SourceElementType.DynamicLimitation).IsError)
                {
                    this.SetPartialValues();
                }
            }
            catch (ArgumentOutOfRangeException)
            {
                return new ValidateResult(Properties.Resources.InvalidCharacterOrFormat);
            }
            return new ValidateResult();
        }

        protected override void SetPartialValues()
        {
            if (string.IsNullOrEmpty(Value))
            {
                return;
            }
            this.Year = dateTime.Year;
            this.Month = dateTime.Month;
            this.Day = dateTime.Day;
            this.DayOfWeek = dateTime.DayOfWeek.ToString().Substring(0, 3).ToUpper();
        }

        public override string GetDisplayValue()
        {
            return dateTime.ToString(DateTimeFormat);
        }

        public bool IsShowDay
        {
            get
            {
                // bool.Parse accepts only 'true' or 'false' in any case and throws on a missing
                // attribute; the setter always writes lower case.
                return bool.Parse(this.DynamicLimitationElement.GetAttribute("showDay"));
            }
            set
            {
                this.DynamicLimitationElement.SetAttribute("showDay", value.ToString().ToLower());
            }
        }
        public string DateTimeFormat
        {
            get 
            {
                string format = "yyyy-MM";
                if (IsShowDay)
                {
                    format += "-dd";
                }
                return format;
            }
        }

        /// <summary>
        /// Reads limit attributes written as year-month-day with hyphens; parts need no zero
        /// padding, but anything other than three parts throws ApplicationException, even when days
        /// are hidden.
        /// </summary>
        private DateTime getDateTimeFromHyphenatedDateTime(string value)
        {
            string[] dateTimeValue = value.Split('-');
            if (dateTimeValue.Length != 3)
            {
                throw new ApplicationException();
            }
            return new DateTime(int.Parse(dateTimeValue[0]), int.Parse(dateTimeValue[1]), int.Parse(dateTimeValue[2]));
        }

        public DateTime GetMinDate(SourceElementType sourceElementType)
        {
            return getDateTimeFromHyphenatedDateTime(this.GetLimitationSourceElement(sourceElementType).GetAttribute("minDate"));
        }

        public DateTime GetMaxDate(SourceElementType sourceElementType)
        {
            return getDateTimeFromHyphenatedDateTime(this.GetLimitationSourceElement(sourceElementType).GetAttribute("maxDate"));
        }

        public int Year
        {
            get
            {
                return int.Parse(this.ValueElement.GetAttribute("year"));
            }
            set
            {
                // The year is stored padded to four digits, so 987 becomes '0987', and the halves
                // are refreshed from it as '09' and '87'.
                this.ValueElement.SetAttribute("year", value.ToString().PadLeft(4, '0'));
                UpperYear = Year / 100;
                LowerYear = Year % 100;
            }
        }

        public int UpperYear
        {
            get
            {
                return int.Parse(this.ValueElement.GetAttribute("upperYear"));
            }
            set
            {
                this.ValueElement.SetAttribute("upperYear", value.ToString().PadLeft(2, '0'));
            }
        }

        public int LowerYear
        {
            get
            {
                return int.Parse(this.ValueElement.GetAttribute("lowerYear"));
            }
            set
            {
                this.ValueElement.SetAttribute("lowerYear", value.ToString().PadLeft(2, '0'));
            }
        }

        public int Month
        {
            get
            {
                return int.Parse(this.ValueElement.GetAttribute("month"));
            }
            set
            {
                this.ValueElement.SetAttribute("month", value.ToString().PadLeft(2, '0'));
            }
        }

        public int Day
        {
            get
            {
                // With days hidden the stored day attribute is ignored and 1 is returned, so dates
                // rebuilt from parts fall on the first of the month.
                if (!this.IsShowDay)
                {
                    return 1;
                }
                return int.Parse(this.ValueElement.GetAttribute("day"));
            }
            set
            {
                this.ValueElement.SetAttribute("day", value.ToString().PadLeft(2, '0'));
            }
        }

        public string DayOfWeek
        {
            get
            {
                return this.ValueElement.GetAttribute("dayOfTheWeek");
            }
            set
            {
                this.ValueElement.SetAttribute("dayOfTheWeek", value);
            }
        }

        public override int MaxLength
        {
            get 
            {
                return MaxDisplayLength;
            }
        }

        public override int MaxDisplayLength
        {
            get
            {
                return 20;
            }
        }

        protected override string GetIndividualToolTipText(bool forBatch)
        {
            DateTime min = GetMinDate(SourceElementType.DynamicLimitation);
            DateTime max = GetMaxDate(SourceElementType.DynamicLimitation);
            // A grid ancestor of the value element, or a batch request, switches the tooltip to
            // hyphenated year-month-day order.
            bool inBatch = forBatch || this.ValueElement.SelectSingleNode(string.Format("ancestor::*[@{0}='{1}']", "controlType", "grid")) != null;
            string format;
            if (inBatch)
            {
                format = "{0} : {1}-{2}{3} - {4}-{5}{6}";
            }
            else
            {
                // Otherwise a document whose root lang is 'jp' shows year/month/day; any other
                // language gets month, day, then year through the argument order {2}{3}/{1}.
                format = this.ValueElement.OwnerDocument.DocumentElement.GetAttribute("lang") == "jp" ? "{0} : {1}/{2}{3} - {4}/{5}{6}" : "{0} : {2}{3}/{1} - {5}{6}/{4}";
            }
            char dayDelimiter = inBatch ? '-' : '/';
            return string.Format(format, 
                Properties.Resources.ToolTipRange, 
                min.Year.ToString("D4"), 
                min.Month.ToString("D2"), 
                IsShowDay ? dayDelimiter + min.Day.ToString("D2") : string.Empty, 
                max.Year.ToString("D4"), 
                max.Month.ToString("D2"), 
                IsShowDay ? dayDelimiter + max.Day.ToString("D2") : string.Empty);
        }

        public override int CompareTo(object other)
        {
            // The other object must be a DateEvaluator; any other type makes the cast throw.
            return DateTime.CompareTo(((DateEvaluator)other).DateTime);
        }

        public override string GetMinControlValue()
        {
            return GetMinDate(SourceElementType.DynamicLimitation).ToString(DateTimeFormat);
        }

        public override string GetMaxControlValue()
        {
            return GetMaxDate(SourceElementType.DynamicLimitation).ToString(DateTimeFormat);
        }

        public override string GetCalculatedControlValue(string baseValue, int delta)
        {
            // Validation may assign DateTime, so the current date is kept and restored on every
            // path after the first check, leaving the control's date unchanged by this
            // computation.
            DateTime current = dateTime;
            if (Validate(baseValue).IsError)
            {
                return null;
            }
            string result;
            try
            {
                DateTime value = DateTime.ParseExact(baseValue, DateTimeFormat, null);
                // The step is in days when days are shown and in months otherwise, so delta -1
                // with days hidden moves back one month; stepping outside the DateTime range
                // throws and yields null.
                value = IsShowDay ? value.AddDays(delta) : value.AddMonths(delta);
                result = value.ToString(DateTimeFormat);
            }
            catch
            {
                DateTime = current;
                return null;
            }
            // The stepped value must itself validate, so a step that passes beyond the limits also
            // yields null.
            bool isError = Validate(result).IsError;
            DateTime = current;
            return isError ? null : result;
        }
    }
}
