// Stand-in for the residents' app platform (OpenIFS): keeps the messages it is sent
// (POST /app/message) and lists them back (GET /app/messages).
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StandIns
{
    public static class AppStandIn
    {
        public static readonly List<JObject> Messages = new List<JObject>();

        public static void Register()
        {
            StandInServer.Map("/app/message", (request, body) =>
            {
                lock (Messages)
                {
                    Messages.Add(JObject.Parse(body));
                }
                return "{\"code\":\"200\"}";
            });
            StandInServer.Map("/app/messages", (request, body) =>
            {
                lock (Messages)
                {
                    return JsonConvert.SerializeObject(Messages);
                }
            });
        }
    }
}
