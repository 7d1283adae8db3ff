/*
 * Shows one picture, named by Global.MediaUrl, on a black web page and offers saving it, e-mailing
 * it and opening Global.WebUrl in the browser page. The picture is loaded twice: the web browser
 * displays it from composed HTML, while a BitmapImage on image1 drives the progress bar and keeps
 * a bitmap for saving. The current URLs are written to settings when the page is built and before
 * it hands off to the browser page, the e-mail task or the photo chooser. The back key clears both
 * the globals and those settings. The Dropbox and Facebook entries only offer the purchase prompt.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Tasks;
using ixberia.utils.stats.google;

namespace Ixberia
{
    public partial class ImagePage : PhoneApplicationPage
    {
        /// <summary>
        /// Set by bi_ImageOpened, so it holds a bitmap only after the image has finished opening.
        /// </summary>
        private BitmapImage bitmapImageG;
        public ImagePage()
        {
            InitializeComponent();
            webBrowser1.LoadCompleted += webBrowser1_LoadCompleted;
            // The bar spins without a value until Loaded starts the bitmap download and switches
            // it to determinate progress.
            progressBar1.IsIndeterminate = true;
            progressBar1.Visibility = Visibility.Visible;
            GuardarSalida();
            CargarMenu();
        }

        void webBrowser1_LoadCompleted(object sender, System.Windows.Navigation.NavigationEventArgs e)
        {
            // Hides the bar once the browser finishes loading a document.
            progressBar1.Visibility = Visibility.Collapsed;
        }

        // ComposeHTML with a black page is the best way to show a picture in more than one resolution
        private void LoadBlackPage()
        {
            webBrowser1.NavigateToString("<HTML><head></head><Body bgcolor='#000000'></Body></HTML>");
        }

        private string ComposeHTML()
        {
            // The URL sits in a single-quoted src attribute, so it is passed through
            // EncodeAttribute first.
            return string.Format("<HTML><head></head><Body height='100%' bgcolor='#000000'><center><img src='{0}'/></center></Body></HTML>", EncodeAttribute(Global.MediaUrl));
        }

        private static string EncodeAttribute(string value)
        {
            // Ampersand is replaced first so the entities added after it are not escaped again;
            // for example a&b'c becomes a&amp;b&#39;c. Null becomes an empty string.
            if (value == null) return string.Empty;
            return value.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;").Replace("'", "&#39;");
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            // The black page is shown first; when a URL exists, the composed page replaces it
            // right after.
            LoadBlackPage();

            if (!string.IsNullOrEmpty(Global.MediaUrl))
            {
                webBrowser1.Background = new SolidColorBrush(Colors.Black);
                webBrowser1.NavigateToString(ComposeHTML());

                // MediaUrl must be absolute here, or the Uri constructor throws.
                var bi = new BitmapImage(new Uri(Global.MediaUrl, UriKind.Absolute));
                bi.DownloadProgress += bi_DownloadProgress;
                image1.Source = bi;
                // ImageOpened stores the finished bitmap for saving.
                bi.ImageOpened += bi_ImageOpened;
                // From here the bar shows DownloadProgress values instead of spinning.
                progressBar1.IsIndeterminate = false;
            }
            else
            {
                // With no picture URL there is nothing to show, so the page returns if it can.
                if(NavigationService.CanGoBack) NavigationService.GoBack();
            }
        }


        private void CargarMenu()
        {
            ApplicationBar = new Microsoft.Phone.Shell.ApplicationBar();
            ApplicationBar.IsMenuEnabled = true;
            ApplicationBar.Opacity = 1.0;

            var guardarBtn = new Microsoft.Phone.Shell.ApplicationBarIconButton(
                new Uri("/Img/appbar.save.rest.png", UriKind.Relative));
            guardarBtn.Text = AppResources.Guardar;
            guardarBtn.Click += guardarBtn_Click;
            ApplicationBar.Buttons.Add(guardarBtn);

            var shareBtn = new Microsoft.Phone.Shell.ApplicationBarIconButton(
                new Uri("/Img/appbar.feature.email.rest.png", UriKind.Relative));
            shareBtn.Text = AppResources.Compartir;
            shareBtn.Click += shareBtn_Click;
            ApplicationBar.Buttons.Add(shareBtn);

            // The Dropbox and Facebook icon buttons share their handlers with the menu items added
            // below.
            var enDropBtn = new Microsoft.Phone.Shell.ApplicationBarIconButton(new Uri("/Img/appbar.dropbox.rest.png", UriKind.Relative));
            enDropBtn.Text = "dropbox";
            enDropBtn.Click += menuDropbox_Click;
            ApplicationBar.Buttons.Add(enDropBtn); 
            
            var enFBBtn = new Microsoft.Phone.Shell.ApplicationBarIconButton(new Uri("/Img/appbar.facebook.rest.png", UriKind.Relative));
            enFBBtn.Text = "facebook";
            enFBBtn.Click += menuFacebook_Click;
            ApplicationBar.Buttons.Add(enFBBtn);

            var menuAbrirLaPagina = new Microsoft.Phone.Shell.ApplicationBarMenuItem(AppResources.IrADetalles);
            menuAbrirLaPagina.Click += menuIrABrowser_Click;
            ApplicationBar.MenuItems.Add(menuAbrirLaPagina);

            var menuDropbox = new Microsoft.Phone.Shell.ApplicationBarMenuItem(AppResources.DropboxUpload);
            menuDropbox.Click += menuDropbox_Click;
            ApplicationBar.MenuItems.Add(menuDropbox);

            var menuFacebook = new Microsoft.Phone.Shell.ApplicationBarMenuItem(AppResources.FacebookUpload);
            menuFacebook.Click += menuFacebook_Click;
            ApplicationBar.MenuItems.Add(menuFacebook);
        }

        private void menuComprar_Click(object sender, EventArgs e)
        {
            PageTracker.trackEvent("ImageSearcherLite", "Purchase", "Purchase");
            var tarea = new MarketplaceDetailTask { ContentIdentifier = "YOUR_MARKETPLACE_APP_ID" }; //App Id
            tarea.Show();
        }

        private void menuFacebook_Click(object sender, EventArgs e)
        {
            // Like Dropbox, Facebook only leads to the purchase prompt; the string becomes the
            // tracked event action.
            MostrarMenuTrialGenerico("Facebook");
        }

        private void MostrarMenuTrialGenerico(string origen)
        {
            MessageBoxResult res = MessageBox.Show(AppResources.MensajeTrialGenerico, AppResources.AppName, MessageBoxButton.OKCancel);
            // Only OK records the event and opens the store page; Cancel does nothing.
            if (res == MessageBoxResult.OK)
            {
                PageTracker.trackEvent("ImageSearcherLite", origen, "Purchase");
                var tarea = new MarketplaceDetailTask { ContentIdentifier = "YOUR_MARKETPLACE_APP_ID" }; //App Id
                tarea.Show();
            }
        }

        private void menuDropbox_Click(object sender, EventArgs e)
        {
            MostrarMenuTrialGenerico("Dropbox");
        }

        void bi_DownloadProgress(object sender, System.Windows.Media.Imaging.DownloadProgressEventArgs e)
        {
            // Progress arrives as a percentage from 0 to 100.
            progressBar1.Value = e.Progress;
        }

        void bi_ImageOpened(object sender, RoutedEventArgs e)
        {
            bitmapImageG = (BitmapImage)sender;
            // image1 is hidden once loaded; the browser carries the visible picture.
            image1.Visibility = Visibility.Collapsed;
        }

        private void guardarBtn_Click(object sender, EventArgs e)
        {
            var il = new ImagesHelper();
            il.SaveImageToLibrary(bitmapImageG, Path.GetFileName(Global.MediaUrl));
            PageTracker.trackEvent("ImageSearcherLite", "GuardarImagen", Path.GetFileName(Global.MediaUrl));
            // The confirmation animation is queued on the dispatcher rather than started inline.
            this.Dispatcher.BeginInvoke(delegate() { AnimationSavedPicture.Begin(); });
        }

        private void menuIrABrowser_Click(object sender, EventArgs e)
        {
            GuardarSalida();
            string webUrl = Global.WebUrl;
            // The web URL is escaped so its own query string and fragment stay in the value.
            NavigationService.Navigate(new Uri("/BrowserPage.xaml?url=" + Uri.EscapeDataString(webUrl), UriKind.Relative));
        }

        private void ApplicationBarMenuItem_Click_2(object sender, EventArgs e)
        {
            // URLs are saved before the chooser task takes the app away from this page.
            GuardarSalida();
            var photoChooserTask = new PhotoChooserTask();
            photoChooserTask.Show();
        }

        private void PhoneApplicationPage_OrientationChanged(object sender, OrientationChangedEventArgs e)
        {
        }

        private void shareBtn_Click(object sender, EventArgs e)
        {
            GuardarSalida();
            PageTracker.trackEvent("ImageSearcherLite", "EnviarEmail", Path.GetFileName(Global.MediaUrl));

            // MediaUrl and WebUrl fill the first and second placeholders of the localized body
            // text.
            var t = new EmailComposeTask
                        {
                            Body = string.Format(AppResources.TextoEnviadoDesde, Global.MediaUrl, Global.WebUrl),
                            Subject = AppResources.AsuntoEmail
                        };
            t.Show();
        }

        private void GuardarSalida()
        {
            // Both keys are rewritten on each call with whatever the globals hold at that moment.
            Storage.SaveSetting("MediaUrl", Global.MediaUrl);
            Storage.SaveSetting("WebUrl", Global.WebUrl);
        }

        private void PhoneApplicationPage_BackKeyPress(object sender, CancelEventArgs e)
        {
            // Clearing here runs before the page goes back, so leaving with the back key leaves no
            // picture recorded in the globals or settings.
            Global.MediaUrl = "";
            Global.WebUrl = "";
            Storage.SaveSetting("MediaUrl", "");
            Storage.SaveSetting("WebUrl", "");
        }

        private void dci_FileUploaded(string file)
        {
            // The message and progress bar updates are made through the dispatcher because they
            // touch UI elements.
            this.Dispatcher.BeginInvoke(delegate()
            {
                MessageBox.Show(AppResources.Subido);
                try
                {
                    // The bar is hidden only if deleting the uploaded file succeeds; any exception
                    // skips both updates.
                    ImagesHelper.DeleteImage(file);
                    progressBar1.Visibility = Visibility.Collapsed;
                    progressBar1.IsIndeterminate = false;
                }
                catch (Exception)
                {
                }
            });
        }

        private void ShowProgressBar(bool active)
        {
        }
    }
}
