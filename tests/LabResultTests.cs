/*
 * Tests how lab results reach the two examination tables, sj_hjyy_bsxwv and sj_hjyy_bsxwn, and
 * also covers signature saving and the getXtsz setting. gaLisResultWrite reads the view
 * vw_hjyy_LisData_jg for a date range. yzjlWriteBack is sent as a raw request with a list of
 * visits and reads visit results and orders. Exams seeds one row per examination table, v1 and n1,
 * for a daid, and Fwrq builds the range from two days ago to today as a comma-joined yyyy-MM-dd
 * pair.
 */
using System;
using System.IO;
using System.Linq;
using System.Web;
using AppInterFace;
using Xunit;

namespace App.MarriageExam.Tests
{
    public class LabResultTests : TestBase
    {
        /// <summary>
        /// A data URI sent as the image content for both signatures.
        /// </summary>
        private static readonly string Png = "data:image/png;base64,iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==";

        private static void Exams(string daid)
        {
            Sql("insert into sj_hjyy_bsxwv(yhid,sjid,daid,zt) values('yh01','v1','" + daid + "',0)");
            Sql("insert into sj_hjyy_bsxwn(yhid,sjid,daid,zt) values('yh01','n1','" + daid + "',0)");
        }

        private static string Fwrq()
        {
            return DateTime.Today.AddDays(-2).ToString("yyyy-MM-dd") + "," + DateTime.Today.ToString("yyyy-MM-dd");
        }

        [Fact]
        public void LisResultsAreWrittenIntoBothExaminations()
        {
            string daid = BasicRecordTests.SaveCouple();
            Exams(daid);
            // Results are matched by sqdh: dabh for the first person and n_dabh for the second.
            string dabh = (string)Scalar("select dabh from sj_hjyy_jbzl"), n_dabh = (string)Scalar("select n_dabh from sj_hjyy_jbzl");
            // The two HIV rows have different sqrq values, and the expected value matches the
            // later row. ABO, HGB and ALT go to v1; HBsAg and Cr go to n1.
            Sql("insert into vw_hjyy_LisData_jg(sqdh,ywsx,sqrq,result) values('" + dabh + "','HIV','2026-01-01','-'),('" + dabh + "','HIV','2026-01-02','+'),('" + dabh + "','ABO','2026-01-01','A'),"
                + "('" + dabh + "','HGB','2026-01-01','120'),('" + dabh + "','ALT','2026-01-01','50'),('" + n_dabh + "','HBsAg','2026-01-01','阴性'),('" + n_dabh + "','Cr','2026-01-01','80')");

            var r = Call("gaLisResultWrite", ("fwrq", Fwrq()));
            Assert.Equal("200", (string)r["code"]);
            Assert.Equal("阳性", Scalar("select hivsc from sj_hjyy_bsxwv"));
            Assert.Equal("A型", Scalar("select abo from sj_hjyy_bsxwv"));
            Assert.Equal(120, Number("select xhdb from sj_hjyy_bsxwv"));
            Assert.Equal("异常", Scalar("select zam from sj_hjyy_bsxwv"));
            Assert.Equal("阴性", Scalar("select hbsag from sj_hjyy_bsxwn"));
            Assert.Equal(80, Number("select jg from sj_hjyy_bsxwn"));
            // One edit log row is expected for each examination row that was written.
            Assert.Equal(2, Number("select count(*) from rz_sj_czrz where czfs='edit' and jlid in ('v1','n1')"));
        }

        [Fact]
        public void LisResultsOfACoupleWithoutExaminationAreSkipped()
        {
            BasicRecordTests.SaveCouple();
            string dabh = (string)Scalar("select dabh from sj_hjyy_jbzl");
            // With no examination rows present, the result is skipped: no row is created and
            // nothing is logged.
            Sql("insert into vw_hjyy_LisData_jg(sqdh,ywsx,sqrq,result) values('" + dabh + "','HIV','2026-01-01','+')");

            var r = Call("gaLisResultWrite", ("fwrq", Fwrq()));
            Assert.Equal("200", (string)r["code"]);
            Assert.Equal(0, Number("select count(*) from sj_hjyy_bsxwv") + Number("select count(*) from sj_hjyy_bsxwn"));
            Assert.Equal(0, Number("select count(*) from rz_sj_czrz where czfs='edit'"));
        }

