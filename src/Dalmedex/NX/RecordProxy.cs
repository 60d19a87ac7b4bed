/*
 * Registering reads the three Instance getters. These choose the platform interface and put the
 * RecordCallback and RecordManager components on the "RecordTool" object, after which
 * RecordManager's Start clears old recordings. Unregistering only runs the base.
 */
namespace Dalmedex.NX
{
    using UnityEngine;
    using Soldevio.SDK;

    internal class RecordProxy : BaseProxy
    {
        private RecordInterface _recordInterface;
        private RecordCallback _recordCallback;
        private RecordManager _recordMgr;
        public RecordProxy() : base("Record") { }

        protected override void OnRegister()
        {
            base.OnRegister();
            _recordInterface = RecordInterface.Instance;
            _recordCallback = RecordCallback.Instance;
            _recordMgr = RecordManager.Instance;
        }

        protected override void OnUnRegister()
        {
            base.OnUnRegister();
        }
    }
}
