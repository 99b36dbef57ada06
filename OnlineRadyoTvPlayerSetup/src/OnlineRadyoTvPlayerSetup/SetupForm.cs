/*
 * Shows a single fixed-size setup window where the user picks an install folder and chooses
 * whether to get desktop and Start menu shortcuts. Clicking install copies two embedded resources,
 * the player executable and its icon, into that folder. It then creates the chosen shortcuts
 * through the WScript.Shell COM object and offers to start the copied program. The constructor
 * calls Build once to lay out the controls, and Install later reads those same control fields. Any
 * failure re-enables the button and keeps the window open for another attempt.
 */
using System.Diagnostics;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Runtime.InteropServices;

namespace OnlineRadyoTvPlayerSetup;

internal sealed class SetupForm : Form
{
    /// <summary>
    /// Holds the install folder typed or browsed by the user; Install trims it and uses it as the
    /// target directory.
    /// </summary>
    private readonly TextBox _path = new();
    private readonly Button _install = new();
    private readonly ProgressBar _progress = new();
    private readonly CheckBox _desktop = new();
    private readonly CheckBox _startMenu = new();
    private readonly Label _status = new();

    public SetupForm()
    {
        Text = "Online Radyo Tv Player Kurulum";
        StartPosition = FormStartPosition.CenterScreen;
        FormBorderStyle = FormBorderStyle.FixedDialog;
        MaximizeBox = false;
        ClientSize = new Size(760, 430);
        BackColor = Color.FromArgb(14, 20, 32);
        ForeColor = Color.White;
        Font = new Font("Segoe UI", 10F);
        // Reuses the setup executable's own icon for the window; if none is found, the default
        // form icon stays.
        var icon = Icon.ExtractAssociatedIcon(Application.ExecutablePath);
        if (icon is not null) Icon = icon;
        Build();
    }

    private void Build()
    {
        // The left panel covers the full 430-pixel client height and is repainted with a fresh
        // gradient brush on every Paint event, which disposes the brush afterwards.
        var left = new Panel { Bounds = new Rectangle(0, 0, 260, 430) };
        left.Paint += (_, e) =>
        {
            using var brush = new LinearGradientBrush(left.ClientRectangle, Color.FromArgb(0, 65, 170), Color.FromArgb(0, 130, 220), LinearGradientMode.Vertical);
            e.Graphics.FillRectangle(brush, left.ClientRectangle);
        };
        Controls.Add(left);
        left.Controls.Add(new Label { Text = "BRAVANIA Teknoloji", ForeColor = Color.White, Font = new Font("Segoe UI", 20F, FontStyle.Bold), Bounds = new Rectangle(24, 92, 210, 42) });
        left.Controls.Add(new Label { Text = "www.alrolin.example", ForeColor = Color.White, Font = new Font("Segoe UI", 12F, FontStyle.Bold), Bounds = new Rectangle(24, 150, 220, 30) });
        left.Controls.Add(new Label { Text = "0500 000 00 00", ForeColor = Color.White, Font = new Font("Segoe UI", 13F, FontStyle.Bold), Bounds = new Rectangle(24, 190, 220, 30) });

        var title = new Label { Text = "Online Radyo Tv Player", Font = new Font("Segoe UI", 19F, FontStyle.Bold), ForeColor = Color.White, Bounds = new Rectangle(300, 42, 390, 42) };
        var sub = new Label { Text = ".NET 9.0 istemez. Gerekli çalışma dosyaları programın içine dahil edilmiştir.", ForeColor = Color.FromArgb(190, 205, 225), Bounds = new Rectangle(302, 94, 410, 42) };
        var folder = new Label { Text = "Kurulum klasörü", ForeColor = Color.FromArgb(255, 211, 77), Font = new Font("Segoe UI", 10F, FontStyle.Bold), Bounds = new Rectangle(302, 150, 180, 26) };
        // Defaults to a per-user folder under local application data, for example
        // ...\Local\Programs\Online Radyo Tv Player.
        _path.Text = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Programs", "Online Radyo Tv Player");
        _path.Bounds = new Rectangle(302, 180, 350, 30);
        var browse = new Button { Text = "Seç", Bounds = new Rectangle(662, 179, 62, 32), BackColor = Color.FromArgb(38, 52, 76), ForeColor = Color.White, FlatStyle = FlatStyle.Flat };
        browse.FlatAppearance.BorderColor = Color.FromArgb(78, 95, 125);
        browse.Click += (_, _) =>
        {
            // The dialog opens at the current path, and a cancelled dialog leaves the text
            // unchanged.
            using var dialog = new FolderBrowserDialog { SelectedPath = _path.Text };
            if (dialog.ShowDialog(this) == DialogResult.OK) _path.Text = dialog.SelectedPath;
        };

        _desktop.Text = "Masaüstü kısayolu oluştur";
        _desktop.Checked = true;
        _desktop.ForeColor = Color.White;
        _desktop.Bounds = new Rectangle(302, 232, 260, 28);
        _startMenu.Text = "Başlat menüsü kısayolu oluştur";
        _startMenu.Checked = true;
        _startMenu.ForeColor = Color.White;
        _startMenu.Bounds = new Rectangle(302, 264, 280, 28);

        _progress.Bounds = new Rectangle(302, 316, 422, 22);
        _status.Text = "Kuruluma hazır.";
        _status.ForeColor = Color.FromArgb(190, 205, 225);
        _status.Bounds = new Rectangle(302, 348, 420, 28);
        _install.Text = "Kur";
        _install.Bounds = new Rectangle(612, 376, 112, 36);
        _install.BackColor = Color.FromArgb(220, 53, 69);
        _install.ForeColor = Color.White;
        _install.FlatStyle = FlatStyle.Flat;
        _install.FlatAppearance.BorderSize = 0;
        _install.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
        // Install runs synchronously on the UI thread when the button is clicked.
        _install.Click += (_, _) => Install();

        // These controls go straight onto the form, beside the left panel that was added first.
        Controls.AddRange([title, sub, folder, _path, browse, _desktop, _startMenu, _progress, _status, _install]);
    }

