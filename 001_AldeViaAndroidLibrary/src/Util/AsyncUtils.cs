using System;
using System.Threading.Tasks;

namespace AldeVia.AndroidLibrary.Util
{
    /// <summary>
    /// Turns a call that answers through a callback into a Task. The Task ends with the callback's
    /// value, or with the exception when the call itself fails.
    /// </summary>
    public static class AsyncUtils
    {
        public static Task<TResult> AsAsync<T1, TResult>(T1 arg1, Action<T1, Action<TResult>> call)
        {
            return AsAsync<TResult>(done => call(arg1, done));
        }

        public static Task<TResult> AsAsync<T1, T2, TResult>(T1 arg1, T2 arg2, Action<T1, T2, Action<TResult>> call)
        {
            return AsAsync<TResult>(done => call(arg1, arg2, done));
        }

        public static Task<TResult> AsAsync<T1, T2, T3, TResult>(T1 arg1, T2 arg2, T3 arg3, Action<T1, T2, T3, Action<TResult>> call)
        {
            return AsAsync<TResult>(done => call(arg1, arg2, arg3, done));
        }

        private static Task<TResult> AsAsync<TResult>(Action<Action<TResult>> call)
        {
            var completion = new TaskCompletionSource<TResult>();
            try
            {
                call(result => completion.TrySetResult(result));
            }
            catch (Exception e)
            {
                completion.TrySetException(e);
            }
            return completion.Task;
        }
    }
}
