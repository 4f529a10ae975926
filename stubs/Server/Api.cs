// Stand-in for the game server: the API. One table maps each path the client posts to (after
// AppCtrl.apiPath, "http://.../api/") to its handler. Every reply is plain JSON
// {"return_cd": 0, ...}: the constants data/values.json lists under "replies" for that path, then
// what the handler adds. Lists come from the user's state (data/newuser.json copied at
// registration, then changed by later calls) or else from the master data (data/master.json);
// entity lists and objects sit under the entity's class name, as DataCtrl.POSTEntityAsync<T> reads.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Obj = System.Collections.Generic.Dictionary<string, object>;
using Arr = System.Collections.Generic.List<object>;

namespace GameServer
{
    internal class Api
    {
        private readonly Store m_Store;
        private readonly string m_BaseUrl;
        private readonly Dictionary<string, Func<Req, Obj>> m_Table;

        private static readonly string[] Missions = { "TUserAvatarMissionVEntity", "TUserScoreMissionVEntity", "TUserPlayMissionVEntity", "TUserOtherMissionVEntity" };

        public Api(Store iStore, string iBaseUrl)
        {
            m_Store = iStore;
            m_BaseUrl = iBaseUrl;
            Func<Req, Obj> ok = r => r.Reply();
            m_Table = new Dictionary<string, Func<Req, Obj>>
            {
                // --- system: no user needed
                ["ss/gul"] = r => r.Reply("MBaseUrlListVEntity", new Obj {
                    { "api_path", m_BaseUrl + "api/" }, { "asset_path", m_BaseUrl + "AssetBundles/" },
                    { "web_path", m_BaseUrl + "web/" }, { "event_banner_path", m_BaseUrl + "eventbanners/" } }),
                ["ss/chk"] = ok,     // status: title, message, url from values.json; return_cd 0 = running
                ["ss/gspt"] = r => r.Reply("url", m_BaseUrl + "web/contact"),   // contact page: title, message, url
                ["ss/gst"] = r => r.Reply("SvCurrentTime", Now()),
                ["ss/guwc"] = r => r.Reply("Url", m_BaseUrl + "web/" + r.Arg("url_key")),
                ["log/sl"] = ok,
                ["mp/srt"] = ok,
                ["t/gst"] = Lists("MInvitationVEntity"),

                // --- generic reads: the keys, from the user's state or else the master data
                ["a/gmcl"] = Lists("TUserAvatarListVEntity", "MAvatarCategoryTypeVEntity", "TUserRecipeCdNameVEntity", "MAvatarSkillTypeVEntity"),
                ["a/gmal"] = Lists("TUserAvatarListVEntity"),
                ["a/sta"] = ok,
                ["st/gnml"] = Lists("MStageVEntity", "TUserAreaVEntity"),
                ["st/guns"] = Lists("TUserStageVEntity"),
                ["it/gil"] = Lists("MItemVEntity"),
                ["it/gipl"] = Lists("MItemPointVEntity"),
                ["it/gibl"] = Lists("MItemBoostVEntity"),
                ["it/guibl"] = Lists("TUserItemBoostVEntity"),
                ["it/guil"] = Lists("TUserItemVEntity"),
                ["it/guinl"] = r => r.Reply("TUserIngredientsVEntity", r.Get("TUserIngredientsVEntity"), "ExtBoxUpNum", RaisesLeft(r)),
                ["m/gml"] = Lists(Missions),
                ["lb/slb"] = LoginBonus,
                ["p/gpbl"] = r => r.Reply("TUserPresentBoxVEntity", Unreceived(r)),
                ["i/gil"] = Lists("MInfomationVEntity"),
                ["s/gpl"] = Lists("MShopBoostItemVEntity", "MShopRoomItemVEntity"),
                ["s/gsbl"] = Lists("MShopBoostItemVEntity"),
                ["c/grl"] = r => { RecipeIngredients(r); return Lists("TUserRecipeVEntity", "TUserRecipeIngredientsVEntity", "MAreaIdNameVEntity", "MRecipeTypeVEntity", "TUserItemVEntity")(r); },
                ["tb/gutbl"] = r => r.Reply("TUserTreasureBoxList", r.Get("TUserTreasureBoxList"), "SvCurrentTime", Now()),
                ["s/gspl"] = r => r.Reply("MStoreItemVEntity", r.Get("MStoreItemVEntity"), "AgeType", Json.I(r.U["age_type"])),
                ["st/geml"] = r => r.Reply("MStageVEntity", r.Get("MStageVEntity.event")),
                ["st/gml"] = r => r.Reply("MMapVEntity", r.Get(r.Arg("map_type") == "1" ? "MMapVEntity.event" : "MMapVEntity")),
                ["a/garl"] = r => r.Reply("MAvatarRecipeListVEntity", r.Rows("MAvatarRecipeListVEntity", "avatar_cd", r.Arg("avatar_cd"))),
                ["c/gial"] = r => r.Reply("MIngredientsAreaVEntity", r.Rows("MIngredientsAreaVEntity", "recipe_cd", r.Arg("recipe_cd"))),
                ["st/gs"] = StageDetail,
                ["ai/sai"] = MovieReward,

                // --- the user: registration, login, and what the client changes on it
                ["u/scu"] = Register,
                ["u/sl"] = Login,
                ["u/gui"] = r => r.Reply("TUserVEntity", r.State == null ? null : r.U),
                ["u/sun"] = SetUser("user_name", "user_name"),
                ["u/suc"] = SetUser("comment", "comment"),
                ["u/suav"] = SetOwnAvatar,
                ["u/sua"] = r => Json.I(r.U["ap"]) <= 0 ? r.Fail(1) : ChangeAp(r, Json.I(r.U["ap"]) - 1),   // no AP: refused
                ["u/saa"] = r => ChangeAp(r, Json.I(r.U["ap"]) + r.ArgInt("ap_num")),
                ["u/saam"] = r => !Spend(r.U, "gold", Json.I(m_Store.Settings["buy_ap_gg"])) ? r.Fail(1) : ChangeAp(r, Math.Max(Json.I(r.U["ap"]), Json.I(m_Store.Settings["ap_max"]))),   // short of gold: refused
                ["u/sar"] = SetAge,
                ["p/subr"] = r => { r.U["ap_auto_return"] = Json.S(r.U["ap_auto_return"]) == "1" ? "0" : "1"; return r.Reply("TUserVEntity", r.U); },
                ["log/stl"] = Tutorial,
                ["st/sc"] = r => r.Reply("TUserVEntity", r.U),
                ["s/ssmp"] = BuyGold,
                ["ms/smsi"] = r => SetSwitch(r, NewSwitchId(), NewCode(6)),
                ["ms/scms"] = r => SetSwitch(r, "", ""),
                ["ms/sms"] = MobileSwitch,

                // --- avatars, items, stages, recipes
                ["a/sua"] = r => { r.SetAvatar(r.Arg("avatar_cd")); return r.Reply("TUserVEntity", r.U, "TUserAvatarListVEntity", r.Mine("TUserAvatarListVEntity")); },
                ["a/suaf"] = r => SetRow(r, "TUserAvatarListVEntity", "avatar_cd", "favorite_flg", r.Arg("favorite_type")),
                ["a/snar"] = r => SetRow(r, "TUserAvatarListVEntity", "avatar_cd", "read_flg", "1"),
                ["it/ssbi"] = SelectBoosts,
                ["it/ssi"] = SellIngredient,
                ["it/salb"] = RaiseLimit,
                ["s/ssbip"] = BuyBoost,
                ["st/ssr"] = StageResult,
                ["st/sarfs"] = r => UnlockArea(r, "friend_stamp_num", Json.I(m_Store.Settings["unlock_area_fp"])),
                ["st/sarm"] = r => UnlockArea(r, "gold", Json.I(m_Store.Settings["unlock_area_gg"])),
                ["c/sec"] = Cook,

                // --- flags on the user's rows: missions, presents, notices, treasure boxes
                ["m/sma"] = Claim(Missions[0]),
                ["m/sms"] = Claim(Missions[1]),
                ["m/smp"] = Claim(Missions[2]),
                ["m/smo"] = Claim(Missions[3]),
                ["p/spi"] = r => ReceivePresents(r, "present_box_id"),
                ["p/sbpi"] = r => ReceivePresents(r, null),
                ["i/sui"] = r => SetRows(r, "MInfomationVEntity", "info_id", r.Arg("info_id"), "read_flg", "1"),
                ["tb/ssutb"] = r => Treasure(r, "2"),
                ["tb/sutb"] = r => Treasure(r, "3"),
                ["tb/sotb"] = r => Treasure(r, null),

                // --- friends (other users of this server)
                ["f/gl"] = r => Friends(r, "TUserFriendListVEntity", s => s == r.State || Ids(r.State, "friends").Contains(Id(s))),
                ["f/grl"] = r => Friends(r, "TUserRequestListVEntity", s => Ids(r.State, "friend_requests").Contains(Id(s))),
                ["f/gpl"] = r => Friends(r, "TUserPendingListVEntity", s => Ids(s, "friend_requests").Contains(Id(r.State))),
                ["f/gfs"] = r => Friends(r, "TUserFriendSearchVEntity", s => Matches(s, r.Arg("word"))),
                ["f/sfrq"] = r => FriendAction(r, (me, other) => !Ids(me, "friends").Contains(Id(other)) && Ids(me, "friend_requests").Add(Id(other))),
                ["f/sfc"] = r => FriendAction(r, (me, other) => Ids(me, "friend_requests").Remove(Id(other))),
                ["f/sfa"] = r => FriendAction(r, (me, other) => Ids(other, "friend_requests").Remove(Id(me)) && Ids(me, "friends").Add(Id(other)) | Ids(other, "friends").Add(Id(me))),
                ["f/sfr"] = r => FriendAction(r, (me, other) => Ids(other, "friend_requests").Remove(Id(me))),
                ["f/sfrl"] = r => FriendAction(r, (me, other) => Ids(me, "friends").Remove(Id(other)) | Ids(other, "friends").Remove(Id(me))),
                ["p/sglf"] = SendLife,
            };
        }

