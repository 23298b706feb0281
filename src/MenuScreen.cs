using UnityEngine;

/// <summary>
/// A full-screen menu. Screens start active in the scene so that their Awake registers them, then hide until opened. One
/// screen shows at a time, over the hidden main menu.
/// </summary>
public class MenuScreen : MonoBehaviour
{
    internal static MenuScreen openScreen;

    public virtual void Awake()
    {
        gameObject.SetActive(false);
    }

    public virtual void Start()
    {
    }

    public virtual void Open(bool useAnimation = true, bool setPreviousMenu = true)
    {
        if (openScreen && openScreen != this)
        {
            openScreen.Close(false);
        }
        openScreen = this;

        The.gameUI.mainMenu.SetActive(false);
        gameObject.SetActive(true);
    }

    public virtual void Close(bool useAnimation)
    {
        gameObject.SetActive(false);

        if (openScreen == this)
        {
            openScreen = null;
        }
    }
}
