using UnityEngine;

public interface IWeapon
{
    /// <summary>
    /// Pauses the weapon when state is true and resumes it otherwise.
    /// </summary>
    void Pause(bool state);
}
