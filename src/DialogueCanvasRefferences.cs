using UnityEngine;
using TMPro;

/// <summary>
/// Holds the dialogue UI references for other scripts to use.
/// </summary>
public class DialogueCanvasRefferences : MonoBehaviour
{
    public TextMeshProUGUI nameText;
    public TextMeshProUGUI dialogueText;
    public Animator animator;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
