using System;
using Newtonsoft.Json.Linq;
using Xunit;

namespace App.MarriageExam.Tests
{
    /// <summary>
    /// Covers the newborn defect registration and the risk factor and health guidance dictionaries.
    /// Each test starts from the basic couple record saved by BasicRecordTests.
    /// </summary>
    public class DefectAndDictionaryTests : TestBase
    {
        /// <summary>A couple whose child et01 was born with a defect (and et02 without).</summary>
        private static void Newborns()
        {
            // The couple's record gets ckid ck01 so that both newborns below link to it through
            // that ckid.
            BasicRecordTests.SaveCouple();
            Sql("update sj_hjyy_jbzl set ckid='ck01'");
            Sql("insert into sj_ycf_ck_xsedj(yhid,etid,ckid,xm,xb,cssj,csyz,tz,qxys,zt) values('yh01','et01','ck01','李芳之子','男','2024-05-01','39','3200','唇裂',0),"
                + "('yh01','et02','ck01','李芳之女','女','2024-05-01','39','3100','无',0)");
        }

        private static JObject SaveDefect(params (string, string)[] args)
        {
            return Call("qxedjSave", args);
        }

        [Fact]
        public void DefectListsAndInitShowTheNewbornsWithDefects()
        {
            Newborns();
            // et03 also has a defect and et02 has 无. The list must therefore show exactly et01 and
            // et03, with et01 first.
            Sql("insert into sj_ycf_ck_xsedj(yhid,etid,ckid,xm,xb,cssj,csyz,tz,qxys,zt) values('yh01','et03','ck01','李芳之次子','男','2024-05-01','39','3000','多指',0)");
            var r = Call("wdjqxeSearch");
            Assert.Equal("200", (string)r["code"]);
            Assert.Equal(2, (int)r["data"]["total"]);
            Assert.Equal(2, ((JArray)r["data"]["rows"]).Count);
            Assert.Equal("et01", (string)r["data"]["rows"][0]["etid"]);
            // mq_xm is the mother's name, read from the couple record linked by ckid.
            Assert.Equal("李芳", (string)r["data"]["rows"][0]["mq_xm"]);

            r = Call("qxedjInit", ("etid", "et01"));
            Assert.Equal("200", (string)r["code"]);
            Assert.Equal("李芳之子", (string)r["data"]["xm"]);
            Assert.Equal("dw01", (string)r["data"]["tbjgid"]);
            Assert.Equal("2024-05-01", (string)r["data"]["cssj"]);
            // No defect details exist before the first save, so the list is empty rather than
            // null.
            Assert.Empty((JArray)r["data"]["qxmxlist"]);

            Assert.Equal("400", (string)Call("qxedjInit", ("etid", "none"))["code"]);
        }

