/*
 * Keep one stack of EventHandler callbacks and run them when the current AppDomain unloads or the
 * process exits. The static constructor creates the lock and the single instance, and that
 * instance's constructor subscribes the run method to both events. AddHandler and the run method
 * take the same lock. Handlers run in reverse order of registration because Stack enumerates from
 * the top.
 */
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Security;
using System.Threading;
using System;

namespace h
{
    internal class ModuleUninitializer : Stack
    {
        private static object @lock;
        internal static ModuleUninitializer _ModuleUninitializer;

        [SecuritySafeCritical]
        internal void AddHandler(EventHandler handler)
        {
            bool lockTaken = false;
            // The lockTaken flag lets the finally block release the monitor only if Enter actually
            // acquired it.
            RuntimeHelpers.PrepareConstrainedRegions();
            try {
                Monitor.Enter(@lock, ref lockTaken);
                // Prepares the handler in advance so that it can be called inside the constrained
                // region at unload.
                RuntimeHelpers.PrepareDelegate(handler);
                Push(handler);
            }
            finally {
                if (lockTaken)
                    Monitor.Exit(@lock);
            }
        }

        [SecurityCritical]
        static ModuleUninitializer() {
            @lock = new object();
            _ModuleUninitializer = new ModuleUninitializer();
        }

        [SecuritySafeCritical]
        private ModuleUninitializer() {
            EventHandler eventHandler = SingletonDomainUnload;
            AppDomain.CurrentDomain.DomainUnload += eventHandler;
            AppDomain.CurrentDomain.ProcessExit += eventHandler;
        }

        [PrePrepareMethod]
        [SecurityCritical]
        private void SingletonDomainUnload(object source, EventArgs arguments) {
            bool lockTaken = false;
            RuntimeHelpers.PrepareConstrainedRegions();
            try {
                Monitor.Enter(@lock, ref lockTaken);
                // Enumeration does not pop, so handlers stay on the stack after they run; the last
                // one pushed runs first.
                foreach (EventHandler handler in this)
                    handler(source, arguments);
            }
            finally {
                if (lockTaken)
                    Monitor.Exit(@lock);
            }
        }
    }
}
