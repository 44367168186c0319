/*
 * Makes a menu element a node in a hand-built navigation graph: up, down, left and right name its
 * neighbours, and selectedOnClick names where focus goes next. Select and Deselect toggle the
 * isBig animation, play hover sounds and focus the Button or Slider. The scene's MenuNavigator is
 * told about mouse hovers and can be driven by a shortcut input.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Luminosity.IO;

public class MenuNavigation : MonoBehaviour, IPointerEnterHandler
{
    public MenuNavigation up;
    public MenuNavigation down;
    public MenuNavigation left;
    public MenuNavigation right;
    [Header("Next Menu")]
    public MenuNavigation selectedOnClick;
    [Header("Extras")]
    public bool clickWhenSelected;
    public string clickWithInput;

    private void Update()
    {
        // With a shortcut input name, any of the four players can click this element: the
        // navigator selects it and then clicks it, but only if its Button is interactable.
        if (clickWithInput != "")
        {
            if (InputManager.GetButtonDown(clickWithInput, PlayerID.One) || InputManager.GetButtonDown(clickWithInput, PlayerID.Two) || InputManager.GetButtonDown(clickWithInput, PlayerID.Three) || InputManager.GetButtonDown(clickWithInput, PlayerID.Four))
            {
                if (GetComponent<Button>().interactable) {
                    FindObjectOfType<MenuNavigator>().selected = GetComponent<MenuNavigation>();
                    FindObjectOfType<MenuNavigator>().Click();
                }
            }
        }
    }

    public void Deselect()
    {
        if(GetComponent<Animator>() != null)
        {
            GetComponent<Animator>()?.SetBool("isBig", false);
        }
    }

    /// <summary>
    /// The UI hover sound needs an Animator, and save slot entries add their own hover sound, so a
    /// save slot with an Animator plays both.
    /// </summary>
    public void Select()
    {
        if(GetComponent<Animator>() != null)
        {
            GetComponent<Animator>()?.SetBool("isBig", true);
            FindObjectOfType<AudioManager>().Play("UIHover");
        }
        if(GetComponent<SaveFile>() != null)
        {
            FindObjectOfType<AudioManager>().Play("UISaveFileHover");
        }
        if (GetComponent<Button>() != null)
        {
            GetComponent<Button>().Select();
        }
        else if (GetComponent<Slider>() != null)
        {
            GetComponent<Slider>().Select();
        }
        // clickWhenSelected fires the Button's onClick as soon as focus arrives, so the object
        // must have a Button.
        if (clickWhenSelected)
        {
            GetComponent<Button>().onClick.Invoke();
        }
    }

    /// <summary>
    /// A mouse hover only notifies the navigator; it does not select this element.
    /// </summary>
    void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
    {
        FindObjectOfType<MenuNavigator>().MouseMoved();
    }

    /// <summary>
    /// Sets the navigator's default for the next menu; with no next menu set, the navigator's
    /// selection is cleared too.
    /// </summary>
    public void SetCurrentDefault()
    {
        FindObjectOfType<MenuNavigator>().currentDefault = selectedOnClick;
        if(selectedOnClick == null)
        {
            FindObjectOfType<MenuNavigator>().selected = null;
        }
    }

    /// <summary>
    /// Empty, so calling it does nothing.
    /// </summary>
    public void CoOpReset()
    {

    }
}
