using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using StandIns;
using Xunit;

namespace App.MarriageExam.Tests
{
    public class VisitOrderTests : TestBase
    {
        /// <summary>Saves a couple and the woman's (bsxwv) or man's (bsxwn) examination; returns daid and the person's grid.</summary>
        private static (string daid, string grid) CoupleWithExam(string table = "sj_hjyy_bsxwv", string jclx = "婚检", string sjid = "ex01")
        {
            string daid = BasicRecordTests.SaveCouple();
            Exam(table, daid, jclx, sjid);
            // The woman's table links through grid and the man's through n_grid, so the grid
            // returned belongs to the person examined.
            return (daid, Grid(daid, table == "sj_hjyy_bsxwn" ? "n_grid" : "grid"));
        }

        private static string Grid(string daid, string col)
        {
            return (string)Scalar("select " + col + " from sj_hjyy_jbzl where daid='" + daid + "'");
        }

        private static void Exam(string table, string daid, string jclx, string sjid)
        {
            string col = table == "sj_hjyy_bsxwn" ? "n_grid" : "grid";
            // Uses the same column as CoupleWithExam and fixed check and creation dates, so exam
            // rows differ only by table, jclx and sjid.
            Sql("insert into " + table + "(sjid,yhid,daid," + col + ",dwid,jclx,jcrq,cjrq,zt) values('" + sjid + "','yh01','" + daid + "','" + Grid(daid, col) + "','dw01','" + jclx + "','2024-05-01','2024-05-01',0)");
        }

        /// <summary>
        /// Two lab orders and one imaging order; the lab orders are listed out of yzid order.
        /// </summary>
        private const string ThreeOrders = "[{\"yzid\":\"x1\",\"yzmc\":\"血常规\",\"yzfl\":\"化验\"},{\"yzid\":\"x3\",\"yzmc\":\"尿常规\",\"yzfl\":\"化验\"},"
            + "{\"yzid\":\"x2\",\"yzmc\":\"妇科彩超\",\"yzfl\":\"影像\"}]";

        private static (string, string)[] Visit(string daid, string grid, params (string, string)[] more)
        {
            // Any pair in more replaces the default of the same name and new names are appended,
            // e.g. ("jzkh","") swaps out K001. jzrq is an hour ago so it passes the future-date
            // check.
            return new[]
            {
                ("daid", daid), ("grid", grid), ("dyb", "sj_hjyy_bsxwv"), ("dybid", "ex01"), ("xm", "李芳"), ("jzkh", "K001"), ("jzlb", "初诊"),
                ("zssm", "婚前检查"), ("jzrq", DateTime.Now.AddHours(-1).ToString("yyyy-MM-dd HH:mm:ss")),
                ("list", "[{\"yzid\":\"x1\",\"yzmc\":\"血常规\",\"yzfl\":\"化验\"},{\"yzid\":\"x2\",\"yzmc\":\"妇科彩超\",\"yzfl\":\"影像\"}]"),
            }.Where(a => !more.Any(m => m.Item1 == a.Item1)).Concat(more).ToArray();
        }

        [Fact]
        public void WomansHistoryDetailsAndDefaults()
        {
            var (daid, grid) = CoupleWithExam();
            // History lists the person's examinations, here the one inserted.
            var r = Call("bsxwvHistory", ("grid", grid), ("daid", daid));
            Assert.Equal("200", (string)r["code"]);
            Assert.Equal("ex01", (string)r["data"][0]["sjid"]);
            Assert.Equal("婚检", (string)r["data"][0]["jclx"]);

            r = Call("bsxwvDasy", ("type", "bsxwv_dasy"), ("daid", daid), ("sjid", "ex01"));
            Assert.Equal("200", (string)r["code"]);
            Assert.Equal("李芳", (string)r["data"]["dasy"]["xm"]);
            Assert.Equal(grid, (string)r["data"]["dasy"]["grid"]);

            // A new exam form defaults to the operator's unit dw01 and person ry01.
            r = Call("bsxwnMrzRead");
            Assert.Equal("无", (string)r["data"]["nkjb"]);
            Assert.Equal("dw01", (string)r["data"]["jcjgid"]);
            r = Call("bsxwvMrzRead");
            Assert.Equal("无", (string)r["data"]["fkjb"]);
            Assert.Equal("ry01", (string)r["data"]["jcysid"]);
            // The reply fills jcys, a name, from the jcysid sent.
            r = Call("bsxwvSaveCallBack", FemaleExamTests.Jcxx(daid).Append(("jcysid", (string)r["data"]["jcysid"])).ToArray());
            Assert.Equal("张医生", (string)r["data"]["jcys"]);
        }

