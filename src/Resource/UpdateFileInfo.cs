/*
 * Protobuf-net record for one updatable file: its name, md5 and size, plus a location code from
 * UpdateFileTag.
 */
using ProtoBuf;

namespace Resource
{
	/// <summary>
	/// 需要更新的文件格式
	/// </summary>
	[ProtoContract (Name = "UpdateFileInfo")]
	[System.Serializable]
	public class UpdateFileInfo : IExtensible
	{
		[ProtoMember (1, IsRequired = true, Name = "name", DataFormat = DataFormat.Default)]
		public string name;
		[ProtoMember (2, IsRequired = true, Name = "md5", DataFormat = DataFormat.Default)]
		public string md5;
		/// <summary>
		/// 文件大小，其实并没有用
		/// </summary>
		[ProtoMember (3, IsRequired = true, Name = "size", DataFormat = DataFormat.Default)]
		public long size;
		/// <summary>
		/// 资源位置，用于区分更新的资源和StreamingAsset下的，0：local,1：resources;2:DynLoad动态加载资源
		/// </summary>
		[ProtoMember (4, IsRequired = true, Name = "location", DataFormat = DataFormat.ZigZag)]
		public int location = UpdateFileTag.InStreamPath;

		private IExtension extensionObject;

		public UpdateFileInfo (string name, string md5, long size, int location = UpdateFileTag.InStreamPath)
		{
			this.name = name;
			this.md5 = md5;
			this.size = size;
			this.location = location;
		}

		/// <summary>
		/// Parameterless constructor for deserialisation; location keeps its field default of
		/// InStreamPath.
		/// </summary>
		public UpdateFileInfo ()
		{
		}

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
