using GarnoNo;
using UnityEngine;

// Holds the Tenjin SDK instance and connects it at start. Kept across scene loads.
public class TenjinSDKManager : MonoSingleton<TenjinSDKManager>
{
    [SerializeField] private string apiKey = "YOUR_TENJIN_API_KEY";

    public BaseTenjin BaseTenjin { get; private set; }

    public override void Init()
    {
        base.Init();
        DontDestroyOnLoad(gameObject);
        BaseTenjin = Tenjin.Tenjin.getInstance(apiKey);
        BaseTenjin.Connect();
    }
}
