/*
 * Shows the stored search history as a list of text rows and lets the user either pick one or wipe
 * it. Picking a row hands its text to Global.NavegarDeseHistorial and returns to the previous
 * page. The delete button empties the list, the in-memory history and its saved copy. IsLoading is
 * raised while the rows are built, so selection events caused by filling the list are ignored.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using ixberia.utils.stats.google;

namespace Ixberia
{
    public partial class History : PhoneApplicationPage
    {
        /// <summary>
        /// True only inside the Loaded handler, while the rows and menus are being built.
        /// </summary>
        private bool IsLoading;
        public History()
        {
            InitializeComponent();
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            IsLoading = true;
            LoadHistory();
            CargarMenus();
            IsLoading = false;
        }


        private void LoadHistory()
        {
            foreach (HistoryItem gi in ManageHistory.historial)
            {
                var textblock = new TextBlock();
                textblock.Width = 460;
                textblock.Height = 80;
                textblock.FontSize = 48;
                textblock.Margin = new Thickness(30, 0, 0, 0);
                textblock.Text = gi.Text;
                ImagesPanel.Items.Add(textblock);
            }
        }

        private void ImagesPanel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the list can raise SelectionChanged with no selected item; that is no pick.
            if (IsLoading || ImagesPanel.SelectedItem == null) return;
            Global.NavegarDeseHistorial = ((TextBlock)ImagesPanel.SelectedItem).Text;
            // Goes back only when there is a back entry; otherwise the text is stored but the page
            // stays.
            if (NavigationService.CanGoBack) NavigationService.GoBack();
        }

        private void borrarBtn_Click(object sender, EventArgs e)
        {
            ImagesPanel.Items.Clear();
            ManageHistory.historial.Clear();
            // Saved after the clear so the stored history matches the now empty list.
            ManageHistory.Save();
        }

        private void CargarMenus()
        {
            ApplicationBar = new Microsoft.Phone.Shell.ApplicationBar();
            ApplicationBar.IsMenuEnabled = true;
            ApplicationBar.Opacity = 1.0;

            var borrarBtn = new Microsoft.Phone.Shell.ApplicationBarIconButton(
                new Uri("/Img/appbar.delete.rest.png", UriKind.Relative));
            borrarBtn.Text = AppResources.Borrar;
            borrarBtn.Click += borrarBtn_Click;
            ApplicationBar.Buttons.Add(borrarBtn);
        }
    }
}
