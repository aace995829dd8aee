/*
 * Builds, saves, reads, locks and deletes the national tables through BuildMarriageReport and
 * YqysTjfxDtb, and queries GetMarriageCheckReport, on couples in two districts across March and
 * April 2026. The constructor adds district 440104000000 and unit dw02. TwoRegionsTwoMonths then
 * creates three couples, inserting 婚检 rows directly with Couple or saving 孕优 ones through the
 * forms with PregnancyCouple. Every expected count traces back to these couples. Operation-log
 * rows in rz_sj_czrz are polled with WaitFor, since they may not be present when a call returns.
 */
using System;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;
using Xunit;

namespace App.MarriageExam.Tests
{
    /// <summary>National tables (婚检/孕优国统表) and the statistics reports, on 婚检 records inserted here and 孕优 ones saved through the forms.</summary>
    public class StatisticsReportTests : TestBase
    {
        /// <summary>
        /// Monthly ybb arguments for March 2026 at xian level under 440100000000 with tjhj and hkxz
        /// all. With appends tjlb and data to them.
        /// </summary>
        private static readonly (string, string)[] March = { ("bblx", "ybb"), ("tjnf", "2026"), ("tjyf", "3"), ("tjfs", "xian"), ("dqid", "440100000000"), ("tjhj", "all"), ("hkxz", "all") };

        public StatisticsReportTests()
        {
            // Adds district 440104000000 with an arrdqid path under 440100000000, and unit dw02
            // inside it.
            Sql("insert into dm_xtgl_xzdq(yhid,dqid,arrdqid,dqfhmc,sheng,shi,xian,xiang,cun,xzdqid,zt) values('yh01','440104000000','440000000000,440100000000,440104000000','广东省广州市越秀区','广东省','广州市','越秀区','','','440104000000',0)");
            Sql("insert into dm_xtgl_dwdm(yhid,dwid,mc,dqid,sjdwid,zt) values('yh01','dw02','越秀区妇幼保健院','440104000000','',0)");
        }

        /// <summary>A couple of unit dwid (both registered in dqid) and their exams of kind jclx on date rq; null jcjg = no exam.</summary>
        private static void Couple(string daid, string dwid, string dqid, string rq, string jclx, string njcjg, string vjcjg)
        {
            // The jbzl row is dated rq 09:00, with all three region ids set to dqid and 农村 for
            // both hkxz fields. The exam rows use sjid "n" or "v" plus daid and are dated rq
            // 10:00. Each carries an HIV test: 阳性 on the n side, 阴性 on the v side.
            Sql("insert into sj_hjyy_jbzl(daid,yhid,dwid,zt,cjrq,hkdz_dqid,n_hkdz_dqid,xzdz_dqid,hkxz,n_hkxz) values('" + daid + "','yh01','" + dwid + "',0,'" + rq + " 09:00:00','" + dqid + "','" + dqid + "','" + dqid + "','农村','农村')");
            if (njcjg != null)
                Sql("insert into sj_hjyy_bsxwn(sjid,yhid,daid,dwid,zt,jclx,jcrq,jcjg,hivsc,hivscjg) values('n" + daid + "','yh01','" + daid + "','" + dwid + "',0,'" + jclx + "','" + rq + " 10:00:00','" + njcjg + "','已检','阳性')");
            if (vjcjg != null)
                Sql("insert into sj_hjyy_bsxwv(sjid,yhid,daid,dwid,zt,jclx,jcrq,jcjg,hivsc,hivscjg) values('v" + daid + "','yh01','" + daid + "','" + dwid + "',0,'" + jclx + "','" + rq + " 10:00:00','" + vjcjg + "','已检','阴性')");
        }

