using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using StandIns;
using Xunit;

namespace App.MarriageExam.Tests
{
    public class UploadAndFollowUpTests : TestBase
    {
        /// <summary>
        /// Inserts one examination row with fixed yhid yh01, dwid dw01 and zt 0. cols and values
        /// are raw SQL fragments, so text values carry their own quotes, e.g. cols "fg" with values
        /// "'隐睾'".
        /// </summary>
        private static void Exam(string table, string sjid, string daid, string jclx, string cols, string values)
        {
            Sql("insert into " + table + "(yhid,sjid,daid,dwid,jclx,zt," + cols + ") values('yh01','" + sjid + "','" + daid + "','dw01','" + jclx + "',0," + values + ")");
        }

        private static string Login()
        {
            string key = (string)Call("getCode")["data"]["data"]["captchaKey"];
            var r = Call("loginSubmit", ("username", PlatformStandIn.Username), ("password", PlatformStandIn.Password), ("captchaKey", key), ("captchaCode", PlatformStandIn.Captchas[key]));
            return (string)r["data"]["data"]["token"];
        }

        private static JObject[] Uploaded(string daid)
        {
            return JArray.Parse(new System.Net.WebClient { Encoding = System.Text.Encoding.UTF8 }.DownloadString(PremaritalBasicHandler.yqysPtUrl + "uploads"))
                .Cast<JObject>().Where(u => (string)u["data"]["archiveId"] == daid).ToArray();
        }

        [Fact]
        public void SummaryCountsTheCountysExaminations()
        {
            // One abnormal finding on each side: the man's fg and the woman's yxyj.
            string daid = BasicRecordTests.SaveCouple();
            Exam("sj_hjyy_bsxwn", "n1", daid, "婚检", "fg", "'隐睾'");
            Exam("sj_hjyy_bsxwv", "v1", daid, "婚检", "yxyj", "'建议暂缓结婚'");
            // dqid is a comma-separated list of three area codes; the single row returned is named
            // after the last one's district.
            var r = Call("BuildMarriageSummary", ("tjfs", "xian"), ("tjnf", DateTime.Now.Year.ToString()), ("dqid", "440000000000,440100000000,440103000000"));
            Assert.Equal("200", (string)r["code"]);
            var row = r["data"]["rows"].Single();
            Assert.Equal("荔湾区", (string)row["dqmc"]);
            // Expected counts for hzb_6, hzb_24 and hzb_23, in that order.
            Assert.Equal(new[] { 1, 1, 0 }, new[] { (int)row["hzb_6"], (int)row["hzb_24"], (int)row["hzb_23"] });
            Assert.Equal("荔湾区妇幼保健院", (string)row["tbdw"]);
            // A year with no examinations yields no rows even when dqid is left out.
            Assert.Empty(Call("BuildMarriageSummary", ("tjfs", "xian"), ("tjnf", "2001"))["data"]["rows"]);
            // Moving the couple to a unit of another area drops them from the first area's
            // summary, so counts follow the record's unit's area.
            Sql("insert into dm_xtgl_dwdm(yhid,dwid,mc,dqid,zt) values('yh01','dw02','越秀区妇幼保健院','440104000000',0)");
            Sql("update sj_hjyy_jbzl set dwid='dw02'");
            Assert.Empty(Call("BuildMarriageSummary", ("tjfs", "xian"), ("tjnf", DateTime.Now.Year.ToString()), ("dqid", "440000000000,440100000000,440103000000"))["data"]["rows"]);
        }

        [Fact]
        public void UploadSearchListsTheUnitsCouples()
        {
            string daid = BasicRecordTests.SaveCouple();
            // n_xm filters by part of the name; dqlx hkdz_dqid names the address column that dqid
            // is matched against.
            var r = Call("dataUploadSearch", ("page", "1"), ("pageSize", "10"), ("n_xm", "王"), ("dqlx", "hkdz_dqid"), ("dqid", "440000000000,440100000000,440103000000"));
            Assert.Equal("200", (string)r["code"]);
            Assert.Equal(daid, (string)r["data"]["rows"].Single()["daid"]);
            Assert.Equal("广东省广州市荔湾区沙面街道", (string)r["data"]["rows"][0]["v_xzdz_dqfhmc"]);
            // No page or area arguments are needed for an empty result.
            Assert.Empty(Call("dataUploadSearch", ("n_xm", "赵"))["data"]["rows"]);
        }

