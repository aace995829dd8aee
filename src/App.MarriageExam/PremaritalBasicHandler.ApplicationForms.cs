/*
 * Issues and prints premarital-exam and preconception application forms for a couple, and returns
 * one exam report. InitApplication, SaveApplication and PrintApplication share one shape. Each
 * looks up the latest active history record per partner: the male side in sj_hjyy_bsxwn by n_grid,
 * the female side in sj_hjyy_bsxwv by grid. A type code picks the template labels, and each side
 * then runs on its own through template lookup, a business-logic call, an optional group number
 * and an append to a JSON array. The outcome is written to the shared strCode, strMsg and _json
 * fields, which CallBackCode wraps into the response string.
 */
using System;
using System.Web;
using JDBGeneral;

namespace App.MarriageExam
{
  public partial class PremaritalBasicHandler : AppInterFace.BzInterFace
  {
    // 孕检保孕通-申请单
    public string InitApplication()
    {
      // Collects one JSON object for each side whose form is produced, so a couple can yield zero,
      // one or two entries.
      Newtonsoft.Json.Linq.JArray data = new Newtonsoft.Json.Linq.JArray();
      try
      {
        // Only "hjSqd" and "yySqd" are recognised; any other value leaves the labels empty and
        // falls through to the final not-found message.
        string sqlx = requst["sqlx"];// 申请单类型
        string daid = requst["daid"];
        string grid = requst["grid"];
        string n_grid = requst["n_grid"];
        String tabName = string.Empty;
        string tabMxName = string.Empty;
        string djlxz = string.Empty;
        string djlxn = string.Empty;

        // 获取此人婚检信息
        DataModels.PremaritalBasicRecord jbzl = BusinessLogic.bSjhjyyjbzl.GetModel(currentOperator.yhid, requst["daid"]);
        // Four lookups, one per side and exam kind, each taking the top row with zt=0. A null
        // result is read below as the partner having no history record for that exam kind.
        object fysjidf = DbHelper.GetSingle("select  top 1  sjid from " + DbHelper._FN + ".dbo.sj_hjyy_bsxwv where zt=0 and grid='" + EscapeSqlLiteral(grid) + "' and jclx='婚检' ");
        object fysjidfy = DbHelper.GetSingle("select  top 1  sjid from " + DbHelper._FN + ".dbo.sj_hjyy_bsxwv where zt=0 and grid='" + EscapeSqlLiteral(grid) + "' and jclx='孕优' ");
        object fysjidm = DbHelper.GetSingle("select  top 1  sjid from " + DbHelper._FN + ".dbo.sj_hjyy_bsxwn where zt=0 and n_grid='" + EscapeSqlLiteral(n_grid) + "' and jclx='婚检' ");
        object fysjidmy = DbHelper.GetSingle("select  top 1  sjid from " + DbHelper._FN + ".dbo.sj_hjyy_bsxwn where zt=0 and n_grid='" + EscapeSqlLiteral(n_grid) + "' and jclx='孕优' ");


        // Both cases set the same two table names; only the male and female template labels
        // differ. Male forms use tabName and female forms use tabMxName, matching the tables
        // queried above.
        if (sqlx == "hjSqd")
        {
          tabName = "sj_hjyy_bsxwn";
          tabMxName = "sj_hjyy_bsxwv";
          djlxz = "婚检申请单-男";
          djlxn = "婚检申请单-女";
        }
        else if (sqlx == "yySqd")
        {
          tabName = "sj_hjyy_bsxwn";
          tabMxName = "sj_hjyy_bsxwv";
          djlxz = "孕前优生-男";
          djlxn = "孕前优生-女";
        }
        // The male and female blocks run one after another with no early exit. Each has its own
        // success or failure message, and whichever block runs last leaves its message in strMsg.
        if (jbzl != null && sqlx == "hjSqd")
        {
          // 开具男方
          if (fysjidm == null)
          {
            // If the female block succeeds, this text is replaced by the female success message,
            // so a missing male record is not visible in the final message.
            strMsg = "男方还未录入婚检病史基础信息，不能开单!";
          }
          else
          {
            // 申请单模板
            System.Collections.Generic.List<DataModels.dm_xtgl_fybj_sqd> sqdMo = BusinessLogic.bDmxtglfybjsqd.GetModelFilter(currentOperator.yhid, " and dwid='" + currentOperator.dwid + "' and zt=0 and mkid='202' and bz='" + djlxz + "'");
            // The template is filtered on the operator's dwid, zt=0, mkid '202' and a bz equal to
            // the male label; only the first match is passed on.
            if (sqdMo.Count > 0)
            {
              // A non-empty sqdlx request value replaces the label passed to SqdInit, but the
              // template lookup above still uses the default label.
              string dylx = string.IsNullOrEmpty(requst["sqdlx"]) ? djlxz : requst["sqdlx"];
              // 需提交主项ID
              // 申报单流水号
              Newtonsoft.Json.Linq.JObject ssqdj = BusinessLogic.bSjfybjsqd.SqdInit(currentOperator, dylx, n_grid, jbzl.daid, tabName, fysjidm.ToString(), jbzl.cjrq, "202", sqdMo[0]);
              // 是否集团
              if (BusinessLogic.bDmxtglxtszlocal.getDqz(currentOperator.yhid, currentOperator.dwid, "202002") == "True")
              {
                // The flag is compared with the exact string "True", so any other casing counts as
                // off. If the returned object has no sqdh, ToString throws and the catch below
                // returns code 400.
                ssqdj.Add("groupNumber", BusinessLogic.bSjfybjsqdmx.groupNumberLoad(jbzl.yhid, jbzl.dwid, ssqdj["sqdh"].ToString()));
              }
              // Failure branches in this method do not touch strCode. For example, male success
              // followed by a missing female record ends with code 200, the female missing-record
              // message and one entry in data.
              strCode = JGeneral.StatusCode._200;
              strMsg = "男方婚检申请单提交成功";
              // Serializing and reparsing adds a copy built from the JSON text, not the ssqdj
              // instance itself.
              data.Add(Newtonsoft.Json.JsonConvert.DeserializeObject(Newtonsoft.Json.JsonConvert.SerializeObject(ssqdj)));
            }
            else
            {
              strMsg = "未找到设置的男方婚检申请单模板";
            }
          }

          // 开具女方
          if (fysjidf == null)
          {
            // Because this block runs after the male block, a missing female record here
            // overwrites any male success message, even though the male entry stays in data.
            strMsg = "女方还未录入婚检病史基础信息，不能开单!";
          }
          else
          {
            // 申请单模板
            System.Collections.Generic.List<DataModels.dm_xtgl_fybj_sqd> sqdMo = BusinessLogic.bDmxtglfybjsqd.GetModelFilter(currentOperator.yhid, " and dwid='" + currentOperator.dwid + "' and zt=0 and mkid='202' and bz='" + djlxn + "'");
            if (sqdMo.Count > 0)
            {
              string dylx = string.IsNullOrEmpty(requst["sqdlx"]) ? djlxn : requst["sqdlx"];
              // 需提交主项ID
              Newtonsoft.Json.Linq.JObject ssqdjf = BusinessLogic.bSjfybjsqd.SqdInit(currentOperator, dylx, grid, jbzl.daid, tabMxName, fysjidf.ToString(), jbzl.cjrq, "202", sqdMo[0]);
              if (BusinessLogic.bDmxtglxtszlocal.getDqz(currentOperator.yhid, currentOperator.dwid, "202002") == "True")
              {
                ssqdjf.Add("groupNumber", BusinessLogic.bSjfybjsqdmx.groupNumberLoad(jbzl.yhid, jbzl.dwid, ssqdjf["sqdh"].ToString()));
              }
              strCode = JGeneral.StatusCode._200;
              strMsg = "女方婚检申请单数据提交成功";
              data.Add(Newtonsoft.Json.JsonConvert.DeserializeObject(Newtonsoft.Json.JsonConvert.SerializeObject(ssqdjf)));
            }
            else
            {
              strMsg = "未找到设置的女方婚检申请单模板";
            }
          }
        }
        else if (jbzl != null && sqlx == "yySqd")
        {

          // 开具男方
          if (fysjidmy == null)
          {
            // Same flow as the premarital branch, but it checks the 孕优 records fysjidmy and
            // fysjidfy and uses the preconception labels.
            strMsg = "男方还未录入孕优病史基础信息，不能开单!";
          }
          else
          {
            // 申请单模板
            System.Collections.Generic.List<DataModels.dm_xtgl_fybj_sqd> sqdMo = BusinessLogic.bDmxtglfybjsqd.GetModelFilter(currentOperator.yhid, " and dwid='" + currentOperator.dwid + "' and zt=0 and mkid='202' and bz='" + djlxz + "'");
            if (sqdMo.Count > 0)
            {
              string dylx = string.IsNullOrEmpty(requst["sqdlx"]) ? djlxz : requst["sqdlx"];
              // 需提交主项ID
              // 申报单流水号
              Newtonsoft.Json.Linq.JObject ssqdj = BusinessLogic.bSjfybjsqd.SqdInit(currentOperator, dylx, n_grid, jbzl.daid, tabName, fysjidmy.ToString(), jbzl.cjrq, "202", sqdMo[0]);
              // 是否集团
              if (BusinessLogic.bDmxtglxtszlocal.getDqz(currentOperator.yhid, currentOperator.dwid, "202002") == "True")
              {
                ssqdj.Add("groupNumber", BusinessLogic.bSjfybjsqdmx.groupNumberLoad(jbzl.yhid, jbzl.dwid, ssqdj["sqdh"].ToString()));
              }
              strCode = JGeneral.StatusCode._200;
              strMsg = "男方孕优申请单提交成功";
              data.Add(Newtonsoft.Json.JsonConvert.DeserializeObject(Newtonsoft.Json.JsonConvert.SerializeObject(ssqdj)));
            }
            else
            {
              strMsg = "未找到设置的男方孕优申请单模板";
            }
          }

          // 开具女方
          if (fysjidfy == null)
          {
            // As on the premarital side, this message replaces the male outcome message while any
            // male entry already in data is kept.
            strMsg = "女方还未录入孕优病史基础信息，不能开单!";
          }
          else
          {
            // 申请单模板
            System.Collections.Generic.List<DataModels.dm_xtgl_fybj_sqd> sqdMo = BusinessLogic.bDmxtglfybjsqd.GetModelFilter(currentOperator.yhid, " and dwid='" + currentOperator.dwid + "' and zt=0 and mkid='202' and bz='" + djlxn + "'");
            if (sqdMo.Count > 0)
            {
              string dylx = string.IsNullOrEmpty(requst["sqdlx"]) ? djlxn : requst["sqdlx"];
              // 需提交主项ID
              Newtonsoft.Json.Linq.JObject ssqdjf = BusinessLogic.bSjfybjsqd.SqdInit(currentOperator, dylx, grid, jbzl.daid, tabMxName, fysjidfy.ToString(), jbzl.cjrq, "202", sqdMo[0]);
              if (BusinessLogic.bDmxtglxtszlocal.getDqz(currentOperator.yhid, currentOperator.dwid, "202002") == "True")
              {
                ssqdjf.Add("groupNumber", BusinessLogic.bSjfybjsqdmx.groupNumberLoad(jbzl.yhid, jbzl.dwid, ssqdjf["sqdh"].ToString()));
              }
              strCode = JGeneral.StatusCode._200;
              strMsg = "女方孕优申请单数据提交成功";
              data.Add(Newtonsoft.Json.JsonConvert.DeserializeObject(Newtonsoft.Json.JsonConvert.SerializeObject(ssqdjf)));
            }
            else
            {
              strMsg = "未找到设置的女方孕优申请单模板";
            }
          }
        }
        else
        {
          // Reached when no basic record is found for daid or the type code is not recognised;
          // data stays empty, so "[]" is appended below.
          strMsg = "未找到对应的数据";
        }
        // Nothing is appended when an exception is thrown first, so on failure the response
        // carries only the code and message in addition to whatever _json already held.
        _json.Append(JGeneral.JsonHelper.SerializeObject(data));
      }
      catch (Exception err)
      {
        // Any exception, including the ones from missing sqdh, sets code 400 and returns the
        // exception message; any entries already built are dropped.
        strCode = JGeneral.StatusCode._400;
        strMsg = err.Message;
      }

      // TrimEnd removes trailing commas from the accumulated JSON before it is wrapped under the
      // "data" key.
      return JGeneral.JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
    }