        [Fact]
        public void VisitSaveOpensItWithItsNumberAndOrdersThenUpdatesIt()
        {
            var (daid, grid) = CoupleWithExam();
            var r = Call("jzjlSaveCallBack", Visit(daid, grid));
            Assert.Equal("200", (string)r["code"]);
            string jzid = (string)r["data"]["jzid"];
            // jzdh is "202", the day as yyMMdd and a four-digit sequence, so the day's first visit
            // ends in 0001.
            Assert.Equal("202" + DateTime.Now.ToString("yyMMdd") + "0001", (string)r["data"]["jzdh"]);
            Assert.Equal("荔湾区妇幼保健院", Scalar("select jzyy from sj_fybj_jzjl where jzid='" + jzid + "'"));
            Assert.Equal("婚检科", Scalar("select jzksmc from sj_fybj_jzjl where jzid='" + jzid + "'"));
            // Each list item becomes an order with process 待检查.
            Assert.Equal(2, Number("select count(*) from sj_fybj_yzjl where jzid='" + jzid + "' and process='待检查'"));

            // Passing jzid updates that visit; with no list, the orders are left alone and still
            // only one visit exists.
            r = Call("jzjlSaveCallBack", Visit(daid, grid, ("jzid", jzid), ("zssm", "复查")).Where(a => a.Item1 != "list").ToArray());
            Assert.Equal("200", (string)r["code"]);
            Assert.Equal(1, Number("select count(*) from sj_fybj_jzjl"));
            Assert.Equal("复查", Scalar("select zssm from sj_fybj_jzjl where jzid='" + jzid + "'"));

            // With no jzid a second visit is made, numbered 0002; null sl, xh and free are stored
            // as 1, 1 and 0.
            r = Call("jzjlSaveCallBack", Visit(daid, grid, ("list", "[{\"yzid\":\"x1\",\"yzmc\":\"血常规\",\"sl\":null,\"xh\":null,\"free\":null}]")));
            Assert.Equal("202" + DateTime.Now.ToString("yyMMdd") + "0002", (string)r["data"]["jzdh"]);
            Assert.Equal(1, Number("select count(*) from sj_fybj_yzjl where jzid='" + (string)r["data"]["jzid"] + "' and sl=1 and xh=1 and free=0"));
        }

        [Fact]
        public void VisitSaveChecksRightsAndFields()
        {
            var (daid, grid) = CoupleWithExam();
            // Each bad field gets its own message; the request is otherwise valid.
            var r = Call("jzjlSaveCallBack", Visit(daid, grid, ("jzkh", "")));
            Assert.Equal("就诊卡号不能为空", (string)r["msg"]);
            r = Call("jzjlSaveCallBack", Visit(daid, grid, ("jzrq", DateTime.Now.AddDays(1).ToString("yyyy-MM-dd"))));
            Assert.Equal("就诊日期不能大于当前日期", (string)r["msg"]);
            // A jzysid other than the operator's ry01 is refused.
            r = Call("jzjlSaveCallBack", Visit(daid, grid, ("jzysid", "ry02")));
            Assert.Equal("非本人就诊数据不能修改", (string)r["msg"]);
            r = Call("jzjlSaveCallBack", Visit(daid, grid, ("jzid", "none")));
            Assert.Equal("没有找到对应的就诊记录", (string)r["msg"]);
            SecondOperator();
            r = CallAs("czy02", "jzjlSaveCallBack", Visit(daid, grid));
            Assert.Contains("权限", (string)r["msg"]);
            // None of the refused saves left a visit or an order.
            Assert.Equal(0, Number("select count(*) from sj_fybj_jzjl") + Number("select count(*) from sj_fybj_yzjl"));

            string jzid = (string)Ok(Call("jzjlSaveCallBack", Visit(daid, grid)))["data"]["jzid"];
            // An edit right on sj_ycf_jzjl still does not let czy02, whose person is ry02, change
            // a visit made by ry01.
            Sql("insert into dm_xtgl_czyqx(yhid,czyid,bm,czfs) values('yh01','czy02','sj_ycf_jzjl','edit')");
            r = CallAs("czy02", "jzjlSaveCallBack", Visit(daid, grid, ("jzid", jzid), ("zssm", "复查")).Where(a => a.Item1 != "list").ToArray());
            Assert.Equal("非本人就诊数据不能修改", (string)r["msg"]);
        }

