/*
 * Checks app start and the main search. Phone.Start opens MainPage, fills PageTracker's account
 * and referrer and sends a page view, and searches fill ImagesPanel with one thumbnail per match.
 */
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using ixberia.utils.stats.google;
using Xunit;

namespace Ixberia.Tests
{
    public class StartTests : PhoneTest
    {
        [Fact]
        public void StartOpensMainPageAndSendsThePageView()
        {
            // Clearing both statics first shows that Start is what sets them.
            PageTracker.AppID = PageTracker.ReferrerUrl = null;
            Phone.Start();
            Assert.IsType<MainPage>(Phone.Frame.Content);
            Assert.Equal(("YOUR_ANALYTICS_ACCOUNT_ID", "http://YOUR_SITE/"), (PageTracker.AppID, PageTracker.ReferrerUrl));
            Assert.Contains(" utmac=YOUR_ANALYTICS_ACCOUNT_ID utmp=/ImageSearcherLite/Start utmr=http://YOUR_SITE/ ", Screen.ToString());
        }

        [Fact]
        public void SearchListsOneThumbnailPerResultAndKeepsTheWords()
        {
            Phone.Start();
            // Searching with an empty box adds nothing to the history.
            Phone.Do("button 1");
            Assert.Empty(ManageHistory.historial);

            Search("RED");
            var thumbnails = Named<ListBox>("ImagesPanel").Items.Cast<Image>().Select(image => ((BitmapImage)image.Source).UriSource.Segments.Last());
            // "RED" matches red_car.jpg and red_rose.jpg; the names are sorted because result
            // order is not checked.
            Assert.Equal(new[] { "red_car.jpg", "red_rose.jpg" }, thumbnails.Order());
            Assert.Equal("RED", ManageHistory.historial[0].Text);

            Search("green");
            Assert.Empty(Named<ListBox>("ImagesPanel").Items);
        }
    }
}
