/*
 * Builds a paged level-select grid from LevelList and keeps the buttons and visible page in step
 * with PlayerPrefManager. Awake gets the ScrollSnapRect, works out the page count, creates the
 * pages, buttons and page indicators, and sets the first button states. Choosing the page is
 * deferred to the first Update; after that, each re-enable refreshes both the buttons and the
 * page. LevelIdToShow is a static one-shot request that other code can set before this panel
 * appears.
 */
using UnityEngine;
using UnityEngine.UI;
using Common;

public class LevelSelectPanel : MonoBehaviour
{
    public GameObject pagePrototype;
    public GameObject pageIndicatorPrototype;
    public Button levelButtonPrefab;

    /// <summary>
    /// -1 means no request, and SetActivePage then falls back to the selected level.
    /// </summary>
    public static int LevelIdToShow = -1;

    ScrollSnapRect snapRect;
    Button[] buttons;

    public int levelsPerPanel = 12;

    bool isFirstUpdate = true;
    
    void InitPageIndicators(int count)
    {
        GameObject[] pageIndicators = new GameObject[count];
        // The prototype serves as the first indicator, so only count - 1 copies are made.
        pageIndicators[0] = pageIndicatorPrototype;

        for (int i = 1; i < count; ++i)
        {
            pageIndicators[i] = Instantiate(pageIndicatorPrototype, pageIndicatorPrototype.transform.parent);
        }

        float width = pageIndicatorPrototype.GetComponent<RectTransform>().rect.width;
        for (int i = 0; i < count; ++i)
        {
            RectTransform rectTransform = pageIndicators[i].GetComponent<RectTransform>();
            Vector3 local_pos = rectTransform.localPosition;
            // Centres the row on the prototype's original x; for count 3 and width 20 the offsets
            // are -20, 0 and 20.
            rectTransform.localPosition = new Vector3(local_pos.x - width * (count - 1) / 2 + i * width, local_pos.y, local_pos.z);
        }
    }

    void InitPages(int count)
    {
        GameObject[] pages = new GameObject[count];
        // The prototype serves as page 0 and is never duplicated for it.
        pages[0] = pagePrototype;

        for (int i = 1; i < count; ++i)
        {
            pages[i] = Instantiate(pagePrototype, pagePrototype.transform.parent);
        }

        LevelInfo[] levelInfos = LevelList.Levels();

        buttons = new Button[levelInfos.Length];

        for (int i = 0; i < levelInfos.Length; ++i)
        {
            // Integer division; with 12 per page, level index 12 goes on page 1.
            int page = i / levelsPerPanel;

            Button button = Instantiate(levelButtonPrefab, pages[page].transform);
            // Names and labels are 1-based, while i stays 0-based for the click handler and
            // GetLevel.
            button.name = "Level_" + (i + 1) + "_Button";

            button.image.sprite = Resources.Load<Sprite>("LevelButtons/" + LevelList.levelNameToButtonName(levelInfos[i].path));
            // Buttons start disabled; UpdateButtonsState decides which ones open.
            button.interactable = false;

            SetButtonListener(button, i);

            var text = button.GetComponentInChildren<Text>();
            text.text = (i + 1).ToString();

            buttons[i] = button;
        }
    }

    void SetButtonListener(Button levelButton, int levelIndex)
    {
        // Clears any listeners the prefab copy carries, so a click only loads the level.
        levelButton.onClick.RemoveAllListeners();
        // levelIndex is a method parameter, so each lambda captures its own index.
        levelButton.onClick.AddListener(() => PlayerPrefManager.LoadLevelById(levelIndex));
    }

    void UpdateButtonsState()
    {
        int openLevelCount = PlayerPrefManager.openLevelCount;
        for (int i = 0; i < buttons.Length; ++i)
        {
            var levelStatus = PlayerPrefManager.GetLevel(i).status;
            // A level is clickable if it lies within the open count or its saved status is
            // anything but Unavailable.
            buttons[i].interactable = i < openLevelCount || levelStatus != LevelState.Status.Unavailable;

            bool completed = levelStatus == LevelState.Status.Completed;
            // The button prefab must have a child named Checkmark.
            GameObject checkmark = buttons[i].transform.Find("Checkmark").gameObject;
            checkmark.SetActive(completed);
        }
    }

    void SetActivePage()
    {
        // a bit awkward, but works round
        // as this code is executed only once - when the main menu scene is entered
        int levelIdToShow = LevelIdToShow;
        // Cleared straight away so the request applies only once.
        LevelIdToShow = -1;

        if (levelIdToShow == -1)
        {
            levelIdToShow = PlayerPrefManager.selectedLevelId;
        }

        // For example, level 25 with 12 per page shows page 2.
        int page = levelIdToShow / levelsPerPanel;

        snapRect.SetPage(page);
        snapRect.SetPageSelection(page);
    }

    void Awake()
    {
        snapRect = this.GetComponent<ScrollSnapRect>();

        // Ceiling division: 25 levels at 12 per page gives 3 pages.
        int pageCount = (LevelList.Levels().Length + levelsPerPanel - 1) / levelsPerPanel;

        InitPages(pageCount);
        InitPageIndicators(pageCount);

        UpdateButtonsState();
    }

    void OnEnable()
    {
        // Skips the OnEnable that follows Awake; page selection then waits for the first Update.
        if (!isFirstUpdate)
        {
            UpdateButtonsState();
            SetActivePage();
        }
    }

    void Update()
    {
        if (isFirstUpdate)
        {
            // By the first Update, every Awake and Start in the scene has already run.
            SetActivePage();
            isFirstUpdate = false;
        }
    }
}
