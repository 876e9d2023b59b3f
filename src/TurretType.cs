/// <summary>
/// Three firing modes: single shots, shots with bursts, bursts only.
/// </summary>
public enum TurretType
{
    SINGLE_SHOT,
    SHOT_AND_BURST,
    BURST
}
