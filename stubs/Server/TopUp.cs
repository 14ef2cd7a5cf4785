// Plain stand-in for the game's web API and SmartFox server: top-up (card, SMS and in-app payments are all refused as unpaid), reward exchange (web API and shop), star transfer and agents.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;
using Sfs2X.Entities.Data;

namespace StandInServer
{
    // One exchange: a phone card (Provider set) or an item, made up by the stand-in and kept in the history.
    public class Exchange
    {
        public string TransId, UserId, Commodity, Provider, Title, Serial, Code, Expiry;
        public double Value, Paid;
        public long Time;
        public int Status;  // 0 approved, 1 pending, 2 cancelled, 3 spam
    }

    public partial class GameServer
    {
        // What can be exchanged: code, provider (cards) or "" (items), title, face value in VND, price in stars.
        public static readonly (string code, string provider, string title, double value, double price)[] Catalog =
        {
            ("MB10", "MB", "Thẻ Mobifone", 10000, 11000), ("MB50", "MB", "Thẻ Mobifone", 50000, 55000),
            ("VT10", "VT", "Thẻ Viettel", 10000, 11000), ("VT20", "VT", "Thẻ Viettel", 20000, 22000), ("VT50", "VT", "Thẻ Viettel", 50000, 55000),
            ("VN10", "VN", "Thẻ Vinaphone", 10000, 11000), ("VN50", "VN", "Thẻ Vinaphone", 50000, 55000),
            ("BIT10", "BIT", "Thẻ Bit", 10000, 11000),
            ("IT01", "", "Tai nghe Bluetooth", 300000, 330000), ("IT02", "", "Điện thoại Samsung", 3000000, 3300000),
        };
        // Top-up rates shown to the player (the payments themselves are refused): card type, face value, stars.
        static readonly (string type, double value, double stars)[] CardRates =
        {
            ("MB", 10000, 10000), ("MB", 50000, 50000), ("VT", 10000, 10000), ("VT", 20000, 20000), ("VT", 100000, 100000),
            ("VN", 20000, 20000), ("BIT", 50000, 50000),
        };
        static readonly (double value, double stars, string vt, string vi, string mo)[] SmsRates =
        {
            (10000, 8000, "NAP10", "NAP10", "NAP10"), (20000, 16000, "NAP20", "NAP20", "NAP20"), (50000, 40000, "NAP50", "NAP50", "NAP50"),
        };
        static readonly (string id, double value, double stars)[] InAppRates = { ("ppl.sao.20k", 22000, 20000), ("ppl.sao.100k", 109000, 100000) };
        public readonly List<JsonObject> Brokers = new List<JsonObject>
        {
            new JsonObject { ["name"] = "Đại lý Phát Lộc", ["phone"] = "0901234567", ["address"] = "Hà Nội", ["fbLink"] = "https://www.facebook.com/dailyphatloc" },
            new JsonObject { ["name"] = "Đại lý Thần Tài", ["phone"] = "0912345678", ["address"] = "TP. Hồ Chí Minh", ["fbLink"] = "https://www.facebook.com/dailythantai" },
        };
        public readonly List<Exchange> Exchanges = new List<Exchange>();
        // Shop tokens (GET_TRADE_CARD_TOKEN): token -> (user, action, commodity); each serves one call.
        readonly Dictionary<string, (string user, string action, string id)> tradeTokens = new Dictionary<string, (string, string, string)>();
        readonly Random rnd = new Random();

        public const string Unpaid = "Giao dịch chưa được thanh toán. Tài khoản của bạn không được cộng sao!";

        string Digits(int n) => string.Concat(Enumerable.Range(0, n).Select(_ => (char)('0' + rnd.Next(10))));

