namespace Dalmedex.NX
{
    using UnityEngine;
    using Soldevio.SDK;

/// <summary>
/// Registered as "SDK"; registering it creates the SDK bridge and the callback object.
/// </summary>
public class SDKProxy : BaseProxy
{
    private JhSDKInterface m_sdkInterface;
    private JhSDKCallback m_sdkCallback;

    public SDKProxy() : base("SDK") { }

    protected override void OnRegister()
    {
        base.OnRegister();
        m_sdkInterface = JhSDKInterface.Instance;
        // Creating the callback here makes the "SoltedorSDK" object exist before any native message
        // arrives.
        m_sdkCallback = JhSDKCallback.Instance;
    }

    protected override void OnUnRegister()
    {
        base.OnUnRegister();

    }
}
}
