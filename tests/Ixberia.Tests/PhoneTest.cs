using System.IO.IsolatedStorage;
using SkiaSharp;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Ixberia.Tests
{
    // Each test starts with empty storage and Global, on the phone stand-in, whose server on 127.0.0.1 answers
    // the image search from three pictures and writes each Google Analytics hit to Screen.
    public abstract class PhoneTest
    {
        protected static readonly StringWriter Screen = new StringWriter();
        protected static readonly Phone Phone = new Phone(Pictures(), TextWriter.Synchronized(Screen), null);

        protected PhoneTest()
        {
            IsolatedStorageFile.GetUserStoreForApplication().Remove();
            Global.MediaUrl = Global.WebUrl = Global.NavegarDeseHistorial = null;
            Screen.GetStringBuilder().Clear();
        }

        protected static T Named<T>(string name) => (T)Phone.Frame.Content.FindName(name);

        protected static void Search(string words)
        {
            Phone.Do("type txtBuscar " + words);
            Phone.Do("button 1");
        }

        // From the start, through MainPage's search, to ImagePage showing red_car.jpg.
        protected static void OpenImage()
        {
            Phone.Start();
            Search("car");
            Phone.Do("pick ImagesPanel 1");
        }

        static string Pictures()
        {
            var folder = Directory.CreateTempSubdirectory().FullName;
            foreach (var name in new[] { "red_car.jpg", "red_rose.jpg", "blue_sky.jpg" })
            {
                using var bitmap = new SKBitmap(40, 30);
                bitmap.Erase(SKColors.Red);
                using var file = File.Create(Path.Combine(folder, name));
                bitmap.Encode(file, SKEncodedImageFormat.Jpeg, 90);
            }
            return folder;
        }
    }
}
