namespace Resource
{
	/// <summary>
	/// 更新状态描述
	/// </summary>
	public class UpdateStateMVo
	{
		/// <summary>
		/// Shared state that the update logic writes and UpdateProcessView polls every other frame.
		/// </summary>
		public UpdateState m_updateState;

		/// <summary>
		/// 需要更新的总大小
		/// </summary>
		public float m_totalUpdateSize;

		/// <summary>
		/// 当前更新大小
		/// </summary>
		public float m_currentUpdateSize;

		/// <summary>
		/// 需要更新的文件总数
		/// </summary>
		public int m_totalUpdateCount;

		/// <summary>
		/// 当前更新的数量
		/// </summary>
		public int m_currentUpdateCount;

		/// <summary>
		/// 需要解压的总大小
		/// </summary>
		public int m_totalUncompressSize;

		/// <summary>
		/// 当前解压的数量
		/// </summary>
		public int m_currentUncompressSize;
	}
}
