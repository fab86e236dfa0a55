// Stand-in for Firebase's FirebaseApp (namespace Firebase; no Google services here): the
// dependency check always finds what it needs.
using System.Threading.Tasks;

namespace Firebase
{
    public enum DependencyStatus
    {
        Available,
        UnavailableDisabled,
        UnavailableInvalid,
        UnavilableMissing,
        UnavailablePermission,
        UnavailableUpdaterequired,
        UnavailableUpdating,
        UnavailableOther
    }

    public sealed class FirebaseApp
    {
        /// <summary>
        /// Already complete. A caller's ContinueWith still runs on a thread-pool thread, as with
        /// the real SDK.
        /// </summary>
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync()
        {
            return Task.FromResult(DependencyStatus.Available);
        }
    }
}
