/*
 * Protobuf-net message holding dicMerge, a map from a string key to a MergeBundleConfigBVo. The
 * extension object keeps any fields that the type does not declare.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace Resource
{
	[ProtoContract (Name = "MergeResConfigB")]
	[System.Serializable]
	public class MergeResConfigB : IExtensible
	{
		private IExtension extensionObject;

		[ProtoMember (1, IsRequired = true, Name = @"dicMerge", DataFormat = DataFormat.Default)]
		public Dictionary<string, MergeBundleConfigBVo> dicMerge = new Dictionary<string, MergeBundleConfigBVo> ();

		public MergeResConfigB ()
		{
		}

		IExtension IExtensible.GetExtensionObject (bool createIfMissing)
		{
			return Extensible.GetExtensionObject (ref this.extensionObject, createIfMissing);
		}
	}
}