        [Fact]
        public void DeleteMarksTheVisitAndItsOrdersUnlessAnOrderIsPaid()
        {
            var (daid, grid) = CoupleWithExam();
            string jzid = (string)Call("jzjlSaveCallBack", Visit(daid, grid))["data"]["jzid"];
            // One paid order is enough to block deleting the visit.
            Sql("update sj_fybj_yzjl set process='已缴费' where yzmc='血常规'");
            var r = Call("jzjlDelete", ("jzid", jzid));
            Assert.Equal("本次就诊已有医嘱是已缴费,不能删除", (string)r["msg"]);
            Assert.Equal(0, Number("select zt from sj_fybj_jzjl"));

            Sql("update sj_fybj_yzjl set process='待检查'");
            // Delete is soft: the visit and both its orders get zt 1.
            r = Call("jzjlDelete", ("jzid", jzid));
            Assert.Equal("200", (string)r["code"]);
            Assert.Equal(1, Number("select zt from sj_fybj_jzjl"));
            Assert.Equal(2, Number("select count(*) from sj_fybj_yzjl where zt=1"));

            Assert.Equal("没有找到对应的就诊记录", (string)Call("jzjlDelete", ("jzid", "none"))["msg"]);
        }

        [Fact]
        public void OrderSheetListsLabAndImagingOrdersOfTheVisit()
        {
            var (daid, grid) = CoupleWithExam();
            Call("jzjlSaveCallBack", Visit(daid, grid, ("list", ThreeOrders)));
            // Orders are grouped by yzfl; lab names are joined with a full-width comma in list
            // order.
            var r = Call("yzPrintView", ("type", "bsxwv"), ("daid", daid));
            Assert.Equal("200", (string)r["code"]);
            var lab = r["data"].First(x => (string)x["type"] == "化验");
            Assert.Equal("血常规，尿常规", (string)lab["sqxm"]);
            Assert.Equal("李芳", (string)lab["xm"]);
            Assert.Equal("女", (string)lab["xb"]);
            var img = r["data"].First(x => (string)x["type"] == "影像");
            Assert.Equal("妇科彩超申请单", (string)img["title"]);
            Assert.Equal("妇科彩超", (string)img["sqxm"]);
            Assert.Equal("检查地点：", (string)img["wxts"]);

            // The man has no visit, so the bsxwn sheet is refused.
            Assert.Equal("没有找到对应的就诊信息", (string)Call("yzPrintView", ("type", "bsxwn"), ("daid", daid))["msg"]);
        }

        [Fact]
        public void OrdersSentToTheHisOpenAVisitWithItsIds()
        {
            var (daid, grid) = CoupleWithExam();
            // hjv submits the woman's marriage exam orders to the HIS and stores a visit with
            // patientid and ghid.
            var r = Call("SubmitExamOrders", ("lb", "hjv"), ("daid", daid), ("grid", grid));
            Assert.Equal("200", (string)r["code"]);
            Assert.Equal("开单成功", (string)r["msg"]);
            string patientId = (string)Scalar("select patientid from sj_fybj_jzjl where dybid='ex01' and dyb='sj_hjyy_bsxwv' and grid='" + grid + "'");
            string ghid = (string)Scalar("select ghid from sj_fybj_jzjl");
            lock (HisStandIn.Orders)
            {
                var sent = HisStandIn.Orders.Single(o => (string)o["ghid"] == ghid);
                Assert.Equal("440103199001011234", (string)sent["idCardNo"]);
                Assert.Equal(patientId, (string)sent["patientId"]);
            }
            // The lab orders are stored with yzid equal to the person's grid.
            Assert.Equal(7, Number("select count(*) from sj_fybj_yzjl where yzid='" + grid + "' and yzfl='化验'"));

            // A second submit adds nothing: still seven rows with seven distinct yzdh.
            Ok(Call("SubmitExamOrders", ("lb", "hjv"), ("daid", daid), ("grid", grid)));
            Assert.Equal(7, Number("select count(distinct yzdh) from sj_fybj_yzjl where yzid='" + grid + "' and yzfl='化验'"));
            Assert.Equal(7, Number("select count(*) from sj_fybj_yzjl"));
        }

