/*
 * Runs the native WebView2 checks as a standalone test program, sending all console output to a
 * log file and returning 0 only when the checks finish without throwing. It first confirms a
 * WebView2 runtime is available, then opens a CanvasWindow on a fresh temporary profile folder.
 * The checks run from the window's Loaded handler, which always calls EndNativeTest afterward.
 * Closing the window ends the message loop, and the profile folder is then deleted.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.Web.WebView2.Core;

namespace Chalkin;

static class NativeTests
{
    [STAThread]
    static int Main()
    {
        ApplicationConfiguration.Initialize();
        var output =
            Environment.GetEnvironmentVariable("CHALKIN_TEST_OUTPUT")
            ?? Path.GetDirectoryName(Application.ExecutablePath)!;
        Directory.CreateDirectory(output);
        using var log = new StreamWriter(Path.Combine(output, "native-tests.log"))
        { AutoFlush = true };
        Console.SetOut(log);
        Console.SetError(log);
        try
        {
            // This call throws when no runtime is installed, so it serves as the availability
            // check.
            CoreWebView2Environment.GetAvailableBrowserVersionString();
        }
        catch (Exception exception)
        {
            Console.Error.WriteLine(
                "Install the Evergreen WebView2 Runtime before native checks. " + exception.Message);
            return 1;
        }
        var profile = Path.Combine(Path.GetTempPath(), "chalkin-native-test-" + Guid.NewGuid());
        var exitCode = 1;
        using var window = new CanvasWindow(0, true, profile, false);
        var started = false;
        window.Loaded += async (_, _) =>
        {
            // The flag lets only the first Loaded event start the checks.
            if (started)
                return;
            started = true;
            try
            {
                await window.VerifyNativeBehavior(output);
                exitCode = 0;
                Console.WriteLine("All native WebView2 checks passed.");
            }
            catch (Exception exception)
            {
                Console.Error.WriteLine(exception);
            }
            finally
            {
                window.EndNativeTest();
            }
        };
        using var context = new ApplicationContext();
        window.Closed += (_, _) => context.ExitThread();
        window.Show();
        Application.Run(context);
        window.Dispose();
        // A profile that is still locked is only logged and leaves the exit code unchanged.
        try { Directory.Delete(profile, true); }
        catch (IOException)
        { Console.WriteLine("Temporary profile still in use: " + profile); }
        return exitCode;
    }
}