        // Takes the price from the balance and makes up the card code and serial (or the item's delivery code).
        Exchange Buy(Account a, (string code, string provider, string title, double value, double price) c)
        {
            a.Balance -= c.price;
            var e = new Exchange
            {
                TransId = Guid.NewGuid().ToString("N"), UserId = a.UserId, Commodity = c.code, Provider = c.provider, Title = c.title,
                Value = c.value, Paid = c.price, Time = GameState.NowMs, Code = Digits(c.provider == "" ? 8 : 13),
                Serial = c.provider == "" ? "" : Digits(11), Expiry = DateTime.Now.AddYears(2).ToString("dd/MM/yyyy"),
            };
            Exchanges.Add(e);
            // A card is the profile's withdraw row too, with its face value (the client shows paidAmt as "Mệnh giá").
            if (c.provider != "")
            {
                RecordWithdraw(a, c.value, c.provider, e.Status, e.Serial, e.Code, e.Expiry);
            }
            var s = SessionOf(a);
            if (s != null)
            {
                SendUserVars(s);
                PushBalance(s, c.provider == "" ? "Bạn đã đổi " + c.title + ". Mã nhận quà: " + e.Code
                    : "Bạn đã đổi " + c.title + " " + c.value.ToString("N0", CultureInfo.InvariantCulture) + " VND. Mã thẻ: " + e.Code + ", Serial: " + e.Serial);
            }
            return e;
        }

        // PLAYER_CHANGE_CASH: the new balance, and a message for the player when one is given.
        void PushBalance(SfsSession s, string message)
        {
            var p = new SFSObject();
            p.PutDouble("userCashAffect", s.Account.Balance);
            if (message != null)
            {
                p.PutUtfString("userMessageAffect", message);
            }
            s.SendExt("PLAYER_CHANGE_CASH", p);
        }

        static JsonObject CardJson(Exchange e) => new JsonObject { ["amount"] = e.Value, ["serial"] = e.Serial, ["code"] = e.Code, ["expired"] = e.Expiry, ["provider"] = e.Provider };

        // The signed-in account a POST names by userId with its access token.
        Account Poster(WebRequest r)
        {
            var a = State.ById(r.Text("userId"));
            return a != null && a.AccessToken != null && a.AccessToken == r.Bearer ? a : null;
        }

        static WebReply Expired() => Fail("Phiên đăng nhập đã hết hạn, mời bạn đăng nhập lại!", 401, "Unauthorized");

        static ISFSObject Reply(bool status, string message = null)
        {
            var p = new SFSObject();
            p.PutBool("status", status);
            if (message != null)
            {
                p.PutUtfString("message", message);
            }
            return p;
        }

