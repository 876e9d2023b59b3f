/// <summary>
/// Three projectile kinds, named like the prefabs Build gives turrets.
/// </summary>
public enum ProjectileType
{
    BULLET,
    ARROW,
    ROCKET
}
