/*
 * Checks the modal message dialog and the loading overlay: the dialog is shown straight from code
 * in the Games scene, read back through the screen dump and closed by its OK handler; the overlay
 * is the first child of the Loading object.
 */
using TELRINIA.UI.Prefaps;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class DialogTests
    {
        [Fact]
        public void MessageDialogShowsTitleAndTextAndOkRunsTheActionAndCloses()
        {
            using var game = new GameSession();
            game.UntilShown("scene: Games");
            bool ran = false;
            ModalDialogInstance.Init().Show("LỖI KẾT NỐI", "Không kết nối được", null, null, "ĐÓNG", () => ran = true);
            game.Input.Wait(0.1f);
            Assert.Contains("txtTitle: LỖI KẾT NỐI", game.Screen);
            Assert.Contains("txtContent: Không kết nối được", game.Screen);

            game.Input.Press("ModalDialog", "OkClick");
            // OkClick must run the callback within 2 simulated seconds, or Until throws with the
            // screen.
            game.Until(() => ran, 2);
            game.Input.Wait(0.1f);
            Assert.DoesNotContain("Không kết nối được", game.Screen);
        }

        [Fact]
        public void LoadingSpinnerShowsAndHides()
        {
            using var game = new GameSession();
            ModalLoading.Show();
            game.Input.Wait(0.1f);
            GameObject overlay = GameObject.Find("Loading").transform.GetChild(0).gameObject;
            Assert.True(overlay.activeInHierarchy);
            ModalLoading.Hide();
            // Checked with no wait, so Hide must deactivate the overlay at once.
            Assert.False(overlay.activeInHierarchy);
        }
    }
}
