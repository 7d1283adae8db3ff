/*
 * Drives the app's pages through the base class's Phone and checks frame content, named controls,
 * files and lines written to Screen. OpenImage goes from start through a "car" search to ImagePage
 * showing red_car.jpg. Buttons and menu items are pressed by number, and each press's result is
 * checked right after it. Storage and Global are emptied before each test, so anything carried
 * across a restart is set up within the test.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using Microsoft.Phone.Controls;
using Microsoft.Xna.Framework.Media;
using SkiaSharp;
using Xunit;

namespace Ixberia.Tests
{
    public class PageTests : PhoneTest
    {
        [Fact]
        public void ImagePageShowsThePickedImageThenHidesTheBar()
        {
            OpenImage();
            Assert.IsType<ImagePage>(Phone.Frame.Content);
            Assert.EndsWith("/images/red_car.jpg", Global.MediaUrl);
            // The picked picture is shown twice: as an img tag in the browser control's HTML and
            // as image1's source.
            Assert.Contains("<img src='" + Global.MediaUrl + "'/>", Named<WebBrowser>("webBrowser1").Html);
            Assert.Equal(Global.MediaUrl, ((BitmapImage)Named<Image>("image1").Source).UriSource.ToString());
            // Once the image has loaded, the bar reads 100 and is collapsed.
            Assert.Equal((100, Visibility.Collapsed), (Named<ProgressBar>("progressBar1").Value, Named<ProgressBar>("progressBar1").Visibility));
        }

        [Fact]
        public void ImagePageWithoutAnImageGoesBack()
        {
            Phone.Start();
            // The base constructor left Global.MediaUrl null, so ImagePage has nothing to show and
            // returns to MainPage.
            Phone.Frame.Navigate(new Uri("/ImagePage.xaml", UriKind.Relative));
            Assert.IsType<MainPage>(Phone.Frame.Content);
        }

        [Fact]
        public void SaveLeavesAJpegOfTheImageInThePictures()
        {
            var saved = Path.Combine(MediaLibrary.PicturesFolder, "red_car.jpg");
            // The pictures folder is not cleared by the base constructor, so an earlier run's file
            // is removed to keep the check meaningful.
            if (File.Exists(saved)) File.Delete(saved);
            OpenImage();
            Phone.Do("button 1");
            Assert.Equal(SKEncodedImageFormat.Jpeg, SKCodec.Create(saved).EncodedFormat);
            // Width 40 matches the 40×30 source pictures.
            Assert.Equal(40, SKBitmap.Decode(saved).Width);
            Assert.True(Named<Storyboard>("AnimationSavedPicture").Began);
            // The save hit uses category ImageSearcherLite, action GuardarImagen and the file name
            // as label.
            Assert.Contains(" utme=5(ImageSearcherLite*GuardarImagen*red_car.jpg)", Screen.ToString());
        }

        [Fact]
        public void ShareComposesAnEmailWithBothAddresses()
        {
            OpenImage();
            Phone.Do("button 2");
            // The body carries the image's MediaUrl and the page's WebUrl, in that order.
            Assert.Contains("e-mail to compose: An image for you\nLook at this image: " + Global.MediaUrl + "\nI found it on " + Global.WebUrl, Screen.ToString());
            Assert.Contains(" utme=5(ImageSearcherLite*EnviarEmail*red_car.jpg)", Screen.ToString());
        }

        [Fact]
        public void BrowserPageOpensTheImagesWebPage()
        {
            OpenImage();
            // A query and fragment are appended to check that the browser page gets the address
            // unchanged.
            Global.WebUrl += "?size=large&page=2#top";
            Phone.Do("menu 1");
            Assert.IsType<BrowserPage>(Phone.Frame.Content);
            Assert.Equal(Global.WebUrl, Named<WebBrowser>("webBrowser1").Source.ToString());
        }

        [Fact]
        public void FullVersionPromptOpensTheMarketplaceOnlyOnOk()
        {
            OpenImage();
            // Phone.In answers prompts in order: the first prompt reads "cancel", the next reads
            // "ok".
            Phone.In = new StringReader("cancel\nok\n");
            Phone.Do("button 3");
            Assert.DoesNotContain("Marketplace", Screen.ToString());
            Phone.Do("menu 3");
            // Only the prompt answered "ok" opens the marketplace.
            Assert.Contains("Marketplace page of YOUR_MARKETPLACE_APP_ID", Screen.ToString());
            Assert.Contains(" utme=5(ImageSearcherLite*Facebook*Purchase)", Screen.ToString());
        }

        [Fact]
        public void KeptImageReopensAtTheNextStartAndBackForgetsIt()
        {
            OpenImage();
            var media = Global.MediaUrl;
            Global.MediaUrl = Global.WebUrl = null;
            // Global was cleared above, so after the restart the kept MediaUrl can only come from
            // storage.
            Phone.Start();
            Assert.IsType<ImagePage>(Phone.Frame.Content);
            Assert.Equal(media, Global.MediaUrl);

            Phone.Do("back");
            Assert.IsType<MainPage>(Phone.Frame.Content);
            // Back empties both the globals and the stored settings, setting them to empty strings
            // rather than null.
            Assert.Equal(("", ""), (Global.MediaUrl, Global.WebUrl));
            Assert.Equal(("", ""), (Storage.LoadSetting<string>("MediaUrl"), Storage.LoadSetting<string>("WebUrl")));
        }

        [Fact]
        public void HistoryListsNewestFirstAndRunsThePickedSearch()
        {
            Phone.Start();
            Search("blue");
            Search("red");
            // On MainPage, button 2 lists past searches in ImagesPanel in place of thumbnails.
            Phone.Do("button 2");
            Assert.Equal(new[] { "red", "blue" }, Named<ListBox>("ImagesPanel").Items.Cast<TextBlock>().Select(item => item.Text));

            // Picks start at 1, so 2 picks the second entry, "blue".
            Phone.Do("pick ImagesPanel 2");
            Assert.IsType<MainPage>(Phone.Frame.Content);
            Assert.Equal("blue", Named<AutoCompleteBox>("txtBuscar").Text);
            // The picked words go back into the search box and the search runs again, giving the
            // single blue_sky.jpg result.
            Assert.EndsWith("/images/blue_sky.jpg", ((BitmapImage)((Image)Named<ListBox>("ImagesPanel").Items.Single()).Source).UriSource.ToString());
        }

        [Fact]
        public void HistoryDeleteClearsListMemoryAndStorage()
        {
            Phone.Start();
            Search("red");
            Phone.Do("button 2");
            // With the history shown, button 1 deletes it.
            Phone.Do("button 1");
            Assert.Empty(Named<ListBox>("ImagesPanel").Items);
            Assert.Empty(ManageHistory.historial);
            Assert.Empty(Storage.LoadSetting<DataHistory>("History.dat"));
        }

        [Fact]
        public void ImagesHelperSavesReadsAndDeletesPicturesInStorage()
        {
            OpenImage();
            var helper = new ImagesHelper();
            Assert.True(helper.SaveImage((BitmapImage)Named<Image>("image1").Source, "a.jpg"));
            var read = helper.GetImage("a.jpg");
            Assert.Equal((40, 30), (read.PixelWidth, read.PixelHeight));
            helper.SaveImage(new Image { Source = read }, "b.jpg");
            Assert.Equal(40, helper.GetImage("b.jpg").PixelWidth);

            ImagesHelper.DeleteImage("a.jpg");
            // Deleting a file that is already gone must not throw.
            ImagesHelper.DeleteImage("a.jpg");
            Assert.Null(helper.GetImage("a.jpg"));
            Storage.SaveSetting("c.jpg", "not a picture");
            // Stored data that is not a picture gives null rather than an exception.
            Assert.Null(helper.GetImage("c.jpg"));
        }
    }
}