    /// <summary>
    /// Persists forms submitted by the client. sqdData is read as an array of objects, each with a
    /// grid and an mxList of detail rows, and every object is routed to the male or female save by
    /// matching its grid.
    /// </summary>
    public string SaveApplication()
    {
      Newtonsoft.Json.Linq.JArray data = new Newtonsoft.Json.Linq.JArray();
      try
      {
        string sqlx = requst["sqlx"];// 申请单类型
        string daid = requst["daid"];
        string grid = requst["grid"];
        string n_grid = requst["n_grid"];
        String tabName = string.Empty;
        String tabMxName = string.Empty;
        string djlxz = string.Empty;
        string djlxn = string.Empty;
        // Same four lookups as InitApplication; here they run before the basic record is fetched,
        // which has no effect on the result.
        object fysjidf = DbHelper.GetSingle("select  top 1  sjid from " + DbHelper._FN + ".dbo.sj_hjyy_bsxwv where zt=0 and grid='" + EscapeSqlLiteral(grid) + "' and jclx='婚检' ");
        object fysjidfy = DbHelper.GetSingle("select  top 1  sjid from " + DbHelper._FN + ".dbo.sj_hjyy_bsxwv where zt=0 and grid='" + EscapeSqlLiteral(grid) + "' and jclx='孕优' ");
        object fysjidm = DbHelper.GetSingle("select  top 1  sjid from " + DbHelper._FN + ".dbo.sj_hjyy_bsxwn where zt=0 and n_grid='" + EscapeSqlLiteral(n_grid) + "' and jclx='婚检' ");
        object fysjidmy = DbHelper.GetSingle("select  top 1  sjid from " + DbHelper._FN + ".dbo.sj_hjyy_bsxwn where zt=0 and n_grid='" + EscapeSqlLiteral(n_grid) + "' and jclx='孕优' ");
        // 获取此人婚检信息
        DataModels.PremaritalBasicRecord jbzl = BusinessLogic.bSjhjyyjbzl.GetModel(currentOperator.yhid, requst["daid"]);
        // Same label mapping as InitApplication.
        if (sqlx == "hjSqd")
        {
          tabName = "sj_hjyy_bsxwn";
          tabMxName = "sj_hjyy_bsxwv";
          djlxz = "婚检申请单-男";
          djlxn = "婚检申请单-女";
        }
        else if (sqlx == "yySqd")
        {
          tabName = "sj_hjyy_bsxwn";
          tabMxName = "sj_hjyy_bsxwv";
          djlxz = "孕前优生-男";
          djlxn = "孕前优生-女";
        }
        if (jbzl != null && sqlx == "hjSqd")
        {
          // sqdData must be a JSON array; a missing or malformed value throws, and the catch turns
          // it into code 400.
          Newtonsoft.Json.Linq.JArray yljSqdobj = Newtonsoft.Json.Linq.JArray.Parse(requst["sqdData"]);
          // Each element must be a JSON object, or the cast in the foreach throws. Elements are
          // saved in array order, and a grid that appears twice is saved twice.
          foreach (Newtonsoft.Json.Linq.JObject Czsqdobj in yljSqdobj)
          {
            // mxList is required on every element, even ones that match neither partner; a missing
            // key makes ToString throw on null.
            Newtonsoft.Json.Linq.JArray ysqdMxobj = Newtonsoft.Json.Linq.JArray.Parse(Czsqdobj["mxList"].ToString());
            // An element whose grid matches neither n_grid nor grid is skipped silently.
            if (Czsqdobj["grid"].ToString() == n_grid)
            {
              // 申请单模板
              System.Collections.Generic.List<DataModels.dm_xtgl_fybj_sqd> sqdMo = BusinessLogic.bDmxtglfybjsqd.GetModelFilter(currentOperator.yhid, " and dwid='" + currentOperator.dwid + "' and zt=0 and mkid='202' and bz='" + djlxz + "'");
              // The record check comes before the template check, so with no male record the
              // template result is ignored. The template query still runs because it comes first.
              if (fysjidm == null)
              {
                strMsg = "男方还未录入婚检病史基础信息，不能开单!";
              }
              else if (sqdMo.Count > 0)
              {
                string dylx = string.IsNullOrEmpty(requst["sqdlx"]) ? djlxz : requst["sqdlx"];
                // 需提交主项ID
                Newtonsoft.Json.Linq.JObject ssqdj = BusinessLogic.bSjfybjsqd.SqdSave(currentOperator, dylx, n_grid, jbzl.daid, tabName, fysjidm.ToString(), jbzl.cjrq, "202", sqdMo[0], ysqdMxobj);
                // 是否集团
                if (BusinessLogic.bDmxtglxtszlocal.getDqz(currentOperator.yhid, currentOperator.dwid, "202002") == "True")
                {
                  ssqdj.Add("groupNumber", BusinessLogic.bSjfybjsqdmx.groupNumberLoad(jbzl.yhid, jbzl.dwid, ssqdj["sqdh"].ToString()));
                }
                strCode = JGeneral.StatusCode._200;
                strMsg = "男方婚检申请单数据提交成功";
                data.Add(Newtonsoft.Json.JsonConvert.DeserializeObject(Newtonsoft.Json.JsonConvert.SerializeObject(ssqdj)));
              }
              else
              {
                strMsg = "未找到设置的男方婚检申请单模板";
              }
            }
            // This is a separate if, not else-if, so an element whose grid equals both n_grid and
            // grid is saved for both sides.
            if (Czsqdobj["grid"].ToString() == grid)
            {
              // 申请单模板
              System.Collections.Generic.List<DataModels.dm_xtgl_fybj_sqd> sqdMo = BusinessLogic.bDmxtglfybjsqd.GetModelFilter(currentOperator.yhid, " and dwid='" + currentOperator.dwid + "' and zt=0 and mkid='202' and bz='" + djlxn + "'");
              if (fysjidf == null)
              {
                strMsg = "女方还未录入婚检病史基础信息，不能开单!";
              }
              else if (sqdMo.Count > 0)
              {
                string dylx = string.IsNullOrEmpty(requst["sqdlx"]) ? djlxn : requst["sqdlx"];
                // 需提交主项ID
                Newtonsoft.Json.Linq.JObject ssqdjf = BusinessLogic.bSjfybjsqd.SqdSave(currentOperator, dylx, grid, jbzl.daid, tabMxName, fysjidf.ToString(), jbzl.cjrq, "202", sqdMo[0], ysqdMxobj);
                if (BusinessLogic.bDmxtglxtszlocal.getDqz(currentOperator.yhid, currentOperator.dwid, "202002") == "True")
                {
                  ssqdjf.Add("groupNumber", BusinessLogic.bSjfybjsqdmx.groupNumberLoad(jbzl.yhid, jbzl.dwid, ssqdjf["sqdh"].ToString()));
                }
                strCode = JGeneral.StatusCode._200;
                strMsg = "女方婚检申请单数据提交成功";
                data.Add(Newtonsoft.Json.JsonConvert.DeserializeObject(Newtonsoft.Json.JsonConvert.SerializeObject(ssqdjf)));
              }
              else
              {
                strMsg = "未找到设置女方的婚检申请单模板";
              }
            }
          }
        }
        else if (jbzl != null && sqlx == "yySqd")
        {
          Newtonsoft.Json.Linq.JArray yljSqdobj = Newtonsoft.Json.Linq.JArray.Parse(requst["sqdData"]);
          foreach (Newtonsoft.Json.Linq.JObject Czsqdobj in yljSqdobj)
          {
            Newtonsoft.Json.Linq.JArray ysqdMxobj = Newtonsoft.Json.Linq.JArray.Parse(Czsqdobj["mxList"].ToString());
            // Preconception branch: same routing by grid, using the 孕优 record ids fysjidmy and
            // fysjidfy.
            if (Czsqdobj["grid"].ToString() == n_grid)
            {
              // 申请单模板
              System.Collections.Generic.List<DataModels.dm_xtgl_fybj_sqd> sqdMo = BusinessLogic.bDmxtglfybjsqd.GetModelFilter(currentOperator.yhid, " and dwid='" + currentOperator.dwid + "' and zt=0 and mkid='202' and bz='" + djlxz + "'");
              if (fysjidmy == null)
              {
                strMsg = "男方还未录入孕优病史基础信息，不能开单!";
              }
              else if (sqdMo.Count > 0)
              {
                string dylx = string.IsNullOrEmpty(requst["sqdlx"]) ? djlxz : requst["sqdlx"];
                // 需提交主项ID
                Newtonsoft.Json.Linq.JObject ssqdj = BusinessLogic.bSjfybjsqd.SqdSave(currentOperator, dylx, n_grid, jbzl.daid, tabName, fysjidmy.ToString(), jbzl.cjrq, "202", sqdMo[0], ysqdMxobj);
                // 是否集团
                if (BusinessLogic.bDmxtglxtszlocal.getDqz(currentOperator.yhid, currentOperator.dwid, "202002") == "True")
                {
                  ssqdj.Add("groupNumber", BusinessLogic.bSjfybjsqdmx.groupNumberLoad(jbzl.yhid, jbzl.dwid, ssqdj["sqdh"].ToString()));
                }
                strCode = JGeneral.StatusCode._200;
                strMsg = "男方孕优申请单数据提交成功";
                data.Add(Newtonsoft.Json.JsonConvert.DeserializeObject(Newtonsoft.Json.JsonConvert.SerializeObject(ssqdj)));
              }
              else
              {
                strMsg = "未找到设置的男方孕优申请单模板";
              }
            }
            // As above, this check also runs when the element already matched the male grid.
            if (Czsqdobj["grid"].ToString() == grid)
            {
              // 申请单模板
              System.Collections.Generic.List<DataModels.dm_xtgl_fybj_sqd> sqdMo = BusinessLogic.bDmxtglfybjsqd.GetModelFilter(currentOperator.yhid, " and dwid='" + currentOperator.dwid + "' and zt=0 and mkid='202' and bz='" + djlxn + "'");
              if (fysjidfy == null)
              {
                strMsg = "女方还未录入孕优病史基础信息，不能开单!";
              }
              else if (sqdMo.Count > 0)
              {
                string dylx = string.IsNullOrEmpty(requst["sqdlx"]) ? djlxn : requst["sqdlx"];
                // 需提交主项ID
                Newtonsoft.Json.Linq.JObject ssqdjf = BusinessLogic.bSjfybjsqd.SqdSave(currentOperator, dylx, grid, jbzl.daid, tabMxName, fysjidfy.ToString(), jbzl.cjrq, "202", sqdMo[0], ysqdMxobj);
                if (BusinessLogic.bDmxtglxtszlocal.getDqz(currentOperator.yhid, currentOperator.dwid, "202002") == "True")
                {
                  ssqdjf.Add("groupNumber", BusinessLogic.bSjfybjsqdmx.groupNumberLoad(jbzl.yhid, jbzl.dwid, ssqdjf["sqdh"].ToString()));
                }
                strCode = JGeneral.StatusCode._200;
                strMsg = "女方孕优申请单数据提交成功";
                data.Add(Newtonsoft.Json.JsonConvert.DeserializeObject(Newtonsoft.Json.JsonConvert.SerializeObject(ssqdjf)));
              }
              else
              {
                strMsg = "未找到设置女方的孕优申请单模板";
              }
            }
          }
        }
        else
        {
          strMsg = "未找到对应的数据";
        }
        // Nothing is saved when neither branch runs; data stays empty and serializes as "[]".
        _json.Append(JGeneral.JsonHelper.SerializeObject(data));
      }
      catch (Exception err)
      {
        // A failure part way through the array returns 400, but saves already made by SqdSave for
        // earlier elements are not undone here.
        strCode = JGeneral.StatusCode._400;
        strMsg = err.Message;
      }

      return JGeneral.JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
    }
 
