// Stand-in for the hospital's HIS: keeps the patients registered with it
// (POST /his/patient/register, one patient as JSON with its DepartmentsName and RegisterTime)
// and lists those of the department and registration-time window asked about
// (POST /his/patient/list, [{paramename, paramevalue}] with DepartmentsName, RegisterTime1, RegisterTime2).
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

        private static DateTime Time(JToken t)
        {
            return t.Type == JTokenType.Date ? (DateTime)t : DateTime.Parse((string)t, CultureInfo.InvariantCulture);
        }
    }
}
