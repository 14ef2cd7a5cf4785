// Plain stand-in for the game's web API and SmartFox server: mail (web and SmartFox), news, gift codes,
// the gold-time bonus, feedback and messages to support.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;
using Sfs2X.Entities.Data;

namespace StandInServer
{
    public partial class GameServer
    {
        // What players sent: messages to support (user/mail-to-system) and feedback (GUI_GOP_Y).
        public readonly List<Mail> SupportMails = new List<Mail>();
        public readonly List<(string UserId, string Text)> Feedback = new List<(string, string)>();
        // Gold-time bonuses taken: user/event/frame/day.
        readonly HashSet<string> goldClaims = new HashSet<string>();

        static string Money(double v) => v.ToString("N0", CultureInfo.InvariantCulture);

        static IEnumerable<string> Ids(WebRequest r) => (r.Body?["mailIds"] as JsonArray ?? new JsonArray()).Select(n => n?.ToString());

        // Puts a mail in the inbox and tells the recipient (everyone for "[all]") that new mail is in.
        public Mail DeliverMail(string userId, string subject, string body)
        {
            var m = State.AddMail(userId, subject, body);
            foreach (var s in Sessions().Where(s => s.Account != null && (userId == "[all]" || s.Account.UserId == userId)))
            {
                var p = new SFSObject();
                p.PutUtfString("globalMsgType", "newMail");
                s.SendExt("GLOBAL_MESSAGE", p);
            }
            return m;
        }

        // The gold-time frame the server clock is in: a goldTime event within its dates and an enabled frame of today.
        (string key, double bonus)? GoldFrame(Account a)
        {
            var now = DateTime.Now;
            string time = now.ToString("HHmmss");
            foreach (var e in Events.Where(e => e["eventType"]?.ToString() == "goldTime"))
            {
                var d = e["eventData"];
                if (d == null || GameState.NowMs <= (long)d["fromTime"] || GameState.NowMs >= (long)d["toTime"])
                {
                    continue;
                }
                foreach (var f in d["cfgData"]?["timeFrames"] as JsonArray ?? new JsonArray())
                {
                    if ((bool)f["enabled"] && string.CompareOrdinal(time, f["beginTime"].ToString()) >= 0 && string.CompareOrdinal(time, f["endTime"].ToString()) < 0)
                    {
                        return (a.UserId + "/" + e["id"] + "/" + f["id"] + "/" + now.ToString("yyyyMMdd"), (double)f["bonusAtm"]);
                    }
                }
            }
            return null;
        }