        [Fact]
        public void OrdersOfTheHospitalWithItsOwnHisKeepTheOrdersItAnswers()
        {
            var (daid, grid) = CoupleWithExam("sj_hjyy_bsxwn", "孕优");
            // The unit, the operator czy09 and the couple are all moved under yhid 522228.
            Sql("insert into dm_xtgl_dwdm(yhid,dwid,mc,dqid,sjdwid,zt) values('522228','dw01','县妇幼保健院','522228000000','',0)");
            Sql("insert into dm_xtgl_czy(czyid,yhid,ryid,xm,czyjb,czyjbmc,dwid,zt) values('czy09','522228','ry01','张医生','3','区县级','dw01',0)");
            Sql("update sj_hjyy_jbzl set yhid='522228'");
            var r = CallAs("czy09", "SubmitExamOrders", ("lb", "yyn"), ("daid", daid), ("n_grid", grid));
            Assert.Equal("200", (string)r["code"]);
            string jzid = (string)r["data"]["jzid"];
            Assert.Equal(jzid, Scalar("select jzid from sj_fybj_jzjl where dyb='sj_hjyy_bsxwn' and dybid='ex01' and yhid='522228'"));
            Assert.Equal((string)r["data"]["ghid"], Scalar("select ghid from sj_fybj_jzjl"));
            // The reply's jzid and ghid match the stored visit, which keeps three orders.
            Assert.Equal(3, Number("select count(*) from sj_fybj_yzjl where jzid='" + jzid + "'"));
        }

        [Fact]
        public void AMansMarriageExamAtTheHospitalWithItsOwnHisSendsHisImagingApart()
        {
            var (daid, grid) = CoupleWithExam("sj_hjyy_bsxwn");
            // Same setup as the test above, under yhid 5222281 and with a marriage exam.
            Sql("insert into dm_xtgl_dwdm(yhid,dwid,mc,dqid,sjdwid,zt) values('5222281','dw01','县妇幼保健院','522228000000','',0)");
            Sql("insert into dm_xtgl_czy(czyid,yhid,ryid,xm,czyjb,czyjbmc,dwid,zt) values('czy09','5222281','ry01','张医生','3','区县级','dw01',0)");
            Sql("update sj_hjyy_jbzl set yhid='5222281'");
            Ok(CallAs("czy09", "SubmitExamOrders", ("lb", "hjn"), ("daid", daid), ("n_grid", grid)));
            lock (HisStandIn.Orders)
            {
                var sent = HisStandIn.Orders.Last();
                Assert.Equal("440103198801015678", (string)sent["idCard"]);
                // The imaging orders go in pacsList and are kept out of lisList.
                Assert.Equal(new[] { "4816", "5613" }, sent["pacsList"].Select(o => (string)o["orderCatalogNumber"]));
                Assert.DoesNotContain("4816", sent["lisList"].Select(o => (string)o["orderCatalogNumber"]));
            }
        }

        [Fact]
        public void AnErrorFromTheHisOrAMissingRecordLeavesNoVisit()
        {
            var (daid, grid) = CoupleWithExam();
            // An empty sfz_hm is refused before anything is stored.
            Sql("update sj_hjyy_jbzl set sfz_hm=''");
            var r = Call("SubmitExamOrders", ("lb", "hjv"), ("daid", daid), ("grid", grid));
            Assert.Equal("400", (string)r["code"]);
            Assert.Equal("病人姓名或身份证号为空", (string)r["msg"]);

            // An unknown n_grid finds no person and gives the same message.
            r = Call("SubmitExamOrders", ("lb", "hjn"), ("daid", daid), ("n_grid", "none"));
            Assert.Equal("病人姓名或身份证号为空", (string)r["msg"]);

            // The trigger makes every insert into sj_fybj_jzjl fail, so no row in either table
            // shows no orders survive a failed visit.
            Sql("update sj_hjyy_jbzl set sfz_hm='440103199001011234'; create trigger full before insert on sj_fybj_jzjl begin select raise(abort, '磁盘已满'); end");
            r = Call("SubmitExamOrders", ("lb", "hjv"), ("daid", daid), ("grid", grid));
            Assert.Equal("400", (string)r["code"]);
            Assert.Equal(0, Number("select count(*) from sj_fybj_jzjl") + Number("select count(*) from sj_fybj_yzjl"));
        }

