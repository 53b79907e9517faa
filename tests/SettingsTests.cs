using System;
using System.IO;
using System.Windows.Forms;
using midania;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Tests run one at a time because When scans the process-wide Application.OpenForms and each test
/// blocks in a modal dialog.
/// </summary>
public class SettingsTests
{
    // Tests begin behind the interlocking check, with the signal a host is given.
    internal static FTPModule Signed(FTPModule module)
    {
        module.InterlockingSignal = StringTable.Get(283140352);
        return module;
    }

    // A timer on the dialog's own loop: once the open SettingsForm is ready, acts on it.
    internal static void When(Func<Form, bool> ready, Action<Form> act)
    {
        // A Windows Forms timer ticks only while a message loop pumps, so When must be called
        // before ShowSettings, whose dialog loop then runs the tick.
        Timer timer = new Timer { Interval = 50 };
        timer.Tick += (sender, e) =>
        {
            foreach (Form form in Application.OpenForms)
            {
                if (form is SettingsForm && ready(form))
                {
                    // The timer is disposed before act so that act runs once, even if closing the
                    // dialog lets another tick through.
                    timer.Dispose();
                    act(form);
                    return;
                }
            }
        };
        timer.Start();
    }

    /// <summary>
    /// Searches nested controls too; a missing name throws on [0].
    /// </summary>
    internal static Control Find(Control form, string name) => form.Controls.Find(name, true)[0];

    internal static void Click(Control form, string name) => ((Button)Find(form, name)).PerformClick();

    [Fact]
    public void ShowSettingsOkWritesTheEditedValuesBackAndCancelChangesNothing()
    {
        FTPModule module = Signed(new FTPModule { HostName = "old", UserName = "me", Password = "pw", RemoteDir = "in" });
        string shown = null;
        When(form => true, form =>
        {
            shown = string.Join(" ", Find(form, "textBox1").Text, Find(form, "textBox2").Text, Find(form, "textBox3").Text,
                Find(form, "numericUpDown1").Text, ((CheckBox)Find(form, "checkBox1")).Checked, Find(form, "textBox4").Text);
            Find(form, "textBox1").Text = "new";
            Find(form, "textBox3").Text = "secret";
            ((NumericUpDown)Find(form, "numericUpDown1")).Value = 2121;
            ((CheckBox)Find(form, "checkBox1")).Checked = false;
            Find(form, "textBox4").Text = "out";
            // button3 makes ShowSettings return true and writes the edits back; button4 in the
            // next call returns false and keeps HostName "new".
            Click(form, "button3");
        });
        Assert.True(module.ShowSettings());
        // Port 21 and passive mode True are the values shown for a module that never set them.
        Assert.Equal("old me pw 21 True in", shown);
        Assert.Equal("new me secret 2121 False out", string.Join(" ", module.HostName, module.UserName, module.Password, module.Port, module.PassiveMode, module.RemoteDir));

        When(form => true, form =>
        {
            Find(form, "textBox1").Text = "other";
            Click(form, "button4");
        });
        Assert.False(module.ShowSettings());
        Assert.Equal("new", module.HostName);
    }

    [Theory]
    [InlineData(true, false)]
    [InlineData(false, false)]
    [InlineData(true, true)]
    public void SettingsSavedAfterOkAreLoadedByTheNextCall(bool inFile, bool embedded)
    {
        string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
        // With inFile false the path is empty and the saved settings are read from
        // SettOutputString.
        FTPModule first = Signed(new FTPModule(inFile ? file : string.Empty, "ftp", "server", false, inFile));
        Form host = new Form();
        if (embedded)
        {
            host.Show();
            first.ParentControl = host;
        }
        When(form => true, form =>
        {
            Find(form, "textBox1").Text = "host1";
            Find(form, "textBox3").Text = "secret";
            Click(form, "button3");
        });
        Assert.True(first.ShowSettings());
        string saved = inFile ? File.ReadAllText(file) : first.SettOutputString;
        Assert.Contains("host1", saved);
        // The password is not saved as plain text, yet the next dialog shows it decoded as
        // "secret".
        Assert.DoesNotContain("secret", saved);

        string shown = null;
        When(form => true, form =>
        {
            shown = Find(form, "textBox1").Text + " " + Find(form, "textBox3").Text;
            Click(form, "button4");
        });
        Assert.False(first.ShowSettings());
        Assert.Equal("host1 secret", shown);
        host.Dispose();
    }

    [Fact]
    public void CallWithAnotherSignalReturnsFalseWithoutDialog()
    {
        // No timer is set, so a dialog opening here would block the test.
        FTPModule module = new FTPModule { InterlockingSignal = "another" };
        Assert.False(module.ShowSettings());
        Assert.False(module.GetFiles(out string[] files));
    }

    [Fact]
    public void SimpleSettingsGivesDefaultsForWhatIsAbsentAndReadsBackBoolsAndIntegers()
    {
        SimpleSettings written = new SimpleSettings(string.Empty, "Root", true, false);
        Assert.Equal("none", written.ReadString("Sec", "Name", "none"));
        written.WriteBool("Sec", "Flag", false, false);
        written.WriteInteger("Sec", "Count", 42, true);

        SimpleSettings read = new SimpleSettings(written.OutputString, "Root", true, false);
        // Section and key names match regardless of case.
        Assert.False(read.ReadBool("SEC", "FLAG", true));
        Assert.Equal(42, read.ReadInteger("Sec", "Count", 0));
        Assert.Equal(7, read.ReadInteger("Sec", "Missing", 7));
        // A key found only under another section still yields the default.
        Assert.Equal("none", read.ReadString("Other", "Count", "none"));
    }

    [Fact]
    public void PasswordCodecRoundTripsAndThrowsOnTextThatIsNotBase64()
    {
        Assert.Equal("pässwörd", PasswordCodec.Decode(PasswordCodec.Encode("pässwörd")));
        Assert.Equal(string.Empty, PasswordCodec.Encode(string.Empty));
        Assert.Throws<FormatException>(() => PasswordCodec.Decode("not base64!"));
    }

    [Fact]
    public void LocalizedResourcesHandsOutBothBitmaps()
    {
        Assert.NotNull(LocalizedResources.GetBackground());
        Assert.NotNull(LocalizedResources.GetIcon());
    }
}