    /// <summary>
    /// Builds print data for both partners, adding each partner's dabh. Unlike the other two
    /// methods, every failure path here sets code 400.
    /// </summary>
    public string PrintApplication()
    {
      Newtonsoft.Json.Linq.JArray data = new Newtonsoft.Json.Linq.JArray();
      try
      {
        // Expects "hjSqdPrint" or "yySqdPrint"; this method has no final else branch, so any other
        // value, or a missing basic record, returns empty data with whatever strCode and strMsg
        // were set before.
        string dylx = requst["dylx"];//  打印类型
        string daid = requst["daid"];
        string grid = requst["grid"];
        string n_grid = requst["n_grid"];
        String tabName = string.Empty;
        String tabMxName = string.Empty;
        string djlxz = string.Empty;
        string djlxn = string.Empty;
        object fysjidf = DbHelper.GetSingle("select  top 1  sjid from " + DbHelper._FN + ".dbo.sj_hjyy_bsxwv where zt=0 and grid='" + EscapeSqlLiteral(grid) + "' and jclx='婚检' ");
        object fysjidfy = DbHelper.GetSingle("select  top 1  sjid from " + DbHelper._FN + ".dbo.sj_hjyy_bsxwv where zt=0 and grid='" + EscapeSqlLiteral(grid) + "' and jclx='孕优' ");
        object fysjidm = DbHelper.GetSingle("select  top 1  sjid from " + DbHelper._FN + ".dbo.sj_hjyy_bsxwn where zt=0 and n_grid='" + EscapeSqlLiteral(n_grid) + "' and jclx='婚检' ");
        object fysjidmy = DbHelper.GetSingle("select  top 1  sjid from " + DbHelper._FN + ".dbo.sj_hjyy_bsxwn where zt=0 and n_grid='" + EscapeSqlLiteral(n_grid) + "' and jclx='孕优' ");
        // 获取此人婚检信息
        DataModels.PremaritalBasicRecord jbzl = BusinessLogic.bSjhjyyjbzl.GetModel(currentOperator.yhid, requst["daid"]);
        // Same label mapping as the other methods, keyed on the print type code.
        if (dylx == "hjSqdPrint")
        {
          tabName = "sj_hjyy_bsxwn";
          tabMxName = "sj_hjyy_bsxwv";
          djlxz = "婚检申请单-男";
          djlxn = "婚检申请单-女";
        }
        else if (dylx == "yySqdPrint")
        {
          tabName = "sj_hjyy_bsxwn";
          tabMxName = "sj_hjyy_bsxwv";
          djlxz = "孕前优生-男";
          djlxn = "孕前优生-女";
        }
        if (jbzl != null && dylx == "hjSqdPrint")
        {

          // The male block runs first and the female block last, so the female outcome decides the
          // final code. For example, male success with no female record returns 400 while data
          // still holds the male entry.
          if (fysjidm != null)
          {
            // 申请单模板
            System.Collections.Generic.List<DataModels.dm_xtgl_fybj_sqd> sqdMo = BusinessLogic.bDmxtglfybjsqd.GetModelFilter(currentOperator.yhid, " and dwid='" + currentOperator.dwid + "' and zt=0 and mkid='202' and bz='" + djlxz + "'");
            if (sqdMo.Count > 0)
            {
              // The local named sqlx holds the form type label passed to SqdPrint, not the
              // request's sqlx value.
              string sqlx = string.IsNullOrEmpty(requst["sqdlx"]) ? djlxz : requst["sqdlx"];
              // 需提交主项ID
              Newtonsoft.Json.Linq.JObject ssqdj = BusinessLogic.bSjfybjsqd.SqdPrint(currentOperator, sqlx, n_grid, jbzl.daid, tabName, fysjidm.ToString(), jbzl.cjrq, "202", sqdMo[0]);
              // 是否集团
              if (BusinessLogic.bDmxtglxtszlocal.getDqz(currentOperator.yhid, currentOperator.dwid, "202002") == "True")
              {
                ssqdj.Add("groupNumber", BusinessLogic.bSjfybjsqdmx.groupNumberLoad(jbzl.yhid, jbzl.dwid, ssqdj["sqdh"].ToString()));
              }
              // The male entry takes n_dabh from the basic record, and the female entry takes
              // dabh.
              ssqdj.Add("dabh", jbzl.n_dabh);
              strCode = JGeneral.StatusCode._200;
              strMsg = "数据提交成功";
              data.Add(Newtonsoft.Json.JsonConvert.DeserializeObject(Newtonsoft.Json.JsonConvert.SerializeObject(ssqdj)));
            }
            else
            {
              // Setting 400 here can be replaced by the female block's 200, so a missing male
              // template is only reported when the female side also fails.
              strCode = JGeneral.StatusCode._400;
              strMsg = "没有找到对应的申请单模板！";
            }
          }
          else
          {
            strCode = JGeneral.StatusCode._400;
            strMsg = "男方没有对应的体检信息不能打印！";
          }

          // The female side is handled whether or not the male side succeeded.
          if (fysjidf != null)
          {
            // 申请单模板
            System.Collections.Generic.List<DataModels.dm_xtgl_fybj_sqd> sqdMo = BusinessLogic.bDmxtglfybjsqd.GetModelFilter(currentOperator.yhid, " and dwid='" + currentOperator.dwid + "' and zt=0 and mkid='202' and bz='" + djlxn + "'");
            if (sqdMo.Count > 0)
            {
              string sqlx = string.IsNullOrEmpty(requst["sqdlx"]) ? djlxn : requst["sqdlx"];
              // 需提交主项ID
              Newtonsoft.Json.Linq.JObject ssqdjf = BusinessLogic.bSjfybjsqd.SqdPrint(currentOperator, sqlx, grid, jbzl.daid, tabMxName, fysjidf.ToString(), jbzl.cjrq, "202", sqdMo[0]);
              // 是否集团
              if (BusinessLogic.bDmxtglxtszlocal.getDqz(currentOperator.yhid, currentOperator.dwid, "202002") == "True")
              {
                ssqdjf.Add("groupNumber", BusinessLogic.bSjfybjsqdmx.groupNumberLoad(jbzl.yhid, jbzl.dwid, ssqdjf["sqdh"].ToString()));
              }
              // The key is the same as on the male entry, so clients tell the two entries apart by
              // their order in data.
              ssqdjf.Add("dabh", jbzl.dabh);
              strCode = JGeneral.StatusCode._200;
              strMsg = "数据提交成功";
              data.Add(Newtonsoft.Json.JsonConvert.DeserializeObject(Newtonsoft.Json.JsonConvert.SerializeObject(ssqdjf)));
            }
            else
            {
              strCode = JGeneral.StatusCode._400;
              strMsg = "没有找到对应的申请单模板！";
            }
          }
          else
          {
            strCode = JGeneral.StatusCode._400;
            strMsg = "女方没有对应的体检信息不能打印！";
          }
        }
        else if (jbzl != null && dylx == "yySqdPrint")
        {

          // Preconception print: same flow, keyed on the 孕优 record ids.
          if (fysjidmy != null)
          {
            // 申请单模板
            System.Collections.Generic.List<DataModels.dm_xtgl_fybj_sqd> sqdMo = BusinessLogic.bDmxtglfybjsqd.GetModelFilter(currentOperator.yhid, " and dwid='" + currentOperator.dwid + "' and zt=0 and mkid='202' and bz='" + djlxz + "'");
            if (sqdMo.Count > 0)
            {
              string sqlx = string.IsNullOrEmpty(requst["sqdlx"]) ? djlxz : requst["sqdlx"];
              // 需提交主项ID
              Newtonsoft.Json.Linq.JObject ssqdj = BusinessLogic.bSjfybjsqd.SqdPrint(currentOperator, sqlx, n_grid, jbzl.daid, tabName, fysjidmy.ToString(), jbzl.cjrq, "202", sqdMo[0]);
              // 是否集团
              if (BusinessLogic.bDmxtglxtszlocal.getDqz(currentOperator.yhid, currentOperator.dwid, "202002") == "True")
              {
                ssqdj.Add("groupNumber", BusinessLogic.bSjfybjsqdmx.groupNumberLoad(jbzl.yhid, jbzl.dwid, ssqdj["sqdh"].ToString()));
              }
              ssqdj.Add("dabh", jbzl.n_dabh);
              strCode = JGeneral.StatusCode._200;
              strMsg = "数据提交成功";
              data.Add(Newtonsoft.Json.JsonConvert.DeserializeObject(Newtonsoft.Json.JsonConvert.SerializeObject(ssqdj)));
            }
            else
            {
              strCode = JGeneral.StatusCode._400;
              strMsg = "没有找到对应的申请单模板！";
            }
          }
          else
          {
            strCode = JGeneral.StatusCode._400;
            strMsg = "男方没有对应的体检信息不能打印！";
          }

          // As in the premarital branch, this last block sets the final code and message.
          if (fysjidfy != null)
          {
            // 申请单模板
            System.Collections.Generic.List<DataModels.dm_xtgl_fybj_sqd> sqdMo = BusinessLogic.bDmxtglfybjsqd.GetModelFilter(currentOperator.yhid, " and dwid='" + currentOperator.dwid + "' and zt=0 and mkid='202' and bz='" + djlxn + "'");
            if (sqdMo.Count > 0)
            {
              string sqlx = string.IsNullOrEmpty(requst["sqdlx"]) ? djlxn : requst["sqdlx"];
              // 需提交主项ID
              Newtonsoft.Json.Linq.JObject ssqdjf = BusinessLogic.bSjfybjsqd.SqdPrint(currentOperator, sqlx, grid, jbzl.daid, tabMxName, fysjidfy.ToString(), jbzl.cjrq, "202", sqdMo[0]);
              // 是否集团
              if (BusinessLogic.bDmxtglxtszlocal.getDqz(currentOperator.yhid, currentOperator.dwid, "202002") == "True")
              {
                ssqdjf.Add("groupNumber", BusinessLogic.bSjfybjsqdmx.groupNumberLoad(jbzl.yhid, jbzl.dwid, ssqdjf["sqdh"].ToString()));
              }
              ssqdjf.Add("dabh", jbzl.dabh);
              strCode = JGeneral.StatusCode._200;
              strMsg = "数据提交成功";
              data.Add(Newtonsoft.Json.JsonConvert.DeserializeObject(Newtonsoft.Json.JsonConvert.SerializeObject(ssqdjf)));
            }
            else
            {
              strCode = JGeneral.StatusCode._400;
              strMsg = "没有找到对应的申请单模板！";
            }
          }
          else
          {
            strCode = JGeneral.StatusCode._400;
            strMsg = "女方没有对应的体检信息不能打印！";
          }
        }
        // Reached for every dylx value, with data empty when neither branch ran.
        _json.Append(JGeneral.JsonHelper.SerializeObject(data));
      }
      catch (Exception err)
      {
        strCode = JGeneral.StatusCode._400;
        strMsg = err.Message;
      }

      return JGeneral.JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
    }
    /// <summary>
    /// Returns a single exam report object built from the record for daid and the visit record for
    /// jzid. It has no try/catch, so any exception from the lookups or the builder goes to the
    /// caller, and on success it always reports 200.
    /// </summary>
    public string yzBgdPrintView()
    {
      string daid = requst["daid"];
      string jzid = requst["jzid"];
      string jzkh = requst["jzkh"];
      string type = requst["type"];

      // 获取档案信息
      DataModels.PremaritalBasicRecord dadm = BusinessLogic.bSjhjyyjbzl.GetModel(currentOperator.yhid, daid);
      // 获取就诊信息
      DataModels.VisitRecord jzjl = BusinessLogic.bSjfybjjzjl.GetModel(currentOperator.yhid, jzid);
      // BuildExamReportObject receives both records, which may be null if no row matched, along
      // with the raw jzid, jzkh and type request values.
      Newtonsoft.Json.Linq.JObject bgdOjb = BuildExamReportObject(dadm, jzjl,jzid, jzkh, type);

      AppYcf.sj_fybj_jzjl_wybg ycfClass = new AppYcf.sj_fybj_jzjl_wybg(requst, currentOperator);
      // The report object is serialized on its own, not wrapped in an array as in the methods
      // above.
      _json.Append(JGeneral.JsonHelper.SerializeObject(bgdOjb));
      strCode = JGeneral.StatusCode._200;
      strMsg = "数据读取成功";
      return JGeneral.JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
    }


  }

}
