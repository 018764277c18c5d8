// Stand-in for the maker's core library (SM.Core): delegate wrappers and SafeInvoke, a call that does nothing when there is nothing to call.
using System;

namespace SM.Core
{
    public class ActionNative
    {
    }

    public class ActionNative<T>
    {
        private readonly Action<T> _action;

        public ActionNative(Action<T> action)
        {
            _action = action;
        }

        public void SafeInvoke(T arg)
        {
            _action.SafeInvoke(arg);
        }
    }

    public class ActionNative<T1, T2>
    {
        private readonly Action<T1, T2> _action;

        public ActionNative(Action<T1, T2> action)
        {
            _action = action;
        }

        public void SafeInvoke(T1 arg1, T2 arg2)
        {
            if (_action != null)
            {
                _action(arg1, arg2);
            }
        }
    }

    public static class ActionExtensions
    {
        public static void SafeInvoke(this Action action)
        {
            if (action != null)
            {
                action();
            }
        }

        public static void SafeInvoke<T>(this Action<T> action, T arg)
        {
            if (action != null)
            {
                action(arg);
            }
        }
    }
}
