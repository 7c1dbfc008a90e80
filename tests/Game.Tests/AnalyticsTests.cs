/*
 * Checks analytics by its results: event keys rewrite raw names into loggable ones, the manager
 * writes sent events to the log the test World keeps, and a filtered adapter forwards only what
 * its filters accept.
 */
using System.Collections.Generic;
using HyperCasual.Analytics;
using HyperCasual.Analytics.Adapters;
using Xunit;

namespace Game.Tests
{
    public class AnalyticsTests
    {
        [Fact]
        public void EventKeysAreCleanedAndSentToTheLog()
        {
            using var world = new World();
            var key = new EventKey<string>("ga_level-up! now", "stage.name");

            // The hyphen and the "! " run each end as one underscore, a name starting with ga_
            // gains a leading X, a 50-character name is cut to 40, and a name with no usable
            // character becomes Invalid.
            Assert.Equal("Xga_level_up_now", key.EventName);
            Assert.Equal("stage_name", key.ParameterNames[0]);
            Assert.Equal(40, new EventKey(new string('a', 50)).EventName.Length);
            Assert.Equal("Invalid", new EventKey("!!!").EventName);

            Assert.True(AnalyticsManager.Instance.SendEvent(key, "Normal:000003"));
            Assert.True(world.Logged("Xga_level_up_now(stage_name=Normal:000003)"));
        }

        class Recorder : FilteredAnalyticsAdapter
        {
            public readonly List<string> Sent = new List<string>();
            protected override void Send(IEventKey eventKey, params object[] parameters) => Sent.Add(eventKey.EventName);
        }

        [Fact]
        public void AFilteredAdapterSendsOnlyWhatItsFiltersLetThrough()
        {
            var recorder = new Recorder();
            // Start stage carries one argument, so the negated OneArgFilter drops it; end stage
            // with two arguments passes; Play10Times fails the name filter, so only stage_end
            // reaches Send.
            recorder.AddFilter(new EventNameFilter("stage_start", "stage_end").And(new OneArgFilter().Not()));

            Assert.False(recorder.SendEvent(DefaultEventKeys.StartStageKey, "Normal:000001"));
            Assert.True(recorder.SendEvent(DefaultEventKeys.EndStageKey, "Normal:000001", "true"));
            Assert.False(recorder.SendEvent(DefaultEventKeys.Play10TimesKey));
            Assert.Equal(new[] { "stage_end" }, recorder.Sent);
        }
    }
}
