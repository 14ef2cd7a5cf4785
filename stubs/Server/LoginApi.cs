// Plain stand-in for the game's web API and SmartFox server: web paths for sign-in, registration, app config, profile and mail.
using System;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace StandInServer
{
    public partial class GameServer
    {
        // The client's own user-name rule (login.cs), and an MD5 in hex.
        static readonly Regex NameRule = new Regex(@"^(?=.{6,20}$)(?![_.])(?!.*[_.]{2})[a-zA-Z0-9._]+(?<![_.])$");
        static readonly Regex Md5Rule = new Regex("^[0-9a-fA-F]{32}$");
        // ClientInfo has no ToString, so the client's request-glc signature holds the type name.
        const string ClientInfoText = "TELRINIA.Entities.ClientInfo";

        // UserInfo: the data of every sign-in reply.
        JsonObject UserInfo(Account a) => new JsonObject
        {
            ["userId"] = a.UserId,
            ["accessToken"] = a.AccessToken,
            ["gameLoginCode"] = a.GameLoginCode,
            ["gameHost"] = "127.0.0.1",
            ["gamePort"] = SfsPort.ToString(),
            ["gameZone"] = Settings.Zone,
            ["gameRoomId"] = 0,
            ["invitagameZone"] = "",
            ["invitagameRoomId"] = 0,
        };

        WebReply SignedIn(Account a)
        {
            State.NewSession(a);
            Log("signed in " + a.Username + " (" + a.UserId + ")");
            return Ok(UserInfo(a));
        }

        // The account a GET names by its userId query value.
        Account Asker(WebRequest r) => State.ById(r.Q("userId"));

        static WebReply NoAccount() => Fail("Tài khoản không tồn tại!");

        void RegisterLogin()
        {
            web["user/register"] = r =>
            {
                string name = r.Text("username"), pass = r.Text("password");
                if (!Signed(r, name, pass, r.Text("time")))
                {
                    return BadSignature();
                }
                if (!NameRule.IsMatch(name))
                {
                    return Fail("Tên đăng nhập phải dài 6-20 ký tự, chỉ gồm chữ, số, dấu chấm hoặc gạch dưới!");
                }
                if (!Md5Rule.IsMatch(pass))
                {
                    return Fail("Mật khẩu không hợp lệ!");
                }
                if (State.ByUsername(name) != null)
                {
                    return Fail("Tên đăng nhập đã tồn tại!");
                }
                var a = State.Create(Settings, name, name);
                a.PasswordMd5 = pass.ToLowerInvariant();
                a.Phone = r.Text("phoneNumber");
                if (!string.IsNullOrEmpty(Settings.WelcomeSubject))
                {
                    State.AddMail(a.UserId, Settings.WelcomeSubject, Settings.WelcomeBody);
                }
                return SignedIn(a);
            };

            web["user/login"] = r =>
            {
                string name = r.Text("username"), pass = r.Text("password");
                if (!Signed(r, name, pass, r.Text("time")))
                {
                    return BadSignature();
                }
                var a = State.ByUsername(name);
                if (a == null || a.PasswordMd5 == null)
                {
                    return NoAccount();
                }
                if (!string.Equals(a.PasswordMd5, pass, StringComparison.OrdinalIgnoreCase))
                {
                    return Fail("Mật khẩu không chính xác!");
                }
                return SignedIn(a);
            };

            // Guest ("play now"): one account per device id. login.cs and GamesController use the two names.
            Func<WebRequest, WebReply> guest = r =>
            {
                string shown = r.Text("displayName"), device = r.Text("deviceId");
                if (!Signed(r, shown, r.Text("phoneNumber"), r.Text("time")))
                {
                    return BadSignature();
                }
                if (device == "")
                {
                    return Fail("Không xác định được thiết bị, mời bạn thử lại!");
                }
                var a = State.ByDevice(device);
                if (a == null)
                {
                    a = State.Create(Settings, null, shown);
                    a.DeviceId = device;
                }
                return SignedIn(a);
            };
            web["user/login-guest"] = guest;
            web["user/login-by-device"] = guest;

            web["user/login-by-facebook"] = r =>
            {
                string fbId = r.Text("fbSocialId");
                if (!Signed(r, fbId, "", r.Text("time")))
                {
                    return BadSignature();
                }
                if (fbId == "" || r.Text("fbAccessToken") == "")
                {
                    return Fail("Đăng nhập facebook thất bại. Vui lòng thử lại!");
                }
                var a = State.ByFacebook(fbId);
                if (a == null)
                {
                    a = State.Create(Settings, null, r.Text("fbDisplayName"));
                    a.Username = "fb" + a.UserId;
                    a.FacebookId = fbId;
                }
                a.AvatarUri = r.Text("fbAvatar");
                return SignedIn(a);
            };

            // A new game login code for a signed-in account.
            web["user/request-glc"] = r =>
            {
                string userId = r.Text("userId");
                if (!Signed(r, userId, r.Text("zoneName"), ClientInfoText))
                {
                    return BadSignature();
                }
                var a = State.ById(userId);
                if (a == null)
                {
                    return NoAccount();
                }
                if (a.AccessToken == null)
                {
                    return Fail("Phiên đăng nhập đã hết hạn, mời bạn đăng nhập lại!");
                }
                State.NewLoginCode(a);
                return Ok(UserInfo(a));
            };

            // The config of a build ("partner_version_platform") of the server's partner.
            web["cms/get-game-app-config"] = r => !r.Q("buildInfo").StartsWith(Settings.Partner + "_")
                ? Fail("Không tìm thấy cấu hình cho bản cài đặt " + r.Q("buildInfo") + "!", 404, "NotFound")
                : Ok(new JsonObject
            {
                ["email"] = Settings.Email,
                ["hotLine"] = Settings.HotLine,
                ["fanpage"] = Settings.Fanpage,
                ["appInReview"] = Settings.AppInReview ? "true" : "false",
                ["cardBuyEnable"] = Settings.CardEnabled ? 1 : 0,
                ["cardChargeEnable"] = Settings.CardEnabled ? 1 : 0,
                ["itemBuyEnable"] = Settings.CardEnabled ? 1 : 0,
                ["smsEnable"] = Settings.CardEnabled ? 1 : 0,
                ["brokersEnable"] = Settings.BrokersEnabled ? "true" : "false",
                ["iapEnable"] = Settings.IapEnabled ? "true" : "false",
            });

            web["user/get-profile"] = r =>
            {
                var a = Asker(r);
                if (a == null)
                {
                    return NoAccount();
                }
                var vip = new JsonArray();
                for (int i = 0; i < State.VipLevels.Length; i++)
                {
                    vip.Add(new JsonObject
                    {
                        ["level"] = i + 1,
                        ["completed"] = a.VipPoints >= State.VipLevels[i],
                        ["donePoints"] = Math.Min(a.VipPoints, State.VipLevels[i]),
                        ["requiredPoints"] = State.VipLevels[i],
                    });
                }
                return Ok(new JsonObject
                {
                    ["userId"] = a.UserId,
                    ["username"] = a.Username,
                    ["displayName"] = a.DisplayName,
                    ["avatarUri"] = a.AvatarUri,
                    ["phone"] = a.Phone,
                    ["vipId"] = a.VipId,
                    ["vipPoints"] = a.VipPoints,
                    ["totalPlayedTime"] = State.PlayedTime(a),
                    ["wonPercent"] = a.Plays == 0 ? 0 : (double)a.Wins / a.Plays,
                    ["biggestWonAmt"] = a.BiggestWin > 0 ? new JsonObject { ["RUB"] = a.BiggestWin } : new JsonObject(),
                    ["balances"] = new JsonObject { ["RUB"] = a.Balance },
                    ["vipCompletionStates"] = vip,
                });
            };

            web["user/get-mail-inbox"] = r =>
            {
                var a = Asker(r);
                if (a == null)
                {
                    return NoAccount();
                }
                return Ok(new JsonArray(State.Inbox(a.UserId).Select(m => (JsonNode)new JsonObject
                {
                    ["id"] = m.Id,
                    ["userId"] = m.UserId,
                    ["subject"] = m.Subject,
                    ["body"] = m.Body,
                    ["time"] = m.Time,
                    ["state"] = m.StateFor(a.UserId),
                }).ToArray()));
            };
        }
    }
}
