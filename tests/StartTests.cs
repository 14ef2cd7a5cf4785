/*
 * Checks the first screens: a guest session starts on the login panel and ends on the Games lobby
 * with four game tiles, the welcome line and the configured start balance.
 */
using Syrevia;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void StartSignsInAsGuestAndShowsTheLobbyWithTilesAndBalance()
        {
            using var game = new GameSession(s => s.StartBalance = 50000);
            Assert.Contains("open: panelLogin", game.Screen);
            game.UntilShown("scene: Games");
            // The start balance is shown with thousands separators, so 50000 in the settings reads
            // as 50,000.
            game.UntilShown("txtCash: 50,000");
            string screen = game.Screen;
            foreach (string tile in new[] { "icon_Diamond", "icon_HoaQua", "icon_AiCap", "icon_TaiXiu" })
            {
                Assert.Contains(tile, screen);
            }
            Assert.Contains("Chào mừng Bạn đến với Phát Phát Lộc.", screen);
        }
    }
}
