/*
 * Opens external community, social and store pages through Application.OpenURL, one method per
 * page.
 */
using UnityEngine;

public class DiscordLink : MonoBehaviour
{
    public void Open()
    {
        Application.OpenURL("https://chat.example/invite/community");
    }

    public void OpenTwitter()
    {
        Application.OpenURL("https://social.example/GameAccount");
    }

    public void OpenSteam()
    {
        Application.OpenURL("https://store.example/app/game/");
    }
}