        [Fact]
        public void DefectSaveAddsTheRegistrationWithItsDetailsAndEditsIt()
        {
            Newborns();
            // A list item without sjid adds a new detail row.
            var r = SaveDefect(("etid", "et01"), ("zdyj", "临床"), ("jxqzsj", Yesterday), ("tbrq", Yesterday), ("list", "[{\"zdxm\":\"唇裂\",\"zdxm_mx\":\"左侧\"}]"));
            Assert.Equal("200", (string)r["code"]);
            // tbys and tbjgmc are not passed. The save fills them in, here as the calling
            // operator's doctor and unit.
            Assert.Equal("张医生", Scalar("select tbys from sj_ycf_ck_qxedj where etid='et01' and zt=0"));
            Assert.Equal("荔湾区妇幼保健院", Scalar("select tbjgmc from sj_ycf_ck_qxedj where etid='et01'"));
            string sjid = (string)Scalar("select sjid from sj_ycf_ck_qxedj_mx where etid='et01' and zdxm='唇裂' and zdxm_mx='左侧'");
            Assert.NotNull(sjid);

            r = Call("qxeallSearch");
            Assert.Equal(1, (int)r["data"]["total"]);
            Assert.Equal("已登记", (string)r["data"]["rows"][0]["djzt"]);
            // Once et01 is registered it leaves the unregistered list. et02 never appears there
            // because it has no defect.
            Assert.Equal(0, (int)Call("wdjqxeSearch")["data"]["total"]);
            Assert.Single((JArray)Call("qxedjInit", ("etid", "et01"))["data"]["qxmxlist"]);

            // Passing the detail's sjid edits that row in place, so the detail count stays at 1.
            r = SaveDefect(("etid", "et01"), ("zdyj", "病理"), ("jxqzsj", Yesterday), ("tbrq", Yesterday), ("list", "[{\"sjid\":\"" + sjid + "\",\"zdxm\":\"唇裂\",\"zdxm_mx\":\"双侧\"}]"));
            Assert.Equal("200", (string)r["code"]);
            Assert.Equal("病理", Scalar("select zdyj from sj_ycf_ck_qxedj where etid='et01'"));
            Assert.Equal("双侧", Scalar("select zdxm_mx from sj_ycf_ck_qxedj_mx where sjid='" + sjid + "'"));
            Assert.Equal(1, Number("select count(*) from sj_ycf_ck_qxedj_mx"));

            // czy02 holds the edit right on the table and is still refused, because the record was
            // entered by another operator.
            SecondOperator();
            Sql("insert into dm_xtgl_czyqx(yhid,czyid,bm,czfs) values('yh01','czy02','sj_ycf_ck_qxedj','edit')");
            r = CallAs("czy02", "qxedjSave", ("etid", "et01"), ("zdyj", "影像"), ("jxqzsj", Yesterday), ("tbrq", Yesterday));
            Assert.Equal("非当前操作员录入数据不能修改", (string)r["msg"]);
            // zdyj and tbysid keep the values from the last accepted save.
            Assert.Equal("病理|ry01", Scalar("select zdyj||'|'||tbysid from sj_ycf_ck_qxedj where etid='et01'"));
        }

        [Fact]
        public void DefectSaveChecksItsFieldsAndTheNewborn()
        {
            Newborns();
            // Empty zdyj, missing jxqzsj and a tbrq two days ahead are all reported in one
            // response.
            var r = SaveDefect(("etid", "et01"), ("zdyj", ""), ("tbrq", DateTime.Today.AddDays(2).ToString("yyyy-MM-dd")));
            Assert.Equal("400", (string)r["code"]);
            Assert.Contains("诊断依据不能为空!", (string)r["msg"]);
            Assert.Contains("畸形确诊时间不能为空!", (string)r["msg"]);
            Assert.Contains("填表不能大于当前日期!", (string)r["msg"]);
            Assert.Equal("没有找到对应的儿童数据", (string)SaveDefect(("etid", "none"), ("zdyj", "临床"))["msg"]);
            // None of the refused saves may leave a registration row.
            Assert.Equal(0, Number("select count(*) from sj_ycf_ck_qxedj"));
        }

        [Fact]
        public void DefectDeleteMarksDetailsAndRegistrationAndRefusesAnotherUnit()
        {
            Newborns();
            SaveDefect(("etid", "et01"), ("zdyj", "临床"), ("jxqzsj", Yesterday), ("tbrq", Yesterday), ("list", "[{\"zdxm\":\"唇裂\",\"zdxm_mx\":\"左侧\"},{\"zdxm\":\"多指\",\"zdxm_mx\":\"右手\"}]"));
            // dw02 is a second unit, so the operator set up below belongs to a different unit than
            // the record.
            Sql("insert into dm_xtgl_dwdm(yhid,dwid,mc,dqid,sjdwid,zt) values('yh01','dw02','沙面街社区卫生服务中心','440103001000','',0)");
            SecondOperator("ry03", "dw02", "4");
            Sql("insert into dm_xtgl_czyqx(yhid,czyid,bm,czfs) values('yh01','czy02','sj_ycf_ck_qxedj','delete')");
            Assert.Equal("非本单位数据不能删除", (string)CallAs("czy02", "qxeDelete", ("etid", "et01"), ("lx", "xm"))["msg"]);
            Assert.Equal("没有对应的缺陷儿登记数据不能删除", (string)Call("qxeDelete", ("etid", "none"), ("lx", "xm"))["msg"]);

            string sjid = (string)Scalar("select sjid from sj_ycf_ck_qxedj_mx where zdxm='多指'");
            // lx mx removes one detail by its sjid. It only changes zt, so one detail stays
            // active.
            Assert.Equal("200", (string)Call("qxeDelete", ("etid", "et01"), ("lx", "mx"), ("sjid", sjid))["code"]);
            Assert.Equal(1, Number("select count(*) from sj_ycf_ck_qxedj_mx where zt=0"));
            // lx xm marks the registration with zt 1 and also the details still active.
            Assert.Equal("200", (string)Call("qxeDelete", ("etid", "et01"), ("lx", "xm"))["code"]);
            Assert.Equal(1, Number("select zt from sj_ycf_ck_qxedj where etid='et01'"));
            Assert.Equal(0, Number("select count(*) from sj_ycf_ck_qxedj_mx where zt=0"));
            // After the delete, et01 is listed as unregistered again.
            Assert.Equal(1, (int)Call("wdjqxeSearch")["data"]["total"]);
        }

