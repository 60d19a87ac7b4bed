namespace Resource
{
	/// <summary>
	/// 更新状态，UpdateProcessView 按它显示进度
	/// </summary>
	public enum UpdateState
	{
		Start,
		Connecting,
		StartDownApp,
		DownAppUpdating,
		DownAppEnd,
		Uncompress,
		CheckUpdate,
		Updating,
		End,
	}

	/// <summary>
	/// Whether the device has been seen reachable; the CDN request waits for Enable.
	/// </summary>
	public enum NetworkState
	{
		Disable,
		Enable,
	}

	/// <summary>
	/// Which server set the URLs point at; GetNetworkType returns its int to Lua.
	/// </summary>
	public enum NetworkType
	{
		LAN,
		WAN,
	}

	/// <summary>
	/// Build kind from the version tag; GetVersionType returns its int to Lua.
	/// </summary>
	public enum VersionType
	{
		ReleaseFTP,
		ReleaseCDN,
		CopyRight,
		Stable,
		Debug,
	}
}