        [Fact]
        public void ApplicationFormsAreOpenedSavedAndPrinted()
        {
            var (daid, grid) = CoupleWithExam();
            Exam("sj_hjyy_bsxwn", daid, "婚检", "exn1");
            string ngrid = Grid(daid, "n_grid");
            // hjSqd makes one form per person, the man's first; the form number follows the jzdh
            // pattern.
            var r = Call("InitApplication", ("sqlx", "hjSqd"), ("daid", daid), ("grid", grid), ("n_grid", ngrid));
            Assert.Equal("200", (string)r["code"]);
            Assert.Equal("女方婚检申请单数据提交成功", (string)r["msg"]);
            Assert.Equal("202" + DateTime.Now.ToString("yyMMdd") + "0001", (string)r["data"][0]["sqdh"]);
            Assert.Equal(new[] { "exn1", "ex01" }, r["data"].Select(f => (string)f["dybid"]));
            Assert.Equal(6, r["data"][0]["mxList"].Count());
            // Opening again reuses the forms: still two rows.
            Call("InitApplication", ("sqlx", "hjSqd"), ("daid", daid), ("grid", grid), ("n_grid", ngrid));
            Assert.Equal(2, Number("select count(*) from sj_fybj_sqd"));

            // The man's form: xz 0 on one item and zh 9 on another; saving stores seven detail
            // rows.
            string sqdData = "[{\"grid\":\"" + ngrid + "\",\"mxList\":[{\"xmmc\":\"胸部透视\",\"xz\":0},{\"xmmc\":\"精液常规\",\"zh\":9}]}]";
            r = Call("SaveApplication", ("sqlx", "hjSqd"), ("daid", daid), ("grid", grid), ("n_grid", ngrid), ("sqdData", sqdData));
            Assert.Equal("男方婚检申请单数据提交成功", (string)r["msg"]);
            Assert.Equal(7, Number("select count(*) from sj_fybj_sqd_mx where sqdh='" + (string)r["data"][0]["sqdh"] + "'"));

            // A local setting row for unit dw01 is added before printing.
            Sql("insert into dm_xtgl_xtsz_local(yhid,dwid,xtszid,dqz) values('yh01','dw01','202002','True')");
            r = Call("PrintApplication", ("dylx", "hjSqdPrint"), ("daid", daid), ("grid", grid), ("n_grid", ngrid));
            Assert.Equal("200", (string)r["code"]);
            var man = r["data"][0];
            // The man's form shows n_dabh, leaves out the xz 0 item and keeps the other.
            Assert.Equal(Scalar("select n_dabh from sj_hjyy_jbzl"), (string)man["dabh"]);
            Assert.DoesNotContain("胸部透视", man["mxList"].Select(m => (string)m["xmmc"]));
            Assert.Contains("精液常规", man["mxList"].Select(m => (string)m["xmmc"]));
            Assert.Equal(6, (int)man["groupNumber"]);
        }

        [Fact]
        public void ApplicationFormsNeedTheExaminations()
        {
            string daid = BasicRecordTests.SaveCouple();
            var args = new[] { ("daid", daid), ("grid", Grid(daid, "grid")), ("n_grid", Grid(daid, "n_grid")) };
            // With no examinations the woman is checked first, and no form is stored.
            var r = Call("InitApplication", args.Append(("sqlx", "hjSqd")).ToArray());
            Assert.Equal("400", (string)r["code"]);
            Assert.Equal("女方还未录入婚检病史基础信息，不能开单!", (string)r["msg"]);
            Assert.Equal("女方没有对应的体检信息不能打印！", (string)Call("PrintApplication", args.Append(("dylx", "yySqdPrint")).ToArray())["msg"]);
            Assert.Equal(0, Number("select count(*) from sj_fybj_sqd"));
            // An unknown daid is refused before sqlx is checked.
            Assert.Equal("未找到对应的数据", (string)Call("SaveApplication", ("sqlx", "hjSqd"), ("daid", "none"))["msg"]);
        }

