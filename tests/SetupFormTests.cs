/*
 * Exercises the installer form by clicking Kur and answering the message boxes it raises. The
 * install runs synchronously and a message box blocks the click, so Answer arms a timer before the
 * click that finds the box, records its text and presses a button. The last test calls the private
 * resource extractor directly through reflection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using OnlineRadyoTvPlayerSetup;
using Xunit;
using static PlayerFormTests;

public class SetupFormTests
{
    // Under Mono a message box is a form: the timer reads the next one's text and clicks its button.
    private static List<string> Answer(string button)
    {
        var texts = new List<string>();
        // The WinForms timer ticks on the UI thread while the modal box runs its message loop; it
        // stops after answering, so each call handles only one box.
        var timer = new Timer { Interval = 200, Enabled = true };
        timer.Tick += (_, _) =>
        {
            if (Application.OpenForms.Cast<Form>().LastOrDefault(f => f.GetType().Name == "MessageBoxForm") is not { } box) return;
            timer.Stop();
            // msgbox_text is the box's private field that holds its message.
            texts.Add(Field<string>(box, "msgbox_text"));
            Click(box, button);
        };
        // The list is still empty here; it is filled during the later click.
        return texts;
    }

    [Fact]
    public void InstallWritesTheBuiltPlayerAndItsIcon()
    {
        var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        var form = new SetupForm();
        form.Show();
        Field<TextBox>(form, "_path").Text = dir;
        // Both options are cleared so the test checks only the files in dir.
        Field<CheckBox>(form, "_desktop").Checked = Field<CheckBox>(form, "_startMenu").Checked = false;
        var texts = Answer("No");
        Click(form, "Kur");
        // Answering No means exactly one box is expected, and the form is expected to close
        // itself.
        Assert.Contains("Program açılsın mı?", Assert.Single(texts));
        Assert.True(form.IsDisposed);
        // The installed player must match byte for byte the copy built into the tests' working
        // folder.
        Assert.Equal(File.ReadAllBytes("Online-Radyo-Tv-Player.exe"), File.ReadAllBytes(Path.Combine(dir, "Online-Radyo-Tv-Player.exe")));
        Assert.True(File.Exists(Path.Combine(dir, "OnlineRadyoTvPlayer.ico")));
    }

    [Fact]
    public void AnEmptyPathShowsTheErrorAndEnablesKurAgain()
    {
        using var form = new SetupForm();
        form.Show();
        // A blank path is expected to fail and show one error box.
        Field<TextBox>(form, "_path").Text = " ";
        var texts = Answer("OK");
        Click(form, "Kur");
        Assert.StartsWith("Kurulum hatası: ", Assert.Single(texts));
        Assert.True(Field<Button>(form, "_install").Enabled);
    }

    [Fact]
    public void AResourceThatIsNotEmbeddedThrowsAndLeavesNoFile()
    {
        var target = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        var extract = typeof(SetupForm).GetMethod("ExtractResource", BindingFlags.NonPublic | BindingFlags.Static)!;
        // Reflection wraps the thrown exception, so the real one is the inner exception.
        var error = Assert.Throws<TargetInvocationException>(() => extract.Invoke(null, ["Yok.exe", target]));
        Assert.IsType<InvalidOperationException>(error.InnerException);
        // A failed extract must not leave a partial file at target.
        Assert.False(File.Exists(target));
    }
}
