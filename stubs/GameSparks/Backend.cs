// Stand-in for the game's GameSparks cloud backend: an in-process server that answers each request at once and keeps one record per player in <persistentDataPath>/backend.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace GameSparks
{
    public static class Backend
    {
        private class Timer
        {
            public double Start;
            public int Duration;
        }

        private class Account
        {
            public string PlayerId;
            public string PasswordHash;
        }

        private class Player
        {
            public string Id;
            public string DisplayName;
            public Dictionary<string, int> Currency = CurrencyCodes.ToDictionary(c => c, c => 0);
            public bool GotStarterCurrency;
            public int HighestLevelReached;
            public int? CurrentZone;
            public int CatchUpTime;
            public int NumKeys;
            public int HasAgreed;
            public JObject Options;
            public JObject Potions;
            public List<string> Purchases = new List<string>();
            public List<string> CompletedTasks = new List<string>();
            public List<int> EarnedAchievements = new List<int>();
            public List<int> IncrementorLevels = new List<int>();
            public int[] BuildingLocations = Enumerable.Repeat(-1, VillageSlots).ToArray();
            public Dictionary<string, Timer> Timers = new Dictionary<string, Timer>();
            public List<double> AdWatchTimes = new List<double>();
            public int TotalWatched;
            public Dictionary<string, JObject> Characters = new Dictionary<string, JObject>();
            // Item instances; "place" is "mule", "warehouse" or the id of the character wearing it, so each item is in one place.
            public Dictionary<string, JObject> Items = new Dictionary<string, JObject>();
        }

        private class Store
        {
            public Dictionary<string, Player> Players = new Dictionary<string, Player>();
            public Dictionary<string, string> Devices = new Dictionary<string, string>();
            public Dictionary<string, string> FacebookTokens = new Dictionary<string, string>();
            public Dictionary<string, string> GoogleCodes = new Dictionary<string, string>();
            public Dictionary<string, Account> Users = new Dictionary<string, Account>();
            public double Clock;  // the server time of the last save, so that a restart never goes back in time
        }

        private static readonly string[] CurrencyCodes = { "GD", "FD", "WD", "OR", "GM", "CR" };  // ServerManager.ServerResourceCodes
        private const int VillageSlots = 9;  // BuildingManager.NUM_BUILDINGS
        private const int ContainerSize = 20;  // mule and warehouse hold 20 items, PlayerManager.AddItemToMule/AddItemToWarehouse
        private const int Cottage = 1;  // FinalizeCharacterButton builds the Cottage as BuildingType 1
        // ProgressManager.BuildMaesterCottageTask promises "enough spare [wood] to build your first cottage"; the Cottage price lives in the content (BuildingData), which must ask no more.
        public const int StarterWood = 100;
        private static readonly string[] CharacterArrays = { "attributeLevels", "talentLevels", "abilityLevels", "abilityExperience", "cottageLevels" };
        private static readonly JsonSerializerSettings Json = new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace, Formatting = Formatting.Indented };

        private static Store store;
        private static string storePath;
        private static string signedIn;
        private static double clockBase = double.NaN;
        private static double clockLast;

        // Stand-in call for tests: forget the in-memory state, the signed-in player and undelivered replies; the next use reloads backend.json.
        public static void Reset()
        {
            store = null;
            signedIn = null;
            GameSparksUnity.ClearQueue();
        }

        internal static JObject Handle(JObject request)
        {
            string path = Path.Combine(Application.persistentDataPath, "backend.json");
            if (store == null || path != storePath)
            {
                storePath = path;
                signedIn = null;
                clockBase = double.NaN;
                // Unlike the hosted GameSparks service, whose players live on its servers whatever
                // a device does, every account here lives in one local file: a different
                // persistentDataPath gives a different set of players, and each load signs the
                // current player out and restarts the clock base.
                store = File.Exists(path) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(path), Json) : new Store();
            }
            string requestClass = (string)request["@class"];
            string responseClass = requestClass == ".LogEventRequest" ? ".LogEventResponse" : requestClass == ".RegistrationRequest" ? ".RegistrationResponse" : ".AuthenticationResponse";
            var reply = new JObject { ["@class"] = responseClass };
            try
            {
                if (requestClass == ".LogEventRequest")
                {
                    string key = (string)request["eventKey"];
                    if (signedIn == null || !store.Players.ContainsKey(signedIn))
                    {
                        throw Error("NOTAUTHORIZED");
                    }
                    if (key == null || !Events.TryGetValue(key, out var handler))
                    {
                        throw Error("UNKNOWN EVENT " + key);
                    }
                    reply["scriptData"] = (handler(store.Players[signedIn], request) ?? new JObject()).DeepClone();
                    if (!key.StartsWith("Get"))
                    {
                        Save();
                    }
                }
                else
                {
                    signedIn = SignIn(requestClass, request);
                    // The reply carries only userId, where a GameSparks authentication response
                    // also reports the player's display name and whether the player is new.
                    reply["userId"] = signedIn;
                    Save();
                }
            }
            catch (Exception e)
            {
                reply["error"] = new JObject { ["DETAILS"] = e.Message };
                if (requestClass == ".LogEventRequest")
                {
                    reply["scriptData"] = new JObject();
                }
            }
            return reply;
        }

        private static void Save()
        {
            store.Clock = Now();
            Directory.CreateDirectory(Path.GetDirectoryName(storePath));
            // Every save rewrites the whole file, all players at once as indented JSON, rather
            // than updating records in a hosted database as GameSparks does.
            File.WriteAllText(storePath, JsonConvert.SerializeObject(store, Json));
        }

        private static Exception Error(string details) => new InvalidOperationException(details);

        // Server time in Unix seconds: the wall clock when first used (or the saved clock, if a fast-forwarded run left it ahead), moved on by the engine's
        // unscaled clock, so `wait` moves timers and a restart continues from the real date.
        private static double Now()
        {
            double t = Time.realtimeSinceStartup;
            if (double.IsNaN(clockBase))
            {
                // GameSparks stamps times on its own servers; here the base comes from the
                // device's wall clock, so a device clock set ahead is kept through store.Clock and
                // carries into every timer and ad timestamp afterwards.
                clockBase = Math.Max(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() / 1000.0, store.Clock) - t;
            }
            else if (t < clockLast)
            {
                clockBase += clockLast - t;  // the engine clock restarted (Engine.Reset): carry on from where it stood
            }
            clockLast = t;
            return clockBase + t;
        }

        private static string NewId() => Guid.NewGuid().ToString("N").Substring(0, 24);

        private static JObject Oid(string id) => new JObject { ["$oid"] = id };

        private static string Str(JObject r, string key) => (string)r[key] ?? "";

        private static int Int(JObject r, string key) => (int?)r[key] ?? 0;

        // Array attributes arrive as JsonUtility strings {"array":[...]} (JsonHelper.arrayToJson) and are kept unwrapped.
        private static JArray Arr(JObject r, string key) => r[key] == null ? new JArray() : (JArray)JObject.Parse((string)r[key])["array"] ?? new JArray();

        private static string Hash(string password) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(password ?? "")));

        private static string SignIn(string requestClass, JObject r)
        {
            switch (requestClass)
            {
                case ".DeviceAuthenticationRequest":
                    return FindOrAddPlayer(store.Devices, Str(r, "deviceId"), Str(r, "displayName"));
                case ".FacebookConnectRequest":
                    // GameSparks checks a Facebook access token with Facebook and finds the player
                    // by the Facebook account; here any non-empty token string is accepted as the
                    // key itself, so a new token for the same account gives a new, empty player.
                    return FindOrAddPlayer(store.FacebookTokens, Str(r, "accessToken"), "");
                case ".GooglePlusConnectRequest":
                    // Likewise the code is not exchanged with Google: any non-empty code signs in,
                    // and each distinct code string maps to its own player.
                    return FindOrAddPlayer(store.GoogleCodes, Str(r, "code"), "");
                case ".RegistrationRequest":
                    if (Str(r, "userName") == "" || store.Users.ContainsKey(Str(r, "userName")))
                    {
                        throw Error("USERNAME TAKEN OR EMPTY");
                    }
                    string id = NewPlayer(Str(r, "displayName"));
                    store.Users[Str(r, "userName")] = new Account { PlayerId = id, PasswordHash = Hash(Str(r, "password")) };
                    return id;
                case ".AuthenticationRequest":
                    if (store.Users.TryGetValue(Str(r, "userName"), out Account account) && account.PasswordHash == Hash(Str(r, "password")))
                    {
                        return account.PlayerId;
                    }
                    throw Error("UNRECOGNISED");
                default:
                    throw Error("UNKNOWN REQUEST " + requestClass);
            }
        }

        private static string FindOrAddPlayer(Dictionary<string, string> index, string key, string displayName)
        {
            if (key == "")
            {
                throw Error("INVALID CREDENTIALS");
            }
            if (!index.TryGetValue(key, out string id))
            {
                index[key] = id = NewPlayer(displayName);
            }
            return id;
        }

        private static string NewPlayer(string displayName)
        {
            var player = new Player { Id = NewId(), DisplayName = displayName };
            store.Players[player.Id] = player;
            return player.Id;
        }

        private static readonly Dictionary<string, Func<Player, JObject, JObject>> Events = new Dictionary<string, Func<Player, JObject, JObject>>
        {
            ["ResetPlayer"] = ResetPlayer,
            ["GetStartupPlayerSaveData"] = GetStartupPlayerSaveData,
            ["GetOptions"] = (p, r) => p.Options == null ? null : new JObject { ["Options"] = p.Options },
            ["GetCatchUpTime"] = (p, r) => new JObject { ["CatchUpTime"] = p.CatchUpTime },
            ["GetServerTimers"] = (p, r) => new JObject { ["ServerTimers"] = ServerTimers(p) },
            ["SaveCharacter"] = SaveCharacter,
            ["DismissCharacter"] = DismissCharacter,
            ["SaveItemAffixes"] = SaveItemAffixes,
            ["MoveItemFromMuleToCharacter"] = (p, r) => MoveItem(p, r, "mule", p.Characters.ContainsKey(Str(r, "characterId")) ? Str(r, "characterId") : null, false),
            ["MoveItemFromCharacterToMule"] = MoveItemFromCharacterToMule,
            ["MoveItemFromMuleToWarehouse"] = (p, r) => MoveItem(p, r, "mule", "warehouse", true),
            ["MoveItemFromWarehouseToMule"] = (p, r) => MoveItem(p, r, "warehouse", "mule", true),
            ["IncreaseItemQuality"] = IncreaseItemQuality,
            ["DestroyItems"] = DestroyItems,
            ["GetPlayerInventory"] = (p, r) => new JObject { ["PlayerInventory"] = ItemsAt(p, "mule") },
            ["GetWarehouseInventory"] = (p, r) => new JObject { ["WarehouseInventory"] = ItemsAt(p, "warehouse") },
            ["GetCharacterInventory"] = (p, r) => new JObject { ["CharacterInventory"] = new JObject { ["characterId"] = Str(r, "characterId"), ["Inventory"] = ItemsAt(p, Str(r, "characterId")) } },
            ["DropItem"] = DropItem,
            ["ConstructBuilding"] = ConstructBuilding,
            ["DestroyBuilding"] = DestroyBuilding,
            ["UpgradeIncrementor"] = UpgradeIncrementor,
            ["AddCurrency"] = (p, r) => ChangeCurrency(p, r, 1),
            ["SubtractCurrency"] = (p, r) => ChangeCurrency(p, r, -1),
            ["GetCurrency"] = (p, r) => new JObject { ["Currency"] = CurrencyList(p) },
            ["AddStarterCurrency"] = AddStarterCurrency,
            ["SaveCatchUpTime"] = (p, r) => Set(() => p.CatchUpTime = Int(r, "amount")),
            ["SetHighestLevelReached"] = (p, r) => Set(() => p.HighestLevelReached = Math.Max(p.HighestLevelReached, Int(r, "level"))),
            ["SaveAchievements"] = (p, r) => Set(() => p.EarnedAchievements = Arr(r, "earnedAchievements").Select(t => (int)t).ToList()),
            ["CompleteTask"] = CompleteTask,
            ["SaveNumKeys"] = (p, r) => Set(() => p.NumKeys = Int(r, "numKeys")),
            ["AgreeToPrivacyPolicy"] = (p, r) => Set(() => p.HasAgreed = 1),
            ["GetAgreeToPrivacyPolicy"] = (p, r) => new JObject { ["hasAgreed"] = p.HasAgreed },
            ["StartServerTimer"] = (p, r) => Set(() => p.Timers[Str(r, "timerKey")] = new Timer { Start = Now(), Duration = Int(r, "duration") }),
            ["CompleteServerTimer"] = (p, r) => Set(() => p.Timers.Remove(Str(r, "timerKey"))),
            ["SaveWatchedAds"] = SaveWatchedAds,
            ["GetAdsWatched"] = (p, r) => new JObject { ["AdsWatched"] = AdsWatched(p) },
            ["SavePotions"] = (p, r) => Set(() => p.Potions = new JObject { ["numHealthPotions"] = Int(r, "numHealthPotions"), ["numManaPotions"] = Int(r, "numManaPotions") }),
            ["SaveOptions"] = SaveOptions,
            ["SavePurchase"] = (p, r) => Set(() => { if (!p.Purchases.Contains(Str(r, "purchaseId"))) p.Purchases.Add(Str(r, "purchaseId")); }),
            ["SaveCurrentZone"] = (p, r) => Set(() => p.CurrentZone = Int(r, "zoneIndex")),
        };

        private static JObject Set(Action change)
        {
            change();
            return null;
        }

        // isPrestige 1 (PrestigeButton): the reward is highestLevelReached / 10 Gems, as PrestigeButton shows; Gems, purchases, privacy consent,
        // options, ads and achievements stay, the rest starts over. isPrestige 0 (DeleteSaveButton): all but purchases and privacy consent starts over.
        private static JObject ResetPlayer(Player p, JObject r)
        {
            var fresh = new Player { Id = p.Id, DisplayName = p.DisplayName, Purchases = p.Purchases, HasAgreed = p.HasAgreed };
            if (Int(r, "isPrestige") == 1)
            {
                fresh.Currency["GM"] = p.Currency["GM"] + p.HighestLevelReached / 10;
                fresh.Options = p.Options;
                fresh.AdWatchTimes = p.AdWatchTimes;
                fresh.TotalWatched = p.TotalWatched;
                fresh.EarnedAchievements = p.EarnedAchievements;
            }
            store.Players[p.Id] = fresh;
            return null;
        }

        // CurrentZone and Potions are left out until saved: the client then keeps its own defaults (ServerManager.currentZoneIndex, PotionManager).
        private static JObject GetStartupPlayerSaveData(Player p, JObject r)
        {
            var counts = new int[p.BuildingLocations.Max() + 1];
            foreach (int type in p.BuildingLocations.Where(t => t >= 0))
            {
                counts[type]++;
            }
            var data = new JObject
            {
                ["Currency"] = CurrencyList(p),
                ["HighestLevelReached"] = p.HighestLevelReached,
                ["IncrementorLevels"] = new JArray(p.IncrementorLevels),
                ["EarnedAchievements"] = new JArray(p.EarnedAchievements),
                ["Characters"] = new JArray(p.Characters.Values),
                ["CompletedTasks"] = new JArray(p.CompletedTasks),
                ["BuildingCounts"] = new JArray(counts),
                ["BuildingLocations"] = new JArray(p.BuildingLocations),
                ["CatchUpTime"] = p.CatchUpTime,
                ["ServerTimers"] = ServerTimers(p),
                ["NumKeys"] = p.NumKeys,
                ["AdsWatched"] = AdsWatched(p),
                ["Purchases"] = new JArray(p.Purchases),
            };
            if (p.Potions != null)
            {
                data["Potions"] = p.Potions;
            }
            if (p.CurrentZone != null)
            {
                data["CurrentZone"] = p.CurrentZone;
            }
            return data;
        }

        private static JArray CurrencyList(Player p) => new JArray(CurrencyCodes.Select(c => new JObject { ["code"] = c, ["amt"] = p.Currency[c] }));

        private static JArray ServerTimers(Player p) => new JArray(p.Timers.Select(t => new JObject { ["timerKey"] = t.Key, ["duration"] = t.Value.Duration, ["secondsSince"] = Now() - t.Value.Start }));

        // The last three ads, most recent first, as whole seconds since (AdManager.SetAdsWatched).
        private static JObject AdsWatched(Player p) => new JObject { ["AdWatchTimes"] = new JArray(p.AdWatchTimes.Select(t => (int)(Now() - t))), ["TotalWatched"] = p.TotalWatched };

        // A new character when characterId is empty; an unknown id (a save that raced a dismissal or reset) is an error rather than a ghost character.
        private static JObject SaveCharacter(Player p, JObject r)
        {
            string id = Str(r, "characterId");
            if (id == "")
            {
                id = NewId();
                p.Characters[id] = new JObject { ["_id"] = Oid(id) };
            }
            if (!p.Characters.TryGetValue(id, out JObject character))
            {
                throw Error("UNKNOWN CHARACTER " + id);
            }
            foreach (JProperty attribute in r.Properties().Where(a => a.Name != "@class" && a.Name != "eventKey" && a.Name != "characterId"))
            {
                character[attribute.Name] = CharacterArrays.Contains(attribute.Name) ? Arr(r, attribute.Name) : attribute.Value.DeepClone();
            }
            return new JObject { ["character"] = character };
        }

        // The client has already removed the character and its cottage (Character.Dismiss); its equipped items go with it.
        private static JObject DismissCharacter(Player p, JObject r)
        {
            string id = Str(r, "characterId");
            if (p.Characters.Remove(id, out JObject character))
            {
                int slot = (int?)character["cottageLocation"] ?? -1;
                if (slot >= 0 && slot < VillageSlots && p.BuildingLocations[slot] == Cottage)
                {
                    p.BuildingLocations[slot] = -1;
                }
                foreach (string itemId in p.Items.Where(i => (string)i.Value["place"] == id).Select(i => i.Key).ToList())
                {
                    p.Items.Remove(itemId);
                }
            }
            return null;
        }

        private static JObject Item(Player p, JObject r) => p.Items.TryGetValue(Str(r, "itemInstanceId"), out JObject item) ? item : throw Error("UNKNOWN ITEM " + Str(r, "itemInstanceId"));

        // The item as the client reads it: without the backend's "place".
        private static JObject Public(JObject item)
        {
            var copy = (JObject)item.DeepClone();
            copy.Remove("place");
            return copy;
        }

        private static JArray ItemsAt(Player p, string place) => new JArray(p.Items.Values.Where(i => (string)i["place"] == place).Select(Public));

        private static JObject SaveItemAffixes(Player p, JObject r)
        {
            JObject item = Item(p, r);
            item["itemTierIndex"] = Int(r, "itemTierIndex");
            item["itemSlot"] = Int(r, "itemSlot");
            item["affixList"] = Arr(r, "affixList");
            item["implicitList"] = Arr(r, "implicitList");
            return null;
        }

        // Moves an item that is at `from` to `to`; a full mule or warehouse refuses (WasSuccessful false), as the client's 20-item containers would.
        private static JObject MoveItem(Player p, JObject r, string from, string to, bool capped)
        {
            bool ok = p.Items.TryGetValue(Str(r, "itemInstanceId"), out JObject item) && (string)item["place"] == from && to != null
                && !(capped && p.Items.Values.Count(i => (string)i["place"] == to) >= ContainerSize);
            if (ok)
            {
                item["place"] = to;
            }
            return new JObject { ["WasSuccessful"] = ok };
        }

        // A swap's first step (isSwap 1) may overfill the mule by one: its second step takes an item back out.
        private static JObject MoveItemFromCharacterToMule(Player p, JObject r)
        {
            JObject reply = MoveItem(p, r, Str(r, "characterId"), "mule", Int(r, "isSwap") == 0);
            if ((bool)reply["WasSuccessful"])
            {
                JObject moved = Public(Item(p, r));
                moved["isRing2"] = Int(r, "isRing2");
                reply["MovedItem"] = moved;
            }
            return reply;
        }

        private static JObject IncreaseItemQuality(Player p, JObject r)
        {
            JObject item = Item(p, r);
            item["itemId"] = Regex.Replace((string)item["itemId"], @"Q(\d+)Item$", m => "Q" + Math.Min(99, int.Parse(m.Groups[1].Value) + 1) + "Item");
            return null;
        }

        private static JObject DestroyItems(Player p, JObject r)
        {
            foreach (JToken id in Arr(r, "itemInstanceIds"))
            {
                p.Items.Remove((string)id);
            }
            return null;
        }

        // Three request shapes (ServerManager.CraftItem through DropStarterWeapon). The new instance has no affixList until the client's SaveItemAffixes rolls one.
        private static JObject DropItem(Player p, JObject r)
        {
            string characterId = Str(r, "characterId");
            var item = new JObject { ["_id"] = Oid(NewId()) };
            if (r["itemId"] != null)
            {
                // Starter kit (Character.LoadCharacter -> DropStarterWeapon): the asked item, worn by that character.
                if (!p.Characters.ContainsKey(characterId))
                {
                    throw Error("UNKNOWN CHARACTER " + characterId);
                }
                item["itemId"] = r["itemId"];
                item["itemTierIndex"] = Int(r, "itemTierIndex");
                item["itemSlot"] = Int(r, "itemSlot");
                item["place"] = characterId;
            }
            else
            {
                // A full mule gets nothing: the client would drop the item from view (PlayerManager.AddItemToMule).
                if (p.Items.Values.Count(i => (string)i["place"] == "mule") >= ContainerSize)
                {
                    return null;
                }
                if (r["itemTier"] != null)
                {
                    // Craft: the tier asked for (CraftTier.value + 1, ItemManager.CraftItem) in the slot asked for, quality 1 (the crafting price depends on the tier only, ItemManager.GetCraftingPrice).
                    item["itemId"] = $"T{Math.Clamp(Int(r, "itemTier"), 1, 4)}Q1Item";
                    item["itemSlot"] = Int(r, "itemSlot");
                }
                else
                {
                    // Loot: tier = the zone level's act + 1 (LocationManager.GetActByLevel; ItemManager.TieredItems has tiers 1-4),
                    // quality = 1 + party luck (PlayerManager.GetPartyLuck: 2 under a blood moon); the client picks slot and base.
                    item["itemId"] = $"T{Math.Clamp(Int(r, "dropLevel") % 120 / 30 + 1, 1, 4)}Q{Math.Clamp(1 + Int(r, "luck"), 1, 99)}Item";
                }
                item["place"] = "mule";
            }
            string id = (string)item["_id"]["$oid"];
            p.Items[id] = item;
            JObject dropped = Public(item);
            if ((string)item["place"] != "mule")
            {
                dropped["characterId"] = characterId;
            }
            return new JObject { ["DroppedItem"] = dropped };
        }

        private static int Slot(JObject r)
        {
            int slot = Int(r, "SlotIndex");
            return slot >= 0 && slot < VillageSlots ? slot : throw Error("INVALID SLOT " + slot);
        }

        // Charges nothing: the client charges the price itself.
        private static JObject ConstructBuilding(Player p, JObject r)
        {
            int slot = Slot(r);
            p.BuildingLocations[slot] = Int(r, "BuildingType");
            return new JObject { ["Building"] = new JObject { ["BuildingType"] = Int(r, "BuildingType"), ["Name"] = Str(r, "Name"), ["SlotIndex"] = slot } };
        }

        private static JObject DestroyBuilding(Player p, JObject r)
        {
            p.BuildingLocations[Slot(r)] = -1;
            return null;
        }

        private static JObject UpgradeIncrementor(Player p, JObject r)
        {
            int type = Int(r, "type");
            while (p.IncrementorLevels.Count <= type)
            {
                p.IncrementorLevels.Add(0);
            }
            p.IncrementorLevels[type]++;
            return new JObject { ["IncrementorLevels"] = new JArray(p.IncrementorLevels) };
        }

        // The client has already changed its own balance; a balance never goes below 0.
        private static JObject ChangeCurrency(Player p, JObject r, int sign)
        {
            string code = Str(r, "CurrencyCode");
            if (!p.Currency.ContainsKey(code))
            {
                throw Error("UNKNOWN CURRENCY " + code);
            }
            p.Currency[code] = Math.Max(0, p.Currency[code] + sign * Int(r, "Amount"));
            return new JObject { ["Balance"] = new JObject { ["CurrencyCode"] = code, ["Amount"] = p.Currency[code] } };
        }

        private static JObject AddStarterCurrency(Player p, JObject r)
        {
            if (!p.GotStarterCurrency)
            {
                p.Currency["WD"] += StarterWood;
                p.GotStarterCurrency = true;
            }
            return null;
        }

        private static JObject CompleteTask(Player p, JObject r)
        {
            if (!p.CompletedTasks.Contains(Str(r, "taskName")))
            {
                p.CompletedTasks.Add(Str(r, "taskName"));
            }
            return null;
        }

        // One timestamp per real ad (amount 1, UnityAdsButton.HandleShowResult); a paid bonus (amount N) only adds to the total.
        private static JObject SaveWatchedAds(Player p, JObject r)
        {
            int amount = Int(r, "amount");
            p.TotalWatched += amount;
            if (amount == 1)
            {
                p.AdWatchTimes.Insert(0, Now());
                p.AdWatchTimes = p.AdWatchTimes.Take(3).ToList();
            }
            return null;
        }

        private static JObject SaveOptions(Player p, JObject r)
        {
            p.Options = new JObject();
            foreach (string key in new[] { "volumeMaster", "volumeMusic", "volumeSFX", "muteMaster", "muteMusic", "muteSFX" })
            {
                p.Options[key] = Int(r, key);
            }
            return null;
        }
    }
}
