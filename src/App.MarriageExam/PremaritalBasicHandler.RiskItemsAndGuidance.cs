/*
 * Handles maintenance requests for a dictionary of risk factors and for health-guidance entries.
 * Each request is answered in the same way: it reads its inputs from requst, queries or changes
 * rows limited to the current operator's yhid and to live rows (zt=0), builds its reply in _json,
 * and returns that reply through CallBackCode together with strCode and strMsg. The list and tree
 * methods turn query rows into comma-separated JSON objects and wrap them in brackets. The save
 * methods treat an empty id as "add" and a filled one as "edit", check the permission for that
 * operation, fill a model, assign the next two-digit dm code, validate, write the row and log it.
 * The status methods either delete a row or flip its ty or sd flag, and log the row.
 */
using System;
using System.Web;
using System.Text;
using System.Web.SessionState;
using AppInterFace;
using BusinessLogic;
using DataModels;
using JDBGeneral;
using JGeneral;
using System.Data;

namespace App.MarriageExam
{
    public partial class PremaritalBasicHandler : BzInterFace
    {
        /// <summary>
        /// 风险因素类别项目
        /// </summary>
        /// <returns></returns>
        public string RiskItemTree()
        {
            try
            {
                string zdlbid = requst["zdlbid"];
                // Lists the items of the category given in zdlbid. The id goes through SqlText
                // before it is placed in the SQL, and yhid limits the rows to the operator's own
                // dictionary.
                DataTable dt = DbHelper.Query(@"select zdxmid,mc,sjlx from " + DbHelper._DM + @".dbo.dm_xtgl_fxyszd_xm lb  where lb.zt=0 and lb.yhid='" + currentOperator.yhid + @"' and zdlbid='" + SqlText(zdlbid) + @"'").Tables[0]; dt.Dispose();
                foreach (DataRow row in dt.Rows)
                {
                    // Every object ends with a comma, and the last one is trimmed off at return.
                    // Two rows therefore give [{"value":..,"text":..,"sjlx":..},{...}].
                    _json.AppendFormat(@"{{""value"":""{0}"",""text"":""{1}"",""sjlx"":""{2}""}},", row["zdxmid"], row["mc"],row["sjlx"]);
                }
                // The success code and message are set only after the loop finishes. If the query
                // throws, strCode keeps its earlier value and strMsg holds the exception text.
                strCode = StatusCode._200;
                strMsg = "数据读取成功";
            }
            catch (Exception ex)
            {
                // The exception message, passed through ReplaceAll, becomes the reply message. The
                // data part is still built from whatever _json holds at that point.
                strMsg = ex.Message.ReplaceAll();
            }

            // When there are no rows, the data part is "[]".
            return strCode.CallBackCode(strMsg, "data", "[" + _json.ToString().TrimEnd(',') + "]");
        }

        /// <summary>
        /// 项目类别明细
        /// </summary>
        /// <returns></returns>
        public string RiskItemDetailTree()
        {
            try
            {
                string zdxmid = requst["zdxmid"];
                // Lists the detail rows of the item given in zdxmid. Rows are filtered by live
                // status and the operator's yhid, just as items are.
                DataTable dt = DbHelper.Query(@"select mxid,mc from " + DbHelper._DM + @".dbo.dm_xtgl_fxyszd_xm_mx lb  where lb.zt=0 and lb.yhid='" + currentOperator.yhid + @"' and zdxmid='" + SqlText(zdxmid) + @"'").Tables[0]; dt.Dispose();
                foreach (DataRow row in dt.Rows)
                {
                    // Each detail becomes a value/text pair. Unlike the item list, it carries no
                    // sjlx.
                    _json.AppendFormat(@"{{""value"":""{0}"",""text"":""{1}""}},", row["mxid"], row["mc"]);
                }
                strCode = StatusCode._200;
                strMsg = "数据读取成功";
            }
            catch (Exception ex)
            {
                strMsg = ex.Message.ReplaceAll();
            }

            return strCode.CallBackCode(strMsg, "data", "[" + _json.ToString().TrimEnd(',') + "]");
        }

