/*
 * Turns the events that a COM object raises through one COM connection point into .NET delegate
 * subscriptions for the _IStClient_Event interface. The constructor keeps the source object as an
 * IConnectionPointContainer and makes no connection. The first add_ call for any event runs Init,
 * which finds the shared connection point and creates the list of sink helpers. Each add_ call
 * advises a new _IStClient_SinkHelper that carries one delegate and its cookie. Each remove_ call
 * unadvises the earliest helper whose delegate for that event equals the one passed. When the last
 * helper goes, the point is released and both fields are nulled so the next add_ starts over; all
 * add_ and remove_ work runs under a lock on the instance.
 */
namespace StClientLib
{
    internal sealed partial class _IStClient_EventProvider : _IStClient_Event, System.IDisposable
    {
        /// <summary>
        /// Set once by the constructor and not cleared anywhere in this class. Init asks it for the
        /// connection point again each time the subscription state is rebuilt after the last
        /// handler was removed.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;

        /// <summary>
        /// Holds one _IStClient_SinkHelper per successful add_ call, in the order they were added,
        /// so a removal finds the earliest match first. It is null before the first Init and is set
        /// back to null when the last helper is removed. Every remove_ method tests it for null and
        /// does nothing in that state.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;

        /// <summary>
        /// Shared by every event kind, because every add_ method advises on this one point. Its
        /// null state is the signal that Init has to run before anything can be advised.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Subscribes one Connected handler by advising a new sink object on the shared connection
        /// point, so each handler gets its own COM connection and cookie instead of sharing one
        /// sink. Adding the same delegate twice creates two helpers and two advisories. A null
        /// delegate is still advised and stored, but no remove_ call can match it, because the
        /// removal test skips null fields.
        /// </summary>
        public void add_Connected(_IStClient_ConnectedEventHandler a)
        {
            // Locks on the instance, so add_ and remove_ calls for all events, and any Init they
            // trigger, run one at a time. The lock is held across the COM Advise call.
            System.Threading.Monitor.Enter(this);
            try {
                // A null connection point means either that nothing has been subscribed yet or
                // that the last helper was removed. Init recreates both the point and the list, so
                // the Advise below has a point to call.
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                // This helper is the object handed to COM. It carries this one delegate in the
                // field for the Connected event.
                _IStClient_SinkHelper b = new _IStClient_SinkHelper();
                int c = 0;
                // Advise returns the cookie through c. If Advise throws, the method exits before
                // the helper is stored. A point that Init has just created then stays in place
                // with an empty list, ready for the next call.
                m_ConnectionPoint.Advise(b, out c);
                // The cookie is kept on the helper because remove_ needs it for Unadvise; without
                // it this connection could not be ended.
                b.m_dwCookie = c;
                b.m_ConnectedDelegate = a;
                // Appending keeps the list in order of addition, and that order decides which
                // duplicate a later remove_ takes out.
                m_aEventSinkHelpers.Add(b);
            }
            finally {
                // Released in finally, so an exception from Init or Advise does not leave the
                // instance locked.
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Unsubscribes the earliest helper whose Connected delegate equals a. It uses delegate
        /// equality (same target and method), not reference identity. Only one helper is removed
        /// per call, so a handler added twice must be removed twice. A handler that was never
        /// added, or a null a, changes nothing.
        /// </summary>
        public void remove_Connected(_IStClient_ConnectedEventHandler a)
        {
            System.Threading.Monitor.Enter(this);
            try {
                // Null here means that no subscription exists or that it was torn down. The call
                // is then a no-op, and m_ConnectionPoint is null as well.
                if ((m_aEventSinkHelpers != null)) {
                    // b is the count before removal. It bounds the loop and, when a match is
                    // found, shows whether this helper was the last one.
                    int b = m_aEventSinkHelpers.Count;
                    int c = 0;
                    if ((0 < b)) {
                        for (; (c < b); c = (c + 1)) {
                            _IStClient_SinkHelper d = ((_IStClient_SinkHelper)(m_aEventSinkHelpers[c]));
                            // Helpers registered for other events leave this field null and are
                            // skipped. The null test also keeps Equals from being called on a null
                            // field.
                            if (((d.m_ConnectedDelegate != null)
                                        && (((d.m_ConnectedDelegate).Equals(a) != false)
                                        == true))) {
                                // The loop always breaks after RemoveAt, so the indexes that shift
                                // after the removal are never read.
                                m_aEventSinkHelpers.RemoveAt(c);
                                m_ConnectionPoint.Unadvise(d.m_dwCookie);
                                // Example: with b = 3 and a match at index 1, that helper is
                                // removed and unadvised, 3 > 1 exits the loop, and two helpers
                                // stay on the same point. With b = 1 the code falls through and
                                // tears the subscription down.
                                if ((b > 1)) {
                                    break;
                                }
                                // Reached only when the removed helper was the only one left. The
                                // point's runtime callable wrapper is released, and both fields
                                // are nulled so the next add_ runs Init again instead of advising
                                // on a released point.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Follows the same steps as add_Connected but stores the delegate in the Disconnected
        /// field. Because the connection point and helper list are shared, an earlier subscription
        /// to any event means Init is skipped here.
        /// </summary>
        public void add_Disconnected(_IStClient_DisconnectedEventHandler a)
        {
            System.Threading.Monitor.Enter(this);
            try {
                // Whichever add_ runs first, for any event, performs Init; later calls reuse that
                // point.
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                _IStClient_SinkHelper b = new _IStClient_SinkHelper();
                int c = 0;
                m_ConnectionPoint.Advise(b, out c);
                b.m_dwCookie = c;
                b.m_DisconnectedDelegate = a;
                m_aEventSinkHelpers.Add(b);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Matches only helpers created by add_Disconnected, since only that method sets the
        /// Disconnected field. The last helper overall, whatever its event, triggers the release of
        /// the connection point.
        /// </summary>
        public void remove_Disconnected(_IStClient_DisconnectedEventHandler a)
        {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_aEventSinkHelpers != null)) {
                    int b = m_aEventSinkHelpers.Count;
                    int c = 0;
                    if ((0 < b)) {
                        for (; (c < b); c = (c + 1)) {
                            _IStClient_SinkHelper d = ((_IStClient_SinkHelper)(m_aEventSinkHelpers[c]));
                            if (((d.m_DisconnectedDelegate != null)
                                        && (((d.m_DisconnectedDelegate).Equals(a) != false)
                                        == true))) {
                                m_aEventSinkHelpers.RemoveAt(c);
                                m_ConnectionPoint.Unadvise(d.m_dwCookie);
                                // Example: one Connected helper and one Disconnected helper give b
                                // = 2. Removing the Disconnected handler unadvises it and breaks
                                // here, which keeps the point alive for the Connected one.
                                if ((b > 1)) {
                                    break;
                                }
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Advises each UpdateQuote handler separately. With n handlers added across all events,
        /// the list holds n helpers, each with its own cookie from its own Advise.
        /// </summary>
        public void add_UpdateQuote(_IStClient_UpdateQuoteEventHandler a)
        {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                // A new helper is created on every call and never reused, so helpers and cookies
                // stay paired one to one.
                _IStClient_SinkHelper b = new _IStClient_SinkHelper();
                int c = 0;
                m_ConnectionPoint.Advise(b, out c);
                b.m_dwCookie = c;
                b.m_UpdateQuoteDelegate = a;
                m_aEventSinkHelpers.Add(b);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// If several helpers carry equal UpdateQuote delegates, only the one at the lowest index
        /// is removed, because the loop stops at the first match.
        /// </summary>
        public void remove_UpdateQuote(_IStClient_UpdateQuoteEventHandler a)
        {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_aEventSinkHelpers != null)) {
                    int b = m_aEventSinkHelpers.Count;
                    int c = 0;
                    // A list that exists but is empty gives b = 0, and the loop is skipped. This
                    // state occurs when Init ran but the following Advise threw.
                    if ((0 < b)) {
                        for (; (c < b); c = (c + 1)) {
                            _IStClient_SinkHelper d = ((_IStClient_SinkHelper)(m_aEventSinkHelpers[c]));
                            if (((d.m_UpdateQuoteDelegate != null)
                                        && (((d.m_UpdateQuoteDelegate).Equals(a) != false)
                                        == true))) {
                                m_aEventSinkHelpers.RemoveAt(c);
                                m_ConnectionPoint.Unadvise(d.m_dwCookie);
                                if ((b > 1)) {
                                    break;
                                }
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Init runs inside the lock, so two threads adding handlers at the same moment cannot both
        /// create a connection point and overwrite each other's list.
        /// </summary>
        public void add_UpdateBidAsk(_IStClient_UpdateBidAskEventHandler a)
        {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                _IStClient_SinkHelper b = new _IStClient_SinkHelper();
                int c = 0;
                // The helper is passed as the sink for the event interface. If Advise fails, the
                // exception propagates and nothing is added to the list.
                m_ConnectionPoint.Advise(b, out c);
                b.m_dwCookie = c;
                b.m_UpdateBidAskDelegate = a;
                m_aEventSinkHelpers.Add(b);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Scans from index 0 and stops at the first match. The cost grows with the number of
        /// helpers for all events, not only those for UpdateBidAsk.
        /// </summary>
        public void remove_UpdateBidAsk(_IStClient_UpdateBidAskEventHandler a)
        {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_aEventSinkHelpers != null)) {
                    int b = m_aEventSinkHelpers.Count;
                    int c = 0;
                    if ((0 < b)) {
                        for (; (c < b); c = (c + 1)) {
                            _IStClient_SinkHelper d = ((_IStClient_SinkHelper)(m_aEventSinkHelpers[c]));
                            if (((d.m_UpdateBidAskDelegate != null)
                                        && (((d.m_UpdateBidAskDelegate).Equals(a) != false)
                                        == true))) {
                                m_aEventSinkHelpers.RemoveAt(c);
                                // Unadvise uses the cookie saved when the handler was added, which
                                // ends exactly the connection made for this helper.
                                m_ConnectionPoint.Unadvise(d.m_dwCookie);
                                if ((b > 1)) {
                                    break;
                                }
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// The cookie and the delegate are written to the helper only after Advise has returned.
        /// The sink COM receives has neither field set at the moment it is advised.
        /// </summary>
        public void add_AddTick(_IStClient_AddTickEventHandler a)
        {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                _IStClient_SinkHelper b = new _IStClient_SinkHelper();
                int c = 0;
                m_ConnectionPoint.Advise(b, out c);
                b.m_dwCookie = c;
                b.m_AddTickDelegate = a;
                // Reached only when Advise succeeded, so every helper in the list has a cookie
                // from its own Advise.
                m_aEventSinkHelpers.Add(b);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Removing a handler that was never added, or one that was already removed, leaves both
        /// the list and the connection point unchanged.
        /// </summary>
        public void remove_AddTick(_IStClient_AddTickEventHandler a)
        {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_aEventSinkHelpers != null)) {
                    int b = m_aEventSinkHelpers.Count;
                    int c = 0;
                    if ((0 < b)) {
                        for (; (c < b); c = (c + 1)) {
                            _IStClient_SinkHelper d = ((_IStClient_SinkHelper)(m_aEventSinkHelpers[c]));
                            if (((d.m_AddTickDelegate != null)
                                        && (((d.m_AddTickDelegate).Equals(a) != false)
                                        == true))) {
                                m_aEventSinkHelpers.RemoveAt(c);
                                m_ConnectionPoint.Unadvise(d.m_dwCookie);
                                // b > 1 means that other helpers, for this event or any other,
                                // still rely on the point, so it must not be released.
                                if ((b > 1)) {
                                    break;
                                }
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Follows the same flow as the other add_ methods, storing the delegate in the
        /// AddTickHistory field. If Init throws, the exception reaches the caller and nothing is
        /// stored.
        /// </summary>
        public void add_AddTickHistory(_IStClient_AddTickHistoryEventHandler a)
        {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                _IStClient_SinkHelper b = new _IStClient_SinkHelper();
                int c = 0;
                m_ConnectionPoint.Advise(b, out c);
                b.m_dwCookie = c;
                b.m_AddTickHistoryDelegate = a;
                m_aEventSinkHelpers.Add(b);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// When the match is the only helper left, this method releases the COM connection point.
        /// The next subscription to any event then performs a new FindConnectionPoint.
        /// </summary>
        public void remove_AddTickHistory(_IStClient_AddTickHistoryEventHandler a)
        {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_aEventSinkHelpers != null)) {
                    int b = m_aEventSinkHelpers.Count;
                    int c = 0;
                    if ((0 < b)) {
                        for (; (c < b); c = (c + 1)) {
                            _IStClient_SinkHelper d = ((_IStClient_SinkHelper)(m_aEventSinkHelpers[c]));
                            if (((d.m_AddTickHistoryDelegate != null)
                                        && (((d.m_AddTickHistoryDelegate).Equals(a) != false)
                                        == true))) {
                                m_aEventSinkHelpers.RemoveAt(c);
                                m_ConnectionPoint.Unadvise(d.m_dwCookie);
                                if ((b > 1)) {
                                    break;
                                }
                                // ReleaseComObject decrements the wrapper's reference count. The
                                // field is nulled right after, so later calls do not use the
                                // released wrapper.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Adding the same AddBar delegate twice produces two helpers with separate cookies, and
        /// two remove_AddBar calls are then needed to drop both.
        /// </summary>
        public void add_AddBar(_IStClient_AddBarEventHandler a)
        {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                _IStClient_SinkHelper b = new _IStClient_SinkHelper();
                int c = 0;
                m_ConnectionPoint.Advise(b, out c);
                b.m_dwCookie = c;
                b.m_AddBarDelegate = a;
                m_aEventSinkHelpers.Add(b);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Example: helpers [AddBar h, AddTick t, AddBar h] give b = 3. Removing h drops only index
        /// 0, which leaves [AddTick t, AddBar h] advised and the point in place.
        /// </summary>
        public void remove_AddBar(_IStClient_AddBarEventHandler a)
        {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_aEventSinkHelpers != null)) {
                    int b = m_aEventSinkHelpers.Count;
                    int c = 0;
                    if ((0 < b)) {
                        for (; (c < b); c = (c + 1)) {
                            _IStClient_SinkHelper d = ((_IStClient_SinkHelper)(m_aEventSinkHelpers[c]));
                            if (((d.m_AddBarDelegate != null)
                                        && (((d.m_AddBarDelegate).Equals(a) != false)
                                        == true))) {
                                m_aEventSinkHelpers.RemoveAt(c);
                                m_ConnectionPoint.Unadvise(d.m_dwCookie);
                                if ((b > 1)) {
                                    break;
                                }
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Holds the instance lock for the whole call, including Init and Advise. A concurrent
        /// remove_ therefore cannot release the point between the null check and the Advise.
        /// </summary>
        public void add_SetPortfolio(_IStClient_SetPortfolioEventHandler a)
        {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                _IStClient_SinkHelper b = new _IStClient_SinkHelper();
                int c = 0;
                m_ConnectionPoint.Advise(b, out c);
                b.m_dwCookie = c;
                b.m_SetPortfolioDelegate = a;
                m_aEventSinkHelpers.Add(b);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Compares with Equals on the stored delegate. A new delegate instance built from the same
        /// method and target therefore matches one added earlier.
        /// </summary>
        public void remove_SetPortfolio(_IStClient_SetPortfolioEventHandler a)
        {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_aEventSinkHelpers != null)) {
                    int b = m_aEventSinkHelpers.Count;
                    int c = 0;
                    if ((0 < b)) {
                        for (; (c < b); c = (c + 1)) {
                            _IStClient_SinkHelper d = ((_IStClient_SinkHelper)(m_aEventSinkHelpers[c]));
                            if (((d.m_SetPortfolioDelegate != null)
                                        && (((d.m_SetPortfolioDelegate).Equals(a) != false)
                                        == true))) {
                                m_aEventSinkHelpers.RemoveAt(c);
                                m_ConnectionPoint.Unadvise(d.m_dwCookie);
                                if ((b > 1)) {
                                    break;
                                }
                                // Tears down the shared point only after this SetPortfolio helper,
                                // the last one, has been unadvised.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// A point stays in place after any successful Advise. Only a remove_ that empties the list
        /// releases it.
        /// </summary>
        public void add_AddTrade(_IStClient_AddTradeEventHandler a)
        {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                _IStClient_SinkHelper b = new _IStClient_SinkHelper();
                int c = 0;
                m_ConnectionPoint.Advise(b, out c);
                b.m_dwCookie = c;
                b.m_AddTradeDelegate = a;
                m_aEventSinkHelpers.Add(b);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// The null check on the list covers the case where every handler has already been removed,
        /// when m_ConnectionPoint is also null and Unadvise could not be called on it.
        /// </summary>
        public void remove_AddTrade(_IStClient_AddTradeEventHandler a)
        {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_aEventSinkHelpers != null)) {
                    int b = m_aEventSinkHelpers.Count;
                    int c = 0;
                    if ((0 < b)) {
                        for (; (c < b); c = (c + 1)) {
                            _IStClient_SinkHelper d = ((_IStClient_SinkHelper)(m_aEventSinkHelpers[c]));
                            if (((d.m_AddTradeDelegate != null)
                                        && (((d.m_AddTradeDelegate).Equals(a) != false)
                                        == true))) {
                                m_aEventSinkHelpers.RemoveAt(c);
                                m_ConnectionPoint.Unadvise(d.m_dwCookie);
                                if ((b > 1)) {
                                    break;
                                }
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// c receives the cookie through the out parameter of Advise. Its initial value of 0 is
        /// overwritten before it is read.
        /// </summary>
        public void add_UpdateOrder(_IStClient_UpdateOrderEventHandler a)
        {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                _IStClient_SinkHelper b = new _IStClient_SinkHelper();
                int c = 0;
                m_ConnectionPoint.Advise(b, out c);
                b.m_dwCookie = c;
                b.m_UpdateOrderDelegate = a;
                m_aEventSinkHelpers.Add(b);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// If Unadvise throws, the helper has already been taken out of the list. The exception
        /// propagates and the finally block still releases the lock.
        /// </summary>
        public void remove_UpdateOrder(_IStClient_UpdateOrderEventHandler a)
        {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_aEventSinkHelpers != null)) {
                    int b = m_aEventSinkHelpers.Count;
                    int c = 0;
                    if ((0 < b)) {
                        for (; (c < b); c = (c + 1)) {
                            _IStClient_SinkHelper d = ((_IStClient_SinkHelper)(m_aEventSinkHelpers[c]));
                            if (((d.m_UpdateOrderDelegate != null)
                                        && (((d.m_UpdateOrderDelegate).Equals(a) != false)
                                        == true))) {
                                m_aEventSinkHelpers.RemoveAt(c);
                                m_ConnectionPoint.Unadvise(d.m_dwCookie);
                                if ((b > 1)) {
                                    break;
                                }
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// After a full teardown by the last remove_, this call finds m_ConnectionPoint null and
        /// rebuilds the point and an empty list before advising.
        /// </summary>
        public void add_UpdatePosition(_IStClient_UpdatePositionEventHandler a)
        {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                _IStClient_SinkHelper b = new _IStClient_SinkHelper();
                int c = 0;
                m_ConnectionPoint.Advise(b, out c);
                b.m_dwCookie = c;
                b.m_UpdatePositionDelegate = a;
                m_aEventSinkHelpers.Add(b);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// The loop index c runs from 0 to b - 1. Because of the breaks, it is never used after a
        /// RemoveAt.
        /// </summary>
        public void remove_UpdatePosition(_IStClient_UpdatePositionEventHandler a)
        {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_aEventSinkHelpers != null)) {
                    int b = m_aEventSinkHelpers.Count;
                    int c = 0;
                    if ((0 < b)) {
                        for (; (c < b); c = (c + 1)) {
                            _IStClient_SinkHelper d = ((_IStClient_SinkHelper)(m_aEventSinkHelpers[c]));
                            if (((d.m_UpdatePositionDelegate != null)
                                        && (((d.m_UpdatePositionDelegate).Equals(a) != false)
                                        == true))) {
                                m_aEventSinkHelpers.RemoveAt(c);
                                m_ConnectionPoint.Unadvise(d.m_dwCookie);
                                if ((b > 1)) {
                                    break;
                                }
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Stores the delegate in the AddSymbol field of a new helper. The list grows by exactly
        /// one entry only when Advise succeeds.
        /// </summary>
        public void add_AddSymbol(_IStClient_AddSymbolEventHandler a)
        {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                _IStClient_SinkHelper b = new _IStClient_SinkHelper();
                int c = 0;
                m_ConnectionPoint.Advise(b, out c);
                b.m_dwCookie = c;
                b.m_AddSymbolDelegate = a;
                m_aEventSinkHelpers.Add(b);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Only the AddSymbol field is examined, so an AddSymbol handler cannot remove a helper
        /// added for another event, even when both wrap the same method.
        /// </summary>
        public void remove_AddSymbol(_IStClient_AddSymbolEventHandler a)
        {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_aEventSinkHelpers != null)) {
                    int b = m_aEventSinkHelpers.Count;
                    int c = 0;
                    if ((0 < b)) {
                        for (; (c < b); c = (c + 1)) {
                            _IStClient_SinkHelper d = ((_IStClient_SinkHelper)(m_aEventSinkHelpers[c]));
                            if (((d.m_AddSymbolDelegate != null)
                                        && (((d.m_AddSymbolDelegate).Equals(a) != false)
                                        == true))) {
                                m_aEventSinkHelpers.RemoveAt(c);
                                m_ConnectionPoint.Unadvise(d.m_dwCookie);
                                if ((b > 1)) {
                                    break;
                                }
                                // Releasing here and nulling the list make the state the same as
                                // before the first subscription.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Registers an OrderSucceeded handler on the shared point. Handlers for OrderFailed or
        /// other events advised earlier are unaffected and keep their own cookies.
        /// </summary>
        public void add_OrderSucceeded(_IStClient_OrderSucceededEventHandler a)
        {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                _IStClient_SinkHelper b = new _IStClient_SinkHelper();
                int c = 0;
                m_ConnectionPoint.Advise(b, out c);
                b.m_dwCookie = c;
                b.m_OrderSucceededDelegate = a;
                m_aEventSinkHelpers.Add(b);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Returns quietly when no OrderSucceeded helper matches. The list and the point are left
        /// exactly as they were.
        /// </summary>
        public void remove_OrderSucceeded(_IStClient_OrderSucceededEventHandler a)
        {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_aEventSinkHelpers != null)) {
                    int b = m_aEventSinkHelpers.Count;
                    int c = 0;
                    if ((0 < b)) {
                        for (; (c < b); c = (c + 1)) {
                            _IStClient_SinkHelper d = ((_IStClient_SinkHelper)(m_aEventSinkHelpers[c]));
                            if (((d.m_OrderSucceededDelegate != null)
                                        && (((d.m_OrderSucceededDelegate).Equals(a) != false)
                                        == true))) {
                                m_aEventSinkHelpers.RemoveAt(c);
                                m_ConnectionPoint.Unadvise(d.m_dwCookie);
                                if ((b > 1)) {
                                    break;
                                }
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Stores the delegate in the OrderFailed field. As with every add_, a failure in Init or
        /// Advise propagates to the caller after the lock is released.
        /// </summary>
        public void add_OrderFailed(_IStClient_OrderFailedEventHandler a)
        {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                _IStClient_SinkHelper b = new _IStClient_SinkHelper();
                int c = 0;
                m_ConnectionPoint.Advise(b, out c);
                b.m_dwCookie = c;
                b.m_OrderFailedDelegate = a;
                m_aEventSinkHelpers.Add(b);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Example: a single OrderFailed helper gives b = 1. Removing it unadvises its cookie,
        /// releases the point and nulls both fields.
        /// </summary>
        public void remove_OrderFailed(_IStClient_OrderFailedEventHandler a)
        {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_aEventSinkHelpers != null)) {
                    int b = m_aEventSinkHelpers.Count;
                    int c = 0;
                    if ((0 < b)) {
                        for (; (c < b); c = (c + 1)) {
                            _IStClient_SinkHelper d = ((_IStClient_SinkHelper)(m_aEventSinkHelpers[c]));
                            if (((d.m_OrderFailedDelegate != null)
                                        && (((d.m_OrderFailedDelegate).Equals(a) != false)
                                        == true))) {
                                m_aEventSinkHelpers.RemoveAt(c);
                                m_ConnectionPoint.Unadvise(d.m_dwCookie);
                                if ((b > 1)) {
                                    break;
                                }
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Each AddPortfolio handler gets its own helper and cookie. Subscribing k handlers means k
        /// Advise calls on the same point.
        /// </summary>
        public void add_AddPortfolio(_IStClient_AddPortfolioEventHandler a)
        {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                _IStClient_SinkHelper b = new _IStClient_SinkHelper();
                int c = 0;
                m_ConnectionPoint.Advise(b, out c);
                b.m_dwCookie = c;
                b.m_AddPortfolioDelegate = a;
                m_aEventSinkHelpers.Add(b);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Takes out the first equal AddPortfolio delegate in order of addition. Other equal
        /// entries remain until they are removed by further calls.
        /// </summary>
        public void remove_AddPortfolio(_IStClient_AddPortfolioEventHandler a)
        {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_aEventSinkHelpers != null)) {
                    int b = m_aEventSinkHelpers.Count;
                    int c = 0;
                    if ((0 < b)) {
                        for (; (c < b); c = (c + 1)) {
                            _IStClient_SinkHelper d = ((_IStClient_SinkHelper)(m_aEventSinkHelpers[c]));
                            if (((d.m_AddPortfolioDelegate != null)
                                        && (((d.m_AddPortfolioDelegate).Equals(a) != false)
                                        == true))) {
                                m_aEventSinkHelpers.RemoveAt(c);
                                m_ConnectionPoint.Unadvise(d.m_dwCookie);
                                if ((b > 1)) {
                                    break;
                                }
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Uses the event name as it stands, SetSubscribtionCheckReult, for the delegate type and
        /// the helper field.
        /// </summary>
        public void add_SetSubscribtionCheckReult(_IStClient_SetSubscribtionCheckReultEventHandler a)
        {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                _IStClient_SinkHelper b = new _IStClient_SinkHelper();
                int c = 0;
                m_ConnectionPoint.Advise(b, out c);
                b.m_dwCookie = c;
                b.m_SetSubscribtionCheckReultDelegate = a;
                m_aEventSinkHelpers.Add(b);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Matches on the SetSubscribtionCheckReult field only. A list holding helpers for other
        /// events but none for this one is left unchanged.
        /// </summary>
        public void remove_SetSubscribtionCheckReult(_IStClient_SetSubscribtionCheckReultEventHandler a)
        {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_aEventSinkHelpers != null)) {
                    int b = m_aEventSinkHelpers.Count;
                    int c = 0;
                    if ((0 < b)) {
                        for (; (c < b); c = (c + 1)) {
                            _IStClient_SinkHelper d = ((_IStClient_SinkHelper)(m_aEventSinkHelpers[c]));
                            if (((d.m_SetSubscribtionCheckReultDelegate != null)
                                        && (((d.m_SetSubscribtionCheckReultDelegate).Equals(a) != false)
                                        == true))) {
                                m_aEventSinkHelpers.RemoveAt(c);
                                m_ConnectionPoint.Unadvise(d.m_dwCookie);
                                if ((b > 1)) {
                                    break;
                                }
                                // Reached only with b = 1, meaning the removed helper was the sole
                                // subscription of any kind.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Stores the delegate in the SetMyTrade field. The shared list order decides which
        /// duplicate a later removal takes.
        /// </summary>
        public void add_SetMyTrade(_IStClient_SetMyTradeEventHandler a)
        {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                _IStClient_SinkHelper b = new _IStClient_SinkHelper();
                int c = 0;
                m_ConnectionPoint.Advise(b, out c);
                b.m_dwCookie = c;
                b.m_SetMyTradeDelegate = a;
                m_aEventSinkHelpers.Add(b);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Unadvises with the stored cookie right after taking the helper out of the list. Both
        /// steps happen inside the lock, so another thread cannot see the helper half removed.
        /// </summary>
        public void remove_SetMyTrade(_IStClient_SetMyTradeEventHandler a)
        {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_aEventSinkHelpers != null)) {
                    int b = m_aEventSinkHelpers.Count;
                    int c = 0;
                    if ((0 < b)) {
                        for (; (c < b); c = (c + 1)) {
                            _IStClient_SinkHelper d = ((_IStClient_SinkHelper)(m_aEventSinkHelpers[c]));
                            if (((d.m_SetMyTradeDelegate != null)
                                        && (((d.m_SetMyTradeDelegate).Equals(a) != false)
                                        == true))) {
                                m_aEventSinkHelpers.RemoveAt(c);
                                m_ConnectionPoint.Unadvise(d.m_dwCookie);
                                if ((b > 1)) {
                                    break;
                                }
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// The same add flow for SetMyOrder. Init runs only when no point exists, so helpers for
        /// other events advised earlier stay valid.
        /// </summary>
        public void add_SetMyOrder(_IStClient_SetMyOrderEventHandler a)
        {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                _IStClient_SinkHelper b = new _IStClient_SinkHelper();
                int c = 0;
                m_ConnectionPoint.Advise(b, out c);
                b.m_dwCookie = c;
                b.m_SetMyOrderDelegate = a;
                m_aEventSinkHelpers.Add(b);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Breaks after the first match whether or not more helpers remain. The two break paths
        /// differ only in whether the point is released first.
        /// </summary>
        public void remove_SetMyOrder(_IStClient_SetMyOrderEventHandler a)
        {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_aEventSinkHelpers != null)) {
                    int b = m_aEventSinkHelpers.Count;
                    int c = 0;
                    if ((0 < b)) {
                        for (; (c < b); c = (c + 1)) {
                            _IStClient_SinkHelper d = ((_IStClient_SinkHelper)(m_aEventSinkHelpers[c]));
                            if (((d.m_SetMyOrderDelegate != null)
                                        && (((d.m_SetMyOrderDelegate).Equals(a) != false)
                                        == true))) {
                                m_aEventSinkHelpers.RemoveAt(c);
                                m_ConnectionPoint.Unadvise(d.m_dwCookie);
                                if ((b > 1)) {
                                    break;
                                }
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Stores the delegate in the SetMyOpenPos field on a new helper advised on the shared
        /// point.
        /// </summary>
        public void add_SetMyOpenPos(_IStClient_SetMyOpenPosEventHandler a)
        {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                _IStClient_SinkHelper b = new _IStClient_SinkHelper();
                int c = 0;
                m_ConnectionPoint.Advise(b, out c);
                b.m_dwCookie = c;
                b.m_SetMyOpenPosDelegate = a;
                m_aEventSinkHelpers.Add(b);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// A null list means that there is nothing to remove. Checking it first also avoids reading
        /// Count on null.
        /// </summary>
        public void remove_SetMyOpenPos(_IStClient_SetMyOpenPosEventHandler a)
        {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_aEventSinkHelpers != null)) {
                    int b = m_aEventSinkHelpers.Count;
                    int c = 0;
                    if ((0 < b)) {
                        for (; (c < b); c = (c + 1)) {
                            _IStClient_SinkHelper d = ((_IStClient_SinkHelper)(m_aEventSinkHelpers[c]));
                            if (((d.m_SetMyOpenPosDelegate != null)
                                        && (((d.m_SetMyOpenPosDelegate).Equals(a) != false)
                                        == true))) {
                                m_aEventSinkHelpers.RemoveAt(c);
                                m_ConnectionPoint.Unadvise(d.m_dwCookie);
                                if ((b > 1)) {
                                    break;
                                }
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Stores the delegate in the SetMyClosePos field. Adding a handler while the point is
        /// already set costs one Advise and no lookup.
        /// </summary>
        public void add_SetMyClosePos(_IStClient_SetMyClosePosEventHandler a)
        {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                _IStClient_SinkHelper b = new _IStClient_SinkHelper();
                int c = 0;
                m_ConnectionPoint.Advise(b, out c);
                b.m_dwCookie = c;
                b.m_SetMyClosePosDelegate = a;
                m_aEventSinkHelpers.Add(b);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Example: helpers [SetMyOpenPos p, SetMyClosePos q] give b = 2. Removing q takes out
        /// index 1 and breaks, leaving p advised on the same point.
        /// </summary>
        public void remove_SetMyClosePos(_IStClient_SetMyClosePosEventHandler a)
        {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_aEventSinkHelpers != null)) {
                    int b = m_aEventSinkHelpers.Count;
                    int c = 0;
                    if ((0 < b)) {
                        for (; (c < b); c = (c + 1)) {
                            _IStClient_SinkHelper d = ((_IStClient_SinkHelper)(m_aEventSinkHelpers[c]));
                            if (((d.m_SetMyClosePosDelegate != null)
                                        && (((d.m_SetMyClosePosDelegate).Equals(a) != false)
                                        == true))) {
                                m_aEventSinkHelpers.RemoveAt(c);
                                m_ConnectionPoint.Unadvise(d.m_dwCookie);
                                if ((b > 1)) {
                                    break;
                                }
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Adds an OrderCancelSucceeded handler. The lock taken here is the same one used by every
        /// other add_ and remove_ on this instance.
        /// </summary>
        public void add_OrderCancelSucceeded(_IStClient_OrderCancelSucceededEventHandler a)
        {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                _IStClient_SinkHelper b = new _IStClient_SinkHelper();
                int c = 0;
                m_ConnectionPoint.Advise(b, out c);
                b.m_dwCookie = c;
                b.m_OrderCancelSucceededDelegate = a;
                m_aEventSinkHelpers.Add(b);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Finds the earliest helper whose OrderCancelSucceeded delegate equals a. Once that helper
        /// is unadvised, it is no longer connected through the point.
        /// </summary>
        public void remove_OrderCancelSucceeded(_IStClient_OrderCancelSucceededEventHandler a)
        {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_aEventSinkHelpers != null)) {
                    int b = m_aEventSinkHelpers.Count;
                    int c = 0;
                    if ((0 < b)) {
                        for (; (c < b); c = (c + 1)) {
                            _IStClient_SinkHelper d = ((_IStClient_SinkHelper)(m_aEventSinkHelpers[c]));
                            if (((d.m_OrderCancelSucceededDelegate != null)
                                        && (((d.m_OrderCancelSucceededDelegate).Equals(a) != false)
                                        == true))) {
                                m_aEventSinkHelpers.RemoveAt(c);
                                m_ConnectionPoint.Unadvise(d.m_dwCookie);
                                if ((b > 1)) {
                                    break;
                                }
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Stores the delegate in the OrderCancelFailed field. If this is the first subscription,
        /// it triggers Init before advising.
        /// </summary>
        public void add_OrderCancelFailed(_IStClient_OrderCancelFailedEventHandler a)
        {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                _IStClient_SinkHelper b = new _IStClient_SinkHelper();
                int c = 0;
                m_ConnectionPoint.Advise(b, out c);
                b.m_dwCookie = c;
                b.m_OrderCancelFailedDelegate = a;
                m_aEventSinkHelpers.Add(b);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Removing the last remaining helper of any event here resets the instance to its
        /// unsubscribed state.
        /// </summary>
        public void remove_OrderCancelFailed(_IStClient_OrderCancelFailedEventHandler a)
        {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_aEventSinkHelpers != null)) {
                    int b = m_aEventSinkHelpers.Count;
                    int c = 0;
                    if ((0 < b)) {
                        for (; (c < b); c = (c + 1)) {
                            _IStClient_SinkHelper d = ((_IStClient_SinkHelper)(m_aEventSinkHelpers[c]));
                            if (((d.m_OrderCancelFailedDelegate != null)
                                        && (((d.m_OrderCancelFailedDelegate).Equals(a) != false)
                                        == true))) {
                                m_aEventSinkHelpers.RemoveAt(c);
                                m_ConnectionPoint.Unadvise(d.m_dwCookie);
                                if ((b > 1)) {
                                    break;
                                }
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Advises a new helper for OrderMoveSucceeded and records its cookie, so the matching
        /// remove_ call can end that connection later.
        /// </summary>
        public void add_OrderMoveSucceeded(_IStClient_OrderMoveSucceededEventHandler a)
        {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                _IStClient_SinkHelper b = new _IStClient_SinkHelper();
                int c = 0;
                m_ConnectionPoint.Advise(b, out c);
                b.m_dwCookie = c;
                b.m_OrderMoveSucceededDelegate = a;
                m_aEventSinkHelpers.Add(b);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Only helpers whose OrderMoveSucceeded field is set are candidates, and of those only the
        /// first equal one is removed.
        /// </summary>
        public void remove_OrderMoveSucceeded(_IStClient_OrderMoveSucceededEventHandler a)
        {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_aEventSinkHelpers != null)) {
                    int b = m_aEventSinkHelpers.Count;
                    int c = 0;
                    if ((0 < b)) {
                        for (; (c < b); c = (c + 1)) {
                            _IStClient_SinkHelper d = ((_IStClient_SinkHelper)(m_aEventSinkHelpers[c]));
                            if (((d.m_OrderMoveSucceededDelegate != null)
                                        && (((d.m_OrderMoveSucceededDelegate).Equals(a) != false)
                                        == true))) {
                                m_aEventSinkHelpers.RemoveAt(c);
                                m_ConnectionPoint.Unadvise(d.m_dwCookie);
                                if ((b > 1)) {
                                    break;
                                }
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Adds an OrderMoveFailed handler with the same lazy Init, Advise and append sequence as
        /// the other add_ methods.
        /// </summary>
        public void add_OrderMoveFailed(_IStClient_OrderMoveFailedEventHandler a)
        {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                _IStClient_SinkHelper b = new _IStClient_SinkHelper();
                int c = 0;
                m_ConnectionPoint.Advise(b, out c);
                b.m_dwCookie = c;
                b.m_OrderMoveFailedDelegate = a;
                m_aEventSinkHelpers.Add(b);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// After this removal, if b was 1, the point is released and the next add_ for any event
        /// calls Init again.
        /// </summary>
        public void remove_OrderMoveFailed(_IStClient_OrderMoveFailedEventHandler a)
        {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_aEventSinkHelpers != null)) {
                    int b = m_aEventSinkHelpers.Count;
                    int c = 0;
                    if ((0 < b)) {
                        for (; (c < b); c = (c + 1)) {
                            _IStClient_SinkHelper d = ((_IStClient_SinkHelper)(m_aEventSinkHelpers[c]));
                            if (((d.m_OrderMoveFailedDelegate != null)
                                        && (((d.m_OrderMoveFailedDelegate).Equals(a) != false)
                                        == true))) {
                                m_aEventSinkHelpers.RemoveAt(c);
                                m_ConnectionPoint.Unadvise(d.m_dwCookie);
                                if ((b > 1)) {
                                    break;
                                }
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Keeps the event source cast to IConnectionPointContainer. No connection is made here, so
        /// subscription work waits until the first add_ call. The cast throws InvalidCastException
        /// if the object does not expose that interface.
        /// </summary>
        public _IStClient_EventProvider(object a)
        {
            m_ConnectionPointContainer = ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(a));
        }

        /// <summary>
        /// Looks up, on the container passed to the constructor, the connection point for the event
        /// interface identified by the GUID below, and starts an empty helper list. In this class
        /// it is called only under the instance lock and only when m_ConnectionPoint is null.
        /// Running it while helpers exist would replace their list and lose their cookies.
        /// </summary>
        private void Init()
        {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint a = null;
            // The 16 bytes are passed to the Guid(byte[]) constructor, which requires exactly 16
            // bytes. The resulting id must match the interface the source exposes, or
            // FindConnectionPoint fails.
            System.Guid b = new System.Guid(new byte[] {
                        216,
                        83,
                        133,
                        133,
                        187,
                        155,
                        131,
                        65,
                        187,
                        19,
                        120,
                        5,
                        161,
                        47,
                        236,
                        156});
            // A failing HRESULT surfaces here as an exception before either field is assigned, so
            // the instance stays uninitialized and the next add_ tries again.
            m_ConnectionPointContainer.FindConnectionPoint(ref b, out a);
            m_ConnectionPoint = ((System.Runtime.InteropServices.ComTypes.IConnectionPoint)(a));
            // A new list is created each time. The previous one was already nulled by the remove_
            // path that released the previous point.
            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }

        /// <summary>
        /// Looks up the non-public instance Finalize method on object through reflection and
        /// invokes it on this instance. Since MethodInfo.Invoke dispatches virtually, an override
        /// on this type is the method that runs. GC.SuppressFinalize then stops the garbage
        /// collector from queuing this instance for finalization. The helper list and connection
        /// point fields are not touched directly here.
        /// </summary>
        public void Dispose()
        {
            typeof(object).GetMethod("Finalize", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(this, null);
            System.GC.SuppressFinalize(this);
        }
    }
}
