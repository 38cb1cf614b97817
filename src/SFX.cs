/// <summary>
/// Sound effects the game plays, valued 0 to 4 in declared order.
/// </summary>
public enum SFX
{
  Damage,
  MobSlap,
  Recharge,
  TapeSlap,
  TapeTear,
}
