/*
 * Stores and checks one IPv6 address value in the value XML element, and mirrors it into eight
 * read-only "addressSection1"–"addressSection8" attributes. Validate and SetPartialValues both
 * parse text with Util.IpV6AddressConverter, and SetPartialValues writes each 16-bit section back
 * as four lower-case hex digits. The static helpers turn a 16-byte address into sections or a
 * full, unabbreviated string. IpV6SubnetMaskEvaluator uses them for its own section attributes.
 * CalcNetworkAddressBytes combines an address with a prefix mask from that class.
 * GetCalculatedControlValue steps the address up or down one unit at a time, carrying across
 * sections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace XMAT.CommandProcessors
{
    internal class IpV6AddressEvaluator : Evaluator
    {
        #region 定数
        public const int SECTION_COUNT = 8;
        /// <summary>
        /// The longest text form is eight four-digit hex sections joined by seven colons: 8 × 4 + 7
        /// = 39.
        /// </summary>
        public const int MAX_DISPLAY_LENGTH = 39;
        #endregion // 定数

        #region 静的メソッド
        /// <summary>
        /// Packs each pair of bytes big-endian into one section, so the input must hold at least 16
        /// bytes.
        /// </summary>
        public static ushort[] GetSections(byte[] bytes)
        {
            var sections = new ushort[SECTION_COUNT];
            for (var index = 0; index < SECTION_COUNT; index++)
            {
                // For example, bytes 0x20, 0x01 at positions 0 and 1 give section 0 = 0x2001.
                sections[index] = (ushort)(bytes[index * 2] << 8 | bytes[index * 2 + 1]);
            }

            return sections;
        }


        /// <summary>
        /// バイト配列IPを、':'区切りの文字列表記で返す
        /// </summary>
        /// <param name="bytes">IPアドレスを表すバイト配列</param>
        /// <returns>':'区切りのIPアドレス表記</returns>
        public static string GetNonAbbrAddressStringFromBytes(byte[] bytes)
        {
            // Every section is padded to four digits and none is dropped, so the result is always
            // 39 characters, e.g. "2001:0db8:0000:0000:0000:0000:0000:0001".
            var sectionStringList = new List<string>();
            GetSections(bytes).ToList().ForEach(b => sectionStringList.Add(b.ToString("x4")));

            return string.Join(":", sectionStringList);
        }
        #endregion // 静的メソッド

        #region プロパティ
        /// <summary>
        /// Maps a zero-based index to the one-based attribute name, so index 0 reads and writes
        /// "addressSection1".
        /// </summary>
        private string this[int sectionIndex]
        {
            get 
            { 
                return this.ValueElement.GetAttribute(
                    string.Format("addressSection{0}", sectionIndex + 1)); 
            }
            set 
            { 
                this.ValueElement.SetAttribute(
                    string.Format("addressSection{0}", sectionIndex + 1), value); 
            }
        }
        #endregion // プロパティ

        #region コンストラクタ
        public IpV6AddressEvaluator(XmlElement controlElement, XmlElement valueElement, XmlElement dynamicLimitationElement)
            : base(controlElement, valueElement, dynamicLimitationElement)
        {
        }
        #endregion // コンストラクタ

        /// <summary>
        /// The section attributes are emptied before base.Initialize, so no sections from an
        /// earlier value remain.
        /// </summary>
        public override void Initialize()
        {
            this.clearSections();
            base.Initialize();
        }

        private void clearSections()
        {
            for (int sectionIndex = 0; sectionIndex < SECTION_COUNT; sectionIndex++)
            {
                this[sectionIndex] = string.Empty;
            }
        }

        #region 値の変更
        /// <summary>
        /// An empty value passes only when the control may be omitted. Otherwise the text must
        /// parse into sections, or it is rejected as bad characters or format.
        /// </summary>
        protected override ValidateResult Validate(string value, SourceElementType sourceElementType)
        {
            if (string.IsNullOrEmpty(value)) 
            {
                return this.IsOmissible ? new ValidateResult() : new ValidateResult(XMAT.Properties.Resources.NotOmissible); 
            }
            if (Util.IpV6AddressConverter.ToSections(value) == null)
            {
                return new ValidateResult(XMAT.Properties.Resources.InvalidCharacterOrFormat); }
            return new ValidateResult();
        }
        #endregion // 値の変更

        #region Setアトリビュート
        /// <summary>
        /// The section attributes are derived from Value by SetPartialValues, so direct writes to
        /// them are refused as read-only.
        /// </summary>
        public override ValidateResult SetAttribute(string name, string value)
        {
            switch (name)
            {
                case "addressSection1":
                case "addressSection2":
                case "addressSection3":
                case "addressSection4":
                case "addressSection5":
                case "addressSection6":
                case "addressSection7":
                case "addressSection8":
                    return new ValidateResult(XMAT.Properties.Resources.ReadOnly);
                default:
                    return base.SetAttribute(name, value);
            }
        }

        /// <summary>
        /// Clears first, so an empty or unparsable Value leaves all eight section attributes empty
        /// instead of stale.
        /// </summary>
        protected override void SetPartialValues()
        {
            this.clearSections();
            if (string.IsNullOrEmpty(this.Value)) { return; }
            ushort[] addressSections = Util.IpV6AddressConverter.ToSections(this.Value);
            if (addressSections == null) { return; }

            for (int sectionIndex = 0; sectionIndex < SECTION_COUNT; sectionIndex++)
            {
                this[sectionIndex] = addressSections[sectionIndex].ToString("x4");
            }
        }
        #endregion // Setアトリビュート

        #region プロパティ
        public override int MaxLength
        {
            get { return this.MaxDisplayLength; }
        }

        public override int MaxDisplayLength
        {
            get { return IpV6AddressEvaluator.MAX_DISPLAY_LENGTH; }
        }
        #endregion

        #region 静的メソッド
        /// <summary>
        /// IPアドレス文字列とサブネットマスクからネットワークアドレスのバイト配列を計算する
        /// </summary>
        /// <param name="ipString">IPアドレス文字列</param>
        /// <param name="subnetMaskBit">サブネットマスク</param>
        public static byte[] CalcNetworkAddressBytes(string ipString, int subnetMaskBit)
        {
            // The mask has the first subnetMaskBit bits set, and the AND keeps only the network
            // part. For example, 2001:db8::1 with 32 keeps bytes 0–3 (20 01 0d b8) and zeroes the
            // other twelve. ipString must parse, because the result of ToBytes is used directly.
            var subnetMask = IpV6SubnetMaskEvaluator.GetIpAddressBytes(subnetMaskBit);
            var bytes = Util.IpV6AddressConverter.ToBytes(ipString);
            for (var index = 0; index < bytes.Length; ++index)
            {
                bytes[index] &= subnetMask[index];
            }
            return bytes;
        }
        #endregion

        #region ツールチップ
        protected override string GetIndividualToolTipText(bool forBatch)
        {
            return string.Format("{0} : {1} - {2}", XMAT.Properties.Resources.ToolTipRange, this.GetMinControlValue(), this.GetMaxControlValue());
        }
        #endregion

        #region Overrides of Evaluator

        #region Implementation of IComparable
        /// <summary>
        /// Compares byte by byte in network order, so the result follows numeric address order. A
        /// value that does not parse counts as all zeros, the same as "::".
        /// </summary>
        public override int CompareTo(object other)
        {
            var thisBytes = Util.IpV6AddressConverter.ToBytes(this.Value) ?? new byte[2 * SECTION_COUNT];
            var otherBytes = Util.IpV6AddressConverter.ToBytes(((IpV6AddressEvaluator)other).Value) ?? new byte[2 * SECTION_COUNT];
            var compareResult = 0;
            // FirstOrDefault is used only to stop at the first unequal byte. compareResult keeps
            // that byte's comparison, or 0 when all 16 bytes match.
            Enumerable.Range(0, thisBytes.Length).FirstOrDefault(byteIndex =>
            {
                compareResult = thisBytes[byteIndex].CompareTo(otherBytes[byteIndex]);
                return compareResult != 0;
            });
            return compareResult;
        }
        #endregion // Implementation of IComparable

        /// <summary>
        /// Text the converter cannot handle is returned unchanged, so normalizing never loses the
        /// raw input.
        /// </summary>
        public override string GetNormalizedValue(string rawValue)
        {
            return Util.IpV6AddressConverter.ToString(rawValue) ?? rawValue;
        }

        public override string GetMinControlValue()
        {
            return "::";
        }

        public override string GetMaxControlValue()
        {
            return "ffff:ffff:ffff:ffff:ffff:ffff:ffff:ffff";
        }

        /// <summary>
        /// Returns null when baseValue does not parse or the stepped result fails Validate.
        /// </summary>
        public override string GetCalculatedControlValue(string baseValue, int delta)
        {
            // base値が正当な値かどうかチェック
            var sections = Util.IpV6AddressConverter.ToSections(baseValue);
            if (sections == null) { return null; }

            // Each pass adds or removes exactly one unit at the lowest section, so the loop runs
            // |delta| times and delta 0 returns the normalized base value.
            foreach (var nrOfOperation in Enumerable.Range(0, Math.Abs(delta)))
            {
                // Walks from the last section (index 7) toward the first, like carrying digits in
                // a base-65536 number.
                foreach (var sectionIndex in Enumerable.Range(0, SECTION_COUNT).Reverse())
                {
                    if (delta >= 0)
                    {
                        // An increment skips full sections, bumps the first lower one, and zeroes
                        // everything after it. For example, ::ffff + 1 gives sections
                        // 0,0,0,0,0,0,1,0. At ffff:…:ffff no section can grow, so the value stays
                        // at the maximum.
                        if (sections[sectionIndex] == 0xffff) { continue; }
                        ++sections[sectionIndex];
                        for (var resetSectionIndex = sectionIndex + 1; resetSectionIndex < SECTION_COUNT; ++resetSectionIndex)
                        {
                            sections[resetSectionIndex] = 0;
                        }
                        break;
                    }
                    // A decrement mirrors this: zero sections are skipped, the first nonzero one
                    // is lowered, and the later ones become ffff. For example, ::1:0 − 1 gives
                    // ::ffff. At "::" nothing changes.
                    if (sections[sectionIndex] == 0) { continue; }
                    --sections[sectionIndex];
                    for (var resetSectionIndex = sectionIndex + 1; resetSectionIndex < SECTION_COUNT; ++resetSectionIndex)
                    {
                        sections[resetSectionIndex] = 0xffff;
                    }
                    break;
                }
            }

            var sectionStrings = new List<string>();
            foreach (var section in sections)
            {
                sectionStrings.Add(section.ToString("x4"));
            }
            // The full hex form is passed back through the converter, so the result comes out in
            // the converter's text form, not the 39-character form.
            var calculatedValue = Util.IpV6AddressConverter.ToString(string.Join(":", sectionStrings));

            // 正当な値かどうか最終チェック
            return (calculatedValue == null || this.Validate(calculatedValue).IsError) ? null : calculatedValue;
        }

        #endregion
    }
}
