using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Obsalin;
using Sunny.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class PluginTests
{
    internal const string Key = "ENCRYPTION_KEY_PLACEHOLDER";
    static readonly string SiteUrl = StartSite();

    static string StartSite()
    {
        string url = "http://127.0.0.1:18480";
        new IndonetworkSite(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "indonetwork.json")).Start(url);
        Environment.SetEnvironmentVariable("INDONETWORK_URL", url);
        return url;
    }

    static AppPlugin NewPlugin(string keyword, string password)
    {
        // Start's awaits then resume through the Windows Forms context, which Run's DoEvents loop
        // pumps on this thread.
        SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
        var plugin = new AppPlugin(new Account { Code = "acc", Id = "7" }, new Form());
        var session = plugin.FrmPlugin.Session;
        session.SearchKeyword = keyword;
        var cfg = session.Cfg;
        // Zero on both ends makes each Wait a zero-second delay.
        cfg.IntervalListMin = cfg.IntervalListMax = cfg.IntervalNextPageMin = cfg.IntervalNextPageMax = cfg.IntervalDetailMin = cfg.IntervalDetailMax = 0;
        cfg.Username = "demo";
        // Encrypted under the same key name Start decrypts with.
        cfg.Password = password.EncryptRSA(Key);
        return plugin;
    }

    static AppSession Run(AppPlugin plugin)
    {
        plugin.Start();
        var session = plugin.FrmPlugin.Session;
        // Polls every 5 ms and gives up after 30 seconds, returning the session whether or not the
        // run finished.
        for (var end = DateTime.Now.AddSeconds(30); session.IsProcessing && DateTime.Now < end; Thread.Sleep(5)) Application.DoEvents();
        return session;
    }

    [Fact]
    public void HostCallsReachTheWorkerForm()
    {
        var plugin = new AppPlugin(new Account { Code = "acc", Id = "7" }, new Form());
        Assert.StartsWith("acc", plugin.Name());
        Assert.EndsWith("7", plugin.Name());
        Assert.Same(plugin.PluginForm(), plugin.FrmPlugin.Parent);
        var session = plugin.FrmPlugin.Session;
        session.JmlInsert = session.JmlUpdate = session.JmlIgnored = 2;
        plugin.ResetCount();
        Assert.Equal(new[] { 0, 0, 0 }, new[] { session.JmlInsert, session.JmlUpdate, session.JmlIgnored });
        plugin.Stop();
        // Stop is expected to dispose the plugin's form.
        Assert.True(plugin.FrmPlugin.IsDisposed);
    }

    [Fact]
    public void RunInsertsThenUpdatesLeadsInThePhoneFormat()
    {
        var plugin = NewPlugin("kayu", "rahasia");
        plugin.FrmPlugin.Session.Cfg.PhoneFormat = "<span class=\"f16\">+62</span> Indonesia";
        var session = Run(plugin);
        // Three distinct sellers are inserted and one repeated seller gives the single update.
        Assert.Equal(new[] { "+6281234567890", "+6281311112222", "" }, session.Results.Select(l => l.Phone));
        Assert.Equal(SiteUrl + "/ad/4", session.Results[0].Url);
        Assert.Equal(new[] { 3, 1 }, new[] { session.JmlInsert, session.JmlUpdate });
        // Results survive between runs, so every ad seen again is an update: 1 + 4 = 5, inserts
        // stay 3.
        Run(plugin);
        Assert.Equal(new[] { 3, 5 }, new[] { session.JmlInsert, session.JmlUpdate });
    }

    [Fact]
    public void LoginAndFiltersDecideWhichAdsAreIgnored()
    {
        var wrongPassword = NewPlugin("", "salah");
        wrongPassword.FrmPlugin.Session.Cfg.IsSaveOnlyHasPhone = true;
        var session = Run(wrongPassword);
        Assert.Empty(session.Results);
        Assert.Equal(5, session.JmlIgnored);

        var plugin = NewPlugin("", "rahasia");
        var cfg = plugin.FrmPlugin.Session.Cfg;
        cfg.PhoneFormat = "<span class=\"f16\">0</span> Lokal";
        // The \r is trimmed away; with code "0" a phone must start 0812 or 0857.
        cfg.FilterUrls = "/ad/1\r\n/ad/9";
        cfg.FilterPhoneInitial = "812|||857";
        session = Run(plugin);
        Assert.Equal(new[] { "Budi Santoso", "Andi Wijaya" }, session.Results.Select(l => l.Name));
        Assert.Equal("081234567890", session.Results[0].Phone);
        Assert.Equal(3, session.JmlIgnored);
    }
}

public class SettingsFormTests
{
    /// <summary>
    /// Field names must match the designer's private fields.
    /// </summary>
    static T Get<T>(Form form, string name)
    {
        return (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
    }

    static FrmIndonetworkCoIdSetting Open(AppSettings cfg)
    {
        var form = new FrmIndonetworkCoIdSetting(new AppSession("acc", "indonetwork.co.id", cfg));
        // Show raises Load, which fills the boxes from cfg.
        form.Show();
        return form;
    }

    [Fact]
    public void OkSavesTheBoxesWithThePasswordEncrypted()
    {
        var cfg = new AppSettings { Password = "lama".EncryptRSA(PluginTests.Key) };
        var form = Open(cfg);
        Assert.Equal("lama", Get<UITextBox>(form, "Password").Text);
        Get<UITextBox>(form, "Username").Text = "demo";
        Get<UITextBox>(form, "Password").Text = "baru";
        Get<UITextBox>(form, "IntervalDetailMax").Text = "abc";
        // Closes the last open form, so a modal form raised by the rejected OK cannot block the
        // test.
        var closeMessage = new System.Windows.Forms.Timer { Enabled = true };
        closeMessage.Tick += (s, e) => Application.OpenForms.Cast<Form>().Last().Close();
        Get<Button>(form, "btnOK").PerformClick();
        closeMessage.Dispose();
        // "abc" blocks the save, so cfg keeps its old values.
        Assert.Equal("", cfg.Username);
        Get<UITextBox>(form, "IntervalDetailMax").Text = "";
        Get<Button>(form, "btnOK").PerformClick();
        Assert.Equal("demo", cfg.Username);
        Assert.NotEqual("baru", cfg.Password);
        Assert.Equal("baru", cfg.Password.DecryptRSA(PluginTests.Key));
        Assert.Equal(1, cfg.IntervalDetailMax);
    }

    [Fact]
    public void ResetPutsTheDefaultsBack()
    {
        var form = Open(new AppSettings { Username = "demo", IntervalListMax = 9 });
        Get<Button>(form, "BtnReset").PerformClick();
        Assert.Equal("", Get<UITextBox>(form, "Username").Text);
        Assert.Equal("5", Get<UITextBox>(form, "IntervalListMax").Text);
    }

    [Fact]
    public void PreviewPutsTheFormatCodeBeforeEachInitial()
    {
        var form = Open(new AppSettings());
        Get<UIComboBox>(form, "PhoneFormat").SelectedIndex = 0;
        Get<UITextBox>(form, "FilterPhoneInitial").Text = "812 |||813";
        Assert.StartsWith("+62812&#160;&#160;&#160;+62813&#160;", Get<UILabel>(form, "FilterPhoneInitialInfo").Text);
    }
}