    private void Install()
    {
        try
        {
            // Disabling the button blocks a second click while installing; it is re-enabled only
            // in the catch block, because success closes the form.
            _install.Enabled = false;
            _progress.Value = 15;
            _status.Text = "Dosyalar hazırlanıyor...";
            // An empty or whitespace-only path makes CreateDirectory throw, and the catch block
            // below reports it.
            var dir = _path.Text.Trim();
            Directory.CreateDirectory(dir);
            var app = Path.Combine(dir, "Online-Radyo-Tv-Player.exe");
            var ico = Path.Combine(dir, "OnlineRadyoTvPlayer.ico");
            ExtractResource("Online-Radyo-Tv-Player.exe", app);
            _progress.Value = 55;
            // The icon is written before any shortcut is made, because each shortcut's icon
            // location points to this file.
            ExtractResource("OnlineRadyoTvPlayer.ico", ico);
            if (_desktop.Checked)
                CreateShortcut(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), "Online Radyo Tv Player.lnk"), app, ico);
            if (_startMenu.Checked)
            {
                // The Start menu subfolder is created first so the shortcut file has an existing
                // directory to be saved into.
                var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.StartMenu), "Programs", "Online Radyo Tv Player");
                Directory.CreateDirectory(folder);
                CreateShortcut(Path.Combine(folder, "Online Radyo Tv Player.lnk"), app, ico);
            }
            _progress.Value = 100;
            _status.Text = "Kurulum tamamlandı.";
            if (MessageBox.Show(this, "Kurulum tamamlandı. Program açılsın mı?", "Online Radyo Tv Player", MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.Yes)
                Process.Start(new ProcessStartInfo(app) { UseShellExecute = true });
            // Closing the main form passed to Application.Run ends the setup process.
            Close();
        }
        catch (Exception ex)
        {
            // Files already copied before the failure stay on disk; the user can fix the path and
            // click again.
            _install.Enabled = true;
            MessageBox.Show(this, "Kurulum hatası: " + ex.Message, "Online Radyo Tv Player", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    private static void ExtractResource(string name, string target)
    {
        // The name must match the embedded manifest resource name exactly; a missing resource
        // throws with that name, so the error box shows which file was not found.
        using var input = Assembly.GetExecutingAssembly().GetManifestResourceStream(name) ?? throw new InvalidOperationException(name + " bulunamadı.");
        // File.Create overwrites an existing file, so a repeat install replaces the earlier copy.
        using var output = File.Create(target);
        input.CopyTo(output);
    }

    private static void CreateShortcut(string shortcutPath, string targetPath, string iconPath)
    {
        // A null type means the WScript.Shell ProgID is not registered on this machine.
        var shellType = Type.GetTypeFromProgID("WScript.Shell") ?? throw new InvalidOperationException("WScript.Shell bulunamadı.");
        // Dynamic binding lets the COM shell object be called late-bound, without an interop
        // assembly.
        dynamic shell = Activator.CreateInstance(shellType)!;
        dynamic shortcut = shell.CreateShortcut(shortcutPath);
        shortcut.TargetPath = targetPath;
        // The shortcut starts the program in its own install folder.
        shortcut.WorkingDirectory = Path.GetDirectoryName(targetPath);
        shortcut.IconLocation = iconPath;
        shortcut.Save();
        // The shortcut object is released before the shell object that created it.
        Marshal.FinalReleaseComObject(shortcut);
        Marshal.FinalReleaseComObject(shell);
    }
}
