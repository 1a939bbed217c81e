/*
 * Holds an IPv6 prefix length as an integer value on top of IntEvaluator, and mirrors it into an
 * "address" attribute plus eight "addressSection" attributes as a mask. GetIpAddressBytes turns
 * the bit count into a 16-byte mask. SetPartialValues formats that mask with
 * IpV6AddressEvaluator's helpers. Setting "address" goes the other way: a mask text is accepted
 * only if its set bits form one unbroken run from the left, and it is stored as that run's length.
 */
using System.Linq;
using System.Text;
using System.Xml;

namespace XMAT.CommandProcessors
{
    using BitCountT = System.Int32;
    class IpV6SubnetMaskEvaluator : IntEvaluator
    {
        public override void Initialize()
        {
            // With no default value, the value starts at the dynamic limitation's maximum. The
            // status is then forced back to NotSet, so this starting value does not count as set.
            this.SetValue(this.HasDefaultValue ? this.DefaultValue : this.GetMaxValue(SourceElementType.DynamicLimitation).ToString());
            this.Status = ControlStatus.NotSet;
        }

        /// <summary>
        /// サブネットマスクビットから、ビットを立てたIPアドレスのバイト配列を作成して返す
        /// </summary>
        /// <param name="subnetMaskBit">サブネットマスクビットの値</param>
        /// <returns>ビットを立てたIPアドレスのバイト配列</returns>
        public static byte[] GetIpAddressBytes(BitCountT subnetMaskBit)
        {
            var ipAddressBytes = new byte[2 * IpV6AddressEvaluator.SECTION_COUNT];
            for (var bitIndex = 0; bitIndex < subnetMaskBit; ++bitIndex)
            {
                ipAddressBytes[bitIndex / 8] |= (byte)(1 << (7 - bitIndex % 8));
            }
            return ipAddressBytes;
        }

        public IpV6SubnetMaskEvaluator(XmlElement controlElement, XmlElement valueElement, XmlElement dynamicLimitationElement)
            : base(controlElement, valueElement, dynamicLimitationElement)
        {
        }

        /// <summary>
        /// Maps a zero-based index to the one-based "addressSection" attribute, as in
        /// IpV6AddressEvaluator.
        /// </summary>
        private string this[int sectionIndex]
        {
            get
            {
                return this.ValueElement.GetAttribute(string.Format("addressSection{0}", sectionIndex + 1));
            }
            set
            {
                this.ValueElement.SetAttribute(string.Format("addressSection{0}", sectionIndex + 1), value);
            }
        }

        #region Setアトリビュート
        public override ValidateResult SetAttribute(string name, string value)
        {
            switch (name)
            {
                case "address":
                    var bytes = Util.IpV6AddressConverter.ToBytes(value);
                    if (bytes == null) { return new ValidateResult(XMAT.Properties.Resources.InvalidValue); }
                    var bitStringBuilder = new StringBuilder();
                    // Each byte becomes eight '0'/'1' characters, most significant bit first,
                    // giving a 128-character bit string.
                    bytes.ToList().ForEach(b => bitStringBuilder.Append(System.Convert.ToString(b, 2).PadLeft(8, '0')));
                    var maskString = bitStringBuilder.ToString();
                    var firstZeroBitIndex = maskString.IndexOf('0');
                    var lastOneBitIndex = maskString.LastIndexOf('1');
                    // A valid mask has no '0' before its last '1'. For example, ffff:ff00:: has
                    // its first zero at 24 and last one at 23, so it is accepted. ff00:ff00:: has
                    // its first zero at 8 and last one at 23, so it is rejected.
                    if (firstZeroBitIndex != -1 && firstZeroBitIndex < lastOneBitIndex) { return new ValidateResult(XMAT.Properties.Resources.InvalidValue); }
                    // The prefix length is the last '1' position plus one, so ffff:ff00:: becomes
                    // 24 and "::" (no '1') becomes 0. The value then goes through SetValue, so the
                    // integer range checks still apply.
                    return this.SetValue((lastOneBitIndex == -1 ? 0 : lastOneBitIndex + 1).ToString());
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
        /// Stores the full, unabbreviated mask text that SetPartialValues derives from the bit
        /// count.
        /// </summary>
        private string address
        {
            get
            {
                return this.ValueElement.GetAttribute("address");
            }
            set
            {
                this.ValueElement.SetAttribute("address", value);
            }
        }

        /// <summary>
        /// A value that is not an integer leaves "address" and the section attributes unchanged.
        /// For 64, the address becomes "ffff:ffff:ffff:ffff:0000:0000:0000:0000" and sections 1–4
        /// become "ffff".
        /// </summary>
        protected override void SetPartialValues()
        {
            BitCountT subnetMaskBit;
            if (!int.TryParse(this.Value, out subnetMaskBit)) { return; }
            var bytes = GetIpAddressBytes(subnetMaskBit);

            this.address = IpV6AddressEvaluator.GetNonAbbrAddressStringFromBytes(bytes);

            var sections = IpV6AddressEvaluator.GetSections(bytes);
            for (var sectionIndex = 0; sectionIndex < sections.Length; sectionIndex++)
            {
                this[sectionIndex] = sections[sectionIndex].ToString("x4");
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
            get { return 3; /* subnetMask is 0-128 */ }
        }
        #endregion

    }
}
