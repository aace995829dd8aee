/*
 * Tests the female examination save, "bsxwvSaveCallBack", together with its history, detail,
 * delete, print and photo entry points. Each test first creates a couple with
 * BasicRecordTests.SaveCouple. It then saves examination data for that daid through Save, which
 * returns the sjid; passing the sjid back updates the same row. Jcxx and Bsxw build module
 * arguments in which syyw and dqyw both name the module being saved. Sent messages are observed
 * through the shared static AppStandIn.Messages list, which tests clear under its lock before
 * acting. Rows from other modules and birth tables are inserted directly with Sql.
 */
using System;
using System.Linq;
using StandIns;
using Xunit;

namespace App.MarriageExam.Tests
{
    public class FemaleExamTests : TestBase
    {
        /// <summary>
        /// yxyj is a parameter so that the field test can pass an empty medical opinion.
        /// </summary>
        internal static (string, string)[] Jcxx(string daid, string yxyj = "可以结婚")
        {
            return new[]
            {
                ("daid", daid), ("jclx", "婚检"), ("syyw", "jcxx"), ("dqyw", "jcxx"), ("jcjg", "未见异常"), ("hqwszx", "已咨询"),
                ("zxzdjg", "正常"), ("yxyj", yxyj), ("jcrq", Yesterday),
            };
        }

        private static (string, string)[] Bsxw(string daid)
        {
            return new[]
            {
                ("daid", daid), ("jclx", "婚检"), ("syyw", "bsxw"), ("dqyw", "bsxw"), ("xygx", "否"), ("jws", "无"),
                ("bsxw_jcrq", Yesterday), ("bsxw_jcjgid", "dw01"), ("bsxw_jcysid", "ry01"),
            };
        }

        /// <summary>
        /// Asserts code 200 before reading the sjid, so a refused save fails at this point.
        /// </summary>
        private static string Save(params (string, string)[] args)
        {
            var r = Call("bsxwvSaveCallBack", args);
            Assert.Equal("200", (string)r["code"]);
            return (string)r["data"]["sjid"];
        }

        [Fact]
        public void SaveWithAMedicalOpinionAddsTheOrdersAndSendsOneMessage()
        {
            // Messages is shared static state, so it is cleared under its own lock before the
            // save; the Single call below then sees only this save's message.
            lock (AppStandIn.Messages) AppStandIn.Messages.Clear();
            string daid = BasicRecordTests.SaveCouple();
            string sjid = Save(Jcxx(daid));
            // The saved row carries the daid, the unit dw01 and zt 0.
            Assert.Equal("可以结婚", Scalar("select yxyj from sj_hjyy_bsxwv where sjid='" + sjid + "' and daid='" + daid + "' and dwid='dw01' and zt=0"));
            // A jcxx save also adds an order row in sj_fybj_yzjl whose yzid equals the daid and
            // whose process is already marked as done. It also adds one image-exam row in
            // sj_fybj_yzjl_yxjc and flags hqwszx in sj_hjyy_tjfxyw with zc=1.
            Assert.Equal("妇科B超检查", Scalar("select yzmc from sj_fybj_yzjl where yzid='" + daid + "' and process='已完成'"));
            Assert.Equal(1, Number("select count(*) from sj_fybj_yzjl_yxjc where yzid='" + daid + "' and jglx='拍照'"));
            Assert.Equal(1, Number("select count(*) from sj_hjyy_tjfxyw where daid='" + daid + "' and lx='hqwszx' and zc=1"));
            // Two add log rows are expected: one for the examination table and one for the order
            // table.
            Assert.Equal(2, Number("select count(*) from rz_sj_czrz where czfs='add' and bm in ('sj_hjyy_bsxwv','sj_fybj_yzjl')"));
            // Single fails on zero or several messages. The one message carries the woman's
            // sfz_hm, the unit name, and the yxyj text as its content.
            var m = AppStandIn.Messages.Single();
            Assert.Equal("440103199001011234", (string)m["sfz_hm"]);
            Assert.Equal("荔湾区妇幼保健院", (string)m["dwmc"]);
            Assert.Equal("可以结婚", (string)m["content"]);
        }

        [Fact]
        public void AnExamFromAPageNamingTheUserTakesAnAppointmentForToday()
        {
            // Sending yhid and a yyrq of today makes the saved row carry that yhid.
            string sjid = Save(BasicRecordTests.Append(Jcxx(BasicRecordTests.SaveCouple()), ("yhid", "yh01"), ("yyrq", DateTime.Today.ToString("yyyy-MM-dd"))));
            Assert.Equal("yh01", Scalar("select yhid from sj_hjyy_bsxwv where sjid='" + sjid + "'"));
        }

