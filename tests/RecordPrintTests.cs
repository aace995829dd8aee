/*
 * Checks jbxxPrint, which gathers one couple's data from many tables into members such as
 * jbzlData, bsxwnData, bsxwvData, pgbgData, zysfData, rsjjData, xse, dpscData and yywcsData. The
 * first test fills each source through its save callback, or by direct SQL for the delivery and
 * child tables keyed by ckid, and then reads the print. The others show that the print still
 * answers 200 with empty or null parts when records are missing or belong to another yhid. It
 * answers 400 once the print right is removed.
 */
using System;
using Newtonsoft.Json.Linq;
using Xunit;

namespace App.MarriageExam.Tests
{
    public class RecordPrintTests : TestBase
    {
        [Fact]
        public void ThePrintHoldsTheExamsAssessmentFollowUpBirthAndSignatures()
        {
            string daid = BasicRecordTests.SaveCouple();
            // grid and n_grid are read back from the saved couple so the signature save and the
            // print can name both persons.
            string grid = (string)Scalar("select grid from sj_hjyy_jbzl"), ngrid = (string)Scalar("select n_grid from sj_hjyy_jbzl");
            // A 孕优 save of only the bsxw module; the print returns it as bsxwnData, with the
            // unsent xy1 as an empty string.
            Ok(Call("bsxwnSaveCallBack", ("daid", daid), ("jclx", "孕优"), ("syyw", "bsxw"), ("dqyw", "bsxw"), ("bsxw_jcrq", Yesterday),
                ("bsxw_jcjgid", "dw01"), ("bsxw_jcysid", "ry01"), ("n_xygx", "无血缘关系")));
            Ok(Call("bsxwvSaveCallBack", ("daid", daid), ("jclx", "婚检"), ("syyw", "jcxx"), ("dqyw", "jcxx"), ("jcjg", "未见异常"), ("hqwszx", "已咨询"),
                ("zxzdjg", "正常"), ("yxyj", "可以结婚"), ("jcrq", Yesterday)));
            // The photo is attached to sj_hjyy_bsxwv by daid, and the print reports it as a .png
            // imgUrlBc.
            Ok(Call("photoSave", ("dyb", "sj_hjyy_bsxwv"), ("dybid", daid), ("img", "data:image/png;base64,AAAA")));
            Ok(Call("pgbgSaveCallBack", ("daid", daid), ("jcjg", "未见异常"), ("jgpd", "一般人群"), ("yxyj", "可以怀孕"), ("ysjy", "补充叶酸"), ("fxrq", "双方"),
                ("zxzdjg", "接受指导"), ("qz_qm", "李芳"), ("qz_txrq", Yesterday), ("zf_qm", "王强"), ("zf_txrq", Yesterday), ("pgqk", "已评估"), ("ysqm", "张医生"), ("ys_txrq", Yesterday)));
            Ok(Call("zysfSaveCallBack", ("daid", daid), ("mcyj", "2024-01-01"), ("jkjcpj", "正常"), ("sfrq", Yesterday), ("sfjgid", "dw01"), ("sfysid", "ry01"), ("sfhy", "是")));
            // Both signature images are saved in one call. The print must return the url stored
            // for n_grid as pgbgData.nsignUrl and the one for grid as dpscData.vsignUrl.
            Ok(Call("signSaveCallBack", ("daid", daid), ("grid", grid), ("n_grid", ngrid), ("txlx", "签名"), ("nUrl", "data:image/png;base64,AAAA"),
                ("vUrl", "data:image/png;base64,AAAB"), ("checkedValues", "知情同意书")));
            // Linking the couple to ckid ck1 lets the print find one delivery and two children.
            // Only e1 has a detail row, so e1's qxqk contains 唇裂 and e2's is empty.
            Sql("update sj_hjyy_jbzl set ckid='ck1'");
            Sql("insert into sj_ycf_ck_fmdj(yhid,ckid,fmfs,zt) values('yh01','ck1','顺产',0)");
            Sql("insert into sj_ycf_ck_xsedj(yhid,etid,ckid,tc,xm,csqx,zt) values('yh01','e1','ck1','1','宝宝',1,0),('yh01','e2','ck1','2','二宝',1,0)");
            Sql("insert into sj_ycf_ck_qxedj(yhid,etid,ckid,zdyj,tbys,zt) values('yh01','e1','ck1','产前诊断','张医生',0),('yh01','e2','ck1','临床','张医生',0)");
            Sql("insert into sj_ycf_ck_qxedj_mx(yhid,sjid,etid,zdxm,zdxm_mx,zt) values('yh01','m1','e1','唇裂','单侧',0)");

            var r = Call("jbxxPrint", ("daid", daid), ("grid", grid), ("n_grid", ngrid));
            Assert.Equal("200", (string)r["code"]);
            var d = r["data"];
            Assert.Equal("李芳", (string)d["jbzlData"]["xm"]);
            Assert.Equal("沙面街道", (string)d["jbzlData"]["jtzz_xiang"]);
            Assert.Equal("孕优", (string)d["bsxwnData"]["jclx"]);
            Assert.Equal("", (string)d["bsxwnData"]["xy1"]);
            Assert.Equal("可以结婚", (string)d["bsxwvHqbjData"]["yxyj"]);
            Assert.EndsWith(".png", (string)d["bsxwvData"]["imgUrlBc"]);
            Assert.Equal("补充叶酸", (string)d["pgbgData"]["ysjy"]);
            Assert.Equal("是", (string)d["zysfData"]["sfhy"]);
            Assert.Equal(Scalar("select url from sj_sign_img where grid='" + ngrid + "'"), (string)d["pgbgData"]["nsignUrl"]);
            Assert.Equal(Scalar("select url from sj_sign_img where grid='" + grid + "'"), (string)d["dpscData"]["vsignUrl"]);
            // fmxx and xse inside rsjjData, and the top-level xse and yywcsData, come back as JSON
            // text that the test parses itself.
            Assert.Equal("顺产", (string)JArray.Parse((string)d["rsjjData"]["fmxx"])[0]["fmfs"]);
            Assert.Contains("唇裂", (string)JArray.Parse((string)d["rsjjData"]["xse"])[0]["qxqk"]);
            Assert.Equal("", (string)JArray.Parse((string)d["rsjjData"]["xse"])[1]["qxqk"]);
            Assert.Equal("产前诊断", (string)JArray.Parse((string)d["xse"])[0]["zdyj"]);
            Assert.Equal("", (string)JArray.Parse((string)d["xse"])[1]["qxqk"]);
            Assert.Equal("荔湾区", (string)JArray.Parse((string)d["yywcsData"])[0]["dqmc"]);
        }

