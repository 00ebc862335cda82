/*
 * Defines a remotable object that hands a seven-value message to whoever has subscribed to it. A
 * client calls DataTrance, which wraps the values in one SolnoToInfoEventArg and raises OnTrance
 * on the calling thread. Subscribing and unsubscribing use a lock-free compare-and-swap loop
 * instead of a lock. The remoting lease is configured so the object stays alive while idle.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Security.Permissions;

namespace RemoteSolnoToObject
{
    public class SolnoToInfo : MarshalByRefObject
    {
        /// <summary>
        /// Carries the seven values of one message unchanged, and each property is a plain
        /// read/write wrapper over its field.
        /// </summary>
        public class SolnoToInfoEventArg : EventArgs
        {
            private string m_serial;
            private string m_mozi;
            private int m_color;
            private bool m_dFlag;
            private bool m_tFlag;
            private byte m_life;
            private bool m_keihou;

            public string Serial { get { return m_serial; } set { m_serial = value; } }
            public string Mozi { get { return m_mozi; } set { m_mozi = value; } }
            public int MColor { get { return m_color; }	set { m_color = value; } }
            public bool DFlag { get { return m_dFlag; } set { m_dFlag = value; } }
            public bool TFlag { get { return m_tFlag; } set { m_tFlag = value; } }
            public byte Life { get { return m_life; } set { m_life = value; } }
            public bool Keihou { get { return m_keihou; } set { m_keihou = value; } }

            public SolnoToInfoEventArg(
                string serial, string mozi, int color,
                bool dFlag, bool tFlag, byte life, bool keihou)
            {
                Serial = serial;
                Mozi = mozi;
                MColor = color;
                DFlag = dFlag;
                TFlag = tFlag;
                Life = life;
                Keihou = keihou;
            }
        }


        public delegate void CallEventHandler(SolnoToInfoEventArg e);
        /// <summary>
        /// Holds the combined invocation list, which is null while there are no subscribers; it is
        /// changed only through the compare-and-swap loops below.
        /// </summary>
        private CallEventHandler mCallEvent;
        public event CallEventHandler OnTrance
        {
            add
            {
                // The lock-free add builds a combined delegate from a snapshot and publishes it
                // only if the field still holds that snapshot. Otherwise CompareExchange returns
                // the newer value and the loop retries with it, so concurrent subscribes are not
                // lost.
                CallEventHandler handler = mCallEvent;
                CallEventHandler snapshot;
                do
                {
                    snapshot = handler;
                    CallEventHandler newHandler =
                        (CallEventHandler)System.Delegate.Combine(snapshot, value);
                    handler = System.Threading.Interlocked.CompareExchange(
                        ref mCallEvent, newHandler, snapshot);
                }
                while (handler != snapshot);
            }
            remove
            {
                // This is the same retry loop as in add. Removing a handler that was never
                // subscribed leaves the list as it is, and removing the last one sets the field
                // back to null.
                CallEventHandler handler = mCallEvent;
                CallEventHandler snapshot;
                do
                {
                    snapshot = handler;
                    CallEventHandler newHandler =
                        (CallEventHandler)System.Delegate.Remove(snapshot, value);
                    handler = System.Threading.Interlocked.CompareExchange(
                        ref mCallEvent, newHandler, snapshot);
                }
                while (handler != snapshot);
            }
        }

        public void DataTrance(
            string serial, string mozi, int color, 
            bool dFlag, bool tFlag, byte life, bool keihou)
        {
            // With no subscriber the call does nothing and returns normally, so the sender cannot
            // tell whether anyone received the message.
            // The field is read once, so a subscriber removed meanwhile cannot leave it null.
            CallEventHandler callEvent = mCallEvent;
            if (callEvent != null)
            {
                // Handlers run synchronously in list order, and an exception thrown by one reaches
                // the caller and skips the handlers after it.
                callEvent(new SolnoToInfoEventArg(
                    serial, mozi, color, dFlag, tFlag, life, keihou));
            }
        }
        [SecurityPermissionAttribute(SecurityAction.Demand, 
            Flags = SecurityPermissionFlag.Infrastructure)]
        public override Object InitializeLifetimeService()
        {
            // Ensure lease for object never expires.
            System.Runtime.Remoting.Lifetime.ILease lease = 
                (System.Runtime.Remoting.Lifetime.ILease)base.InitializeLifetimeService();
            // Lease times can only be set while the lease is still in the Initial state, hence the
            // check.
            if (lease.CurrentState == 
                System.Runtime.Remoting.Lifetime.LeaseState.Initial)
            {
                // A zero initial lease time makes the lease infinite.
                lease.InitialLeaseTime = TimeSpan.Zero;
            }
            return lease;
        }

    }
}