        [Fact]
        public void UploadSearchByIdOrNameFindsOnlyTheUnitsLiveRecords()
        {
            // A name holding an apostrophe checks that the search value does not break the query.
            string daid = (string)Ok(Call("jbzlSaveCallBack", BasicRecordTests.Couple().Select(a => a.Item1 == "n_xm" ? ("n_xm", "D'Arcy") : a).ToArray()))["data"]["daid"];
            // The second couple's n_sfz_hm shares the prefix 4401031988010 with the first
            // couple's; it is then deleted.
            var other = Ok(Call("jbzlSaveCallBack", BasicRecordTests.Couple("陈静", "440103199202021111").Select(a => a.Item1 == "n_sfz_hm" ? ("n_sfz_hm", "440103198801019999") : a).ToArray()));
            Ok(Call("JbzlDelete", ("daid", (string)other["data"]["daid"])));
            // The prefix matches both couples, so a single row shows deleted records are left out.
            Assert.Equal(daid, (string)Ok(Call("dataUploadSearch", ("n_sfz_hm", "4401031988010")))["data"]["rows"].Single()["daid"]);
            Assert.Equal(daid, (string)Ok(Call("dataUploadSearch", ("n_xm", "D'Arcy")))["data"]["rows"].Single()["daid"]);
        }

        [Fact]
        public void LoginGivesATokenToAnOperatorWithTheRight()
        {
            Assert.StartsWith("Bearer ", Login());

            // The added operator has no rights, so getCode answers with a msg about 权限 and no
            // captcha.
            SecondOperator();
            Assert.Contains("权限", (string)CallAs("czy02", "getCode")["msg"]);
        }

        [Fact]
        public void UploadWithoutLoginIsRefusedAndLoggedAndSendsNothingMore()
        {
            string daid = BasicRecordTests.SaveCouple();
            Exam("sj_hjyy_bsxwv", "v1", daid, "孕优", "sg", "'160'");
            // data is a JSON string, hence the quotes. With no author token the call still answers
            // 200 and records the failure in the log table.
            var r = Call("dataUpload", ("data", "\"" + daid + "\""));
            Assert.Equal("200", (string)r["code"]);
            // group_concat over one row gives one lx|dxlb|msg triple: only the archive item was
            // tried before the upload stopped.
            Assert.Equal("busiAchive|yy_gjxt_jbxxb|未登录或登录已过期", Scalar("select group_concat(lx||'|'||dxlb||'|'||msg) from rz_yqys_unload where daid='" + daid + "'"));
            Assert.Empty(Uploaded(daid));
        }

        [Fact]
        public void UploadSendsTheArchiveFirstThenTheOtherKinds()
        {
            string daid = BasicRecordTests.SaveCouple();
            // bsxw_jcys and bsxw_jcrq are set so the woman's general entry can be checked for
            // doctor and date.
            Exam("sj_hjyy_bsxwv", "v1", daid, "孕优", "sg,tz,tgjc_jcys,bsxw_jcys,bsxw_jcrq", "'160','50','张医生','张医生','" + Yesterday + "'");
            Exam("sj_hjyy_bsxwn", "n1", daid, "孕优", "sg,nkjc_jcrq", "'175','" + Yesterday + "'");
            var r = Call("dataUpload", ("data", "\"" + daid + "\""), ("author", Login()));
            Assert.Equal("上传完成", (string)r["msg"]);

            var sent = Uploaded(daid);
            // The archive goes first, then the general and physical exam entries, woman before
            // man; ten items in all.
            Assert.Equal(new[] { "busiAchive", "busiGeneralWife", "BusiGeneralHusband", "WifeBusiPhysicalExam", "HusbandBusiPhysicalExam" }, sent.Take(5).Select(u => (string)u["type"]));
            Assert.Equal(10, sent.Length);
            Assert.Equal("李芳", (string)sent[0]["data"]["wifeName"]);
            Assert.Equal("160", (string)sent[3]["data"]["sg"]);
            // doctorName and inputDate of the wife's general entry come from the woman's exam
            // row's bsxw_jcys and bsxw_jcrq.
            Assert.Equal(new[] { "张医生", Yesterday }, new[] { (string)sent[1]["data"]["doctorName"], (string)sent[1]["data"]["inputDate"] });
            // The husband's reproduction entry takes its inputDate from the man's nkjc_jcrq.
            Assert.Equal(Yesterday, (string)sent.Single(u => (string)u["type"] == "BusiReproductionHusband")["data"]["inputDate"]);
            // One success log row per item sent.
            Assert.Equal(10, Number("select count(*) from rz_yqys_unload where msg='上传成功' and daid='" + daid + "'"));

            Call("dataUpload", ("data", "\"" + daid + "\""), ("author", Login()));
            // A second upload sends all ten items again, yet the count of zt=0 log rows stays at
            // ten.
            Assert.Equal(20, Uploaded(daid).Length);
            Assert.Equal(10, Number("select count(*) from rz_yqys_unload where zt=0 and daid='" + daid + "'"));
        }

