/*
 * Turns each AnalyticsData into the query string of one GET for the __utm.gif address and sends it
 * without waiting for an answer. Event data adds utmt and utme, and custom properties are applied
 * last. Parameters whose values are null or empty are dropped before escaping. One static Random
 * and one visitor number are shared by every tracker in the process.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace ixberia.utils.stats.google
{
    /// <summary>
    /// Sends each AnalyticsData as one hit of Google Analytics' classic GIF request, without blocking the
    /// caller; a send that fails is dropped.
    /// </summary>
    public class GoogleAnalyticsTracker
    {
        private static readonly Random random = new Random();
        /// <summary>
        /// Drawn once per process, so every hit in a run carries the same visitor number in its
        /// __utma cookie.
        /// </summary>
        private static readonly string visitor = random.Next().ToString();
        private readonly string _appID;

        public GoogleAnalyticsTracker(string appID)
        {
            _appID = appID;
        }

        public void Track(AnalyticsData data)
        {
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            var parameters = new Dictionary<string, string>
                {
                    { "utmwv", "4.3" },
                    { "utmn", random.Next().ToString() },
                    { "utmac", _appID },
                    { "utmp", data.RequestedPath },
                    { "utmr", data.Referrer },
                    { "utmdt", data.PageTitle },
                    { "utmhn", data.Host },
                    { "utmsr", data.ScreenResolution.Width > 0 ? data.ScreenResolution.Width + "x" + data.ScreenResolution.Height : null },
                    { "utmul", data.Language },
                    { "utmcc", "__utma=1." + visitor + "." + now + "." + now + "." + now + ".1;" }
                };
            var eventData = data as AnalyticsEventData;
            if (eventData != null)
            {
                parameters["utmt"] = "event";
                // For example, Category "Image", Action "Save", Label "big" and Value 3 give
                // 5(Image*Save*big)(3); without a value the second bracket is left out.
                parameters["utme"] = "5(" + eventData.Category + "*" + eventData.Action + "*" + eventData.Label + ")"
                                     + (eventData.HasValue ? "(" + eventData.Value + ")" : "");
            }
            // A custom property with the same key as one set above replaces it.
            foreach (var property in data.CustomProperties) parameters[property.Key] = property.Value;

            // Dropping empty values means, for example, that no utmsr is sent when the screen
            // width is 0, and no utmr when Referrer is null.
            string query = string.Join("&", parameters.Where(p => !string.IsNullOrEmpty(p.Value))
                                                      .Select(p => p.Key + "=" + Uri.EscapeDataString(p.Value)));
            // No completion handler is attached, so a failed send is never seen.
            new WebClient().DownloadDataAsync(new Uri("http://www.google-analytics.com/__utm.gif?" + query));
        }
    }
}
