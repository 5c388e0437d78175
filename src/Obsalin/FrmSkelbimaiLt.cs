/*
 * Collects seller leads from indonetwork.co.id search results into its AppSession and shows the
 * tallies and leads in a grid. Start walks the search pages, fetches each ad's user record, puts
 * the phone into the chosen format and applies the URL and phone filters. It then passes kept
 * leads to Save, which inserts or replaces them by seller id. Session.Cfg is read when each run
 * begins, and the Options dialog is handed this same Session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Forms;
using AngleSharp.Html.Parser;
using Newtonsoft.Json;
using Obsalin.Shared;
using Sunny.UI;

namespace Obsalin
{
    public class FrmSkelbimaiLt : UIForm
    {
        public AppSession Session { get; set; }
        readonly UILabel LblCount = new UILabel { Dock = DockStyle.Top };
        readonly UIDataGridView Grid = new UIDataGridView { Dock = DockStyle.Fill, ReadOnly = true, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill };
        readonly Random Rnd = new Random();

        public FrmSkelbimaiLt(Account account, dynamic frmMenu)
        {
            Session = new AppSession(account.Code, "indonetwork.co.id", new AppSettings());
            var keyword = new UITextBox { Dock = DockStyle.Top };
            keyword.TextChanged += (s, e) => Session.SearchKeyword = keyword.Text;
            var options = new UISymbolButton { Dock = DockStyle.Top, Text = CT.Current.Options };
            options.Click += (s, e) => { using (var frm = new FrmIndonetworkCoIdSetting(Session)) frm.ShowDialog(this); };
            // With docking, the control added last claims its edge first, so keyword sits on top,
            // then Options and the count label, and Grid, added first, fills the rest.
            Controls.AddRange(new Control[] { Grid, LblCount, options, keyword });
            ShowCount();
        }

        public void ResetCount()
        {
            Session.JmlInsert = 0;
            Session.JmlUpdate = 0;
            Session.JmlIgnored = 0;
            ShowCount();
        }

        // One run over the search pages of SearchKeyword; it ends at TargetLimit, on Stop or on a page with no ad.
        public async Task Start()
        {
            Session.IsProcessing = true;
            Session.Page = 1;
            try
            {
                var cfg = Session.Cfg;
                // INDONETWORK_URL overrides the site address. One client serves the whole run
                // because its default handler keeps cookies, so a session cookie set at login goes
                // out with later requests.
                var http = new HttpClient { BaseAddress = new Uri(Environment.GetEnvironmentVariable("INDONETWORK_URL") ?? "https://www.indonetwork.co.id") };
                if (!string.IsNullOrEmpty(cfg.Username))
                {
                    // The stored password is RSA-encrypted; the login response is not read, and
                    // the run goes on either way.
                    string password = string.IsNullOrEmpty(cfg.Password) ? "" : cfg.Password.DecryptRSA("ENCRYPTION_KEY_PLACEHOLDER");
                    var fields = new Dictionary<string, string> { ["username"] = cfg.Username, ["password"] = password };
                    await http.PostAsync("/login", new FormUrlEncodedContent(fields));
                }
                // The dial code is the text inside the format's span, e.g. "+62"; a format without
                // that span gives "".
                string code = cfg.PhoneFormat.GetBetween("<span class=\"f16\">", "</span>");
                // Trim also drops the \r of CRLF lines; entries match as substrings, so "/ad/1"
                // blocks "/ad/12" too.
                var blockedUrls = cfg.FilterUrls.Split('\n').Select(u => u.Trim()).Where(u => u != "").ToList();
                var initials = cfg.FilterPhoneInitial == "" ? new string[0] : cfg.FilterPhoneInitial.Split(new[] { "|||" }, StringSplitOptions.None);
                while (true)
                {
                    if (Session.Page == 1) await Wait(cfg.IntervalListMin, cfg.IntervalListMax);
                    else await Wait(cfg.IntervalNextPageMin, cfg.IntervalNextPageMax);
                    if (IsStopped()) return;
                    var html = await http.GetStringAsync($"/search?q={Uri.EscapeDataString(Session.SearchKeyword)}&page={Session.Page}");
                    var ads = new HtmlParser().ParseDocument(html).QuerySelectorAll("a.ad");
                    // A page without any a.ad link is how paging past the last result ends the
                    // run.
                    if (ads.Length == 0) return;
                    foreach (var ad in ads)
                    {
                        if (IsStopped()) return;
                        string url = ad.GetAttribute("href"), id = ad.GetAttribute("data-user");
                        if (blockedUrls.Any(url.Contains))
                        {
                            Session.JmlIgnored++;
                            ShowCount();
                            continue;
                        }
                        await Wait(cfg.IntervalDetailMin, cfg.IntervalDetailMax);
                        var user = JsonConvert.DeserializeObject<IndonetworkUser>(await http.GetStringAsync("/api/users/" + id)).data;
                        if (IsStopped()) return;
                        string phone = new string((user.phone ?? "").Where(char.IsDigit).ToArray());
                        // Digits only, then a leading 62 or 0 is dropped before the dial code goes
                        // on: "0812-1111" gives "8121111", then "+628121111" with "+62".
                        phone = phone.StartsWith("62") ? phone.Substring(2) : phone.StartsWith("0") ? phone.Substring(1) : phone;
                        if (phone != "") phone = code + phone;
                        // Initials are compared after the dial code, so "+62" with "812|||857"
                        // needs +62812 or +62857; with initials set, an empty phone is always
                        // ignored.
                        if ((cfg.IsSaveOnlyHasPhone && phone == "") || (initials.Length > 0 && !initials.Any(p => phone.StartsWith(code + p))))
                            Session.JmlIgnored++;
                        else
                            Save(id, new Lead { Name = user.name, Phone = phone, Url = new Uri(http.BaseAddress, url).ToString() });
                        ShowCount();
                    }
                    Session.Page++;
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as network, JSON or a bad interval, ends the run here; finally
                // then clears IsProcessing, which callers poll.
                App.Debug(ex.Message, "Indonetwork");
            }
            finally
            {
                Session.IsProcessing = false;
            }
        }

        bool IsStopped()
        {
            // Start never clears Results, so a session already at TargetLimit stops right after
            // its first wait.
            return IsDisposed || Session.Results.Count >= Session.TargetLimit;
        }

        Task Wait(int minSeconds, int maxSeconds)
        {
            // Whole seconds, both bounds inclusive: 2 and 5 give 2 to 5 seconds; a min more than
            // one above max makes Random.Next throw.
            return Task.Delay(Rnd.Next(minSeconds, maxSeconds + 1) * 1000);
        }

        // A seller already collected gets its lead replaced.
        void Save(string id, Lead lead)
        {
            // The id's index in ListIds is also its lead's index in Results, since both lists only
            // grow here together.
            int i = Session.ListIds.IndexOf(id);
            if (i >= 0)
            {
                Session.Results[i] = lead;
                Session.JmlUpdate++;
                return;
            }
            Session.ListIds.Add(id);
            Session.Results.Add(lead);
            Session.JmlInsert++;
        }

        void ShowCount()
        {
            LblCount.Text = $"Insert: {Session.JmlInsert}   Update: {Session.JmlUpdate}   Ignored: {Session.JmlIgnored}";
            Grid.DataSource = Session.Results.ToList();
        }
    }
}
