// .NET Framework 4.8 lacks what the ApplicationConfiguration files call and what records need.
// Both programs compile this file.
namespace System.Windows.Forms
{
    internal enum HighDpiMode { SystemAware }
}

namespace System.Runtime.CompilerServices
{
    internal static class IsExternalInit { }
}

internal static class ApplicationDpiExtensions
{
    [System.Runtime.InteropServices.DllImport("user32.dll")]
    private static extern bool SetProcessDPIAware();

    extension(System.Windows.Forms.Application)
    {
        // SystemAware is the only mode offered; user32 exists only on Windows.
        public static bool SetHighDpiMode(System.Windows.Forms.HighDpiMode mode) => System.Environment.OSVersion.Platform == System.PlatformID.Win32NT && SetProcessDPIAware();
    }
}
