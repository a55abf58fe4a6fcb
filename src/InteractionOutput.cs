/*
 * Pairs one interaction-context output record with the context handle, handler and synchronization
 * context it belongs to, and reports whether the record's flags mark a begin, inertia or end
 * phase.
 */
#region
using System;
using System.Threading;
#endregion

namespace ZenraNor
{
    internal class InteractionOutput
    {
        // Fields
        internal Win32.INTERACTION_CONTEXT_OUTPUT Data;
        /// <summary>
        /// Set only in the constructor and exposed through getters alone, so the context, handler
        /// and sync context stay fixed for the object's life.
        /// </summary>
        private IntPtr _interactionContext = IntPtr.Zero;
        private IInteractionHandler _interactionHandler = null;
        private SynchronizationContext _syncContext = null;

        // Properties
        internal IntPtr InteractionContext
        {
            get
            {
                return (_interactionContext);
            }
        }

        /// <summary>
        /// Tests only the BEGIN bit, so IsBegin, IsInertia and IsEnd can each be true for the same
        /// Data.
        /// </summary>
        internal bool IsBegin()
        {
            return ((Data.InteractionFlags & Win32.INTERACTION_FLAGS.BEGIN) != 0);
        }

        internal bool IsInertia()
        {
            return ((Data.InteractionFlags & Win32.INTERACTION_FLAGS.INERTIA) != 0);
        }

        internal bool IsEnd()
        {
            return ((Data.InteractionFlags & Win32.INTERACTION_FLAGS.END) != 0);
        }

        // Constructors
        internal InteractionOutput(IntPtr interactionContext, IInteractionHandler interactionHandler, SynchronizationContext syncContext)
        {
            _interactionContext = interactionContext;
            _interactionHandler = interactionHandler;
            _syncContext = syncContext;
            // Every new instance starts alive.
            Alive = true;
        }

        internal bool Alive
        {
            get;
            set;
        }

        internal IInteractionHandler InteractionHandler
        {
            get
            {
                return (_interactionHandler);
            }
        }

        internal SynchronizationContext SyncContext
        {
            get
            {
                return (_syncContext);
            }
        }
    }
}