        /// <summary>An item 家族史 under 男性病史询问 with a detail 高血压; returns (zdxmid, mxid).</summary>
        private static (string, string) ItemAndDetail()
        {
            // Category 01101 is the one the later asserts expect under 男性病史询问.
            Assert.Equal("200", (string)Call("fxysWhSave", ("zdlbid", "01101"), ("mc", "家族史"), ("sjlx", "文本"), ("xh", "2"))["code"]);
            string zdxmid = (string)Scalar("select zdxmid from dm_xtgl_fxyszd_xm where mc='家族史'");
            Assert.Equal("200", (string)Call("fxysMxSave", ("zdxmid", zdxmid), ("mc", "高血压"))["code"]);
            return (zdxmid, (string)Scalar("select mxid from dm_xtgl_fxyszd_xm_mx where mc='高血压'"));
        }

        [Fact]
        public void RiskItemsAndDetailsAreSavedEditedAndListed()
        {
            var (zdxmid, mxid) = ItemAndDetail();
            // fzdm is not passed. It is derived from the name, so 家族史 gives JZS, and zdlb comes
            // from the category.
            Assert.Equal("JZS", Scalar("select fzdm from dm_xtgl_fxyszd_xm where zdxmid='" + zdxmid + "'"));
            Assert.Equal("病史询问", Scalar("select zdlb from dm_xtgl_fxyszd_xm where zdxmid='" + zdxmid + "'"));
            // The first detail of an item gets code 01.
            Assert.Equal("01", Scalar("select dm from dm_xtgl_fxyszd_xm_mx where mxid='" + mxid + "'"));
            // Passing zdxmid edits the item rather than adding one, so the rename is accepted.
            Assert.Equal("200", (string)Call("fxysWhSave", ("zdxmid", zdxmid), ("zdlbid", "01101"), ("mc", "家族遗传史"))["code"]);
            Assert.Equal("200", (string)Call("fxysMxSave", ("mxid", mxid), ("mc", "糖尿病"), ("xh", "3"))["code"]);
            // The rename to 糖尿病 freed the name 高血压, so adding it again is not a duplicate. It gets
            // the next code, 02.
            Assert.Equal("200", (string)Call("fxysMxSave", ("zdxmid", zdxmid), ("mc", "高血压"))["code"]);

            var r = Call("fxysWhGrid", ("zdlbid", "01101"));
            Assert.Equal("家族遗传史", (string)r["data"]["rows"][0]["mc"]);
            r = Call("fxysMxGrid", ("zdxmid", zdxmid));
            Assert.Equal(2, (int)r["data"]["total"]);
            // The new 高血压 row is listed before 糖尿病, which was given xh 3.
            Assert.Equal("高血压", (string)r["data"]["rows"][0]["mc"]);
            Assert.Equal("02", (string)r["data"]["rows"][0]["dm"]);
            Assert.Equal("糖尿病", (string)r["data"]["rows"][1]["mc"]);
        }

