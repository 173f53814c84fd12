// Stand-in game server's rules: players and tokens, wallet, game list, pay tables, deal and draw
// with bonuses and free-spin runs, the leaderboard and the CMS pages. State lives in memory.
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer;

public class Game
{
    class Player { public string Name, Password, Country; public bool Age18, Age21; public double Balance = 1000.00, Denomination; }
    record Card(string Suit, string Rank);
    class Hand { public List<Card> Deck; }
    class Session
    {
        public string Player, GameType, PayTableId, RunId;
        public int Hands, Bet, BonusBet, ScreamingBet;
        public bool Bonus, Screaming;
        public double Denomination;
        public List<Card> Cards;
        public List<Hand> HandDecks;
        public List<(string text, bool spin)> Picks;
        public int PickIndex, ProCardIndex = -1;
        public List<int> ScreamingBonus;
    }
    class Run { public string Player; public int Total, Played; public long TotalPayout, StartPayout; }
    record Win(string Player, string GameType, string Ranking, string Title, long HandPayout, long Total, int Multiplier, long Screaming,
        bool BonusWon, bool Spin, bool ScreamingWon, List<Card> Cards, long GameId, long DrawId);

    static readonly JsonSerializerOptions Exact = new() { PropertyNamingPolicy = null };
    static readonly string[] Suits = { "S", "H", "D", "C" };
    static readonly string[] Ranks = { "2", "3", "4", "5", "6", "7", "8", "9", "10", "J", "Q", "K", "A" };
    static readonly string[] Rankings = { "JACKS_OR_BETTER", "TWO_PAIR", "THREE_OF_A_KIND", "STRAIGHT", "FLUSH", "FULL_HOUSE", "FOUR_OF_A_KIND", "STRAIGHT_FLUSH", "ROYAL_FLUSH" };
    static readonly string[] Titles = { "Jacks or Better", "Two Pair", "Three of a Kind", "Straight", "Flush", "Full House", "Four of a Kind", "Straight Flush", "Royal Flush" };
    static readonly double[] Denominations = { 0.01, 0.05, 0.25, 1.00 };
    static readonly (string id, string type, string title, int screaming)[] Games =
        { ("G1", "CLASSIC", "Classic", 0), ("G2", "PROFESSIONAL", "Professional", 0), ("G3", "SCREAMINS_HOT", "Screamin Hot", 5) };

    public static readonly object[] PayTables = { Table("PT1", "9/6 Jacks or Better", "THREE_OF_A_KIND", 9, 6), Table("PT2", "8/5 Jacks or Better", "FULL_HOUSE", 8, 5) };

    readonly object gate = new();
    readonly Random random;
    readonly Dictionary<string, Player> players = new();
    readonly Dictionary<string, string> tokens = new();
    readonly Dictionary<string, Session> sessions = new();
    readonly Dictionary<string, Run> runs = new();
    readonly List<Win> wins = new();
    readonly Dictionary<string, JsonObject> pages;
    JsonNode nextDeal;
    long nextId = 1000;
    public string IdleTimeout { get; }

    public Game(int seed, string idleTimeout, string cmsFile)
    {
        random = new Random(seed);
        IdleTimeout = idleTimeout;
        pages = JsonSerializer.Deserialize<Dictionary<string, JsonObject>>(File.ReadAllText(cmsFile));
    }

    static object Table(string id, string title, string onwards, int fullHouse, int flush)
    {
        int[] pays = { 1, 2, 3, 4, flush, fullHouse, 25, 50, 250 };
        return new
        {
            payTableType = "JACKS_OR_BETTER", recordId = id, title, bonusApplicableOnwards = onwards,
            payOutList = Enumerable.Range(0, 9).Reverse().Select(i => new
            {
                handRanking = Rankings[i], title = Titles[i],
                betPayout = Enumerable.Range(1, 5).Select(b => new { bet = b, payOut = i == 8 && b == 5 ? 4000 : pays[i] * b }).ToList(),
            }).ToList(),
        };
    }

