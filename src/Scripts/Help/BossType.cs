/// <summary>
/// Boss identifiers; None is zero, so an unassigned field names no boss.
/// </summary>
public enum BossType { None, Roids, Hickory, TriggerFingers, Mobius, TheOuroboros, Charcarrion, Smoothskin, PitifulCorpse, OsmanSinnoks, Heaven, }