        /// <summary>
        /// A 孕优 couple whose husband is registered in dqid, saved through the forms: his and her lab sections dated rq
        /// (rh 阴性 is recorded as abnormal); a null rh = no exam.
        /// </summary>
        private static void PregnancyCouple(string sfz, string dqid, string rq, string nrh, string vrh)
        {
            // The second sfz_hm is the first with its leading digit replaced by 9, so each couple
            // gets distinct numbers. n_hkdz_arrdqid places the n person in dqid, and fwrq/txrq
            // date the record rq.
            var more = new[] { ("n_sfz_hm", "9" + sfz.Substring(1)), ("n_hkdz_arrdqid", "440000000000,440100000000," + dqid), ("fwrq", rq), ("txrq", rq), ("hkxz", "农村"), ("n_hkxz", "农村") };
            // Pairs whose keys appear in more are dropped from Couple's list before more is added,
            // so no key is sent twice.
            var r = Call("jbzlSaveCallBack", BasicRecordTests.Couple("李芳", sfz).Where(a => !more.Any(m => m.Item1 == a.Item1)).Concat(more).ToArray());
            string daid = (string)r["data"]["daid"];
            // The n side is saved through bsxwnSaveCallBack's sysjc module, the v side through
            // bsxwvSaveCallBack with its hyjc date and doctor fields.
            if (nrh != null)
                Assert.Equal("200", (string)Call("bsxwnSaveCallBack", ("daid", daid), ("jclx", "孕优"), ("syyw", "sysjc"), ("dqyw", "sysjc"), ("sys_jcrq", rq), ("sys_jcysid", "ry01"), ("rh", nrh))["code"]);
            if (vrh != null)
                Assert.Equal("200", (string)Call("bsxwvSaveCallBack", ("daid", daid), ("jclx", "孕优"), ("syyw", "sysjc"), ("dqyw", "sysjc"), ("hyjc_jcrq", rq), ("hyjc_ysid", "ry01"), ("rh", vrh))["code"]);
        }

        /// <summary>
        /// Creates one couple in 440103 and one in 440104 in March, and a second 440103 couple on
        /// 2026-04-02 that March queries must leave out. For 婚检, da1's v result is 指定传染病, da2 has
        /// only an n exam (严重遗传性疾病), and da3 is 未见异常 on both.
        /// </summary>
        private static void TwoRegionsTwoMonths(string jclx)
        {
            if (jclx == "孕优")
            {
                PregnancyCouple("440103199001010001", "440103000000", "2026-03-10", "阳性", "阴性");
                PregnancyCouple("440103199001010002", "440104000000", "2026-03-15", "阴性", null);
                PregnancyCouple("440103199001010003", "440103000000", "2026-04-02", "阳性", "阳性");
                return;
            }
            Couple("da1", "dw01", "440103000000", "2026-03-10", jclx, "未见异常", "指定传染病");
            Couple("da2", "dw02", "440104000000", "2026-03-15", jclx, "严重遗传性疾病", null);
            Couple("da3", "dw01", "440103000000", "2026-04-02", jclx, "未见异常", "未见异常");
        }

        private static JToken Row(JObject r, string dqid)
        {
            // Matches the dqid by prefix. Single fails the test when the prefix matches no row or
            // more than one.
            return r["data"]["rows"].Single(x => ((string)x["dqid"]).StartsWith(dqid));
        }

        private static (string, string)[] With(params (string, string)[] more)
        {
            return BasicRecordTests.Append(March, more);
        }

        private static void WaitFor(string sql, long n)
        {
            // Polls up to 50 times at 100 ms, about five seconds, until the count reaches n. It
            // then asserts equality, so a count above n fails as well.
            for (int i = 0; i < 50 && Number(sql) < n; i++) Thread.Sleep(100);
            Assert.Equal(n, Number(sql));
        }

