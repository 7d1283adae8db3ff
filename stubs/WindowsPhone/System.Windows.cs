// Stands in for the Windows Phone 7.1 (Silverlight) runtime's System.Windows namespaces: the members that the
// app calls, and what the phone stand-in (stubs/Phone) or a test needs to drive them. It renders nothing.
using System.Collections.Concurrent;
using System.Globalization;
using System.Windows.Threading;
using System.Xml.Linq;
using SkiaSharp;

namespace System.Windows
{
    public class DependencyObject
    {
        public Dispatcher Dispatcher => Dispatcher.UI;
    }

    public class UIElement : DependencyObject
    {
        public Visibility Visibility { get; set; }
        public double Opacity { get; set; } = 1;
        /// <summary>
        /// Never raised in this stub, unlike Silverlight, where touch input raises it.
        /// </summary>
        public event EventHandler<Input.ManipulationCompletedEventArgs> ManipulationCompleted;
    }

    public class FrameworkElement : UIElement
    {
        // The named elements of a component's XAML, in XAML order.
        public readonly Dictionary<string, object> Names = new Dictionary<string, object>();
        /// <summary>
        /// Width and Height start at 0 here, whereas Silverlight's default is NaN (size to
        /// content).
        /// </summary>
        public double Width { get; set; }
        public double Height { get; set; }
        public Thickness Margin { get; set; }
        public event EventHandler<RoutedEventArgs> Loaded;

        public object FindName(string name) => Names.GetValueOrDefault(name);

        internal void RaiseLoaded() => Loaded?.Invoke(this, new RoutedEventArgs());
    }

    public enum Visibility { Visible, Collapsed }

    public record struct Thickness(double Left, double Top, double Right, double Bottom);

    public record struct Size(double Width, double Height);

    public class RoutedEventArgs : EventArgs { }

    public enum MessageBoxButton { OK, OKCancel }

    public enum MessageBoxResult { None, OK, Cancel }

    public static class MessageBox
    {
        public static MessageBoxResult Show(string text) => Show(text, "", MessageBoxButton.OK);

        public static MessageBoxResult Show(string text, string caption, MessageBoxButton button) =>
            Microsoft.Phone.Driver.Ask(text, caption, button);
    }

    public class Application
    {
        internal static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";

        public Application()
        {
            Current = this;
        }

        public static Application Current { get; private set; }

        public UIElement RootVisual { get; set; }

        // Reads the XAML embedded in the component's assembly under the address's file name.
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            var name = resourceLocator.OriginalString.Split(";component/")[1];
            using (var xaml = component.GetType().Assembly.GetManifestResourceStream(name))
                Load(XDocument.Load(xaml).Root, component, component);
        }

        // Sets the plain attributes of each element that has a stand-in type, hooks its events to the
        // component's handlers and registers its x:Name; markup extensions and attached properties are passed over.
        static void Load(XElement element, object target, object component)
        {
            foreach (var attribute in element.Attributes())
            {
                if (target == null || attribute.Value.StartsWith("{") || attribute.Name.LocalName.Contains('.')) continue;
                if (attribute.Name == X + "Name" && component is FrameworkElement root) root.Names[attribute.Value] = target;
                else if (attribute.Name.Namespace == XNamespace.None) Set(target, attribute.Name.LocalName, attribute.Value, component);
            }
            foreach (var child in element.Elements()) Load(child, Create(child.Name), component);
        }

        static object Create(XName name)
        {
            var spaces = name.NamespaceName.StartsWith("clr-namespace:")
                ? new[] { name.NamespaceName.Substring(14).Split(';')[0] }
                : new[] { "System.Windows.Controls", "System.Windows.Media.Animation" };
            var type = spaces.Select(space => typeof(Application).Assembly.GetType(space + "." + name.LocalName)).FirstOrDefault(t => t != null);
            return type == null ? null : Activator.CreateInstance(type);
        }

        static void Set(object target, string name, string value, object component)
        {
            var handled = target.GetType().GetEvent(name);
            var property = target.GetType().GetProperty(name);
            var type = property?.PropertyType;
            if (handled != null) handled.AddEventHandler(target, Delegate.CreateDelegate(handled.EventHandlerType, component,
                component.GetType().GetMethod(value, Reflection.BindingFlags.Instance | Reflection.BindingFlags.Public | Reflection.BindingFlags.NonPublic)));
            else if (property != null && property.CanWrite && (type.IsEnum || type.IsPrimitive || type == typeof(string)))
                property.SetValue(target, type.IsEnum ? Enum.Parse(type, value) : Convert.ChangeType(value, type, CultureInfo.InvariantCulture));
        }
    }
}

namespace System.Windows.Threading
{
    // The UI thread's queue, and its SynchronizationContext once a frame exists, so that WebClient's events
    // come back on it.
    public class Dispatcher : SynchronizationContext
    {
        public static readonly Dispatcher UI = new Dispatcher();
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        int awaited;

        /// <summary>
        /// Returns nothing, where Silverlight returns a DispatcherOperation, and the action runs
        /// only when Run drains the queue.
        /// </summary>
        public void BeginInvoke(Action action) => queue.Add(action);

        public override void Post(SendOrPostCallback callback, object state) => BeginInvoke(() => callback(state));

        public override void OperationStarted() => Interlocked.Increment(ref awaited);

        public override void OperationCompleted() => Interlocked.Decrement(ref awaited);

        // Runs what is queued, in order, until nothing queued or awaited is left.
        public void Run()
        {
            while (queue.TryTake(out var action, awaited > 0 ? 50 : 0) || awaited > 0) action?.Invoke();
        }
    }