    public static IResult Ok(object packet, string message = "") => Results.Json(new { errorCode = 0, success = true, message, responsePacket = packet }, Exact);
    public static IResult Fail(int code, string message) => Results.Json(new { errorCode = code, success = false, message }, Exact);

    static string Str(JsonNode body, string key) => body?[key] is JsonValue v && v.TryGetValue(out string s) ? s : null;
    static bool Bool(JsonNode body, string key) => body?[key] is JsonValue v && v.TryGetValue(out bool b) && b;
    static double Num(JsonNode body, string key) => body?[key] is JsonValue v && v.TryGetValue(out double d) ? d : 0;

    public string PlayerOf(string token)
    {
        lock (gate) return !string.IsNullOrEmpty(token) && tokens.TryGetValue(token, out string p) && players.ContainsKey(p) ? p : null;
    }

    public IResult Register(JsonNode body)
    {
        string name = Str(body, "userName"), password = Str(body, "password");
        if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(password)) return Fail(2, "User name and password are required.");
        lock (gate)
        {
            if (players.ContainsKey(name)) return Fail(3, "User name already exists.");
            players[name] = new Player { Name = name, Password = password, Country = Str(body, "country"), Age18 = Bool(body, "age18Plus"), Age21 = Bool(body, "age21Plus") };
        }
        return Ok(new { userName = name }, "Registration successful. Please login.");
    }

    public IResult Login(JsonNode body)
    {
        string name = Str(body, "userName");
        lock (gate)
        {
            if (name == null || !players.TryGetValue(name, out Player p) || p.Password != Str(body, "password"))
                return Fail(1, "Invalid user name or password.");
            string token = Guid.NewGuid().ToString("N");
            tokens[token] = name;
            return Ok(new { userName = name, secreteKey = token }, "Login successful.");
        }
    }

    /// <summary>For the tests: what the server stored for a player.</summary>
    public (string country, bool age18, bool age21, double balance, double denomination) Stored(string name)
    {
        lock (gate) return players.TryGetValue(name, out Player p) ? (p.Country, p.Age18, p.Age21, p.Balance, p.Denomination) : default;
    }

    public IResult Page(string page) =>
        pages.TryGetValue(page, out JsonObject p) ? Ok(new { key = (string)p["key"], value = (string)p["value"] }) : Results.NotFound();

    public IResult Balance(string player) { lock (gate) return Ok(Math.Round(players[player].Balance, 2)); }

    public IResult RefreshChips(string player)
    {
        lock (gate)
        {
            if (players[player].Balance < 1000) players[player].Balance = 1000.00;
            return Ok(players[player].Balance);
        }
    }

    public IResult UpdateDenomination(string player, JsonNode body)
    {
        lock (gate) players[player].Denomination = Num(body, "denomination");
        return Ok(null, "Denomination updated.");
    }

    public IResult DeleteAccount(string player)
    {
        lock (gate)
        {
            players.Remove(player);
            foreach (string t in tokens.Where(t => t.Value == player).Select(t => t.Key).ToList()) tokens.Remove(t);
        }
        return Ok(null, "Account deleted.");
    }

    public IResult GameList(string player)
    {
        lock (gate)
            return Ok(new
            {
                gameConfigurationList = Games.Select(g => new
                {
                    recordId = g.id, gameType = g.type, minimumBet = 1, maximumBet = 5, betIncrementBy = 1, perimeterBonusBet = 5,
                    screamingBonusBet = g.screaming, showBonusPerimeter = true, gamePublished = true, gameTitle = g.title,
                }).ToList(),
                denominationList = Denominations.Select((d, i) => new { recordId = "D" + (i + 1), amount = d }).ToList(),
                denomination = players[player].Denomination,
            });
    }

    public void FixNextDeal(JsonNode body) { lock (gate) nextDeal = body; }

    List<Card> Shuffled(IEnumerable<Card> without)
    {
        var deck = Suits.SelectMany(s => Ranks.Select(r => new Card(s, r))).Where(c => !without.Contains(c)).ToList();
        for (int i = deck.Count - 1; i > 0; i--) { int j = random.Next(i + 1); (deck[i], deck[j]) = (deck[j], deck[i]); }
        return deck;
    }

    static object Model(Card c, int index, bool held = false, long multiplier = -1) => new
    {
        sequence = index + 1, index, suit = c.Suit, rank = c.Rank, facesSuits = c.Rank + c.Suit, heldCard = held,
        cardCount2 = 0, cardCount1 = 0, heldCardIndex = held ? index : -1, bonusCardMultiplier = multiplier,
    };

    public IResult Deal(string player, JsonNode body)
    {
        lock (gate)
        {
            var config = Games.FirstOrDefault(g => g.id == Str(body, "gameConfigRecordId"));
            if (config.id == null) return Fail(15, "Invalid game selection.");
            Player p = players[player];
            var s = new Session
            {
                Player = player, GameType = config.type, PayTableId = Str(body, "payTableRecordId") ?? "PT1",
                Hands = Math.Clamp((int)Num(body, "dealHandCount"), 1, 3), Bet = Math.Clamp((int)Num(body, "bet"), 1, 5),
                Bonus = Bool(body, "bonus"), Screaming = Bool(body, "bonusScreamingHot") && config.screaming > 0,
                Denomination = Num(body, "denomination"),
            };
            s.BonusBet = s.Bonus ? (int)Num(body, "bonusBet") : 0;
            s.ScreamingBet = s.Screaming ? config.screaming : 0;
            string runId = Str(body, "spinWheelRecordId");
            if (!string.IsNullOrEmpty(runId) && runs.TryGetValue(runId, out Run run) && run.Player == player && run.Played < run.Total) s.RunId = runId;
            else
            {
                double cost = (s.Hands * s.Bet + s.BonusBet + s.ScreamingBet) * s.Denomination;
                if (cost > p.Balance + 1e-9) return Fail(5, "Insufficient fund for this transaction.");
                p.Balance = Math.Round(p.Balance - cost, 2);
            }

            JsonNode fix = nextDeal;
            nextDeal = null;
            s.Cards = fix?["cards"] is JsonArray fixedCards
                ? fixedCards.Select(c => new Card((string)c["suit"], (string)c["rank"])).ToList()
                : Shuffled(Array.Empty<Card>()).Take(5).ToList();
            s.HandDecks = Enumerable.Range(0, s.Hands).Select(_ => new Hand { Deck = Shuffled(s.Cards) }).ToList();

            if (s.Bonus)
            {
                s.Picks = Enumerable.Range(0, 20).Select(i => i % 5 == 2 ? ("SPIN", true) : ((2 + random.Next(9)) + "X", false)).ToList();
                s.PickIndex = random.Next(20);
                if (Str(fix, "pick") is string pick)
                {
                    s.PickIndex = fix["pickIndex"] is JsonNode at ? (int)at : s.PickIndex;
                    s.Picks[s.PickIndex] = (pick, pick == "SPIN");
                }
                if (config.type == "PROFESSIONAL") s.ProCardIndex = Math.Clamp((int)Num(body, "bonusCardIndexForProGame"), 0, 4);
            }
            if (s.Screaming)
            {
                bool won = fix?["screaming"] is JsonArray || (fix == null && random.Next(3) == 0);
                if (won)
                    s.ScreamingBonus = fix?["screaming"] is JsonArray bonus ? bonus.Select(b => (int)b).ToList()
                        : Enumerable.Range(0, s.Hands).Select(_ => 2 + random.Next(4)).ToList();
            }

            string id = (nextId++).ToString();
            sessions[id] = s;
            Run current = s.RunId == null ? null : runs[s.RunId];
            long proMultiplier = s.ProCardIndex < 0 ? -1 : s.Picks[s.PickIndex].spin ? 0 : long.Parse(s.Picks[s.PickIndex].text.TrimEnd('X'));
            return Ok(new
            {
                gamePlaySessionId = id, gameConfigRecordId = config.id, payTableRecordId = s.PayTableId,
                dealCards = s.Cards.Select((c, i) => Model(c, i, false, i == s.ProCardIndex ? proMultiplier : -1)).ToList(),
                bonusCard = s.ProCardIndex >= 0 ? Model(s.Cards[s.ProCardIndex], s.ProCardIndex) : null,
                denomination = s.Denomination, bet = s.Bet, bonus = s.Bonus, bonusBet = s.BonusBet, playerBalance = p.Balance,
                beanBonusMultiplierList = (s.Picks ?? new()).Select((b, i) => new { bonusMultiplierStr = b.text, spin = b.spin, selected = i == s.PickIndex }).ToList(),
                bonusMultiplierIndex = s.PickIndex, spinTotal = current?.Total ?? 0, spinPlayed = current?.Played ?? 0,
                screamingHotBonusWon = s.ScreamingBonus != null, screamingHotBonusJson = ScreamingJson(s), demoGame = false,
            });
        }
    }

    static string ScreamingJson(Session s) => s.ScreamingBonus == null ? null
        : JsonSerializer.Serialize(s.ScreamingBonus.Select((b, i) => new { row = i, bonus = b }));

    public IResult Draw(string player, JsonNode body)
    {
        lock (gate)
        {
            string id = Str(body, "gamePlaySessionId");
            if (id == null || !sessions.TryGetValue(id, out Session s) || s.Player != player) return Fail(16, "Game session not found.");
            sessions.Remove(id);
            Player p = players[player];
            var held = new bool[5];
            if (body?["heldCards"] is JsonArray list)
                foreach (JsonNode c in list)
                {
                    int index = (int)Num(c, "index");
                    if (index >= 0 && index < 5 && Bool(c, "heldCard")) held[index] = true;
                }

            JsonObject table = JsonSerializer.SerializeToNode(PayTables.First(t => JsonSerializer.SerializeToNode(t)["recordId"].ToString() == s.PayTableId)).AsObject();
            int onwards = Array.IndexOf(Rankings, (string)table["bonusApplicableOnwards"]);
            var pick = s.Picks?[s.PickIndex];
            int multiplier = pick == null || pick.Value.spin ? 0 : int.Parse(pick.Value.text.TrimEnd('X'));
            var hands = new List<object>();
            long gamePayout = 0;
            bool spinWon = false;
            for (int h = 0; h < s.Hands; h++)
            {
                var cards = new List<Card>();
                int next = 0;
                for (int i = 0; i < 5; i++) cards.Add(held[i] ? s.Cards[i] : s.HandDecks[h].Deck[next++]);
                int rank = Rank(cards);
                long pay = rank < 0 ? 0 : table["payOutList"].AsArray().First(o => (string)o["handRanking"] == Rankings[rank])["betPayout"][s.Bet - 1]["payOut"].GetValue<int>();
                bool bonusWon = s.Bonus && rank >= onwards && onwards >= 0;
                bool spin = bonusWon && pick.Value.spin;
                long total = bonusWon && !spin ? pay * multiplier : pay;
                long hot = s.ScreamingBonus != null && h < s.ScreamingBonus.Count ? s.ScreamingBonus[h] : 0;
                bool hotWon = hot > 0 && pay > 0;
                if (hotWon) total *= hot;
                spinWon |= spin;
                gamePayout += total;
                long gameId = long.Parse(id), drawId = nextId++;
                if (total > 0)
                    wins.Add(new Win(player, s.GameType, Rankings[rank], Titles[rank], pay, total, bonusWon && !spin ? multiplier : 0, hotWon ? hot : 0,
                        bonusWon, spin, hotWon, cards, gameId, drawId));
                hands.Add(new
                {
                    rowIndex = h, dealCards = cards.Select((c, i) => Model(c, i, held[i])).ToList(),
                    handRanking = rank < 0 ? "" : Rankings[rank], handRankingTitle = rank < 0 ? "" : Titles[rank], handRankingPayout = pay,
                    totalPayout = total, bonusMultiplier = bonusWon && !spin ? multiplier : 0, bonusWon, spinBonus = spin,
                    screamingHotBonusWon = hotWon, screamingHotBonusMultiplier = hotWon ? hot : 0,
                });
            }
            p.Balance = Math.Round(p.Balance + gamePayout * s.Denomination, 2);

            Run run = s.RunId == null ? null : runs[s.RunId];
            string runId = s.RunId;
            bool start = false;
            int counter = 0;
            if (run != null)
            {
                run.Played += s.Hands;
                run.TotalPayout += gamePayout;
            }
            else if (spinWon)
            {
                counter = new[] { 3, 6, 9, 12, 15 }[random.Next(5)];
                runId = "R" + nextId++;
                runs[runId] = run = new Run { Player = player, Total = counter, Played = 0, TotalPayout = gamePayout, StartPayout = gamePayout };
                start = true;
            }
            return Ok(new
            {
                gamePlayDrawDataList = hands, denomination = s.Denomination, bet = s.Bet, bonus = s.Bonus, bonusBet = s.BonusBet,
                bonusCard = s.ProCardIndex >= 0 ? Model(s.Cards[s.ProCardIndex], s.ProCardIndex) : null,
                bonusMultiplierIndex = s.PickIndex, bonusMultiplier = multiplier,
                totalPayout = run?.TotalPayout ?? gamePayout, spinWinningGamePayout = run?.StartPayout ?? 0, currentGamePayout = gamePayout,
                playerBalance = p.Balance, spinWheelRecordId = runId, spinWheelNumberList = start ? "3,6,9,12,15" : null,
                startSpinWheel = start, nextFreeSpin = run != null && run.Played < run.Total, spinTotal = run?.Total ?? 0,
                spinPlayed = run?.Played ?? 0, screamingHotBonusWon = s.ScreamingBonus != null, screamingHotBonusJson = ScreamingJson(s),
                spinWinCounter = counter,
            });
        }
    }

    /// <summary>Index into Rankings, or -1 when the hand pays nothing.</summary>
    static int Rank(List<Card> cards)
    {
        int[] values = cards.Select(c => Array.IndexOf(Ranks, c.Rank) + 2).OrderBy(v => v).ToArray();
        bool flush = cards.All(c => c.Suit == cards[0].Suit);
        bool wheel = values.SequenceEqual(new[] { 2, 3, 4, 5, 14 });
        bool straight = wheel || (values.Distinct().Count() == 5 && values[4] - values[0] == 4);
        var groups = values.GroupBy(v => v).Select(g => (value: g.Key, count: g.Count())).OrderByDescending(g => g.count).ToList();
        if (straight && flush) return values[0] == 10 ? 8 : 7;
        if (groups[0].count == 4) return 6;
        if (groups[0].count == 3 && groups[1].count == 2) return 5;
        if (flush) return 4;
        if (straight) return 3;
        if (groups[0].count == 3) return 2;
        if (groups[0].count == 2 && groups[1].count == 2) return 1;
        if (groups[0].count == 2 && groups[0].value >= 11) return 0;
        return -1;
    }

    public IResult Leaderboard()
    {
        lock (gate)
            return Ok(wins.OrderByDescending(w => w.Total).Take(10).Select((w, i) => new
            {
                winningPosition = i + 1, playerId = w.Player, gameType = w.GameType, handRanking = w.Ranking, winningAmount = w.Total,
                gamePlayDataId = w.GameId, gamePlayDrawDataId = w.DrawId, playerUsername = w.Player,
                cardsJson = JsonSerializer.Serialize(w.Cards.Select((c, j) => Model(c, j)), Exact), cards = w.Cards.Select((c, j) => Model(c, j)).ToList(),
                screamingHotBonusWon = w.ScreamingWon, bonusWon = w.BonusWon, spinBonus = w.Spin, totalPayout = w.Total.ToString(),
                screamingHotBonusMultiplier = w.Screaming.ToString(), bonusMultiplier = w.Multiplier.ToString(), handRankingTitle = w.Title,
                handRankingPayout = w.HandPayout.ToString(),
            }).ToList());
    }
}
