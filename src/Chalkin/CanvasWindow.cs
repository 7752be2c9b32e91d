/*
 * Opens a borderless form on one screen, and once it loads, starts WebView2 with a profile in the
 * given folder and shows a canvas that fills the window. Loaded fires when that navigation
 * completes. Call VerifyNativeBehavior only after Loaded, because CoreWebView2 is null until
 * initialization finishes. It checks the profile folder and that a PNG capture matches the
 * control's size. EndNativeTest closes the window.
 */
using System;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;

namespace Chalkin;

// A borderless window over a screen whose WebView2 shows a canvas.
class CanvasWindow : Form
{
    const string CanvasPage =
        "<canvas style=position:fixed;inset:0;width:100%;height:100%></canvas>";
    readonly WebView2 webView = new() { Dock = DockStyle.Fill };
    readonly string userDataFolder;

    public event EventHandler? Loaded;

    public CanvasWindow(int screen, bool fullScreen, string userDataFolder, bool topMost)
    {
        this.userDataFolder = userDataFolder;
        FormBorderStyle = FormBorderStyle.None;
        StartPosition = FormStartPosition.Manual;
        // Full screen covers the whole monitor, taskbar included; otherwise only the working area
        // is used. A screen index outside Screen.AllScreens throws IndexOutOfRangeException.
        Bounds = fullScreen ? Screen.AllScreens[screen].Bounds : Screen.AllScreens[screen].WorkingArea;
        TopMost = topMost;
        Controls.Add(webView);
        webView.NavigationCompleted += (_, _) => Loaded?.Invoke(this, EventArgs.Empty);
        Load += async (_, _) =>
        {
            await webView.EnsureCoreWebView2Async(
                await CoreWebView2Environment.CreateAsync(null, userDataFolder));
            webView.NavigateToString(CanvasPage);
        };
    }

    public async Task VerifyNativeBehavior(string output)
    {
        var folder = webView.CoreWebView2.Environment.UserDataFolder;
        if (folder != userDataFolder)
            throw new InvalidOperationException($"Profile is {folder}, not {userDataFolder}.");
        var capture = Path.Combine(output, "canvas.png");
        // The using block closes the file before Image.FromFile reads it back, so the capture is
        // fully written first.
        using (var file = File.Create(capture))
            await webView.CoreWebView2.CapturePreviewAsync(CoreWebView2CapturePreviewImageFormat.Png, file);
        using var image = Image.FromFile(capture);
        if (image.Size != webView.Size)
            throw new InvalidOperationException($"Capture is {image.Size}, not {webView.Size}.");
    }

    public void EndNativeTest() => Close();
}
