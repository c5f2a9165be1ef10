/*
 * Runs registered cleanup handlers when the application domain unloads or the process exits, and
 * also declares an unsafe information callback delegate and several small types holding private
 * fields. The static constructor creates one instance, which subscribes its unload method to both
 * events. AddHandler pushes handlers onto the inherited stack under a shared lock, and the unload
 * method invokes them under the same lock. Because a Stack enumerates newest first, handlers run
 * in reverse order of registration.
 */
#pragma warning disable 1591

namespace c
{
    using System;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using System.Runtime.ConstrainedExecution;
    using System.Runtime.Remoting;
    using System.Security;
    using System.Threading;
    using System.Windows.Forms;

    internal class ModuleUninitializer : Stack
    {
        /// <summary>
        /// Shared by AddHandler and the unload walk so a push never overlaps the invocation loop.
        /// </summary>
        private static object @lock;
        internal static ModuleUninitializer _ModuleUninitializer;

        [SecuritySafeCritical]
        internal void AddHandler(EventHandler handler)
        {
            bool b = false;
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                // The ref flag becomes true only once the lock is actually taken, so the finally
                // block releases it only in that case, even if Enter is interrupted.
                Monitor.Enter((@lock), ref b);
                // Prepares the handler ahead of time so it can later be invoked inside the
                // constrained region during unload.
                RuntimeHelpers.PrepareDelegate(handler);
                Push(handler);
            }
            finally
            {
                if (b)
                    Monitor.Exit(@lock);
            }
        }
        
        [SecurityCritical]
        static ModuleUninitializer()
        {
            // Assigned before the instance is created, so the lock exists by the time any handler
            // can be added.
            @lock = new object();
            _ModuleUninitializer = new ModuleUninitializer();
        }
        
        [SecuritySafeCritical]
        private ModuleUninitializer()
        {
            EventHandler handler = new EventHandler(this.SingletonDomainUnload);
            // The same handler is attached to both events and the stack is never emptied, so if
            // both events fire, every stored handler runs once per event.
            AppDomain.CurrentDomain.DomainUnload += handler;
            AppDomain.CurrentDomain.ProcessExit += handler;
        }


        [SecurityCritical, PrePrepareMethod]
        private void SingletonDomainUnload(object source, EventArgs arguments)
        {
            IEnumerator enumerator;
            IDisposable disposable;

            bool b = false;
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                Monitor.Enter((@lock), ref b);
                enumerator = GetEnumerator();
                try
                {
                    // For example, handlers added as A then B run as B then A, each receiving the
                    // event's source and arguments.
                    while (enumerator.MoveNext())
                        ((EventHandler)enumerator.Current)(source, arguments);
                }
                finally
                {
                    disposable = (enumerator as IDisposable);
                    if (disposable!=null)
                        disposable.Dispose();
                }
            }
            finally
            {
                if (b)
                    Monitor.Exit(@lock);
            }

        }
    }
}

namespace ZALTETRA.Information
{
    /// <summary>
    /// Parameters are raw pointers, so both the delegate and its handlers must be compiled as
    /// unsafe code.
    /// </summary>
    public unsafe delegate void GetInformationEventHandler(SESSION Session, INFO_DESC* pInfo, uint Count, void* pProcessCallBack);
}
 
namespace v0
{
    using ZALTETRA.Config;
    using ZALTETRA.Information;
    using System;
    using ZALTETRA.Command;

    internal class ClearCommandValue : ZALTETRA.Command.CommandValue
    {
        private ushort param;
    }

    internal class HolidayParameter : CParametr
    {
        private int sesNumber;
    }

    internal class GrfParameter : CParametr
    {
        private int sesNumber;
    }

    internal class InfoItemv0 : InfoItem
    {
        private ushort param;
        private bool convertToString;
        private bool broadcast;
        private bool convertToHex;
    }

    internal class ThisCommandValue : ZALTETRA.Command.CommandValue
    {
        private ushort param;
    }
}
