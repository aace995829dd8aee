/*
 * Exercises reading, defaulting and listing of couple records from BasicRecordTests.SaveCouple,
 * plus the copying of HIS registrations into the list. Reads are tried by daid, by sfz_hm or
 * n_sfz_hm alone, and after the couple record is deleted, when the answer comes from earlier
 * personal records. List tests combine name, date, region, paging and sort filters with the
 * restriction to the operator's unit. Register posts registrations to BzInterFace.HisUrl, so that
 * test prefixes names with a random tag and counts only its own rows in sj_his_HjyyGhxx.
 */
using System;
using System.Linq;
using System.Net;
using System.Text;
using AppInterFace;
using Newtonsoft.Json.Linq;
using Xunit;
using static App.MarriageExam.Tests.BasicRecordTests;

namespace App.MarriageExam.Tests
{
    public class ResidentRecordTests : TestBase
    {
        [Fact]
        public void ReadFindsASavedCoupleAndAnUnknownDaidGetsNothing()
        {
            string daid = SaveCouple();
            // lx edit with the daid returns the stored couple, with vsf 否.
            var r = Call("jbzlRead", ("lx", "edit"), ("daid", daid), ("sfz_hm", "440103199001011234"));
            Assert.Equal("200", (string)r["code"]);
            Assert.Equal("李芳", (string)r["data"]["xm"]);
            Assert.Equal("王强", (string)r["data"]["n_xm"]);
            Assert.Equal("否", (string)r["data"]["vsf"]);

            // lb n_grxx looks up by n_sfz_hm alone and still yields the couple's daid.
            r = Call("jbzlRead", ("lb", "n_grxx"), ("n_sfz_hm", "440103198801015678"));
            Assert.Equal(daid, (string)r["data"]["daid"]);

            // An unknown daid gives 200 with an empty data object, not null.
            r = Call("jbzlRead", ("lx", "edit"), ("daid", "none"), ("sfz_hm", "440103199001011234"));
            Assert.Equal("200", (string)r["code"]);
            Assert.Empty((JObject)r["data"]);
        }

        [Fact]
        public void ReadForANewRecordTakesWhatTheEarlierPersonalRecordsHold()
        {
            string daid = SaveCouple();
            // After JbzlDelete, lb v_grxx still fills both names and the full hkdz names from
            // earlier records, but returns no daid.
            Call("JbzlDelete", ("daid", daid));
            var r = Call("jbzlRead", ("lb", "v_grxx"), ("sfz_hm", "440103199001011234"));
            Assert.Equal("李芳", (string)r["data"]["xm"]);
            Assert.Equal("王强", (string)r["data"]["n_xm"]);
            Assert.Null(r["data"]["daid"]);
            Assert.Equal("广东省广州市荔湾区", (string)r["data"]["hkdz_dqfhmc"]);
            Assert.Equal("广东省广州市荔湾区", (string)r["data"]["n_hkdz_dqfhmc"]);

            r = Call("jbzlRead", ("lb", "n_grxx"), ("n_sfz_hm", "440103198801015678"));
            Assert.Equal("440103198801015678", (string)r["data"]["n_sfz_hm"]);
            Assert.Equal("广东省广州市荔湾区", (string)r["data"]["n_hkdz_dqfhmc"]);

            // An unknown sfz_hm gives null data here, unlike the empty object for an unknown daid.
            r = Call("jbzlRead", ("lb", "v_grxx"), ("sfz_hm", "000"));
            Assert.Equal(JTokenType.Null, r["data"].Type);
        }

        [Fact]
        public void DefaultsComeFromTheOperator()
        {
            // The defaults are built from the current operator: unit dw01, doctor ry01 and the
            // name 张医生.
            var r = Call("ReadDefaultBasicInfo");
            Assert.Equal("200", (string)r["code"]);
            Assert.Equal("中国", (string)r["data"]["gj"]);
            Assert.Equal("dw01", (string)r["data"]["fwjg"]);
            Assert.Equal("ry01", (string)r["data"]["fwysid"]);
            Assert.Equal("张医生", (string)r["data"]["txys"]);
        }

