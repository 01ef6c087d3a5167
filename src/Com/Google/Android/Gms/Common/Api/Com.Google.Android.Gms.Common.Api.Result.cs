using Com.Google.Android.Gms.Common.Api;
namespace Com.Google.Android.Gms.Common.Api {
    /// <summary>
    /// <para>Represents the final result of invoking an API method.</para>
    /// </summary>
    /// <java-name>
    /// com/google/android/gms/common/api/Result
    /// </java-name>
    public interface Result {
        /// <summary>
        /// <para>Returns the status that the result object represents: either success (common.api.Status#isSuccess() == true) or failure (common.api.Status#isSuccess() == false).</para>
        /// </summary>
        /// <java-name>
        /// getStatus
        /// </java-name>
        global::Com.Google.Android.Gms.Common.Api.Status getStatus();
    }
}
