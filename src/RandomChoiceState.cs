/// <summary>
/// None takes 0, so a fresh state reads as no choice made yet.
/// </summary>
public enum RandomChoiceState
{
    None,
    Success,
    Stop,
    Fail,
    // Waiting for the roll.
    Wait,
}
