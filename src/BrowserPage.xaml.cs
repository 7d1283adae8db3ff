/*
 * Shows a web page inside the app: when the page finishes loading, it reads the url query
 * parameter passed in navigation and opens that address in the embedded browser control.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;

namespace Ixberia
{
    public partial class BrowserPage : PhoneApplicationPage
    {
        public BrowserPage()
        {
            InitializeComponent();
            
          }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            string strUrl = "";
            // Without a url parameter the browser stays blank; a relative or malformed value makes
            // the Uri constructor throw.
            if (NavigationContext.QueryString.TryGetValue("url",out strUrl))
            {
                webBrowser1.Navigate(new Uri(strUrl, UriKind.Absolute));
            }
        }

        private void webBrowser1_ManipulationCompleted(object sender, ManipulationCompletedEventArgs e)
        {

        }
    }
}