        [Fact]
        public void FollowUpIsSavedReadListedAndDeleted()
        {
            string daid = BasicRecordTests.SaveCouple();
            Exam("sj_hjyy_bsxwv", "v1", daid, "婚检", "qtjcyc", "'贫血'");
            // The reply carries sfys, a doctor name the request did not send.
            var r = Call("ycsfdjSaveCallBack", ("daid", daid), ("grid", "g1"), ("jclx", "婚检"), ("sfjg", "已复查"), ("sflr", "复查血常规"), ("sfrq", Yesterday), ("sfdwid", "dw01"));
            Assert.Equal("200", (string)r["code"]);
            string sjid = (string)r["data"]["sjid"];
            Assert.Equal("张医生", (string)r["data"]["sfys"]);

            r = Call("ycsfdjRead", ("daid", daid), ("grid", "g1"), ("sjid", sjid));
            Assert.Equal("复查血常规", (string)r["data"]["sflr"]);
            // An unknown sjid gives a blank form whose sfysid is the current operator's ry01.
            Assert.Equal("ry01", (string)Call("ycsfdjRead", ("daid", daid), ("grid", "g1"), ("sjid", "none"))["data"]["sfysid"]);

            // This update sends only sflr besides the keys; the search below shows the change
            // stored.
            r = Call("ycsfdjSaveCallBack", ("sjid", sjid), ("daid", daid), ("grid", "g1"), ("sflr", "已转诊"));
            Assert.Equal("200", (string)r["code"]);
            Assert.Equal("已转诊", (string)Call("ycsfdjSearch", ("type", "list"), ("daid", daid), ("page", "1"), ("pageSize", "10"))["data"]["rows"].Single()["sflr"]);

            // jcjg 异常 lists abnormal examinations: ycqk comes from qtjcyc and sfcs counts the
            // follow-ups, here one.
            var row = Call("ycsfdjSearch", ("jcjg", "异常"), ("xm", "李"), ("page", "1"), ("pageSize", "10"))["data"]["rows"].Single();
            Assert.Equal(new[] { daid, "贫血", "1" }, new[] { (string)row["daid"], (string)row["ycqk"], (string)row["sfcs"] });
            Assert.Empty(Call("ycsfdjSearch", ("jcjg", "正常"))["data"]["rows"]);

            // Delete is soft: the row stays with zt set to 1.
            r = Call("ycsfdjDelete", ("daid", daid), ("grid", "g1"), ("sjid", sjid));
            Assert.Equal("数据删除成功", (string)r["msg"]);
            Assert.Equal(1, Number("select zt from sj_hjyy_ycsfdj where sjid='" + sjid + "'"));
        }

