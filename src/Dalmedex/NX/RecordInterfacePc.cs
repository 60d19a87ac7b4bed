/*
 * Used on platforms other than Android and iOS: SDKCall does nothing and SDKCallWithReturn always
 * returns "0".
 */
namespace Dalmedex.NX
{
    internal class RecordInterfacePc : RecordInterface
    {
        public RecordInterfacePc()
        {

        }

        public override void SDKCall(string method, string param = null)
        {
        }

        public override string SDKCallWithReturn(string method, string param = null)
        {
            return "0";
        }
    }
}
