namespace manager
{
    // The scene numbers the code loads: the menu and the match share scene 1.
    public enum SceneIndex { Splash = 0, Menu = 1, Game = 1, Tutorial = 2 }
}
