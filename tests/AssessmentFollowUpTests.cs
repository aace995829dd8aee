/*
 * Tests the assessment report, follow-up registration and pregnancy outcome calls. Each test
 * starts from a couple archive saved by BasicRecordTests.SaveCouple and calls the handlers by name
 * through Call, or through CallAs for another operator. Results are checked both in the JSON
 * answers and directly in the tables through Scalar and Number. Sql seeds dictionary rows, rights
 * and records. OtherUnitOperator brings in a second operator from another unit, so later asserts
 * can trip the rights check, the unit check and the entrant check one after another.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using StandIns;
using Xunit;

namespace App.MarriageExam.Tests
{
    public class AssessmentFollowUpTests : TestBase
    {
        /// <summary>
        /// Form fields for a complete report. An empty jcjg trips the required-field check, and
        /// fxrq varies between "双方" and "无" across the tests.
        /// </summary>
        private static (string, string)[] Pgbg(string daid, string jcjg = "未见异常", string fxrq = "双方")
        {
            return new[]
            {
                ("daid", daid), ("jcjg", jcjg), ("jgpd", "一般人群"), ("yxyj", "可以怀孕"), ("ysjy", "补充叶酸"), ("fxrq", fxrq), ("zxzdjg", "接受指导"),
                ("qz_qm", "李芳"), ("qz_txrq", Yesterday), ("zf_qm", "王强"), ("zf_txrq", Yesterday), ("pgqk", "已评估"), ("ysqm", "张医生"), ("ys_txrq", Yesterday),
            };
        }

        /// <summary>
        /// Form fields for a follow-up. An empty jkjcpj trips its required-field check.
        /// </summary>
        private static (string, string)[] Zysf(string daid, string jkjcpj = "正常")
        {
            return new[] { ("daid", daid), ("mcyj", "2024-01-01"), ("jkjcpj", jkjcpj), ("sfrq", Yesterday), ("sfjgid", "dw01"), ("sfysid", "ry01"), ("sfhy", "是") };
        }

        private static void OtherUnitOperator()
        {
            // Adds unit dw02 and gives operator czy02 the delete right on the report and follow-up
            // tables.
            SecondOperator("ry02", "dw02", "4");
            Sql("insert into dm_xtgl_dwdm(yhid,dwid,mc,dqid,sjdwid,zt) values('yh01','dw02','沙面街社区卫生服务中心','440103001000','',0);" +
                "insert into dm_xtgl_czyqx(yhid,czyid,bm,czfs) values('yh01','czy02','sj_hjyy_pgbg','delete'),('yh01','czy02','sj_hjyy_zysfdj','delete')");
        }

        [Fact]
        public void AssessmentReportIsListedSavedReadAndDeleted()
        {
            string daid = BasicRecordTests.SaveCouple();
            var r = Ok(Call("pgbgGrxxSearch", ("page", "1"), ("pageSize", "10"), ("xm", "李芳")));
            Assert.Equal(1, (int)r["data"]["total"]);
            Assert.Equal(daid, (string)r["data"]["rows"][0]["daid"]);

            int sent = AppStandIn.Messages.Count;
            r = Ok(Call("pgbgSaveCallBack", Pgbg(daid)));
            string sjid = (string)r["data"]["sjid"];
            Assert.Equal("补充叶酸", Scalar("select ysjy from sj_hjyy_pgbg where sjid='" + sjid + "'"));
            Assert.Equal(2, Number("select count(*) from sj_hjyy_tjfxyw where daid='" + daid + "' and lx='fxys' and yc=1"));
            var message = AppStandIn.Messages.Skip(sent).Single();
            Assert.Equal("440103199001011234", (string)message["sfz_hm"]);
            Assert.Equal("补充叶酸", (string)message["content"]);

            // Saving again with the returned sjid edits the same row, which is why the count stays
            // at 1 below.
            r = Ok(Call("pgbgSaveCallBack", Pgbg(daid, "轻度贫血").Append(("sjid", sjid)).ToArray()));
            r = Call("pgbgGrxxRead", ("daid", daid), ("sjid", sjid));
            Assert.Equal("轻度贫血", (string)r["data"]["jcjg"]);
            Assert.Equal("王强", (string)r["data"]["n_xm"]);
            Assert.Equal(1, Number("select count(*) from sj_hjyy_pgbg"));

            r = Ok(Call("pgbgDelete", ("sjid", sjid)));
            // Deleting sets zt to 1 and keeps the row.
            Assert.Equal(1, Number("select zt from sj_hjyy_pgbg where sjid='" + sjid + "'"));
        }

        [Fact]
        public void AssessmentReportChecksFieldsRightsAndUnit()
        {
            string daid = BasicRecordTests.SaveCouple();
            var r = Call("pgbgSaveCallBack", Pgbg(daid, ""));
            Assert.Equal("400", (string)r["code"]);
            Assert.Contains("检查结果不能为空!", (string)r["msg"]);
            // The refused save writes nothing.
            Assert.Equal(0, Number("select count(*) from sj_hjyy_pgbg"));

            OtherUnitOperator();
            // czy02 has only delete rights here, so the save and the search are both refused on
            // rights.
            r = CallAs("czy02", "pgbgSaveCallBack", Pgbg(daid));
            Assert.Contains("权限", (string)r["msg"]);
            r = CallAs("czy02", "pgbgGrxxSearch", ("page", "1"), ("pageSize", "10"));
            Assert.Contains("权限", (string)r["msg"]);

            // A report saved by the default operator gives czy02 something from another unit to
            // try to delete and read.
            string sjid = (string)Ok(Call("pgbgSaveCallBack", Pgbg(daid, fxrq: "无").Append(("yhid", "yh01")).ToArray()))["data"]["sjid"];
            r = CallAs("czy02", "pgbgDelete", ("sjid", sjid));
            Assert.Equal("非本单位数据不能删除", (string)r["msg"]);
            Assert.Equal(0, Number("select zt from sj_hjyy_pgbg"));
            Assert.Contains("权限", (string)CallAs("czy02", "pgbgGrxxRead", ("daid", daid), ("sjid", sjid))["msg"]);

            // Edit and add rights on sj_hjyy_bsxwv are still not enough for a new report. The edit
            // right on sj_hjyy_pgbg lets the edit attempt reach the unit check instead.
            Sql("insert into dm_xtgl_czyqx(yhid,czyid,bm,czfs) values('yh01','czy02','sj_hjyy_bsxwv','add'),('yh01','czy02','sj_hjyy_bsxwv','edit'),('yh01','czy02','sj_hjyy_pgbg','edit')");
            Assert.Contains("权限", (string)CallAs("czy02", "pgbgSaveCallBack", Pgbg(daid))["msg"]);
            r = CallAs("czy02", "pgbgSaveCallBack", Pgbg(daid, "轻度贫血").Append(("sjid", sjid)).ToArray());
            Assert.Equal("非本单位(辖区单位)数据不能修改", (string)r["msg"]);
            // Moving cjczyid to someone else makes the default operator fail the entrant check.
            // The expected message ends with a space, which Equal requires.
            Sql("update sj_hjyy_pgbg set cjczyid='ry09'");
            r = Call("pgbgSaveCallBack", Pgbg(daid, "轻度贫血").Append(("sjid", sjid)).ToArray());
            Assert.Equal("非当前操作员录入数据不能修改 ", (string)r["msg"]);
            // None of the refused edits changed the stored result.
            Assert.Equal(1, Number("select count(*) from sj_hjyy_pgbg where jcjg='未见异常' and dwid='dw01'"));
            Assert.Equal("400", (string)Call("pgbgDelete", ("sjid", "none"))["code"]);
        }

        [Fact]
        public void AssessmentResultsJudgeTheExamValuesAgainstTheRiskDictionary()
        {
            string daid = BasicRecordTests.SaveCouple();
            var r = Ok(Call("GetAssessmentResults", ("daid", daid)));
            // With no risk dictionary, jcjg is empty.
            Assert.Equal("", (string)r["data"]["jcjg"]);

            Sql("insert into dm_xtgl_fxyszd(yhid,fxid,xmmc,colunm_id,fxys,jtxx,zczfw,dw,gbzz,dbzz,zt,ty) values('yh01','fx01','血红蛋白','xhdb','贫血','','110;150','g/L','偏高','贫血风险',0,0);" +
                "insert into dm_xtgl_jkzd(yhid,zdid,fxid,zdlr,zt,ty) values('yh01','zd01','fx01','多吃含铁食物',0,0);" +
                "insert into sj_hjyy_bsxwv(yhid,sjid,daid,jclx,xhdb,zt) values('yh01','v01','" + daid + "','孕优',95,0);" +
                "insert into sj_hjyy_bsxwn(yhid,sjid,daid,jclx,zt) values('yh01','n01','" + daid + "','孕优',0)");
            // 95 lies below the range 110;150, and the expected text carries dbzz (贫血风险) rather
            // than gbzz. The optional ".00" allows for a decimal column. The asserts expect values
            // from bsxwv under 女方.
            r = Call("GetAssessmentResults", ("daid", daid));
            Assert.Matches("^女方：血红蛋白:检查结果为：95(\\.00)?g/L;贫血风险;;$", (string)r["data"]["jcjg"]);
            Assert.Equal("女方：多吃含铁食物;", (string)r["data"]["zdlr"]);

            Sql("insert into dm_xtgl_fxyszd(yhid,fxid,xmmc,colunm_id,fxys,jtxx,zczfw,ycsm,zt,ty) values('yh01','fx02','吸烟','xy','吸烟','是','','影响\"精子\"质量',0,0);" +
                "insert into dm_xtgl_jkzd(yhid,zdid,fxid,zdlr,zt,ty) values('yh01','zd02','fx02','戒烟\\三个月\n',0,0);" +
                "update sj_hjyy_bsxwn set xy='是'");
            r = Call("GetAssessmentResults", ("daid", daid));
            // Values from bsxwn are expected under 男方, and first. The quotes, backslash and
            // newline from the dictionary must appear unchanged in the text.
            Assert.StartsWith("男方：吸烟;影响\"精子\"质量;;女方：血红蛋白", (string)r["data"]["jcjg"]);
            Assert.Equal("男方：戒烟\\三个月\n;女方：戒烟\\三个月\n;女方：多吃含铁食物;", (string)r["data"]["zdlr"]);
        }

        [Fact]
        public void CheckupJsonGivesTheWomansExamWithTheReportOrItsDefaults()
        {
            string daid = BasicRecordTests.SaveCouple();
            // An unknown sjid still gives the woman's data with default texts.
            var r = Ok(Call("GetCheckupJson", ("daid", daid), ("sjid", "none"), ("jclx", "婚检")));
            Assert.Equal("李芳", (string)r["data"]["xm"]);
            Assert.Equal("未录入", (string)r["data"]["bsxw_lrzt"]);
            Assert.Equal("无血缘关系", (string)r["data"]["xygx"]);

            string sjid = (string)Call("pgbgSaveCallBack", Pgbg(daid))["data"]["sjid"];
            Sql("insert into sj_hjyy_bsxwv(yhid,sjid,daid,jclx,xhdb,bsxw_yqys,zt,cjrq) values('yh01','v01','" + daid + "','孕优',120,1,0,'2024-05-01')");
            r = Ok(Call("GetCheckupJson", ("daid", daid), ("sjid", "v01")));
            // The exam row's number comes back as a decimal, next to the report's sjid and advice
            // and the man's ID number.
            Assert.Equal(120m, (decimal)r["data"]["xhdb"]);
            Assert.Equal(sjid, (string)r["data"]["pgbgsjid"]);
            Assert.Equal("补充叶酸", (string)r["data"]["pgbgysjy"]);
            Assert.Equal("440103198801015678", (string)r["data"]["n_sfz_hm"]);
        }

        [Fact]
        public void FollowUpIsListedSavedReadAndDeleted()
        {
            string daid = BasicRecordTests.SaveCouple();
            var r = Call("ReadFollowUpDefaults");
            Assert.Equal("dw01", (string)r["data"]["sfjgid"]);
            Assert.Equal("未服用", (string)r["data"]["fyys"]);
            Assert.Equal("ry01", (string)r["data"]["sfysid"]);

            r = Ok(Call("zysfSaveCallBack", Zysf(daid)));
            string sjid = (string)r["data"]["sjid"];
            // The save fills in unit and doctor names from the ids that were sent.
            Assert.Equal("荔湾区妇幼保健院", Scalar("select sfjgmc from sj_hjyy_zysfdj where sjid='" + sjid + "'"));
            Assert.Equal("张医生", Scalar("select sfys from sj_hjyy_zysfdj where sjid='" + sjid + "'"));
            // A 正常 evaluation gives one zysf row marked zc=1.
            Assert.Equal(1, Number("select count(*) from sj_hjyy_tjfxyw where daid='" + daid + "' and lx='zysf' and zc=1"));

            r = Ok(Call("zysfSaveCallBack", Zysf(daid, "异常").Append(("sjid", sjid)).Append(("yhid", "yh01")).ToArray()));
            // The re-save, with yhid, keeps the original creator id.
            Assert.Equal("ry01", Scalar("select cjczyid from sj_hjyy_zysfdj where sjid='" + sjid + "'"));
            r = Ok(Call("zysfsjRead", ("daid", daid)));
            Assert.Equal("异常", (string)r["data"]["jkjcpj"]);
            Assert.Equal("李芳", (string)r["data"]["xm"]);

            // A partial ID number, "1234", is enough to find the follow-up.
            r = Call("sfdjGrxxSearch", ("page", "1"), ("pageSize", "10"), ("sfz_hm", "1234"));
            Assert.Equal(1, (int)r["data"]["total"]);
            Assert.Equal(sjid, (string)r["data"]["rows"][0]["sjid"]);

            r = Ok(Call("zysfDelete", ("sjid", sjid)));
            // Deleting a follow-up sets zt to 1 and keeps the row.
            Assert.Equal(1, Number("select zt from sj_hjyy_zysfdj where sjid='" + sjid + "'"));
        }

        [Fact]
        public void FollowUpChecksFieldsRightsRecordAndUnit()
        {
            string daid = BasicRecordTests.SaveCouple();
            var r = Call("zysfSaveCallBack", Zysf(daid, ""));
            Assert.Equal("400", (string)r["code"]);
            Assert.Contains("健康检查评价不能为空!", (string)r["msg"]);
            Assert.Equal(0, Number("select count(*) from sj_hjyy_zysfdj"));
            // Deleting an unknown sjid answers with a not-found message.
            Assert.Equal("没有找到对应的随访登记数据", (string)Call("zysfDelete", ("sjid", "none"))["msg"]);

            OtherUnitOperator();
            r = CallAs("czy02", "zysfSaveCallBack", Zysf(daid));
            Assert.Contains("权限", (string)r["msg"]);
            Assert.Contains("权限", (string)CallAs("czy02", "sfdjGrxxSearch")["msg"]);
            string sjid = (string)Call("zysfSaveCallBack", Zysf(daid))["data"]["sjid"];
            Assert.Equal("非本单位数据不能删除", (string)CallAs("czy02", "zysfDelete", ("sjid", sjid))["msg"]);
            Assert.Equal(0, Number("select zt from sj_hjyy_zysfdj"));

            Sql("insert into dm_xtgl_czyqx(yhid,czyid,bm,czfs) values('yh01','czy02','sj_hjyy_zysfdj','edit')");
            // Without sfysid, and with the edit right now granted, czy02 gets past the rights
            // check and meets the unit refusal.
            var noDoctor = Zysf(daid, "异常").Where(a => a.Item1 != "sfysid").Append(("sjid", sjid)).ToArray();
            Assert.Contains("非本单位(辖区单位)数据不能修改", (string)CallAs("czy02", "zysfSaveCallBack", noDoctor)["msg"]);
            // For follow-ups the test moves sfysid, not cjczyid, before expecting the entrant
            // refusal. The last assert shows that neither edit was stored.
            Sql("update sj_hjyy_zysfdj set sfysid='ry09'");
            Assert.Equal("非当前操作员录入数据不能修改", (string)Call("zysfSaveCallBack", noDoctor)["msg"]);
            Assert.Equal("正常", Scalar("select jkjcpj from sj_hjyy_zysfdj"));
        }

        [Fact]
        public void PregnancyOutcomeListsCompletesTheArchiveAndGivesDefectCategories()
        {
            string daid = BasicRecordTests.SaveCouple();
            var r = Ok(Call("rsjjSearch", ("page", "1"), ("pageSize", "10")));
            // Before any completion report, the archive lists as 未登记.
            Assert.Equal("未登记", (string)r["data"]["rows"][0]["fmdjzt"]);

            r = Ok(Call("SubmitCompletionReport", ("daid", daid), ("sfz_hm", "440103199001011234"), ("lx", "ycfid"), ("mcyj", "2024-01-01"), ("jdrq", Yesterday), ("hyzk", "已婚")));
            string ycfid = (string)r["data"]["ycfid"];
            // With lx ycfid, the handler creates a sj_ycf_jbzl row holding the woman's ID number
            // and the man's name, and links its ycfid back into sj_hjyy_jbzl.
            Assert.Equal("440103199001011234", Scalar("select sfz_hm from sj_ycf_jbzl where ycfid='" + ycfid + "'"));
            Assert.Equal("王强", Scalar("select ar_xm from sj_ycf_jbzl where ycfid='" + ycfid + "'"));
            Assert.Equal(ycfid, Scalar("select ycfid from sj_hjyy_jbzl where daid='" + daid + "'"));

            r = Ok(Call("SubmitCompletionReport", ("daid", daid), ("lx", "ckid"), ("ckid", "ck01")));
            Sql("insert into sj_ycf_ck_fmdj(yhid,ckid,zt) values('yh01','ck01',0)");
            r = Call("rsjjSearch", ("page", "1"), ("pageSize", "10"));
            // After a fmdj row exists for ck01, the ck01 linked above makes the archive list as
            // 已登记.
            Assert.Equal("已登记", (string)r["data"]["rows"][0]["fmdjzt"]);
            OtherUnitOperator();
            Assert.Contains("权限", (string)CallAs("czy02", "rsjjSearch")["msg"]);

            r = Call("csqxXmTree");
            // The defect tree gives the categories, and csqxmxTree gives the items of one
            // category, in the expected order.
            Assert.Equal(new[] { "010601", "010602" }, r["data"].Select(x => (string)x["value"]).ToArray());
            r = Call("csqxmxTree", ("zdlbid", "010601"));
            Assert.Equal(new[] { "无脑畸形", "脊柱裂" }, r["data"].Select(x => (string)x["text"]).ToArray());
        }
    }
}
