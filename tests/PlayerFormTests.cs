/*
 * Drives PlayerForm through its real controls: private fields are reached by reflection, and
 * buttons are found by caption and clicked. The tests expect a directory service at RADYO_TV_API
 * or the built-in address that returns two countries with known stations. The playback test
 * expects the launched wmplayer to write the stream address to the file named by WMPLAYER_LOG. The
 * settings tests isolate their files by pointing XDG_CONFIG_HOME at a new temp folder.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using OnlineRadyoTvPlayer;
using Xunit;
using static PlayerFormTests;

// Each test shows a real window and some change process-wide environment variables.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class PlayerFormTests
{
    /// <summary>
    /// The field is looked up by name at run time, so renaming a form field breaks tests only when
    /// they run, and a wrong name fails with a NullReferenceException.
    /// </summary>
    internal static T Field<T>(object form, string name) => (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(form);

    /// <summary>
    /// Single throws if no direct child button, or more than one, has this caption.
    /// </summary>
    internal static void Click(Form form, string text) => form.Controls.OfType<Button>().Single(b => b.Text == text).PerformClick();

    [Fact]
    public void ListsCountriesAndTheChosenCountrysRadios()
    {
        using var form = new PlayerForm();
        form.Show();
        var countries = Field<ComboBox>(form, "_countries");
        // The countries are expected in the order the service returns them.
        Assert.Equal(["Türkiye", "Almanya"], countries.Items.Cast<object>().Select(c => c.ToString()));
        countries.SelectedIndex = 1;
        var radios = Field<ListBox>(form, "_radios");
        // GetItemText uses the Name display member set in Build.
        Assert.Equal(["Rhein Welle", "Spree Klassik"], radios.Items.Cast<object>().Select(radios.GetItemText));
    }

    [Fact]
    public void DinleHandsTheSelectedRadioToWindowsMediaPlayer()
    {
        var log = Path.GetTempFileName();
        Environment.SetEnvironmentVariable("WMPLAYER_LOG", log);
        using var form = new PlayerForm();
        form.Show();
        // Nothing is selected yet, so Play must report instead of launching.
        Click(form, "Dinle");
        Assert.Equal("Önce bir radyo seçin.", Field<Label>(form, "_status").Text);
        Field<ComboBox>(form, "_countries").SelectedIndex = 0;
        Field<ListBox>(form, "_radios").SelectedIndex = 1;
        Click(form, "Dinle");
        // Process.Start returns before the player writes, so the log is polled for up to 50 × 100
        // ms = 5 s.
        for (var i = 0; i < 50 && new FileInfo(log).Length == 0; i++) Thread.Sleep(100);
        // The quotes Play adds around the address are not part of the logged argument.
        Assert.Equal(["http://127.0.0.1:8600/stream/102"], File.ReadAllLines(log));
    }

    [Fact]
    public void AFailedCallShowsTheConnectionError()
    {
        using var form = new PlayerForm();
        form.Show();
        var status = Field<Label>(form, "_status");
        // The added country sits after the two from the service, so index 2 selects it, and its
        // unknown slug makes the radios request fail.
        Field<ComboBox>(form, "_countries").Items.Add(new CountryItem(9, "Yok", "yok", "XX"));
        Field<ComboBox>(form, "_countries").SelectedIndex = 2;
        Assert.StartsWith("Bağlantı hatası: ", status.Text);
        // The WebClient exception message carries the HTTP status, here expected to be 404.
        Assert.Contains("404", status.Text);

        var api = Environment.GetEnvironmentVariable("RADYO_TV_API");
        // Nothing is expected to listen on port 9, so the constructor's countries call fails; the
        // old value is restored right after because Get reads it on each call.
        Environment.SetEnvironmentVariable("RADYO_TV_API", "http://127.0.0.1:9/api/");
        using var offline = new PlayerForm();
        Environment.SetEnvironmentVariable("RADYO_TV_API", api);
        Assert.Empty(Field<ComboBox>(offline, "_countries").Items);
        Assert.StartsWith("Bağlantı hatası: ", Field<Label>(offline, "_status").Text);
    }
}

public class PlayerSettingsTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test gets an empty config folder, which is
    /// where ApplicationData resolves on Unix-like systems.
    /// </summary>
    public PlayerSettingsTests() => Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()));

    [Fact]
    public void AFavoriteIsAddedOnceKeptAndRemoved()
    {
        using var form = new PlayerForm();
        form.Show();
        Field<ComboBox>(form, "_countries").SelectedIndex = 1;
        Field<ListBox>(form, "_radios").SelectedIndex = 0;
        Click(form, "Favorilere ekle");
        // The second click must be ignored by the Id check.
        Click(form, "Favorilere ekle");
        // A fresh form proves the favorite was written to disk and read back.
        using var again = new PlayerForm();
        again.Show();
        var favorites = Field<ListBox>(again, "_favorites");
        Assert.Equal([new FavoriteRadio(201, "Rhein Welle", "http://127.0.0.1:8600/stream/201", "Almanya")], favorites.Items.Cast<FavoriteRadio>());
        favorites.SelectedIndex = 0;
        Click(again, "Favoriden çıkar");
        // Removing a favorite rewrites the file, so a third form loads no favorites.
        Assert.Empty(Field<ListBox>(new PlayerForm(), "_favorites").Items);
    }

    [Fact]
    public void TheChosenThemeAppliesAtOnceAndIsKept()
    {
        using var form = new PlayerForm();
        // No settings file exists yet, so the constructor applies the dark default without the
        // form being shown.
        Assert.Equal(Color.FromArgb(14, 20, 32), form.BackColor);
        Field<ComboBox>(form, "_theme").SelectedItem = "Açık";
        Assert.Equal(Color.WhiteSmoke, form.BackColor);
        Assert.Equal(Color.White, Field<ListBox>(form, "_radios").BackColor);
        // The choice was saved by the SelectedIndexChanged handler that is attached after loading.
        Assert.Equal(Color.WhiteSmoke, new PlayerForm().BackColor);
    }
}