        [Fact]
        public void AnExamRecordOfAnotherUserIdDoesNotStopThePrint()
        {
            string daid = BasicRecordTests.SaveCouple();
            Ok(Call("bsxwvSaveCallBack", FemaleExamTests.Jcxx(daid)));
            Ok(Call("photoSave", ("dyb", "sj_hjyy_bsxwv"), ("dybid", daid), ("img", "data:image/png;base64,AAAA")));
            // A bsxwv row of yh02 for the same daid must not stop the print. bsxwvData is then
            // null.
            Sql("insert into sj_hjyy_bsxwv(sjid,yhid,daid,jclx,cjrq,zt) values('s9','yh02','" + daid + "','孕优','2024-05-01',0)");
            var r = Call("jbxxPrint", ("daid", daid));
            Assert.Equal("200", (string)r["code"]);
            Assert.Equal(JTokenType.Null, r["data"]["bsxwvData"].Type);
        }

        [Fact]
        public void ABasicRecordAlonePrintsWithoutTheRest()
        {
            string daid = BasicRecordTests.SaveCouple();
            var r = Call("jbxxPrint", ("daid", daid));
            Assert.Equal("200", (string)r["code"]);
            var d = r["data"];
            Assert.Equal("王强", (string)d["jbzlData"]["n_xm"]);
            Assert.Equal("荔湾", (string)d["jbzlData"]["hkdz_xian"]);
            // With only the basic record, the exam and assessment parts are empty objects, fmxx is
            // an empty string and the top-level xse is absent.
            Assert.Empty(d["bsxwnData"]);
            Assert.Empty(d["bsxwvHqbjData"]);
            Assert.Empty(d["pgbgData"]);
            Assert.Equal("", (string)d["rsjjData"]["fmxx"]);
            Assert.Null(d["xse"]);
            Assert.Equal("", (string)d["dpscData"]["nsignUrl"]);

            // An unknown daid still answers, with jbzlData null and nsignUrl null rather than
            // empty.
            r = Call("jbxxPrint", ("daid", "none"));
            Assert.Equal(JTokenType.Null, r["data"]["jbzlData"].Type);
            Assert.Null(r["data"]["dpscData"]["nsignUrl"]);

            // Removing the print right on sj_hjyy_jbzl turns the same call into a 400 rights
            // message.
            Sql("delete from dm_xtgl_czyqx where bm='sj_hjyy_jbzl' and czfs='print'");
            r = Call("jbxxPrint", ("daid", daid));
            Assert.Equal("400", (string)r["code"]);
            Assert.Contains("权限", (string)r["msg"]);
        }
    }
}
