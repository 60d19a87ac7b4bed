/*
 * Base class for named proxies kept by AppFacde. The name is fixed at construction, and Register
 * and UnRegister call the virtual OnRegister and OnUnRegister hooks, which do nothing unless a
 * subclass overrides them.
 */
namespace Dalmedex.NX 
{
	/// <summary>
	/// 基类代理，本层只是负责数据
	/// </summary>
	public class BaseProxy
	{
		/// <summary>
		/// 代理名
		/// </summary>
		private string m_strProxyName;

		public BaseProxy (string name)
		{
			m_strProxyName = name;
		}

		public string proxyName
		{
			get
			{
				return m_strProxyName;
			}
		}

		#region 接口

		/// <summary>
		///	注册
		/// </summary>
		public void Register ()
		{
			OnRegister ();
		}

		/// <summary>
		/// 注销
		/// </summary>
		public void UnRegister ()
		{
			OnUnRegister ();
		}
		#endregion

		#region 重写

		protected virtual void OnRegister ()
		{
		}

		protected virtual void OnUnRegister ()
		{
		}

		#endregion
	}
}
