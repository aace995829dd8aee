/*
 * Prepares the one photo record per user, table (dyb) and record id (dybid). It loads the existing
 * record or starts a new one, then sets the link, the image data and the modified time. Saving is
 * left to the caller, who uses add to pick insert or update.
 */
using System;
using System.Web;
using BusinessLogic;
using DataModels;

namespace AppPhoto
{
    /// <summary>
    /// 个人照片(sj_photo_img): 一条业务记录一张
    /// </summary>
    public class sj_photo_img
    {
        private readonly loginCzy currentOperator;

        /// <summary>
        /// The request is not used. Only the operator is kept, for its yhid.
        /// </summary>
        public sj_photo_img(HttpRequest request, loginCzy czy)
        {
            currentOperator = czy;
        }

        public DataModels.sj_photo_img photoWriteModel(string dyb, string dybid, string url, string img, out bool add)
        {
            add = false;
            DataModels.sj_photo_img model = bSjphotoimg.GetModel(currentOperator.yhid, dyb, dybid);
            // A new record gets zt=0 and add=true. An existing record keeps its status and add
            // stays false.
            if (model == null)
            {
                model = new DataModels.sj_photo_img();
                model.yhid = currentOperator.yhid;
                model.dyb = dyb;
                model.dybid = dybid;
                model.zt = 0;
                add = true;
            }
            model.last_modified = DateTime.Now;
            model.httpurl = url;
            model.imgbase = img;
            return model;
        }
    }
}
