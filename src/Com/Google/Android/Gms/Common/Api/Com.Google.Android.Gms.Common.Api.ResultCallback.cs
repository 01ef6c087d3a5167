using Com.Google.Android.Gms.Common.Api;
namespace Com.Google.Android.Gms.Common.Api {
    /// <summary>
    /// <para>A callback interface for receiving the Result of a pending result when it is ready.</para>
    /// </summary>
    /// <java-name>
    /// com/google/android/gms/common/api/ResultCallback
    /// </java-name>
    public interface ResultCallback<R> where R : global::Com.Google.Android.Gms.Common.Api.Result
     {
        /// <summary>
        /// <para>Called when the common.api.Result has become available.</para>
        /// </summary>
        /// <java-name>
        /// onResult
        /// </java-name>
        void onResult(R arg_Result_1);
    }
}
