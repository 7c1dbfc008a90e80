/*
 * Adapter whose CreateDefault instance carries a single AllFilter, so every event key reaches its
 * Send.
 */
namespace HyperCasual.Analytics.Adapters
{
    public class FirebaseAnalyticsAdapter : FilteredAnalyticsAdapter
    {
        public static FirebaseAnalyticsAdapter CreateDefault()
        {
            var adapter = new FirebaseAnalyticsAdapter();
            adapter.AddFilter(new AllFilter());
            return adapter;
        }

        protected override void Send(IEventKey eventKey, params object[] parameters)
        {
        }
    }
}
