/*
 * Polls every half second until each NPC in npcs has been seen talking, then grants an achievement
 * and destroys this object two seconds later.
 */
using System.Collections.Generic;
using UnityEngine;
using Steamworks;

public class GoodbyeAchievement : MonoBehaviour
{
    public List<NPC> npcs;
    List<NPC> talkedNpcs;

    private void Awake()
    {
        talkedNpcs = new List<NPC>();
    }

    void Start()
    {
        Check();
    }

    void Check()
    {
        foreach (NPC npc in npcs)
        {
            // talkedNpcs keeps each NPC once, so repeated talks from the same NPC don't raise the
            // count.
            if (npc.isTalking && !talkedNpcs.Contains(npc))
            {
                talkedNpcs.Add(npc);
                if (npcs.Count == talkedNpcs.Count)
                {
                    Achievements.Completed("I Will Always Think of You");
                    Destroy(gameObject, 2);
                }
            }
        }
        Invoke("Check", 0.5f);
    }
}
