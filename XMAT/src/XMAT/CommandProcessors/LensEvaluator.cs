/*
 * Validates and edits a fixed-width numeric address made of a two-digit mg, a one-digit unit, a
 * two-digit group and a one-digit level. The level is left out when the dynamic limitation sets
 * excludeLevel, so the whole value is six or five digits. The combined string lives in Value, and
 * each field is also mirrored as an attribute on the value element. SetPartialValue builds Value
 * from the fields, and SetPartialValues splits Value back into them. Fixed constants give the
 * control limits, while the current mg bound comes from the dynamic limitation or, for fpc
 * controls, from a pbx data mg element.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace XMAT.CommandProcessors
{
    internal class LensEvaluator : Evaluator
    {
        /// <summary>
        /// True when the control element carries an fpc attribute; then the mg bound and the
        /// validity check read the pbx data mg limitation element instead of the maxMg attribute.
        /// </summary>
        private readonly Boolean isFpcReferring;
        /// <summary>
        /// Each bound is the largest value of its bit field in GetCalculatedControlValue: mg 5
        /// bits, unit 2, group 5 and level 3, so 15 bits in all (0x7fff).
        /// </summary>
        public const SByte MAX_MG = 31;
        public const Byte MAX_UNIT = 3;
        public const Byte MAX_GROUP = 31;
        private const Byte MAX_LEVEL = 7;

        public LensEvaluator(XmlElement controlElement, XmlElement valueElement, XmlElement dynamicLimitationElement)
            : base(controlElement, valueElement, dynamicLimitationElement)
        {
            isFpcReferring = controlElement.HasAttribute("fpc");
        }

        public override void Initialize()
        {
            // Seeds maxMg from the login pbx values' mg max only when it is absent, so GetMaxMg
            // and the tooltip have a value to read later.
            if (!DynamicLimitationElement.HasAttribute("maxMg"))
            {
                XmlElement maxMgElement = (XmlElement)ValuesLoginPbxElement.SelectSingleNode("mg");
                DynamicLimitationElement.SetAttribute("maxMg", maxMgElement.GetAttribute("max"));
            }
            // Clears the field attributes before the base initialization runs.
            Mg = null;
            Unit = null;
            Group = null;
            Level = null;
            base.Initialize();
        }

        protected override ValidateResult Validate(String value, SourceElementType sourceElementType)
        {
            // With fpc, a missing mg limitation element makes every value invalid, an empty one
            // included.
            if (isFpcReferring)
            {
                XmlElement mgElement = GetPbxDataChildLimitationElement("mg");
                if (mgElement == null)
                {
                    return new ValidateResult(Properties.Resources.InvalidFpc);
                }
            }

            if (String.IsNullOrEmpty(value))
            {
                if (IsOmissible)
                {
                    return new ValidateResult();
                }
                return new ValidateResult(Properties.Resources.NotOmissible);
            }

            // Length must equal MaxDisplayLength exactly: six digits with the level, five without;
            // e.g. "0123" is too short.
            if (value.Length < MaxDisplayLength)
            {
                return new ValidateResult(Properties.Resources.TooShorterThanMinimum);
            }
            else if (value.Length > MaxDisplayLength)
            {
                return new ValidateResult(Properties.Resources.TooLongerThanMaximum);
            }

            Int32 iValue;
            // The first parse allows surrounding spaces and the second allows none, so a padded
            // value such as " 01230" gets its own message rather than a format error; neither
            // parse accepts a sign.
            if (!Int32.TryParse(value, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite, null, out iValue))
            {
                return new ValidateResult(Properties.Resources.InvalidCharacterOrFormat);
            }
            else if (!Int32.TryParse(value, NumberStyles.None, null, out iValue))
            {
                return new ValidateResult(Properties.Resources.UnnecessarySpaceIsIncluded);
            }
            else if (iValue == 0 && !All0Valid)
            {
                return new ValidateResult(String.Format(Properties.Resources.LensAll0IsInvalid, (!ExcludeLevel ? "0" : String.Empty)));
            }

            Byte mgValue;
            // Fields are cut at fixed offsets: mg at 0-1, unit at 2, group at 3-4 and level at 5;
            // e.g. "052073" gives mg 5, unit 2, group 7 and level 3.
            if (!Byte.TryParse(value.Substring(0, 2), out mgValue))
            {
                return new ValidateResult(Properties.Resources.InvalidCharacterOrFormat);
            }
            // The constant 31 applies for Control and the dynamic limitation otherwise; a negative
            // bound means none could be found.
            SByte maxMg = GetMaxMg(sourceElementType);
            if (maxMg < 0)
            {
                return new ValidateResult(Properties.Resources.ConfirmSystemData);
            }
            else if (mgValue > maxMg)
            {
                return new ValidateResult(Properties.Resources.LensMgIsTooLargerThanMaximum);
            }

            Byte unitValue;
            if (!Byte.TryParse(value.Substring(2, 1), out unitValue))
            {
                return new ValidateResult(Properties.Resources.InvalidCharacterOrFormat);
            }
            else if (unitValue > MAX_UNIT)
            {
                return new ValidateResult(Properties.Resources.LensUnitIsTooLargerThanMaximum);
            }

            Byte groupValue;
            if (!Byte.TryParse(value.Substring(3, 2), out groupValue))
            {
                return new ValidateResult(Properties.Resources.InvalidCharacterOrFormat);
            }
            else if (groupValue > MAX_GROUP)
            {
                return new ValidateResult(Properties.Resources.LensGroupIsTooLargerThanMaximum);
            }

            // The level is only checked when present; with excludeLevel the value has no sixth
            // character.
            if (!ExcludeLevel)
            {
                Byte levelValue;
                if (!Byte.TryParse(value.Substring(5, 1), out levelValue))
                {
                    return new ValidateResult(Properties.Resources.InvalidCharacterOrFormat);
                }
                else if (levelValue > MaxLevel)
                {
                    return new ValidateResult(Properties.Resources.LensLevelIsTooLargerThanMaximum);
                }
            }

            return new ValidateResult();
        }

        /// <summary>
        /// Field names go to SetPartialValue, the three limitation attributes cannot be changed
        /// through this path, and any other name goes to the base.
        /// </summary>
        public override ValidateResult SetAttribute(String name, String value)
        {
            switch (name)
            {
                case "mg":
                case "unit":
                case "group":
                case "level":
                    return this.SetPartialValue(name, value);

                case "maxMg":
                case "excludeLevel":
                case "all0Valid":
                    return new ValidateResult(Properties.Resources.ReadOnly);

                default:
                    return base.SetAttribute(name, value);
            }
        }

        /// <summary>
        /// Sets one field and, once all required fields are present, rebuilds Value from them.
        /// </summary>
        protected ValidateResult SetPartialValue(String name, String value)
        {
            Byte byteValue;
            // Byte.TryParse limits the input to 0-255 before the field range checks below.
            if (!Byte.TryParse(value, out byteValue))
            {
                return new ValidateResult(Properties.Resources.InvalidCharacterOrFormat);
            }
            switch (name)
            {
                case "mg":
                    // Mg is checked against the control bound 31 here; the dynamic bound is
                    // applied after the field is stored.
                    if (byteValue > GetMaxMg(SourceElementType.Control))
                    {
                        return new ValidateResult(Properties.Resources.LensMgIsTooLargerThanMaximum);
                    }
                    this.Mg = byteValue;
                    break;

                case "unit":
                    if (byteValue > MAX_UNIT)
                    {
                        return new ValidateResult(Properties.Resources.LensUnitIsTooLargerThanMaximum);
                    }
                    this.Unit = byteValue;
                    break;

                case "group":
                    if (byteValue > MAX_GROUP)
                    {
                        return new ValidateResult(Properties.Resources.LensGroupIsTooLargerThanMaximum);
                    }
                    this.Group = byteValue;
                    break;

                case "level":
                    if (byteValue > MaxLevel)
                    {
                        return new ValidateResult(Properties.Resources.LensLevelIsTooLargerThanMaximum);
                    }
                    this.Level = byteValue;
                    break;

                default:
                    break;
            }
            // Value is only rebuilt when every needed field is set, so a partly entered address
            // leaves Value unchanged; e.g. mg 5, unit 2, group 7 and level 3 yield "052073".
            if (this.Mg != null && this.Unit != null && this.Group != null)
            {
                if (ExcludeLevel)
                {
                    this.Value = String.Format("{0:D2}{1:D1}{2:D2}", this.Mg, this.Unit, this.Group);
                }
                else if (this.Level != null)
                {
                    this.Value = String.Format("{0:D2}{1:D1}{2:D2}{3:D1}", this.Mg, this.Unit, this.Group, this.Level);
                }
            }
            // Runs after the field and Value have been stored, so an mg above the dynamic bound is
            // kept and the returned result wraps the error with a true flag; a bound of -1 flags
            // every mg.
            if (this.Mg != null)
            {
                if (this.Mg.Value > GetMaxMg(SourceElementType.DynamicLimitation))
                {
                    return new ValidateResult(new ValidateResult(Properties.Resources.LensMgIsTooLargerThanMaximum), true);
                }
            }
            return new ValidateResult();
        }

        /// <summary>
        /// Splits Value into the field attributes, the inverse of SetPartialValue; Value must
        /// already be well-formed, or ApplicationException is thrown.
        /// </summary>
        protected override void SetPartialValues()
        {
            if (String.IsNullOrEmpty(Value))
            {
                // An empty Value clears all four fields.
                Mg = null;
                Unit = null;
                Group = null;
                Level = null;
                return;
            }

            Byte mg;
            if (!Byte.TryParse(Value.Substring(0, 2), out mg))
            {
                throw new ApplicationException();
            }
            Byte unit;
            if (!Byte.TryParse(Value.Substring(2, 1), out unit))
            {
                throw new ApplicationException();
            }
            Byte group;
            if (!Byte.TryParse(Value.Substring(3, 2), out group))
            {
                throw new ApplicationException();
            }
            
            // With excludeLevel, the level attribute is left as it was.
            if (!ExcludeLevel)
            {
                Byte level;
                if (!Byte.TryParse(Value.Substring(5, 1), out level))
                {
                    throw new ApplicationException();
                }
                this.Level = level;
            }
            this.Mg = mg;
            this.Unit = unit;
            this.Group = group;
        }

        /// <summary>
        /// Control always gets 31. Otherwise the max comes from the pbx data mg element (fpc) or
        /// from the limitation element's maxMg attribute. It stays -1 only when fpc is used and no
        /// mg element exists, while an unparsable attribute yields 0 because TryParse clears its
        /// output.
        /// </summary>
        public SByte GetMaxMg(SourceElementType sourceElementType)
        {
            if (sourceElementType == SourceElementType.Control)
            {
                return MAX_MG;
            }
            else
            {
                SByte max = -1;
                if (isFpcReferring)
                {
                    XmlElement mgElement = GetPbxDataChildLimitationElement("mg");
                    if (mgElement != null)
                    {
                        SByte.TryParse(mgElement.GetAttribute("max"), out max);
                    }
                }
                else
                {
                    SByte.TryParse(GetLimitationSourceElement(sourceElementType).GetAttribute("maxMg"), out max);
                }
                return max;
            }
        }

        /// <summary>
        /// The level bound is 0 when the level is excluded and 7 otherwise.
        /// </summary>
        public Byte MaxLevel
        {
            get { return (Byte)(this.ExcludeLevel ? 0 : MAX_LEVEL); }
        }

        /// <summary>
        /// Read on each access; the attribute must hold Boolean text, or Boolean.Parse throws.
        /// </summary>
        public Boolean ExcludeLevel
        {
            get { return Boolean.Parse(DynamicLimitationElement.GetAttribute("excludeLevel")); }
        }

        public Boolean All0Valid
        {
            get { return Boolean.Parse(DynamicLimitationElement.GetAttribute("all0Valid")); }
        }

        /// <summary>
        /// The field properties are backed by value element attributes, and an empty attribute
        /// reads as null.
        /// </summary>
        public Byte? Mg
        {
            get { return this.GetByteAttribute("mg"); }
            private set { this.SetByteAttribute("mg", value, 2); }
        }

        public Byte? Unit
        {
            get { return this.GetByteAttribute("unit"); }
            private set { this.SetByteAttribute("unit", value, 1); }
        }

        public Byte? Group
        {
            get { return this.GetByteAttribute("group"); }
            private set { this.SetByteAttribute("group", value, 2); }
        }

        public Byte? Level
        {
            get { return this.GetByteAttribute("level"); }
            private set { this.SetByteAttribute("level", value, 1); }
        }

        /// <summary>
        /// Byte.Parse throws if the attribute holds non-numeric text.
        /// </summary>
        private Byte? GetByteAttribute(String attributeName)
        {
            String attribute = this.ValueElement.GetAttribute(attributeName);
            if (String.IsNullOrEmpty(attribute))
            {
                return null;
            }
            return Byte.Parse(attribute);
        }

        /// <summary>
        /// Writes the field zero-padded to digit places (1 or 2; others throw); null writes an
        /// empty attribute, which GetByteAttribute reads back as null. E.g. mg 5 with digit 2
        /// stores "05".
        /// </summary>
        private void SetByteAttribute(String attributeName, Byte? value, Int32 digit)
        {
            String attribute = String.Empty;
            if (value != null)
            {
                switch (digit)
                {
                    case 1:
                        attribute = String.Format("{0:D1}", value);
                        break;

                    case 2:
                        attribute = String.Format("{0:D2}", value);
                        break;

                    default:
                        throw new ApplicationException();
                }
            }
            this.ValueElement.SetAttribute(attributeName, attribute);
        }

        /// <summary>
        /// Builds a range hint such as "MG(00 - 31), Unit(0 - 3), Group(00 - 31), Level(0 - 7)"
        /// after the range label; with fpc and no mg element, the mg max shows as unknown.
        /// </summary>
        protected override String GetIndividualToolTipText(Boolean forBatch)
        {
            List<String> rangeList = new List<String>();
            if (isFpcReferring)
            {
                XmlElement mgElement = GetPbxDataChildLimitationElement("mg");
                if (mgElement == null)
                {
                    rangeList.Add(String.Format("MG(00  - {0})", Properties.Resources.Unknown));
                }
                else
                {
                    rangeList.Add(String.Format("MG(00 - {0:D2})", GetMaxMg(SourceElementType.DynamicLimitation)));
                }
            }
            else
            {
                rangeList.Add(String.Format("MG(00 - {0:D2})", GetMaxMg(SourceElementType.DynamicLimitation)));
            }
            rangeList.Add(String.Format("Unit(0 - {0})", MAX_UNIT));
            rangeList.Add(String.Format("Group(00 - {0:D2})", MAX_GROUP));
            if (!this.ExcludeLevel)
            {
                rangeList.Add(String.Format("Level(0 - {0})", this.MaxLevel));
            }
            return String.Format("{0} : {1}", Properties.Resources.ToolTipRange, String.Join(", ", rangeList.ToArray()));
        }
        public override Int32 MaxLength
        {
            get { return MaxDisplayLength; }
        }

        /// <summary>
        /// Six characters with the level, five without; Validate demands exactly this length.
        /// </summary>
        public override Int32 MaxDisplayLength
        {
            get { return (!this.ExcludeLevel ? 6 : 5); }
        }

        /// <summary>
        /// Fixed-width digit strings compare numerically in field order, e.g. "020000" (20000)
        /// sorts after "013317" (13317); both Values must parse as integers.
        /// </summary>
        public override Int32 CompareTo(Object other)
        {           
            return Int32.Parse(this.Value).CompareTo(Int32.Parse(((LensEvaluator)other).Value));
        }

        /// <summary>
        /// When all-zero is not allowed, the smallest value is the next one up, ending in 1.
        /// </summary>
        public override String GetMinControlValue()
        {
            if (!this.ExcludeLevel)
            {
                return (!this.All0Valid ? "000001" : "000000");
            }
            return (!this.All0Valid ? "00001" : "00000");
        }

        /// <summary>
        /// The largest address under the dynamic mg bound, e.g. with a bound of 31 this gives
        /// "313317" with the level or "31331" without.
        /// </summary>
        public override String GetMaxControlValue()
        {
            String value = String.Format("{0:D2}{1:D1}{2:D2}", GetMaxMg(SourceElementType.DynamicLimitation), LensEvaluator.MAX_UNIT, LensEvaluator.MAX_GROUP);
            return value + (this.ExcludeLevel ? String.Empty : this.MaxLevel.ToString());
        }

        /// <summary>
        /// Steps baseValue by delta addresses and returns null if the input, the step or the result
        /// is invalid.
        /// </summary>
        public override String GetCalculatedControlValue(String baseValue, Int32 delta)
        {
            if (this.Validate(baseValue).IsError)
            {
                return null;
            }
            // Packs the fields into one integer: mg in bits 10-14, unit in 8-9, group in 3-7 and
            // level in 0-2. E.g. "013317" is 1024 + 768 + 248 + 7 = 2047, and adding 1 gives 2048,
            // which unpacks to "020000", so carries pass from level to group to unit to mg.
            Int64 num = (((Int64.Parse(baseValue.Substring(0, 2)) << 10) | (Int64.Parse(baseValue.Substring(2, 1)) << 8)) | (Int64.Parse(baseValue.Substring(3, 2)) << 3));
            if (!this.ExcludeLevel)
            {
                num |= Int64.Parse(baseValue.Substring(5, 1));
            }
            // Without a level, delta is shifted into the group bits, so each step moves one group.
            num += (this.ExcludeLevel ? (delta << 3) : delta);
            // 0x7fff is the largest 15-bit packing; above it or below zero there is no address.
            if ((num < 0L) || (num > 0x7fffL))
            {
                return null;
            }
            String str = String.Format("{0:D2}{1:D1}{2:D2}", num >> 10, (num & 0x300L) >> 8, (num & 0xf8L) >> 3);
            if (!this.ExcludeLevel)
            {
                str = String.Format("{0}{1:D}", str, num & 7L);
            }
            // The final check applies the dynamic limits, such as the mg bound and the all-zero
            // rule, to the result.
            if (this.Validate(str).IsError)
            {
                return null;
            }
            return str;
        }
    }
}
