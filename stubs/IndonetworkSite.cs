// Stand-in for the indonetwork.co.id site: an HttpListener on a loopback prefix that serves
// search pages, login and the users API from a JSON data file (see indonetwork.json).
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using Newtonsoft.Json.Linq;

namespace Obsalin
{
    public class IndonetworkSite
    {
        readonly JObject Data;
        readonly HttpListener Listener = new HttpListener();

        public IndonetworkSite(string dataFile)
        {
            Data = JObject.Parse(File.ReadAllText(dataFile));
        }

        public void Start(string url)
        {
            Listener.Prefixes.Add(url.TrimEnd('/') + "/");
            Listener.Start();
            Task.Run(Serve);
        }

        async Task Serve()
        {
            while (Listener.IsListening)
            {
                var context = await Listener.GetContextAsync();
                var request = context.Request;
                string path = request.Url.AbsolutePath, body = "";
                if (path == "/search")
                {
                    string q = request.QueryString["q"] ?? "";
                    int page = int.Parse(request.QueryString["page"] ?? "1");
                    var ads = Data["ads"].Where(a => ((string)a["title"]).IndexOf(q, StringComparison.OrdinalIgnoreCase) >= 0).Skip((page - 1) * 2).Take(2);
                    body = "<html><body>" + string.Concat(ads.Select(a => $"<a class=\"ad\" href=\"/ad/{a["id"]}\" data-user=\"{a["user"]}\">{a["title"]}</a>")) + "</body></html>";
                }
                else if (path == "/login" && request.HttpMethod == "POST")
                {
                    var form = HttpUtility.ParseQueryString(new StreamReader(request.InputStream).ReadToEnd());
                    if (form["username"] == (string)Data["account"]["username"] && form["password"] == (string)Data["account"]["password"])
                        context.Response.AppendCookie(new Cookie("session", Guid.NewGuid().ToString("N"), "/"));
                }
                else if (path.StartsWith("/api/users/"))
                {
                    var user = (JObject)Data["users"].First(u => (string)u["id"] == path.Substring(11)).DeepClone();
                    if (request.Cookies["session"] == null) user["phone"] = null;
                    body = new JObject { ["data"] = user }.ToString();
                }
                else context.Response.StatusCode = 404;
                var bytes = Encoding.UTF8.GetBytes(body);
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }
    }
}
