/*
 * Gives analytics back ends one abstract hook, _SendEvent, plus typed SendEvent overloads for keys
 * with zero to four parameters. Each overload checks at compile time that the argument count and
 * types match the key's type parameters, then passes them on as a params array.
 */
namespace HyperCasual.Analytics {
    public abstract class AnalyticsAdapter : IAdapter {
        /// <summary>
        /// Subclasses implement the actual delivery here, and the bool they return is handed
        /// straight back to whichever SendEvent overload the caller used.
        /// </summary>
        protected abstract internal bool _SendEvent(IEventKey eventKey, params object [] parameters);

        public bool SendEvent (EventKey eventKey) {
            return _SendEvent (eventKey);
        }

        public bool SendEvent<T1> (EventKey<T1> eventKey, T1 p1) {
            return _SendEvent (eventKey, p1);
        }

        public bool SendEvent<T1,T2> (EventKey<T1,T2> eventKey, T1 p1, T2 p2) {
            return _SendEvent (eventKey, p1, p2);
        }

        public bool SendEvent<T1,T2,T3> (EventKey<T1,T2,T3> eventKey, T1 p1, T2 p2, T3 p3) {
            return _SendEvent (eventKey, p1, p2, p3);
        }

        public bool SendEvent<T1,T2,T3,T4> (EventKey<T1,T2,T3,T4> eventKey, T1 p1, T2 p2, T3 p3, T4 p4) {
            return _SendEvent (eventKey, p1, p2, p3, p4);
        }
    }
}
