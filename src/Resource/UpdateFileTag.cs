namespace Resource
{
	/// <summary>
	/// 资源更新文件标志
	/// </summary>
	public class UpdateFileTag
	{
		/// <summary>
		/// 资源在streamAsset下
		/// </summary>
		public const int InStreamPath = 0;

		/// <summary>
		/// 资源在可读写的文件夹下
		/// </summary>
		public const int InLocalPath = 1;

		/// <summary>
		/// 动态加载资源
		/// </summary>
		public const int DynLoad = 2;
	}
}