    public class DispatcherTimer
    {
        Timer timer;

        public TimeSpan Interval { get; set; }

        public event EventHandler Tick;

        /// <summary>
        /// Ticks are queued on Dispatcher.UI, so they fire only while Run drains the queue, not by
        /// themselves as on the phone.
        /// </summary>
        public void Start() =>
            timer = new Timer(_ => Dispatcher.UI.BeginInvoke(() => { if (timer != null) Tick?.Invoke(this, EventArgs.Empty); }), null, Interval, Interval);

        public void Stop()
        {
            timer?.Dispose();
            timer = null;
        }
    }
}

namespace System.Windows.Input
{
    public class ManipulationCompletedEventArgs : RoutedEventArgs { }
}

namespace System.Windows.Navigation
{
    public class NavigationEventArgs : EventArgs { }

    public class NavigationContext
    {
        public IDictionary<string, string> QueryString { get; } = new Dictionary<string, string>();
    }

    public class NavigationService
    {
        readonly Microsoft.Phone.Controls.PhoneApplicationFrame frame;

        internal NavigationService(Microsoft.Phone.Controls.PhoneApplicationFrame frame)
        {
            this.frame = frame;
        }

        public bool CanGoBack => frame.CanGoBack;

        public void Navigate(Uri source) => frame.Navigate(source);

        public void GoBack() => frame.GoBack();
    }
}

namespace System.Windows.Controls
{
    public class Panel : FrameworkElement { }

    public class Grid : Panel { }

    public class StackPanel : Panel { }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; }
        public double FontSize { get; set; }
    }

    public class Image : FrameworkElement
    {
        public Media.ImageSource Source { get; set; }
    }

    public class ProgressBar : FrameworkElement
    {
        public bool IsIndeterminate { get; set; }
        public double Value { get; set; }
        public double Maximum { get; set; }
    }

    public class SelectionChangedEventArgs : RoutedEventArgs { }

    public class ListBox : FrameworkElement
    {
        object selected;

        public List<object> Items { get; } = new List<object>();

        /// <summary>
        /// Read-only here, while Silverlight's SelectedIndex can also be set.
        /// </summary>
        public int SelectedIndex => Items.IndexOf(selected);

        public object SelectedItem
        {
            get => selected;
            set
            {
                if (value == selected) return;
                selected = value;
                // These arguments carry no AddedItems or RemovedItems, unlike Silverlight's.
                SelectionChanged?.Invoke(this, new SelectionChangedEventArgs());
            }
        }

        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;
    }
}

namespace System.Windows.Media
{
    public class Brush { }

    public class SolidColorBrush : Brush
    {
        public SolidColorBrush(Color color)
        {
            Color = color;
        }

        public Color Color { get; }
    }

    public record struct Color(byte A, byte R, byte G, byte B);

    public static class Colors
    {
        public static Color Black => new Color(255, 0, 0, 0);
    }

    public class ImageSource { }

    public class Transform { }
}

namespace System.Windows.Media.Animation
{
    public class Storyboard
    {
        public bool Began { get; private set; }

        /// <summary>
        /// Only records the call; nothing is animated, unlike Silverlight's Storyboard.
        /// </summary>
        public void Begin() => Began = true;
    }
}

namespace System.Windows.Media.Imaging
{
    public class BitmapSource : ImageSource
    {
        internal SKBitmap Pixels;

        public int PixelWidth => Pixels.Width;
        public int PixelHeight => Pixels.Height;
    }

    public class DownloadProgressEventArgs : EventArgs
    {
        public int Progress { get; init; }
    }

    public class BitmapImage : BitmapSource
    {
        public BitmapImage() { }

        // Downloads the image over HTTP; progress, then ImageOpened, come on the dispatcher.
        public BitmapImage(Uri uriSource)
        {
            UriSource = uriSource;
            var client = new Net.WebClient();
            client.DownloadProgressChanged += (sender, e) => DownloadProgress?.Invoke(this, new DownloadProgressEventArgs { Progress = e.ProgressPercentage });
            client.DownloadDataCompleted += (sender, e) =>
            {
                // A failed download or undecodable data raises nothing here, while Silverlight's
                // BitmapImage raises ImageFailed.
                if (e.Error != null || (Pixels = SKBitmap.Decode(e.Result)) == null) return;
                DownloadProgress?.Invoke(this, new DownloadProgressEventArgs { Progress = 100 });
                ImageOpened?.Invoke(this, new RoutedEventArgs());
            };
            client.DownloadDataAsync(uriSource);
        }

        public Uri UriSource { get; }

        public event EventHandler<DownloadProgressEventArgs> DownloadProgress;
        public event EventHandler<RoutedEventArgs> ImageOpened;
    }

    public class WriteableBitmap : BitmapSource
    {
        internal WriteableBitmap(SKBitmap pixels)
        {
            Pixels = pixels;
        }

        public WriteableBitmap(BitmapSource source) : this(source.Pixels.Copy()) { }

        // The pixels of the element, which here is an Image showing a bitmap.
        public WriteableBitmap(UIElement element, Transform transform) : this((BitmapSource)((Controls.Image)element).Source) { }

        public void SaveJpeg(Stream targetStream, int targetWidth, int targetHeight, int orientation, int quality)
        {
            var pixels = targetWidth == PixelWidth && targetHeight == PixelHeight
                ? Pixels
                : Pixels.Resize(new SKImageInfo(targetWidth, targetHeight), SKSamplingOptions.Default);
            pixels.Encode(targetStream, SKEncodedImageFormat.Jpeg, quality);
        }
    }
}
