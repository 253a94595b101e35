// Stand-in for Mono.Android's Android.Runtime.JniHandleOwnership (no Android runtime here).
namespace Android.Runtime
{
	public enum JniHandleOwnership
	{
		DoNotTransfer = 0,
		TransferLocalRef = 1,
		TransferGlobalRef = 2
	}
}