        [Fact]
        public void MarriageReportIsBuiltSavedLockedAndDeleted()
        {
            TwoRegionsTwoMonths("婚检");
            // build computes March rows without storing them. Total 2 is one row per district with
            // a March couple.
            var r = Call("BuildMarriageReport", With(("tjlb", "build")));
            Assert.Equal("200", (string)r["code"]);
            Assert.Equal(2, (int)r["data"]["total"]);
            var lw = Row(r, "440103");
            Assert.Equal("荔湾区", (string)lw["dqmc"]);
            // Only da1 counts in 440103, because da3 is in April. Its n and v exams give the
            // listed e columns.
            Assert.Equal(new[] { 1, 0, 1, 1, 1 }, new[] { "e1", "e5", "e13", "e17", "e18" }.Select(e => (int)lw[e]));
            var yx = Row(r, "440104");
            // da2 in 440104 has only an n exam, so e13 is 0 while e1, e5 and e8 are 1.
            Assert.Equal(new[] { 1, 1, 1, 0 }, new[] { "e1", "e5", "e8", "e13" }.Select(e => (int)yx[e]));

            // Saving the built rows stores the period, region and the operator's unit name as tbdw
            // on both rows.
            r = Call("BuildMarriageReport", With(("tjlb", "save"), ("data", r["data"]["rows"].ToString())));
            Assert.Equal("数据提交成功！", (string)r["msg"]);
            Assert.Equal(2, Number("select count(*) from sj_gtb_hqbj where zt=0 and dl='ybb' and nf='2026' and jd='3' and dqid='440100000000' and tbdw='荔湾区妇幼保健院'"));
            Assert.Equal(1, Number("select count(*) from sj_gtb_hqbj where e1=1 and e5=1 and e8=1"));

            var rows = (JArray)Call("BuildMarriageReport", With(("tjlb", "search")))["data"]["rows"];
            Assert.Equal(2, rows.Count);
            string sjid = (string)rows[0]["sjid"];
            // A searched row saved back with its sjid is updated in place, so e1 becomes 9.
            rows[0]["e1"] = 9;
            Assert.Equal("200", (string)Call("BuildMarriageReport", With(("tjlb", "save"), ("data", new JArray(rows[0]).ToString())))["code"]);
            Assert.Equal(9, Number("select e1 from sj_gtb_hqbj where sjid='" + sjid + "'"));
            r = Call("BuildMarriageReport", With(("tjlb", "read"), ("sjid", sjid)));
            // read spells out ybb as 月报表 and gives rq2 as the month's last day, 2026-03-31.
            Assert.Equal("月报表", (string)r["data"]["rows"][0]["bblx"]);
            Assert.Equal("2026-03-31", (string)r["data"]["rows"][0]["rq2"]);

            string one = "[{\"sjid\":\"" + sjid + "\"}]";
            // lock toggles: this call locks the row, and the same call later unlocks it.
            Assert.Equal("数据锁定成功", (string)Call("BuildMarriageReport", ("tjlb", "lock"), ("data", one))["msg"]);
            // A save of e1=5 with sd true is ignored while the row is locked, so e1 stays 9.
            rows[0]["e1"] = 5;
            rows[0]["sd"] = true;
            Call("BuildMarriageReport", With(("tjlb", "save"), ("data", new JArray(rows[0]).ToString())));
            Assert.Equal(9, Number("select e1 from sj_gtb_hqbj where sjid='" + sjid + "'"));
            // Delete refuses the locked row and zt stays 0. After unlocking, delete sets zt to 1
            // instead of removing the row.
            r = Call("BuildMarriageReport", ("tjlb", "delete"), ("data", one));
            Assert.Equal("400", (string)r["code"]);
            Assert.Equal("已锁定数据不能删除！", (string)r["msg"]);
            Assert.Equal(0, Number("select zt from sj_gtb_hqbj where sjid='" + sjid + "'"));
            Assert.Equal("数据解锁成功", (string)Call("BuildMarriageReport", ("tjlb", "lock"), ("data", one))["msg"]);
            Assert.Equal("数据删除成功", (string)Call("BuildMarriageReport", ("tjlb", "delete"), ("data", one))["msg"]);
            Assert.Equal(1, Number("select zt from sj_gtb_hqbj where sjid='" + sjid + "'"));
            // Five log entries exist for this sjid (add, edit, two lock toggles, delete), listed
            // in czfs order.
            WaitFor("select count(*) from rz_sj_czrz where bm='sj_gtb_hqbj' and jlid='" + sjid + "'", 5);
            Assert.Equal("add,delete,edit,lock,lock", Scalar("select group_concat(czfs) from (select czfs from rz_sj_czrz where jlid='" + sjid + "' order by czfs)"));
            // An sjid with no row gives the not-found message.
            Assert.Equal("未找到对应的数据", (string)Call("BuildMarriageReport", ("tjlb", "delete"), ("data", "[{\"sjid\":\"none\"}]"))["msg"]);
        }

