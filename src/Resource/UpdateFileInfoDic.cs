/*
 * Protobuf-net message listing the files for an update. It carries three version strings in fields
 * 1 to 3 and two maps keyed by name, one for resources and one for Lua files, each mapping to an
 * UpdateFileInfo.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace Resource
{
	/// <summary>
	/// 要更新文件路径列表
	/// </summary>
	[ProtoContract (Name = "UpdateFileInfoDic")]
	[System.Serializable]
	public class UpdateFileInfoDic : IExtensible
	{
		[ProtoMember (1, IsRequired = true, Name = "strResVersion", DataFormat = DataFormat.Default)]
		public string strResVersion;

		[ProtoMember (2, IsRequired = true, Name = "strAppVersion", DataFormat = DataFormat.Default)]
		public string strAppVersion;

		[ProtoMember (3, IsRequired = true, Name = "strCodeVersion", DataFormat = DataFormat.Default)]
		public string strCodeVersion;

		private IExtension extensionObject;

		/// <summary>
		/// The maps are initialised empty, so an instance built in code starts with maps that are
		/// ready to use.
		/// </summary>
		[ProtoMember (4, IsRequired = true, Name = "dicResInfo", DataFormat = DataFormat.Default)]
		public Dictionary<string, UpdateFileInfo> dicResInfo = new Dictionary<string, UpdateFileInfo> ();
		[ProtoMember (5, IsRequired = true, Name = "dicLuaInfo", DataFormat = DataFormat.Default)]
		public Dictionary<string, UpdateFileInfo> dicLuaInfo = new Dictionary<string, UpdateFileInfo> ();

		/// <summary>
		/// Returns the protobuf-net extension store, created on demand, which keeps fields that
		/// this type does not declare.
		/// </summary>
		IExtension IExtensible.GetExtensionObject (bool createIfMissing)
		{
			return Extensible.GetExtensionObject (ref this.extensionObject, createIfMissing);
		}
	}
}
