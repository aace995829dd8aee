// Stand-in for the hospital's HIS: keeps the patients registered with it
// (POST /his/patient/register, one patient as JSON with its DepartmentsName and RegisterTime)
// and lists those of the department and registration-time window asked about
// (POST /his/patient/list, [{paramename, paramevalue}] with DepartmentsName, RegisterTime1, RegisterTime2).
// Orders: POST /his/order/register (a patient's name, sex, idCardNo, ... as an object) registers the patient
// and answers {statusCode, message, patientId, ghid}; POST /his/order/apply (idCard, purpose, lisList, pacsList, ...)
// registers the patient and answers {code: "0", message, data: {registerNumber, visitNumber, patientId, orderList}}.
// A patient without a name/id card number is refused. GET /his/orders lists the orders kept.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StandIns
{
    public static class HisStandIn
    {
        public static readonly List<JObject> Patients = new List<JObject>();
        public static readonly List<JObject> Orders = new List<JObject>();

        public static void Register()
        {
            StandInServer.Map("/his/patient/register", (request, body) =>
            {
                JObject patient = JObject.Parse(body);
                lock (Patients)
                {
                    if (patient["PatientID"] == null)
                    {
                        patient["PatientID"] = "P" + (Patients.Count + 1).ToString("000000");
                    }
                    if (patient["RegisterTime"] == null)
                    {
                        patient["RegisterTime"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    }
                    Patients.Add(patient);
                }
                return new JObject { { "code", "200" }, { "PatientID", patient["PatientID"] } }.ToString();
            });
            StandInServer.Map("/his/order/register", (request, body) =>
            {
                JObject order = JObject.Parse(body);
                if (string.IsNullOrEmpty((string)order["name"]) || string.IsNullOrEmpty((string)order["idCardNo"]))
                {
                    return new JObject { { "statusCode", "400" }, { "message", "病人姓名或身份证号为空" }, { "patientId", "" }, { "ghid", "" } }.ToString();
                }
                JObject patient = Keep(order, (string)order["name"], (string)order["idCardNo"], (string)order["departmentName"]);
                return new JObject { { "statusCode", "200" }, { "message", "开单成功" }, { "patientId", patient["PatientID"] }, { "ghid", order["ghid"] } }.ToString();
            });
            StandInServer.Map("/his/order/apply", (request, body) =>
            {
                JObject order = JObject.Parse(body);
                if (string.IsNullOrEmpty((string)order["idCard"]))
                {
                    return new JObject { { "code", "1" }, { "message", "身份证号不能为空" } }.ToString();
                }
                JObject patient = Keep(order, null, (string)order["idCard"], (string)order["applyDeptCode"]);
                JArray orderList = new JArray();
                foreach (JToken item in ((JArray)order["lisList"] ?? new JArray()).Concat((JArray)order["pacsList"] ?? new JArray()))
                {
                    orderList.Add(new JObject { { "orderNo", order["ghid"] + "-" + (orderList.Count + 1) }, { "orderName", item["orderCatalogNumber"] }, { "price", item["price"] } });
                }
                order["orderList"] = orderList;
                JObject data = new JObject { { "registerNumber", order["ghid"] }, { "visitNumber", "V" + ((string)order["ghid"]).Substring(2) }, { "patientId", patient["PatientID"] }, { "orderList", orderList } };
                return new JObject { { "code", "0" }, { "message", "开单成功" }, { "data", data } }.ToString();
            });
            StandInServer.Map("/his/orders", (request, body) =>
            {
                lock (Orders)
                {
                    return JsonConvert.SerializeObject(Orders);
                }
            });
            StandInServer.Map("/his/patient/list", (request, body) =>
            {
                Dictionary<string, string> args = JArray.Parse(body).ToDictionary(p => (string)p["paramename"], p => (string)p["paramevalue"]);
                string ks, from, to;
                args.TryGetValue("DepartmentsName", out ks);
                args.TryGetValue("RegisterTime1", out from);
                args.TryGetValue("RegisterTime2", out to);
                lock (Patients)
                {
                    return JsonConvert.SerializeObject(Patients.Where(p =>
                        (ks == null || (string)p["DepartmentsName"] == ks)
                        && (from == null || Time(p["RegisterTime"]) >= Time(from))
                        && (to == null || Time(p["RegisterTime"]) <= Time(to))).ToList());
                }
            });
        }

        /// <summary>Registers the order's patient (once per id card number), gives the order its registration id and keeps it.</summary>
        private static JObject Keep(JObject order, string name, string idCard, string department)
        {
            lock (Patients)
            {
                JObject patient = Patients.FirstOrDefault(p => (string)p["IdCard"] == idCard);
                if (patient == null)
                {
                    patient = new JObject { { "PatientID", "P" + (Patients.Count + 1).ToString("000000") }, { "Name", name }, { "IdCard", idCard }, { "DepartmentsName", department }, { "RegisterTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") } };
                    Patients.Add(patient);
                }
                lock (Orders)
                {
                    order["patientId"] = patient["PatientID"];
                    order["ghid"] = "GH" + (Orders.Count + 1).ToString("000000");
                    Orders.Add(order);
                }
                return patient;
            }
        }

        private static DateTime Time(JToken t)
        {
            return t.Type == JTokenType.Date ? (DateTime)t : DateTime.Parse((string)t, CultureInfo.InvariantCulture);
        }
    }
}