        [Fact]
        public void APeriodWithNoRecordsGivesZeros()
        {
            TwoRegionsTwoMonths("婚检");
            // 2025 has no 婚检 records, so the build returns nothing. YqysTjfxDtb still returns two
            // rows with all counts 0, and mybb1 reports zero people.
            var r = Call("BuildMarriageReport", ("tjlb", "build"), ("bblx", "ybb"), ("tjnf", "2025"), ("tjyf", "3"), ("tjfs", "xian"));
            Assert.Equal(0, (int)r["data"]["total"]);
            r = Call("YqysTjfxDtb", ("tjlb", "build"), ("bblx", "nbb"), ("tjnf", "2025"), ("tjfs", "xian"), ("dqlx", "n_hkdz_dqid"), ("dqid", "440100000000"));
            Assert.Equal(2, (int)r["data"]["total"]);
            Assert.All(r["data"]["rows"], x => Assert.Equal(0, (int)x["jcfqs"] + (int)x["n_jcrs"] + (int)x["v_jcrs"]));
            r = Call("GetMarriageCheckReport", ("tjbb", "mybb1"), ("tjnf", "2025"), ("dqid", "440103000000"));
            Assert.Equal(0, (int)r["data"]["rows"][0]["nhqbjrs"] + (int)r["data"]["rows"][0]["vhqbjrs"]);
        }

        [Fact]
        public void PrePregnancyTableIsBuiltFromTheProcedureAndSaved()
        {
            TwoRegionsTwoMonths("孕优");
            // Counts by the n person's district (n_hkdz_dqid) with hkxz nc; the couples were saved
            // with hkxz 农村.
            var args = new[] { ("bblx", "ybb"), ("tjnf", "2026"), ("tjyf", "3"), ("tjfs", "xian"), ("dqlx", "n_hkdz_dqid"), ("dqid", "440100000000"), ("hkxz", "nc") };
            var r = Call("YqysTjfxDtb", BasicRecordTests.Append(args, ("tjlb", "build")));
            Assert.Equal("200", (string)r["code"]);
            var lw = Row(r, "440103");
            Assert.Equal("广东省广州市荔湾区", (string)lw["dqmc"]);
            // The March 440103 couple has both sides examined and only the v side abnormal (rh
            // 阴性), giving 1,1,1,0,1.
            Assert.Equal(new[] { 1, 1, 1, 0, 1 }, new[] { "jcfqs", "n_jcrs", "v_jcrs", "n_ycrs", "v_ycrs" }.Select(e => (int)lw[e]));
            var yx = Row(r, "440104");
            Assert.Equal(new[] { 1, 1, 0, 1 }, new[] { "jcfqs", "n_jcrs", "v_jcrs", "n_ycrs" }.Select(e => (int)yx[e]));
            var built = r["data"]["rows"];
            // With hkxz cs, the April 440103 couple saved as 农村 is not counted, so jcfqs is 0.
            r = Call("YqysTjfxDtb", ("tjlb", "build"), ("bblx", "ybb"), ("tjnf", "2026"), ("tjyf", "4"), ("tjfs", "xian"), ("dqlx", "n_hkdz_dqid"), ("dqid", "440103000000"), ("hkxz", "cs"));
            Assert.Equal(0, (int)Row(r, "440103")["jcfqs"]);

            r = Call("YqysTjfxDtb", BasicRecordTests.Append(args, ("tjlb", "save"), ("data", built.ToString())));
            Assert.Equal("数据提交成功！", (string)r["msg"]);
            // The saved row keeps bblx, nf, yf, bbrq2 2026-03-31, jb from tjfs and dzlx from dqlx.
            Assert.Equal(1, Number("select count(*) from sj_gtb_yqys where dqid='440104000000' and bblx='ybb' and nf=2026 and yf=3 and bbrq2='2026-03-31 00:00:00' and jb='xian' and dzlx='n_hkdz_dqid'"));
            // search limited to 440104000000 finds one row, whose dqmc is 越秀区 rather than the full
            // name the build returned.
            var rows = (JArray)Call("YqysTjfxDtb", ("tjlb", "search"), ("bblx", "ybb"), ("tjnf", "2026"), ("tjyf", "3"), ("tjfs", "xian"), ("dqlx", "n_hkdz_dqid"), ("dqid", "440104000000"), ("hkxz", "nc"))["data"]["rows"];
            Assert.Single(rows);
            Assert.Equal("越秀区", (string)rows[0]["dqmc"]);
            var read = Call("YqysTjfxDtb", ("tjlb", "read"), ("sjid", (string)rows[0]["sjid"]))["data"]["rows"][0];
            Assert.Equal(new[] { 1, 1, 0, 1, 0 }, new[] { "jcfqs", "n_jcrs", "v_jcrs", "n_ycrs", "v_ycrs" }.Select(e => (int)read[e]));

            string sjid = (string)rows[0]["sjid"], one = "[{\"sjid\":\"" + sjid + "\"}]";
            Assert.Equal("数据锁定成功", (string)Call("YqysTjfxDtb", ("tjlb", "lock"), ("data", one))["msg"]);
            Assert.Equal("已锁定数据不能删除！", (string)Call("YqysTjfxDtb", ("tjlb", "delete"), ("data", one))["msg"]);
            // updateYqysGtbSingle refuses the locked row as well.
            Assert.Equal("已锁定数据不能修改!", (string)Call("updateYqysGtbSingle", ("data", "[" + Call("YqysTjfxDtb", ("tjlb", "read"), ("sjid", sjid))["data"]["rows"][0] + "]"))["msg"]);
            Assert.Equal("数据解锁成功", (string)Call("YqysTjfxDtb", ("tjlb", "lock"), ("data", one))["msg"]);
            Assert.Equal("数据删除成功", (string)Call("YqysTjfxDtb", ("tjlb", "delete"), ("data", one))["msg"]);
            Assert.Equal(1, Number("select zt from sj_gtb_yqys where sjid='" + sjid + "'"));
            // Four log rows for this sjid: add, two lock toggles and delete.
            WaitFor("select count(*) from rz_sj_czrz where bm='sj_gtb_yqys' and jlid='" + sjid + "'", 4);
        }

