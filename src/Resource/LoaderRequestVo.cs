/*
 * One load request made of an asset name, an opaque parms object and a callback. Each constructor
 * fills one callback field and leaves the other null, and only the second constructor makes parms
 * optional.
 */
namespace Resource
{
	/// <summary>
	/// 加载请求
	/// </summary>
	public class LoaderRequestVo
	{
		public string strAssetName;
		public ResourceCallback onAssetsCall;
		public AssetBundleLoader.OnLoaderLoaded onLoaderCall;
		public object parms;

		public LoaderRequestVo(string strName, ResourceCallback onCall, object parms)
		{
			this.strAssetName = strName;
			this.parms = parms;
			this.onAssetsCall = onCall;
		}

		public LoaderRequestVo(string strName, AssetBundleLoader.OnLoaderLoaded onCall, object parms = null)
		{
			this.strAssetName = strName;
			this.parms = parms;
			this.onLoaderCall = onCall;
		}
	}
}
