/*
 * Exercises the bsxwn save, read and delete endpoints and the archive and list lookups, each test
 * starting from a couple saved by BasicRecordTests.SaveCouple. Responses are checked through their
 * code, msg and data, and the stored effect through SQL on sj_hjyy_bsxwn and sj_hjyy_tjfxyw. Bsxw
 * builds the shared arguments for a save. Save performs one successful save and returns its sjid,
 * which later calls pass back to update, read or delete that same row. Assertions that count a
 * whole table without a where clause rely on each test seeing only the rows it created.
 */
using System;
using System.Linq;
using Xunit;

namespace App.MarriageExam.Tests
{
    public class ManExamTests : TestBase
    {
        /// <summary>
        /// Builds one bsxwnSaveCallBack request. syyw lists the modules, and dqyw picks the one
        /// being submitted. Both the bsxw and tgjc fields are filled with yesterday's date and
        /// ry01/dw01, so a plain call passes the date and doctor checks. Pairs in more, such as
        /// sjid, are appended after these.
        /// </summary>
        private static (string, string)[] Bsxw(string daid, string jclx, string dqyw, params (string, string)[] more)
        {
            // Callers rely on this order: the failing-check test replaces args[4], which is the
            // bsxw_jcrq pair.
            var args = new[]
            {
                ("daid", daid), ("jclx", jclx), ("syyw", "bsxw,tgjc,nkjc,sysjc,jcxx"), ("dqyw", dqyw),
                ("bsxw_jcrq", Yesterday), ("bsxw_jcjgid", "dw01"), ("bsxw_jcysid", "ry01"), ("n_xygx", "无血缘关系"),
                ("tgjc_jcrq", Yesterday), ("tgjc_jcysid", "ry01"), ("sg", "172"), ("xy1", "120"), ("jszt", "正常"),
            };
            return BasicRecordTests.Append(args, more);
        }

        /// <summary>
        /// Defaults to a 婚检 save of the bsxw module. It stops the test unless code is "200" and
        /// returns data.sjid, so the caller can address that row later.
        /// </summary>
        private static string Save(string daid, string jclx = "婚检", string dqyw = "bsxw", params (string, string)[] more)
        {
            var r = Call("bsxwnSaveCallBack", Bsxw(daid, jclx, dqyw, more));
            Assert.Equal("200", (string)r["code"]);
            return (string)r["data"]["sjid"];
        }

        [Fact]
        public void SaveAddsTheRecordAndAnUpdateKeepsOneRow()
        {
            string daid = BasicRecordTests.SaveCouple();
            string sjid = Save(daid, more: ("hqwszx", "已咨询"));
            // Only the ids ry01 and dw01 were sent, so the save looks up and stores the doctor and
            // unit names itself.
            Assert.Equal("张医生", Scalar("select bsxw_jcys from sj_hjyy_bsxwn where sjid='" + sjid + "'"));
            Assert.Equal("荔湾区妇幼保健院", Scalar("select bsxw_jcjg from sj_hjyy_bsxwn where sjid='" + sjid + "'"));
            // Sending hqwszx adds exactly one sj_hjyy_tjfxyw row for this daid with lx hqwszx and
            // zc=1.
            Assert.Equal(1, Number("select count(*) from sj_hjyy_tjfxyw where daid='" + daid + "' and lx='hqwszx' and zc=1"));
            // sg=172 was sent, but dqyw was bsxw, so the tgjc field sg is not written by this
            // save.
            Assert.Null(Scalar("select sg from sj_hjyy_bsxwn"));

            // Passing the returned sjid with dqyw tgjc turns the call into an update of the same
            // row, as the row count of 1 then confirms.
            var r = Call("bsxwnSaveCallBack", Bsxw(daid, "婚检", "tgjc", ("sjid", sjid)));
            Assert.Equal("200", (string)r["code"]);
            Assert.Equal(1, Number("select count(*) from sj_hjyy_bsxwn"));
            // After the two saves, both module flags are 1, sg and xy1 hold the tgjc values (xy1
            // compared as a number), and cjrq and gxrq are both set.
            Assert.Equal(1, Number("select count(*) from sj_hjyy_bsxwn where sg='172' and xy1=120 and tgjc_hqbj=1 and bsxw_hqbj=1 and n_xygx='无血缘关系' and cjrq is not null and gxrq is not null"));
        }

        [Fact]
        public void AnUpdateFromAPageNamingTheUserAddsTheConsultationUnderIt()
        {
            string daid = BasicRecordTests.SaveCouple();
            string sjid = Save(daid, more: ("yhid", "yh01"));
            // The update carries hqwszx and yhid yh01, and the new sj_hjyy_tjfxyw row must take
            // that yhid.
            Save(daid, "婚检", "bsxw", ("sjid", sjid), ("hqwszx", "已咨询"), ("yhid", "yh01"));
            Assert.Equal("yh01", Scalar("select yhid from sj_hjyy_tjfxyw where daid='" + daid + "' and lx='hqwszx'"));
        }

