using UnityEngine;
using UnityEngine.SceneManagement;
public class NewGame : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    public void DoIt()
    {
        // "misc" is loaded additively after "factory", so both scenes are open together.
        SceneManager.LoadScene("factory");
        SceneManager.LoadScene("misc", LoadSceneMode.Additive);
    }
}
