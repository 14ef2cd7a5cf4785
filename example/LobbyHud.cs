// The lobby HUD's part of the scene table: the online gift, the news list inside its popup, and the jackpot board
// (a row list per stake inside its panel, rows from a prefab) with its floating icon.
using Syrevia;
using UnityEngine;

namespace Host
{
    public static class LobbyHud
    {
        public static void AddToHud(HUDCanvas hud, GameObject canvas)
        {
            // Starts shown: its Start hides it until the login data starts it (OnlineGift.Init).
            var gift = new GameObject("OnlineGift");
            gift.transform.SetParent(canvas.transform, false);
            gift.AddComponent<OnlineGift>();

            hud.PanelNewsList.SetParent(hud.PanelReadNews.transform, false);

            var board = hud.panelTopHu.AddComponent<TopHuController>();
            board.listItem100.SetParent(board.panel100.transform, false);
            board.listItem1000.SetParent(board.panel1000.transform, false);
            board.listItem10000.SetParent(board.panel10000.transform, false);
            Object.DestroyImmediate(board.topHuItem);
            board.topHuItem = Resources.Load<GameObject>("Prefaps/TopHu/TopHuItem");
            board.topHuItem.GetComponent<TopHuItem>();
            board.iconTopHu.transform.SetParent(canvas.transform, false);
            var icon = board.iconTopHu.AddComponent<iconTopHu>();
            icon.spriteItemTopHu = new Sprite[6];
            for (int i = 0; i < 6; i++)
            {
                icon.spriteItemTopHu[i] = Resources.Load<Sprite>("Sprites/TopHu/game" + i);
            }
            board.panel1000.SetActive(false);
            board.panel10000.SetActive(false);
            hud.panelTopHu.SetActive(false);
            Scenes.Panels.Add(hud.panelTopHu);
        }
    }
}