        void RegisterTopUp()
        {
            // ---- reward exchange over the web API (DoiThuongController) ----
            web["trade/get-available-card-list"] = r => Ok(new JsonArray(Catalog.Where(c => c.provider != "").Select(c => (JsonNode)new JsonObject
            {
                ["cardType"] = c.provider, ["value"] = c.value, ["price"] = c.price, ["commodityCode"] = c.code, ["priceCCY"] = "RUB",
            }).ToArray()));
            web["trade/get-available-item-list"] = r => Ok(new JsonArray(Catalog.Where(c => c.provider == "").Select(c => (JsonNode)new JsonObject
            {
                ["title"] = c.title, ["itemType"] = "ITEM", ["image"] = "", ["value"] = c.value, ["price"] = c.price, ["commodityCode"] = c.code, ["priceCCY"] = "RUB",
            }).ToArray()));
            Func<bool, Func<WebRequest, WebReply>> buy = card => r =>
            {
                var a = Poster(r);
                if (a == null)
                {
                    return Expired();
                }
                var c = Catalog.FirstOrDefault(x => x.code == r.Text("commodityCode") && (x.provider != "") == card);
                if (c.code == null || r.Text("paidCCY") != "RUB")
                {
                    return Fail("Mặt hàng không tồn tại hoặc đã ngừng đổi!");
                }
                if (a.Balance < c.price)
                {
                    return Fail("Số dư của bạn không đủ để thực hiện giao dịch!", 200, "InsufficientMoney");
                }
                var e = Buy(a, c);
                return Ok(card ? new JsonObject { ["cards"] = new JsonArray(CardJson(e)) } : new JsonObject { ["deliveryCode"] = e.Code });
            };
            web["trade/buy-card"] = buy(true);
            web["trade/buy-item"] = buy(false);
            Func<bool, Func<WebRequest, WebReply>> history = card => r =>
            {
                int size = int.TryParse(r.Q("size"), out int n) ? n : 10;
                return Ok(new JsonArray(Exchanges.Where(e => e.UserId == r.Q("userId") && (e.Provider != "") == card)
                    .OrderByDescending(e => e.Time).Take(size).Select(e => (JsonNode)new JsonObject
                    {
                        ["transId"] = e.TransId, ["time"] = e.Time, ["status"] = e.Status, ["paidAmt"] = e.Paid, ["title"] = e.Title,
                        ["cardType"] = e.Provider, ["cardValue"] = e.Value, ["cardSerial"] = e.Serial, ["cardCode"] = e.Code, ["cardExpiryTime"] = e.Expiry,
                    }).ToArray()));
            };
            web["user/get-last-card-buy-trans"] = history(true);
            web["user/get-last-item-buy-trans"] = history(false);

            // ---- agents, SMS packages ----
            web["cms/get-brokers-list"] = r => Ok(new JsonArray(Brokers.Select(b => b.DeepClone()).ToArray()));
            web["depo/get-sms-list"] = r => Ok(new JsonArray(SmsRates.Select(s => (JsonNode)new JsonObject
            {
                ["amount"] = s.value, ["stars"] = s.stars, ["smsNumber"] = Settings.SmsNumber, ["smsContent"] = "PPL " + s.vt,
            }).ToArray()));

            // ---- star transfer ----
            web["user/get-transfer-cash-condition"] = r => Ok(new JsonObject
            {
                ["enabled"] = Settings.TransferEnabled,
                ["reasons"] = Settings.TransferEnabled ? new JsonArray() : new JsonArray("Chức năng chuyển sao đang tạm khóa, mời bạn quay lại sau!"),
                ["quotaMin"] = Settings.TransferMin, ["quotaMax"] = Settings.TransferMax, ["feePercent"] = Settings.TransferFee,
                ["conditions"] = new JsonArray("Số sao chuyển tối thiểu " + Settings.TransferMin.ToString("N0", CultureInfo.InvariantCulture) + " sao",
                    "Phí chuyển " + (Settings.TransferFee * 100).ToString(CultureInfo.InvariantCulture) + "%, người nhận chịu phí"),
            });
            web["user/transfer-cash"] = r =>
            {
                var a = Poster(r);
                if (a == null)
                {
                    return Expired();
                }
                string to = r.Text("toUserId");
                var b = State.ByNameOrId(to);
                double amt = r.Body?["amt"]?.GetValue<double>() ?? 0;
                string fail = !Settings.TransferEnabled ? "Chức năng chuyển sao đang tạm khóa, mời bạn quay lại sau!"
                    : b == null ? "Tài khoản nhận không tồn tại!"
                    : b == a ? "Bạn không thể chuyển sao cho chính mình!"
                    : amt < Settings.TransferMin ? "Số sao chuyển tối thiểu là " + Settings.TransferMin.ToString("N0", CultureInfo.InvariantCulture) + "!"
                    : amt > Settings.TransferMax ? "Số sao chuyển tối đa là " + Settings.TransferMax.ToString("N0", CultureInfo.InvariantCulture) + "!"
                    : amt > a.Balance ? "Số dư của bạn không đủ để thực hiện giao dịch!" : null;
                if (fail != null)
                {
                    return Fail(fail);
                }
                double got = Math.Round(amt * (1 - Settings.TransferFee));
                a.Balance -= amt;
                RecordEx(a, -amt, "Chuyển sao cho " + b.DisplayName);
                RecordEx(b, got, "Nhận sao từ " + a.DisplayName);
                // The sender's client takes the amount off itself; the receiver is told.
                var sa = SessionOf(a);
                if (sa != null)
                {
                    SendUserVars(sa);
                }
                Credit(b, got, "Bạn nhận được " + got.ToString("N0", CultureInfo.InvariantCulture) + " sao từ " + a.DisplayName);
                return Ok(new JsonObject { ["amt"] = amt, ["received"] = got, ["balance"] = a.Balance });
            };

            // ---- top-up panel (King7NapTien) ----
            commands["GET_CONFIG"] = (s, p) =>
            {
                string group = p.GetUtfString("configGroupKey");
                var cfg = group == "MONEY_CHARGE" ? new[]
                {
                    ("CARD_ACTIVE", "Hiện chưa có mệnh giá thẻ nào, mời bạn quay lại sau!"), ("SMS_ACTIVE", "Hiện chưa có gói SMS nào, mời bạn quay lại sau!"),
                    ("INAPP_ACTIVE", "Hiện chưa có gói nạp nào trên cửa hàng, mời bạn quay lại sau!"),
                }
                : group == "SMS_FORMAT" ? new[] { ("SMS_MO", "PPL {0} {1}"), ("SMS_VI", "PPL {0} {1}"), ("SMS_VT", "PPL {0} {1}"), ("SMS_NUMBER", Settings.SmsNumber) }
                : group == "DOI_THUONG" ? new[]
                {
                    ("BASE_URL", ApiUrl + "shop/"), ("CARD_LIST_URL", "card-list"), ("TRADE_CARD_URL", "trade-card"), ("TRADE_LIST_URL", "trade-list"),
                    ("PRODUCT_LIST_URL", "product-list"), ("TRADE_PRODUCT_URL", "trade-product"), ("MIN_CASH", Settings.TradeMinCash.ToString(CultureInfo.InvariantCulture)),
                }
                : new (string, string)[0];
                var reply = Reply(true);
                reply.PutUtfString("configGroupKey", group);
                reply.PutUtfStringArray("arrConfigKey", cfg.Select(c => c.Item1).ToArray());
                reply.PutUtfStringArray("arrConfigValue", cfg.Select(c => c.Item2).ToArray());
                s.SendExt("GET_CONFIG", reply);
            };
            commands["GET_TY_GIA_QUY_DOI"] = (s, p) =>
            {
                string type = p.GetUtfString("tyGiaType");
                var reply = Reply(true);
                reply.PutUtfString("tyGiaType", type);
                if (type == "PP-CARD")
                {
                    reply.PutUtfStringArray("arrLoaiThe", CardRates.Select(c => c.type).ToArray());
                    reply.PutDoubleArray("arrTyGia", CardRates.Select(c => c.stars).ToArray());
                    reply.PutDoubleArray("arrMenhGiaThe", CardRates.Select(c => c.value).ToArray());
                    reply.PutUtfStringArray("arrDonViTien", CardRates.Select(c => "VND").ToArray());
                }
                else if (type == "SMS")
                {
                    reply.PutDoubleArray("arrTyGia", SmsRates.Select(c => c.stars).ToArray());
                    reply.PutDoubleArray("arrMenhGiaThe", SmsRates.Select(c => c.value).ToArray());
                    reply.PutUtfStringArray("arrDonViTien", SmsRates.Select(c => "VND").ToArray());
                    reply.PutUtfStringArray("arrDonViTienGame", SmsRates.Select(c => "RUB").ToArray());
                    reply.PutUtfStringArray("arrMaCodeVT", SmsRates.Select(c => c.vt).ToArray());
                    reply.PutUtfStringArray("arrMaCodeVI", SmsRates.Select(c => c.vi).ToArray());
                    reply.PutUtfStringArray("arrMaCodeMO", SmsRates.Select(c => c.mo).ToArray());
                }
                else if (type == "IN-APP-PURCHASE")
                {
                    reply.PutUtfStringArray("arrItemId", InAppRates.Select(c => c.id).ToArray());
                    reply.PutDoubleArray("arrTyGia", InAppRates.Select(c => c.stars).ToArray());
                    reply.PutDoubleArray("arrMenhGiaThe", InAppRates.Select(c => c.value).ToArray());
                    reply.PutUtfStringArray("arrDonViTien", InAppRates.Select(c => "VND").ToArray());
                }
                s.SendExt("GET_TY_GIA_QUY_DOI", reply);
            };
            // Payments: no card, SMS or store receipt is ever paid here.
            commands["NAP_TIEN_THE_CAO"] = (s, p) => s.SendExt("NAP_TIEN_THE_CAO", Reply(false,
                p.GetUtfString("serial") == "" || p.GetUtfString("code") == "" ? "Bạn chưa nhập mã thẻ hoặc số serial!"
                : "Thẻ chưa được thanh toán hoặc không hợp lệ. Nạp thẻ không thành công!"));
            commands["NAP_INAPP_PURCHASE"] = (s, p) => s.SendExt("NAP_INAPP_PURCHASE", Reply(false, Unpaid));

            // ---- reward exchange with the shop (King7DoiThuong): a SmartFox token, then the shop's paths ----
            commands["GET_TRADE_CARD_TOKEN"] = (s, p) =>
            {
                string action = p.GetUtfString("actionType"), id = p.GetUtfString("id") ?? "";
                string token = Guid.NewGuid().ToString("N");
                tradeTokens[token] = (s.Account.UserId, action, id);
                var reply = Reply(true, token);
                reply.PutUtfString("actionType", action);
                reply.PutUtfString("id", id);
                s.SendExt("GET_TRADE_CARD_TOKEN", reply);
            };
            web["shop/card-list"] = r => new WebReply
            {
                Json = new JsonArray(Catalog.Where(c => c.provider != "").Select(c => (JsonNode)new JsonObject
                {
                    ["commodityCode"] = c.code, ["description"] = new JsonObject { ["provider"] = c.provider }, ["oriValue"] = c.value, ["prices"] = new JsonObject { ["KMK"] = c.price },
                }).ToArray()),
            };
            web["shop/product-list"] = r => new WebReply
            {
                Json = new JsonArray(Catalog.Where(c => c.provider == "").Select(c => (JsonNode)new JsonObject
                {
                    ["commodityCode"] = c.code, ["description"] = new JsonObject { ["title"] = c.title, ["url"] = "" }, ["prices"] = new JsonObject { ["KMK"] = c.price },
                }).ToArray()),
            };
            Func<string, Func<WebRequest, WebReply>> trade = action => r =>
            {
                // The shop answers errors in plain text, which the client shows as it is.
                if (!tradeTokens.Remove(r.Bearer ?? "", out var t) || t.action != action || (action != "TradeList" && t.id != r.Text("commodityCode")))
                {
                    return new WebReply { Status = 401, Text = "Phiên giao dịch không hợp lệ, mời bạn thử lại!" };
                }
                var a = State.ById(t.user);
                if (action == "TradeList")
                {
                    return new WebReply
                    {
                        Json = new JsonObject
                        {
                            ["items"] = new JsonArray(Exchanges.Where(e => e.UserId == a.UserId && e.Provider != "").OrderByDescending(e => e.Time).Select(e => (JsonNode)new JsonObject
                            {
                                ["time"] = DateTimeOffset.FromUnixTimeMilliseconds(e.Time).LocalDateTime.ToString("yyyy-MM-ddTHH:mm:ss"), ["paidAmt"] = -e.Paid,
                                ["cards"] = new JsonArray(new JsonObject { ["cardValue"] = e.Value, ["provider"] = e.Provider, ["code"] = e.Code, ["serial"] = e.Serial }),
                            }).ToArray()),
                        },
                    };
                }
                var c = Catalog.FirstOrDefault(x => x.code == t.id && (x.provider != "") == (action == "Trade"));
                if (c.code == null)
                {
                    return new WebReply { Status = 404, Text = "Mặt hàng không tồn tại!" };
                }
                if (a.Balance < c.price + Settings.TradeMinCash)
                {
                    return new WebReply { Status = 403, Text = "Số dư của bạn không đủ để đổi thưởng!" };
                }
                var ex = Buy(a, c);
                return new WebReply { Json = action == "Trade" ? new JsonObject { ["cards"] = new JsonArray(CardJson(ex)) } : new JsonObject { ["deliveryCode"] = ex.Code } };
            };
            web["shop/trade-card"] = trade("Trade");
            web["shop/trade-product"] = trade("Trade_Product");
            web["shop/trade-list"] = trade("TradeList");
        }
    }
}
