using UnityEngine.SceneManagement;

namespace TELRINIA.Utility
{
    /// <summary>
    /// Scene switching by name, plus the slot game that the SlotLobby scene must open next.
    /// </summary>
    public static class AutoFade
    {
        private static string levelCurentPlay = string.Empty;

        public static void LoadLevel(string scene)
        {
            SceneManager.LoadScene(scene);
        }

        public static string GetLevelName()
        {
            return SceneManager.GetActiveScene().name;
        }

        public static void SetLevelCurentPlay(string gameName)
        {
            levelCurentPlay = gameName;
        }

        public static string GetLevelCurentPlay()
        {
            return levelCurentPlay;
        }
    }
}