        [Fact]
        public void RiskFactorTreesListCategoriesItemsDetailsAndFactors()
        {
            var (zdxmid, mxid) = ItemAndDetail();
            Call("fxysSave", ("zdlbid", "01101"), ("xb", "男"), ("xmmc", zdxmid), ("jtxx", mxid), ("fxysmc", "高血压家族史"));

            var r = Call("dmglFxysTree");
            // The tree's second top node must have at least four children, the fourth titled 影像检查.
            Assert.Equal("男性风险", (string)r["data"][0]["title"]);
            Assert.Equal("影像检查", (string)r["data"][1]["children"][3]["title"]);
            r = Call("fxysWhTree");
            Assert.Equal("婚检孕优", (string)r["data"][0]["title"]);
            // Nesting is system, then sex, then category. Category 01101 sits under 男性.
            Assert.Equal("男性", (string)r["data"][0]["children"][0]["children"][0]["title"]);
            Assert.Equal("01101", (string)r["data"][0]["children"][0]["children"][0]["children"][0]["key"]);
            r = Call("AllXmTree");
            // AllXmTree returns four top level nodes.
            Assert.Equal(4, ((JArray)r["data"]).Count);
            r = Call("RiskItemTree", ("zdlbid", "01101"));
            Assert.Equal("家族史", (string)r["data"][0]["text"]);
            Assert.Equal("文本", (string)r["data"][0]["sjlx"]);
            Assert.Equal("高血压", (string)Call("RiskItemDetailTree", ("zdxmid", zdxmid))["data"][0]["text"]);
            r = Call("jkzdFxTree", ("xmmc", zdxmid), ("xb", "男"));
            Assert.Equal("高血压家族史", (string)r["data"][0]["text"]);
            // The factor was saved for 男, so filtering by 女 returns an empty array, not an error.
            Assert.Empty((JArray)Call("jkzdFxTree", ("xmmc", zdxmid), ("xb", "女"))["data"]);
        }

        [Fact]
        public void RiskFactorIsSavedEditedAndListed()
        {
            var (zdxmid, mxid) = ItemAndDetail();
            var r = Call("fxysSave", ("zdlbid", "01101"), ("xb", "男"), ("xmmc", zdxmid), ("jtxx", mxid), ("fxysmc", "高血压家族史"), ("ycsm", "需随访"));
            Assert.Equal("200", (string)r["code"]);
            string fxid = (string)Scalar("select fxid from dm_xtgl_fxyszd");
            // The save fills the item name, the category name and the detail name from the passed
            // ids. It also assigns code 01.
            Assert.Equal("家族史|病史询问|高血压|01", string.Join("|", Scalar("select xmmc from dm_xtgl_fxyszd"), Scalar("select ssxm from dm_xtgl_fxyszd"), Scalar("select jtxx from dm_xtgl_fxyszd"), Scalar("select dm from dm_xtgl_fxyszd")));
            // Passing fxid edits the factor. jtxx is left out on this edit.
            r = Call("fxysSave", ("fxid", fxid), ("zdlbid", "01101"), ("xb", "男"), ("xmmc", zdxmid), ("fxysmc", "父母高血压"));
            Assert.Equal("200", (string)r["code"]);
            r = Call("fxzdGrid", ("zdlbid", "01101"));
            Assert.Equal(1, (int)r["data"]["total"]);
            Assert.Equal("父母高血压", (string)r["data"]["rows"][0]["fxys"]);
            Assert.Equal("200", (string)Call("fxysSave", ("zdlbid", "01101"), ("xb", "男"), ("xmmc", zdxmid), ("fxysmc", "糖尿病家族史"))["code"]);
            // A second factor of the same item gets code 02.
            Assert.Equal("02", Scalar("select dm from dm_xtgl_fxyszd where fxys='糖尿病家族史'"));
            // The edited name 父母高血压 now counts as taken.
            Assert.Equal("已有相同名称的字典值存在", (string)Call("fxysSave", ("zdlbid", "01101"), ("xb", "男"), ("xmmc", zdxmid), ("fxysmc", "父母高血压"))["msg"]);

            // Equal rather than Contains: each of these saves reports only its one missing field.
            Assert.Equal("风险因素不能为空", (string)Call("fxysSave", ("zdlbid", "01101"), ("xb", "男"), ("xmmc", zdxmid))["msg"]);
            Assert.Equal("所属项目不能为空", (string)Call("fxysSave", ("xb", "男"), ("xmmc", zdxmid), ("fxysmc", "x"))["msg"]);
            Assert.Equal("性别不能为空", (string)Call("fxysSave", ("zdlbid", "01101"), ("xmmc", zdxmid), ("fxysmc", "x"))["msg"]);
        }

