/*
 * Ties the Lua runtime's lifetime to this proxy. Registering creates it through LuaManager.New,
 * and unregistering destroys it. OnIntoGame tears down the update progress view.
 */
using LuaInterface;

namespace Dalmedex.NX
{
    public class LuaProxy : BaseProxy
    {
        public LuaProxy() : base("Lua") { }

        protected override void OnRegister()
        {
            base.OnRegister();
            //注册lua
            LuaManager.New();
        }

        protected override void OnUnRegister()
        {
            base.OnUnRegister();
            LuaManager.Destroy();
        }

        public void OnIntoGame()
        {
            //销毁loading界面
            Resource.UpdateProcessView.Destroy();
        }
    }
}
