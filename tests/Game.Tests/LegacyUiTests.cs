/*
 * Covers two older parts: message boxes on a CommonPanel built by hand, and HttpModule's login
 * against a local HttpListener. The HTTP tests point the module at a free loopback port through
 * the GAME_HTTP_URL environment variable and restore its earlier value in finally. They step
 * frames against the wall clock until the request settles, once with a server that answers and
 * once with nothing listening.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The old menu's message boxes and the HTTP login of HttpModule.
    public class LegacyUiTests
    {
        static CommonPanel MakeCommonPanel()
        {
            // The object stays inactive while the boxes and labels are attached, so Unity does not
            // run the panel's Awake or OnEnable until every field is set. Both boxes start hidden.
            GameObject go = new GameObject("CommonPanel");
            go.SetActive(false);
            CommonPanel panel = go.AddComponent<CommonPanel>();
            panel.m_OkBox = new GameObject("OkBox");
            panel.m_OkBox.transform.SetParent(go.transform, false);
            panel.m_OkLabel = panel.m_OkBox.AddComponent<UILabel>();
            panel.m_OkBox.SetActive(false);
            panel.m_TextBox = new GameObject("TextBox");
            panel.m_TextBox.transform.SetParent(go.transform, false);
            panel.m_TextLabel = panel.m_TextBox.AddComponent<UILabel>();
            panel.m_TextBox.SetActive(false);
            go.SetActive(true);
            return panel;
        }

        [Fact]
        public void MenuButtonsShowTheOkBoxAndTheTreasureBoxATip()
        {
            using (World world = new World())
            {
                CommonPanel common = MakeCommonPanel();
                GameObject other = new GameObject("OtherPanel");
                other.AddComponent<OtherPanel>().m_CommonPanel = common;
                // The notice click must show the ok box, and ClickOk must hide it. The treasure
                // box then shows the text box, which must hide itself within 2.5 s of frames.
                other.SendMessage("ClickNotice");
                Assert.True(common.m_OkBox.activeSelf);
                common.ClickOk();
                Assert.False(common.m_OkBox.activeSelf);

                TreasureBox box = new GameObject("TreasureBox").AddComponent<TreasureBox>();
                box.ClickSelf();
                Assert.True(common.m_TextBox.activeSelf);
                FrameLoop.Run(2.5f);
                Assert.False(common.m_TextBox.activeSelf);
            }
        }

        // The request runs on a real socket, so frames are stepped against the wall clock.
        static bool StepUntil(Func<bool> done)
        {
            // Gives up after 10 real seconds, sleeping 5 ms between frames so the socket work on
            // other threads can progress. It returns a final check, so a success on the last pass
            // still counts.
            DateTime end = DateTime.UtcNow.AddSeconds(10);
            while (!done() && DateTime.UtcNow < end)
            {
                FrameLoop.Step();
                Thread.Sleep(5);
            }
            return done();
        }

        static int FreePort()
        {
            // Port 0 lets the system choose a free loopback port. The listener is stopped at once,
            // so the port is left for the test's server or, in the offline test, has nothing
            // listening.
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        [Fact]
        public void HttpLoginTakesTheUidFromTheServerAtTheSetAddress()
        {
            string old = Environment.GetEnvironmentVariable("GAME_HTTP_URL");
            string url = "http://127.0.0.1:" + FreePort() + "/rhygame/";
            string posted = null;
            HttpListener server = new HttpListener();
            server.Prefixes.Add(url);
            server.Start();
            // Serves one request: it keeps the posted body for the assertions and answers with
            // JSON whose d field carries the uid. If the server is closed in finally while
            // GetContext still waits, the HttpListenerException is caught and the thread ends.
            Thread serve = new Thread(() =>
            {
                try
                {
                    HttpListenerContext ctx = server.GetContext();
                    posted = new StreamReader(ctx.Request.InputStream).ReadToEnd();
                    byte[] body = Encoding.UTF8.GetBytes("{\"d\":\"uid-7\"}");
                    ctx.Response.OutputStream.Write(body, 0, body.Length);
                    ctx.Response.Close();
                }
                catch (HttpListenerException)
                {
                }
            });
            serve.Start();
            try
            {
                Environment.SetEnvironmentVariable("GAME_HTTP_URL", url);
                using (World world = new World())
                {
                    // The uid is static, so it is cleared before the login. One frame is stepped
                    // so the new component has started before Login is called.
                    HttpModule.SetUid(null);
                    HttpModule http = new GameObject("Http").AddComponent<HttpModule>();
                    FrameLoop.Step();
                    http.Login("ann", "pw");
                    // The uid must come from the reply's d field, and the posted body must name
                    // the GetUid function and the user name.
                    Assert.True(StepUntil(() => HttpModule.GetUid() != null));
                    Assert.Equal("uid-7", HttpModule.GetUid());
                    Assert.Contains("\"f\":\"GetUid\"", posted);
                    Assert.Contains("\"username\":\"ann\"", posted);
                }
            }
            finally
            {
                server.Close();
                Environment.SetEnvironmentVariable("GAME_HTTP_URL", old);
            }
        }

        [Fact]
        public void HttpLoginWithoutServerKeepsLocalData()
        {
            string old = Environment.GetEnvironmentVariable("GAME_HTTP_URL");
            try
            {
                // Nothing listens on this port, so the login fails; the module logs its fallback
                // line and leaves the uid null.
                Environment.SetEnvironmentVariable("GAME_HTTP_URL", "http://127.0.0.1:" + FreePort() + "/rhygame/");
                using (World world = new World())
                {
                    HttpModule.SetUid(null);
                    HttpModule http = new GameObject("Http").AddComponent<HttpModule>();
                    FrameLoop.Step();
                    http.Login("ann", "pw");
                    Assert.True(StepUntil(() => Debug.Lines.Contains("Http login failed, use local data.")));
                    Assert.Null(HttpModule.GetUid());
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("GAME_HTTP_URL", old);
            }
        }
    }
}
