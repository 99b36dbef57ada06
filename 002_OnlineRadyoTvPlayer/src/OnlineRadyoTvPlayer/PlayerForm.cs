using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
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
    private readonly JavaScriptSerializer _json = new();
    private readonly ComboBox _countries = new();
    private readonly ListBox _radios = new();
    private readonly Label _status = new();

    public PlayerForm()
    {
        Text = "Online Radyo Tv Player";
        StartPosition = FormStartPosition.CenterScreen;
        ClientSize = new Size(760, 430);
        BackColor = Color.FromArgb(14, 20, 32);
        ForeColor = Color.White;
        Font = new Font("Segoe UI", 10F);
        Build();
        foreach (var c in Get("countries"))
            _countries.Items.Add(new CountryItem(Convert.ToInt32(c["id"]), (string)c["name"], (string)c["slug"], (string)c["code"]));
    }

    private void Build()
    {
        var country = new Label { Text = "Ülke", ForeColor = Color.FromArgb(255, 211, 77), Font = new Font("Segoe UI", 10F, FontStyle.Bold), Bounds = new Rectangle(24, 20, 340, 26) };
        _countries.DropDownStyle = ComboBoxStyle.DropDownList;
        _countries.Bounds = new Rectangle(24, 48, 340, 30);
        _countries.SelectedIndexChanged += (_, _) => LoadRadios((CountryItem)_countries.SelectedItem);
        _radios.DisplayMember = "Name";
        _radios.Bounds = new Rectangle(24, 86, 340, 270);
        _radios.DoubleClick += (_, _) => Play((_radios.SelectedItem as RadioItem)?.PlayUrl);

        var play = new Button { Text = "Dinle", Bounds = new Rectangle(24, 366, 112, 36), BackColor = Color.FromArgb(220, 53, 69), ForeColor = Color.White, FlatStyle = FlatStyle.Flat, Font = new Font("Segoe UI", 10F, FontStyle.Bold) };
        play.FlatAppearance.BorderSize = 0;
        play.Click += (_, _) => Play((_radios.SelectedItem as RadioItem)?.PlayUrl);
        _status.Text = "Hazır.";
        _status.ForeColor = Color.FromArgb(190, 205, 225);
        _status.Bounds = new Rectangle(24, 404, 712, 24);

        Controls.AddRange([country, _countries, _radios, play, _status]);
    }

    private void LoadRadios(CountryItem country)
    {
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

    /// <summary>
    /// A failed call leaves the lists as they are and reports the error in the status line, so the
    /// window stays usable.
    /// </summary>
    private List<Dictionary<string, object>> Get(string path)
    {
        try
        {
            using var web = new WebClient { Encoding = Encoding.UTF8 };
            var api = Environment.GetEnvironmentVariable("RADYO_TV_API") ?? "https://www.alrolin.example/api/";
            return _json.Deserialize<List<Dictionary<string, object>>>(web.DownloadString(api + path));
        }
        catch (Exception ex)
        {
            _status.Text = "Bağlantı hatası: " + ex.Message;
            return [];
        }
    }
}