        [Fact]
        public void UltrasoundOrdersOfTheDayGetNumbersOfTheirOwn()
        {
            // Each couple has a name and both card numbers ending in i, so every basic save is
            // accepted as a new record.
            for (int i = 1; i <= 3; i++)
            {
                var couple = BasicRecordTests.Couple("李" + i, "44010319900101123" + i).Select(a => a.Item1 == "n_sfz_hm" ? (a.Item1, "44010319880101567" + i) : a).ToArray();
                Save(Jcxx((string)Ok(Call("jbzlSaveCallBack", couple))["data"]["daid"]));
            }
            // Three saves on the same day give three distinct yzdh values for the ultrasound
            // order.
            Assert.Equal(3, Number("select count(distinct yzdh) from sj_fybj_yzjl where yzmc='妇科B超检查'"));
        }

        [Fact]
        public void APregnancyCheckSavesItsUltrasoundAndSendsNoMessage()
        {
            lock (AppStandIn.Messages) AppStandIn.Messages.Clear();
            string daid = BasicRecordTests.SaveCouple();
            // This save uses the bcjc module with a jclx different from the one Jcxx uses.
            string sjid = Save(("daid", daid), ("jclx", "孕优"), ("syyw", "bcjc"), ("dqyw", "bcjc"), ("bcjcjg", "正常"), ("bcbz", "子宫附件未见异常"),
                ("bc_jcrq", Yesterday), ("bc_jcysid", "ry01"));
            // bc_jcys is filled with the doctor's name, found from bc_jcysid ry01, and fkbcjc_yqys
            // is set to 1.
            Assert.Equal("张医生", Scalar("select bc_jcys from sj_hjyy_bsxwv where sjid='" + sjid + "' and jclx='孕优' and fkbcjc_yqys=1"));
            // The bcbz text is written into the image-exam row as yxlr, and bcjcjg is written as
            // yxjg.
            Assert.Equal("子宫附件未见异常", Scalar("select yxlr from sj_fybj_yzjl_yxjc where yzid='" + daid + "' and yxjg='正常'"));
            // No message is sent for this module.
            Assert.Empty(AppStandIn.Messages);
        }

        [Fact]
        public void PregnancyStatisticsJudgeTheBreastTheGlucoseAndAPartialBloodCount()
        {
            string daid = BasicRecordTests.SaveCouple();
            // An rfqk marked as abnormal sets yc=1 on the szxt row of sj_hjyy_tjfxyw.
            Save(("daid", daid), ("jclx", "孕优"), ("syyw", "fkjc"), ("dqyw", "fkjc"), ("rfqk", "异常"), ("ydjc_fj", "未见异常"), ("fkjc_jcrq", Yesterday), ("fkjc_jcysid", "ry01"));
            Assert.Equal(1, Number("select yc from sj_hjyy_tjfxyw where lx='szxt'"));

            // Only xhdb and xt are given here; the other blood count fields are left out.
            var lab = new[] { ("daid", daid), ("jclx", "孕优"), ("syyw", "sysjc"), ("dqyw", "sysjc"), ("hyjc_jcrq", Yesterday), ("hyjc_jcjgid", "dw01"), ("hyjc_ysid", "ry01"), ("xhdb", "130"), ("xt", "7.3") };
            string sjid = Save(lab);
            // With only xhdb present, the xycg statistic is not flagged, while the xt value given
            // is flagged.
            Assert.Equal(0, Number("select yc from sj_hjyy_tjfxyw where lx='xycg'"));
            Assert.Equal(1, Number("select yc from sj_hjyy_tjfxyw where lx='xt'"));

            // The edit reuses the same sjid and adds more counts, one of them empty, and xycg
            // stays unflagged.
            Save(BasicRecordTests.Append(lab, ("sjid", sjid), ("xxb", "200"), ("bxb", "6"), ("zxxlxbbl", "55.5"), ("lbxbbl", "")));
            Assert.Equal(0, Number("select yc from sj_hjyy_tjfxyw where lx='xycg'"));
        }

        [Fact]
        public void SaveChecksFieldsAndRights()
        {
            string daid = BasicRecordTests.SaveCouple();
            // An empty yxyj is rejected with code 400.
            var r = Call("bsxwvSaveCallBack", Jcxx(daid, ""));
            Assert.Equal("400", (string)r["code"]);
            Assert.Contains("医学意见不能为空!", (string)r["msg"]);

            SecondOperator();
            // czy02 has no rights. Neither the examination table nor the order table receives a
            // row, so the rights check runs before anything is written.
            r = CallAs("czy02", "bsxwvSaveCallBack", Jcxx(daid));
            Assert.Equal("400", (string)r["code"]);
            Assert.Contains("权限", (string)r["msg"]);
            Assert.Equal(0, Number("select count(*) from sj_hjyy_bsxwv"));
            Assert.Equal(0, Number("select count(*) from sj_fybj_yzjl"));
        }

