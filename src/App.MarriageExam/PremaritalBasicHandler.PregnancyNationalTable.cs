/*
 * Serves the pregnancy statistics table sj_gtb_yqys. YqysTjfxDtb reads the request's tjlb value
 * and runs one of six actions: build runs a stored procedure, search lists rows, save inserts or
 * updates posted rows, delete marks rows deleted, lock toggles the lock flag, and read returns one
 * row. GtbBuildStrWhere supplies the filter for search. updateYqysGtbSingle saves edited rows.
 * Every action reads its inputs from requst and currentOperator and writes its outcome into
 * strCode, strMsg and _json, which JString.CallBackCode wraps into the reply. Log SQL for each
 * change is written on a separate Task, apart from the main statements.
 */
using System;
using System.Collections;
using JGeneral;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Text;
using AppInterFace;

namespace App.MarriageExam
{
    /// <summary>
    /// 数据表：
    ///   sj_gtb_yqys  国统表
    /// </summary>
    public partial class PremaritalBasicHandler : BzInterFace
    {
        #region 妇幼保健-统计分析-国统表-数据
        /// <summary>
        /// 数据接口
        /// </summary>
        /// <returns></returns>
        public string YqysTjfxDtb()
        {
            // A failed parse, conversion or database call lands in the catch, which sets strMsg
            // only, so strCode is never set to 200 on that path.
            try
            {
                ArrayList _lt = new ArrayList();
                // Holds log SQL for delete and lock. It is cleared for each row, so every row's
                // log stays separate.
                ArrayList ListRz = new ArrayList();   //日志记录
                // In save this list gathers statements for all rows and runs them as one
                // transaction. In delete and lock it is cleared per row, so each row gets its own
                // transaction.
                ArrayList listSql = new ArrayList();
                //请求类型
                string tjlb = requst["tjlb"];
                // Maps the request's address-field name to the short code the stored procedure
                // takes. Unknown values pass through unchanged. Save and GtbBuildStrWhere read
                // requst["dqlx"] again and use the long name.
                string dqlx = requst["dqlx"];
                if (dqlx == "n_hkdz_dqid")
                { dqlx = "fqhkd"; }
                else if (dqlx == "hkdz_dqid")
                { dqlx = "mqhkd"; }
                else if (dqlx == "xzdz_dqid")
                { dqlx = "xzz"; }
                else if (dqlx == "fwjg_xian_dqid")
                { dqlx = "fwjgszd"; }
                // JSON array of table rows, used by save, delete and lock.
                string paramdata = requst["data"];

                // The region for the current user and requested dqid. Only the build action reads
                // it; if the lookup gives null, reading _xzdq.dqid throws and the catch reports
                // the message.
                DataModels.AdminDistrict _xzdq = BusinessLogic.bDmxtglxzdq.GetModel(currentOperator.yhid, requst["dqid"]);
                // Both bounds stay empty strings when bblx is missing or not recognized, and are
                // passed that way to the procedure.
                string dStart = string.Empty, dEnd = string.Empty;
                if (!string.IsNullOrEmpty(requst["bblx"]))
                {
                    if (requst["bblx"] == "nbb")  //年报类型
                    {
                        string _xb = "1";    //基层卫生机构，计算日期    医院，计算日期
                        if (_xb == "1")
                        {
                            // A yearly report covers the whole calendar year of tjnf, from January
                            // 1 to December 31.
                            dStart = requst["tjnf"] + "-01-01";
                            dEnd = requst["tjnf"] + "-12-31";
                        }
                        else if (_xb == "2")
                        {
                            DateTime dt = Convert.ToDateTime(requst["tjnf"] + "-01-01");
                            dt = dt.AddMonths(-3);
                            dStart = dt.ToString("yyyy-MM-dd");
                            dt = Convert.ToDateTime(dStart);
                            dt = dt.AddYears(1);
                            dt = dt.AddDays(-1);
                            dEnd = dt.ToString("yyyy-MM-dd");
                        }
                    }
                    else if (requst["bblx"] == "ybb")//月报类型
                    {
                        // The start keeps the month text as sent, so "3" and "03" both work, while
                        // the end is reformatted as yyyy-MM-dd. The end is the first of the next
                        // month minus one day. For month 2 in a leap year, that gives the 29th.
                        dStart = requst["tjnf"] + "-" + requst["tjyf"] + "-01";
                        DateTime dt = Convert.ToDateTime(dStart);
                        dt = dt.AddMonths(1);
                        dt = dt.AddDays(-1);
                        dEnd = dt.ToString("yyyy-MM-dd");
                    }
                    else if (requst["bblx"] == "jbb") //季报类型
                    {
                        // The quarter's first month is (tjjd-1)*3+1, so quarter 3 starts in month
                        // 7. Adding three months and subtracting a day ends it on the 30th of
                        // month 9. A tjjd that is not a number throws in Convert.ToInt16.
                        dStart = requst["tjnf"] + "-" + ((Convert.ToInt16(requst["tjjd"]) - 1) * 3 + 1).ToString() + "-01";
                        DateTime dt = Convert.ToDateTime(dStart);
                        dt = dt.AddMonths(3);
                        dt = dt.AddDays(-1);
                        dEnd = dt.ToString("yyyy-MM-dd");
                    }
                    else if (requst["bblx"] == "rysj")
                    {
                        // A free range: each bound is optional and reformatted to yyyy-MM-dd. A
                        // missing bound stays empty.
                        if (!string.IsNullOrEmpty(requst["rq1"]))
                        {
                            DateTime dt = Convert.ToDateTime(requst["rq1"]);
                            dStart = dt.ToString("yyyy-MM-dd");
                        }
                        if (!string.IsNullOrEmpty(requst["rq2"]))
                        {
                            DateTime dt = Convert.ToDateTime(requst["rq2"]);
                            dEnd = dt.ToString("yyyy-MM-dd");
                        }
                    }
                }
                //户口性质
                string hkxz = requst["hkxz"];
                // Turns the household type into the procedure's code: nc becomes 1, cs becomes 0,
                // bx becomes 2. Other values pass through unchanged. Search filters on the raw
                // request value instead.
                if (hkxz == "nc")
                {
                    hkxz = "1";
                }
                else if (hkxz == "cs")
                {
                    hkxz = "0";
                }
                else if (hkxz == "bx")
                {
                    hkxz = "2";
                }
                string _tjfs = requst["tjfs"];
                if (tjlb == "build")//数据操作
                {
                    //生成
                    string sqlProc = string.Empty;
                    // The stored procedure's parameters are, in order: address type, shortened
                    // region id, start, end, household code, year, and tjfs. The year goes through
                    // SqlNumberText, so a non-numeric year becomes SQL null. The text arguments
                    // are quoted and pass through EscapeSqlText. The argument order must match the
                    // procedure's parameter order.
                    sqlProc = "exec " + JDBGeneral.DbHelper._FN + ".dbo.proc_yqys_gzybb '" + EscapeSqlText(dqlx) + "','" + JString.ShorDqid(_xzdq.dqid) + "','" + EscapeSqlText(dStart) + "'" + ",'" + EscapeSqlText(dEnd) + "','" + EscapeSqlText(hkxz) + "'" + "," + SqlNumberText(requst["tjnf"]) + ",'" + EscapeSqlText(_tjfs) + "'";
                    DataSet _dsProc = JDBGeneral.DbHelper.Query(sqlProc);
                    _dsProc.Dispose();
                    // Only the first result set is returned, as grid JSON. If the procedure
                    // returns no result set, Tables[0] throws into the catch.
                    _json.Append(JString.DataTableToDataGrid(_dsProc.Tables[0]));
                    strCode = StatusCode._200;
                    strMsg = "数据生成成功！";
                }
                else if (tjlb == "search")
                {
                    //查询
                    string _sqlComm = @" select  row_number() over(order by cjrq desc) as xh, 'gtb' as blx,
                    hjlx,dqid,
                    (case when len(dqid_sj)=12 then " + JDBGeneral.DbHelper._DM + ".dbo.fun_pub_getdqmc(dqid_sj)   " +
                            " when len(dqid_sj)=9 then " + JDBGeneral.DbHelper._DM + ".dbo.fun_pub_getdqmc(dqid_sj)    " +
                            " when len(dqid_sj)=6 and right(dqid_sj,2)!='00' then " + JDBGeneral.DbHelper._DM + ".dbo.fun_pub_getdqmc(dqid_sj)   " +
                            " when len(dqid_sj)=6 and right(dqid_sj,2)='00' and right(dqid_sj,4)!='0000' then " + JDBGeneral.DbHelper._DM + ".dbo.fun_pub_getdqmc(dqid_sj) " +
                            " when len(dqid_sj)=6 and right(dqid_sj,4)='0000' then " + JDBGeneral.DbHelper._DM + ".dbo.fun_pub_getdqmc(dqid_sj) end) as dqmc,fwjg_xiang_dqid,* " +
                    "from " + JDBGeneral.DbHelper._FN + ".dbo.sj_gtb_yqys gtb where zt=0";
                    // The base query already ends with "where zt=0", so deleted rows never appear.
                    // Every clause GtbBuildStrWhere adds starts with " and".
                    _sqlComm += GtbBuildStrWhere();
                    DataSet _ds = JDBGeneral.DbHelper.Query(_sqlComm);
                    _ds.Dispose();
                    _json.Append(JString.DataTableToDataGrid(_ds.Tables[0]));
                    strCode = StatusCode._200;
                    strMsg = "数据获取成功！";
                }
                else if (tjlb == "save")//保存数据
                {
                    // An empty array skips the save and returns the "no rows selected" message
                    // without code 200.
                    List<DataModels.sj_gtb_yqys> _ltGtb = Newtonsoft.Json.JsonConvert.DeserializeObject<List<DataModels.sj_gtb_yqys>>(paramdata);
                    if (_ltGtb.Count > 0)
                    {
                        foreach (DataModels.sj_gtb_yqys _gtb in _ltGtb)
                        {
                            // dzlx keeps the long address-field name from the request, which is
                            // the form GtbBuildStrWhere compares gtb.dzlx against.
                            _gtb.dzlx = requst["dqlx"];
                            // The region is looked up per row. The lookup's dqid replaces the
                            // posted one, and xzdqid is the value search prefix-matches. When the
                            // lookup gives null, the row keeps its posted region fields.
                            DataModels.AdminDistrict _xzdqGtb = BusinessLogic.bDmxtglxzdq.GetModel(currentOperator.yhid, _gtb.dqid);
                            if (_xzdqGtb != null)
                            {
                                _gtb.xzdqid = _xzdqGtb.xzdqid;
                                _gtb.dqid = _xzdqGtb.dqid;
                                _gtb.dqid_sj = _xzdqGtb.dqid;
                                _gtb.dqmc = _xzdqGtb.dqfhmc;
                                if (!string.IsNullOrEmpty(_xzdqGtb.xiang))
                                    _gtb.fwjg_xiang_dqfhmc = _xzdqGtb.xiang;
                                if (!string.IsNullOrEmpty(_xzdqGtb.xian))
                                    _gtb.fwjg_xian_dqfhmc = _xzdqGtb.xian;
                            }
                            // Period fields come from the request, not from the posted row. For a
                            // bblx other than nbb, ybb or jbb, nf, yf, jd and the bbrq dates keep
                            // their posted values. Setting yf and jd to 0 when they don't apply
                            // keeps the yf and jd filters in search exact.
                            _gtb.bblx = requst["bblx"];
                            if (_gtb.bblx == "nbb") //年报类型
                            {
                                string _xb = "1";    //基层卫生机构，计算日期    医院，计算日期
                                _gtb.nf = Convert.ToInt32(requst["tjnf"]);
                                _gtb.yf = 0;
                                _gtb.jd = 0;
                                if (_xb == "1")
                                {
                                    _gtb.bbrq1 = Convert.ToDateTime(requst["tjnf"] + "-01-01");
                                    _gtb.bbrq2 = Convert.ToDateTime(requst["tjnf"] + "-12-31");
                                }
                                else if (_xb == "2")
                                {
                                    _gtb.bbrq1 = Convert.ToDateTime(requst["tjnf"] + "-01-01").AddMonths(-3);
                                    _gtb.bbrq2 = Convert.ToDateTime(_gtb.bbrq1).AddYears(1).AddDays(-1);
                                }
                            }
                            else if (_gtb.bblx == "ybb")//月报类型
                            {
                                _gtb.nf = Convert.ToInt32(requst["tjnf"]);
                                _gtb.yf = Convert.ToInt32(requst["tjyf"]);
                                _gtb.jd = 0;
                                // Same period math as the build action, but stored as DateTime.
                                // Month 2 of a leap year gives bbrq2 on the 29th.
                                _gtb.bbrq1 = Convert.ToDateTime(requst["tjnf"] + "-" + requst["tjyf"] + "-01");
                                _gtb.bbrq2 = Convert.ToDateTime(_gtb.bbrq1).AddMonths(1).AddDays(-1);
                            }
                            else if (_gtb.bblx == "jbb") //季报类型
                            {
                                _gtb.nf = Convert.ToInt32(requst["tjnf"]);
                                _gtb.yf = 0;
                                _gtb.jd = Convert.ToInt32(requst["tjjd"]);
                                // Quarter 3 gives bbrq1 on the first of month 7 and bbrq2 three
                                // months later minus one day, the 30th of month 9.
                                _gtb.bbrq1 = Convert.ToDateTime(requst["tjnf"] + "-" + ((Convert.ToInt16(requst["tjjd"]) - 1) * 3 + 1).ToString() + "-01");
                                _gtb.bbrq2 = Convert.ToDateTime(_gtb.bbrq1).AddMonths(3).AddDays(-1);
                            }
                            // jb stores tjfs, which is the column the search filter on tjfs
                            // compares.
                            _gtb.jb = requst["tjfs"];
                            // An empty sjid means a new row. It gets the owner and unit, zt=0, a
                            // new id from GetTableid keyed by the unit, creation audit fields, and
                            // the unlocked state.
                            if (string.IsNullOrEmpty(_gtb.sjid))
                            {
                                #region 新增数据
                                _gtb.yhid = currentOperator.yhid;
                                _gtb.zt = 0;
                                _gtb.dwid = currentOperator.dwid;
                                _gtb.sjid = JDBGeneral.JImportData.GetTableid(currentOperator.dwid);

                                #region 修改人信息
                                _gtb.cjczyid = currentOperator.czyid;
                                _gtb.cjczyxm = currentOperator.xm;
                                _gtb.cjrq = DateTime.Now;
                                #endregion

                                #region 动态填充部分信息
                                _gtb.last_modified = DateTime.Now;
                                _gtb.bbh = DateTime.Now;
                                _gtb.sd = false;
                                #endregion

                                // The insert is only queued here. It runs with all other rows in
                                // the transaction after the loop.
                                listSql.Add(BusinessLogic.bSjgtbyqys.AddSql(_gtb));
                                #region 日志记录

                                // The log write runs on its own Task and starts before the main
                                // transaction runs. It therefore does not wait for the insert or
                                // change the reply. Its failures go only to WriteExcption.
                                Task TaskSjgtbyqysAdd = new Task(() =>
                                {
                                    try
                                    {
                                        //日志记录
                                        JDBGeneral.DbHelper.ExecuteSqlTran(new ArrayList { BusinessLogic.bRzsjgtbyqys.WrieteRzSql(_gtb, currentOperator, "add", "孕优国统表新增") });
                                    }
                                    catch (Exception e)
                                    {
                                        BusinessLogic.bRzexcption.WriteExcption("yqgtbAdd", e, currentOperator); //日志异常信息记录
                                    }
                                });
                                TaskSjgtbyqysAdd.Start();

                                #endregion
                                #endregion
                            }
                            else
                            {
                                // An existing row is updated only when the posted row's sd flag is
                                // false, as sent by the client. Locked rows are skipped with no
                                // message.
                                if (!_gtb.sd)  //锁定标志
                                {
                                    #region 修改状态
                                    _gtb.yhid = currentOperator.yhid;
                                    _gtb.dwid = currentOperator.dwid;
                                    #endregion
                                    #region 修改人信息
                                    _gtb.gxczyid = currentOperator.czyid;
                                    _gtb.gxczyxm = currentOperator.xm;
                                    _gtb.gxrq = DateTime.Now;
                                    #endregion

                                    #region 动态信息
                                    _gtb.last_modified = DateTime.Now;
                                    #endregion
                                    // The update is queued for the same single transaction as the
                                    // inserts.
                                    listSql.Add(BusinessLogic.bSjgtbyqys.UpdateSql(_gtb));
                                    #region 日志记录
                                    Task TaskSjgtbyqysEdit = new Task(() =>
                                    {
                                        try
                                        {
                                            //日志记录
                                            JDBGeneral.DbHelper.ExecuteSqlTran(new ArrayList { BusinessLogic.bRzsjgtbyqys.WrieteRzSql(_gtb, currentOperator, "edit", "孕优国统表修改") });
                                        }
                                        catch (Exception e)
                                        {
                                            BusinessLogic.bRzexcption.WriteExcption("yqgtbEdit", e, currentOperator); //日志异常信息记录
                                        }
                                    });
                                    TaskSjgtbyqysEdit.Start();
                                    #endregion
                                }
                            }
                        }
                        // Runs every queued insert and update together. The success message and
                        // code are set even if every posted row was locked and nothing was queued.
                        JDBGeneral.DbHelper.ExecuteSqlTran(listSql);
                        strMsg = "数据提交成功！";
                        strCode = StatusCode._200;
                    }
                    else
                    {
                        strMsg = "未选择任何行！";
                    }
                }
                else if (tjlb == "delete")//删除数据
                {
                    // An empty data value does nothing and leaves strMsg and strCode unset.
                    if (!string.IsNullOrEmpty(paramdata))
                    {
                        List<DataModels.sj_gtb_yqys> _ltGtb = Newtonsoft.Json.JsonConvert.DeserializeObject<List<DataModels.sj_gtb_yqys>>(paramdata);
                        DataModels.sj_gtb_yqys _gtb = new DataModels.sj_gtb_yqys();
                        foreach (DataModels.sj_gtb_yqys _sj in _ltGtb)
                        {
                            if (!string.IsNullOrEmpty(_sj.sjid))
                            {
                                // Each row is reloaded from the database by sjid, so only the
                                // posted sjid matters. The lock flag checked is the stored one.
                                _gtb = BusinessLogic.bSjgtbyqys.GetModel(currentOperator.yhid, _sj.sjid);
                                if (_gtb != null)
                                {
                                    if (!_gtb.sd)//锁定标志
                                    {
                                        #region 删除
                                        _gtb.yhid = currentOperator.yhid;
                                        // zt=1 marks the row as deleted instead of removing it,
                                        // and the search and read queries then leave it out.
                                        _gtb.zt = 1;
                                        _gtb.scczyxm = currentOperator.xm;
                                        _gtb.scczyid = currentOperator.ryid;
                                        _gtb.scrq = DateTime.Now;

                                        // Clearing both lists keeps each row's transaction and log
                                        // to that row alone. strMsg therefore ends up showing the
                                        // last row processed. Once any row succeeds, strCode stays
                                        // 200.
                                        ListRz.Clear(); listSql.Clear();
                                        ListRz.Add(BusinessLogic.bRzsjgtbyqys.WrieteRzSql(_gtb, currentOperator, "delete", "孕优国统表删除"));
                                        listSql.Add(BusinessLogic.bSjgtbyqys.UpdateSql(_gtb));
                                        // The update list first goes through ExecuteSqlTranVal.
                                        // Only when that returns true does ExecuteSqlTran run the
                                        // same list, the success message get set, and the log task
                                        // start.
                                        if (JDBGeneral.DbHelper.ExecuteSqlTranVal(listSql, ref strMsg))
                                        {
                                            JDBGeneral.DbHelper.ExecuteSqlTran(listSql);
                                            strMsg = "数据删除成功";
                                            strCode = StatusCode._200;
                                            // A copy is taken because ListRz is cleared for the
                                            // next row while this row's log Task may still be
                                            // pending.
                                            ArrayList _rz = new ArrayList(ListRz);
                                            Task TaskGtbyqysDelete = new Task(() =>
                                            {
                                                try
                                                {
                                                    //日志记录
                                                    if (_rz.Count > 0)
                                                    {
                                                        JDBGeneral.DbHelper.ExecuteSqlTran(_rz);
                                                    }
                                                }
                                                catch (Exception e)
                                                {
                                                    BusinessLogic.bRzexcption.WriteExcption("yqgtbDelete", e, currentOperator); //日志异常信息记录
                                                }
                                            });
                                            TaskGtbyqysDelete.Start();
                                            #endregion
                                        }
                                    }
                                    else
                                    {
                                        strMsg = "已锁定数据不能删除！";
                                    }
                                }
                                else
                                {
                                    strMsg = "未找到对应的数据";
                                }

                            }
                            else
                            {
                                strMsg = "未找到对应的数据";
                            }
                        }
                    }
                }
                else if (tjlb == "lock")
                {
                    // Each posted sjid is reloaded and its stored sd flag is flipped: a locked row
                    // becomes unlocked, an unlocked row becomes locked. This uses the same per-row
                    // list clearing and ExecuteSqlTranVal gate as delete.
                    if (!string.IsNullOrEmpty(paramdata))
                    {
                        List<DataModels.sj_gtb_yqys> _ltGtb = Newtonsoft.Json.JsonConvert.DeserializeObject<List<DataModels.sj_gtb_yqys>>(paramdata);
                        DataModels.sj_gtb_yqys old = new DataModels.sj_gtb_yqys();
                        foreach (DataModels.sj_gtb_yqys _gtb in _ltGtb)
                        {
                            if (!string.IsNullOrEmpty(_gtb.sjid))
                            {
                                old = BusinessLogic.bSjgtbyqys.GetModel(currentOperator.yhid, _gtb.sjid);
                                if (old != null)
                                {
                                    if (old.sd)
                                    {
                                        old.yhid = currentOperator.yhid;
                                        old.sd = false;            //解锁
                                        ListRz.Clear(); listSql.Clear();
                                        ListRz.Add(BusinessLogic.bRzsjgtbyqys.WrieteRzSql(old, currentOperator, "lock", "孕优国统表解锁"));
                                        listSql.Add(BusinessLogic.bSjgtbyqys.UpdateSql(old));
                                        if (JDBGeneral.DbHelper.ExecuteSqlTranVal(listSql, ref strMsg))
                                        {
                                            JDBGeneral.DbHelper.ExecuteSqlTran(listSql);
                                            strMsg = "数据解锁成功";
                                            strCode = StatusCode._200;
                                            // This is a copy of the log list, so clearing ListRz
                                            // for the next row leaves this row's pending log
                                            // intact.
                                            ArrayList _rz = new ArrayList(ListRz);
                                            Task TaskGtbyqysUnLock = new Task(() =>
                                            {
                                                try
                                                {
                                                    //日志记录
                                                    if (_rz.Count > 0)
                                                    {
                                                        JDBGeneral.DbHelper.ExecuteSqlTran(_rz);
                                                    }
                                                }
                                                catch (Exception e)
                                                {
                                                    BusinessLogic.bRzexcption.WriteExcption("jbqdLock", e, currentOperator); //日志异常信息记录
                                                }
                                            });
                                            TaskGtbyqysUnLock.Start();
                                        }
                                    }
                                    else
                                    {
                                        old.yhid = currentOperator.yhid;
                                        old.sd = true;            //锁定
                                        ListRz.Clear(); listSql.Clear();
                                        ListRz.Add(BusinessLogic.bRzsjgtbyqys.WrieteRzSql(old, currentOperator, "lock", "孕优国统表锁定"));
                                        listSql.Add(BusinessLogic.bSjgtbyqys.UpdateSql(old));
                                        if (JDBGeneral.DbHelper.ExecuteSqlTranVal(listSql, ref strMsg))
                                        {
                                            JDBGeneral.DbHelper.ExecuteSqlTran(listSql);
                                            strMsg = "数据锁定成功";
                                            strCode = StatusCode._200;
                                            ArrayList _rz = new ArrayList(ListRz);
                                            Task TaskGtbyqysLock = new Task(() =>
                                            {
                                                try
                                                {
                                                    //日志记录
                                                    if (_rz.Count > 0)
                                                    {
                                                        JDBGeneral.DbHelper.ExecuteSqlTran(_rz);
                                                    }
                                                }
                                                catch (Exception e)
                                                {
                                                    BusinessLogic.bRzexcption.WriteExcption("yqgtbLock", e, currentOperator); //日志异常信息记录
                                                }
                                            });
                                            TaskGtbyqysLock.Start();
                                        }
                                    }
                                }
                                else
                                {
                                    strMsg = "未找到对应的数据";
                                }
                            }
                            else
                            {
                                strMsg = "未选择锁定的数据";
                            }
                        }
                    }
                }
                else if (tjlb == "read")    //读取报表的数据
                {
                    // Returns the single row with this sjid, plus its unit name dwmc from the unit
                    // table. Both sides must have zt=0. No match gives an empty grid, still with
                    // code 200 and no message.
                    string sqlread = @"select dwdm.mc as dwmc, * from " + JDBGeneral.DbHelper._FN + ".dbo.sj_gtb_yqys gtb inner join " + JDBGeneral.DbHelper._DM + ".dbo.dm_xtgl_dwdm dwdm on gtb.dwid=dwdm.dwid  where gtb.zt=0  and dwdm.zt=0 and gtb.sjid='" + EscapeSqlText(requst["sjid"]) + "' ";
                    DataSet _dsread = JDBGeneral.DbHelper.Query(sqlread); //报表信息
                    _dsread.Dispose();
                    _json.Append(JString.DataTableToDataGrid(_dsread.Tables[0]));
                    strCode = StatusCode._200;
                }
            }
            catch (Exception e)
            {
                // Only the message changes here. The exception text passes through
                // JString.ReplaceAll before it reaches the reply.
                strMsg = JString.ReplaceAll(e.Message);
            }
            // TrimEnd drops any trailing commas left on the accumulated JSON before it is wrapped.
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }
        #region 孕优统计分析国统表拼接Where条件,然后返回Where条件
        /// <summary>
        /// 孕优统计分析国统表拼接Where条件,然后返回Where条件
        /// </summary>
        /// <returns>返回Where条件</returns>
        private string GtbBuildStrWhere()
        {
            // The result is either empty or a series of " and ..." clauses, which the caller
            // appends after "where zt=0".
            StringBuilder strWhere = new StringBuilder();
            //区域条件
            if (!string.IsNullOrEmpty(requst["dqid"]))
            {
                DataModels.AdminDistrict _xzd = BusinessLogic.bDmxtglxzdq.GetModel(currentOperator.yhid, requst["dqid"]);
                if (_xzd != null)
                {
                    string strXzq = string.Empty;
                    strXzq = _xzd.dqid;

                    // A six-digit id ending in 00 is cut to four digits so the LIKE prefix covers
                    // its sub-regions. For example, 123400 becomes 1234 and matches every xzdqid
                    // starting with 1234, while 123456 stays whole. Only the last two digits are
                    // checked, so 120000 becomes 1200.
                    if (strXzq.Length == 6)
                    {
                        if (strXzq.Substring(strXzq.Length - 2, 2) == "00")
                        {
                            strXzq = strXzq.Substring(0, 4);
                        }
                    }
                    // Only the four known address types add a region filter. Any other dqlx, or a
                    // region lookup that gives null, adds no region filter at all.
                    string _dqlx = requst["dqlx"];
                    if (_dqlx == "n_hkdz_dqid")
                    {
                        strWhere.Append(" and gtb.dzlx='n_hkdz_dqid' and gtb.xzdqid like '" + strXzq + "%'");
                    }
                    else if (_dqlx == "hkdz_dqid")
                    {
                        strWhere.Append(" and gtb.dzlx='hkdz_dqid' and gtb.xzdqid like '" + strXzq + "%'");
                    }
                    else if (_dqlx == "xzdz_dqid")
                    {
                        strWhere.Append(" and gtb.dzlx='xzdz_dqid' and gtb.xzdqid like '" + strXzq + "%'");
                    }
                    else if (_dqlx == "fwjg_xian_dqid")
                    {
                        strWhere.Append(" and gtb.dzlx='fwjg_xian_dqid' and gtb.xzdqid  like '" + strXzq + "%'");
                    }
                }
            }

            if (!string.IsNullOrEmpty(requst["bblx"]))
            {
                if (requst["bblx"] == "nbb") //年报类型
                {
                    // SqlNumberText turns non-numeric input into null. Under SQL null comparison
                    // rules, a clause like nf=null matches no rows.
                    strWhere.Append(" and gtb.bblx='nbb' and gtb.nf=" + SqlNumberText(requst["tjnf"]));
                }
                else if (requst["bblx"] == "ybb")
                {
                    //月报类型
                    strWhere.Append(" and gtb.bblx='ybb'  and gtb.nf=" + SqlNumberText(requst["tjnf"]) + " and gtb.yf>=" + SqlNumberText(requst["tjyf"]) + " and gtb.yf<=" + SqlNumberText(requst["tjyf"]));
                }
                else if (requst["bblx"] == "jbb")
                {
                    //季报类型
                    strWhere.Append(" and gtb.bblx='jbb'  and gtb.nf=" + SqlNumberText(requst["tjnf"]) + " and gtb.jd=" + SqlNumberText(requst["tjjd"]));
                }
            }

            if (!string.IsNullOrEmpty(requst["hkxz"]))
            {
                // The stored hjlx holds the rural and urban labels, not codes. A bx value, or any
                // other value, adds no filter.
                if (requst["hkxz"] == "nc")
                    strWhere.Append(" and gtb.hjlx='农村'");
                else if (requst["hkxz"] == "cs")
                    strWhere.Append(" and gtb.hjlx='城镇'");
            }
            //统计方式
            if (!string.IsNullOrEmpty(requst["tjfs"]))
            {
                // Filters on jb, which save fills from the same tjfs request value.
                strWhere.Append(" and jb='" + EscapeSqlText(requst["tjfs"]) + "'");
            }

            return strWhere.ToString();
        }
        #endregion

        /// <summary>
        /// 将数值参数转换为SQL文本，非数值时返回null
        /// </summary>
        private static string SqlNumberText(string value)
        {
            // Integer text comes back in canonical form; anything else becomes the text null. For
            // example, " 12 " gives "12", while "abc" or an empty value gives "null".
            int number;
            return int.TryParse(value, out number) ? number.ToString() : "null";
        }
        #endregion

        #region 孕优统计分析-统计分析-国统表-单报表修改数据
        /// <summary>
        /// 孕优统计分析国统表单条修改
        /// </summary>
        /// <returns></returns>
        public string updateYqysGtbSingle()
        {
            // The sjid request value is read but not used here. Rows come through JsonHelper, not
            // Newtonsoft.
            try
            {
                string paramdata = requst["data"];
                string sjid = requst["sjid"];
                ArrayList listSql = new ArrayList();
                ArrayList ListRz = new ArrayList();
                List<DataModels.sj_gtb_yqys> _ltGtb = JGeneral.JsonHelper.DeserializeJsonToList<DataModels.sj_gtb_yqys>(paramdata);
                foreach (DataModels.sj_gtb_yqys _gtb_row in _ltGtb)
                {
                    // The lock flag comes from the posted row. A locked row only sets strMsg, and
                    // the check after the loop then skips the whole transaction. Unlocked rows in
                    // the same request are therefore not saved either.
                    if (!_gtb_row.sd)
                    {
                        #region 修改人信息
                        _gtb_row.gxrq = DateTime.Now;
                        _gtb_row.gxczyid = currentOperator.ryid;
                        _gtb_row.gxczyxm = currentOperator.xm;
                        #endregion
                        #region 动态填充部分信息
                        _gtb_row.last_modified = DateTime.Now;
                        #endregion
                        // Each unlocked row adds one InsertUpdateSqlForValue statement. The
                        // statements are run together only if no row was locked.
                        listSql.Add(BusinessLogic.bSjgtbyqys.InsertUpdateSqlForValue(_gtb_row));
                    }
                    else
                    {
                        strMsg = "已锁定数据不能修改!";
                    }
                }
                // The check assumes strMsg starts empty. Any message set earlier in the request
                // would also block the save.
                if (string.IsNullOrEmpty(strMsg))
                {
                    JDBGeneral.DbHelper.ExecuteSqlTran(listSql);
                    strMsg = "数据保存成功";
                    strCode = StatusCode._200;
                }
            }
            catch (Exception e)
            {
                strMsg = JString.ReplaceAll(e.Message);
            }
            // This method never writes to _json, so its data part holds whatever _json already
            // contained.
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString());
        }
        #endregion
    }
}