        /// <summary>An item and its detail, a risk factor of the item and a guidance for the risk factor.</summary>
        private static (string, string, string) ItemDetailAndGuidance()
        {
            var (zdxmid, mxid) = ItemAndDetail();
            Call("fxysSave", ("zdlbid", "01101"), ("xb", "男"), ("xmmc", zdxmid), ("fxysmc", "高血压家族史"));
            string fxid = (string)Scalar("select fxid from dm_xtgl_fxyszd");
            Call("jkzdSave", ("zdlbid", "01101"), ("xb", "男"), ("xmmc", zdxmid), ("fxys", fxid), ("zdlr", "定期测血压"));
            return (zdxmid, mxid, fxid);
        }

        [Fact]
        public void StatusActionsToggleAndDeleteDictionaryEntries()
        {
            var (zdxmid, mxid, fxid) = ItemDetailAndGuidance();
            string zdid = (string)Scalar("select zdid from dm_xtgl_jkzd");

            // lx ty and lx sd set the ty or sd flag on the entry.
            Assert.Equal("200", (string)Call("fxysStatus", ("lx", "ty"), ("czfs", "edit"), ("fxid", fxid))["code"]);
            Assert.Equal("200", (string)Call("fxysWhStatus", ("lx", "sd"), ("czfs", "edit"), ("zdxmid", zdxmid))["code"]);
            Assert.Equal("200", (string)Call("fxysMxStatus", ("lx", "ty"), ("czfs", "edit"), ("mxid", mxid))["code"]);
            Assert.Equal("200", (string)Call("jkzdStatus", ("lx", "ty"), ("czfs", "edit"), ("zdid", zdid))["code"]);
            Assert.Equal(1, Number("select ty from dm_xtgl_fxyszd"));
            Assert.Equal(1, Number("select sd from dm_xtgl_fxyszd_xm"));
            Assert.Equal(1, Number("select ty from dm_xtgl_fxyszd_xm_mx"));
            Assert.Equal(1, Number("select ty from dm_xtgl_jkzd"));
            // Every status change writes one edit row to the operation log, four in all.
            Assert.Equal(4, Number("select count(*) from rz_sj_czrz where czfs='edit'"));

            // Deletion goes from the dependent entries up: guidance, then factor, then detail,
            // then item.
            Assert.Equal("数据删除成功", (string)Call("jkzdStatus", ("lx", "delete"), ("czfs", "delete"), ("zdid", zdid))["msg"]);
            Assert.Equal("数据删除成功", (string)Call("fxysStatus", ("lx", "delete"), ("czfs", "delete"), ("fxid", fxid))["msg"]);
            Assert.Equal("数据删除成功", (string)Call("fxysMxStatus", ("lx", "delete"), ("czfs", "delete"), ("mxid", mxid))["msg"]);
            Assert.Equal("数据删除成功", (string)Call("fxysWhStatus", ("lx", "delete"), ("czfs", "delete"), ("zdxmid", zdxmid))["msg"]);
            // Unlike the defect delete, these status deletes remove the rows themselves.
            Assert.Equal(0, Number("select (select count(*) from dm_xtgl_fxyszd)+(select count(*) from dm_xtgl_fxyszd_xm)+(select count(*) from dm_xtgl_fxyszd_xm_mx)+(select count(*) from dm_xtgl_jkzd)"));
            // A status action on a removed zdid reports that the dictionary entry is missing.
            Assert.Equal("没有找到对应的字典", (string)Call("jkzdStatus", ("lx", "ty"), ("czfs", "edit"), ("zdid", zdid))["msg"]);
        }

