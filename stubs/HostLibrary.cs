// Stand-in for the host program's shared library: the plug-in interface, the account, the template
// form that holds a plug-in's form, the translated texts, debug output and string helpers.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Obsalin
{
    public interface IPlugin2
    {
        string Name();
        FrmTemplate PluginForm();
        Task Start();
        void Stop();
        void ResetCount();
    }

    public class Account
    {
        public string Code { get; set; }
        public string Id { get; set; }
    }

    public class FrmTemplate : Form
    {
        public FrmTemplate(Account account, dynamic frmMenu, Form plugin)
        {
            Text = account.Code;
            ShowIn(this, plugin);
        }

        // Shows a form filling its parent, as the host shows plug-in forms.
        public static void ShowIn(Control parent, Form form)
        {
            form.TopLevel = false;
            form.FormBorderStyle = FormBorderStyle.None;
            form.Dock = DockStyle.Fill;
            parent.Controls.Add(form);
            form.Show();
        }
    }

    public static class App
    {
        public static List<Form> TranslateForms { get; } = new List<Form>();

        public static void Debug(string message, string source)
        {
            Console.Error.WriteLine($"[{source}] {message}");
        }
    }

    public class CT
    {
        public static CT Current { get; set; } = new CT();
        public string Options = "Options", Filters = "Filters", Login = "Login", Username = "Username",
            Password = "Password", IsSaveOnlyHasPhone = "Save only leads with a phone", Interval = "Interval",
            GetList = "List", NextPage = "Next page", GetDetail = "Detail", Seconds = "seconds",
            FilterBlockedUrls = "Blocked URLs (one a line)", ResetDefault = "Reset to default", PhoneInitial = "phone initials";
    }

    public static class StringExtensions
    {
        public static string Left(this string s, int length)
        {
            return s.Substring(0, Math.Min(length, s.Length));
        }

        public static string Right(this string s, int length)
        {
            return s.Substring(s.Length - Math.Min(length, s.Length));
        }

        // The text between start and the end after it; "" where either is missing.
        public static string GetBetween(this string s, string start, string end)
        {
            int from = s.IndexOf(start);
            if (from < 0) return "";
            from += start.Length;
            int to = s.IndexOf(end, from);
            return to < 0 ? "" : s.Substring(from, to - from);
        }

        public static string EncryptRSA(this string s, string key)
        {
            using (var rsa = Rsa(key)) return Convert.ToBase64String(rsa.Encrypt(Encoding.UTF8.GetBytes(s), true));
        }

        public static string DecryptRSA(this string s, string key)
        {
            using (var rsa = Rsa(key)) return Encoding.UTF8.GetString(rsa.Decrypt(Convert.FromBase64String(s), true));
        }

        // The key pair in the key container that the key names.
        static RSACryptoServiceProvider Rsa(string key)
        {
            return new RSACryptoServiceProvider(new CspParameters { KeyContainerName = key });
        }
    }
}

namespace Obsalin.Shared
{
    public class Lead
    {
        public string Name { get; set; }
        public string Phone { get; set; }
        public string Url { get; set; }
    }

    public class LeadTarget { }

    public class Log { }
}
