/// <summary>
/// Serializable recoil settings whose defaults equal the literals USP.Recoil passes to ShakeCamera.
/// </summary>
[System.Serializable]
public class Recoil
{
public float force = 6.0f;
public float time = 0.3f;
public float returnNormalized = 1.0f;
public float shakePart = 0.2f;
}
