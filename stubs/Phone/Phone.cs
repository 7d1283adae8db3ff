// Stands in for the phone: a console program that starts the app, shows the current page as text and takes the
// user's taps as typed commands. It also stands in for the phone's network: the app's HTTP goes through the
// phone's own server on 127.0.0.1, which answers the image search from a folder of images, serves those images
// and a page for each, and prints each Google Analytics hit.
// Start: dotnet run --project stubs/Phone -- <folder of images>
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Xml.Linq;
using Microsoft.Phone;
using Microsoft.Phone.Controls;
using Microsoft.Xna.Framework.Media;

public class Phone
{
    const string Commands = "commands: type <name> <text>, pick <name> <n>, button <n>, menu <n>, back, quit";
    public TextWriter Out;
    public TextReader In;
    public PhoneApplicationFrame Frame;
    readonly string images, server;

    public Phone(string imagesFolder, TextWriter output, TextReader input)
    {
        (images, Out, In) = (imagesFolder, output, input);
        var free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        var port = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        server = "http://127.0.0.1:" + port + "/";
        var listener = new HttpListener();
        listener.Prefixes.Add("http://*:" + port + "/");
        listener.Start();
        Task.Run(() => { while (true) { var context = listener.GetContext(); Task.Run(() => Answer(context)); } });
        WebRequest.DefaultWebProxy = new WebProxy(server);
        MediaLibrary.PicturesFolder = Path.GetFullPath("Pictures");
        Driver.Report = text => Out.WriteLine(text);
        Driver.Ask = (text, caption, button) =>
        {
            Out.WriteLine("[" + caption + "] " + text);
            if (button == MessageBoxButton.OK) return MessageBoxResult.OK;
            Out.WriteLine("ok or cancel?");
            return In.ReadLine()?.Trim() == "ok" ? MessageBoxResult.OK : MessageBoxResult.Cancel;
        };
    }

    static void Main(string[] args)
    {
        var phone = new Phone(args[0], Console.Out, Console.In);
        phone.Start();
        Console.WriteLine(Commands);
        string line;
        while ((line = Console.ReadLine()) != null && phone.Do(line)) { }
    }

    // Creates the app and opens its manifest's start page.
    public void Start()
    {
        var app = new Ixberia.App();
        Frame = (PhoneApplicationFrame)app.RootVisual;
        var manifest = XDocument.Load(app.GetType().Assembly.GetManifestResourceStream("WMAppManifest.xml"));
        var start = manifest.Descendants().First(e => e.Name.LocalName == "DefaultTask").Attribute("NavigationPage").Value;
        Frame.Navigate(new Uri("/" + start, UriKind.Relative));
        Settle();
    }

    // Runs one command of the user's; false when the user leaves the app.
    public bool Do(string line)
    {
        var words = line.Trim().Split(' ', 3);
        var page = Frame.Content;
        try
        {
            switch (words[0])
            {
                case "type": ((AutoCompleteBox)page.FindName(words[1])).Text = words.Length > 2 ? words[2] : ""; break;
                case "pick": var list = (ListBox)page.FindName(words[1]); list.SelectedItem = list.Items[int.Parse(words[2]) - 1]; break;
                case "button": page.ApplicationBar.Buttons[int.Parse(words[1]) - 1].Tap(); break;
                case "menu": page.ApplicationBar.MenuItems[int.Parse(words[1]) - 1].Tap(); break;
                case "back": if (!Frame.PressBack()) return false; break;
                case "quit": return false;
                default: Out.WriteLine(Commands); return true;
            }
        }
        catch (Exception e)
        {
            Out.WriteLine("error: " + e.Message);
        }
        Settle();
        return true;
    }

    void Settle()
    {
        Dispatcher.UI.Run();
        var page = Frame.Content;
        Out.WriteLine("== " + page.GetType().Name);
        foreach (var (name, element) in page.Names)
        {
            var text = Describe(element);
            if (text != null) Out.WriteLine(name + ": " + text + (element is UIElement { Visibility: Visibility.Collapsed } or UIElement { Opacity: 0 } ? " (hidden)" : ""));
        }
        var bar = page.ApplicationBar;
        for (int i = 0; bar != null && i < bar.Buttons.Count; i++) Out.WriteLine("button " + (i + 1) + ": " + bar.Buttons[i].Text);
        for (int i = 0; bar != null && i < bar.MenuItems.Count; i++) Out.WriteLine("menu " + (i + 1) + ": " + bar.MenuItems[i].Text);
    }

    static string Describe(object element) => element switch
    {
        TextBlock text => text.Text,
        AutoCompleteBox box => "[" + box.Text + "] suggestions: " + string.Join(", ", box.ItemsSource?.Cast<object>() ?? []),
        ListBox list => string.Concat(list.Items.Select((item, i) => "\n  " + (i + 1) + ". " + Describe(item))),
        Image image => (image.Source as BitmapImage)?.UriSource?.ToString(),
        ProgressBar bar => bar.IsIndeterminate ? "busy" : bar.Value + "%",
        WebBrowser browser => browser.Source?.ToString() ?? browser.Html,
        Storyboard story => story.Began ? "began" : null,
        _ => null
    };

    void Answer(HttpListenerContext context)
    {
        var request = context.Request;
        var path = request.Url.AbsolutePath;
        var file = Path.GetFileName(Uri.UnescapeDataString(path));
        try
        {
            var (type, body) = path switch
            {
                "/__utm.gif" => ("image/gif", Analytics(request)),
                "/xml.aspx" => ("text/xml", Encoding.UTF8.GetBytes(Search(request.QueryString["Query"]))),
                _ when path.StartsWith("/images/") => ("image/jpeg", File.ReadAllBytes(Path.Combine(images, file))),
                _ => ("text/html", Encoding.UTF8.GetBytes("<html><body><h1>" + file + "</h1><img src='" + ImageAddress(file) + "'/></body></html>"))
            };
            context.Response.ContentType = type;
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body);
        }
        catch (IOException)
        {
            context.Response.StatusCode = 404;
        }
        context.Response.Close();
    }

    byte[] Analytics(HttpListenerRequest request)
    {
        Out.WriteLine("analytics: " + string.Join(" ", request.QueryString.AllKeys.Select(key => key + "=" + request.QueryString[key])));
        return Convert.FromBase64String("R0lGODlhAQABAAAAACH5BAEAAAAALAAAAAABAAEAAAICRAEAOw==");
    }

    // The search service's answer: each image whose file name holds every word of the query.
    string Search(string query)
    {
        XNamespace ns = "http://schemas.microsoft.com/LiveSearch/2008/04/XML/multimedia";
        var words = (query ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var found = Directory.GetFiles(images).Select(Path.GetFileName).Where(f => words.All(w => f.Contains(w, StringComparison.OrdinalIgnoreCase)));
        return new XElement("SearchResponse", new XElement(ns + "Image", new XElement(ns + "Results", found.Select(f => new XElement(ns + "ImageResult",
            new XElement(ns + "Title", Path.GetFileNameWithoutExtension(f)),
            new XElement(ns + "MediaUrl", ImageAddress(f)),
            new XElement(ns + "Url", server + "pages/" + Uri.EscapeDataString(f)),
            new XElement(ns + "Thumbnail", ImageAddress(f))))))).ToString();
    }

    string ImageAddress(string file) => server + "images/" + Uri.EscapeDataString(file);
}
