/*
 * Decides which analytics event keys an adapter handles, through small predicate objects that can
 * be combined. Each filter answers IsTargetEventKey for one key. AndFilter requires every inner
 * filter to accept, NotFilter inverts one, and the extension methods And and Not build those
 * wrappers fluently. Leaf filters match by key instance, by event name or by parameter count.
 */
using System.Collections.Generic;

namespace HyperCasual.Analytics.Adapters
{
    public interface EventKeyFilter
    {
        bool IsTargetEventKey(IEventKey eventKey);
    }

    /// <summary>
    /// It treats all EventKeys as targets.
    /// </summary>
    public class AllFilter : EventKeyFilter
    {
        public bool IsTargetEventKey(IEventKey eventKey)
        {
            return true;
        }
    }

    /// <summary>
    /// It filters an event by EventKeyFilters.
    /// </summary>
    public class AndFilter : EventKeyFilter
    {
        public AndFilter(params EventKeyFilter[] filters)
        {
            foreach (var c in filters)
                AddFilter(c);
        }

        public AndFilter AddFilter(EventKeyFilter filter)
        {
            // Nesting is flattened: the inner filters of an AndFilter argument are copied at this
            // moment, so filters added to that AndFilter later are not seen here.
            if (filter is AndFilter)
                foreach (var andInner in (filter as AndFilter).filters)
                    filters.Add(andInner);
            else
                filters.Add(filter);
            return this;
        }

        private List<EventKeyFilter> filters = new List<EventKeyFilter>();

        public bool IsTargetEventKey(IEventKey eventKey)
        {
            // With no filters the loop is skipped and every key is accepted; otherwise the first
            // rejecting filter stops evaluation.
            foreach (EventKeyFilter filter in filters)
                if (!filter.IsTargetEventKey(eventKey))
                    return false;
            return true;
        }
    }

    public static class EventKeyFilterExtensions
    {
        public static EventKeyFilter And(this EventKeyFilter f1, EventKeyFilter f2)
        {
            return new AndFilter(f1, f2);
        }

        public static EventKeyFilter Not(this EventKeyFilter f)
        {
            // Double negation unwraps instead of nesting, so f.Not().Not() returns f itself.
            if (f is NotFilter) return (f as NotFilter).Inner;
            return new NotFilter(f);
        }
    }

    public class EventKeyListFilter : EventKeyFilter
    {
        private HashSet<IEventKey> eventNames;

        public EventKeyListFilter(HashSet<IEventKey> eventNames)
        {
            // Keeps the caller's set, so later changes to it alter what this filter matches.
            this.eventNames = eventNames;
        }

        public EventKeyListFilter(params IEventKey[] eventNames)
        {
            this.eventNames = new HashSet<IEventKey>();
            foreach (var eventName in eventNames)
                this.eventNames.Add(eventName);
        }

        public bool IsTargetEventKey(IEventKey eventKey)
        {
            // Uses the key's Equals and GetHashCode; the EventKey classes don't override them, so
            // those keys match only the same instance.
            return eventNames.Contains(eventKey);
        }
    }

    public class EventNameFilter : EventKeyFilter
    {
        private HashSet<string> eventNames;

        public EventNameFilter(HashSet<string> eventNames)
        {
            this.eventNames = eventNames;
        }

        public EventNameFilter(params string[] eventNames)
        {
            this.eventNames = new HashSet<string>();
            foreach (var eventName in eventNames)
                this.eventNames.Add(eventName);
        }

        public bool IsTargetEventKey(IEventKey eventKey)
        {
            // Compares the already validated EventName, so for EventKey instances listed names
            // must be in corrected form, e.g. level_start rather than level.start.
            return eventNames.Contains(eventKey.EventName);
        }
    }

    public class NotFilter : EventKeyFilter
    {
        public NotFilter(EventKeyFilter inner)
        {
            this.inner = inner;
        }

        public EventKeyFilter Inner => inner;

        private EventKeyFilter inner;

        public bool IsTargetEventKey(IEventKey eventKey)
        {
            return !inner.IsTargetEventKey(eventKey);
        }
    }

    public class OneArgFilter : EventKeyFilter
    {
        public bool IsTargetEventKey(IEventKey eventKey)
        {
            return eventKey.ParameterCount == 1;
        }
    }
}
