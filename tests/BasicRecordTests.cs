/*
 * Tests the basic-record entry points "jbzlSaveCallBack" and "JbzlDelete" through the TestBase
 * helpers, and checks each result by querying the tables directly. Couple builds a full argument
 * set for two persons. SaveCouple posts that set and returns the new daid; the other test classes
 * reuse both as their setup. Append joins argument arrays so a test can add keys such as daid,
 * dabh or vimg to a call. The tests cover a first save followed by an edit, a same-day duplicate,
 * field checks, operator rights and deletion that only marks the row.
 */
using System;
using Xunit;

namespace App.MarriageExam.Tests
{
    public class BasicRecordTests : TestBase
    {
        /// <summary>
        /// Each pair is one request argument, and the n_-prefixed keys describe the second person.
        /// Only xm and sfz_hm can be varied. xm stays at index 0 so that tests can replace it
        /// through args[0]. A second couple must also change n_sfz_hm, which the tests do with
        /// Array.FindIndex.
        /// </summary>
        public static (string, string)[] Couple(string xm = "李芳", string sfz = "440103199001011234")
        {
            return new[]
            {
                ("xm", xm), ("sfz_hm", sfz), ("csrq", "1990-01-01"), ("lxdh", "13800000001"),
                ("hkdz_arrdqid", "440000000000,440100000000,440103000000"), ("xzdz_arrdqid", "440000000000,440100000000,440103000000,440103001000"),
                ("n_xm", "王强"), ("n_sfz_hm", "440103198801015678"), ("n_csrq", "1988-01-01"),
                ("n_hkdz_arrdqid", "440000000000,440100000000,440103000000"), ("n_xzdz_arrdqid", "440000000000,440100000000,440103000000"),
                ("qsqk", "已签署"), ("ldrkqk", "否"), ("fwjg", "dw01"), ("fwysid", "ry01"),
                ("fwrq", Yesterday), ("txys", "张医生"), ("txrq", Yesterday),
            };
        }

        /// <summary>Saves a couple with the seeded operator and returns its daid.</summary>
        public static string SaveCouple(string xm = "李芳", string sfz = "440103199001011234")
        {
            // The code is asserted here so that a failed save stops the calling test at this
            // point, before it reads a missing daid.
            var r = Call("jbzlSaveCallBack", Couple(xm, sfz));
            Assert.Equal("200", (string)r["code"]);
            return (string)r["data"]["daid"];
        }

        [Fact]
        public void SaveAddsTheCoupleAndUpdatesItWithItsDaid()
        {
            // The first call carries no daid, so it adds a record; its response supplies daid,
            // dabh and n_dabh for the edit below.
            var args = Couple();
            // vimg is sent only with this call; the assertion on sj_photo_img with dyb
            // sj_fybj_grxx expects its text to be stored unchanged.
            var r = Call("jbzlSaveCallBack", Append(args, ("vimg", "data:image/png;base64,AAAA")));
            Assert.Equal("200", (string)r["code"]);
            string daid = (string)r["data"]["daid"];
            Assert.Equal("李芳", Scalar("select xm from sj_hjyy_jbzl where daid='" + daid + "'"));
            // The stored xzdz_dqfhmc holds combined name text for the four codes passed in
            // xzdz_arrdqid, not the codes themselves.
            Assert.Equal("广东省广州市荔湾区沙面街道", Scalar("select xzdz_dqfhmc from sj_hjyy_jbzl where daid='" + daid + "'"));
            // The second person is kept in sj_fybj_grxx_ar and is found here by the n_sfz_hm that
            // was sent.
            Assert.Equal("王强", Scalar("select xm from sj_fybj_grxx_ar where sfz_hm='440103198801015678'"));
            Assert.Equal("data:image/png;base64,AAAA", Scalar("select imgbase from sj_photo_img where dyb='sj_fybj_grxx'"));
            Assert.Equal(1, Number("select count(*) from rz_sj_czrz where jlid='" + daid + "' and czfs='add'"));

            // The tuple in args is replaced in place, so the later call that reuses args also
            // sends the changed xm.
            args[0] = ("xm", "李芳芳");
            // Sending daid together with both file numbers turns this call into an edit: the row
            // count stays at 1 and xm takes the new value.
            r = Call("jbzlSaveCallBack", Append(args, ("daid", daid), ("dabh", (string)r["data"]["dabh"]), ("n_dabh", (string)r["data"]["n_dabh"])));
            Assert.Equal("200", (string)r["code"]);
            Assert.Equal(1, Number("select count(*) from sj_hjyy_jbzl"));
            Assert.Equal("李芳芳", Scalar("select xm from sj_hjyy_jbzl where daid='" + daid + "'"));

            // args now has the changed name but no daid, so this is a fresh add for a name that
            // already has a record today; it is refused and no row is added.
            r = Call("jbzlSaveCallBack", args);
            Assert.Equal("李芳芳当日已有档案存在!", (string)r["msg"]);
            Assert.Equal(1, Number("select count(*) from sj_hjyy_jbzl"));

            // A second couple needs a different card number for both persons, so n_sfz_hm is
            // replaced as well as sfz_hm.
            var other = Couple("陈静", "440103199202021111");
            other[Array.FindIndex(other, a => a.Item1 == "n_sfz_hm")] = ("n_sfz_hm", "440103198902022222");
            Assert.Equal("200", (string)Call("jbzlSaveCallBack", other)["code"]);
            // The union of dabh and n_dabh across two records gives 4 distinct values, so every
            // person in both couples gets a file number of their own.
            Assert.Equal(4, Number("select count(*) from (select dabh from sj_hjyy_jbzl union select n_dabh from sj_hjyy_jbzl)"));
        }

