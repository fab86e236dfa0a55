// Stand-in for Firebase's FirebaseApp (namespace Firebase; no Google services here): the dependency check always succeeds.
using System.Threading.Tasks;

namespace Firebase;

public enum DependencyStatus
{
    Available    }

public sealed class FirebaseApp
{
    public static Task<DependencyStatus> CheckAndFixDependenciesAsync()
    {
        return Task.FromResult(DependencyStatus.Available);
    }
}