        [Fact]
        public void HistoryAndDetailsReadTheExaminations()
        {
            string daid = BasicRecordTests.SaveCouple();
            // n_grid is read from the basic record so that the directly inserted sj_hjyy_bsxwn row
            // belongs to the same second person.
            string ngrid = (string)Scalar("select n_grid from sj_hjyy_jbzl where daid='" + daid + "'");
            Sql("insert into sj_hjyy_bsxwn(yhid,sjid,daid,n_grid,jclx,jcrq,yxyj,cjrq,zt) values('yh01','n1','" + daid + "','" + ngrid + "','婚检','2024-01-02','可以结婚','2024-01-02',0)");
            // History returns an array of rows, and n_xm is filled from the second person's saved
            // data.
            var r = Call("bsxwnHistory", ("n_grid", ngrid), ("daid", daid));
            Assert.Equal("200", (string)r["code"]);
            Assert.Equal("n1", (string)r["data"][0]["sjid"]);
            Assert.Equal("王强", (string)r["data"][0]["n_xm"]);

            // The detail call with type bsxwn_dasy returns the row under data.dasy, also with
            // n_xm.
            r = Call("bsxwnDasy", ("type", "bsxwn_dasy"), ("daid", daid), ("sjid", "n1"));
            Assert.Equal("可以结婚", (string)r["data"]["dasy"]["yxyj"]);
            Assert.Equal("王强", (string)r["data"]["dasy"]["n_xm"]);
        }

        [Fact]
        public void AModuleDeleteClearsOnlyThatModule()
        {
            string daid = BasicRecordTests.SaveCouple();
            string sjid = Save(Bsxw(daid));
            // Passing the sjid back merges the jcxx fields into the row saved by the bsxw module,
            // so one row holds both yxyj and jws.
            Save(Jcxx(daid).Append(("sjid", sjid)).ToArray());
            Assert.Equal(1, Number("select count(*) from sj_hjyy_bsxwv where yxyj='可以结婚' and jws='无' and gxczyxm='张医生'"));
            // A mklx delete clears only that module's fields and its hqbj flag. The other module's
            // fields and its bsxw_hqbj=1 remain, and zt stays 0.
            var r = Call("bsxwvDelete", ("sjid", sjid), ("mklx", "jcxx"));
            Assert.Equal("200", (string)r["code"]);
            Assert.Equal(1, Number("select count(*) from sj_hjyy_bsxwv where yxyj is null and jcysid is null and jcxx_hqbj=0 and jws='无' and bsxw_hqbj=1 and zt=0"));

            // lx all marks the whole row with zt 1 instead of removing it.
            r = Call("bsxwvDelete", ("sjid", sjid), ("lx", "all"));
            Assert.Equal("200", (string)r["code"]);
            Assert.Equal(1, Number("select zt from sj_hjyy_bsxwv where sjid='" + sjid + "'"));
        }

        [Fact]
        public void DeleteRefusesAnotherUnitsOrAMissingRecord()
        {
            string daid = BasicRecordTests.SaveCouple();
            string sjid = Save(Bsxw(daid));
            // Moving the row to dw02 makes it another unit's data, and both the module delete and
            // the full delete are refused.
            Sql("update sj_hjyy_bsxwv set dwid='dw02'");
            var r = Call("bsxwvDelete", ("sjid", sjid), ("mklx", "bsxw"));
            Assert.Equal("非本单位数据不能删除", (string)r["msg"]);
            r = Call("bsxwvDelete", ("sjid", sjid), ("lx", "all"));
            Assert.Equal("非本单位数据不能删除", (string)r["msg"]);
            Assert.Equal(0, Number("select zt from sj_hjyy_bsxwv where jws='无'"));

            // An unknown sjid gets code 400.
            r = Call("bsxwvDelete", ("sjid", "none"), ("lx", "all"));
            Assert.Equal("400", (string)r["code"]);
        }

