/*
 * Abstract entry point for SDK calls. Instance picks an implementation on first use from
 * UpdateParmsData.isUseSDK and the platform, then caches it. Reset clears the cache so the flag
 * and the platform are read again on the next access. Callers send a method name and an optional
 * JSON string, and results come back either as the return value of SDKCallWithReturn or through
 * JhSDKCallback.
 */
namespace Soldevio.SDK
{
    using UnityEngine;
    using Resource;
    using LitJson;

    public abstract class JhSDKInterface
    {
        /// <summary>
        /// 单例
        /// </summary>
        private static JhSDKInterface m_instance;
        public static JhSDKInterface Instance 
        {
            get 
            {
				if (null == m_instance) 
				{
                    // With the SDK, Android talks to the activity and iOS gets a stub. Without it,
                    // login, logout, exit and buying are answered locally and other methods fall
                    // through to those same classes. Every other platform gets the PC version in
                    // both branches.
                    if (UpdateParmsData.isUseSDK)
                    {
                        switch (Application.platform)
                        {
                            case RuntimePlatform.Android:
                                m_instance = new SDKInterfaceAndroid ();
                                break;
                            case RuntimePlatform.IPhonePlayer:
                                m_instance = new SDKInterfaceIOS ();
                                break;
                            default:
                                m_instance = new SDKInterfacePc();
                                break;
                        }
                    }
                    else
                    {
						switch (Application.platform)
						{
						case RuntimePlatform.Android:
							m_instance = new SDKIfAndroidWithoutSdk ();
							break;
						case RuntimePlatform.IPhonePlayer:
							m_instance = new SDKIfIOSWithoutSdk ();
							break;
						default:
							m_instance = new SDKInterfacePc();
							break;
						}
                    }
				}
				return m_instance; 
            }
        }

        /// <summary>
        /// 重置
        /// </summary>
        public static void Reset()
        {
            m_instance = null;
        }

		public abstract void Init();

		/// <summary>
		/// 基类构造函数
		/// </summary>
		protected JhSDKInterface(){
		}

		/// <summary>
		/// 调用SDK(指定方法名及数据结果)
		/// </summary>
		/// <param name="method">SDK方法名</param>
		/// <param name="strJson">参数</param>
		public abstract void SDKCall(string method, string strJson = null);

		/// <summary>
		/// 调用SDK(指定方法名，有返回值).
		/// </summary>
		/// <param name="method">SDK方法名</param>
		/// <param name="strJson">参数.</param>
		public abstract string SDKCallWithReturn(string method, string strJson = null);
    } 

}