        [Fact]
        public void StatusActionsNeedTheRightOfTheOperationDone()
        {
            var (zdxmid, mxid, fxid) = ItemDetailAndGuidance();
            SecondOperator();
            // czy02 gets only browse, on every table where czy01 has edit.
            Sql("insert into dm_xtgl_czyqx(yhid,czyid,bm,czfs) select yhid,'czy02',bm,'browse' from dm_xtgl_czyqx where czyid='czy01' and czfs='edit'");
            // The right checked is the one the action needs, delete or edit. A czfs of browse does
            // not satisfy it.
            Assert.Equal("400", (string)CallAs("czy02", "fxysStatus", ("lx", "delete"), ("czfs", "browse"), ("fxid", fxid))["code"]);
            Assert.Contains("delete权限", (string)CallAs("czy02", "fxysMxStatus", ("lx", "delete"), ("czfs", "browse"), ("mxid", mxid))["msg"]);
            Assert.Contains("edit权限", (string)CallAs("czy02", "fxysWhStatus", ("lx", "sd"), ("czfs", "browse"), ("zdxmid", zdxmid))["msg"]);
            Assert.Contains("edit权限", (string)CallAs("czy02", "jkzdStatus", ("lx", "ty"), ("czfs", "browse"), ("zdid", (string)Scalar("select zdid from dm_xtgl_jkzd")))["msg"]);
            // Factor and detail still exist, and sd and ty are still 0, so every refused action
            // changed nothing.
            Assert.Equal("1|0|1|0", Scalar("select (select count(*) from dm_xtgl_fxyszd)||'|'||(select sd from dm_xtgl_fxyszd_xm)||'|'||(select count(*) from dm_xtgl_fxyszd_xm_mx)||'|'||(select ty from dm_xtgl_jkzd)"));
        }

        [Fact]
        public void DictionaryRulesRefuseDuplicatesFixedCategoriesAndNonPlatformAdmins()
        {
            var (zdxmid, mxid) = ItemAndDetail();
            Assert.Equal("已有相同名称的字典值存在", (string)Call("fxysWhSave", ("zdlbid", "01101"), ("mc", "家族史"))["msg"]);
            Assert.Equal("项目名称不能为空", (string)Call("fxysWhSave", ("zdlbid", "01101"))["msg"]);
            // An unknown category id is refused before anything is saved.
            Assert.Equal("项目类别不明确", (string)Call("fxysWhSave", ("zdlbid", "none"), ("mc", "手术史"))["msg"]);
            Assert.Equal("已有相同名称的字典值存在", (string)Call("fxysMxSave", ("zdxmid", zdxmid), ("mc", "高血压"))["msg"]);
            // Once category 01101 is locked with sd 1, items under it can be neither edited nor
            // deleted.
            Sql("update dm_xtgl_fxyszd_lb set sd=1 where zdlbid='01101'");
            Assert.Equal("固定只能有开发人员进行维护", (string)Call("fxysWhSave", ("zdxmid", zdxmid), ("zdlbid", "01101"), ("mc", "家族遗传史"))["msg"]);
            Assert.Equal("固定字典只能有开发人员维护", (string)Call("fxysWhStatus", ("lx", "delete"), ("czfs", "delete"), ("zdxmid", zdxmid))["msg"]);

            // czy05 is the same person as czy01 with the same rights but level 5. It is therefore
            // refused as not a platform administrator.
            Sql("insert into dm_xtgl_czy(czyid,yhid,ryid,xm,czyjb,czyjbmc,dwid,zt) values('czy05','yh01','ry01','张医生','5','村级','dw01',0)");
            Sql("insert into dm_xtgl_czyqx(yhid,czyid,bm,czfs) select yhid,'czy05',bm,czfs from dm_xtgl_czyqx where czyid='czy01'");
            Assert.Equal("平台项目只能由平台管理员维护", (string)CallAs("czy05", "fxysMxSave", ("zdxmid", zdxmid), ("mc", "心脏病"))["msg"]);
            Assert.Equal("平台项目只能由平台管理员维护", (string)CallAs("czy05", "jkzdSave", ("zdlbid", "01101"), ("xb", "男"), ("xmmc", zdxmid), ("zdlr", "x"))["msg"]);
            Assert.Equal("平台项目只能由平台管理员维护", (string)CallAs("czy05", "fxysMxStatus", ("lx", "delete"), ("czfs", "delete"), ("mxid", mxid))["msg"]);
            // The refused saves and delete left the single detail in place.
            Assert.Equal(1, Number("select count(*) from dm_xtgl_fxyszd_xm_mx"));

            // This czy02 gets no rights rows at all.
            SecondOperator("ry01");
            Assert.Contains("权限", (string)CallAs("czy02", "jkzdSave", ("zdlbid", "01101"), ("xb", "男"), ("xmmc", zdxmid))["msg"]);
            Assert.Contains("权限", (string)CallAs("czy02", "qxeallSearch")["msg"]);
        }

