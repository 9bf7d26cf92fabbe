/*
 * Switches between a main and a settings menu, keeping one visible: Show hides the current menu
 * before showing the new one and ignores the one already shown. StartHandler loads the Game scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuManager : MonoBehaviour
{
    public BaseMenu settingsMenu;
    public BaseMenu mainMenu;
    private BaseMenu currentMenu;

    void Start()
    {
        Show(mainMenu);
    }

    void Show(BaseMenu menu)
    {
        if (menu == currentMenu)
            return;

        if (currentMenu != null)
        {
            currentMenu.Hide();
        }

        menu.Show();
        currentMenu = menu;
    }

    public void StartHandler()
    {
        SceneManager.LoadScene("Game");
    }

    public void SettingsHandler()
    {
        Show(settingsMenu);
    }

    public void CloseSettingsHandler()
    {
        Show(mainMenu);
    }
}