        [Fact]
        public void TheListFiltersPagesAndKeepsToTheOperatorsUnit()
        {
            string daid = SaveCouple();
            // Three couples are saved, then 周敏's record is moved to dw02. The operator's unit
            // filter should leave it out, so the date and region query below counts 2, not 3.
            string other = SaveOther("陈静", "440103199202021111", "440103198902022222");
            SaveOther("周敏", "440103199303033333", "440103198703034444");
            Sql("insert into dm_xtgl_dwdm(yhid,dwid,mc,dqid,sjdwid,zt) values('yh01','dw02','另一医院','440103000000','',0)");
            Sql("update sj_hjyy_jbzl set dwid='dw02' where xm='周敏'");

            var r = Call("SearchResidentRecords", ("xm", "李芳"));
            Assert.Equal("200", (string)r["code"]);
            Assert.Equal(1, (int)r["data"]["total"]);
            Assert.Equal(daid, (string)r["data"]["rows"][0]["daid"]);
            Assert.Equal("否", (string)r["data"]["rows"][0]["kd"]);
            Assert.Equal(0, (int)Call("SearchResidentRecords", ("xm", "张三"))["data"]["total"]);

            string day = Yesterday;
            // Page 2 of size 1, sorted by xm ascending, over the two remaining couples is expected
            // to be 陈静's record.
            r = Call("SearchResidentRecords", ("page", "2"), ("pageSize", "1"), ("sortName", "xm"), ("sortOrder", "asc"),
                ("fwrq", day + "," + day), ("dqlx", "hkdz"), ("dqid", "440103000000"));
            Assert.Equal(2, (int)r["data"]["total"]);
            Assert.Single((JArray)r["data"]["rows"]);
            Assert.Equal(other, (string)r["data"]["rows"][0]["daid"]);

            // type zkb_zg matches value 陈静 to exactly that couple.
            r = Call("SearchResidentRecords", ("type", "zkb_zg"), ("value", "陈静"));
            Assert.Equal(other, (string)r["data"]["rows"][0]["daid"]);
            Assert.Equal(1, (int)r["data"]["total"]);
        }

        [Fact]
        public void AnOperatorWithoutTheBrowseRightGetsNoList()
        {
            SaveCouple();
            SecondOperator();
            var r = CallAs("czy02", "SearchResidentRecords");
            Assert.Equal("400", (string)r["code"]);
            Assert.Contains("权限", (string)r["msg"]);
        }

        [Fact]
        public void TodaysHisRegistrationsAreCopiedInAndListed()
        {
            // A random eight-character tag keeps these registrations apart from any others the HIS
            // service already holds.
            string tag = Guid.NewGuid().ToString("N").Substring(0, 8);
            string today = DateTime.Today.ToString("yyyy-MM-dd");
            // Of the four registrations, which differ in department, time or age, only 甲 is
            // listed. Only two of the four are copied into sj_his_HjyyGhxx.
            Register("孕产保健科", tag + "甲", today + " 10:00:00", 28);
            Register("内科", tag + "乙", today + " 10:00:00", 28);
            Register("孕产保健科", tag + "丙", today + " 07:00:00", 28);
            Register("孕产保健科", tag + "丁", today + " 11:00:00", 15);

            var r = Call("SearchResidentRecords", ("type", "zkb_jz"), ("value", tag));
            Assert.Equal("200", (string)r["code"]);
            Assert.Equal(1, (int)r["data"]["total"]);
            JToken row = r["data"]["rows"][0];
            Assert.Equal(tag + "甲", (string)row["xm"]);
            Assert.Equal("4401" + tag, (string)row["sfz_hm"]);
            Assert.Equal(28, (int)row["nl"]);
            Assert.Equal(2, Number("select count(*) from sj_his_HjyyGhxx where Name like '" + tag + "%'"));

            // A later registration is picked up by the next search, listed before 甲, and copied
            // once, making three copied rows.
            Register("孕产保健科", tag + "戊", today + " 12:00:00", 30);
            r = Call("SearchResidentRecords", ("type", "zkb_jz"), ("value", tag));
            Assert.Equal(2, (int)r["data"]["total"]);
            Assert.Equal(new[] { tag + "戊", tag + "甲" }, r["data"]["rows"].Select(x => (string)x["xm"]));
            Assert.Equal(3, Number("select count(*) from sj_his_HjyyGhxx where Name like '" + tag + "%'"));
        }

        private static string SaveOther(string xm, string sfz, string n_sfz)
        {
            // Takes Couple's arguments and replaces only n_sfz_hm, so the second person of each
            // extra couple is distinct too.
            var args = Couple(xm, sfz);
            args[Array.FindIndex(args, a => a.Item1 == "n_sfz_hm")] = ("n_sfz_hm", n_sfz);
            var r = Call("jbzlSaveCallBack", args);
            Assert.Equal("200", (string)r["code"]);
            return (string)r["data"]["daid"];
        }

        private static void Register(string ks, string xm, string time, int age)
        {
            // ContactID is 4401 plus the first eight characters of the name, which the list
            // returns as sfz_hm. xm must therefore be at least eight characters; the tag supplies
            // exactly eight.
            JObject p = new JObject { { "DepartmentsName", ks }, { "Name", xm }, { "Gender", "女" }, { "ContactID", "4401" + xm.Substring(0, 8) },
                { "Age", age }, { "PhoneNumber", "13800000009" }, { "RegisterTime", time } };
            // The body is sent as UTF-8 JSON so the Chinese department and names arrive intact.
            using (WebClient client = new WebClient { Encoding = Encoding.UTF8 })
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                client.UploadString(BzInterFace.HisUrl + "patient/register", p.ToString());
            }
        }
    }
}
