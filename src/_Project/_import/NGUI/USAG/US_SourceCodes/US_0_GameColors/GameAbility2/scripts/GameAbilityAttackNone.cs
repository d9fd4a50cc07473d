public class GameAbilityAttackNone : GameAbilityOnceBase
{
}