        [Fact]
        public void QuarterTablesAreFoundAndEachChangeOfSeveralRowsIsLoggedOnce()
        {
            // Quarter 2 arguments. Saving two rows that hold only dqid creates two sj_gtb_yqys
            // rows.
            var q2 = new[] { ("bblx", "jbb"), ("tjnf", "2026"), ("tjjd", "2"), ("tjfs", "xian"), ("dqlx", "hkdz_dqid") };
            Call("YqysTjfxDtb", BasicRecordTests.Append(q2, ("tjlb", "save"), ("data", "[{\"dqid\":\"440103000000\"},{\"dqid\":\"440104000000\"}]")));
            var rows = (JArray)Call("YqysTjfxDtb", BasicRecordTests.Append(q2, ("tjlb", "search")))["data"]["rows"];
            Assert.Equal(2, rows.Count);
            rows[0]["jcfqs"] = 3;
            Call("YqysTjfxDtb", BasicRecordTests.Append(q2, ("tjlb", "save"), ("data", new JArray(rows[0]).ToString())));
            // Both sjids go in one data array, so each lock and the delete act on two rows.
            string both = new JArray(rows.Select(x => new JObject { ["sjid"] = x["sjid"] })).ToString();
            foreach (string tjlb in new[] { "lock", "lock", "delete" })
                Assert.Equal("200", (string)Call("YqysTjfxDtb", ("tjlb", tjlb), ("data", both))["code"]);
            // Nine log rows, one per row per action: 2 adds, 1 edit, 2+2 lock toggles, 2 deletes.
            WaitFor("select count(*) from rz_sj_czrz where bm='sj_gtb_yqys'", 9);
            Assert.Equal("add,delete,edit,lock,lock", Scalar("select group_concat(czfs) from (select czfs from rz_sj_czrz where jlid='" + rows[0]["sjid"] + "' order by czfs)"));
            // The second lock is logged with czsm 孕优国统表解锁 and sd false in its nr content.
            Assert.Equal("孕优国统表解锁", Scalar("select czsm from rz_sj_czrz where czfs='lock' and nr like '%\"sd\":false%' limit 1"));
            Assert.Equal(0, Number("select count(*) from rz_xtgl_excption"));
        }

        [Fact]
        public void OneRowOfThePrePregnancyTableIsEdited()
        {
            // nbb without tjyf saves one yearly row for 440103000000.
            Call("YqysTjfxDtb", ("tjlb", "save"), ("bblx", "nbb"), ("tjnf", "2026"), ("tjfs", "xian"), ("dqlx", "hkdz_dqid"), ("data", "[{\"dqid\":\"440103000000\"}]"));
            var row = (JObject)Call("YqysTjfxDtb", ("tjlb", "read"), ("sjid", (string)Scalar("select sjid from sj_gtb_yqys")))["data"]["rows"][0];
            row["dqmc"] = "荔湾";
            // updateYqysGtbSingle takes a one-row array, overwrites that row and records the
            // operator's name in gxczyxm, without adding a row.
            var r = Call("updateYqysGtbSingle", ("data", "[" + row + "]"));
            Assert.Equal("数据保存成功", (string)r["msg"]);
            Assert.Equal("荔湾", Scalar("select dqmc from sj_gtb_yqys"));
            Assert.Equal("张医生", Scalar("select gxczyxm from sj_gtb_yqys"));
            Assert.Equal(1, Number("select count(*) from sj_gtb_yqys"));
        }

