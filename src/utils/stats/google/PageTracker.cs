/*
 * Reports page views and events through GoogleAnalyticsTracker, using a shared static AppID and
 * ReferrerUrl. Overloads that take an appID store it before validating, and the three-argument
 * page view also stores the referrer. The four-argument trackEvent uses its appID only for that
 * call. A new tracker is built for each report.
 */
using System;
namespace ixberia.utils.stats.google
{
    public static class PageTracker
    {
        public static string AppID { get;  set; }
        public static string ReferrerUrl { get; set; }

        /// <summary>
        /// Throws a plain Exception when the given appID or the stored ReferrerUrl is null, so
        /// ReferrerUrl must be set before any call except the three-argument page view.
        /// </summary>
        static void ValidateParams(string appID)
        {
          if (appID == null)
                throw new Exception("PageTracker Eror: Debe especificar un AppID");

            if (ReferrerUrl == null)
                throw new Exception("PageTracker Eror: Debe especificar un ReferrerUrl");
        }

        public static void trackPageView(string urlPageView)
        {
            // Passes the stored AppID back in, so a null AppID fails validation here.
            trackPageView(urlPageView, PageTracker.AppID);
        }

        public static void trackPageView(string urlPageView,string appID)
        {
            AppID = appID;
            ValidateParams(AppID);
            GoogleAnalyticsTracker tracker = new GoogleAnalyticsTracker(AppID);
            tracker.Track(new AnalyticsData
            {
                RequestedPath = urlPageView,
                Referrer = ReferrerUrl
            });
            
        }

        public static void trackPageView(string referrerUrl,string urlPageView,string appID)
        {
            ReferrerUrl = referrerUrl;
            AppID = appID;
            ValidateParams(AppID);
            GoogleAnalyticsTracker tracker = new GoogleAnalyticsTracker(AppID);
            tracker.Track(new AnalyticsData
            {
                RequestedPath = urlPageView,
                Referrer = ReferrerUrl
            });

        }
        
        public static void trackEvent(string category,string action,string label)
        {
            // Uses the stored AppID without overwriting it.
            trackEvent(category, action, label,AppID);
        }

        /// <summary>
        /// Validation and the tracker use the given appID. Events report ReferrerUrl as the
        /// requested path.
        /// </summary>
        public static void trackEvent(string category,string action,string label,string appID)
        {
            ValidateParams(appID);

            GoogleAnalyticsTracker tracker = new GoogleAnalyticsTracker(appID);
            tracker.Track(new AnalyticsEventData(category,action,label)
                                {Referrer = ReferrerUrl, RequestedPath = ReferrerUrl});
        }    
    }

    public interface IAnalyticsTracker
    {
        void Track(AnalyticsData data);
    }
}
