/*
 * Runs the image search screen. Loading the page fills the search box's suggestions from the
 * history, then either reopens the kept image in ImagePage or runs the search that History left in
 * Global. Buscar records the words, clears the panel and starts an asynchronous request to the
 * Bing image service. The completion handler parses the answer into imagenes and adds one
 * thumbnail per result, in the same order. A tap on a thumbnail copies that result's addresses
 * into Global and opens ImagePage, so imagenes and the panel's items must stay in step.
 */
using System;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Microsoft.Phone.Controls;

namespace Ixberia
{
    public partial class MainPage : PhoneApplicationPage
    {
        /// <summary>
        /// The results of the last search that completed, replaced by each new answer; position n
        /// here is thumbnail n in ImagesPanel, which is how ImagesPanel_SelectionChanged finds a
        /// result from the selected index.
        /// </summary>
        private ImageCollection imagenes;

        public MainPage()
        {
            InitializeComponent();
            CargarMenus();
        }

        /// <summary>
        /// The image kept from the last run is reopened first; a search picked in History runs once.
        /// </summary>
        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            txtBuscar.ItemsSource = new Busquedas().ListOfSearchs;
            // At start App fills MediaUrl from storage, so an image that was open when the app
            // closed comes back first.
            if (!string.IsNullOrEmpty(Global.MediaUrl))
            {
                NavigationService.Navigate(new Uri("/ImagePage.xaml", UriKind.Relative));
            }
            else if (!string.IsNullOrEmpty(Global.NavegarDeseHistorial))
            {
                txtBuscar.Text = Global.NavegarDeseHistorial;
                // Cleared before searching, so when Loaded runs again the same search does not run
                // a second time.
                Global.NavegarDeseHistorial = null;
                Buscar();
            }
        }

        /// <summary>
        /// An empty box sends nothing; otherwise the words go to the history and to the image search service.
        /// </summary>
        private void Buscar()
        {
            string texto = (txtBuscar.Text ?? "").Trim();
            if (texto.Length == 0) return;
            ManageHistory.Add(texto);
            // Reloaded after the Add above, so the words just searched show among the suggestions.
            txtBuscar.ItemsSource = new Busquedas().ListOfSearchs;
            ImagesPanel.Items.Clear();

            var cliente = new WebClient();
            cliente.DownloadStringCompleted += cliente_DownloadStringCompleted;
            // The words are escaped for the query string, for example "red car" goes out as
            // Query=red%20car.
            cliente.DownloadStringAsync(new Uri("http://api.bing.net/xml.aspx?AppId=YOUR_BING_APP_ID&Version=2.2&Market=en-US&Sources=Image&Query="
                                                + Uri.EscapeDataString(texto)));
        }

        /// <summary>
        /// One thumbnail per result; an answer with no results leaves the list empty.
        /// </summary>
        void cliente_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            // A failed request leaves the panel empty, as Buscar already cleared it.
            if (e.Error != null) return;
            imagenes = ImageCollection.LoadFrom(e.Result);
            if (imagenes == null) return;
            foreach (ImageItem item in imagenes)
            {
                var imagen = new Image();
                imagen.Width = 140;
                imagen.Height = 140;
                imagen.Margin = new Thickness(10, 10, 0, 0);
                // The constructor throws UriFormatException if a result's thumbnail address is not
                // absolute.
                imagen.Source = new BitmapImage(new Uri(item.ThumbnailUrl, UriKind.Absolute));
                ImagesPanel.Items.Add(imagen);
            }
        }

        private void ImagesPanel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int indice = ImagesPanel.SelectedIndex;
            if (indice < 0) return;
            Global.MediaUrl = imagenes[indice].MediaUrl;
            Global.WebUrl = imagenes[indice].Url;
            // Clearing the selection lets the same thumbnail be chosen again later; the
            // SelectionChanged this raises comes back with index -1 and stops at the check above.
            ImagesPanel.SelectedItem = null;
            NavigationService.Navigate(new Uri("/ImagePage.xaml", UriKind.Relative));
        }

        private void CargarMenus()
        {
            ApplicationBar = new Microsoft.Phone.Shell.ApplicationBar();
            ApplicationBar.IsMenuEnabled = true;
            ApplicationBar.Opacity = 1.0;

            var buscarBtn = new Microsoft.Phone.Shell.ApplicationBarIconButton(
                new Uri("/Img/appbar.feature.search.rest.png", UriKind.Relative));
            buscarBtn.Text = AppResources.Buscar;
            buscarBtn.Click += (sender, e) => Buscar();
            ApplicationBar.Buttons.Add(buscarBtn);

            var historialBtn = new Microsoft.Phone.Shell.ApplicationBarIconButton(
                new Uri("/Img/appbar.history.rest.png", UriKind.Relative));
            historialBtn.Text = AppResources.Historial;
            // History leaves its pick in Global.NavegarDeseHistorial, which
            // PhoneApplicationPage_Loaded runs when this page loads again.
            historialBtn.Click += (sender, e) => NavigationService.Navigate(new Uri("/History.xaml", UriKind.Relative));
            ApplicationBar.Buttons.Add(historialBtn);
        }
    }
}
