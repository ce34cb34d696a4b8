/*
 * Runs the site as a separate process and drives its pages over HTTP. The constructor finds a free
 * loopback port and starts start.sh with that port. It then polls stubs/tree.aspx once a second,
 * for up to 120 tries or until the process exits, and throws if the site never answers. The client
 * keeps cookies, and Post replays the hidden fields scraped from the last page, so each postback
 * carries the page state that Web Forms expects. Dispose signals the script to stop and waits for
 * it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace uDbCompareTests
{
    /// <summary>
    /// Runs the site as start.sh starts it, on a free port of 127.0.0.1, and stops it after.
    /// </summary>
    public class PagesTests : IDisposable
    {
        private Process site;
        private HttpClient client;

        public PagesTests()
        {
            // Binding to port 0 makes the system choose a free port. The listener is stopped at
            // once so that the site can bind that port.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            ProcessStartInfo start = new ProcessStartInfo("bash", "start.sh");
            // The script is run from four folders above the test output folder.
            start.WorkingDirectory = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../.."));
            start.EnvironmentVariables["PORT"] = port.ToString();
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            start.RedirectStandardError = true;
            site = Process.Start(start);
            // Both streams are read asynchronously, with handlers that do nothing, so the child's
            // output pipes keep draining and the site does not stall on a full buffer.
            site.OutputDataReceived += (sender, e) => { };
            site.ErrorDataReceived += (sender, e) => { };
            site.BeginOutputReadLine();
            site.BeginErrorReadLine();

            client = new HttpClient(new HttpClientHandler() { CookieContainer = new CookieContainer() });
            client.BaseAddress = new Uri(string.Format("http://127.0.0.1:{0}/", port));
            client.Timeout = TimeSpan.FromMinutes(2);
            // Stops early if the site process has exited, then falls through to the exception
            // below.
            for (int i = 0; i < 120 && !site.HasExited; i++)
            {
                try
                {
                    // A refused connection surfaces from Result as an AggregateException and is
                    // retried. A status other than success is retried as well.
                    if (client.GetAsync("stubs/tree.aspx").Result.IsSuccessStatusCode)
                        return;
                }
                catch (AggregateException)
                {
                }
                Thread.Sleep(1000);
            }
            throw new Exception("The site did not start");
        }

        public void Dispose()
        {
            // Sends SIGTERM through the kill command and waits for that command to finish, then
            // gives the site up to 30 seconds to exit.
            Process.Start("kill", "-TERM " + site.Id).WaitForExit();
            site.WaitForExit(30000);
        }

        private string Get(string url)
        {
            HttpResponseMessage response = client.GetAsync(url).Result;
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return response.Content.ReadAsStringAsync().Result;
        }

        /// <summary>
        /// Posts the page's form back with its hidden fields and the given ones.
        /// </summary>
        private string Post(string url, string page, params string[] fields)
        {
            // The pattern matches hidden inputs only when the attributes come in the order type,
            // name, id, value, as the pages render them. The values are taken as they appear in
            // the HTML.
            Dictionary<string, string> form = Regex.Matches(page, "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]+\" value=\"([^\"]*)\"")
                .Cast<Match>().ToDictionary(x => x.Groups[1].Value, x => x.Groups[2].Value);
            // The fields come in name and value pairs. A given field replaces a hidden field of
            // the same name.
            for (int i = 0; i < fields.Length; i += 2)
                form[fields[i]] = fields[i + 1];
            HttpResponseMessage response = client.PostAsync(url, new FormUrlEncodedContent(form)).Result;
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return response.Content.ReadAsStringAsync().Result;
        }

        private string SaveAndCompare(string index, string connectionString)
        {
            // The first post fills the connection boxes and names SaveButton so that the Save
            // handler runs. The compare post is then built from the page that Save returned.
            string page = Post(index, Get(index), "ConnectionNameTextBox", "Pages test", "ConnectionStringTextBox", connectionString, "HrefTextBox", "http://remote.example", "SaveButton", "Save");
            // Compare reads the connection string saved by the previous post, so saving first is
            // what makes the new string take effect.
            return Post(index, page, "CompareItemDropDownList", "DataType", "CompareOptionsDropDownList", "Full", "CompareLevelDropDownList", "NamePropertiesChildren", "CompareButton", "Compare");
        }

        [Fact]
        public void CompareAndDetailScreensShowTheSites()
        {
            string tree = Get("stubs/tree.aspx?create=Pages+test");
            // Takes the last link with the text "Pages test" on the tree page and keeps its id for
            // the index and detail URLs.
            string id = Regex.Matches(tree, "index.aspx\\?id=(\\d+)\">Pages test<").Cast<Match>().Last().Groups[1].Value;
            string index = "src/index.aspx?id=" + id;

            string compare = SaveAndCompare(index, "server=localhost;database=App_Data/remote.db");
            Assert.Contains("id=\"CompareGridView\"", compare);
            Assert.Contains("background-color:Yellow", compare);
            Assert.Contains("background-color:Red", compare);
            // The link is found in its HTML-encoded form, and &amp; is turned back into & before
            // the link is requested.
            string detail = Regex.Match(compare, "href=\"(detail.aspx\\?id=" + id + "&amp;CompareItem=DataType&amp;name=Approved\\+Color)\"").Groups[1].Value.Replace("&amp;", "&");

            // The detail page and macro.aspx, given the same query, must each show the same grid
            // rows.
            foreach (string page in new[] { Get("src/" + detail), Get("src/" + detail.Replace("detail.aspx", "macro.aspx")) })
            {
                Assert.Contains("id=\"DetailGridView\"", page);
                Assert.Contains("<td style=\"background-color:Yellow;\">preValue</td><td>Blue</td>", page);
                Assert.Contains("<td style=\"background-color:Green;\">dbtype</td><td>Nvarchar</td><td>Nvarchar</td>", page);
            }

            // The name is URL-encoded in the query and must come back HTML-encoded in the label.
            Assert.Contains("<span id=\"NameLabel\">Fish &amp; Chips &lt;5</span>", Get("src/detail.aspx?id=" + id + "&CompareItem=DataType&name=Fish+%26+Chips+%3C5"));

            // This string has neither a server nor a database, so the remote check fails and no
            // grid is rendered.
            string invalid = SaveAndCompare(index, "nothing here");
            Assert.Contains("The remote connection string needs a server and a database.", invalid);
            Assert.DoesNotContain("id=\"CompareGridView\"", invalid);
        }
    }
}
