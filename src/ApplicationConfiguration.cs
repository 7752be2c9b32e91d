using System.Windows.Forms;

/// <summary>
/// Applies the process-wide Windows Forms settings, so it must run before any window or control is
/// created.
/// </summary>
internal static class ApplicationConfiguration
{
    public static void Initialize()
    {
        Application.EnableVisualStyles();
        Application.SetCompatibleTextRenderingDefault(false);
#if NET
        Application.SetHighDpiMode(HighDpiMode.PerMonitorV2);
#endif
    }
}
