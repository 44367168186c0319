/*
 * Runs a scene's dialogue trigger. TriggerDialogue checks the event conditions. For a cutscene it
 * freezes talk and hands the setup to a screen fade as a callback; otherwise it runs the setup
 * directly. ReallyTriggerDialogue adjusts camera, bars, music and characters, can record the
 * trigger's name, starts the conversation named by dialogue, and destroys the trigger. Start
 * removes triggers whose names were already recorded, so saved triggers fire once.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class DialogueTrigger : MonoBehaviour
{
	public string dialogue;
	public bool cutscene;
	public bool cinematicBars;
	public bool stopMusic;
	Vector2 colPlayerPos;
	public Vector2 cameraPosition;
	public string eventRequired;
	public string notEventRequired;
	public bool saveTriggered;
	public string everyoneLook;
	public bool walkieTalkie;
	public bool stopFlying;

	void Start()
	{
		// A name recorded by an earlier firing with saveTriggered set means this trigger has
		// already run.
		if (GameManager.dialoguesTriggered.Contains(gameObject.name))
		{
			Destroy(gameObject);
			return;
		}
	}

	public void TriggerDialogue(Vector2 pos)
	{
		bool stop = false;

		// An empty string disables a condition; the trigger is blocked if the forbidden event
		// happened or the required event has not.
		if (notEventRequired != "" && GameManager.events.Contains(notEventRequired))
		{
			stop = true;
		}

		if (eventRequired != "" && !GameManager.events.Contains(eventRequired))
		{
			stop = true;
		}

		if (!stop)
		{
			if (cutscene)
       			{
				FindObjectOfType<GameManager>().talkFrozen = true;
				// Kept in a field because the setup runs from the fade's callback, where the
				// characters are placed around this point.
				colPlayerPos = pos;
				FindObjectOfType<FadeToBlack>().StartFade(() => ReallyTriggerDialogue());
			} else
			{
				ReallyTriggerDialogue();
			}
		}
	}


	void ReallyTriggerDialogue()
	{
		if (walkieTalkie)
		{
			GlobalDialogueManager.walkieTalkie = true;
		}

		// The zero vector means no camera override; otherwise a new empty object at that point
		// becomes the camera's follow target and the camera jumps there.
		if (cameraPosition != new Vector2(0, 0))
		{
			GameObject camPosObj = new GameObject();
			camPosObj.transform.position = cameraPosition;
			FindObjectOfType<CameraFollow>().StartFollowingNonPlayerTarget(camPosObj.transform);

			FindObjectOfType<CameraFollow>().transform.position = cameraPosition;
		}

		if (cinematicBars)
		{
			FindObjectOfType<CinematicBars>().Show(120.0f, 0.3f);
		}

		if (stopMusic)
		{
			FindObjectOfType<Music>().FadeOut();
		}

		GameObject[] characters = GameManager.GetAllCharacters();

		foreach (GameObject chrObject in characters)
		{
			if (chrObject.GetComponent<PlayerMovement>().dead)
			{
				chrObject.GetComponent<PlayerMovement>().Respawn();
			}
		}

		// Values other than "right" or "left" turn no one.
		if (everyoneLook != null)
		{
			foreach (GameObject chrObject in characters)
			{
				if (everyoneLook == "right")
				{
					chrObject.GetComponent<PlayerMovement>().LookRight();
				}

				if (everyoneLook == "left")
				{
					chrObject.GetComponent<PlayerMovement>().LookLeft();
				}
			}
		}



		if (cutscene)
		{

			GameManager.GetBob().GetComponent<PlayerMovement>().StopSwimming();
			GameManager.GetBob().transform.eulerAngles = new Vector3(0, 0, 0);
			GameObject.Find("Ern").GetComponent<PlayerMovement>().DisableFlying();

			// For a stored pos of (10, 2), Bob goes to (5, 2), Ern to (10, 2) and Rick to (15, 2).
			GameObject.Find("Bob").transform.position = new Vector2(colPlayerPos.x - 5, colPlayerPos.y);
			GameObject.Find("Ern").transform.position = new Vector2(colPlayerPos.x, colPlayerPos.y);
			GameObject.Find("Rick").transform.position = new Vector2(colPlayerPos.x + 5, colPlayerPos.y);
			GameManager.PlaceAllCharactersOnGround(transform.position);
		} else if (stopFlying)
		{
			GameObject.Find("Ern").GetComponent<PlayerMovement>().DisableFlying();
		}

		if (saveTriggered)
		{
			GameManager.dialoguesTriggered.Add(gameObject.name);
		}

		SentConv conv = Lang.GetConv(dialogue);

		if (!conv.canMove)
		{
			GameObject[] chrs = GameObject.FindGameObjectsWithTag("character");
			foreach (GameObject chr in chrs)
			{
				chr.GetComponent<Animator>().SetFloat("speed", 0);
				chr.GetComponent<Animator>().SetBool("isJumping", false);
			}
		}

		

		// The conversation starts on the first of Bob, Ern and Rick found in the scene.
		if (GameObject.Find("Bob") != null)
		{
			FindObjectOfType<GlobalDialogueManager>().StartDialogue(conv, GameObject.Find("Bob"));
		}
		else if (GameObject.Find("Ern") != null)
		{
			FindObjectOfType<GlobalDialogueManager>().StartDialogue(conv, GameObject.Find("Ern"));
		} else
		{
			FindObjectOfType<GlobalDialogueManager>().StartDialogue(conv, GameObject.Find("Rick"));
		}
		


		Destroy(gameObject);
	}
}
