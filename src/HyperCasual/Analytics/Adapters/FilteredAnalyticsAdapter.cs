/*
 * Base adapter that forwards an event to the subclass's Send only when at least one registered
 * filter accepts its key, so the list acts as an OR over filters.
 */
using System.Collections.Generic;

namespace HyperCasual.Analytics.Adapters
{
    public abstract class FilteredAnalyticsAdapter : AnalyticsAdapter
    {
        public List<EventKeyFilter> filters = new List<EventKeyFilter>();

        public FilteredAnalyticsAdapter()
        {
        }

        public FilteredAnalyticsAdapter(List<EventKeyFilter> filters)
        {
            this.filters = filters;
        }

        public void AddFilter(params EventKeyFilter[] filters)
        {
            this.filters.AddRange(filters);
        }

        protected internal override bool _SendEvent(IEventKey eventKey, params object[] parameters)
        {
            foreach (var filter in filters)
            {
                // Send runs at most once per event, on the first matching filter; an empty list
                // sends nothing and returns false.
                if (filter.IsTargetEventKey(eventKey))
                {
                    Send(eventKey, parameters);
                    return true;
                }
            }

            return false;
        }

        protected abstract void Send(IEventKey eventKey, params object[] parameters);
    }
}
