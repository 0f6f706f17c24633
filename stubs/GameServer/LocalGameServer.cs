// Stand-in for the game's own backend server, which is not part of this code and is not rebuilt.
// A plain HttpListener on 127.0.0.1 that the host and the tests start. It answers the endpoints the
// game calls under <base>/v2/<op> with the envelope the game reads ({"status":"ok","code":0,"data":...}
// or an error status and code), computed from the request and its own state: players, their last
// save, the session logs sent for them (what support reads), gift inboxes, teams and tournament
// scores. The lists (versions, bundles, events, offers, tournaments, teams) come from its data file,
// ServerData.json beside the build output. With a state file
// it keeps its players (ids, tokens, saves, inboxes, scores) and teams there across runs, as a real server
// keeps its accounts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServerStandIn
{
    /// <summary>
    /// Start opens the listener and runs Serve on a background thread, which answers one request at
    /// a time until Dispose stops it. Answer takes the op after "v2/" and reads the body, where an
    /// empty body or one that is not a JSON object gives {}. Under the one gate it records the op,
    /// finds the caller by the Authorization text after its first space (a session id or the
    /// token), lets Handle dispatch, then rewrites the state file. Handle answers a few ops without
    /// a caller and gives 401 for the rest, passing team ops on to Team. An exception thrown while
    /// answering becomes a 500 error envelope.
    /// </summary>
    public class LocalGameServer : IDisposable
    {
        class Player
        {
            public string Id, Token, Name;
            // One session a device (the device id the login sends): a login ends only that device's earlier session.
            public readonly Dictionary<string, string> Sessions = new Dictionary<string, string>();
            public JsonNode State;
            public long SaveDate;
            public string TeamId;
            public readonly List<JsonObject> Inbox = new List<JsonObject>();
            public readonly Dictionary<string, int> Scores = new Dictionary<string, int>();
            public readonly HashSet<string> Finished = new HashSet<string>();
        }

        readonly HttpListener listener = new HttpListener();
        readonly JsonObject data;
        readonly Dictionary<string, Player> players = new Dictionary<string, Player>();
        readonly List<JsonObject> teams = new List<JsonObject>();
        readonly object gate = new object();
        readonly string stateFile;
        int nextId = 1000;
        readonly long started = NowMs();

        /// <summary>Only a test's own call may set this: the next purchase check is accepted once.</summary>
        public bool AcceptNextPurchase { get; set; }

        readonly HashSet<string> endedTournaments = new HashSet<string>();

        /// <summary>Only a test's own call may do this: the tournament's end time comes now (its standings are final).</summary>
        public void EndTournament(string id) { lock (gate) endedTournaments.Add(id); }

        /// <summary>Only a test's own call may do this: a newer build of the game is out (the versions answer names it as the newest, and least as the oldest still supported).</summary>
        public void ReleaseBuild(int build, int least = 0) { lock (gate) { data["versions"]["android"] = build.ToString(); data["versions"]["androidLeast"] = least.ToString(); } }

        public int Port { get; }
        public string BaseUrl => $"http://127.0.0.1:{Port}/";
        readonly List<string> requests = new List<string>();

        /// <summary>The ops asked for, in order (what a test can read back).</summary>
        public List<string> Requests { get { lock (gate) return new List<string>(requests); } }

        readonly Dictionary<string, string> logs = new Dictionary<string, string>();

        /// <summary>The session log lines the game has sent for the player (what support reads), or null.</summary>
        public string LogOf(string playerId)
        {
            lock (gate) return logs.TryGetValue(playerId, out string log) ? log : null;
        }

        /// <summary>The save last stored by state.save, as JSON ("" when nobody has saved yet).</summary>
        public string SavedState()
        {
            lock (gate)
                return players.Values.Where(p => p.State != null).OrderByDescending(p => p.SaveDate)
                    .Select(p => p.State.ToJsonString()).FirstOrDefault() ?? "";
        }

        public LocalGameServer(int port, string dataFile = null, string stateFile = null)
        {
            Port = port;
            dataFile = dataFile ?? Path.Combine(AppContext.BaseDirectory, "ServerData.json");
            data = JsonNode.Parse(File.ReadAllText(dataFile)).AsObject();
            this.stateFile = stateFile;
            if (stateFile != null && File.Exists(stateFile)) LoadState(JsonNode.Parse(File.ReadAllText(stateFile)).AsObject());
            else
                foreach (var team in (data["teams"] as JsonArray) ?? new JsonArray())
                    teams.Add(team.DeepClone().AsObject());
            listener.Prefixes.Add(BaseUrl);
        }

        void LoadState(JsonObject state)
        {
            nextId = state["nextId"].GetValue<int>();
            foreach (var t in state["teams"].AsArray()) teams.Add(t.DeepClone().AsObject());
            foreach (var p in state["players"].AsArray())
            {
                var player = new Player
                {
                    Id = p["id"].ToString(), Token = p["token"].ToString(), Name = p["name"]?.ToString(),
                    State = p["state"]?.DeepClone(), SaveDate = p["saveDate"].GetValue<long>(), TeamId = p["teamId"]?.ToString()
                };
                foreach (var session in p["sessions"]?.AsObject() ?? new JsonObject()) player.Sessions[session.Key] = session.Value.ToString();
                foreach (var g in p["inbox"].AsArray()) player.Inbox.Add(g.DeepClone().AsObject());
                foreach (var score in p["scores"].AsObject()) player.Scores[score.Key] = score.Value.GetValue<int>();
                players[player.Id] = player;
            }
        }

        // Writes players and teams to the state file, if there is one (called under the gate).
        void SaveState()
        {
            if (stateFile == null) return;
            var list = new JsonArray();
            foreach (var p in players.Values)
            {
                var scores = new JsonObject();
                foreach (var score in p.Scores) scores[score.Key] = score.Value;
                list.Add(new JsonObject
                {
                    ["id"] = p.Id, ["token"] = p.Token, ["sessions"] = new JsonObject(p.Sessions.Select(x => KeyValuePair.Create(x.Key, (JsonNode)x.Value))),
                    ["name"] = p.Name, ["state"] = p.State?.DeepClone(),
                    ["saveDate"] = p.SaveDate, ["teamId"] = p.TeamId,
                    ["inbox"] = new JsonArray(p.Inbox.Select(g => g.DeepClone()).ToArray()), ["scores"] = scores
                });
            }
            var state = new JsonObject
            {
                ["nextId"] = nextId, ["players"] = list, ["teams"] = new JsonArray(teams.Select(t => t.DeepClone()).ToArray())
            };
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(stateFile)));
            File.WriteAllText(stateFile, state.ToJsonString());
        }

        public LocalGameServer Start()
        {
            listener.Start();
            new Thread(Serve) { IsBackground = true, Name = "LocalGameServer" }.Start();
            return this;
        }

        public void Dispose()
        {
            try { listener.Stop(); listener.Close(); } catch (ObjectDisposedException) { }
        }

        void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                string reply;
                try { reply = Answer(context.Request); }
                catch (Exception e) { reply = Error(500, e.Message); }
                var bytes = Encoding.UTF8.GetBytes(reply);
                try
                {
                    context.Response.ContentType = "application/json";
                    context.Response.ContentLength64 = bytes.Length;
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
                // Stopped while answering, or the client has gone: there is no one left to answer.
                catch (Exception) when (!listener.IsListening) { return; }
                catch (Exception e) when (e is HttpListenerException || e is IOException || e is InvalidOperationException) { }
            }
        }

        string Answer(HttpListenerRequest request)
        {
            var path = request.Url.AbsolutePath.Trim('/');
            if (!path.StartsWith("v2/")) return Error(404, "unknown path");
            var op = path.Substring(3);
            string text;
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8)) text = reader.ReadToEnd();
            var body = string.IsNullOrWhiteSpace(text) ? new JsonObject() : (JsonNode.Parse(text) as JsonObject ?? new JsonObject());
            lock (gate)
            {
                requests.Add(op);
                var player = FindPlayer(request.Headers["Authorization"]);
                var reply = Handle(op, body, player);
                SaveState();
                return reply;
            }
        }

        Player FindPlayer(string authorization)
        {
            if (string.IsNullOrEmpty(authorization)) return null;
            var key = authorization.Substring(authorization.IndexOf(' ') + 1);
            return players.Values.FirstOrDefault(p => p.Sessions.ContainsValue(key) || p.Token == key);
        }

        string Handle(string op, JsonObject body, Player player)
        {
            if (op.StartsWith("bundles_v2/")) return data["bundles"].ToJsonString();
            switch (op)
            {
                case "versions": return Ok(data["versions"].DeepClone());
                case "link.login": return Login(body);
                case "offers.list": return Ok(data["offers"].DeepClone());
                case "advertise.init": return new JsonObject { ["inuse"] = false }.ToJsonString();
                case "log":
                    string id = body["data"]?["id"]?.ToString() ?? "";
                    logs[id] = (logs.TryGetValue(id, out string kept) ? kept : "") + body["data"]?["log"]?.ToString();
                    return Ok(null);
            }
            if (player == null) return Error(401, "no session");
            switch (op)
            {
                case "link.service": return Ok(null);
                case "tools.remove.user": players.Remove(player.Id); return Ok(null);
                case "state.load":
                    return Ok(new JsonObject
                    {
                        ["state"] = player.State?.DeepClone(), ["date"] = player.SaveDate.ToString(), ["ts"] = NowMs().ToString(),
                        ["debug"] = false, ["qa"] = false, ["uls"] = false, ["uss"] = false
                    });
                case "state.save": return Save(body, player);
                case "state.check_v2":
                    return Ok(new JsonObject { ["requests"] = 0, ["gifts"] = player.Inbox.Count, ["payments"] = new JsonArray(), ["ts"] = NowMs() });
                case "purchase.verification":
                    if (!AcceptNextPurchase) return Error(4, "purchase not verified");
                    AcceptNextPurchase = false;
                    return Ok(new JsonObject { ["id"] = "t" + (nextId++), ["test"] = false, ["deposits"] = new JsonArray() });
                case "events.list.authorize": return Ok(Events());
                case "offers_v3.event":
                case "track":
                case "notifications.enqueue": return Ok(null);
                case "gifts_v2.all":
                case "gifts_v2.list": return Ok(new JsonArray(player.Inbox.Select(g => g.DeepClone()).ToArray()));
                case "gifts_v2.send": return SendGifts(body, player);
                case "gifts_v2.accept":
                    var from = (body["from"] as JsonArray)?.Select(x => x.ToString()).ToList() ?? new List<string>();
                    player.Inbox.RemoveAll(g => from.Contains(g["user"].ToString()));
                    return Ok(null);
                case "tournament.list_v2":
                case "tournament.score_v2": return Tournaments(body, player);
                case "tournament.finish":
                    var finished = body["id"]?.ToString();
                    if (finished == null || !endedTournaments.Contains(finished)) return Error(101, "the tournament has not ended");
                    if (!player.Finished.Add(finished)) return Error(102, "the tournament's reward was taken");
                    return Ok(TournamentOf(player, finished));
                case "tournament.lb": return LeaderBoard(body, player);
            }
            if (op.StartsWith("team.")) return Team(op.Substring(5), body, player);
            return Error(1, "unknown op " + op);
        }

        // The events with their times: as the data gives them (start, end in ms), or counted from the
        // moment this server started ("startIn", "endIn" in seconds), fixed from then on as a running event's are.
        JsonArray Events()
        {
            var list = data["events"].DeepClone().AsArray();
            foreach (var e in list.Select(x => x.AsObject()))
                foreach (var (time, from) in new[] { ("start", "startIn"), ("end", "endIn") })
                    if (e.Remove(from, out var seconds)) e[time] = started + seconds.GetValue<long>() * 1000;
            return list;
        }

        string Login(JsonObject body)
        {
            var token = body["token"]?.ToString();
            bool isNew = token == null || !players.Values.Any(p => p.Token == token);
            Player player;
            if (isNew)
            {
                player = new Player { Id = (nextId++).ToString(), Token = Guid.NewGuid().ToString("N"), Name = body["name"]?.ToString() };
                players[player.Id] = player;
            }
            else player = players.Values.First(p => p.Token == token);
            string session = player.Sessions[body["device"]?.ToString() ?? ""] = Guid.NewGuid().ToString("N");
            return Ok(new JsonObject
            {
                ["id"] = player.Id, ["token"] = player.Token, ["session"] = session, ["reason"] = "",
                ["ab"] = new JsonArray(), ["abEvents"] = new JsonArray(), ["isNewUser"] = isNew, ["ip"] = "127.0.0.1",
                ["gdpr"] = false, ["maxLevels"] = data["maxLevels"]?.DeepClone() ?? new JsonArray()
            });
        }

        string Save(JsonObject body, Player player)
        {
            long previous = body["previous"]?.GetValue<long>() ?? 0;
            if (player.State != null && previous != player.SaveDate) return Error(100, "the save's base is stale");
            player.State = body["state"]?.DeepClone();
            player.SaveDate = Math.Max(NowMs(), player.SaveDate + 1);
            return Ok(new JsonObject { ["date"] = player.SaveDate.ToString() });
        }

        string SendGifts(JsonObject body, Player player)
        {
            foreach (var to in (body["to"] as JsonArray) ?? new JsonArray())
                if (players.TryGetValue(to.ToString(), out var friend))
                    friend.Inbox.Add(new JsonObject
                    {
                        ["user"] = int.Parse(player.Id), ["name"] = player.Name, ["fbid"] = "", ["aid"] = 0, ["message"] = body["message"]?.ToString(),
                        ["typeId"] = body["typeId"]?.DeepClone(), ["amount"] = body["amount"]?.DeepClone(), ["isReq"] = body["requests"]?.DeepClone(),
                        ["date"] = NowMs() / 1000
                    });
            return Ok(null);
        }

        string Tournaments(JsonObject body, Player player)
        {
            foreach (var score in (body["scores"] as JsonArray) ?? new JsonArray())
            {
                var type = score["type"].ToString();
                player.Scores[type] = player.Scores.GetValueOrDefault(type) + score["value"].GetValue<int>();
            }
            var list = new JsonArray();
            foreach (var t in (data["tournaments"] as JsonArray) ?? new JsonArray())
                // A team's tournament is the player's only while they are in a team.
                if (!IsTeamType(t["type"].ToString()) || TeamOf(player) != null) list.Add(TournamentOf(player, t["id"].ToString()));
            return Ok(list);
        }

        JsonNode TournamentOf(Player player, string id)
        {
            var t = ((data["tournaments"] as JsonArray) ?? new JsonArray()).FirstOrDefault(x => x["id"].ToString() == id)?.DeepClone();
            if (t != null) t["s"] = player.Scores.GetValueOrDefault(t["type"].ToString());
            // A team's tournament: "s" is the team's score (its members' scores added), "su" the player's own.
            if (t != null && IsTeamType(t["type"].ToString()) && TeamOf(player) != null)
            {
                t["su"] = t["s"].DeepClone();
                t["s"] = TeamScore(TeamOf(player), t["type"].ToString());
            }
            if (t != null && endedTournaments.Contains(id)) t["st"] = player.Finished.Contains(id) ? "taken" : "end";
            return t;
        }

        string LeaderBoard(JsonObject body, Player player)
        {
            var type = body["type"]?.ToString();
            if (type != null && IsTeamType(type)) return TeamLeaderBoard(type, body["teamTableType"]?.ToString(), player);
            var ranked = players.Values.Where(p => type != null && p.Scores.ContainsKey(type)).OrderByDescending(p => p.Scores[type]).ToList();
            var list = new JsonArray(ranked.Select((p, i) => (JsonNode)new JsonObject
            {
                ["id"] = p.Id, ["rank"] = i + 1, ["aid"] = 0, ["name"] = p.Name, ["score"] = p.Scores[type], ["avatar"] = 0, ["isTeam"] = false, ["fb"] = "", ["mine"] = p == player
            }).ToArray());
            return Ok(new JsonArray(new JsonObject { ["type"] = type, ["id"] = type, ["totalCount"] = ranked.Count, ["pointTarget"] = 0, ["list"] = list }));
        }

        // The team tournaments' boards: "players" ranks the members of the player's team by their scores,
        // any other table the teams by their team scores. The chest's goal is the tournament's "pointTarget".
        string TeamLeaderBoard(string type, string table, Player player)
        {
            var team = TeamOf(player);
            int target = ((data["tournaments"] as JsonArray) ?? new JsonArray()).FirstOrDefault(t => t["type"].ToString() == type)?["pointTarget"]?.GetValue<int>() ?? 0;
            var rows = table == "players"
                ? (team == null ? new List<JsonObject>() : ((JsonArray)team["members"]).Select(m => new JsonObject
                {
                    ["id"] = m["id"].GetValue<int>(), ["name"] = m["name"]?.ToString(), ["score"] = MemberScore(m, type), ["isTeam"] = false,
                    ["mine"] = m["id"].ToString() == player.Id
                }).ToList())
                : teams.Select(t => new JsonObject
                {
                    ["id"] = t["tid"].GetValue<int>(), ["name"] = t["name"].ToString(), ["score"] = TeamScore(t, type), ["isTeam"] = true, ["mine"] = t == team
                }).ToList();
            rows = rows.OrderByDescending(r => r["score"].GetValue<int>()).ToList();
            for (int i = 0; i < rows.Count; i++)
            {
                rows[i]["rank"] = i + 1;
                rows[i]["aid"] = 0;
                rows[i]["avatar"] = "0";
                rows[i]["fb"] = "";
            }
            return Ok(new JsonArray(new JsonObject
            {
                ["type"] = type, ["id"] = type, ["totalCount"] = rows.Count, ["pointTarget"] = target, ["list"] = new JsonArray(rows.ToArray())
            }));
        }

        static bool IsTeamType(string type) => type.StartsWith("_team");

        JsonObject TeamOf(Player player) => teams.FirstOrDefault(t => t["tid"].ToString() == player.TeamId);

        int TeamScore(JsonObject team, string type) => ((JsonArray)team["members"]).Sum(m => MemberScore(m, type));

        // A member's score: a player of this server posts theirs; the data file's members bring theirs with them.
        int MemberScore(JsonNode member, string type) =>
            players.TryGetValue(member["id"].ToString(), out var p) ? p.Scores.GetValueOrDefault(type) : member["scores"]?[type]?.GetValue<int>() ?? 0;

        string Team(string op, JsonObject body, Player player)
        {
            JsonObject team = TeamOf(player);
            switch (op)
            {
                case "create":
                    team = new JsonObject
                    {
                        ["tid"] = nextId++, ["name"] = body["name"]?.ToString(), ["aid"] = body["aid"]?.DeepClone() ?? 0,
                        ["d"] = body["d"]?.ToString() ?? "", ["tt"] = body["tt"]?.DeepClone() ?? 0, ["ml"] = body["ml"]?.DeepClone() ?? 0,
                        ["ce"] = int.Parse(player.Id), ["mc"] = 0, ["members"] = new JsonArray(), ["chat"] = new JsonArray()
                    };
                    teams.Add(team);
                    Join(team, player);
                    return Ok(null);
                case "update":
                    if (team == null) return Error(104, "not in a team");
                    foreach (var key in new[] { "name", "aid", "d", "tt", "ml" })
                        if (body[key] != null) team[key] = body[key].DeepClone();
                    return Ok(null);
                case "my": return team == null ? Error(104, "not in a team") : Ok(team.DeepClone());
                case "join":
                    if (player.TeamId != null) return Error(105, "already in a team");
                    team = teams.FirstOrDefault(t => t["tid"].ToString() == body["teamId"]?.ToString());
                    if (team == null) return Error(106, "no such team");
                    Join(team, player);
                    return Ok(0);
                case "exit":
                    if (team == null) return Error(104, "not in a team");
                    var members = (JsonArray)team["members"];
                    members.Remove(members.First(m => m["id"].ToString() == player.Id));
                    team["mc"] = members.Count;
                    player.TeamId = null;
                    return Ok(null);
                case "members":
                    team = teams.FirstOrDefault(t => t["tid"].ToString() == body["teamId"]?.ToString()) ?? team;
                    return team == null ? Error(106, "no such team") : Ok(team["members"].DeepClone());
                case "find":
                    // "id:<tid>" asks for one team, "*recommend*" for the open teams the player's level may join,
                    // "*globalRank*" for the teams by rating; anything else is a part of a name.
                    var name = body["teamName"]?.ToString() ?? "";
                    IEnumerable<JsonObject> found = teams.Where(t => t["name"].ToString().Contains(name, StringComparison.OrdinalIgnoreCase));
                    if (name.StartsWith("id:")) found = teams.Where(t => t["tid"].ToString() == name.Substring(3));
                    else if (name == "*recommend*") found = teams.Where(t => t["tt"]?.GetValue<int>() == 0 && (t["ml"]?.GetValue<int>() ?? 0) <= Level(player));
                    else if (name == "*globalRank*") found = teams.OrderByDescending(t => t["pw"]?.GetValue<int>() ?? 0);
                    return Ok(new JsonArray(found.Select(t => t.DeepClone()).ToArray()));
                case "chat.send":
                    if (team == null) return Error(104, "not in a team");
                    Chat(team).Add(new JsonObject
                    {
                        ["id"] = nextId++, ["t"] = NowMs(), ["s"] = body["subject"]?.ToString(), ["m"] = body["text"]?.ToString(), ["uid"] = int.Parse(player.Id)
                    });
                    return Ok(null);
                case "chat.edit":
                case "chat.del":
                    var message = team == null ? null : Chat(team).FirstOrDefault(m => m["id"].ToString() == body["id"]?.ToString());
                    if (message == null) return Error(1, "no such message");
                    if (op == "chat.del") Chat(team).Remove(message);
                    else
                    {
                        message["m"] = body["text"]?.ToString();
                        if (!string.IsNullOrEmpty(body["type"]?.ToString())) message["s"] = body["type"].ToString();
                    }
                    return Ok(null);
                case "chat.messages":
                    var chat = team == null ? new JsonArray() : Chat(team);
                    return Ok(new JsonObject
                    {
                        ["lastMessageTime"] = chat.Select(m => m["t"].GetValue<long>()).DefaultIfEmpty(0).Max(), ["messages"] = chat.DeepClone()
                    });
                case "chat.have-a-new-message":
                    long since = body["lastMessageTime"]?.GetValue<long>() ?? 0;
                    return Ok(team != null && Chat(team).Any(m => m["t"].GetValue<long>() > since));
            }
            return Error(1, "unknown op team." + op);
        }

        void Join(JsonObject team, Player player)
        {
            var members = (JsonArray)team["members"];
            members.Add(new JsonObject
            {
                ["id"] = int.Parse(player.Id), ["name"] = player.Name, ["aid"] = 0, ["fb"] = "", ["level"] = Level(player), ["teamHelps"] = 0,
                ["on"] = true, ["online"] = NowMs()
            });
            team["mc"] = members.Count;
            player.TeamId = team["tid"].ToString();
        }

        // A team's chat, kept with the team (the teams of the data file start without one).
        static JsonArray Chat(JsonObject team) => (team["chat"] ??= new JsonArray()).AsArray();

        // The player's level as their last save has it (a new player is on level 1).
        static int Level(Player player) => player?.State?["progressData"]?["Match3Level"]?.GetValue<int>() ?? 1;

        static long NowMs() => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

        static string Ok(JsonNode payload) =>
            new JsonObject { ["status"] = "ok", ["code"] = 0, ["data"] = payload }.ToJsonString();

        static string Error(int code, string message) =>
            new JsonObject { ["status"] = "error", ["code"] = code, ["gameErrorMessage"] = message }.ToJsonString();
    }
}
