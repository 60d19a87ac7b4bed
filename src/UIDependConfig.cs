/// <summary>
/// protobuf-net contracts for a UI dependency table that maps a string key to a list of
/// UIDepInfoConfigVo entries, each holding a path, an integer resource type and a resource path.
/// Both classes implement IExtensible so that fields this contract does not define are kept in
/// extensionObject rather than lost.
/// </summary>
[System.Serializable]
[global::ProtoBuf.ProtoContract(Name=@"UIDependConfig")]
public class UIDependConfig : global::ProtoBuf.IExtensible
{

		public UIDependConfig() {}
	/// <summary>
	/// Field 1; the dictionary starts empty, so a new instance never has dicUI null.
	/// </summary>
	[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"dicUI", DataFormat = global::ProtoBuf.DataFormat.Default)]
	public System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<UIDepInfoConfigVo>> dicUI = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<UIDepInfoConfigVo>>();

	private global::ProtoBuf.IExtension extensionObject;
	/// <summary>
	/// Explicit IExtensible member: protobuf-net keeps unknown fields in extensionObject, creating
	/// it on demand when createIfMissing is true.
	/// </summary>
	global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
	{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
}

/// <summary>
/// One dependency entry; all three fields are marked required.
/// </summary>
[System.Serializable]
[global::ProtoBuf.ProtoContract(Name=@"UIDepInfoConfigVo")]
public class UIDepInfoConfigVo : global::ProtoBuf.IExtensible
{

		public UIDepInfoConfigVo() {}
		
	[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"strPath", DataFormat = global::ProtoBuf.DataFormat.Default)]
	public string strPath;
	/// <summary>
	/// TwosComplement encodes intResType as a plain varint, so negative values take ten bytes on
	/// the wire.
	/// </summary>
	[global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"intResType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
	public int intResType;
	[global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"strResPath", DataFormat = global::ProtoBuf.DataFormat.Default)]
	public string strResPath;

	private global::ProtoBuf.IExtension extensionObject;
	global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
	{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
}
