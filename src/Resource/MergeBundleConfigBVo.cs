/*
 * Protobuf-net record pairing a bundle name (field 1) with an asset name (field 2); both are
 * required, and instances serve as the values of MergeResConfigB.dicMerge.
 */
using ProtoBuf;

namespace Resource
{
	[ProtoContract(Name = "MergeBundleConfigBVo")]
	[System.Serializable]
	public class MergeBundleConfigBVo : IExtensible
	{
		[ProtoMember (1, IsRequired = true, Name = @"strBundle", DataFormat = DataFormat.Default)]
		public string strBundle;
		[ProtoMember(2, IsRequired = true, Name = "strAssetName", DataFormat = DataFormat.Default)]
		public string strAssetName;

		private IExtension extensionObject;

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
		}
	}
}