        [Fact]
        public void SaveWithAnEmptyNameWritesNothing()
        {
            var args = Couple();
            // An empty xm is rejected with code 400, and the count of 0 shows that nothing was
            // written before the check.
            args[0] = ("xm", "");
            var r = Call("jbzlSaveCallBack", args);
            Assert.Equal("400", (string)r["code"]);
            Assert.Contains("姓名不能为空!", (string)r["msg"]);
            Assert.Equal(0, Number("select count(*) from sj_hjyy_jbzl"));
        }

        [Fact]
        public void ABirthDateIsNeededAndEmptyCardNumbersAreNoDuplicates()
        {
            // FindAll removes the csrq pair completely instead of sending it empty.
            Assert.Contains("出生日期不能为空!", (string)Call("jbzlSaveCallBack", Array.FindAll(Couple(), a => a.Item1 != "csrq"))["msg"]);
            Assert.Equal(0, Number("select count(*) from sj_hjyy_jbzl"));

            // Both couples send an empty lxkkh and both saves are expected to pass, so an empty
            // value is not treated as a duplicate of another empty value.
            Ok(Call("jbzlSaveCallBack", Append(Couple(), ("lxkkh", ""))));
            var other = Couple("陈静", "440103199202021111");
            other[Array.FindIndex(other, a => a.Item1 == "n_sfz_hm")] = ("n_sfz_hm", "440103198902022222");
            Ok(Call("jbzlSaveCallBack", Append(other, ("lxkkh", ""))));
        }

        [Fact]
        public void AnEditKeepsTheFileNumbersAndIsCheckedAgainstTheStoredRecord()
        {
            string daid = SaveCouple();
            // The SQL || operator joins both file numbers into one string, so a single comparison
            // covers both.
            string numbers = "select dabh||','||n_dabh from sj_hjyy_jbzl", before = (string)Scalar(numbers);
            // This edit sends daid without dabh or n_dabh, and the stored numbers still match the
            // values read before it.
            Ok(Call("jbzlSaveCallBack", Append(Couple("李芳芳"), ("daid", daid))));
            Assert.Equal(before, Scalar(numbers));

            SecondOperator();
            // czy02 is given the edit right on sj_hjyy_jbzl, so the refusal below comes from the
            // check on who entered the record, not from missing rights.
            Sql("insert into dm_xtgl_czyqx(yhid,czyid,bm,czfs) values('yh01','czy02','sj_hjyy_jbzl','edit')");
            var r = CallAs("czy02", "jbzlSaveCallBack", Array.FindAll(Append(Couple("王芳"), ("daid", daid)), a => a.Item1 != "fwysid"));
            Assert.Equal("非当前操作员录入数据不能修改", (string)r["msg"]);
            Assert.Equal("李芳芳", Scalar("select xm from sj_hjyy_jbzl"));

            // The existing daid is paired with a card number that its record does not have, and
            // the service answers that the record was not found.
            r = Call("jbzlSaveCallBack", Append(Couple("李芳", "440103199505057777"), ("daid", daid)));
            Assert.Equal("没有找到对应的基本资料", (string)r["msg"]);
        }

        [Fact]
        public void AnOperatorWithoutTheRightIsRefused()
        {
            SecondOperator();
            // czy02 has no rights on this table yet, so the save is refused with a message about
            // rights and no row is written.
            var r = CallAs("czy02", "jbzlSaveCallBack", Couple());
            Assert.Equal("400", (string)r["code"]);
            Assert.Contains("权限", (string)r["msg"]);
            Assert.Equal(0, Number("select count(*) from sj_hjyy_jbzl"));

            string daid = SaveCouple();
            // The delete by czy02 is refused as well, and zt stays 0.
            r = CallAs("czy02", "JbzlDelete", ("daid", daid));
            Assert.Contains("权限", (string)r["msg"]);
            Assert.Equal(0, Number("select zt from sj_hjyy_jbzl"));
        }

        [Fact]
        public void DeleteKeepsTheRowWithZt1()
        {
            string daid = SaveCouple();
            // A delete keeps the row and sets its zt to 1.
            var r = Call("JbzlDelete", ("daid", daid));
            Assert.Equal("200", (string)r["code"]);
            Assert.Equal(1, Number("select zt from sj_hjyy_jbzl where daid='" + daid + "'"));

            // An unknown daid is answered with the not-found message instead of an error code
            // check.
            r = Call("JbzlDelete", ("daid", "none"));
            Assert.Equal("没有找到对应的基本资料", (string)r["msg"]);
        }

        /// <summary>
        /// Returns a new array with args first and more after it, and leaves both inputs unchanged.
        /// A key given twice is sent twice.
        /// </summary>
        public static (string, string)[] Append((string, string)[] args, params (string, string)[] more)
        {
            var all = new (string, string)[args.Length + more.Length];
            args.CopyTo(all, 0);
            more.CopyTo(all, args.Length);
            return all;
        }
    }
}
