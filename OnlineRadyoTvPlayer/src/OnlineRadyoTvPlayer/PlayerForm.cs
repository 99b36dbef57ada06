/*
 * Builds a window that lists countries and their radio stations from a web directory, plays the
 * selected stream in Windows Media Player, and keeps favorites and a theme choice in JSON files in
 * a per-user application data folder. The constructor lays out the controls, reloads the saved
 * favorites and theme, then fetches the country list. Choosing a country fetches that country's
 * radios through the same Get helper. Directory data arrives as lists of string-keyed dictionaries
 * whose values are copied into item objects by key. Every change to favorites or theme rewrites
 * the whole matching file through Save.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web.Script.Serialization;
using System.Windows.Forms;

namespace OnlineRadyoTvPlayer;

/// <summary>
/// Main window. Directory calls run synchronously on the UI thread, as the Setup's install does.
/// </summary>
internal sealed class PlayerForm : Form
{
    /// <summary>
    /// One serializer instance is shared by file reads, file writes and directory responses.
    /// </summary>
    private readonly JavaScriptSerializer _json = new();
    private readonly ComboBox _countries = new();
    private readonly ListBox _radios = new();
    private readonly ListBox _favorites = new();
    private readonly ComboBox _theme = new();
    private readonly Label _status = new();

    public PlayerForm()
    {
        Text = "Online Radyo Tv Player";
        StartPosition = FormStartPosition.CenterScreen;
        ClientSize = new Size(760, 430);
        Font = new Font("Segoe UI", 10F);
        // Build must run first because it attaches the ApplyTheme handler, which the saved theme
        // selection below then fires, so the start-up colors are applied.
        Build();
        var favorites = DataFile("favorites.json");
        // Each saved entry must carry the keys Id, Name, PlayUrl and CountryName; a missing key or
        // malformed JSON throws out of the constructor.
        if (File.Exists(favorites))
            foreach (var f in _json.Deserialize<List<Dictionary<string, object>>>(File.ReadAllText(favorites)))
                _favorites.Items.Add(new FavoriteRadio(Convert.ToInt32(f["Id"]), (string)f["Name"], (string)f["PlayUrl"], (string)f["CountryName"]));
        var settings = DataFile("settings.json");
        // Without a settings file the theme defaults to Koyu, which ApplyTheme treats as the dark
        // palette.
        _theme.SelectedItem = File.Exists(settings) ? _json.Deserialize<Dictionary<string, object>>(File.ReadAllText(settings))["Theme"] : "Koyu";
        // Attached after the saved theme is chosen, so a start does not rewrite settings.json.
        _theme.SelectedIndexChanged += (_, _) => Save("settings.json", new PlayerSettings((string)_theme.SelectedItem));
        // This runs last, so a connection error written by Get replaces the Hazır. text set in
        // Build, and on failure the country box stays empty.
        foreach (var c in Get("countries"))
            _countries.Items.Add(new CountryItem(Convert.ToInt32(c["id"]), (string)c["name"], (string)c["slug"], (string)c["code"]));
    }

    private void Build()
    {
        // These local factories keep the captions and the two secondary buttons uniform; every
        // Action button sits on the y=352 row beside Dinle.
        Label Caption(string text, int x, int y) => new() { Text = text, Font = new Font("Segoe UI", 10F, FontStyle.Bold), Bounds = new Rectangle(x, y, 200, 26) };
        Button Action(string text, int x) => new() { Text = text, Bounds = new Rectangle(x, 352, 150, 36), BackColor = Color.FromArgb(38, 52, 76), ForeColor = Color.White, FlatStyle = FlatStyle.Flat };
        _countries.DropDownStyle = ComboBoxStyle.DropDownList;
        _countries.Bounds = new Rectangle(24, 44, 340, 30);
        // Selecting a country replaces the radio list; the cast assumes every item in the box is a
        // CountryItem.
        _countries.SelectedIndexChanged += (_, _) => LoadRadios((CountryItem)_countries.SelectedItem);
        _theme.DropDownStyle = ComboBoxStyle.DropDownList;
        _theme.Items.AddRange(["Koyu", "Açık"]);
        _theme.Bounds = new Rectangle(616, 44, 120, 30);
        _theme.SelectedIndexChanged += (_, _) => ApplyTheme();
        _radios.DisplayMember = "Name";
        _radios.Bounds = new Rectangle(24, 82, 340, 260);
        // Double-click and Dinle share Play; the as cast with ?. turns an empty selection into
        // null, which Play reports instead of starting a process.
        _radios.DoubleClick += (_, _) => Play((_radios.SelectedItem as RadioItem)?.PlayUrl);
        _favorites.DisplayMember = "Name";
        _favorites.Bounds = new Rectangle(396, 82, 340, 260);
        _favorites.DoubleClick += (_, _) => Play((_favorites.SelectedItem as FavoriteRadio)?.PlayUrl);

        var play = new Button { Text = "Dinle", Bounds = new Rectangle(24, 352, 112, 36), BackColor = Color.FromArgb(220, 53, 69), ForeColor = Color.White, FlatStyle = FlatStyle.Flat, Font = new Font("Segoe UI", 10F, FontStyle.Bold) };
        play.FlatAppearance.BorderSize = 0;
        play.Click += (_, _) => Play((_radios.SelectedItem as RadioItem)?.PlayUrl);
        var add = Action("Favorilere ekle", 146);
        add.Click += (_, _) =>
        {
            // Duplicates are matched on Id only, so a second click on the same station does
            // nothing and leaves the file untouched.
            if (_radios.SelectedItem is not RadioItem r || _favorites.Items.Cast<FavoriteRadio>().Any(f => f.Id == r.Id)) return;
            _favorites.Items.Add(new FavoriteRadio(r.Id, r.Name, r.PlayUrl, r.CountryName));
            // The whole list is written each time, and the constructor reads it back on the next
            // start.
            Save("favorites.json", _favorites.Items);
        };
        var remove = Action("Favoriden çıkar", 396);
        remove.Click += (_, _) =>
        {
            if (_favorites.SelectedItem is not FavoriteRadio f) return;
            _favorites.Items.Remove(f);
            Save("favorites.json", _favorites.Items);
        };
        _status.Text = "Hazır.";
        _status.Bounds = new Rectangle(24, 400, 712, 24);

        Controls.AddRange([Caption("Ülke", 24, 16), Caption("Tema", 616, 16), Caption("Favoriler", 396, 56), _countries, _theme, _radios, _favorites, play, add, remove, _status]);
    }

    private void ApplyTheme()
    {
        // Any value other than Koyu, including Açık, selects the light palette.
        var dark = (string)_theme.SelectedItem == "Koyu";
        BackColor = dark ? Color.FromArgb(14, 20, 32) : Color.WhiteSmoke;
        ForeColor = dark ? Color.White : Color.Black;
        // Only these four controls get explicit colors; the captions and status label follow the
        // form's colors, and the buttons keep the colors they were created with.
        foreach (var list in new Control[] { _countries, _theme, _radios, _favorites })
        {
            list.BackColor = dark ? Color.FromArgb(38, 52, 76) : Color.White;
            list.ForeColor = ForeColor;
        }
    }

    private void LoadRadios(CountryItem country)
    {
        // The list is cleared before fetching, so a failed call leaves it empty instead of showing
        // the previous country's stations.
        _radios.Items.Clear();
        foreach (var r in Get("countries/" + country.Slug + "/radios"))
            _radios.Items.Add(new RadioItem(Convert.ToInt32(r["id"]), (string)r["name"], (string)r["playUrl"], (string)r["countryName"]));
    }

    private void Play(string? url)
    {
        if (url is null)
        {
            _status.Text = "Önce bir radyo seçin.";
            return;
        }
        // Windows finds Windows Media Player through App Paths, so no install path is needed.
        Process.Start(new ProcessStartInfo("wmplayer.exe", "\"" + url + "\"") { UseShellExecute = true });
        _status.Text = "Çalıyor: " + url;
    }

    // A failed call is reported in the status line and leaves the window usable.
    private List<Dictionary<string, object>> Get(string path)
    {
        try
        {
            using var web = new WebClient { Encoding = Encoding.UTF8 };
            // The variable is read on every call, so changing it affects the next request; path is
            // appended as is, so the base must end with a slash.
            var api = Environment.GetEnvironmentVariable("RADYO_TV_API") ?? "https://www.alrolin.example/api/";
            return _json.Deserialize<List<Dictionary<string, object>>>(web.DownloadString(api + path));
        }
        catch (Exception ex)
        {
            _status.Text = "Bağlantı hatası: " + ex.Message;
            // Returning an empty list lets the constructor and LoadRadios loop without null checks
            // or error handling of their own.
            return [];
        }
    }

    /// <summary>
    /// Both favorites.json and settings.json live in one per-user folder under ApplicationData.
    /// </summary>
    private static string DataFile(string name) => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Online Radyo Tv Player", name);

    private void Save(string name, object value)
    {
        // The folder may not exist before the first save, so it is created each time; creating an
        // existing folder is harmless.
        Directory.CreateDirectory(Path.GetDirectoryName(DataFile(name)));
        File.WriteAllText(DataFile(name), _json.Serialize(value));
    }
}
