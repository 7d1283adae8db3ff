// Stands in for the Windows Phone 7.1 runtime's Microsoft.Phone assemblies, the toolkit's AutoCompleteBox,
// XNA's MediaLibrary and the ad control: the members that the app calls, and what the phone stand-in
// (stubs/Phone) or a test needs to drive them. It renders nothing, shows no ad and sells nothing.
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using System.Xml.Linq;
using Microsoft.Phone.Shell;
using SkiaSharp;

namespace Microsoft.Phone
{
    // Whoever drives the phone (the console phone or a test): answers what the app asks, sees what it opens.
    public static class Driver
    {
        public static Func<string, string, MessageBoxButton, MessageBoxResult> Ask;
        public static Action<string> Report = _ => { };
    }

    public static class PictureDecoder
    {
        public static WriteableBitmap DecodeJpeg(Stream source) =>
            new WriteableBitmap(SKBitmap.Decode(source) ?? throw new ArgumentException("not a JPEG"));
    }
}

namespace Microsoft.Phone.Controls
{
    public class OrientationChangedEventArgs : EventArgs { }

    public class PhoneApplicationPage : FrameworkElement
    {
        public NavigationService NavigationService { get; internal set; }
        public NavigationContext NavigationContext { get; } = new NavigationContext();
        public ApplicationBar ApplicationBar { get; set; }

        public event EventHandler<CancelEventArgs> BackKeyPress;
        /// <summary>
        /// Never raised in this stub, unlike the phone, which raises it when the device turns.
        /// </summary>
        public event EventHandler<OrientationChangedEventArgs> OrientationChanged;

        protected virtual void OnNavigatedTo(NavigationEventArgs e) { }

        internal void Arrive()
        {
            OnNavigatedTo(new NavigationEventArgs());
            RaiseLoaded();
        }

        internal bool CancelsBack()
        {
            var e = new CancelEventArgs();
            BackKeyPress?.Invoke(this, e);
            return e.Cancel;
        }
    }

    public class PhoneApplicationFrame : FrameworkElement
    {
        readonly Stack<PhoneApplicationPage> pages = new Stack<PhoneApplicationPage>();

        public PhoneApplicationFrame()
        {
            SynchronizationContext.SetSynchronizationContext(Dispatcher);
        }

        public PhoneApplicationPage Content => pages.Peek();

        public bool CanGoBack => pages.Count > 1;

        // Creates the page of the XAML that the address names, with the address's query.
        public void Navigate(Uri source)
        {
            // The page is created, filled and shown before Navigate returns, and nothing is
            // returned, whereas the phone's frame navigates asynchronously and returns a bool.
            var parts = source.OriginalString.TrimStart('/').Split('?', 2);
            var app = Application.Current.GetType().Assembly;
            PhoneApplicationPage page;
            using (var xaml = app.GetManifestResourceStream(parts[0]))
                page = (PhoneApplicationPage)Activator.CreateInstance(app.GetType((string)XDocument.Load(xaml).Root.Attribute(Application.X + "Class")));
            foreach (var pair in parts.Length > 1 ? parts[1].Split('&') : new string[0])
                page.NavigationContext.QueryString[pair.Split('=')[0]] = Uri.UnescapeDataString(pair.Substring(pair.IndexOf('=') + 1));
            page.NavigationService = new NavigationService(this);
            pages.Push(page);
            page.Arrive();
        }

        public void GoBack()
        {
            pages.Pop();
            pages.Peek().Arrive();
        }

        // The hardware Back key; false when it closes the app.
        public bool PressBack()
        {
            if (Content.CancelsBack()) return true;
            if (!CanGoBack) return false;
            GoBack();
            return true;
        }
    }

    // Records what it was sent to; fetches and renders nothing.
    public class WebBrowser : FrameworkElement
    {
        public Uri Source { get; private set; }
        public string Html { get; private set; }
        public Brush Background { get; set; }

        public event EventHandler<NavigationEventArgs> LoadCompleted;

        public void Navigate(Uri uri) => Load(uri, null);

        public void NavigateToString(string html) => Load(null, html);

        void Load(Uri source, string html)
        {
            (Source, Html) = (source, html);
            Dispatcher.BeginInvoke(() => LoadCompleted?.Invoke(this, new NavigationEventArgs()));
        }
    }

    public class AutoCompleteBox : FrameworkElement
    {
        public string Text { get; set; }
        /// <summary>
        /// Only held here: unlike the toolkit's box, nothing filters the suggestions by Text or
        /// shows them.
        /// </summary>
        public System.Collections.IEnumerable ItemsSource { get; set; }
    }
}

namespace Microsoft.Phone.Shell
{
    public class ApplicationBar
    {
        public bool IsMenuEnabled { get; set; }
        public double Opacity { get; set; }
        public List<ApplicationBarMenuItem> Buttons { get; } = new List<ApplicationBarMenuItem>();
        public List<ApplicationBarMenuItem> MenuItems { get; } = new List<ApplicationBarMenuItem>();
    }

    public class ApplicationBarMenuItem
    {
        public ApplicationBarMenuItem() { }

        public ApplicationBarMenuItem(string text)
        {
            Text = text;
        }

        public string Text { get; set; }

        public event EventHandler Click;

        // The user's tap.
        public void Tap() => Click?.Invoke(this, EventArgs.Empty);
    }

    public class ApplicationBarIconButton : ApplicationBarMenuItem
    {
        /// <summary>
        /// The icon is dropped here; the phone's button keeps it as IconUri.
        /// </summary>
        public ApplicationBarIconButton(Uri iconUri) { }
    }
}

namespace Microsoft.Phone.Tasks
{
    public class EmailComposeTask
    {
        public string Subject { get; set; }
        public string Body { get; set; }

        public void Show() => Driver.Report("e-mail to compose: " + Subject + "\n" + Body);
    }

    public class MarketplaceDetailTask
    {
        public string ContentIdentifier { get; set; }

        public void Show() => Driver.Report("Marketplace page of " + ContentIdentifier + " (nothing is bought here)");
    }

    public class PhotoChooserTask
    {
        public void Show() => Driver.Report("photo chooser");
    }
}

namespace Microsoft.Xna.Framework.Media
{
    public class MediaLibrary
    {
        // The phone's picture folder, named by the phone.
        public static string PicturesFolder;

        /// <summary>
        /// Returns nothing, unlike XNA, whose SavePicture returns the saved Picture.
        /// </summary>
        public void SavePicture(string name, Stream source)
        {
            var path = Path.Combine(Directory.CreateDirectory(PicturesFolder).FullName, name);
            using (var file = File.Create(path)) source.CopyTo(file);
            Microsoft.Phone.Driver.Report("picture saved: " + path);
        }
    }
}

namespace Microsoft.Advertising.Mobile.UI
{
    public class AdControl : FrameworkElement { }
}
