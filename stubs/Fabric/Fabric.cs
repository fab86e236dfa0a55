// Stand-in for Fabric (Fabric.Runtime and Fabric.Crashlytics; no crash reporting here): prints what it is told.
using UnityEngine;

namespace Fabric.Runtime
{
    public static class Fabric
    {
        public static void Initialize()
        {
            Debug.Log("fabric: initialized");
        }
    }
}

namespace Fabric.Crashlytics
{
    public static class Crashlytics
    {
    }
}
