/*
 * Switches between four menu panels in the main menu scene and lets other scenes reopen that scene
 * on a chosen panel. Load stores the requested panel in a static field and reloads the scene.
 * Awake on the new instance shows that panel and resets the field to Main. ShowMenu hides every
 * panel, activates the one named by a string, moves UI selection into it and toggles the
 * decorative hand, wheel and owl. The level buttons hand off to PlayerPrefManager.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public enum MenuId
{
    Main,
    LevelSelect,
    About,
    Rebirth
}

namespace Common
{
    public class MainMenuManager : MonoBehaviour
    {
        /// <summary>
        /// Static so it survives the scene reload that Load starts; Awake reads it and then clears
        /// it.
        /// </summary>
        static MenuId MenuOnLoad = MenuId.Main;

        // Associated GameObjects
        public GameObject MainMenu;
        public GameObject LevelsMenu;
        public GameObject AboutMenu;
        public GameObject RebirthMenu;

        public GameObject MenuButton;
        public GameObject AboutButton;
        public GameObject LevelSelectButton;

        public GameObject owl;
        public GameObject clickingHand;
        public GameObject wheel;

        public static void Load(MenuId id)
        {
            MenuOnLoad = id;
            SceneManager.LoadScene("Scenes/MainMenu");
        }
        
        void Awake()
        {
            // The enum's name, for example MenuId.LevelSelect giving "LevelSelect", is what
            // matches the case labels in ShowMenu.
            ShowMenu(MenuOnLoad.ToString());
            // Reset so that a later load of this scene that skips Load opens on the main panel.
            MenuOnLoad = MenuId.Main;
        }

        /// <summary>
        /// menu must equal one of the case names exactly; any other string leaves all four panels
        /// hidden, the selection unchanged, and the hand, wheel and owl off.
        /// </summary>
        public void ShowMenu(string menu)
        {
            MainMenu.SetActive(false);
            AboutMenu.SetActive(false);
            LevelsMenu.SetActive(false);
            RebirthMenu.SetActive(false);
            switch (menu)
            {
                case "Main":
                    MainMenu.SetActive(true);
                    // Selecting a button gives keyboard and gamepad navigation a starting point in
                    // the newly shown panel.
                    EventSystem.current.SetSelectedGameObject(MenuButton);
                    break;

                case "LevelSelect":
                    LevelsMenu.SetActive(true);
                    EventSystem.current.SetSelectedGameObject(LevelSelectButton);
                    break;

                case "About":
                    AboutMenu.SetActive(true);
                    EventSystem.current.SetSelectedGameObject(AboutButton);
                    break;

                case "Rebirth":
                    RebirthMenu.SetActive(true);
                    EventSystem.current.SetSelectedGameObject(RebirthMenu);
                    break;

                default:
                    break;
            }

            // The hand and wheel show only on Main, and the owl shows on Main and Rebirth; for
            // example "About" hides all three.
            bool showHand = (menu == "Main");
            clickingHand.SetActive(showHand);
            wheel.SetActive(menu == "Main");
            owl.SetActive(showHand || menu == "Rebirth");
        }

        public void LoadLastPlayedLevel()
        {
            int selectedLevelId = PlayerPrefManager.selectedLevelId;
            PlayerPrefManager.LoadLevelById(selectedLevelId);
        }

        public void LoadNextLevelWithHops()
        {
            PlayerPrefManager.LoadNextLevelWithHops();
        }
    }
}
