/*
 * Shows GameManager's fruit count as text, refreshed on enable and whenever UpdateFruits is
 * called.
 */
using TMPro;
using UnityEngine;

public class FruitCounter : MonoBehaviour
{
    private void OnEnable()
    {
        UpdateFruits();
    }

    public void UpdateFruits()
    {
        GetComponent<TextMeshProUGUI>().text = GameManager.howmanyfruits.ToString();
    }
}
