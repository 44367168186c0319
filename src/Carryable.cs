/// <summary>
/// What a hero carries. PlayerMovement.carrying holds the value as an int: 0 is nothing, any other
/// value is a drink id indexing GameManager.drinks.
/// </summary>
public enum Carryable
{
    None = 0
}
