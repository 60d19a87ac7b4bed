/*
 * Protobuf-net message mapping each string key in dicResModules to a list of UpdateFileInfo
 * entries. The extension object keeps any fields that the type does not declare.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace Resource
{
	/// <summary>
	/// 动态下载需要的内容
	/// </summary>
	[ProtoContract (Name = "DynLoadConfigData")]
	[System.Serializable]
	public class DynLoadConfigData : IExtensible
	{
		private IExtension extensionObject;

		[ProtoMember (1, IsRequired = true, Name = "dicResModules", DataFormat = DataFormat.Default)]
		public Dictionary<string, List<UpdateFileInfo>> dicResModules = new Dictionary<string, List<UpdateFileInfo>> ();
	
		IExtension IExtensible.GetExtensionObject (bool createIfMissing)
		{
			return Extensible.GetExtensionObject (ref this.extensionObject, createIfMissing);
		}
	}
}
