/// <summary>
/// Declares the state a weapon holder exposes (position, rotation, movement, sprite, current
/// weapon) and its shooting queries; getShootDirection has two overloads, one taking a bool flag.
/// </summary>
public interface IWeaponHandler
{
    float Rotation { get; }

    UnityEngine.Vector2 Position { get; }

    UnityEngine.Vector3 CurrentWeaponHandlePosition { get; }

    Weapon getCurrentWeapon();

    UnityEngine.Vector2 getShootDirection(bool isAffectedByAccuracy);
    UnityEngine.Vector2 getShootDirection();
    float ReloadingSpeed { get; }

    UnityEngine.Vector2 MovementVector { get; }

    float getShootAngle();

    OTSprite Sprite { get; }
}
