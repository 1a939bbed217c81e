namespace XMAT.CommandProcessors
{
	/// <summary>
	/// One choice of an IPv4 subnet mask: its prefix length and the label that shows the length
	/// and the dotted mask, e.g. "/24(255.255.255.0)".
	/// </summary>
	public class SubnetMaskOption
	{
		public const string LabelFormat = "/{0}({1}.{2}.{3}.{4})";

		public readonly int MaskBit;

		public readonly string Label;

		public SubnetMaskOption(int maskBit)
		{
			MaskBit = maskBit;

			byte[] bytes = SubnetMaskEvaluator.GetIpAddressBytes(maskBit);
			Label = string.Format(LabelFormat, maskBit, bytes[0], bytes[1], bytes[2], bytes[3]);
		}
	}
}