        [Fact]
        public void MarriageCheckReportCountsByRegionYearAndMonth()
        {
            TwoRegionsTwoMonths("婚检");
            // mybb1 for March 2026 in 440103000000 counts da1 only: both sides examined, HIV
            // positive on n, negative on v.
            var r = Call("GetMarriageCheckReport", ("tjbb", "mybb1"), ("tjnf", "2026"), ("tjyf", "3"), ("dqid", "440103000000"));
            Assert.Equal("200", (string)r["code"]);
            var row = r["data"]["rows"][0];
            Assert.Equal(new[] { 1, 1, 1, 1, 1, 0 }, new[] { "nhqbjrs", "vhqbjrs", "nhivjcrs", "nhivyx", "vhivjcrs", "vhivyx" }.Select(e => (int)row[e]));
            Assert.Equal("广州市", (string)row["dqmc"]);
            Assert.Equal("2026年3月", (string)row["tjsx"]);
            r = Call("GetMarriageCheckReport", ("tjbb", "mybb2"), ("tjnf", "2026"), ("dqid", "440104000000"));
            Assert.Equal(0, (int)r["data"]["rows"][0]["cqbjyfs"]);
            r = Call("GetMarriageCheckReport", ("tjbb", "hjnbb"), ("tjnf", "2026"), ("dqid", "440104000000"));
            Assert.Equal(new[] { 1, 1, 1 }, new[] { "nhqyxjcrs", "njcjbrs", "nycxjbrs" }.Select(e => (int)r["data"]["rows"][0][e]));
            r = Call("GetMarriageCheckReport", ("tjbb", "hjybb"), ("tjnf", "2026"), ("dqid", "440103000000"));
            // hjybb gives one row per exam date in 440103, each with hqbj_rc 2 for that couple's
            // two exams.
            Assert.Equal(new[] { "2026-03-10", "2026-04-02" }, r["data"]["rows"].Select(x => (string)x["rq"]));
            Assert.Equal(new[] { 2, 2 }, r["data"]["rows"].Select(x => (int)x["hqbj_rc"]));
            // Quarter 2 picks up only da3, which was examined in April.
            r = Call("GetMarriageCheckReport", ("tjbb", "mybb1"), ("tjnf", "2026"), ("tjjd", "2"), ("dqid", "440103000000"));
            Assert.Equal(new[] { 1, 1 }, new[] { "nhqbjrs", "vhqbjrs" }.Select(e => (int)r["data"]["rows"][0][e]));
            // A 2025 couple in 440104 shows each diagnosis counted on its own side only.
            Couple("da4", "dw02", "440104000000", "2025-05-01", "婚检", "生殖系统疾病", "有关精神病");
            r = Call("GetMarriageCheckReport", ("tjbb", "hjnbb"), ("tjnf", "2025"), ("dqid", "440104000000"));
            Assert.Equal(new[] { 1, 0, 0, 1 }, new[] { "nszxtjbrs", "vszxtjbrs", "nygjsbrs", "vygjsbrs" }.Select(e => (int)r["data"]["rows"][0][e]));
            // Adds a city-level region 440100 and sets every v HIV result to 阳性. mybb2 for that
            // city in 2026 then reports 2 for both hivyx and hjs.
            Sql("insert into dm_xtgl_xzdq(yhid,dqid,arrdqid,dqfhmc,shi,xzdqid,zt) values('yh01','440100','440100','广州市','广州市','440100',0); update sj_hjyy_bsxwv set hivscjg='阳性'");
            r = Call("GetMarriageCheckReport", ("tjbb", "mybb2"), ("tjnf", "2026"), ("dqid", "440100"));
            Assert.Equal(new[] { 2, 2 }, new[] { "hivyx", "hjs" }.Select(e => (int)r["data"]["rows"][0][e]));
        }
    }
}
