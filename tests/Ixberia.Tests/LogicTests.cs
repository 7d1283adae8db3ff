/*
 * Covers the app's logic without pages: analytics hits, event data checks, the timer, search
 * history and parsing of an image search answer. Each test starts from PhoneTest's constructor,
 * which empties isolated storage, Global and Screen. Hits are read back as Screen lines starting
 * with "analytics: ", after Dispatcher.UI.Run has handled queued work.
 */
using System.Windows.Threading;
using ixberia.utils.stats;
using ixberia.utils.stats.google;
using Xunit;

namespace Ixberia.Tests
{
    public class LogicTests : PhoneTest
    {
        [Fact]
        public void EachTrackingCallSendsOneHitWithItsParameters()
        {
            // Start sends its own page view, so the expected six hits are that view plus the five
            // calls below.
            Phone.Start();
            PageTracker.trackPageView("/Search");
            // The account passed here becomes the default: the event on the next line carries
            // utmac=UA-2, not the account Start set.
            PageTracker.trackPageView("/Image", "UA-2");
            PageTracker.trackEvent("Cat", "Act", "Lab");
            PageTracker.trackEvent("Cat", "Act", "Other", "UA-3");
            new GoogleAnalyticsTracker("UA-4").Track(new AnalyticsEventData("C", "A", "L", 7) { CustomProperties = { ["utmcs"] = "UTF-8" } });
            Dispatcher.UI.Run();

            // Screen holds all output, so only lines starting with the hit prefix are counted.
            var hits = Screen.ToString().Split('\n').Where(line => line.StartsWith("analytics: ")).ToList();
            Assert.Equal(6, hits.Count);
            // A page view has no utmt field; only events add utmt=event.
            Assert.Contains(hits, hit => hit.Contains(" utmac=YOUR_ANALYTICS_ACCOUNT_ID utmp=/Search utmr=http://YOUR_SITE/ utmcc=__utma=1.") && !hit.Contains("utmt"));
            Assert.Contains(hits, hit => hit.Contains(" utmac=UA-2 utmp=/Image utmr=http://YOUR_SITE/ "));
            // An event's utmp is the referrer URL, and its category, action and label are joined
            // with '*' inside utme=5(...).
            Assert.Contains(hits, hit => hit.Contains(" utmac=UA-2 utmp=http://YOUR_SITE/ utmr=http://YOUR_SITE/ ") && hit.EndsWith(" utmt=event utme=5(Cat*Act*Lab)"));
            Assert.Contains(hits, hit => hit.Contains(" utmac=UA-3 ") && hit.EndsWith(" utmt=event utme=5(Cat*Act*Other)"));
            // The numeric value 7 follows as "(7)", and the custom property is appended after
            // utme.
            Assert.Contains(hits, hit => hit.Contains(" utmac=UA-4 ") && hit.EndsWith(" utmt=event utme=5(C*A*L)(7) utmcs=UTF-8"));
        }

        [Fact]
        public void TrackingWithoutAnAppIdThrowsPageTrackersMessage()
        {
            PageTracker.AppID = null;
            // PageTracker.AppID is a static and is not reset by the base constructor, so this test
            // clears it itself.
            var error = Assert.Throws<Exception>(() => PageTracker.trackEvent("Cat", "Act", "Lab"));
            Assert.Equal("PageTracker Eror: Debe especificar un AppID", error.Message);
            PageTracker.ReferrerUrl = "http://YOUR_SITE/";
            // An explicit account lets the event go out even while AppID is null.
            PageTracker.trackEvent("Cat", "Act", "Lab", "UA-5");
            PageTracker.AppID = "UA-6";
            // Passing null as the account throws even with AppID set, so the argument is not
            // replaced by AppID.
            Assert.Throws<Exception>(() => PageTracker.trackEvent("Cat", "Act", "Lab", null));
        }

        [Fact]
        public void EventDataRefusesEmptyTextsAndNegativeValues()
        {
            // Empty and null texts both throw ArgumentNullException, for each of the three
            // parameters.
            Assert.Throws<ArgumentNullException>(() => new AnalyticsEventData("", "Act", "Lab"));
            Assert.Throws<ArgumentNullException>(() => new AnalyticsEventData("Cat", null, "Lab"));
            Assert.Throws<ArgumentNullException>(() => new AnalyticsEventData("Cat", "Act", ""));
            Assert.Throws<ArgumentOutOfRangeException>(() => new AnalyticsEventData("Cat", "Act", "Lab", -1));
        }

        [Fact]
        public void TimeTrackerMeasuresAndTicksUntilStopped()
        {
            // GetExecutionTime is EndTime minus StartTime: 10:00:05 − 10:00:00 = 5 seconds.
            var tracker = new TimeTracker { StartTime = new DateTime(2020, 1, 1, 10, 0, 0), EndTime = new DateTime(2020, 1, 1, 10, 0, 5) };
            Assert.Equal(TimeSpan.FromSeconds(5), tracker.GetExecutionTime);

            int ticks = 0;
            tracker.Tick += (sender, e) => ticks++;
            tracker.StartTimer(1);
            // Polls every 100 ms for at most 50 rounds (5 s), running the dispatcher each round so
            // queued Tick handlers can run.
            for (int waited = 0; ticks == 0 && waited < 5000; waited += 100)
            {
                Thread.Sleep(100);
                Dispatcher.UI.Run();
            }
            Assert.True(ticks >= 1);
            tracker.StopTimer();
            int stopped = ticks;
            // The wait is longer than one second, so a timer still running would normally have
            // added a tick.
            Thread.Sleep(1300);
            Dispatcher.UI.Run();
            Assert.Equal(stopped, ticks);
        }

        [Fact]
        public void HistoryPutsNewWordsFirstSkipsRepeatsAndSurvivesLoad()
        {
            // Storage is empty here, so Load starts from an empty history.
            ManageHistory.Load();
            ManageHistory.Add("red");
            ManageHistory.Add("blue");
            // The repeat is skipped rather than moved to the front, leaving blue before red.
            ManageHistory.Add("red");
            // Reloading from storage gives the same order, so each Add has already saved the
            // history.
            ManageHistory.Load();
            Assert.Equal(new[] { "blue", "red" }, ManageHistory.historial.Select(item => item.Text));
            Assert.Equal(new[] { "blue", "red" }, new Busquedas().ListOfSearchs.Select(search => search.Name));
        }

        [Fact]
        public void SearchAnswerGivesOneItemPerResultAndNullForNone()
        {
            static string Answer(string results) =>
                "<SearchResponse><Image xmlns='http://schemas.microsoft.com/LiveSearch/2008/04/XML/multimedia'><Results>" + results + "</Results></Image></SearchResponse>";
            static string Result(string n) =>
                "<ImageResult><Title>" + n + "</Title><MediaUrl>http://m/" + n + "</MediaUrl><Url>http://u/" + n + "</Url><Thumbnail><Url>http://t/" + n + "</Url></Thumbnail></ImageResult>";

            var images = ImageCollection.LoadFrom(Answer(Result("a") + Result("b")));
            Assert.Equal(new[] { "a", "b" }, images.Select(image => image.Title));
            Assert.Equal(("http://m/b", "http://u/b", "http://t/b"), (images[1].MediaUrl, images[1].Url, images[1].ThumbnailUrl));
            // An answer with no results gives null, not an empty collection.
            Assert.Null(ImageCollection.LoadFrom(Answer("")));
        }
    }
}
