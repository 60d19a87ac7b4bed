/*
 * A BaseProxy registered as "Loading" that overrides nothing.
 */
namespace Dalmedex.NX
{
    public class LoadingProxy : BaseProxy
    {
        public LoadingProxy() : base("Loading") { }
    }
}
