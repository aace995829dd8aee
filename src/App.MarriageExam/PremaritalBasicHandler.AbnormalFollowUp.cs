/*
 * Serves a follow-up register for abnormal exam results: listing, reading, saving and
 * soft-deleting its records, plus building filters for statistics tables and saving their rows. It
 * also holds small HTTP helpers for PUT, POST, GET and multipart upload calls to outside services.
 * Each request handler reads its inputs from requst and checks the operator's rights through
 * bLoginCzy.AppCheckOperator. Handlers leave their outcome in the shared strCode, strMsg and _json
 * members and then wrap them with JString.CallBackCode. A save runs in this order:
 * ycsfdjWriteModel fills the model, ycsfdjSaveVal validates it, and the queued SQL executes only
 * if validation returned no message.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Resources;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Web;
using App.MarriageExam;
using DataModels;
using BusinessLogic;
using JDBGeneral;
using JGeneral;
using Newtonsoft.Json.Linq;

namespace App.MarriageExam
{
    public partial class PremaritalBasicHandler : AppInterFace.BzInterFace
    {
        /// <summary>
        /// Runs the stored procedure proc_yqys_upload in the database named by DbHelper._FN,
        /// passing type, daid and yhid through EscapeSqlLiteral as quoted arguments, and returns
        /// the first result table.
        /// </summary>
        public DataTable dataList(string type, string daid, string yhid)
        {
            string strSql = string.Empty;
            strSql = "exec " + DbHelper._FN + ".dbo.proc_yqys_upload '" + EscapeSqlLiteral(type) + "','" + EscapeSqlLiteral(daid) + "','" + EscapeSqlLiteral(yhid) + "'";
            DataSet ds = DbHelper.Query(strSql);
            ds.Dispose();
            return ds.Tables[0];
        }

        /// <summary>
        /// 访问https网站的PUT方法（用于修改文档）
        /// </summary>
        public string PutHttps(string posturl, string postData, string author, string cookie)
        {
            // ServicePointManager settings are process-wide, so setting them here also applies to
            // every later request in the process; this enables TLS 1.0, 1.1 and 1.2.
            ServicePointManager.Expect100Continue = true;
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
            Stream reqStream = null;
            Stream resStream = null;
            StreamReader streamReader = null;
            HttpWebResponse myResponse = null;
            HttpWebRequest myRequest = null;
            //轉換輸入參數的編碼
            Encoding reqEncoding = Encoding.UTF8;
            byte[] byteArray = null;
            //將參數轉換為byte[]
            byteArray = reqEncoding.GetBytes(postData);
            try
            {
                //設定傳送的HTTP標頭
                myRequest = WebRequest.Create(posturl) as HttpWebRequest;
                //cookie
                CookieContainer cookieContainer = new CookieContainer();
                myRequest.CookieContainer = cookieContainer;
                myRequest.AllowAutoRedirect = true;
                myRequest.Method = "PUT";
                myRequest.ContentType = "application/json";
                // The length is the UTF-8 byte count, not the character count: the body {"a":"中"}
                // is 9 characters but 11 bytes, because the Chinese character takes 3 bytes.
                myRequest.ContentLength = byteArray.Length;
                // The Authorization and Cookie values are sent exactly as the caller passed them;
                // the new CookieContainer starts empty, so the raw Cookie header carries all the
                // cookies.
                myRequest.Headers.Add("Authorization", author);
                myRequest.Headers.Add("Cookie", cookie);

                reqStream = myRequest.GetRequestStream();
                //送出Request
                reqStream.Write(byteArray, 0, byteArray.Length);
                // The request stream is closed before GetResponse so that the body is complete
                // when the request is sent.
                reqStream.Close();

                //讀取Response
                try
                {
                    myResponse = (HttpWebResponse)myRequest.GetResponse();
                }
                catch (WebException e)
                {
                    // An HTTP error status such as 404 or 500 still arrives with a response, and
                    // its body is returned just like a success body. The exception is rethrown
                    // only when there is no response at all, for example when the connection
                    // fails.
                    myResponse = (HttpWebResponse)e.Response;
                    if (myResponse == null) throw;
                }

                //設定編碼方式
                resStream = myResponse.GetResponseStream();
                streamReader = new StreamReader(resStream, reqEncoding);
                //變數回傳內容
                string result = streamReader.ReadToEnd();

                return result;

            }
            catch (Exception e)
            {
                throw e;
            }
        }
        /// <summary>
        /// 访问https网站的POST方法
        /// </summary>
        public string PostHttps(string posturl, string postData, string author, string cookie)
        {
            // Follows the same steps as PutHttps: UTF-8 JSON body, caller-supplied Authorization
            // and Cookie headers, and error bodies returned as results. The only difference is
            // that the method string is "Post".
            ServicePointManager.Expect100Continue = true;
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
            Stream reqStream = null;
            Stream resStream = null;
            StreamReader streamReader = null;
            HttpWebResponse myResponse = null;
            HttpWebRequest myRequest = null;
            //轉換輸入參數的編碼
            Encoding reqEncoding = Encoding.UTF8;
            byte[] byteArray = null;
            //將參數轉換為byte[]
            byteArray = reqEncoding.GetBytes(postData);
            try
            {
                //設定傳送的HTTP標頭
                myRequest = WebRequest.Create(posturl) as HttpWebRequest;
                //cookie
                CookieContainer cookieContainer = new CookieContainer();
                myRequest.CookieContainer = cookieContainer;
                myRequest.AllowAutoRedirect = true;
                myRequest.Method = "Post";
                myRequest.ContentType = "application/json";
                myRequest.ContentLength = byteArray.Length;
                myRequest.Headers.Add("Authorization", author);
                myRequest.Headers.Add("Cookie", cookie);

                reqStream = myRequest.GetRequestStream();
                //送出Request
                reqStream.Write(byteArray, 0, byteArray.Length);
                reqStream.Close();

                //讀取Response
                try
                {
                    myResponse = (HttpWebResponse)myRequest.GetResponse();
                }
                catch (WebException e)
                {
                    myResponse = (HttpWebResponse)e.Response;
                    if (myResponse == null) throw;
                }

                //設定編碼方式
                resStream = myResponse.GetResponseStream();
                streamReader = new StreamReader(resStream, reqEncoding);
                //變數回傳內容
                string result = streamReader.ReadToEnd();

                return result;

            }
            catch (Exception e)
            {
                throw e;
            }
        }
        /// <summary>
        /// 访问http网站的GET方法
        /// </summary>
        public string HttpGet(string url, string author)
        {
            // Differs from the PUT and POST helpers in three ways: it stops waiting after 15
            // seconds, it does not follow redirects, and it returns null instead of throwing when
            // a failure produces no response.
            ServicePointManager.Expect100Continue = true;
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
            //必须这样设置  GetResponse引发异常是，Response被设置为null
            httpWebRequest.Method = "GET";
            httpWebRequest.ContentType = "application/json, text/plain, */*";
            httpWebRequest.Timeout = 15000;
            // With redirects turned off, a 3xx answer is read as the result itself; the request
            // does not move on to the new location.
            httpWebRequest.AllowAutoRedirect = false;
            // 把验证信息放入HEADER中
            httpWebRequest.Headers.Add("Authorization", author);

            HttpWebResponse httpWebResponse = null;
            string result = null;
            try
            {
                try
                {
                    httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                }
                catch (WebException e)
                {
                    // If the exception carries no response, httpWebResponse stays null, the read
                    // below is skipped, and the method returns null.
                    httpWebResponse = (HttpWebResponse)e.Response;
                }

                if (httpWebResponse != null)
                {
                    StreamReader streamReader = new StreamReader(httpWebResponse.GetResponseStream(), Encoding.UTF8);
                    result = streamReader.ReadToEnd();
                    streamReader.Close();
                }

            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                httpWebRequest = null;
                httpWebResponse = null;
            }

            return result;
        }
        /// <summary>
        /// 访问http网站的GET方法
        /// </summary>
        public static string httpGetNew(string url)
        {
            // Returns the body only for status 200. A different success code such as 204 gives
            // null. Any exception, including the WebException raised for 4xx and 5xx statuses,
            // comes back as its message text in place of a body, so callers cannot tell an error
            // from content by type.
            try
            {
                ServicePointManager.Expect100Continue = true;
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
                httpWebRequest.Method = "GET";
                httpWebRequest.Accept = "application/json";
                httpWebRequest.ContentType = "application/json";

                string result = null;
                HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                if (httpWebResponse.StatusCode == HttpStatusCode.OK)
                {
                    Stream stream = httpWebResponse.GetResponseStream();
                    StreamReader streamReader = new StreamReader(stream, Encoding.UTF8);
                    result = streamReader.ReadToEnd();
                    streamReader.Close();
                }
                httpWebResponse.Close();
                return result;
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }
        /// <summary>
        /// 上传大量文件
        /// </summary>
        public string PostFormData(MultipartFormDataContent postContent, string url, string author)
        {
            try
            {
                // Builds the boundary text from the current tick count in hex; for example, a tick
                // value of 255 gives "--ff".
                string boundary = string.Format("--{0}", DateTime.Now.Ticks.ToString("x"));
                postContent.Headers.Add("ContentType", "multipart/form-data, boundary=" + boundary);

                System.Net.Http.HttpClient httpClient = new System.Net.Http.HttpClient();
                httpClient.DefaultRequestHeaders.Add("Authorization", author);

                // Blocks on .Result, so the calling thread waits synchronously for the whole
                // upload and for the response text.
                var httpreponse = httpClient.PostAsync(url, postContent).Result;
                string result = httpreponse.Content.ReadAsStringAsync().Result;
                return result;
            }
            catch (Exception)
            {

                // Any failure is replaced by a new exception with the fixed message "异常", so the
                // original message and status do not reach the caller.
                throw new Exception("异常");
            }

        }

        /// <summary>
        /// Needs browse rights on sj_hjyy_jbzl; without them, the code and message set by
        /// AppCheckOperator are returned as they are. In list mode with a daid, it returns one
        /// archive's follow-ups from sj_hjyy_ycsfdj, newest sfrq first, numbered per sjid. In every
        /// other case it pages the view vw_hjyy_ycsfdj, keyed on daid and filtered by the
        /// conditions built below.
        /// </summary>
        public string ycsfdjSearch()
        {
            try
            {
                if (bLoginCzy.AppCheckOperator(currentOperator, "sj_hjyy_jbzl", "browse", ref strCode, ref strMsg))
                {
                    string fields = string.Empty;
                    string tableName = string.Empty;
                    string strOrder = "desc"; string strZdName = "cjrq";
                    DataSet ds = new DataSet();
                    if (!string.IsNullOrEmpty(requst["page"]))
                    {
                        _pageCurrent = System.Convert.ToInt32(requst["page"]);
                    }
                    if (!string.IsNullOrEmpty(requst["pageSize"]))
                    {
                        _pageSize = System.Convert.ToInt32(requst["pageSize"]);
                        // A pageSize below 1, such as 0, falls back to 1500 rows per page.
                        if (_pageSize < 1)
                        {
                            _pageSize = 1500;
                        }
                        // Sorting is read only when pageSize is also sent. Any sortOrder other
                        // than "asc" (in any letter case) becomes desc. A sortName containing
                        // anything other than letters, digits or underscores keeps the default
                        // column cjrq.
                        if (!string.IsNullOrEmpty(requst["sortOrder"]))
                        {
                            strOrder = string.Equals(requst["sortOrder"], "asc", StringComparison.OrdinalIgnoreCase) ? "asc" : "desc";
                            strZdName = IsSafeColumnName(requst["sortName"]) ? requst["sortName"] : strZdName;
                        }
                    }
                    if (_pageCurrent > 0)
                    {
                        // Rows are 1-based and inclusive: page 3 with pageSize 20 gives rows 41 to
                        // 60. When page is missing or 0, rowStart and rowEnd keep whatever values
                        // they already held.
                        rowStart = (_pageCurrent - 1) * _pageSize + 1;
                        rowEnd = _pageCurrent * _pageSize;
                    }
                    StringBuilder strBuilder = new StringBuilder();

                    if (!string.IsNullOrEmpty(requst["sfz_hm"]))
                    {
                        // The quotes are doubled because this fragment is placed inside a quoted
                        // SQL string; for the same reason EscapeNestedSqlLiteral turns each quote
                        // in the value into four.
                        strBuilder.Append(" and sfz_hm like ''%" + EscapeNestedSqlLiteral(requst["sfz_hm"]) + "%'' ");
                    }
                    if (!string.IsNullOrEmpty(requst["xm"]))
                    {
                        strBuilder.Append(" and xm like ''%" + EscapeNestedSqlLiteral(requst["xm"]) + "%''");
                    }

                    if (!string.IsNullOrEmpty(requst["jcjg"]))
                    {
                        // The value "正常" selects rows whose ycqk is null or empty. Any other
                        // non-empty jcjg value selects rows where ycqk has text.
                        if (requst["jcjg"] == "正常")
                        {
                            strBuilder.Append(" and isnull(ycqk ,'''')=''''");
                        }
                        else
                        {
                            strBuilder.Append(" and isnull(ycqk ,'''')!=''''");
                        }
                    }
                    if (!string.IsNullOrEmpty(requst["fwrq"]))
                    {
                        // The value is "start,end". A value with no comma sets only a lower bound,
                        // and ",end" sets only an upper bound.
                        string txkssj = requst["fwrq"].Split(',').Length == 0 ? "" : requst["fwrq"].Split(',')[0];
                        string txjssj = requst["fwrq"].Split(',').Length <= 1 ? "" : requst["fwrq"].Split(',')[1];
                        if (!string.IsNullOrEmpty(txkssj))
                        {
                            strBuilder.Append(" and fwrq>=''" + JGeneral.JString.GMTToLocal(txkssj).ToString("yyyy-MM-dd") + "''");
                        }
                        if (!string.IsNullOrEmpty(txjssj))
                        {
                            // The end day is moved forward one day and compared with <, so every
                            // time on the end day itself is included.
                            strBuilder.Append(" and fwrq<''" + JGeneral.JString.GMTToLocal(txjssj).AddDays(1).ToString("yyyy-MM-dd") + "''");
                        }
                    }
                    if (!string.IsNullOrEmpty(requst["txrq"]))
                    {
                        string txkssj = requst["txrq"].Split(',').Length == 0 ? "" : requst["txrq"].Split(',')[0];
                        string txjssj = requst["txrq"].Split(',').Length <= 1 ? "" : requst["txrq"].Split(',')[1];
                        if (!string.IsNullOrEmpty(txkssj))
                        {
                            strBuilder.Append(" and txrq>=''" + JGeneral.JString.GMTToLocal(txkssj).ToString("yyyy-MM-dd") + "''");
                        }
                        if (!string.IsNullOrEmpty(txjssj))
                        {
                            strBuilder.Append(" and txrq<''" + JGeneral.JString.GMTToLocal(txjssj).AddDays(1).ToString("yyyy-MM-dd") + "''");
                        }
                    }
                    // Every non-list search is limited to the operator's own unit (dwid).
                    strBuilder.Append(" and  dwid = ''" + currentOperator.dwid + "'' ");

                    //导航树
                    string szLx = requst["dqlx"];
                    // The district id is shortened by ShorDqid and then matched as a prefix. The
                    // dqlx value jtzz_dqid filters the column xzdz_dqid. The values "or" and "and"
                    // require a match on either column or on both. Any other dqlx adds no district
                    // condition.
                    string szDqid = EscapeNestedSqlLiteral(JGeneral.JString.ShorDqid(requst["dqid"]));
                    if (!string.IsNullOrEmpty(szDqid))
                    {
                        switch (szLx)
                        {
                            case "hkdz_dqid":
                                strBuilder.Append(" and hkdz_dqid like ''" + szDqid + "%''");
                                break;
                            case "jtzz_dqid":
                                strBuilder.Append(" and xzdz_dqid like ''" + szDqid + "%''");
                                break;
                            case "or":
                                strBuilder.Append(" and (xzdz_dqid like ''" + szDqid + "%'' or hkdz_dqid like ''" + szDqid + "%'')");
                                break;
                            case "and":
                                strBuilder.Append(" and (xzdz_dqid like ''" + szDqid + "%'' and hkdz_dqid like ''" + szDqid + "%'')");
                                break;
                        }
                    }

                    // The fwjg condition is added only when dqlx is sent.
                    if (string.IsNullOrEmpty(szLx))
                    {
                    }
                    else
                    {
                        //检索条件
                        if (!string.IsNullOrEmpty(requst["fwjg"])) strBuilder.Append("  and fwjg = ''" + EscapeNestedSqlLiteral(requst["fwjg"]) + "''  ");
                    }
                    string szMode = requst["type"] == null ? "" : requst["type"];
                    string szDaid = requst["daid"] == null ? "" : requst["daid"];
                    if (szMode == "list")
                    {
                        // In list mode without a daid, no query runs, and the still-empty DataSet
                        // is passed to DataSetToDataGrid.
                        if (!string.IsNullOrEmpty(szDaid))
                        {
                            strOrder = "desc";
                            strZdName = "sfrq";
                            fields = " row_number() over (PARTITION by sjid order by sfrq desc) as xh,  * ";
                            tableName = DbHelper._FN + ".dbo.sj_hjyy_ycsfdj  ";
                            // List mode ignores all the conditions built above, including the unit
                            // restriction, and filters only by daid.
                            ds = JDBGeneral.JImportData.JGetDataSet("sjid", tableName, fields, rowStart, rowEnd, strZdName, strOrder, " and daid=''" + EscapeNestedSqlLiteral(szDaid) + "''");
                            ds.Dispose();
                        }
                    }
                    else
                    {
                        fields = "  * ";
                        tableName = DbHelper._FN + ".dbo.vw_hjyy_ycsfdj  ";
                        ds = JDBGeneral.JImportData.JGetDataSet("daid", tableName, fields, rowStart, rowEnd, strZdName, strOrder, strBuilder.ToString());
                        ds.Dispose();
                    }
                    _json.Append(JGeneral.JString.DataSetToDataGrid(ds));
                    strCode = StatusCode._200;
                    strMsg = "数据获取成功";
                }
            }
            catch (Exception ex)
            {
                strMsg = JGeneral.JString.ReplaceAll(ex.Message);
            }
            // TrimEnd(',') removes any trailing commas from the accumulated JSON before it is
            // wrapped.
            return JGeneral.JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        public string ycsfdjSaveCallBack()
        {
            // A non-empty sjid means an edit and selects the matching permission through
            // boolToCzfs. A new record gets a generated sjid from the operator's unit. An edit
            // loads the stored record and overwrites it with the request fields.
            try
            {
                bool isNew = true;

                string szSjid = requst["sjid"];
                string szDaid = requst["daid"];
                string szGrid = requst["grid"];

                sj_hjyy_ycsfdj thisModel = new sj_hjyy_ycsfdj();
                if (!string.IsNullOrEmpty(szSjid))
                {
                    isNew = false;
                }

                ArrayList updateSql = new ArrayList();

                string strCzfs = JString.boolToCzfs(isNew);
                if (bLoginCzy.AppCheckOperator(currentOperator, "sj_hjyy_jbzl", strCzfs, ref strCode, ref strMsg))
                {
                    thisModel.yhid = currentOperator.yhid;
                    thisModel.daid = szDaid;
                    thisModel.grid = szGrid;

                    if (isNew)
                    {
                        thisModel.sjid = JImportData.GetTableid(currentOperator.dwid);
                        ycsfdjWriteModel(thisModel);
                        updateSql.Add(bSjhjyyycsfdj.AddSql(thisModel));
                    }
                    else
                    {
                        thisModel = bSjhjyyycsfdj.GetModel(currentOperator.yhid, thisModel.daid, thisModel.grid, szSjid);
                        ycsfdjWriteModel(thisModel);
                        updateSql.Add(bSjhjyyycsfdj.UpdateSql(thisModel));
                    }
                    // Validation runs after the SQL has been queued but before anything executes,
                    // so any validation message stops the save. If the rights check failed, strMsg
                    // keeps the message AppCheckOperator set.
                    strMsg = ycsfdjSaveVal(isNew, thisModel);
                    if (string.IsNullOrEmpty(strMsg))
                    {
                        // The queued statement runs only when validation returned an empty string.
                        DbHelper.ExecuteSqlTran(updateSql);
                        strCode = StatusCode._200;
                        strMsg = "数据提交成功";
                        _json.Append(JGeneral.JsonHelper.SerializeObject(thisModel));
                    }
                }
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message);
            }
            return JGeneral.JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// Gathers every failed check into one string, messages joined with no separator; an empty
        /// result means the model is valid.
        /// </summary>
        string ycsfdjSaveVal(bool isNew, sj_hjyy_ycsfdj model)
        {
            StringBuilder erro = new StringBuilder();
            if (string.IsNullOrEmpty(model.sfjg))
            {
                erro.Append("随访结果不能为空!");
            }
            if (string.IsNullOrEmpty(model.sfrq.ToString()))
            {
                erro.Append("随访日期不能为空!");
            }
            if (string.IsNullOrEmpty(model.sflr))
            {
                erro.Append("随访内容不能为空!");
            }
            if (string.IsNullOrEmpty(model.sfysid))
            {
                erro.Append("随饭医生不能为空!");
            }
            if (string.IsNullOrEmpty(model.sfdwid))
            {
                erro.Append("随访单位不能为空!");
            }
            // The follow-up date must be strictly earlier than now; an sfrq equal to or later than
            // DateTime.Now is rejected.
            if (DateTime.Compare(DateTime.Now, model.sfrq) <= 0)
            {
                erro.Append("随访日期不能大于当前日期!");
            }
            if (!isNew)
            {
                // For edits, the record is re-read from storage. The operator must manage the
                // record's unit (checkGxdw) and must be the doctor who entered it (stored sfysid
                // equal to ryid).
                sj_hjyy_ycsfdj oldModel = bSjhjyyycsfdj.GetModel(currentOperator.yhid, model.daid, model.grid, model.sjid);
                //非本单位数据不能修改
                if (!bLoginCzy.checkGxdw(currentOperator, oldModel.dwid))
                {
                    erro.Append("非本单位(辖区单位)数据不能修改");
                }
                if (oldModel.sfysid != currentOperator.ryid)
                {
                    erro.Append("非随访医生录入数据不能修改");
                }
            }
            return erro.ToString();
        }
        public sj_hjyy_ycsfdj ycsfdjWriteModel(sj_hjyy_ycsfdj _ycsfdj)
        {
            // Each field is overwritten only when its key is in the request. A key that is present
            // but empty sets the field to an empty string, while an absent key keeps the current
            // value.
            _ycsfdj.jclx = requst["jclx"] == null ? _ycsfdj.jclx : System.Convert.ToString(requst["jclx"]);
            _ycsfdj.dybid = requst["dybid"] == null ? _ycsfdj.dybid : System.Convert.ToString(requst["dybid"]);
            _ycsfdj.dyb = requst["dyb"] == null ? _ycsfdj.dyb : System.Convert.ToString(requst["dyb"]);
            _ycsfdj.sfjg = requst["sfjg"] == null ? _ycsfdj.sfjg : System.Convert.ToString(requst["sfjg"]);
            _ycsfdj.sflr = requst["sflr"] == null ? _ycsfdj.sflr : System.Convert.ToString(requst["sflr"]);
            _ycsfdj.sfrq = requst["sfrq"] == null ? _ycsfdj.sfrq : JGeneral.JString.GMTToLocal(requst["sfrq"]);
            _ycsfdj.sfdwid = requst["sfdwid"] == null ? _ycsfdj.sfdwid : System.Convert.ToString(requst["sfdwid"]);
            // A model with no unit name yet, such as a new one, takes the operator's unit name
            // whatever sfdwid says. A model that already has a name gets it looked up again from
            // sfdwid.
            _ycsfdj.sfdwmc = string.IsNullOrEmpty(_ycsfdj.sfdwmc) ? currentOperator.dwmc : bDmxtgldwdm.GetModel(currentOperator.yhid, _ycsfdj.sfdwid).mc;
            // A present but empty sfysid clears the id and keeps the old doctor name. An absent
            // sfysid makes the current operator the follow-up doctor.
            if (requst["sfysid"] != null)
            {
                _ycsfdj.sfysid = requst["sfysid"];
                _ycsfdj.sfys = string.IsNullOrEmpty(requst["sfysid"]) ? _ycsfdj.sfys : bDmxtgldwrydm.GetModel(currentOperator.yhid, requst["sfysid"]).xm;
            }
            else
            {
                _ycsfdj.sfysid = currentOperator.ryid;
                _ycsfdj.sfys = currentOperator.xm;
            }
            // Every save resets zt to 0, which ycsfdjDelete sets to 1, and stamps the record with
            // the operator's unit.
            _ycsfdj.zt = 0;
            _ycsfdj.dwid = currentOperator.dwid;
            _ycsfdj.last_modified = System.DateTime.Now;
            _ycsfdj.jxsf = requst["jxsf"] == null ? _ycsfdj.jxsf : System.Convert.ToString(requst["jxsf"]);
            return _ycsfdj;
        }

        /// <summary>
        /// Marks the record deleted by setting zt to 1 and writing an update; nothing is physically
        /// removed. When no record is found, the not-found message is returned without any rights
        /// check.
        /// </summary>
        public string ycsfdjDelete()
        {
            ArrayList _SQLList = new ArrayList();
            sj_hjyy_ycsfdj _model = bSjhjyyycsfdj.GetModel(currentOperator.yhid, requst["daid"], requst["grid"], requst["sjid"]);
            if (_model != null)
            {
                if (bLoginCzy.AppCheckOperator(currentOperator, "sj_hjyy_jbzl", "delete", ref strCode, ref strMsg))
                {
                    // Deletion requires an exact unit match. Edits instead accept any unit that
                    // checkGxdw allows.
                    if (_model.dwid != currentOperator.dwid)
                    {
                        strMsg = "非本单位数据不能删除";
                    }
                    // The update runs only when no message has been set, so a unit mismatch blocks
                    // it.
                    if (string.IsNullOrEmpty(strMsg))
                    {
                        _model.zt = 1;
                        _SQLList.Add(bSjhjyyycsfdj.UpdateSql(_model));
                        DbHelper.ExecuteSqlTran(_SQLList);
                        strCode = StatusCode._200;
                        strMsg = "数据删除成功";
                    }
                }
            }
            else
            {
                strMsg = "没有找到对应的随访登记记录";
            }
            return JGeneral.JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// Returns the stored record as JSON. When none matches, it returns a blank form preset
        /// with the current time, the operator's person id and the operator's unit.
        /// </summary>
        public string ycsfdjRead()
        {
            try
            {
                JObject jo = new JObject();
                sj_hjyy_ycsfdj _model = bSjhjyyycsfdj.GetModel(currentOperator.yhid, requst["daid"], requst["grid"], requst["sjid"]);
                if (_model != null)
                {
                    jo = JObject.Parse(JGeneral.JsonHelper.SerializeObject(_model));
                }
                else
                {
                    jo.Add("sfrq", System.DateTime.Now);
                    jo.Add("sfysid", currentOperator.ryid);
                    jo.Add("sfdwid", currentOperator.dwid);
                }
                if (string.IsNullOrEmpty(strMsg))
                {
                    strCode = StatusCode._200;
                    strMsg = "数据读取成功";
                    _json.Append(JGeneral.JsonHelper.SerializeObject(jo));
                }
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message);
            }
            return JGeneral.JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// 创建统计搜索条件
        /// </summary>
        /// <returns>strWhere</returns>
        private string GtbHqbjBuildStrWhere()
        {
            // Builds a WHERE fragment in which every condition starts with "and". Here the quotes
            // are single, unlike the nested fragments in ycsfdjSearch. The year defaults to the
            // current year.
            string bblx = requst["bblx"]; //表类型： 年（nbb），月（ybb），季（jbb）

            string tjnf = System.DateTime.Now.Year.ToString(); //统计年份
            if (!string.IsNullOrEmpty(requst["tjnf"])) tjnf = requst["tjnf"];
            string tjyf = requst["tjyf"];  //统计月份
            string tjjd = requst["tjjd"];  //统计季度
            string tjhj = requst["tjhj"];  //户籍类型
            string hkxz = requst["hkxz"];  //户口性质
            string tjfs = requst["tjfs"];  //统计方式

            string strWhere = string.Empty;
            strWhere += "and hklb='" + EscapeSqlLiteral(tjhj) + "'";
            strWhere += "and jzfl='" + EscapeSqlLiteral(hkxz) + "'";
            strWhere += " and cxfl='" + EscapeSqlLiteral(tjfs) + "' and dl='" + EscapeSqlLiteral(bblx) + "'  ";

            if (bblx == "nbb") //年报
            {
                strWhere += " and nf='" + EscapeSqlLiteral(tjnf) + "'";
            }
            else if (bblx == "ybb") //月报
            {
                strWhere += " and nf='" + EscapeSqlLiteral(tjnf) + "' and jd='" + EscapeSqlLiteral(tjyf) + "'";
            }
            else if (bblx == "jbb") //季度
            {
                strWhere += " and nf='" + EscapeSqlLiteral(tjnf) + "' and jd='" + EscapeSqlLiteral(tjjd) + "'";
            }

            //表登记单位
            if (!string.IsNullOrEmpty(requst["tbdwid"]))
            {
                strWhere += " and dwid='" + EscapeSqlLiteral(requst["tbdwid"]) + "'";
            }
            //表登记人
            if (!string.IsNullOrEmpty(requst["tbysid"]))
            {
                //根据医生id查询出医生姓名
                string tbr = bDmxtgldwrydm.GetModel(currentOperator.yhid, requst["tbysid"]).xm;
                strWhere += " and tbr='" + EscapeSqlLiteral(tbr) + "'";
            }

            //表登记时间
            if (!string.IsNullOrEmpty(requst["tbrq"]))
            {
                string txkssj = requst["tbrq"].Split(',').Length == 0 ? "" : requst["tbrq"].Split(',')[0];
                string txjssj = requst["tbrq"].Split(',').Length <= 1 ? "" : requst["tbrq"].Split(',')[1];
                if (!string.IsNullOrEmpty(txkssj))
                {
                    strWhere += " and bcrq>='" + JString.GMTToLocal(txkssj).ToString("yyyy-MM-dd") + "'";
                }
                if (!string.IsNullOrEmpty(txjssj))
                {
                    strWhere += " and bcrq<'" + JString.GMTToLocal(txjssj).AddDays(1).ToString("yyyy-MM-dd") + "'";
                }
            }

            // The district id is normalized by GetDqid and, if a district record exists, replaced
            // by that record's dqid. The prefix filter is added only when the request sent a dqid.
            string dqid = bDmxtglxzdq.GetDqid(requst["dqid"]);
            AdminDistrict dqfhModel = bDmxtglxzdq.GetModel(currentOperator.yhid, dqid);
            if (dqfhModel != null)
            {
                dqid = dqfhModel.dqid;
            }
            if (!string.IsNullOrEmpty(requst["dqid"]))
            {
                strWhere += " and dqid like '" + EscapeSqlLiteral(dqid) + "%'";
            }
            return strWhere;
        }

        /// <summary>
        /// data is a JSON array of table rows. Each unlocked row is stamped with the update time
        /// and operator name and then queued. A single locked row sets a message, and that message
        /// stops the transaction, so no row is saved at all.
        /// </summary>
        public string updateHqbjGtbSingle()
        {
            try
            {
                string szData = requst["data"];
                ArrayList SQLList = new ArrayList();

                //title表格一行一行进行获取，
                List<NationalTableRecord> entityList = JsonHelper.DeserializeJsonToList<NationalTableRecord>(szData);
                foreach (NationalTableRecord thisModel in entityList)
                {
                    if (!thisModel.sd) //true是锁定，false是未锁定
                    {
                        thisModel.gxrq = System.DateTime.Now; //更新时间
                        thisModel.gxczyxm = currentOperator.xm; //更新人
                        thisModel.last_modified = System.DateTime.Now;

                        //使用该方法，可以将表格中无数据的字段上传到数据库中
                        SQLList.Add(bSjgtbhqbj.InsertUpdateSqlForValue(thisModel));
                    }
                    else
                    {
                        strMsg = "已锁定数据不能修改!";
                    }
                }

                if (string.IsNullOrEmpty(strMsg))
                {
                    DbHelper.ExecuteSqlTran(SQLList);
                    strMsg = "数据保存成功";
                    strCode = StatusCode._200;
                }
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message);
            }
            return JGeneral.JString.CallBackCode(strCode, strMsg, "data", _json.ToString());
        }

        /// <summary>
        /// Turns each quote into four, so O'Neil becomes O''''Neil. Once the outer literal is
        /// unquoted, this becomes O''Neil, which is a literal quote inside the inner string. A null
        /// value is returned as null.
        /// </summary>
        private static string EscapeNestedSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''''");
        }

        /// <summary>
        /// Returns true only for a non-empty string made of letters, digits or underscores: "cjrq"
        /// passes, and "cjrq desc" fails because of the space. char.IsLetterOrDigit also accepts
        /// non-Latin letters, such as Chinese characters.
        /// </summary>
        private static bool IsSafeColumnName(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }
            foreach (char c in value)
            {
                if (!(char.IsLetterOrDigit(c) || c == '_'))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