        /// <summary>
        /// Builds the children of category zdlbid_f inside module mkid, as comma-separated objects
        /// with a trailing comma. Callers trim that comma and wrap the result in brackets. A row
        /// whose yz is false is treated as a branch, and the method calls itself with that row's
        /// zdlbid as the new parent. Recursion stops only where every path reaches rows with yz
        /// true or a category with no child rows.
        /// </summary>
        private string sjzdTreeLeaf(string zdlbid_f, string mkid)
        {
            StringBuilder sb = new StringBuilder();
            DataTable dt = DbHelper.Query(@"select zdlbid,mc,yz,zdlbid_f from " + DbHelper._DM +
                @".dbo.dm_xtgl_fxyszd_lb where zt=0 and zdlbid_f='" + SqlText(zdlbid_f) + @"' and mkid='" + SqlText(mkid) + @"' and yhid='" + currentOperator.yhid + @"'  ").Tables[0];
            dt.Dispose();
            foreach (DataRow row in dt.Rows)
            {
                // yz decides between a leaf and a branch. Convert.ToBoolean accepts a bit column
                // value directly.
                if (Convert.ToBoolean(row["yz"]))
                {
                    // The boolean true goes through AppendFormat, so isLeaf comes out as the
                    // quoted string "True", not as a JSON boolean.
                    sb.AppendFormat(@"{{""title"":""{0}"",""key"":""{1}"",""isLeaf"":""{2}"",""pid"":""{3}""}},", row["mc"], row["zdlbid"], true, row["zdlbid_f"]);
                }
                else
                {
                    // The children array is filled by recursion. A branch with two leaf children
                    // gives "children":[{...},{...}], with the inner trailing comma trimmed before
                    // the brackets are added.
                    sb.AppendFormat(@"{{""title"":""{0}"",""key"":""{1}"",""pid"":""{2}"",""children"":{3}}},", row["mc"], row["zdlbid"], row["zdlbid_f"], "[" + sjzdTreeLeaf(row["zdlbid"].ToString(), mkid).TrimEnd(',') + "]");
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// 风险因素类别维护
        /// </summary>
        /// <returns></returns>
        public string fxysWhGrid()
        {
            try
            {
                string zdlbid = requst["zdlbid"];
                // Returns the full rows of the category's items in grid form, sorted by xh
                // ascending.
                DataTable dt = DbHelper.Query(@"select * from " + DbHelper._DM + @".dbo.dm_xtgl_fxyszd_xm where zt=0 and yhid='" + currentOperator.yhid + @"' and zdlbid='" + SqlText(zdlbid) + @"' order by xh asc").Tables[0];
                dt.Dispose();
                strCode = StatusCode._200;
                // On success strMsg is not assigned here, so the reply message is whatever strMsg
                // already held.
                _json.Append(JString.DataTableToDataGrid(dt));
            }
            catch (Exception ex)
            {
                strMsg = ex.Message.ReplaceAll();
            }

            return strCode.CallBackCode(strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// Handles lx: "delete" removes the item, "ty" or "sd" flips that flag, and any other value
        /// changes nothing but still reports a status update and writes a log entry.
        /// </summary>
        public string fxysWhStatus()
        {
            try
            {
                string lx = requst["lx"];
                // Every lx other than "delete" is checked against the edit permission.
                string czfs = lx == "delete" ? "delete" : "edit";
                // strCode and strMsg are passed by reference. Whatever the check leaves in them is
                // what the caller gets back when it returns false.
                if (bLoginCzy.AppCheckOperator(currentOperator, "dm_xtgl_fxyszd_xm", czfs, ref strCode, ref strMsg))
                {
                    string id = requst["zdxmid"];
                    string bz = requst["bz"];
                    DataModels.dm_xtgl_fxyszd_xm mMx = bDmxtglfxyszdxm.GetModel(currentOperator.yhid, id);
                    // rzMx comes from a separate GetModel call and is the object handed to the
                    // log. mMx is the object that gets toggled and saved.
                    DataModels.dm_xtgl_fxyszd_xm rzMx = bDmxtglfxyszdxm.GetModel(currentOperator.yhid, id);
                    if (mMx != null)
                    {

                        bool sd = false;
                        // The lock flag is read from the item's parent category, not from the
                        // item. If the category is not found, sd stays false and the change goes
                        // ahead.
                        DataModels.dm_xtgl_fxyszd_lb lb = bDmxtglfxyszdlb.GetModel(currentOperator.yhid, mMx.zdlbid);
                        if (lb != null)
                        {
                            sd = lb.sd;
                        }
                        // An operator whose czyjb is above userLevel is refused before the lock
                        // matters at all. A locked category is refused only for operators who pass
                        // this level check.
                        if (currentOperator.czyjb > userLevel)
                        {
                            strMsg = "平台项目只能由平台管理员维护";
                        }
                        else if (sd == false)
                        {
                            if (lx == "delete")
                            {
                                // The delete uses the id from the loaded model, so an id that was
                                // not found never reaches this point.
                                bDmxtglfxyszdxm.Delete(currentOperator.yhid, mMx.zdxmid);
                                strCode = StatusCode._200;
                                strMsg = "数据删除成功";
                            }
                            else
                            {
                                if (lx == "ty")
                                {
                                    // Flips the flag: true becomes false and false becomes true.
                                    // The whole model is then written back.
                                    mMx.ty = !mMx.ty;
                                    bDmxtglfxyszdxm.Update(mMx);
                                }
                                if (lx == "sd")
                                {
                                    mMx.sd = !mMx.sd;
                                    bDmxtglfxyszdxm.Update(mMx);
                                }
                                strCode = StatusCode._200;
                                strMsg = "状态更新成功";
                            }
                            // A log entry is written for every delete or status request that gets
                            // past the level and lock checks. The message field holds the status
                            // code in brackets.
                            bRzdmxtglfxyszdxm.WrieteRz(rzMx, currentOperator, czfs, "[" + strCode + "]");
                        }
                        else
                        {
                            strMsg = "固定字典只能有开发人员维护";
                        }
                    }
                    else
                    {
                        // No live item with this id exists for the operator, so nothing is changed
                        // or logged.
                        strMsg = "没有找到对应的字典";
                    }
                }
            }
            catch (Exception ex)
            {
                strMsg = ex.Message.ReplaceAll();
            }
            return strCode.CallBackCode(strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// Adds an item when zdxmid is empty and edits the stored one otherwise. Validation
        /// messages collect in strMsg, and the row is written only if strMsg is still empty after
        /// all the checks.
        /// </summary>
        public string fxysWhSave()
        {
            try
            {
                bool xz = true;
                string zdxmid = requst["zdxmid"];
                if (!string.IsNullOrEmpty(zdxmid))
                {
                    xz = false;
                }
                // czfs is derived from xz. The same value names the operation for the permission
                // check and for the log entry.
                string czfs = xz.boolToCzfs();

                DataModels.dm_xtgl_fxyszd_xm mMx = new DataModels.dm_xtgl_fxyszd_xm();
                DataModels.dm_xtgl_fxyszd_xm rzMx = new DataModels.dm_xtgl_fxyszd_xm();

                if (bLoginCzy.AppCheckOperator(currentOperator, "dm_xtgl_fxyszd_xm", czfs, ref strCode, ref strMsg))
                {
                    if (xz == false)
                    {
                        // On edit the stored row is loaded, and both bbh and last_modified are
                        // stamped with the current time.
                        mMx = bDmxtglfxyszdxm.GetModel(currentOperator.yhid, zdxmid);
                        rzMx = mMx;
                        mMx.last_modified = DateTime.Now;
                        mMx.bbh = DateTime.Now;
                    }
                    else
                    {
                        mMx.yhid = currentOperator.yhid;
                        // A new item gets its key from GetTableid, which is given the operator's
                        // dwid. Its flags start cleared and its status as live.
                        mMx.zdxmid = JImportData.GetTableid(currentOperator.dwid);
                        mMx.bbh = DateTime.Now;
                        mMx.last_modified = DateTime.Now;
                        mMx.zt = 0;
                        mMx.sd = false;
                        mMx.ty = false;
                        // sjlx is taken from the request only for new items, so an edit keeps the
                        // stored data type.
                        mMx.sjlx = requst["sjlx"];
                    }

                    mMx.mc = requst["mc"];
                    // fzdm is derived from the same name through GetChineseSpell. Both fields are
                    // rewritten on add and on edit.
                    mMx.fzdm = requst["mc"].GetChineseSpell();

                    // The category named in the request supplies zdlbid, zdlb, fzlb and bzjb. If
                    // no category matches, these fields are left as they were.
                    DataModels.dm_xtgl_fxyszd_lb lb = bDmxtglfxyszdlb.GetModel(currentOperator.yhid, requst["zdlbid"]);
                    if (lb != null)
                    {
                        mMx.zdlbid = lb.zdlbid;
                        mMx.zdlb = lb.lb;
                        mMx.fzlb = lb.fzlb;
                        mMx.bzjb = lb.bzjb;
                    }
                    // xh defaults to 1. Convert.ToByte throws on text that is not a number or lies
                    // outside 0 to 255, and that exception ends in the catch below.
                    mMx.xh = string.IsNullOrEmpty(requst["xh"]) ? Convert.ToByte(1) : Convert.ToByte(requst["xh"]);
                   
                    if (xz)
                    {
                        // Finds the highest existing code among live items of the same category.
                        // It is sorted as an integer, so "10" ranks above "09".
                        object rs = DbHelper.GetSingle(@"select top 1 dm from " + DbHelper._DM + @".dbo.dm_xtgl_fxyszd_xm where zdlbid='" + SqlText(mMx.zdlbid) + @"' and yhid='" + currentOperator.yhid + @"' and zt=0 order by convert(int,dm) desc");
                        if (rs != null)
                        {
                            int dm = Convert.ToInt32(rs);
                            dm++;
                            // The next code is padded to two digits. Highest "07" gives "08",
                            // highest "09" gives "10", and highest "99" gives "100", which is left
                            // unpadded.
                            if (dm.ToString().Length == 1)
                            {
                                mMx.dm = "0" + dm.ToString();
                            }
                            else
                            {
                                mMx.dm = dm.ToString();
                            }
                        }
                        else
                        {
                            // The first item in an empty category gets "01".
                            mMx.dm = "01";
                        }
                    }
                    // Only the first failing check in this else-if chain sets a message. The order
                    // is: name, category, lock on edit, then operator level.
                    if (string.IsNullOrEmpty(mMx.mc))
                    {
                        strMsg = "项目名称不能为空";
                    }
                    else if (string.IsNullOrEmpty(mMx.zdlbid))
                    {
                        strMsg = "项目类别不明确";
                    }
                    else if (lb.sd == true && xz == false)
                    {
                        strMsg = "固定只能有开发人员进行维护";
                    }
                    else if (currentOperator.czyjb > userLevel)
                    {
                        strMsg = "平台项目只能由平台管理员维护";
                    }

                    if (xz)
                    {
                        // Only new items are checked for a live item of the same name within the
                        // same category. When one exists, this message replaces any earlier one.
                        object zdxmid_ys = DbHelper.GetSingle(@"select zdxmid from " + DbHelper._DM +
                           @".dbo.dm_xtgl_fxyszd_xm where zdlbid='" + SqlText(mMx.zdlbid) + @"' and mc='" + SqlText(mMx.mc) + @"' and zt=0 and yhid='" + currentOperator.yhid + @"'");
                        if (zdxmid_ys != null)
                        {
                            strMsg = "已有相同名称的字典值存在";
                        }
                    }

                    // An empty strMsg is the only signal that every check passed.
                    if (string.IsNullOrEmpty(strMsg))
                    {
                        if (xz)
                        {
                            bDmxtglfxyszdxm.Add(mMx);
                        }
                        else
                        {
                            bDmxtglfxyszdxm.Update(mMx);
                        }

                        strCode = StatusCode._200;
                        strMsg = "数据提交成功";
                        // The log receives the saved model together with the success message.
                        bRzdmxtglfxyszdxm.WrieteRz(mMx, currentOperator, czfs, strMsg);
                    }
                }
            }
            catch (Exception ex)
            {
                strMsg = ex.Message.ReplaceAll();
            }

            return strCode.CallBackCode(strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// Adds a detail row under an item when mxid is empty, and edits the stored detail
        /// otherwise. It follows the same flow as item saving, but without any category or lock
        /// checks.
        /// </summary>
        public string fxysMxSave()
        {
            try
            {
                bool xz = true;
                string zdxmid = requst["zdxmid"];
                string mxid = requst["mxid"];
                if (!string.IsNullOrEmpty(mxid))
                {
                    xz = false;
                }
                string czfs = xz.boolToCzfs();
                DataModels.dm_xtgl_fxyszd_xm xm = new DataModels.dm_xtgl_fxyszd_xm();
                DataModels.dm_xtgl_fxyszd_xm_mx mMx = new DataModels.dm_xtgl_fxyszd_xm_mx();
                DataModels.dm_xtgl_fxyszd_xm_mx rzMx = new DataModels.dm_xtgl_fxyszd_xm_mx();

                if (bLoginCzy.AppCheckOperator(currentOperator, "dm_xtgl_fxyszd_xm_mx", czfs, ref strCode, ref strMsg))
                {
                    if (xz == false)
                    {
                        mMx = bDmxtglfxyszdxmmx.GetModel(currentOperator.yhid, mxid);
                        rzMx = mMx;
                        mMx.last_modified = DateTime.Now;
                        mMx.bbh = DateTime.Now;
                    }
                    else
                    {
                        // A new detail takes its parent from zdxmid. If the parent is not found,
                        // none of the key fields below are filled.
                        xm = bDmxtglfxyszdxm.GetModel(currentOperator.yhid, zdxmid);
                        if (xm != null)
                        {
                            mMx.yhid = currentOperator.yhid;
                            mMx.zdxmid = xm.zdxmid;
                            mMx.mxid = JImportData.GetTableid(currentOperator.dwid);
                            mMx.bbh = DateTime.Now;
                            // zdlb on a detail holds the parent item's name, not the parent's
                            // category.
                            mMx.zdlb = xm.mc;
                            mMx.fzlb = xm.fzlb;
                            mMx.last_modified = DateTime.Now;
                            mMx.zt = 0;
                            mMx.sd = false;
                            mMx.ty = false;
                        }
                    }

                    mMx.mc = requst["mc"];
                    mMx.fzdm = requst["mc"].GetChineseSpell();

                    // Same xh rule as for items: empty gives 1, and values outside 0 to 255 throw.
                    mMx.xh = string.IsNullOrEmpty(requst["xh"]) ? Convert.ToByte(1) : Convert.ToByte(requst["xh"]);

                    if (xz)
                    {
                        // Detail codes are numbered per parent item. This query uses the requested
                        // zdxmid, and the next code is padded to two digits just as item codes
                        // are.
                        object rs = DbHelper.GetSingle(@"select top 1 dm from " + DbHelper._DM + 
                            @".dbo.dm_xtgl_fxyszd_xm_mx where  zdxmid='" + SqlText(zdxmid) + @"' and  yhid='" + currentOperator.yhid + @"' and zt=0 order by convert(int,dm) desc");
                        if (rs != null)
                        {
                            int dm = Convert.ToInt32(rs);
                            dm++;
                            if (dm.ToString().Length == 1)
                            {
                                mMx.dm = "0" + dm.ToString();
                            }
                            else
                            {
                                mMx.dm = dm.ToString();
                            }
                        }
                        else
                        {
                            mMx.dm = "01";
                        }
                    }
                    // Only the name and the operator level are checked here. These checks are an
                    // else-if chain, so the first failure wins.
                    if (string.IsNullOrEmpty(mMx.mc))
                    {
                        strMsg = "项目名称不能为空";
                    }
                    else if (currentOperator.czyjb > userLevel)
                    {
                        strMsg = "平台项目只能由平台管理员维护";
                    }

                    if (xz)
                    {
                        // For new details, a live detail with the same name under the same parent
                        // is rejected.
                        object mxid_ys = DbHelper.GetSingle(@"select mxid from " + DbHelper._DM +
                           @".dbo.dm_xtgl_fxyszd_xm_mx where zdxmid='" + SqlText(mMx.zdxmid) + @"' and mc='" + SqlText(mMx.mc) + @"' and zt=0 and yhid='" + currentOperator.yhid + @"'");
                        if (mxid_ys != null)
                        {
                            strMsg = "已有相同名称的字典值存在";
                        }
                    }

                    if (string.IsNullOrEmpty(strMsg))
                    {
                        if (xz)
                        {
                            bDmxtglfxyszdxmmx.Add(mMx);
                        }
                        else
                        {
                            bDmxtglfxyszdxmmx.Update(mMx);
                        }

                        strCode = StatusCode._200;
                        strMsg = "数据提交成功";
                        // The log receives the saved detail and the success message.
                        bRzdmxtglfxyszdxmmx.WrieteRz(mMx, currentOperator, czfs, strMsg);
                    }
                }
            }
            catch (Exception ex)
            {
                strMsg = ex.Message.ReplaceAll();
            }

            return strCode.CallBackCode(strMsg, "data", _json.ToString().TrimEnd(','));
        }

        public string fxysMxGrid()
        {
            try
            {
                string zdxmid = requst["zdxmid"];
                // Returns the full live detail rows of one item, sorted by xh, in grid form.
                DataTable dt = DbHelper.Query(@"select * from " + DbHelper._DM + @".dbo.dm_xtgl_fxyszd_xm_mx where zt=0 and yhid='" + currentOperator.yhid + @"' and zdxmid='" + SqlText(zdxmid) + @"' order by xh asc").Tables[0];
                dt.Dispose();
                strCode = StatusCode._200;
                _json.Append(JString.DataTableToDataGrid(dt));
            }
            catch (Exception ex)
            {
                strMsg = ex.Message.ReplaceAll();
            }

            return strCode.CallBackCode(strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// Works the same way as the item status handler, with one difference: the lock is read
        /// from the detail row itself rather than from a parent category.
        /// </summary>
        public string fxysMxStatus()
        {
            try
            {
                string lx = requst["lx"];
                string czfs = lx == "delete" ? "delete" : "edit";
                if (bLoginCzy.AppCheckOperator(currentOperator, "dm_xtgl_fxyszd_xm_mx", czfs, ref strCode, ref strMsg))
                {
                    string id = requst["mxid"];
                    string bz = requst["bz"];
                    DataModels.dm_xtgl_fxyszd_xm_mx mMx = bDmxtglfxyszdxmmx.GetModel(currentOperator.yhid, id);
                    DataModels.dm_xtgl_fxyszd_xm_mx rzMx = bDmxtglfxyszdxmmx.GetModel(currentOperator.yhid, id);
                    if (mMx != null)
                    {

                        bool sd = false;
                        // bx is a third fetch of the same id and is used only for its sd flag. A
                        // locked detail cannot be deleted or toggled.
                        DataModels.dm_xtgl_fxyszd_xm_mx bx = bDmxtglfxyszdxmmx.GetModel(currentOperator.yhid, id);
                        if (bx != null)
                        {
                            sd = bx.sd;
                        }

                        if (currentOperator.czyjb > userLevel)
                        {
                            strMsg = "平台项目只能由平台管理员维护";
                        }
                        else if (sd == false)
                        {
                            if (lx == "delete")
                            {
                                // The delete uses the requested id, which the lookups above have
                                // already confirmed exists.
                                bDmxtglfxyszdxmmx.Delete(currentOperator.yhid, id);
                                strCode = StatusCode._200;
                                strMsg = "数据删除成功";
                            }
                            else
                            {
                                if (lx == "ty")
                                {
                                    mMx.ty = !mMx.ty;
                                    bDmxtglfxyszdxmmx.Update(mMx);
                                }
                                if (lx == "sd")
                                {
                                    mMx.sd = !mMx.sd;
                                    bDmxtglfxyszdxmmx.Update(mMx);
                                }
                                strCode = StatusCode._200;
                                strMsg = "状态更新成功";
                            }
                            // The log gets the detail as read before any toggle was applied, with
                            // the status code in brackets.
                            bRzdmxtglfxyszdxmmx.WrieteRz(rzMx, currentOperator, czfs, "[" + strCode + "]");
                        }
                        else
                        {
                            strMsg = "固定字典只能有开发人员维护";
                        }
                    }
                    else
                    {
                        strMsg = "没有找到对应的字典";
                    }
                }
            }
            catch (Exception ex)
            {
                strMsg = ex.Message.ReplaceAll();
            }
            return strCode.CallBackCode(strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// 健康指导维护
        /// </summary>
        /// <returns></returns>
        public string HealthGuidanceTree()
        {
            try
            {
               
                // Wraps every guidance row under one open root node that has an empty key.
                // Trim(',') removes commas at both ends, so the data becomes
                // [{root,"children":[...]}].
                _json.AppendFormat(@"{{""title"":""{0}"",""key"":""{1}"",""state"":""{2}"",""children"":{3}}},", "健康指导内容", "", "open", "[" + BuildHealthGuidanceList().Trim(',') + "]");
                
                strCode = StatusCode._200;
                strMsg = "数据获取成功！";
            }
            catch (Exception ex)
            {
                strMsg = ex.Message.ReplaceAll();
            }
            return strCode.CallBackCode(strMsg, "data", "[" + _json.ToString().Trim(',') + "]");
        }

        /// <summary>  
        /// 健康指导内容列表
        /// </summary>  
        /// <returns></returns>  
        private string BuildHealthGuidanceList()
        {
            StringBuilder sb = new StringBuilder();
            try
            {
               
                DataTable dtIn = DbHelper.Query(@"select fxys,zdid,zdlbid from " + DbHelper._DM + @".dbo.dm_xtgl_jkzd lb  where lb.zt=0 and lb.yhid='" + currentOperator.yhid + @"' ").Tables[0]; dtIn.Dispose();

                foreach (DataRow row in dtIn.Rows)
                {
                    sb.AppendFormat(@"{{""title"":""{0}"",""key"":""{1}"",""isLeaf"":""{2}"",""pid"":""{3}""}},", row["fxys"], row["zdid"], true, row["zdlbid"]);
                }

                // These values are overwritten by the caller straight after it returns.
                strCode = StatusCode._200;
                strMsg = "数据读取成功";
            }
            catch (Exception ex)
            {
                strMsg = ex.Message.ReplaceAll();
            }
            return sb.ToString();
        }

        public string HealthGuidanceGrid()
        {
            try
            {
                string zdid = requst["zdid"];
                // Returns the live guidance rows that match one zdid, sorted by xh, in grid form.
                DataTable dt = DbHelper.Query(@"select * from " + DbHelper._DM + @".dbo.dm_xtgl_jkzd where zt=0 and yhid='" + currentOperator.yhid + @"' and zdid='" + SqlText(zdid) + @"' order by xh asc").Tables[0];
                dt.Dispose();
                strCode = StatusCode._200;
                _json.Append(JString.DataTableToDataGrid(dt));
            }
            catch (Exception ex)
            {
                strMsg = ex.Message.ReplaceAll();
            }

            return strCode.CallBackCode(strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// Works like the other status handlers but has no lock check. Only the operator level can
        /// refuse a delete or a toggle.
        /// </summary>
        public string jkzdStatus()
        {
            try
            {
                string lx = requst["lx"];
                string czfs = lx == "delete" ? "delete" : "edit";
                if (bLoginCzy.AppCheckOperator(currentOperator, "dm_xtgl_jkzd", czfs, ref strCode, ref strMsg))
                {
                    string id = requst["zdid"];
                    string bz = requst["bz"];
                    DataModels.dm_xtgl_jkzd mMx = bDmxtgljkzd.GetModel(currentOperator.yhid, id);
                    DataModels.dm_xtgl_jkzd rzMx = bDmxtgljkzd.GetModel(currentOperator.yhid, id);
                    if (mMx != null)
                    {
                        if (currentOperator.czyjb > userLevel)
                        {
                            strMsg = "平台项目只能由平台管理员维护";
                        }
                        else
                        {
                            if (lx == "delete")
                            {
                                bDmxtgljkzd.Delete(currentOperator.yhid, id);
                                strCode = StatusCode._200;
                                strMsg = "数据删除成功";
                            }
                            else
                            {
                                if (lx == "ty")
                                {
                                    mMx.ty = !mMx.ty;
                                    bDmxtgljkzd.Update(mMx);
                                }
                                if (lx == "sd")
                                {
                                    mMx.sd = !mMx.sd;
                                    bDmxtgljkzd.Update(mMx);
                                }
                                strCode = StatusCode._200;
                                strMsg = "状态更新成功";
                            }
                            // The log records the row as read before the change, along with the
                            // bracketed status code.
                            bRzdmxtgljkzd.WrieteRz(rzMx, currentOperator, czfs, "[" + strCode + "]");
                        }
                    }
                    else
                    {
                        strMsg = "没有找到对应的字典";
                    }
                }
            }
            catch (Exception ex)
            {
                strMsg = ex.Message.ReplaceAll();
            }
            return strCode.CallBackCode(strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// 类别项目
        /// </summary>
        /// <returns></returns>
        public string AllXmTree()
        {
            try
            {
                
                // Lists the live categories as value/text pairs, leaving out three fixed category
                // ids. The text shown is the lb column, not mc.
                DataTable dt = DbHelper.Query(@"select zdlbid,lb from " + DbHelper._DM + @".dbo.dm_xtgl_fxyszd_lb lb  where lb.zt=0 and lb.yhid='" + currentOperator.yhid + @"' and lb.zdlbid!='01' and zdlbid!='011' and zdlbid!='012' ").Tables[0]; dt.Dispose();
                foreach (DataRow row in dt.Rows)
                {
                    _json.AppendFormat(@"{{""value"":""{0}"",""text"":""{1}""}},", row["zdlbid"], row["lb"]);
                }
                strCode = StatusCode._200;
                strMsg = "数据读取成功";
            }
            catch (Exception ex)
            {
                strMsg = ex.Message.ReplaceAll();
            }

            return strCode.CallBackCode(strMsg, "data", "[" + _json.ToString().TrimEnd(',') + "]");
        }

        /// <summary>
        /// 风险因素选择框
        /// </summary>
        /// <returns></returns>
        public string jkzdFxTree()
        {
            try
            {
                string xmmc = string.Empty;
                string xb = requst["xb"];
                // The xmmc request value holds an item id. It is resolved to the item's name, and
                // that name is what the query matches against.
                DataModels.dm_xtgl_fxyszd_xm m = bDmxtglfxyszdxm.GetModel(currentOperator.yhid, requst["xmmc"]);
                if (m != null)
                {
                    xmmc = m.mc;
                }
                // Risk factors are filtered by item name and by xb together. If the item is not
                // found, xmmc stays string.Empty and that is what is matched.
                DataTable dt = DbHelper.Query(@"select fxid,fxys from " + DbHelper._DM + @".dbo.dm_xtgl_fxyszd lb  where lb.zt=0 and lb.yhid='" + currentOperator.yhid + @"' and  lb.xmmc='" + SqlText(xmmc) + @"' and lb.xb='" + SqlText(xb) + @"' ").Tables[0]; dt.Dispose();
                foreach (DataRow row in dt.Rows)
                {
                    _json.AppendFormat(@"{{""value"":""{0}"",""text"":""{1}""}},", row["fxid"], row["fxys"]);
                }
                strCode = StatusCode._200;
                strMsg = "数据读取成功";
            }
            catch (Exception ex)
            {
                strMsg = ex.Message.ReplaceAll();
            }

            return strCode.CallBackCode(strMsg, "data", "[" + _json.ToString().TrimEnd(',') + "]");
        }

        /// <summary>
        /// 指导类容录入
        /// </summary>
        /// <returns></returns>
        public string jkzdSave()
        {
            try
            {
                bool xz = true;

                string zdid = requst["zdid"];
                string zdlbid = requst["zdlbid"];
                if (!string.IsNullOrEmpty(zdid))
                {
                    xz = false;
                }

                string czfs = xz.boolToCzfs();
                DataModels.dm_xtgl_jkzd mMx = new DataModels.dm_xtgl_jkzd();
                DataModels.dm_xtgl_jkzd rzMx = new DataModels.dm_xtgl_jkzd();

                if (bLoginCzy.AppCheckOperator(currentOperator, "dm_xtgl_jkzd", czfs, ref strCode, ref strMsg))
                {
                    if (xz == false)
                    {
                        mMx = bDmxtgljkzd.GetModel(currentOperator.yhid, zdid);
                        rzMx = mMx;
                        // On edit only last_modified is stamped. zdlbid, the key and the flags
                        // keep their stored values.
                        mMx.last_modified = DateTime.Now;
                    }
                    else
                    {
                        mMx.yhid = currentOperator.yhid;
                        // zdlbid comes from the request only for new entries, so it cannot be
                        // changed by an edit.
                        mMx.zdlbid = zdlbid;
                        mMx.zdid = JImportData.GetTableid(currentOperator.dwid);
                        mMx.last_modified = DateTime.Now;
                        mMx.zt = 0;
                        mMx.sd = false;
                        mMx.ty = false;
                    }
                    mMx.xb = requst["xb"];
                    // The requested xmmc is an item id. ssxm takes the item's category, and zdxmid
                    // and xmmc take the item's own id and name.
                    DataModels.dm_xtgl_fxyszd_xm xm = bDmxtglfxyszdxm.GetModel(currentOperator.yhid, requst["xmmc"]);
                    if (xm != null)
                    {
                        mMx.ssxm = xm.zdlb;
                        mMx.zdxmid = xm.zdxmid;
                        mMx.xmmc = xm.mc;
                    }
                    

                    // The requested fxys is a risk-factor id, from which both the risk-factor text
                    // and fxid are copied. If it is not found, the fields keep their previous
                    // values.
                    DataModels.dm_xtgl_fxyszd fxys = bDmxtglfxyszd.GetModel(currentOperator.yhid, requst["fxys"]);
                    if (fxys != null)
                    {
                        mMx.fxys = fxys.fxys;
                        mMx.fxid = fxys.fxid;
                    }
                    mMx.zdlr = requst["zdlr"];
                    mMx.xh = string.IsNullOrEmpty(requst["xh"]) ? Convert.ToByte(1) : Convert.ToByte(requst["xh"]);
                   
                    if (xz)
                    {
                        // Codes are numbered per zdlbid among live guidance rows. The next code is
                        // padded to two digits, as it is for items.
                        object rs = DbHelper.GetSingle(@"select top 1 dm from " + DbHelper._DM + @".dbo.dm_xtgl_jkzd where zdlbid='" + SqlText(mMx.zdlbid) + @"' and yhid='" + currentOperator.yhid + @"' and zt=0 order by convert(int,dm) desc");
                        if (rs != null)
                        {
                            int dm = Convert.ToInt32(rs);
                            dm++;
                            if (dm.ToString().Length == 1)
                            {
                                mMx.dm = "0" + dm.ToString();
                            }
                            else
                            {
                                mMx.dm = dm.ToString();
                            }
                        }
                        else
                        {
                            mMx.dm = "01";
                        }
                    }
                    // These checks are separate ifs, not a chain, so the last failing one decides
                    // the message. For example, an empty xb combined with a too-high operator
                    // level reports the level message.
                    if (string.IsNullOrEmpty(mMx.ssxm))
                    {
                        strMsg = "所属醒目不能为空";
                    }

                    if (string.IsNullOrEmpty(mMx.xb))
                    {
                        strMsg = "性别不能为空";
                    }

                    if (string.IsNullOrEmpty(mMx.xmmc))
                    {
                        strMsg = "项目名称不能为空";
                    }

                    if (string.IsNullOrEmpty(mMx.fxys))
                    {
                        strMsg = "风险因素不能为空";
                    }
                    if (currentOperator.czyjb > userLevel)
                    {
                        strMsg = "平台项目只能由平台管理员维护";
                    }
                    if (xz)
                    {
                        // For new entries, a live entry with the same item name, sex and
                        // risk-factor text counts as a duplicate.
                        object fxys_ys = DbHelper.GetSingle(@"select fxys  from " + DbHelper._DM +
                           @".dbo.dm_xtgl_jkzd where xmmc='" + SqlText(mMx.xmmc) + @"' and xb='"+SqlText(mMx.xb)+ @"' and fxys='" + SqlText(mMx.fxys) + @"'  and zt=0 and yhid='" + currentOperator.yhid + @"'");
                        if (fxys_ys != null)
                        {
                            // The returned fxys is compared once more with the model's text before
                            // the message is set.
                            if (fxys_ys.ToString() == mMx.fxys) strMsg = "已有相同名称的风险因素存在";
                            
                        }
                    }

                    if (string.IsNullOrEmpty(strMsg))
                    {
                        if (xz)
                        {
                            bDmxtgljkzd.Add(mMx);
                        }
                        else
                        {
                            bDmxtgljkzd.Update(mMx);
                        }

                        strCode = StatusCode._200;
                        strMsg = "数据提交成功";
                        // The log receives the saved entry together with the success message.
                        bRzdmxtgljkzd.WrieteRz(mMx, currentOperator, czfs, strMsg);
                    }
                }
            }
            catch (Exception ex)
            {
                strMsg = ex.Message.ReplaceAll();
            }

            return strCode.CallBackCode(strMsg, "data", _json.ToString().TrimEnd(','));
        }

    }
}
