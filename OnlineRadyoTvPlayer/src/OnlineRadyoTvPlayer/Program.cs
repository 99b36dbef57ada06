/*
 * Runs the app on an STA thread, applying WinForms defaults before PlayerForm's message loop
 * starts; also defines immutable data records.
 */
using System;
using System.Windows.Forms;

namespace OnlineRadyoTvPlayer;

internal static class Program
{
    [STAThread]
    private static void Main()
    {
        ApplicationConfiguration.Initialize();
        Application.Run(new PlayerForm());
    }
}

internal sealed record CountryItem(int Id, string Name, string Slug, string Code)
{
    /// <summary>
    /// Returns only Name wherever items are rendered through ToString, replacing the record's
    /// default listing of every member.
    /// </summary>
    public override string ToString() => Name;
}

internal sealed record RadioItem(int Id, string Name, string PlayUrl, string CountryName);
internal sealed record FavoriteRadio(int Id, string Name, string PlayUrl, string CountryName);
internal sealed record PlayerSettings(string Theme);
