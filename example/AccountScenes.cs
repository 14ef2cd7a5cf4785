// The player's own part of the scene table: the profile dialog (password, phone, gift code, VIP detail, history,
// the two avatar pickers), the HUD's slot and jackpot history panels, the friends panel, and their row prefabs.
using System.Linq;
using Syrevia;
using Syrevia.Game;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static class AccountScenes
    {
        static readonly string[] HistoryTabs = { "/user/get-last-game-trans", "/user/get-last-depo-trans", "/user/get-last-withdraw-trans", "/user/get-last-ex-trans" };

        public static void Register()
        {
            // A history row: its card options panel starts closed.
            EngineHost.RegisterPrefab("Prefaps/PlayerInfo/HistoryItem", g =>
            {
                g.AddComponent<Button>();
                g.AddComponent<HistoryIItem>().PanelOption.SetActive(false);
            });
            EngineHost.RegisterPrefab("Prefaps/PlayerInfo/TopUserItem", g => g.AddComponent<ItemTopUser>());
            EngineHost.RegisterPrefab("Prefaps/PlayerInfo/AvatarItem", g => g.AddComponent<AvatarItem>());
            // A friend row: five stars (each a fill image), a remove button with its label.
            EngineHost.RegisterPrefab("Prefaps/Friends/FriendEntity", g =>
            {
                var f = g.AddComponent<FriendEntity>();
                for (int i = 0; i < 5; i++)
                {
                    Child(Child(f.StarHolder, "Star" + i), "Fill").AddComponent<Image>();
                }
                Child(f.btnRemove.gameObject, "Text").AddComponent<Text>().text = "Từ chối";
            });
        }

        public static void AddToHud(HUDCanvas hud, GameObject canvas)
        {
            var player = hud.Avatar.GetComponent<BasePlayer>();
            // The HUD's avatar icon is the player card's image; the profile's picture is what profile_Click fills.
            hud.IconAvatar = Swap(hud.IconAvatar, player.imgAvatar);

            // Profile dialog: the component reads the HUD player card; its panels start closed.
            hud.playerInfoDialog.SetActive(false);
            var pic = hud.playerInfoDialog.AddComponent<PlayerInfoController>();
            pic.Avatar = Swap(pic.Avatar, hud.Avatar);
            pic.txtCash = Swap(pic.txtCash, player.txtCash);
            hud.myAvatar = Swap(hud.myAvatar, pic.img_avatar_a);
            Under(pic.ChangePassPanel, pic.txtOldPass, pic.txtNewPass, pic.txtRetypePass, pic.btnChangPass);
            pic.txtOldPass.contentType = pic.txtNewPass.contentType = pic.txtRetypePass.contentType = InputField.ContentType.Password;
            Under(pic.UpdatePhoneNumber, pic.txtPhone, pic.Notify);
            Under(pic.GiftCodePanel, pic.txtGifCode);
            Closed(pic.ChangePassPanel, pic.UpdatePhoneNumber, pic.GiftCodePanel, pic.ChiTietVipPopup, pic.LichSuGiaoDichPanel, pic.ListAvatar);

            // The last 30 rounds, listed once when the personal tab first shows.
            var rank = pic.Presonal.AddComponent<LoadRank>();
            rank.HistoryItem = Swap(rank.HistoryItem, Resources.Load<GameObject>("Prefaps/PlayerInfo/HistoryItem"));

            // VIP detail: closing hides its own popup; its avatar is the profile's.
            var vip = pic.ChiTietVipPopup.AddComponent<VIPController>();
            vip.Vip_Popup = Swap(vip.Vip_Popup, pic.ChiTietVipPopup);
            vip.Avatar_outside = Swap(vip.Avatar_outside, pic.img_avatar_a);

            // Avatar pickers: the grid built from Resources on the list panel, and ChangeAvata over a row of
            // fixed images inside it. Both change the HUD's avatar.
            var grid = pic.ListAvatar.AddComponent<Avatar>();
            grid.DsAvatar = Swap(grid.DsAvatar, pic.ListAvatar);
            grid.IconAvatar = Swap(grid.IconAvatar, player.imgAvatar);
            grid.AvatarItem = Swap(grid.AvatarItem, Resources.Load<GameObject>("Prefaps/PlayerInfo/AvatarItem"));
            var fixedRow = Child(pic.ListAvatar, "AnhCoDinh").AddComponent<ChangeAvata>();
            fixedRow.ListAvatar = Swap(fixedRow.ListAvatar, pic.ListAvatar);
            fixedRow.myAvatar = Swap(fixedRow.myAvatar, pic.img_avatar_a);
            fixedRow.IconAvatar = Swap(fixedRow.IconAvatar, player.imgAvatar);
            foreach (var sprite in Resources.LoadAll<Sprite>("Sprites/avatar").Skip(1).Take(4))
            {
                var img = Child(fixedRow.gameObject, sprite.name).AddComponent<Image>();
                img.sprite = sprite;
                fixedRow.Avatar.Add(img);
            }

            // History: the profile's four tabs, the HUD's slot history (one game type) and jackpot winners.
            History(pic.LichSuGiaoDichPanel, "Prefaps/PlayerInfo/HistoryItem", "");
            History(hud.SlotHistory, "Prefaps/PlayerInfo/HistoryItem", "MPS_Slot");
            History(hud.JackpotHistory, "Prefaps/PlayerInfo/TopUserItem", "");

            // Friends: King7Friends on an open holder; its panel (which also runs ListFriend) starts closed.
            // PanelHolder/Content is what Show scales; Content/Frame/Rect is the box a click outside of closes.
            var friends = Child(canvas, "Friends").AddComponent<King7Friends>();
            var content = Child(friends.PanelHolder, "Content");
            var rect = Child(Child(content, "Frame"), "Rect");
            ((RectTransform)rect.transform).sizeDelta = new Vector2(800, 500);
            Under(content, friends.btnTabFriends, friends.btnTabAwait1, friends.btnTabAwait2, friends.PanelFriendsHolder, friends.PanelNoItem, friends.PanelContentHolder);
            Under(friends.PanelFriendsHolder, friends.RecFriendsContent);
            Under(friends.PanelNoItem, friends.txtMessNoItem);
            friends.txtMessNoItem.text = "Danh sách trống";
            friends.btnFriendEntity = Swap(friends.btnFriendEntity, Resources.Load<GameObject>("Prefaps/Friends/FriendEntity"));
            friends.PanelHolder.SetActive(false);
            friends.PanelHolder.AddComponent<ListFriend>();
            Closed(friends.PanelHolder);
        }

        // LoadHistory on a closed panel: four titles, four tab marks, the tab buttons (each loads its path), rows from prefab.
        static void History(GameObject panel, string prefab, string gameType)
        {
            panel.SetActive(false);
            var h = panel.AddComponent<LoadHistory>();
            h.gameType = gameType;
            h.txtTitles = Enumerable.Range(0, 4).Select(i => Child(panel, "Title" + i).AddComponent<Text>()).ToArray();
            h.img_active = new Image[4];
            for (int i = 0; i < 4; i++)
            {
                var tab = Child(h.ButtonTabs, "Tab" + i);
                string path = HistoryTabs[i];
                tab.AddComponent<Button>().onClick.AddListener(() => h.loadHistory(path));
                h.img_active[i] = Child(tab, "Active").AddComponent<Image>();
            }
            h.PrefabItem = Swap(h.PrefabItem, Resources.Load<GameObject>(prefab));
            h.HistorySlotItem = Swap(h.HistorySlotItem, Resources.Load<GameObject>("Prefaps/PlayerInfo/TopUserItem"));
        }

        // Puts the shared object in a field instead of its blank placeholder.
        static T Swap<T>(T placeholder, T shared) where T : Object
        {
            var go = placeholder as GameObject ?? (placeholder as Component)?.gameObject;
            if (go != null && go.IsPlaceholder)
            {
                Object.DestroyImmediate(go);
            }
            return shared;
        }

        static GameObject Child(GameObject parent, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        static void Under(GameObject parent, params Object[] items)
        {
            foreach (var o in items)
            {
                (o is GameObject g ? g.transform : ((Component)o).transform).SetParent(parent.transform, false);
            }
        }

        static void Closed(params GameObject[] items)
        {
            foreach (var g in items)
            {
                g.SetActive(false);
                Scenes.Panels.Add(g);
            }
        }
    }
}
