using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The level select's pages, one shown at a time, with an indicator for each page.
/// </summary>
public class ScrollSnapRect : MonoBehaviour
{
    public Transform container;
    public Transform pageSelectionIcons;
    public Color selectedPageColor = Color.white;
    public Color unselectedPageColor = Color.gray;

    public void SetPage(int page)
    {
        for (int i = 0; i < container.childCount; ++i)
        {
            container.GetChild(i).gameObject.SetActive(i == page);
        }
    }

    public void SetPageSelection(int page)
    {
        for (int i = 0; i < pageSelectionIcons.childCount; ++i)
        {
            pageSelectionIcons.GetChild(i).GetComponent<Image>().color = i == page ? selectedPageColor : unselectedPageColor;
        }
    }
}