        // The gold-time event of the settings: one frame per "HHmmss-HHmmss", for a year from now.
        JsonObject GoldTimeEvent()
        {
            var frames = new JsonArray();
            foreach (var f in Settings.GoldTime.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            {
                frames.Add(new JsonObject
                {
                    ["id"] = (frames.Count + 1).ToString(), ["beginTime"] = f.Split('-')[0], ["endTime"] = f.Split('-')[1],
                    ["bonusAtm"] = Settings.GoldTimeBonus, ["bonusCCY"] = "RUB", ["enabled"] = true,
                });
            }
            return new JsonObject
            {
                ["id"] = "goldtime", ["title"] = "GIỜ VÀNG",
                ["content"] = "Vào game trong khung giờ vàng (" + Settings.GoldTime + ") để nhận " + Money(Settings.GoldTimeBonus) + " Sao mỗi khung giờ!",
                ["eventType"] = "goldTime", ["image"] = "Sprites/Event/gio_vang", ["url"] = "", ["type"] = 1, ["priority"] = 1, ["status"] = 1,
                ["eventData"] = new JsonObject
                {
                    ["id"] = "goldtime", ["fromTime"] = GameState.NowMs, ["toTime"] = GameState.NowMs + 365L * 86400000, ["note"] = "",
                    ["cfgData"] = new JsonObject { ["timeFrames"] = frames },
                },
            };
        }

        void RegisterMail()
        {
            if (Settings.GoldTime != "")
            {
                Events.Add(GoldTimeEvent());
            }
            foreach (var n in Settings.News.Select(n => n.Split('|', 2)))
            {
                News.Add(new JsonObject { ["title"] = n[0], ["content"] = n.Length > 1 ? n[1] : "" });
            }

            // state 1 = read, 0 = unread; only mail of the user's inbox.
            web["user/batch-update-mail-state"] = r =>
            {
                var a = Poster(r);
                if (a == null)
                {
                    return Expired();
                }
                var ids = Ids(r).ToHashSet();
                foreach (var m in State.Inbox(a.UserId).Where(m => ids.Contains(m.Id)))
                {
                    m.SetRead(a.UserId, r.Text("state") == "1");
                }
                return Ok(new JsonObject { ["updated"] = ids.Count });
            };

            // Mail to everyone cannot be deleted (the client shows no delete button for it).
            web["user/batch-delete-mail"] = r =>
            {
                var a = Poster(r);
                if (a == null)
                {
                    return Expired();
                }
                var ids = Ids(r).ToHashSet();
                int n = State.Mails.RemoveAll(m => m.UserId == a.UserId && ids.Contains(m.Id));
                return Ok(new JsonObject { ["deleted"] = n });
            };

            // Each code of the settings once per account; it adds its amount to the balance.
            web["user/do-use-giftcode"] = r =>
            {
                var a = Poster(r);
                if (a == null)
                {
                    return Expired();
                }
                string code = r.Text("giftCode").Trim();
                if (code == "")
                {
                    return Fail("Vui lòng nhập mã Gift Code");
                }
                if (!Settings.GiftCodes.TryGetValue(code, out double amt))
                {
                    return Fail("Mã Gift Code không tồn tại!");
                }
                if (!a.UsedGiftCodes.Add(code))
                {
                    return Fail("Bạn đã sử dụng mã Gift Code này rồi!");
                }
                TaiXiuCash(a, amt);
                Log(a.Username + " used gift code " + code + ": +" + amt);
                var reply = Ok(new JsonObject { ["amt"] = amt, ["balance"] = a.Balance });
                reply.Json["messages"] = new JsonArray("Chúc mừng bạn đã nhận được " + Money(amt) + " Sao từ Gift Code!");
                return reply;
            };

            // Kept for support; support's acknowledgement arrives as new mail.
            web["user/mail-to-system"] = r =>
            {
                var a = Poster(r);
                if (a == null)
                {
                    return Expired();
                }
                string subject = r.Text("subject").Trim(), body = r.Text("body").Trim();
                if (body == "")
                {
                    return Fail("Nội dung thư không được để trống!");
                }
                SupportMails.Add(new Mail { Id = (SupportMails.Count + 1).ToString(), UserId = a.UserId, Subject = subject, Body = body, Time = GameState.NowMs });
                DeliverMail(a.UserId, "CSKH: " + (subject == "" ? "Thư của bạn" : subject),
                    "Chúng tôi đã nhận được thư của bạn và sẽ trả lời trong thời gian sớm nhất. Cảm ơn bạn!");
                return Ok(null);
            };

            web["user/check-gold-time-bonus-availability"] = r =>
            {
                var a = Asker(r);
                if (a == null)
                {
                    return NoAccount();
                }
                var f = GoldFrame(a);
                return Ok(new JsonObject { ["available"] = f != null && !goldClaims.Contains(f.Value.key) });
            };

            web["user/do-gold-time-bonus"] = r =>
            {
                var a = Poster(r);
                if (a == null)
                {
                    return Expired();
                }
                var f = GoldFrame(a);
                if (f == null)
                {
                    return Fail("Không trong thời gian sự kiện giờ vàng!");
                }
                if (!goldClaims.Add(f.Value.key))
                {
                    return Fail("Bạn đã nhận thưởng của khung giờ vàng này rồi!");
                }
                TaiXiuCash(a, f.Value.bonus);
                return Ok(new JsonObject { ["amt"] = f.Value.bonus, ["balance"] = a.Balance });
            };

            // ---- SmartFox mailbox (King7HopThu): every action is GET_EMAIL_LIST with emailAction ----
            commands["GET_THONG_BAO"] = (s, p) =>
            {
                var r = new SFSObject();
                r.PutBool("status", true);
                r.PutUtfStringArray("arrNewsTitle", News.Select(n => n["title"]?.ToString() ?? "").ToArray());
                r.PutUtfStringArray("arrNewsDes", News.Select(n => n["content"]?.ToString() ?? "").ToArray());
                s.SendExt("GET_THONG_BAO", r);
            };

            commands["GET_EMAIL_LIST"] = (s, p) =>
            {
                string userId = s.Account.UserId, action = p.GetUtfString("emailAction");
                var inbox = State.Inbox(userId);
                var r = new SFSObject();
                r.PutBool("status", true);
                switch (action)
                {
                    case "list":
                        r.PutUtfStringArray("arrTitle", inbox.Select(m => m.Subject).ToArray());
                        r.PutUtfStringArray("arrContent", inbox.Select(m => m.Body).ToArray());
                        r.PutUtfStringArray("arrFromUserName", inbox.Select(m => "Hệ thống").ToArray());
                        r.PutIntArray("arrFromUserID", inbox.Select(m => 0).ToArray());
                        r.PutUtfStringArray("arrCreatedTime", inbox.Select(m => DateTimeOffset.FromUnixTimeMilliseconds(m.Time).LocalDateTime.ToString("dd-MM-yyyy HH:mm")).ToArray());
                        r.PutUtfStringArray("arrEmailRelateID", inbox.Select(m => "").ToArray());
                        r.PutIntArray("arrEmailID", inbox.Select(m => int.Parse(m.Id)).ToArray());
                        r.PutIntArray("arrEmailStatus", inbox.Select(m => m.StateFor(userId)).ToArray());
                        s.SendExt("GET_EMAIL_LIST", r);
                        return;
                    case "read":
                    case "readAll":
                        string one = p.ContainsKey("id") ? p.GetInt("id").ToString() : null;
                        inbox.Where(m => action == "readAll" || m.Id == one).ToList().ForEach(m => m.SetRead(userId, true));
                        s.SendExt(action == "read" ? "POST_EMAIL_READ" : "POST_EMAIL_READ_ALL", r);
                        return;
                    case "delete":
                    case "deleteAll":
                        string id = p.ContainsKey("id") ? p.GetInt("id").ToString() : null;
                        State.Mails.RemoveAll(m => m.UserId == userId && (action == "deleteAll" || m.Id == id));
                        s.SendExt(action == "delete" ? "POST_EMAIL_DELETE" : "POST_EMAIL_DELETE_ALL", r);
                        return;
                }
                r.PutBool("status", false);
                r.PutUtfString("message", "Thao tác không hợp lệ!");
                s.SendExt("GET_EMAIL_LIST", r);
            };

            commands["GUI_GOP_Y"] = (s, p) =>
            {
                string text = (p.GetUtfString("noiDungGopY") ?? "").Trim();
                var r = new SFSObject();
                r.PutBool("status", text != "");
                if (text == "")
                {
                    r.PutUtfString("message", "Bạn chưa nhập nội dung góp ý");
                }
                else
                {
                    Feedback.Add((s.Account.UserId, text));
                }
                s.SendExt("GUI_GOP_Y", r);
            };
        }
    }
}
