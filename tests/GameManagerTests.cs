/*
 * Checks that a level start binds GameManager's hero lookups to the scene's Bob, Ern and Rick,
 * with Bob as the current character.
 */
using UnityEngine;
using Xunit;

public class GameManagerTests : TestWorld
{
    [Fact]
    public void LevelStartBindsTheHeroesAndKeepsEventsAsASet()
    {
        Level("Hangout Spot");
        Frames(3);
        Assert.Empty(Engine.Errors);

        Assert.Same(GameObject.Find("Bob"), GameManager.GetBob());
        Assert.Same(GameObject.Find("Ern"), GameManager.GetErn());
        Assert.Same(GameObject.Find("Rick"), GameManager.GetRick());
        Assert.Same(GameManager.GetBob(), GameManager.GetInstance().currentCharacterGO);

        // Adding twice stores one entry, and removing twice, the second time for an absent event,
        // leaves the list empty.
        GameManager.AddEvent("Chapter 4");
        GameManager.AddEvent("Chapter 4");
        Assert.Single(GameManager.events, "Chapter 4");
        GameManager.RemoveEvent("Chapter 4");
        GameManager.RemoveEvent("Chapter 4");
        Assert.Empty(GameManager.events);
    }
}