        [Fact]
        public void PrintsReadTheLatestRecordOfEachKind()
        {
            string daid = BasicRecordTests.SaveCouple();
            Save(Jcxx(daid));
            Sql("insert into sj_hjyy_bsxwn(yhid,sjid,daid,yxyj,cjrq,zt) values('yh01','n1','" + daid + "','男方意见','2024-01-02',0)");
            Sql("insert into sj_hjyy_pgbg(yhid,sjid,daid,ysjy,cjrq,zt) values('yh01','p1','" + daid + "','评估建议','2024-01-02',0)");
            Sql("insert into sj_hjyy_zysfdj(yhid,sjid,daid,fyqk,cjrq,zt) values('yh01','z1','" + daid + "','已怀孕','2024-01-02',0)");
            // Each print entry point reads its own table for the daid: the female and male exams,
            // the assessment report and the follow-up record.
            Assert.Equal("可以结婚", (string)Call("bsxwvPrint", ("daid", daid))["data"]["yxyj"]);
            Assert.Equal("男方意见", (string)Call("bsxwnPrint", ("daid", daid))["data"]["yxyj"]);
            Assert.Equal("评估建议", (string)Call("pgbgPrint", ("daid", daid))["data"]["ysjy"]);
            Assert.Equal("已怀孕", (string)Call("zysfPrint", ("daid", daid))["data"]["fyqk"]);

            // An unknown daid still returns code 200, with empty data.
            var r = Call("pgbgPrint", ("daid", "none"));
            Assert.Equal("200", (string)r["code"]);
            Assert.Empty(r["data"]);
            // Removing every print right makes the print refused with a message about rights.
            Sql("delete from dm_xtgl_czyqx where czfs='print'");
            Assert.Contains("权限", (string)Call("bsxwvPrint", ("daid", daid))["msg"]);
        }

        [Fact]
        public void BirthPrintsReadTheNewbornsAndTheirDefects()
        {
            string daid = BasicRecordTests.SaveCouple();
            // The basic record is linked to ckid ck1, which the birth tables below use to find the
            // newborn.
            Sql("update sj_hjyy_jbzl set ckid='ck1'");
            Sql("insert into sj_ycf_ck_fmdj(yhid,ckid,fmfs,zt) values('yh01','ck1','顺产',0)");
            Sql("insert into sj_ycf_ck_xsedj(yhid,etid,ckid,tc,xm,csqx,zt) values('yh01','e1','ck1','1','宝宝',1,0)");
            Sql("insert into sj_ycf_ck_qxedj(yhid,etid,ckid,zdyj,tbys,zt) values('yh01','e1','ck1','产前诊断','张医生',0)");
            Sql("insert into sj_ycf_ck_qxedj_mx(yhid,sjid,etid,zdxm,zdxm_mx,zt) values('yh01','m1','e1','唇裂','单侧',0)");

            var r = Call("rsjjPrint", ("daid", daid));
            Assert.Equal("顺产", (string)r["data"]["fmxx"][0]["fmfs"]);
            Assert.Equal("宝宝", (string)r["data"]["xse"][0]["xm"]);
            // The stored csqx value 1 is returned as text, and qxqk is built from the defect
            // detail rows.
            Assert.Equal("是", (string)r["data"]["xse"][0]["csqx"]);
            Assert.Contains("唇裂", (string)r["data"]["xse"][0]["qxqk"]);

            r = Call("csqxPrint", ("daid", daid));
            Assert.Equal("产前诊断", (string)r["data"]["xse"][0]["zdyj"]);
            Assert.Contains("单侧", (string)r["data"]["xse"][0]["qxqk"]);

            // Without detail rows the newborn is left out of csqxPrint's xse list.
            Sql("delete from sj_ycf_ck_qxedj_mx");
            Assert.Empty(Call("csqxPrint", ("daid", daid))["data"]["xse"]);
        }

        [Fact]
        public void APhotoIsSavedForTheOrderAndLoadedBack()
        {
            string daid = BasicRecordTests.SaveCouple();
            var r = Call("photoSave", ("dyb", "sj_hjyy_bsxwv"), ("dybid", daid), ("img", "data:image/png;base64,AAAA"));
            // Before any exam is saved no order exists for the daid, so the photo is refused with
            // the asserted message.
            Assert.Equal("没有知道对应的医嘱记录信息", (string)r["msg"]);

            Save(Jcxx(daid));
            r = Call("photoSave", ("dyb", "sj_hjyy_bsxwv"), ("dybid", daid), ("img", "data:image/png;base64,AAAA"));
            Assert.Equal("200", (string)r["code"]);
            string url = (string)r["data"]["url"];
            // The returned url ends in .png, and photoLoad hands back the same value as httpurl.
            Assert.EndsWith(".png", url);
            r = Call("photoLoad", ("tbname", "sj_hjyy_bsxwv"), ("dyb", "sj_hjyy_bsxwv"), ("dybid", daid));
            Assert.Equal(url, (string)r["data"]["httpurl"]);
            Assert.Equal(1, Number("select count(*) from rz_sj_czrz where bm='sj_photo_yzjl' and czfs='add'"));

            // A photo for dyb sj_hjyy_bsxwn is accepted, and loading it reports that dyb.
            Ok(Call("photoSave", ("dyb", "sj_hjyy_bsxwn"), ("dybid", daid), ("img", "data:image/png;base64,AAAA")));
            r = Call("photoLoad", ("tbname", "sj_hjyy_bsxwn"), ("dyb", "sj_hjyy_bsxwn"), ("dybid", daid));
            Assert.Equal("sj_hjyy_bsxwn", (string)r["data"]["dyb"]);
        }
    }
}