        [Fact]
        public void PregnancySaveWritesTheLabStatistics()
        {
            string daid = BasicRecordTests.SaveCouple();
            // A 孕优 save of the sysjc module with rh 阴性, gbzam 50 and jg 80. The stored row keeps
            // jclx 孕优 and gbzam as a number.
            string sjid = Save(daid, "孕优", "sysjc", ("sys_jcrq", Yesterday), ("sys_jcysid", "ry01"), ("rh", "阴性"), ("gbzam", "50"), ("jg", "80"));
            Assert.Equal(1, Number("select sysjc_yqys from sj_hjyy_bsxwn where sjid='" + sjid + "' and jclx='孕优' and gbzam=50"));
            // From these inputs, the xx, ggn and sgn rows of sj_hjyy_tjfxyw get yc 1, 1 and 0.
            Assert.Equal(1, Number("select yc from sj_hjyy_tjfxyw where lx='xx'"));
            Assert.Equal(1, Number("select yc from sj_hjyy_tjfxyw where lx='ggn'"));
            Assert.Equal(0, Number("select yc from sj_hjyy_tjfxyw where lx='sgn'"));
        }

        [Fact]
        public void PregnancyLabStatisticsTakeANormalUrineAndSkipAnEmptyCreatinine()
        {
            string daid = BasicRecordTests.SaveCouple();
            // ncg 未见异常 yields an ncg row with yc 0. jg sent as an empty string adds no sgn row at
            // all, not one with yc 0.
            Save(daid, "孕优", "sysjc", ("sys_jcrq", Yesterday), ("sys_jcysid", "ry01"), ("ncg", "未见异常"), ("jg", ""));
            Assert.Equal(0, Number("select yc from sj_hjyy_tjfxyw where lx='ncg'"));
            Assert.Equal(0, Number("select count(*) from sj_hjyy_tjfxyw where lx='sgn'"));
        }

        [Fact]
        public void SaveWithAFailingCheckOrWithoutTheRightWritesNothing()
        {
            string daid = BasicRecordTests.SaveCouple();
            // Dropping bsxw_jcysid alone gives a 400 with the doctor-required message.
            var args = Bsxw(daid, "婚检", "bsxw").Where(a => a.Item1 != "bsxw_jcysid").ToArray();
            var r = Call("bsxwnSaveCallBack", args);
            Assert.Equal("400", (string)r["code"]);
            Assert.Equal("询问医生不能为空!", (string)r["msg"]);

            args = Bsxw(daid, "婚检", "bsxw");
            // A bsxw_jcrq two days ahead is refused by the date check.
            args[4] = ("bsxw_jcrq", DateTime.Today.AddDays(2).ToString("yyyy-MM-dd"));
            r = Call("bsxwnSaveCallBack", args);
            Assert.Contains("询问日期不能大于当前日期!", (string)r["msg"]);

            // czy02 is tied to ry01 by SecondOperator and is refused on rights. The count
            // afterwards shows that none of the three refused calls inserted a row.
            SecondOperator("ry01");
            r = CallAs("czy02", "bsxwnSaveCallBack", Bsxw(daid, "婚检", "bsxw"));
            Assert.Contains("权限", (string)r["msg"]);
            Assert.Equal(0, Number("select count(*) from sj_hjyy_bsxwn"));

            Save(daid);
            // A second save for the same daid with no sjid is refused as a same-day duplicate, so
            // one row remains.
            r = Call("bsxwnSaveCallBack", Bsxw(daid, "婚检", "bsxw"));
            Assert.Equal("该人员当日已有病史询问记录存在!", (string)r["msg"]);
            Assert.Equal(1, Number("select count(*) from sj_hjyy_bsxwn"));
        }

        [Fact]
        public void ReadGivesTheDefaultsOrTheRecord()
        {
            string daid = BasicRecordTests.SaveCouple();
            // Without an sjid, the read returns defaults: the names from the couple record,
            // bsxw_lrzt 未录入 and n_xygx 无血缘关系.
            var r = Call("bsxwnRead", ("daid", daid), ("jclx", "婚检"));
            Assert.Equal("200", (string)r["code"]);
            Assert.Equal("王强", (string)r["data"]["n_xm"]);
            Assert.Equal("未录入", (string)r["data"]["bsxw_lrzt"]);
            Assert.Equal("无血缘关系", (string)r["data"]["n_xygx"]);

            string sjid = Save(daid);
            // With the sjid, the read returns the saved row. Only the submitted bsxw module shows
            // 已录入, and tgjc stays 未录入.
            r = Call("bsxwnRead", ("daid", daid), ("sjid", sjid), ("jclx", "婚检"));
            Assert.Equal(sjid, (string)r["data"]["sjid"]);
            Assert.Equal("已录入", (string)r["data"]["bsxw_lrzt"]);
            Assert.Equal("未录入", (string)r["data"]["tgjc_lrzt"]);
            Assert.Equal("正常", (string)r["data"]["tstt"]);
            Assert.Equal("王强", (string)r["data"]["n_xm"]);
        }

