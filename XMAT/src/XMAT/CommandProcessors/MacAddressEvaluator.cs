/*
 * Validates and edits a MAC address held as six two-digit hex octets joined by hyphens, such as
 * "00-1A-2B-3C-4D-5E". Besides the combined Value, each octet is mirrored as an addressOctet1 to
 * addressOctet6 attribute on the value element. SetPartialValue assembles Value once all six
 * octets are present, and SetPartialValues splits Value back into them. The all00Valid and
 * allFFValid flags, read from the control or dynamic limitation element, decide whether the
 * all-zero and all-ones addresses are allowed. Ordering and stepping treat the address as one
 * 48-bit number.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Collections.Generic;

namespace XMAT.CommandProcessors
{
    internal class MacAddressEvaluator : Evaluator
    {
        private const Int32 octetCount = 6;

        public MacAddressEvaluator(XmlElement controlElement, XmlElement valueElement, XmlElement dynamicLimitationElement)
            : base(controlElement, valueElement, dynamicLimitationElement)
        {
        }

        /// <summary>
        /// Clears all six octet attributes before the base initialization.
        /// </summary>
        public override void Initialize()
        {
            for (Int32 i = 0; i < octetCount; i++)
            {
                setAddressOctetAttribute(i, null);
            }
            base.Initialize();
        }

        protected override ValidateResult Validate(String value, SourceElementType sourceElementType)
        {
            if (String.IsNullOrEmpty(value))
            {
                if (base.IsOmissible)
                {
                    return new ValidateResult();
                }
                return new ValidateResult(Properties.Resources.NotOmissible);
            }

            // Uppercased so that lowercase input such as "ff-ff-ff-ff-ff-ff" still matches the
            // all-FF check below.
            value = value.ToUpper();
            Byte[] dumyOctetBytes;
            // Parsed only for its format check; the bytes are discarded.
            ValidateResult validateResult = GetAddressBytes(value, out dumyOctetBytes);
            if (validateResult.IsError)
            {
                return validateResult;
            }
            if (!GetIsAll00Valid(sourceElementType) && (value == "00-00-00-00-00-00"))
            {
                return new ValidateResult(Properties.Resources.MacAddressAll00IsInvalid);
            }
            if (!GetIsAllFFValid(sourceElementType) && (value == "FF-FF-FF-FF-FF-FF"))
            {
                return new ValidateResult(Properties.Resources.MacAddressAllFFIsInvalid);
            }
            
            return new ValidateResult();
        }

        public override ValidateResult SetAttribute(String name, String value)
        {
            switch (name)
            {
                // Setting a flag to true is refused when the control forbids that address, so the
                // dynamic limitation can never allow what the control rejects. The flag is stored
                // as lower-case "true" or "false", which GetIsAll00Valid parses back.
                case "all00Valid":
                    {
                        Boolean isAll00Valid;
                        if (!Boolean.TryParse(value, out isAll00Valid))
                        {
                            return new ValidateResult(Properties.Resources.InvalidCharacterOrFormat);
                        }
                        if (!GetIsAll00Valid(SourceElementType.Control) && isAll00Valid)
                        {
                            return new ValidateResult(Properties.Resources.Process_AttributeCannnotEnsmallThanUI);
                        }
                        DynamicLimitationElement.SetAttribute("all00Valid", isAll00Valid.ToString().ToLower());
                    }
                    break;

                case "allFFValid":
                    {
                        Boolean isAllFFValid;
                        if (!Boolean.TryParse(value, out isAllFFValid))
                        {
                            return new ValidateResult(Properties.Resources.InvalidCharacterOrFormat);
                        }
                        if (!GetIsAllFFValid(SourceElementType.Control) && isAllFFValid)
                        {
                            return new ValidateResult(Properties.Resources.Process_AttributeCannnotEnlargeThanUI);
                        }
                        DynamicLimitationElement.SetAttribute("allFFValid", isAllFFValid.ToString().ToLower());
                    }
                    break;

                case "addressOctet1":
                case "addressOctet2":
                case "addressOctet3":
                case "addressOctet4":
                case "addressOctet5":
                case "addressOctet6":
                    return this.SetPartialValue(name, value);

                default:
                    return base.SetAttribute(name, value);
            }

            // Reached only by the two flag cases, after they have stored their value.
            return new ValidateResult();
        }

        /// <summary>
        /// Splits Value into the six octet attributes as two uppercase hex digits each; an empty
        /// Value clears them, and a malformed one throws ApplicationException.
        /// </summary>
        protected override void SetPartialValues()
        {
            if (String.IsNullOrEmpty(Value))
            {
                for (Int32 i = 0; i < octetCount; i++)
                {
                    setAddressOctetAttribute(i, null);
                }
                return;
            }

            Byte[] octets;
            if (GetAddressBytes(Value, out octets).IsError)
            {
                throw new ApplicationException();
            }

            for (Int32 i = 0; i < octetCount; i++)
            {
                setAddressOctetAttribute(i, octets[i]);
            }
        }

        /// <summary>
        /// Boolean.Parse requires the chosen element's attribute to hold Boolean text, or it
        /// throws.
        /// </summary>
        public Boolean GetIsAll00Valid(SourceElementType sourceElementType)
        {
            return Boolean.Parse(GetLimitationSourceElement(sourceElementType).GetAttribute("all00Valid"));
        }

        public Boolean GetIsAllFFValid(SourceElementType sourceElementType)
        {
            return Boolean.Parse(GetLimitationSourceElement(sourceElementType).GetAttribute("allFFValid"));
        }

        private String getAddressOctetAttributeName(Int32 index)
        {
            // Names are 1-based: index 0 maps to addressOctet1.
            return String.Format("{0}{1}", "addressOctet", index + 1);
        }

        private Byte? getAddressOctetAttribute(Int32 index)
        {
            String attribute = ValueElement.GetAttribute(getAddressOctetAttributeName(index));
            if (String.IsNullOrEmpty(attribute))
            {
                return null;
            }
            // Attributes are parsed as hex, matching the X2 form written by
            // setAddressOctetAttribute.
            return Byte.Parse(attribute, NumberStyles.HexNumber);
        }

        private void setAddressOctetAttribute(Int32 index, Byte? value)
        {
            setAddressOctetAttribute(getAddressOctetAttributeName(index), value);
        }

        private void setAddressOctetAttribute(String name, Byte? value)
        {
            String attributeValue = (value == null ? String.Empty : String.Format("{0:X2}", value));
            ValueElement.SetAttribute(name, attributeValue);
        }

        public static ValidateResult GetAddressBytes(String macAddress, out Byte[] octetBytes)
        {
            octetBytes = null;
            // Requires exactly six hex pairs separated by single hyphens, in either case; e.g.
            // "00-1a-2B-3C-4D-5E" passes, while "001A2B3C4D5E" and "0-1A-2B-3C-4D-5E" fail.
            // octetBytes stays null on any failure.
            Regex regex = new Regex(@"^[0-9A-Fa-f]{2}(-[0-9A-Fa-f]{2}){5}$");
            if (!regex.Match(macAddress).Success)
            {
                return new ValidateResult(Properties.Resources.InvalidCharacterOrFormat);
            }

            List<Byte> octetByteList = new List<Byte>(MacAddressEvaluator.octetCount);
            String[] octetStrings = macAddress.Split('-');
            if (octetStrings.Length != MacAddressEvaluator.octetCount)
            {
                return new ValidateResult(Properties.Resources.InvalidCharacterOrFormat);
            }

            foreach (String octetString in octetStrings)
            {
                Byte octetByte;
                if ((octetString.Length != 2) || (!Byte.TryParse(octetString, NumberStyles.HexNumber, null, out octetByte)))
                {
                    return new ValidateResult(Properties.Resources.InvalidCharacterOrFormat);
                }
                octetByteList.Add(octetByte);
            }
            octetBytes = octetByteList.ToArray();
            return new ValidateResult();
        }

        /// <summary>
        /// Sets one octet by name and, when the other five are already stored, rebuilds the whole
        /// address in Value.
        /// </summary>
        protected ValidateResult SetPartialValue(String name, String value)
        {
            if (!name.StartsWith("addressOctet"))
            {
                return new ValidateResult(Properties.Resources.NoSpecifiedAttribute);
            }

            Byte byteValue;
            // The octet is hex text from 0 to FF; e.g. "a" is accepted and stored as "0A".
            if (!Byte.TryParse(value, NumberStyles.HexNumber, null, out byteValue))
            {
                return new ValidateResult(Properties.Resources.InvalidCharacterOrFormat);
            }

            StringBuilder stringBuilder = new StringBuilder();
            // The name's suffix is the 1-based position, so addressOctet3 replaces index 2 while
            // the other octets come from the stored attributes.
            Int32 index = Int32.Parse(name.Substring("addressOctet".Length));
            for (Int32 i = 0; i < octetCount; i++)
            {
                Byte? octet = (i == index - 1 ? byteValue : getAddressOctetAttribute(i));
                if (octet == null)
                {
                    // A missing octet discards the partial text, and only the single octet is
                    // stored below.
                    stringBuilder = null;
                    break;
                }

                if (i > 0)
                {
                    stringBuilder.Append("-");
                }
                stringBuilder.Append(String.Format("{0:X2}", octet));
            }

            if (stringBuilder != null)
            {
                // Control-level rules reject the address before anything is stored.
                if (!GetIsAll00Valid(SourceElementType.Control) && (stringBuilder.ToString() == "00-00-00-00-00-00"))
                {
                    return new ValidateResult(Properties.Resources.MacAddressAll00IsInvalid);
                }
                if (!GetIsAllFFValid(SourceElementType.Control) && (stringBuilder.ToString() == "FF-FF-FF-FF-FF-FF"))
                {
                    return new ValidateResult(Properties.Resources.MacAddressAllFFIsInvalid);
                }

                // The dynamic-limitation rules are checked after the octet and Value are stored,
                // so a disallowed all-00 or all-FF address is kept and its error is wrapped with a
                // true flag.
                setAddressOctetAttribute(name, byteValue);
                Value = stringBuilder.ToString();

                if (!GetIsAll00Valid(SourceElementType.DynamicLimitation) && (stringBuilder.ToString() == "00-00-00-00-00-00"))
                {
                    return new ValidateResult(new ValidateResult(Properties.Resources.MacAddressAll00IsInvalid), true);
                }
                if (!GetIsAllFFValid(SourceElementType.DynamicLimitation) && (stringBuilder.ToString() == "FF-FF-FF-FF-FF-FF"))
                {
                    return new ValidateResult(new ValidateResult(Properties.Resources.MacAddressAllFFIsInvalid), true);
                }
            }
            else
            {
                setAddressOctetAttribute(name, byteValue);
            }
            return new ValidateResult();
        }

        /// <summary>
        /// Uppercases the base display text so hex digits always show in one case.
        /// </summary>
        public override String GetDisplayValue()
        {
            return base.GetDisplayValue().ToUpper();
        }

        public override Int32 MaxLength
        {
            get { return MaxDisplayLength; }
        }
        public override Int32 MaxDisplayLength
        {
            // Six pairs plus five hyphens make 17 characters.
            get { return 17; }
        }

        /// <summary>
        /// A range hint built from the dynamic flags, e.g. "00-00-00-00-00-01 - FF-FF-FF-FF-FF-FE"
        /// when both extremes are forbidden.
        /// </summary>
        protected override String GetIndividualToolTipText(Boolean forBatch)
        {
            return String.Format("{0} : {1} - {2}",
                Properties.Resources.ToolTipRange,
                (GetIsAll00Valid(SourceElementType.DynamicLimitation) ? "00-00-00-00-00-00" : "00-00-00-00-00-01"),
                (GetIsAllFFValid(SourceElementType.DynamicLimitation) ? "FF-FF-FF-FF-FF-FF" : "FF-FF-FF-FF-FF-FE"));
        }

        /// <summary>
        /// Compares addresses as 48-bit numbers: the six octets are rejoined into twelve hex digits
        /// and parsed, e.g. "00-00-00-00-01-00" becomes 0x100 (256). Both Values must be
        /// well-formed, since a failed parse leaves the byte array null.
        /// </summary>
        public override Int32 CompareTo(Object other)
        {
            Byte[] thisOctetBytes;
            GetAddressBytes(this.Value, out thisOctetBytes);

            Byte[] otherOctetBytes;
            GetAddressBytes(((MacAddressEvaluator)other).Value, out otherOctetBytes);

            UInt64 thisOctetSum = UInt64.Parse(String.Format("{0:X2}{1:X2}{2:X2}{3:X2}{4:X2}{5:X2}",
                thisOctetBytes[0], thisOctetBytes[1], thisOctetBytes[2], thisOctetBytes[3], thisOctetBytes[4], thisOctetBytes[5]),
                NumberStyles.HexNumber);
            UInt64 otherOctetSum = UInt64.Parse(String.Format("{0:X2}{1:X2}{2:X2}{3:X2}{4:X2}{5:X2}",
                otherOctetBytes[0], otherOctetBytes[1], otherOctetBytes[2], otherOctetBytes[3], otherOctetBytes[4], otherOctetBytes[5]),
                NumberStyles.HexNumber);
            return thisOctetSum.CompareTo(otherOctetSum);
        }

        /// <summary>
        /// When all-zero is forbidden, the lowest allowed address is one above it;
        /// GetMaxControlValue mirrors this at the top.
        /// </summary>
        public override String GetMinControlValue()
        {
            return (!this.GetIsAll00Valid(SourceElementType.DynamicLimitation) ? "00-00-00-00-00-01" : "00-00-00-00-00-00");
        }

        public override String GetMaxControlValue()
        {
            return (!this.GetIsAllFFValid(SourceElementType.DynamicLimitation) ? "FF-FF-FF-FF-FF-FE" : "FF-FF-FF-FF-FF-FF");
        }

        /// <summary>
        /// Moves baseValue by delta addresses one step at a time, so the work grows with the size
        /// of delta.
        /// </summary>
        public override String GetCalculatedControlValue(String baseValue, Int32 delta)
        {
            Byte[] octetBytes;
            if (GetAddressBytes(baseValue, out octetBytes).IsError)
            {
                return null;
            }

            foreach (Int32 j in Enumerable.Range(0, Math.Abs(delta)))
            {
                // Each step scans from the last octet. An increment bumps the rightmost octet
                // below FF and zeroes those after it, e.g. 00-00-00-00-00-FF + 1 becomes
                // 00-00-00-00-01-00; a decrement lowers the rightmost non-zero octet and sets
                // those after it to FF. At all-FF (or all-00 when decrementing) nothing changes.
                foreach (Int32 i in Enumerable.Reverse(Enumerable.Range(0, octetBytes.Length)))
                {
                    if (delta >= 0)
                    {
                        if (octetBytes[i] == 0xff)
                        {
                            continue;
                        }
                        else
                        {
                            octetBytes[i]++;
                            for (Int32 k = i + 1; k < octetBytes.Length; k++)
                            {
                                octetBytes[k] = 0;
                            }
                            break;
                        }
                    }
                    else
                    {
                        if (octetBytes[i] != 0)
                        {
                            octetBytes[i]--;
                            for (Int32 k = i + 1; k < octetBytes.Length; k++)
                            {
                                octetBytes[k] = 0xff;
                            }
                            break;
                        }
                        else
                        {
                            continue;
                        }
                    }
                }
            }

            List<String> octetValues = new List<String>();
            foreach (Byte b in octetBytes)
            {
                octetValues.Add(b.ToString("X2"));
            }
            String result = String.Join("-", octetValues);
            // Validate then rejects a result that lands on a forbidden all-00 or all-FF address.
            if (this.Validate(result).IsError)
            {
                return null;
            }
            return result;
        }
    }
}