        [Fact]
        public void HealthGuidanceIsSavedListedAndRefusesTheSameRiskFactorTwice()
        {
            var (zdxmid, mxid) = ItemAndDetail();
            Call("fxysSave", ("zdlbid", "01101"), ("xb", "男"), ("xmmc", zdxmid), ("fxysmc", "高血压家族史"));
            string fxid = (string)Scalar("select fxid from dm_xtgl_fxyszd");
            var r = Call("jkzdSave", ("zdlbid", "01101"), ("xb", "男"), ("xmmc", zdxmid), ("fxys", fxid), ("zdlr", "定期测血压"), ("xh", "1"));
            Assert.Equal("200", (string)r["code"]);
            string zdid = (string)Scalar("select zdid from dm_xtgl_jkzd");
            Assert.Equal("病史询问|家族史|高血压家族史", string.Join("|", Scalar("select ssxm from dm_xtgl_jkzd"), Scalar("select xmmc from dm_xtgl_jkzd"), Scalar("select fxys from dm_xtgl_jkzd")));
            // A factor can have only one guidance. The refusal uses the wording about a duplicate
            // name.
            Assert.Equal("已有相同名称的风险因素存在", (string)Call("jkzdSave", ("zdlbid", "01101"), ("xb", "男"), ("xmmc", zdxmid), ("fxys", fxid), ("zdlr", "再写一次"))["msg"]);
            Assert.Equal("风险因素不能为空", (string)Call("jkzdSave", ("zdlbid", "01101"), ("xb", "男"), ("xmmc", zdxmid), ("zdlr", "x"))["msg"]);
            Call("fxysSave", ("zdlbid", "01101"), ("xb", "男"), ("xmmc", zdxmid), ("fxysmc", "糖尿病家族史"));
            string fxid2 = (string)Scalar("select fxid from dm_xtgl_fxyszd where fxys='糖尿病家族史'");
            Assert.Equal("200", (string)Call("jkzdSave", ("zdlbid", "01101"), ("xb", "男"), ("xmmc", zdxmid), ("fxys", fxid2), ("zdlr", "定期测血糖"))["code"]);
            // Guidance codes run per category as well: the second guidance gets 02.
            Assert.Equal("02", Scalar("select dm from dm_xtgl_jkzd where fxid='" + fxid2 + "'"));
            Assert.Equal("已有相同名称的风险因素存在", (string)Call("jkzdSave", ("zdlbid", "01101"), ("xb", "男"), ("xmmc", zdxmid), ("fxys", fxid2), ("zdlr", "再写一次"))["msg"]);
            // Passing zdid edits the guidance for its own factor without hitting the one-guidance
            // rule. zdlbid is not needed for this edit.
            Assert.Equal("200", (string)Call("jkzdSave", ("zdid", zdid), ("xb", "男"), ("xmmc", zdxmid), ("fxys", fxid), ("zdlr", "每月测血压"))["code"]);

            r = Call("HealthGuidanceTree");
            Assert.Equal("健康指导内容", (string)r["data"][0]["title"]);
            Assert.Equal("高血压家族史", (string)r["data"][0]["children"][0]["title"]);
            // The tree node key is the guidance id, and the node is titled with the factor name.
            Assert.Equal(zdid, (string)r["data"][0]["children"][0]["key"]);
            r = Call("HealthGuidanceGrid", ("zdid", zdid));
            Assert.Equal("每月测血压", (string)r["data"]["rows"][0]["zdlr"]);
        }
    }
}