        [Fact]
        public void ModuleDeleteClearsOnlyThatModuleAndAllMarksTheRow()
        {
            string daid = BasicRecordTests.SaveCouple();
            string sjid = Save(daid);
            Assert.Equal("200", (string)Call("bsxwnSaveCallBack", Bsxw(daid, "婚检", "tgjc", ("sjid", sjid)))["code"]);

            // Deleting the tgjc module nulls its fields and doctor and sets its flag to 0. The
            // bsxw flag, n_xygx and zt 0 are kept.
            var r = Call("bsxwnDelete", ("sjid", sjid), ("mklx", "tgjc"));
            Assert.Equal("200", (string)r["code"]);
            Assert.Equal(1, Number("select count(*) from sj_hjyy_bsxwn where sg is null and tgjc_jcysid is null and tgjc_hqbj=0 and bsxw_hqbj=1 and n_xygx='无血缘关系' and zt=0"));

            // lx all marks the row with zt 1 instead of removing it, which is why a select of zt
            // still finds one row.
            r = Call("bsxwnDelete", ("sjid", sjid), ("lx", "all"));
            Assert.Equal("数据删除成功", (string)r["msg"]);
            Assert.Equal(1, Number("select zt from sj_hjyy_bsxwn"));
        }

        [Fact]
        public void ExamModuleDeleteClearsTheFacialFeaturesNoteOfBothKinds()
        {
            string daid = BasicRecordTests.SaveCouple();
            // For each jclx, wg and wg_yc set by a tgjc save must be null after the tgjc module
            // delete.
            foreach (string jclx in new[] { "婚检", "孕优" })
            {
                string sjid = Save(daid, jclx);
                Ok(Call("bsxwnSaveCallBack", Bsxw(daid, jclx, "tgjc", ("sjid", sjid), ("wg", "异常"), ("wg_yc", "鼻中隔偏曲"))));
                Ok(Call("bsxwnDelete", ("sjid", sjid), ("mklx", "tgjc")));
                Assert.Equal(1, Number("select count(*) from sj_hjyy_bsxwn where sjid='" + sjid + "' and wg is null and wg_yc is null"));
            }
        }

        [Fact]
        public void DeleteByAnotherUnitOrAnotherDoctorIsRefused()
        {
            string daid = BasicRecordTests.SaveCouple();
            string sjid = Save(daid);
            // Adds unit dw02 and doctor ry02 and grants czy02 the delete right on sj_hjyy_bsxwn.
            // The refusals below therefore come from the unit and operator checks, not from
            // missing rights.
            Sql("insert into dm_xtgl_dwdm(yhid,dwid,mc,dqid,sjdwid,zt) values('yh01','dw02','沙面街社区卫生服务中心','440103001000','',0)");
            Sql("insert into dm_xtgl_dwrydm(yhid,ryid,dwid,xm,zt) values('yh01','ry02','dw02','李医生',0)");
            SecondOperator("ry02", "dw02", "4");
            Sql("insert into dm_xtgl_czyqx(yhid,czyid,bm,czfs) values('yh01','czy02','sj_hjyy_bsxwn','delete')");

            // lx all is refused by the unit check. mklx bsxw is refused because another operator
            // entered the data.
            var r = CallAs("czy02", "bsxwnDelete", ("sjid", sjid), ("lx", "all"));
            Assert.Equal("非本单位数据不能删除", (string)r["msg"]);
            r = CallAs("czy02", "bsxwnDelete", ("sjid", sjid), ("mklx", "bsxw"));
            Assert.Equal("非本操作员录入数据不能删除", (string)r["msg"]);
            // Neither refusal touched the row: it is still active with its bsxw flag set.
            Assert.Equal(1, Number("select count(*) from sj_hjyy_bsxwn where zt=0 and bsxw_hqbj=1"));
        }

        [Fact]
        public void ArchiveDataAndListGiveTheCouple()
        {
            string daid = BasicRecordTests.SaveCouple();
            string sjid = Save(daid);
            // type bsxwn_dasy returns the saved bsxwn row under data.dasy. type hjyy_dasy returns
            // the couple record, with 李芳 in xm.
            var r = Call("getDasy", ("type", "bsxwn_dasy"), ("daid", daid));
            Assert.Equal("200", (string)r["code"]);
            Assert.Equal(sjid, (string)r["data"]["dasy"]["sjid"]);
            Assert.Equal("王强", (string)r["data"]["dasy"]["n_xm"]);
            Assert.Equal("李芳", (string)Call("getDasy", ("type", "hjyy_dasy"), ("daid", daid))["data"]["dasy"]["xm"]);

            // The list without filters finds the single couple, and a value matching no one gives
            // total 0.
            r = Call("HjyyJdarrSearch", ("page", "1"), ("pageSize", "10"));
            Assert.Equal("200", (string)r["code"]);
            Assert.Equal(1, (int)r["data"]["total"]);
            Assert.Equal("王强", (string)r["data"]["rows"][0]["n_xm"]);
            Assert.Equal(daid, (string)r["data"]["rows"][0]["daid"]);
            Assert.Equal(0, (int)Call("HjyyJdarrSearch", ("value", "张三"))["data"]["total"]);
        }
    }
}
