/*
 * Abstract gateway for native recording calls. Instance selects an implementation per platform on
 * first use and caches it, and Reset clears the cache so the next access selects again. Android
 * calls go to the current activity; iOS and other platforms get implementations that make no
 * native call.
 */
namespace Dalmedex.NX
{
    using UnityEngine;
    using Soldevio.SDK;
    using LitJson;

    public abstract class RecordInterface
    {
        /// <summary>
        /// 单例
        /// </summary>
        private static RecordInterface _instance;
        public static RecordInterface Instance
        {
            get
            {
                if (null == _instance)
                {
                    // Any platform other than Android and iPhone, the editor included, gets the PC
                    // version, whose calls do nothing.
                    switch (Application.platform)
                    {
                        case RuntimePlatform.Android:
                            _instance = new RecordInterfaceAndroid();
                            break;
                        case RuntimePlatform.IPhonePlayer:
                            _instance = new RecordInterfaceIOS();
                            break;
                        default:
                            _instance = new RecordInterfacePc();
                            break;
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// 重置
        /// </summary>
        public static void Reset()
        {
            _instance = null;
        }

        /// <summary>
        /// 基类构造函数
        /// </summary>
        protected RecordInterface(){ }

        /// <summary>
        /// 调用SDK(指定方法名)
        /// </summary>
        /// <param name="method">SDK方法名</param>
        public abstract void SDKCall(string method, string param=null);

		/// <summary>
		/// 调用SDK(指定方法名)
		/// </summary>
		/// <param name="method">SDK方法名</param>
        public abstract string SDKCallWithReturn(string method, string param=null);
    }
}
