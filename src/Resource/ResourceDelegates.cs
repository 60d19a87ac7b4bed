namespace Resource
{
	/// <summary>
	/// Called once when the update flow (UpdateManager.Load) has finished.
	/// </summary>
	public delegate void UpdateFinishCallback();

	/// <summary>
	/// Called by ResourceManager.Load with the loaded asset (the bundle's main asset when no asset
	/// name was given) and the parms passed to Load.
	/// </summary>
	public delegate void ResourceCallback(UnityEngine.Object obj, object parms);
}