        /// <summary>The reply to one call; unknown paths and calls of an unknown user are logged.</summary>
        public Obj Answer(string iPath, Obj iArgs)
        {
            Func<Req, Obj> handler;
            var r = new Req(m_Store, iPath, iArgs);
            if (System.IO.File.Exists(m_Store.MaintenanceFile))
            {
                // Maintenance: every path answers 900, with what RequestUnavailableCtrl shows (title,
                // message, the site its button opens).
                Console.WriteLine("  maintenance (" + m_Store.MaintenanceFile + ")");
                var down = new Req(m_Store, "maintenance", iArgs).Fail(900);
                down["url"] = m_BaseUrl + "web/maintenance";
                return down;
            }
            if (!m_Table.TryGetValue(iPath, out handler))
            {
                Console.WriteLine("  unknown path '" + iPath + "'");
                return r.Reply();
            }
            Obj reply;
            try { reply = handler(r); }
            catch (NoUserException)
            {
                Console.WriteLine("  unknown user_id " + Json.S(iArgs.ContainsKey("user_id") ? iArgs["user_id"] : null));
                return r.Fail(9);
            }
            m_Store.Save();
            return reply;
        }

        private static string Now()
        {
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        private static string Today()
        {
            return DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        private static Func<Req, Obj> Lists(params string[] iKeys)
        {
            return r => r.Reply(iKeys.SelectMany(k => new object[] { k, r.Get(k) }).ToArray());
        }

        /// <summary>Sets a text of the user; 1 (forbidden word) when it holds a word of settings' forbidden_words.</summary>
        private Func<Req, Obj> SetUser(string iField, string iArg)
        {
            return r =>
            {
                var text = r.Arg(iArg);
                if (Json.A(m_Store.Settings["forbidden_words"]).Any(w => text.Contains(Json.S(w)))) return r.Fail(1);
                r.U[iField] = text;
                return r.Reply("TUserVEntity", r.U);
            };
        }

        /// <summary>Wears an avatar the user owns; 1 (not owned) for one of avatar_num 0.</summary>
        private static Obj SetOwnAvatar(Req r)
        {
            var row = Json.Find(r.Mine("TUserAvatarListVEntity"), "avatar_cd", r.Arg("avatar_cd"));
            if (row == null || Json.I(row["avatar_num"]) <= 0) return r.Fail(1);
            r.SetAvatar(r.Arg("avatar_cd"));
            return r.Reply("TUserVEntity", r.U);
        }

        // ---------------------------------------------------------------- user

        private Obj Register(Req r)
        {
            var state = m_Store.CreateUser();
            Console.WriteLine("  registered user_id " + Id(state) + ", inquiry_id " + Store.UserOf(state)["inquiry_id"]);
            return r.Reply("TUserVEntity", Store.UserOf(state));
        }

        /// <summary>Logs in the user of the inquiry_id the client keeps; 9 (login failed) for none.</summary>
        private Obj Login(Req r)
        {
            var inquiry = r.Arg("inquiry_id");
            var state = m_Store.AllUsers.FirstOrDefault(s => inquiry != "" && Json.S(Store.UserOf(s)["inquiry_id"]) == inquiry);
            if (state == null) return r.Fail(9);
            Console.WriteLine("  login user_id " + Id(state));
            return r.Reply("TUserVEntity", Store.UserOf(state));
        }

        private static Obj ChangeAp(Req r, int iAp)
        {
            r.U["ap"] = iAp;
            if (r.Args.ContainsKey("recovery_ap_remaining_time")) r.State["recovery_ap_remaining_time"] = r.Arg("recovery_ap_remaining_time");
            return r.Reply("TUserVEntity", r.U);
        }

        /// <summary>Age category as the store reads it: 0 unconfirmed, 1 adult, 2 under 18.</summary>
        private static Obj SetAge(Req r)
        {
            int year = r.ArgInt("year"), month = r.ArgInt("month");
            var now = DateTime.Now;
            int age = now.Year - year - (now.Month < month ? 1 : 0);
            r.U["age_year"] = year;
            r.U["age_month"] = month;
            r.U["age_type"] = age >= 18 ? "1" : "2";
            return r.Reply("TUserVEntity", r.U);
        }

        /// <summary>Keeps the last tutorial logged; the last one of all marks the tutorial done, and
        /// one of settings' tutorial_gifts gives the user its avatar (the client's TT206/TT210 branch reads it);
        /// settings' tutorial_area_cd, logged the first time, opens the first area for free (the stage
        /// select step after the first clear, TT204, shows the next area opening).</summary>
        private Obj Tutorial(Req r)
        {
            var cd = r.Arg("tutorial_cd");
            object last;
            if (cd == Json.S(m_Store.Settings["tutorial_area_cd"]) && !(r.State.TryGetValue("tutorial_cd", out last) && Json.S(last) == cd))
                UnlockArea(r, "friend_stamp_num", 0);
            r.State["tutorial_cd"] = cd;
            object gift;
            var avatar = Json.O(m_Store.Settings["tutorial_gifts"]).TryGetValue(cd, out gift) ? Json.Find(r.Mine("TUserAvatarListVEntity"), "avatar_cd", gift) : null;
            if (avatar != null && Json.I(avatar["avatar_num"]) == 0)
            {
                avatar["avatar_num"] = 1;
                avatar["lock_state_flg"] = "1";
            }
            if (cd == Json.S(m_Store.Settings["tutorial_done_cd"])) r.U["tutorial_type"] = "1";
            return r.Reply("TUserVEntity", r.U);
        }

        private static Obj SetSwitch(Req r, string iId, string iPass)
        {
            r.U["mobile_switch_id"] = iId;
            r.U["mobile_switch_pass"] = iPass;
            r.U["mobile_switch_at"] = iId == "" ? "" : Now();
            return r.Reply("TUserVEntity", r.U);
        }

        /// <summary>Hands the user of a switch ID and password to the asking device (once).</summary>
        private Obj MobileSwitch(Req r)
        {
            var id = r.Arg("mobile_switch_id");
            var pass = r.Arg("mobile_switch_pass");
            var state = m_Store.AllUsers.FirstOrDefault(s => id != "" && Json.S(Store.UserOf(s)["mobile_switch_id"]) == id && Json.S(Store.UserOf(s)["mobile_switch_pass"]) == pass);
            if (state == null) return r.Fail(1);
            var user = Store.UserOf(state);
            user["mobile_switch_id"] = user["mobile_switch_pass"] = user["mobile_switch_at"] = "";
            object time;
            return r.Reply("TUserVEntity", user, "recovery_ap_remaining_time",
                state.TryGetValue("recovery_ap_remaining_time", out time) ? time : Now());
        }

        private string NewSwitchId()
        {
            string id;
            do { id = NewCode(10, "0123456789"); }
            while (m_Store.AllUsers.Any(s => Json.S(Store.UserOf(s)["mobile_switch_id"]) == id));
            return id;
        }

        private static readonly Random s_Random = new Random();

        private static string NewCode(int iLength, string iChars = "abcdefghijkmnpqrstuvwxyz23456789")
        {
            return new string(Enumerable.Range(0, iLength).Select(i => iChars[s_Random.Next(iChars.Length)]).ToArray());
        }

        // ---------------------------------------------------------------- rows

        /// <summary>Sets one field of the row whose key field matches, and answers the list.</summary>
        private static Obj SetRow(Req r, string iKey, string iField, string iSetField, object iValue)
        {
            var row = Json.Find(r.Mine(iKey), iField, r.Arg(iField));
            if (row == null) return r.Fail(1);
            row[iSetField] = iValue;
            return r.Reply(iKey, r.Mine(iKey));
        }

        /// <summary>Sets a field on the rows that match (all rows for a null field), answers user and list.</summary>
        private static Obj SetRows(Req r, string iKey, string iField, string iValue, string iSetField, object iSetValue)
        {
            var rows = iField == null ? r.Mine(iKey).OfType<Obj>().ToList() : Json.Where(r.Mine(iKey), iField, iValue).ToList();
            if (iField != null && rows.Count == 0) return r.Fail(1);
            foreach (var row in rows) row[iSetField] = iSetValue;
            return r.Reply("TUserVEntity", r.U, iKey, r.Mine(iKey));
        }

        /// <summary>A mission's reward is taken: receipt_flg 1 (can take) becomes 2 (taken), and its incentive is given.</summary>
        private static Func<Req, Obj> Claim(string iKey)
        {
            return r =>
            {
                var row = Json.Find(r.Mine(iKey), "mission_cd", r.Arg("mission_cd"));
                if (row == null || Json.S(row["receipt_flg"]) != "1") return r.Fail(1);
                row["receipt_flg"] = "2";
                Give(r, row);
                return r.Reply("TUserVEntity", r.U, iKey, r.Mine(iKey));
            };
        }

        /// <summary>
        /// The first call of a day (each arrival at home calls it) makes the next day's bonus due
        /// (receipt_flg "1") and gives it, and gives the day's movie rewards again; once answered it
        /// counts as received ("2"), so the bonus shows once a day.
        /// </summary>
        private Obj LoginBonus(Req r)
        {
            var user = r.U;
            var rows = r.Mine("TUserLoginBonusVEntity");
            var today = Today();
            Obj due = null;
            if (!r.State.ContainsKey("login_day") || Json.S(r.State["login_day"]) != today)
            {
                r.State["login_day"] = today;
                user["ads_home_cnt"] = m_Store.Settings["ads_home_cnt"];
                due = rows.OfType<Obj>().OrderBy(x => Json.I(x["login_bonus_sort"])).FirstOrDefault(x => Json.S(x["receipt_flg"]) == "0");
                if (due != null) { due["receipt_flg"] = "1"; Give(r, due); }
            }
            var reply = r.Reply("TUserVEntity", user, "MLoginBonusVEntity", r.Get("MLoginBonusVEntity"), "TUserLoginBonusVEntity", Json.Clone(rows));
            if (due != null) due["receipt_flg"] = "2";
            return reply;
        }

        /// <summary>The presents not yet received (receipt_flg "0").</summary>
        private static Arr Unreceived(Req r)
        {
            return Json.Where(r.Mine("TUserPresentBoxVEntity"), "receipt_flg", "0").Cast<object>().ToList();
        }

        /// <summary>Receives the present of present_box_id (all for a null field), giving each; answers those left.</summary>
        private static Obj ReceivePresents(Req r, string iField)
        {
            var rows = Unreceived(r).OfType<Obj>().Where(x => iField == null || Json.S(x[iField]) == r.Arg(iField)).ToList();
            if (rows.Count == 0) return r.Fail(1);
            foreach (var row in rows) { row["receipt_flg"] = "1"; Give(r, row, "present_cd", "present_num"); }
            return r.Reply("TUserVEntity", r.U, "TUserPresentBoxVEntity", Unreceived(r));
        }

        /// <summary>A movie reward of the ads_key's row, given; home's ("Home") while the day's count (ads_home_cnt) lasts.</summary>
        private static Obj MovieReward(Req r)
        {
            var user = r.U;
            if (r.Arg("ads_key") == "Home")
            {
                if (Json.I(user["ads_home_cnt"]) <= 0) return r.Fail(1);
                user["ads_home_cnt"] = Json.I(user["ads_home_cnt"]) - 1;
            }
            var rows = Json.A(r.Get("MAdsIncentiveVEntity"));
            var row = Json.Find(rows, "ads_key", r.Arg("ads_key")) ?? Json.O(rows.FirstOrDefault());
            if (row != null) Give(r, row);
            return r.Reply("TUserVEntity", user, "MAdsIncentiveVEntity", row);
        }

        /// <summary>Treasure box state: "2" unlocking, "3" unlocked (a speed-up takes its unlock_money gold, 1 when
        /// short); null takes the box out.</summary>
        private static Obj Treasure(Req r, string iState)
        {
            var boxes = r.Mine("TUserTreasureBoxList");
            var box = Json.Find(boxes, "treasure_box_id", r.Arg("treasure_box_id"));
            if (box == null || !Spend(r.U, "gold", r.ArgInt("unlock_money"))) return r.Fail(1);
            if (iState == null) boxes.Remove(box);
            else
            {
                box["unlock_state_type"] = iState;
                if (iState == "2") box["open_start_at"] = Now();
            }
            // An opened box gives the rewards of its treasure_cd (master data).
            var rewards = iState == null ? r.Rows("TIncentiveItemVEntity", "treasure_cd", box["treasure_cd"]) : new Arr();
            foreach (var reward in rewards.OfType<Obj>()) Give(r, reward, "incentive_item_cd");
            return r.Reply("TUserVEntity", r.U, "TUserTreasureBoxList", boxes, "TIncentiveItemVEntity", rewards);
        }

        /// <summary>boost_selected_cd_list is JSON text: [{"item_cd": ...}, ...], the boosts now selected.</summary>
        private static Obj SelectBoosts(Req r)
        {
            var selected = r.ArgList("boost_selected_cd_list").OfType<Obj>().Select(x => Json.S(x["item_cd"])).ToList();
            foreach (var boost in r.Mine("TUserItemBoostVEntity").OfType<Obj>())
                boost["boost_selected_type"] = selected.Contains(Json.S(boost["item_cd"])) ? "1" : "0";
            return r.Reply();
        }

        private Obj SellIngredient(Req r)
        {
            var row = Json.Find(r.Mine("TUserIngredientsVEntity"), "ingredient_cd", r.Arg("ingredient_cd"));
            int num = Math.Min(r.ArgInt("sell_num"), row == null ? 0 : Json.I(row["ingredient_num"]));
            if (row == null || num <= 0) return r.Fail(1);
            AddIngredient(r, r.Arg("ingredient_cd"), -num);
            r.U["coin"] = Json.I(r.U["coin"]) + num * Json.I(r.ReplyValue("IngredientsToCoin"));
            return r.Reply("TUserVEntity", r.U, "TUserIngredientsVEntity", r.Mine("TUserIngredientsVEntity"), "ExtBoxUpNum", RaisesLeft(r));
        }

        /// <summary>How many more times the ingredient box can be raised (settings: the step, AppDefine's, and the maximum).</summary>
        private int RaisesLeft(Req r)
        {
            int step = Json.I(m_Store.Settings["item_box_expand"]);
            return Math.Max(0, Json.I(m_Store.Settings["item_box_limit_max"]) - Json.I(r.U["item_box_limit_num"]) + step - 1) / step;
        }

        /// <summary>Raises the ingredient box by a step for its gold: 2 at the maximum, 1 without enough gold.</summary>
        private Obj RaiseLimit(Req r)
        {
            int left = RaisesLeft(r);
            if (left == 0) return r.Fail(2, "ExtBoxUpNum", 0);
            if (!Spend(r.U, "gold", Json.I(r.ReplyValue("ExtBoxMoney")))) return r.Fail(1, "ExtBoxUpNum", left);
            r.U["item_box_limit_num"] = Math.Min(Json.I(r.U["item_box_limit_num"]) + Json.I(m_Store.Settings["item_box_expand"]), Json.I(m_Store.Settings["item_box_limit_max"]));
            return r.Reply("TUserVEntity", r.U, "ExtBoxUpNum", RaisesLeft(r));
        }

        /// <summary>Takes a price in "gold" (free gold first, then paid) or in another count of the user's
        /// ("coin", "friend_stamp_num"); false if the user has too little.</summary>
        private static bool Spend(Obj iUser, string iCurrency, int iPrice)
        {
            if (iCurrency != "gold")
            {
                if (Json.I(iUser[iCurrency]) < iPrice) return false;
                iUser[iCurrency] = Json.I(iUser[iCurrency]) - iPrice;
                return true;
            }
            int free = Json.I(iUser["money_free"]), paid = Json.I(iUser["money"]);
            if (free + paid < iPrice) return false;
            iUser["money_free"] = Math.Max(0, free - iPrice);
            iUser["money"] = paid - Math.Max(0, iPrice - free);
            return true;
        }

        /// <summary>A shop boost product (price_type 1 gold, 2 coins) adds its count to the user's boost of its item_cd.</summary>
        private static Obj BuyBoost(Req r)
        {
            var product = Json.Find(Json.A(r.Get("MShopBoostItemVEntity")), "product_id", r.Arg("product_id"));
            var boost = product == null ? null : Json.Find(r.Mine("TUserItemBoostVEntity"), "item_cd", product["item_cd"]);
            if (boost == null || !Spend(r.U, Json.I(product["price_type"]) == 2 ? "coin" : "gold", Json.I(product["price_num"]))) return r.Fail(1);
            boost["item_num"] = Json.I(boost["item_num"]) + Math.Max(1, Json.I(product["product_num"]));
            return r.Reply("TUserVEntity", r.U, "MShopBoostItemVEntity", r.Get("MShopBoostItemVEntity"), "MShopRoomItemVEntity", r.Get("MShopRoomItemVEntity"));
        }

        /// <summary>A paid store purchase (only a test's paid answer gets here) adds the item's gold.</summary>
        private static Obj BuyGold(Req r)
        {
            var item = Json.Find(Json.A(r.Get("MStoreItemVEntity")), "store_product_id", r.Arg("store_product_id"));
            if (item == null) return r.Fail(1);
            r.U["money"] = Json.I(r.U["money"]) + Json.I(item["product_num"]);
            return r.Reply("TUserVEntity", r.U, "purchase_id", "");
        }

        // ---------------------------------------------------------------- stages

        private static Obj StageDetail(Req r)
        {
            int id = r.ArgInt("stage_id");
            return r.Reply("MStageVEntity", r.Stage(id),
                "MStageConditionVEntity", r.Rows("MStageConditionVEntity", "stage_id", id),
                "MStageLadderSwitchVEntity", r.Rows("MStageLadderSwitchVEntity", "stage_id", id),
                "MEnemyVEntity", r.Get("MEnemyVEntity"),
                "MEnemySwitchVEntity", r.Get("MEnemySwitchVEntity"),
                "MObstacleButtonVEntity", r.Get("MObstacleButtonVEntity"),
                "MRandLadderButtonVEntity", r.Get("MRandLadderButtonVEntity"));
        }

        /// <summary>
        /// A stage's result (stage_result_cd "0" cleared, "1" failed): used boosts are taken off. A clear
        /// keeps the best score and stars (by the stage's score thresholds), opens the stages after it in
        /// the same area, and gives: a bonus for the time or lives left and coins for score and bonus (settings),
        /// the stage's ingredients (MIngredientsAreaVEntity; each bag picked adds its grade to each), the
        /// treasure box picked (to the user's boxes, locked for an hour a grade) and, the first time,
        /// settings' first_clear_incentive. When the clear gives the area all its stars while it is still
        /// locked, the area opens as a paid unlock would, with its recipe (ReleaseType "2").
        /// </summary>
        private Obj StageResult(Req r)
        {
            int id = r.ArgInt("stage_id");
            var stage = r.Stage(id);
            foreach (var used in r.ArgList("boost_use_list").OfType<Obj>())
            {
                var boost = Json.Find(r.Mine("TUserItemBoostVEntity"), "item_cd", used["item_cd"]);
                if (boost != null) boost["item_num"] = Math.Max(0, Json.I(boost["item_num"]) - Json.I(used["item_num"]));
            }

            int stars = 0, coin = 0, bonus = 0;
            string release = "0";
            var ingredients = new Arr();
            var incentives = new Arr();
            if (r.Arg("stage_result_cd") == "0" && stage != null)
            {
                int score = r.ArgInt("stage_score");
                stars = score >= Json.I(stage["stage_score3"]) ? 3 : score >= Json.I(stage["stage_score2"]) ? 2 : score >= Json.I(stage["stage_score1"]) ? 1 : 0;
                var row = r.OpenStage(id);
                if (Json.I(row["clear_num"]) == 0) incentives.Add(Json.Clone(m_Store.Settings["first_clear_incentive"]));
                row["clear_num"] = Json.I(row["clear_num"]) + 1;
                row["clear_score"] = Math.Max(score, Json.I(row["clear_score"]));
                row["clear_star_num"] = Math.Max(stars, Json.I(row["clear_star_num"]));
                foreach (var next in r.Stages().Where(s => Json.I(s["prev_stage_id"]) == id && Json.I(s["area_id"]) == Json.I(stage["area_id"])))
                    r.OpenStage(Json.I(next["stage_id"]));
                r.U["star_total_num"] = r.Mine("TUserStageVEntity").OfType<Obj>().Sum(x => Json.I(x["clear_star_num"]));

                bonus = r.ArgInt("limit_num") * Json.I(Json.O(m_Store.Settings["result_bonus"])[Json.S(stage["stage_limit_type"])]);
                coin = (score + bonus) / Math.Max(1, Json.I(m_Store.Settings["result_coin_points"]));
                r.U["coin"] = Json.I(r.U["coin"]) + coin;
                int each = 1 + r.ArgList("gunny_bag").OfType<Obj>().Sum(b => Grade(b["gunny_bug_cd"]) * Json.I(b["gunny_bug_num"]));
                foreach (var cd in r.Rows("MIngredientsAreaVEntity", "stage_id", id).OfType<Obj>().Select(x => Json.S(x["ingredient_cd"])).Distinct())
                    ingredients.Add(AddIngredient(r, cd, each));
                AddTreasureBox(r, r.Arg("treasurebox_cd"), stage);
                if (ReleaseArea(r, stage, incentives)) release = "2";
                foreach (var incentive in incentives.OfType<Obj>()) Give(r, incentive);
            }
            return r.Reply("MStageVEntity", stage, "StageStarNum", stars, "StageCoin", coin, "BonusScore", bonus, "ReleaseType", release,
                "TUserVEntity", r.U, "TUserIngredientsVEntity", ingredients, "TUserIncentiveVEntity", incentives);
        }

        /// <summary>An item's grade: the number in its code (GB002, TB003).</summary>
        private static int Grade(object iCd)
        {
            var digits = new string(Json.S(iCd).Where(char.IsDigit).ToArray());
            return digits == "" ? 0 : int.Parse(digits);
        }

        /// <summary>Adds to the user's ingredient (named as the recipes name it; none left takes the row out); the row given as the reply lists it.</summary>
        private static Obj AddIngredient(Req r, string iCd, int iNum)
        {
            var rows = r.Mine("TUserIngredientsVEntity");
            var row = Json.Find(rows, "ingredient_cd", iCd);
            if (row == null)
            {
                var named = Json.Find(r.Mine("TUserRecipeIngredientsVEntity"), "ingredient_cd", iCd) ?? new Obj();
                row = new Obj { { "user_id", r.U["user_id"] }, { "ingredient_cd", iCd }, { "ingredient_num", 0 },
                    { "ingredient_name", named.ContainsKey("ingredient_name") ? named["ingredient_name"] : iCd },
                    { "ingredient_description", named.ContainsKey("ingredient_description") ? named["ingredient_description"] : "" } };
                rows.Add(row);
            }
            row["ingredient_num"] = Json.I(row["ingredient_num"]) + iNum;
            if (Json.I(row["ingredient_num"]) == 0) rows.Remove(row);
            r.U["ingredient_num"] = rows.OfType<Obj>().Sum(x => Json.I(x["ingredient_num"]));
            var got = (Obj)Json.Clone(row);
            got["ingredient_num"] = iNum;
            return got;
        }

        private static void AddTreasureBox(Req r, string iCd, Obj iStage)
        {
            var item = Json.Find(Json.A(r.Get("MItemVEntity")), "item_cd", iCd);
            if (item == null) return;
            var boxes = r.Mine("TUserTreasureBoxList");
            boxes.Add(new Obj { { "treasure_box_id", boxes.OfType<Obj>().Select(b => Json.I(b["treasure_box_id"])).DefaultIfEmpty(0).Max() + 1 },
                { "treasure_cd", iCd }, { "treasure_box_name", item["item_name"] }, { "treasure_box_description", item["item_description"] },
                { "lock_time", 60 * Grade(iCd) }, { "area_id", iStage["area_id"] }, { "stage_id", iStage["stage_id"] },
                { "find_at", Now() }, { "open_start_at", "" }, { "receipt_at", "" }, { "unlock_state_type", "1" } });
        }

        /// <summary>
        /// All the stars of a locked area open it and the next area's first stage, with the area's recipe;
        /// an area whose last stage has area_lock_type "9" (shown closed for good) stays as it is, and an
        /// event map's area is left to the client (it marks the event map cleared itself).
        /// </summary>
        private static bool ReleaseArea(Req r, Obj iStage, Arr iIncentives)
        {
            int areaId = Json.I(iStage["area_id"]);
            var area = Json.Find(r.Mine("TUserAreaVEntity"), "area_id", areaId);
            var stages = Json.A(r.Get("MStageVEntity")).OfType<Obj>().Where(s => Json.I(s["area_id"]) == areaId).OrderBy(s => Json.I(s["stage_no"])).ToList();
            if (area == null || stages.Count == 0 || Json.S(area["area_lock_state"]) == "0" || Json.S(stages.Last()["area_lock_type"]) == "9"
                || stages.Any(s => Json.I((Json.Find(r.Mine("TUserStageVEntity"), "stage_id", s["stage_id"]) ?? new Obj { { "clear_star_num", 0 } })["clear_star_num"]) < 3)) return false;
            OpenArea(r, area);
            foreach (var recipe in Json.Where(r.Mine("TUserRecipeVEntity"), "area_id", areaId).Where(x => Json.S(x["possess_flg"]) != "1").Take(1))
                iIncentives.Add(new Obj { { "incentive_cd", recipe["recipe_cd"] }, { "incentive_name", recipe["recipe_name"] },
                    { "incentive_num", 1 }, { "incentive_description", recipe["recipe_description"] } });
            return true;
        }

        /// <summary>A row's incentive to the user, by its code and count (the row's fields named): coins, free
        /// gold (MONEY, MONEY0), AP (ACTPT), an ingredient (IGD), a boost or ticket, or a recipe.</summary>
        private static void Give(Req r, Obj iRow, string iCdField = "incentive_cd", string iNumField = "incentive_num")
        {
            var cd = Json.S(iRow[iCdField]);
            int num = Json.I(iRow[iNumField]);
            var item = Json.Find(r.Mine("TUserItemBoostVEntity"), "item_cd", cd) ?? Json.Find(r.Mine("TUserItemVEntity"), "item_cd", cd);
            var recipe = Json.Find(r.Mine("TUserRecipeVEntity"), "recipe_cd", cd);
            if (cd == "COIN") r.U["coin"] = Json.I(r.U["coin"]) + num;
            else if (cd.StartsWith("MONEY")) r.U["money_free"] = Json.I(r.U["money_free"]) + num;
            else if (cd == "ACTPT") r.U["ap"] = Json.I(r.U["ap"]) + num;
            else if (cd.StartsWith("IGD")) AddIngredient(r, cd, num);
            else if (item != null) item["item_num"] = Json.I(item["item_num"]) + num;
            else if (recipe != null) recipe["possess_flg"] = "1";
        }

        /// <summary>
        /// Unlocks the first locked area of the maps (its exit: area_lock_state "0") for its cost in
        /// friend points or gold (free gold first, then paid; 1 when short), and opens the first stage
        /// of the next area, on the same map or the next one.
        /// </summary>
        private static Obj UnlockArea(Req r, string iPaidWith, int iCost)
        {
            var stages = Json.A(r.Get("MStageVEntity")).OfType<Obj>();
            var area = r.Mine("TUserAreaVEntity").OfType<Obj>().OrderBy(a => Json.I(a["area_id"]))
                .FirstOrDefault(a => Json.S(a["area_lock_state"]) != "0" && stages.Any(s => Json.I(s["area_id"]) == Json.I(a["area_id"])));
            if (area == null) return r.Fail(1);
            if (!Spend(r.U, iPaidWith, iCost)) return r.Fail(1);
            OpenArea(r, area);
            return r.Reply("TUserVEntity", r.U);
        }

        /// <summary>Opens the user's area (area_lock_state "0") and the first stage of the next area, on the same map or the next one.</summary>
        private static void OpenArea(Req r, Obj iArea)
        {
            iArea["area_lock_state"] = "0";
            var next = Json.A(r.Get("MStageVEntity")).OfType<Obj>().OrderBy(s => Json.I(s["area_id"])).ThenBy(s => Json.I(s["stage_no"]))
                .FirstOrDefault(s => Json.I(s["area_id"]) > Json.I(iArea["area_id"]));
            if (next != null) r.OpenStage(Json.I(next["stage_id"]));
        }

        /// <summary>The recipes' ingredient rows with the user's: possess_num held, lack_flg "1" when fewer than the recipe's ingredient_num.</summary>
        private static Arr RecipeIngredients(Req r)
        {
            var rows = r.Mine("TUserRecipeIngredientsVEntity");
            foreach (var row in rows.OfType<Obj>())
            {
                var held = Json.Find(r.Mine("TUserIngredientsVEntity"), "ingredient_cd", row["ingredient_cd"]);
                row["possess_num"] = held == null ? 0 : Json.I(held["ingredient_num"]);
                row["lack_flg"] = Json.I(row["possess_num"]) < Json.I(row["ingredient_num"]) ? "1" : "0";
            }
            return rows;
        }

        /// <summary>
        /// Cooking a recipe takes its price as Sc30Cocking offers it (1 when any part is short): for every
        /// cooking_type the recipe's ingredients the user holds and, for those lacking, their count ×
        /// MoneyToIngredients gold with lack_type 1 (nothing with 2, after a movie); on top, CR and CSR the
        /// chef's or top chef's coins (CookRequestChef, CookRequestTopChef), TR and TSR one ticket (TK001,
        /// TK002), as UserRecipeCtrl counts them. It counts the recipe and gives the recipe's avatar (NewFlg
        /// "1" the first time).
        /// </summary>
        private static Obj Cook(Req r)
        {
            var recipe = Json.Find(r.Mine("TUserRecipeVEntity"), "recipe_cd", r.Arg("recipe_cd"));
            if (recipe == null) return r.Fail(1);
            string type = r.Arg("cooking_type"), lackType = r.Arg("lack_type");
            var needs = Json.Where(RecipeIngredients(r), "recipe_cd", recipe["recipe_cd"]).ToList();
            int lack = needs.Sum(x => Math.Max(0, Json.I(x["ingredient_num"]) - Json.I(x["possess_num"])));
            var ticket = Json.Find(r.Mine("TUserItemVEntity"), "item_cd", type == "TSR" ? "TK002" : "TK001");
            bool ticketed = type == "TR" || type == "TSR";
            int coins = type == "CR" || type == "CSR" ? Json.I(r.ReplyValue(type == "CR" ? "CookRequestChef" : "CookRequestTopChef", "c/grl")) : 0;
            if (ticketed && (ticket == null || Json.I(ticket["item_num"]) <= 0) || Json.I(r.U["coin"]) < coins || lack > 0 && lackType != "2"
                && !(lackType == "1" && Spend(r.U, "gold", lack * Json.I(r.ReplyValue("MoneyToIngredients", "c/grl"))))) return r.Fail(1);
            Spend(r.U, "coin", coins);
            if (ticketed) ticket["item_num"] = Json.I(ticket["item_num"]) - 1;
            foreach (var need in needs.Where(x => Json.I(x["possess_num"]) > 0))
                AddIngredient(r, Json.S(need["ingredient_cd"]), -Math.Min(Json.I(need["possess_num"]), Json.I(need["ingredient_num"])));
            recipe["coock_num"] = Json.I(recipe["coock_num"]) + 1;
            var avatar = Json.Find(r.Mine("TUserAvatarListVEntity"), "avatar_cd", recipe["avatar_cd"]) ?? new Obj();
            bool isNew = Json.I(avatar.ContainsKey("avatar_num") ? avatar["avatar_num"] : null) == 0;
            if (avatar.Count > 0)
            {
                avatar["avatar_num"] = Json.I(avatar["avatar_num"]) + 1;
                avatar["lock_state_flg"] = "1";
                if (isNew) avatar["read_flg"] = "0";
            }
            var skill = Json.Find(Json.A(r.Get("MAvatarSkillTypeVEntity")), "skill_type", avatar.ContainsKey("skill_type") ? avatar["skill_type"] : null);
            return r.Reply("TUserVEntity", r.U, "NewFlg", isNew ? "1" : "0", "TCookingIncentiveVEntity", new Obj {
                { "incentive_cd", recipe["avatar_cd"] },
                { "incentive_name", avatar.ContainsKey("avatar_name") ? avatar["avatar_name"] : "" },
                { "incentive_description", avatar.ContainsKey("description") ? avatar["description"] : "" },
                { "avatar_skill_name", skill == null ? "" : skill["skill_name"] } });
        }

        // ---------------------------------------------------------------- friends

        private static int Id(Obj iState)
        {
            return Json.I(Store.UserOf(iState)["user_id"]);
        }

        /// <summary>A user's id list ("friends", "friend_requests": the users asked), kept in the state.</summary>
        private static IdSet Ids(Obj iState, string iKey)
        {
            return new IdSet(iState, iKey);
        }

        private sealed class IdSet : HashSet<int>
        {
            private readonly Obj m_State;
            private readonly string m_Key;

            public IdSet(Obj iState, string iKey)
                : base(iState.ContainsKey(iKey) ? Json.A(iState[iKey]).Select(Json.I) : Enumerable.Empty<int>())
            {
                m_State = iState;
                m_Key = iKey;
            }

            public new bool Add(int iId) { bool done = base.Add(iId); Store(); return done; }
            public new bool Remove(int iId) { bool done = base.Remove(iId); Store(); return done; }
            private void Store() { m_State[m_Key] = this.OrderBy(x => x).Cast<object>().ToList(); }
        }

        private static bool Matches(Obj iState, string iWord)
        {
            var user = Store.UserOf(iState);
            return iWord != "" && (Json.S(user["user_name"]).Contains(iWord) || Json.S(user["inquiry_id"]) == iWord || Json.S(user["user_id"]) == iWord);
        }

        private Obj Friends(Req r, string iKey, Func<Obj, bool> iPick)
        {
            var me = r.U;
            var rows = m_Store.AllUsers.Where(iPick).Select(s =>
            {
                var user = Store.UserOf(s);
                var top = Json.A(s.ContainsKey("TUserStageVEntity") ? s["TUserStageVEntity"] : null).OfType<Obj>()
                    .Select(x => r.Stage(Json.I(x["stage_id"]))).Where(x => x != null).Select(x => Json.I(x["stage_no"])).DefaultIfEmpty(0).Max();
                return (object)new Obj {
                    { "user_id", me["user_id"] }, { "friend_user_id", user["user_id"] }, { "comment", user["comment"] },
                    { "avatar_cd", user["avatar_cd"] }, { "friend_user_name", user["user_name"] }, { "inquiry_id", user["inquiry_id"] },
                    { "stage_no", top.ToString() }, { "star_total_num", user["star_total_num"] }, { "push_life_type", SentToday(r.State, s) ? "1" : "0" } };
            }).ToList();
            return r.Reply(iKey, rows, "FriendStampNum", me["friend_stamp_num"], "FriendStampMax", m_Store.Settings["friend_stamp_max"]);
        }

        /// <summary>Whether the user sent a life to the other today ("life_sent": friend id to date, in the state).</summary>
        private static bool SentToday(Obj iState, Obj iOther)
        {
            object sent;
            return iState.TryGetValue("life_sent", out sent) && Json.O(sent).TryGetValue(Id(iOther).ToString(), out sent)
                && Json.S(sent) == Today();
        }

        /// <summary>A life sent to a friend, once a day each (1, already sent, for a second one); it earns a friend stamp up to the limit.</summary>
        private Obj SendLife(Req r)
        {
            var user = r.U;
            var other = m_Store.FindUser(r.ArgInt("friend_user_id"));
            if (other == null || other == r.State || SentToday(r.State, other)) return r.Fail(1);
            if (!r.State.ContainsKey("life_sent")) r.State["life_sent"] = new Obj();
            Json.O(r.State["life_sent"])[Id(other).ToString()] = Today();
            user["friend_stamp_num"] = Math.Min(Json.I(user["friend_stamp_num"]) + 1, Json.I(m_Store.Settings["friend_stamp_max"]));
            return r.Reply("TUserVEntity", user);
        }

        /// <summary>An action on the user friend_user_id; 1 (already done) when it changes nothing.</summary>
        private Obj FriendAction(Req r, Func<Obj, Obj, bool> iAction)
        {
            var me = r.State;
            if (me == null) throw new NoUserException();
            var other = m_Store.FindUser(r.ArgInt("friend_user_id"));
            if (other == null || other == me || !iAction(me, other)) return r.Fail(1);
            return r.Reply();
        }
    }

    internal class NoUserException : Exception { }

    /// <summary>One call: its path and args, the state of its user, and reply helpers.</summary>
    internal class Req
    {
        public readonly string Path;
        public readonly Obj Args;
        /// <summary>The state of the user named by the args' user_id, or null.</summary>
        public readonly Obj State;
        private readonly Store m_Store;

        public Req(Store iStore, string iPath, Obj iArgs)
        {
            m_Store = iStore;
            Path = iPath;
            Args = iArgs;
            State = iArgs.ContainsKey("user_id") ? iStore.FindUser(Json.I(iArgs["user_id"])) : null;
        }

        /// <summary>The user's TUserVEntity; an unknown user ends the call with return_cd 9.</summary>
        public Obj U
        {
            get
            {
                if (State == null) throw new NoUserException();
                return Store.UserOf(State);
            }
        }

        public string Arg(string iKey)
        {
            return Args.ContainsKey(iKey) ? Json.S(Args[iKey]) : string.Empty;
        }

        public int ArgInt(string iKey)
        {
            return Json.I(Args.ContainsKey(iKey) ? Args[iKey] : null);
        }

        /// <summary>An arg that holds JSON text of a list (the client builds some lists as text); empty if none.</summary>
        public Arr ArgList(string iKey)
        {
            try { return Json.A(Json.Parse(Arg(iKey))); }
            catch (Exception) { return new Arr(); }
        }

        /// <summary>A key's value: the user's own, else the master data's, else an empty list.</summary>
        public object Get(string iKey)
        {
            object value;
            if (State != null && State.TryGetValue(iKey, out value)) return value;
            if (m_Store.Master.TryGetValue(iKey, out value)) return value;
            return new Arr();
        }

        /// <summary>The user's own list of a key (copied from the master data the first time it changes).</summary>
        public Arr Mine(string iKey)
        {
            if (State == null) return Json.A(Get(iKey));
            if (!State.ContainsKey(iKey)) State[iKey] = Json.Clone(Get(iKey)) ?? new Arr();
            return Json.A(State[iKey]);
        }

        /// <summary>The rows of a key whose field equals the value.</summary>
        public Arr Rows(string iKey, string iField, object iValue)
        {
            return Json.Where(Json.A(Get(iKey)), iField, iValue).Cast<object>().ToList();
        }

        public IEnumerable<Obj> Stages()
        {
            return Json.A(Get("MStageVEntity")).Concat(Json.A(Get("MStageVEntity.event"))).OfType<Obj>();
        }

        public Obj Stage(int iStageId)
        {
            return Stages().FirstOrDefault(s => Json.I(s["stage_id"]) == iStageId);
        }

        /// <summary>The user's record of a stage, made (not cleared) if missing: a stage with a record can be played.</summary>
        public Obj OpenStage(int iStageId)
        {
            var rows = Mine("TUserStageVEntity");
            var row = Json.Find(rows, "stage_id", iStageId);
            if (row == null)
            {
                row = new Obj { { "stage_id", iStageId }, { "clear_star_num", 0 }, { "clear_num", 0 }, { "clear_score", 0 } };
                rows.Add(row);
            }
            return row;
        }

        /// <summary>Wears an avatar: the user's avatar_cd, name and description, and my_avater_flg on the list.</summary>
        public void SetAvatar(string iAvatarCd)
        {
            var user = U;
            user["avatar_cd"] = iAvatarCd;
            foreach (var row in Mine("TUserAvatarListVEntity").OfType<Obj>())
            {
                bool worn = Json.S(row["avatar_cd"]) == iAvatarCd;
                row["my_avater_flg"] = worn ? "1" : "0";
                if (!worn) continue;
                user["avatar_name"] = row["avatar_name"];
                user["avatar_description"] = row["description"];
            }
        }

        /// <summary>A constant of this path's reply, or of another path's (values.json "replies").</summary>
        public object ReplyValue(string iKey, string iPath = null)
        {
            object replies, value;
            return m_Store.Replies.TryGetValue(iPath ?? Path, out replies) && Json.O(replies).TryGetValue(iKey, out value) ? value : null;
        }

        /// <summary>{"return_cd": 0}, this path's constants, then the given key/value pairs.</summary>
        public Obj Reply(params object[] iKeyValues)
        {
            var reply = new Obj { { "return_cd", 0 } };
            object replies;
            if (m_Store.Replies.TryGetValue(Path, out replies))
                foreach (var pair in Json.O(replies)) reply[pair.Key] = Json.Clone(pair.Value);
            for (int i = 0; i + 1 < iKeyValues.Length; i += 2) reply[(string)iKeyValues[i]] = iKeyValues[i + 1];
            return reply;
        }

        public Obj Fail(int iReturnCd, params object[] iKeyValues)
        {
            var reply = Reply(iKeyValues);
            reply["return_cd"] = iReturnCd;
            return reply;
        }
    }
}
