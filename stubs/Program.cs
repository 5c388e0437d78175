// Stand-in for the host program: the short example that does the host's part and no more.
// With a data file argument it first starts the site stand-in at INDONETWORK_URL.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Obsalin
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            if (args.Length > 0) new IndonetworkSite(args[0]).Start(Environment.GetEnvironmentVariable("INDONETWORK_URL"));
            var plugins = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Obsalin.Indonetwork.dll"));
            var type = plugins.GetTypes().First(t => typeof(IPlugin2).IsAssignableFrom(t));
            var menu = new Form { Width = 900, Height = 600 };
            var plugin = (IPlugin2)Activator.CreateInstance(type, new Account { Code = "demo", Id = "1" }, menu);
            var bar = new MenuStrip();
            bar.Items.Add("Start", null, (s, e) => plugin.Start());
            bar.Items.Add("Stop", null, (s, e) => plugin.Stop());
            bar.Items.Add("Reset count", null, (s, e) => plugin.ResetCount());
            FrmTemplate.ShowIn(menu, plugin.PluginForm());
            menu.Controls.Add(bar);
            menu.Text = plugin.Name();
            Application.Run(menu);
        }
    }
}