        [Fact]
        public void FollowUpRulesRefuseBadInputAndOthersRecords()
        {
            // Empty sfjg and a date two days ahead fail together, and both messages are joined
            // into one msg.
            var r = Call("ycsfdjSaveCallBack", ("daid", "d1"), ("grid", "g1"), ("sfjg", ""), ("sflr", "复查"), ("sfrq", DateTime.Today.AddDays(2).ToString("yyyy-MM-dd")), ("sfdwid", "dw01"));
            Assert.Equal("400", (string)r["code"]);
            Assert.Contains("随访结果不能为空!", (string)r["msg"]);
            Assert.Contains("随访日期不能大于当前日期!", (string)r["msg"]);
            Assert.Equal(0, Number("select count(*) from sj_hjyy_ycsfdj"));
            Assert.Equal("没有找到对应的随访登记记录", (string)Call("ycsfdjDelete", ("daid", "d1"), ("grid", "g1"), ("sjid", "none"))["msg"]);

            Sql("insert into dm_xtgl_dwrydm(yhid,ryid,dwid,xm,zt) values('yh01','ry02','dw01','李医生',0)");
            // A follow-up of unit dw02 by doctor ry02, neither being the calling operator's.
            Sql("insert into sj_hjyy_ycsfdj(yhid,daid,grid,sjid,dwid,sfysid,sfjg,sflr,sfrq,sfdwid,zt) values('yh01','d1','g1','s1','dw02','ry02','好','复查','" + Yesterday + "','dw02',0)");
            // Changing sfysid is refused because the record is another doctor's.
            r = Call("ycsfdjSaveCallBack", ("sjid", "s1"), ("daid", "d1"), ("grid", "g1"), ("sfysid", "ry02"));
            Assert.Contains("非随访医生录入数据不能修改", (string)r["msg"]);
            r = Call("ycsfdjSaveCallBack", ("sjid", "s1"), ("daid", "d1"), ("grid", "g1"), ("sflr", "已转诊"));
            // Both checks fail and their messages are joined with no separator, the unit check
            // first; the stored sflr stays unchanged.
            Assert.Equal("非本单位(辖区单位)数据不能修改非随访医生录入数据不能修改", (string)r["msg"]);
            Assert.Equal("复查", Scalar("select sflr from sj_hjyy_ycsfdj where sjid='s1'"));
            Assert.Equal("非本单位数据不能删除", (string)Call("ycsfdjDelete", ("daid", "d1"), ("grid", "g1"), ("sjid", "s1"))["msg"]);
            // Refused delete leaves zt at 0.
            Assert.Equal(0, Number("select zt from sj_hjyy_ycsfdj where sjid='s1'"));
        }

        [Fact]
        public void NationalTableRowIsAddedEditedAndLockedRowsKept()
        {
            // data is a JSON array of rows keyed by sjid; an unknown sjid is inserted.
            var r = Call("updateHqbjGtbSingle", ("data", "[{\"yhid\":\"yh01\",\"sjid\":\"t1\",\"dqid\":\"440103000000\",\"nf\":2026,\"e25\":\"3\"}]"));
            Assert.Equal("数据保存成功", (string)r["msg"]);
            Assert.Equal("3", Scalar("select e25 from sj_gtb_hqbj where sjid='t1'"));
            Call("updateHqbjGtbSingle", ("data", "[{\"yhid\":\"yh01\",\"sjid\":\"t1\",\"dqid\":\"440103000000\",\"nf\":2026,\"e25\":\"5\"}]"));
            // The same sjid is updated in place, and gxczyxm takes the operator's name.
            Assert.Equal("5|张医生", Scalar("select e25||'|'||gxczyxm from sj_gtb_hqbj where sjid='t1'"));
            // Several rows go in one call, and dqid and nf may be left out.
            Ok(Call("updateHqbjGtbSingle", ("data", "[{\"yhid\":\"yh01\",\"sjid\":\"t2\",\"e25\":\"1\"},{\"yhid\":\"yh01\",\"sjid\":\"t3\",\"e25\":\"2\"}]")));
            Assert.Equal("2", Scalar("select e25 from sj_gtb_hqbj where sjid='t3'"));

            // A row sent with sd true is refused, and the stored e25 keeps its earlier value.
            r = Call("updateHqbjGtbSingle", ("data", "[{\"yhid\":\"yh01\",\"sjid\":\"t1\",\"sd\":true,\"e25\":\"7\"}]"));
            Assert.Equal("已锁定数据不能修改!", (string)r["msg"]);
            Assert.Equal("5", Scalar("select e25 from sj_gtb_hqbj where sjid='t1'"));
        }
    }
}
