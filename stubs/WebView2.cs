// Stand-in for the WebView2 package off Windows, where its runtime cannot run.
#nullable disable
using System;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Microsoft.Web.WebView2.Core
{
    public enum CoreWebView2CapturePreviewImageFormat { Png }

    public class CoreWebView2Environment(string userDataFolder)
    {
        public string UserDataFolder => userDataFolder;

        public static string GetAvailableBrowserVersionString() => "0.0";

        public static Task<CoreWebView2Environment> CreateAsync(
            string browserExecutableFolder = null, string userDataFolder = null) =>
            Task.FromResult(new CoreWebView2Environment(Directory.CreateDirectory(userDataFolder).FullName));
    }

    public class CoreWebView2(Control control, CoreWebView2Environment environment)
    {
        public CoreWebView2Environment Environment => environment;

        /// <summary>
        /// Draws the control itself and ignores the format argument, whereas the real method
        /// captures the rendered web page.
        /// </summary>
        public Task CapturePreviewAsync(CoreWebView2CapturePreviewImageFormat imageFormat, Stream imageStream)
        {
            using var bitmap = new Bitmap(control.Width, control.Height);
            control.DrawToBitmap(bitmap, new(Point.Empty, bitmap.Size));
            bitmap.Save(imageStream, System.Drawing.Imaging.ImageFormat.Png);
            return Task.CompletedTask;
        }
    }
}

namespace Microsoft.Web.WebView2.WinForms
{
    public class WebView2 : Control
    {
        public Core.CoreWebView2 CoreWebView2 { get; private set; }
        public event EventHandler NavigationCompleted;

        public Task EnsureCoreWebView2Async(Core.CoreWebView2Environment environment = null)
        {
            CoreWebView2 = new(this, environment);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Ignores the HTML and only raises NavigationCompleted, whereas the real control loads the
        /// page first.
        /// </summary>
        public void NavigateToString(string htmlContent) =>
            BeginInvoke(new Action(() => NavigationCompleted?.Invoke(this, new())));
    }
}
