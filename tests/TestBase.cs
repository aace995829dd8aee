using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Web;
using AppInterFace;
using AppOpenIFS;
using JDBGeneral;
using Newtonsoft.Json.Linq;
using SqlServer.StandIn;
using StandIns;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace App.MarriageExam.Tests
{
    /// <summary>
    /// Each test runs on a fresh database made from db/schema.sql and db/seed.sql,
    /// and calls the program through its start class as the browser does.
    /// </summary>
    public abstract class TestBase : IDisposable
    {
        /// <summary>
        /// Found once, when the type is first used, by climbing from the output folder; the db
        /// scripts are read relative to it.
        /// </summary>
        private static readonly string Root = FindRoot();
        /// <summary>
        /// Lazy, so the server starts on the first test's constructor and every later test reuses
        /// the same base URL.
        /// </summary>
        private static readonly Lazy<string> StandIns = new Lazy<string>(() =>
        {
            global::StandIns.Program.RegisterAll();
            // Binding to port 0 makes the OS pick a free port; the probe is stopped at once so
            // StandInServer can listen on that port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            StandInServer.Start(port);
            return "http://127.0.0.1:" + port + "/";
        });
        /// <summary>
        /// A past date in the yyyy-MM-dd form, for fields the program refuses if they are later
        /// than today.
        /// </summary>
        protected static readonly string Yesterday = DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd");
        /// <summary>
        /// The GUID in "N" form (32 hex digits) makes the file name unique, so no two test
        /// instances share a database.
        /// </summary>
        private readonly string _file = Path.Combine(Path.GetTempPath(), "hjyy-test-" + Guid.NewGuid().ToString("N") + ".db");

        /// <summary>
        /// DbHelper must be configured before the two scripts run through Sql, and the schema must
        /// run before the seed that fills its tables.
        /// </summary>
        protected TestBase()
        {
            DbHelper._FN = "sehr_fn200";
            DbHelper._DM = "sehr_dmk200";
            DbHelper._PH = "sehr_photo200";
            DbHelper._HIS = "sehr_his200";
            DbHelper.Factory = StandInFactory.Instance;
            DbHelper.ConnectionString = "Data Source=" + _file;
            OpenIFS.Url = StandIns.Value + "app/";
            BzInterFace.HisUrl = StandIns.Value + "his/";
            PremaritalBasicHandler.yqysPtUrl = StandIns.Value + "platform/api/";
            Sql(File.ReadAllText(Path.Combine(Root, "db", "schema.sql")));
            Sql(File.ReadAllText(Path.Combine(Root, "db", "seed.sql")));
        }

        public void Dispose()
        {
            // xUnit makes a new instance for each test and disposes it afterwards, so each
            // database file lives for one test.
            File.Delete(_file);
        }

        private static string FindRoot()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up one folder at a time; TrimEnd drops a trailing separator so
            // GetDirectoryName yields the parent and not the same folder.
            while (!File.Exists(Path.Combine(dir, "App.MarriageExam.csproj")))
            {
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            }
            return dir;
        }

        /// <summary>Runs SQL on the test database.</summary>
        protected static void Sql(string sql)
        {
            DbHelper.ExecuteSql(sql);
        }

        protected static object Scalar(string sql)
        {
            return DbHelper.GetSingle(sql);
        }

        protected static long Number(string sql)
        {
            // Convert.ToInt64 accepts whatever numeric or string type GetSingle returns, and turns
            // null into 0.
            return Convert.ToInt64(DbHelper.GetSingle(sql));
        }

        /// <summary>Adds operator czy02, doctor ryid of unit dwid at level czyjb, with no rights.</summary>
        protected static void SecondOperator(string ryid = "ry02", string dwid = "dw01", string czyjb = "3")
        {
            // czyjbmc follows czyjb: "3" maps to 区县级 and any other level to 乡镇级. No dm_xtgl_czyqx
            // rows are added, so the operator has no rights.
            Sql("insert into dm_xtgl_czy(czyid,yhid,ryid,xm,czyjb,czyjbmc,dwid,zt) values('czy02','yh01','" + ryid + "','李医生','" + czyjb + "','" + (czyjb == "3" ? "区县级" : "乡镇级") + "','" + dwid + "',0)");
        }

        protected static JObject Ok(JObject r)
        {
            // The server's msg becomes the failure text, so a failing test shows the program's own
            // error; r is returned so calls can be chained.
            Assert.True((string)r["code"] == "200", (string)r["msg"]);
            return r;
        }

        /// <summary>Calls an action through the start class as operator czyid (the seeded one by default).</summary>
        protected static JObject Call(string method, params (string, string)[] args)
        {
            return CallAs("czy01", method, args);
        }

        protected static JObject CallAs(string czyid, string method, params (string, string)[] args)
        {
            return JObject.Parse(Send(czyid, method, args));
        }

        /// <summary>What the start class writes for the request.</summary>
        protected static string Send(string czyid, string method, params (string, string)[] args)
        {
            // The query always starts with method, czyid and czyksid=ks01; names are appended as
            // they are and values URL-encoded, e.g. ("a","x y") adds "&a=x+y".
            string query = "method=" + method + "&czyid=" + czyid + "&czyksid=ks01" + string.Concat(args.Select(a => "&" + a.Item1 + "=" + HttpUtility.UrlEncode(a.Item2)));
            StringWriter writer = new StringWriter();
            // The response writes into the StringWriter, so everything the handler outputs can be
            // read back as one string.
            HttpContext context = new HttpContext(new HttpRequest("", "http://localhost/PremaritalBasicHandler.ashx", query), new HttpResponse(writer));
            new BzHandler().ProcessRequest(context);
            return writer.ToString();
        }
    }
}
