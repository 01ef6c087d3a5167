// Stand-in for the sign-in service's Android bindings: the four binding types that src/Com names
// but does not hold. Types only; nothing on this machine calls into Android.
namespace Com.Google.Android.Gms.Common.Api
{
    public class Status { }
    public class PendingResult<R> { }
    public class GoogleApiClient { }
}

namespace Com.Google.Android.Gms.Games.Stats
{
    public class Stats_LoadPlayerStatsResultObject { }
}