        [Fact]
        public void SavingTheFormsOfACoupleWherePartnerHasNoExaminationSavesTheOther()
        {
            // The woman has a 婚检 exam and the man a 孕优 exam.
            var (daid, grid) = CoupleWithExam();
            Exam("sj_hjyy_bsxwn", daid, "孕优", "exn1");
            string ngrid = Grid(daid, "n_grid");
            string woman = "{\"grid\":\"" + grid + "\",\"mxList\":[]}", man = "{\"grid\":\"" + ngrid + "\",\"mxList\":[]}";
            Func<string, string, JObject> save = (sqlx, forms) => Call("SaveApplication", ("sqlx", sqlx), ("daid", daid), ("grid", grid), ("n_grid", ngrid), ("sqdData", "[" + forms + "]"));
            // The man has no 婚检 exam, so only the woman's form is saved and returned, and msg
            // names the man.
            var r = save("hjSqd", woman + "," + man);
            Assert.Equal("男方还未录入婚检病史基础信息，不能开单!", (string)r["msg"]);
            Assert.Equal("ex01", (string)r["data"].Single()["dybid"]);
            r = save("yySqd", man + "," + woman);
            Assert.Equal("女方还未录入孕优病史基础信息，不能开单!", (string)r["msg"]);
            Assert.Equal("exn1", (string)r["data"].Single()["dybid"]);

            // Swapping jclx swaps which side is refused, whatever order the forms are sent in.
            Sql("update sj_hjyy_bsxwv set jclx='孕优'; update sj_hjyy_bsxwn set jclx='婚检'");
            Assert.Equal("女方还未录入婚检病史基础信息，不能开单!", (string)save("hjSqd", man + "," + woman)["msg"]);
            Assert.Equal("男方还未录入孕优病史基础信息，不能开单!", (string)save("yySqd", woman + "," + man)["msg"]);

            // A form with no mxList is refused.
            r = save("hjSqd", man + ",{\"grid\":\"" + grid + "\"}");
            Assert.Equal("400", (string)r["code"]);
        }

        [Fact]
        public void ReportSheetOfAVisitShowsLabResultsPendingItemsAndImages()
        {
            var (daid, grid) = CoupleWithExam();
            string jzid = (string)Call("jzjlSaveCallBack", Visit(daid, grid, ("list", ThreeOrders)))["data"]["jzid"];
            // Every order but 尿常规 is done; blood has a result, 尿常规 has a pending item and the
            // imaging order has one image.
            Sql("update sj_fybj_yzjl set process='已完成' where yzmc<>'尿常规';" +
                "insert into vw_fybj_yzjl_hyjg(yhid,yzid,xmmc,jg,dw) values('yh01','x1','血红蛋白','120','g/L');" +
                "insert into dm_xtgl_yzdm_mx(yhid,yzid,xh,xmmc) values('yh01','x3',1,'尿蛋白');" +
                "insert into sj_fybj_yzjl_yxjc(yhid,yxid,yzid,jzid,yxlr,yxjg,img,zt) values('yh01','yx1','x2','" + jzid + "','子宫附件未见异常','正常',1,0);" +
                "insert into sj_fybj_yzjl_yxjc_yx(yhid,yxid,xh,img) values('yh01','yx1',1,'http://img/1.jpg')");
            var r = Call("yzBgdPrintView", ("daid", daid), ("jzid", jzid), ("jzkh", "K001"), ("type", "bsxwv"));
            Assert.Equal("200", (string)r["code"]);
            // Lab output lists the result for x1, then the pending item of x3.
            Assert.Equal(new[] { "血红蛋白", "尿蛋白" }, r["data"]["hyjc"].Select(x => (string)x["dataSource"][0]["xmmc"]).ToArray());
            Assert.Equal("李芳", (string)r["data"]["hyjc"][0]["xm"]);
            Assert.Equal("婚检科", (string)r["data"]["hyjc"][0]["jzksmc"]);
            Assert.Equal("妇科彩超", (string)r["data"]["yxjc"][0]["title"]);
            Assert.Equal("子宫附件未见异常", (string)r["data"]["yxjc"][0]["yxlr"]);
            // The image URL comes back as httpurl1.
            Assert.Equal("http://img/1.jpg", (string)r["data"]["yxjc"][0]["httpurl1"]);
        }
    }
}
