// Stand-in for Steamworks.NET's CallResult: waits for one API call's result, delivered by SteamAPI.RunCallbacks.
namespace Steamworks
{
    public abstract class CallResult
    {
        internal abstract void Deliver(object result);
    }

    public sealed class CallResult<T> : CallResult
    {
        public delegate void APIDispatchDelegate(T param, bool bIOFailure);

        private APIDispatchDelegate _func;
        private SteamAPICall_t _call;

        public CallResult(APIDispatchDelegate func = null)
        {
            _func = func;
        }

        public static CallResult<T> Create(APIDispatchDelegate func = null) => new CallResult<T>(func);

        // Tracks one call at a time: a new Set replaces the pending one.
        public void Set(SteamAPICall_t hAPICall, APIDispatchDelegate func = null)
        {
            if (func != null)
            {
                _func = func;
            }
            Cancel();
            _call = hAPICall;
            SteamAPI.Listen(hAPICall, this);
        }

        public bool IsActive() => _call.m_SteamAPICall != 0;

        public void Cancel()
        {
            if (IsActive())
            {
                SteamAPI.Forget(_call, this);
                _call = default;
            }
        }

        internal override void Deliver(object result)
        {
            _call = default;
            _func?.Invoke((T)result, false);
        }
    }
}
