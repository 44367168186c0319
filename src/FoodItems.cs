using DG.Tweening;
using TMPro;
using UnityEngine;

/// <summary>
/// Breakfast counter: each "FoodItem" a hero picks up adds one, shown as "n/3"; with all three the
/// "MaybeFoundBreakfastTrigger" dialogue can start (PlayerMovement checks amount == 3).
/// </summary>
public class FoodItems : MonoBehaviour
{
    public int amount;
    public TextMeshProUGUI text;

    void Start()
    {
        text.text = amount + "/3";
    }

    public void Add()
    {
        amount++;
        text.text = amount + "/3";
    }

    public void Hide()
    {
        text.DOFade(0f, 0.5f);
    }
}
