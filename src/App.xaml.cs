using System.Windows;
using Microsoft.Phone.Controls;
using ixberia.utils.stats.google;

namespace Ixberia
{
    public partial class App : Application
    {
        public PhoneApplicationFrame RootFrame { get; private set; }

        /// <summary>
        /// Makes the frame the root visual, sends the start's page view (which also sets the AppID and
        /// ReferrerUrl that every later event needs) and reads back the image that ImagePage kept.
        /// </summary>
        public App()
        {
            InitializeComponent();
            RootFrame = new PhoneApplicationFrame();
            RootVisual = RootFrame;
            PageTracker.trackPageView("http://YOUR_SITE/", "/ImageSearcherLite/Start", "YOUR_ANALYTICS_ACCOUNT_ID");
            Global.MediaUrl = Storage.LoadSetting<string>("MediaUrl");
            Global.WebUrl = Storage.LoadSetting<string>("WebUrl");
        }
    }
}
