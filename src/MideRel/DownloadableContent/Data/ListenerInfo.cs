/*
 * Keeps a delegate's target and method apart so a one-argument listener can be called later
 * through reflection.
 */
using System;
using System.Reflection;
using MideRel.Utils;

namespace MideRel.DownloadableContent.Data
{
    public class ListenerInfo
    {
        private object _target;
        
        private MethodInfo _methodInfo;

        public void Invoke<T>(T bundlePackage)
        {
            // The call is skipped when no method is set, or when an instance method has no target.
            // An info made with new instead of CreateFromAction therefore does nothing.
            if (_methodInfo == null || (_target == null && !_methodInfo.IsStatic))
            {
                return;
            }
            _methodInfo.Invoke(_target, new object[] {bundlePackage});
        }

        public static ListenerInfo CreateFromAction<T>(Action<T> callback)
        {
            ArgumentValidator.AssertNotNull(callback, "callback");
            var info = new ListenerInfo { _target = callback.Target, _methodInfo = callback.Method };
            return info;
        }
    }
}
