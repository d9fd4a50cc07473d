/// <summary>
/// A one-shot ability whose Value is the empty base version, so running it changes nothing.
/// </summary>
public class GameAbilityAttackNone : GameAbilityOnceBase
{
}
