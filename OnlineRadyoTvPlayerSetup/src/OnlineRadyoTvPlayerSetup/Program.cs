/*
 * Starts the WinForms message loop with the setup window as its main form.
 */
namespace OnlineRadyoTvPlayerSetup;

internal static class Program
{
    [STAThread]
    private static void Main()
    {
        ApplicationConfiguration.Initialize();
        Application.Run(new SetupForm());
    }
}