        [Fact]
        public void WriteBackPutsAVisitsLabResultsIntoTheExaminations()
        {
            string daid = BasicRecordTests.SaveCouple();
            Exams(daid);
            // The jz2 row is left out of jzjlList, so its ABO is never written, as the null check
            // below shows.
            Sql("insert into vw_fybj_jzjl_hyjg(yhid,daid,jzid,ywsx,jzrq,jg) values('yh01','" + daid + "','jz1','HIV','2026-01-01','+'),('yh01','" + daid + "','jz1','TOXO-IgM','2026-01-01','阴性'),"
                + "('yh01','" + daid + "','jz1','KSXTSY','2026-01-01','5.2'),('yh01','" + daid + "','jz2','ABO','2026-01-01','B')");
            // An order for visit jz1 with a hyjc result row provides the xcg value for both
            // examination rows.
            Sql("insert into sj_fybj_yzjl(yhid,sjid,yzid,jzid,yzmc,zt) values('yh01','sj1','yz1','jz1','血常规',0)");
            Sql("insert into sj_fybj_yzjl_hyjc(jzid,hyjg,zt) values('jz1','异常',0)");

            // The call writes nothing into the response body.
            string body = Send("czy01", "yzjlWriteBack", ("yhid", "yh01"), ("dwid", "dw01"), ("dwmc", "荔湾区妇幼保健院"), ("jzjlList", "[{\"jzid\":\"jz1\",\"dybid\":\"" + daid + "\"}]"));
            Assert.Equal("", body);
            Assert.Equal("阳性", Scalar("select hivscjg from sj_hjyy_bsxwv"));
            Assert.Equal("阴性", Scalar("select gxtigm from sj_hjyy_bsxwv"));
            Assert.Equal(5.2, Convert.ToDouble(Scalar("select xt from sj_hjyy_bsxwv")));
            Assert.Equal("异常", Scalar("select xcg from sj_hjyy_bsxwv"));
            Assert.Null(Scalar("select abo from sj_hjyy_bsxwv"));
            Assert.Equal("阳性", Scalar("select hivscjg from sj_hjyy_bsxwn"));
            Assert.Equal("异常", Scalar("select xcg from sj_hjyy_bsxwn"));
        }

        [Fact]
        public void WriteBackReadsTheNumberOfAMarkedResult()
        {
            string daid = BasicRecordTests.SaveCouple();
            Exams(daid);
            // The trailing mark after 6.1 is dropped, and xt stores the number.
            Sql("insert into vw_fybj_jzjl_hyjg(yhid,daid,jzid,ywsx,jzrq,jg) values('yh01','" + daid + "','jz1','KSXTSY','2026-01-01','6.1↑'),('yh01','" + daid + "','jz1','HIV','2026-01-01','+')");

            Send("czy01", "yzjlWriteBack", ("yhid", "yh01"), ("dwid", "dw01"), ("dwmc", "荔湾区妇幼保健院"), ("jzjlList", "[{\"jzid\":\"jz1\",\"dybid\":\"" + daid + "\"}]"));
            Assert.Equal(6.1, Convert.ToDouble(Scalar("select xt from sj_hjyy_bsxwv")));
            Assert.Equal("阳性", Scalar("select hivscjg from sj_hjyy_bsxwv"));
        }

        [Fact]
        public void SignaturesAreSavedForBothPersons()
        {
            string daid = BasicRecordTests.SaveCouple();
            // Two forms in checkedValues for two persons give four rows; args[6] is the
            // checkedValues pair changed below.
            var args = new[] { ("daid", daid), ("grid", "g1"), ("n_grid", "g2"), ("txlx", "签名"), ("nUrl", Png), ("vUrl", Png), ("checkedValues", "知情同意书,评估结果告知书") };
            var r = Call("signSaveCallBack", args);
            Assert.Equal("200", (string)r["code"]);
            Assert.Equal(4, Number("select count(*) from sj_sign_img where daid='" + daid + "' and zt=0"));
            string nUrl = (string)Scalar("select url from sj_sign_img where grid='g2' and fwmc='知情同意书'");
            string group = (string)Scalar("select signgroupid from sj_sign_img where grid='g2' and fwmc='知情同意书'");
            // The url is built from signgroupid, and the file is written under upload/FINGER in
            // the application base directory.
            Assert.Equal("http://localhost/upload/FINGER/" + group + ".png", nUrl);
            Assert.True(File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "upload", "FINGER", group + ".png")));
            // Only two distinct urls exist, one per person, shared across that person's forms.
            Assert.Equal(2, Number("select count(distinct url) from sj_sign_img"));
            Assert.Equal(4, Number("select count(*) from rz_sj_czrz where bm='sj_sign_img' and czfs='add'"));

            // An empty checkedValues gives the asserted message, and no rows are added.
            args[6] = ("checkedValues", "");
            r = Call("signSaveCallBack", args);
            Assert.Equal("没有需要执行的请求", (string)r["msg"]);
            Assert.Equal(4, Number("select count(*) from sj_sign_img"));
        }

        [Fact]
        public void XtszTellsWhetherTheHospitalUsesTheHis()
        {
            // Without a local row the answer is the negative text.
            var r = Call("getXtsz");
            Assert.Equal("否", (string)r["data"]["xtsz"]);

            // A local dm_xtgl_xtsz_local row for xtszid 202004 with dqz True makes the answer
            // positive.
            Sql("insert into dm_xtgl_xtsz_local(yhid,dwid,xtszid,dqz) values('yh01','dw01','202004','True')");
            r = Call("getXtsz");
            Assert.Equal("200", (string)r["code"]);
            Assert.Equal("是", (string)r["data"]["xtsz"]);

            // With both the local and the general setting rows removed, the call returns code 400.
            Sql("delete from dm_xtgl_xtsz_local; delete from dm_xtgl_xtsz where xtszid='202004'");
            r = Call("getXtsz");
            Assert.Equal("400", (string)r["code"]);
        }
    }
}
