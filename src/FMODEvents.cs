/*
 * A persistent singleton that holds the FMOD event references assigned in the inspector, which
 * AudioManager and the gameplay scripts read through the static instance. The [field:] attributes
 * target the compiler-generated backing fields, so auto-properties with private setters can be
 * serialized and shown under headers. Awake keeps the first instance and destroys any later copy.
 */
using UnityEngine;
using FMODUnity;
public class FMODEvents : MonoBehaviour
{
    [field: Header("Player SFX")]
    [field: SerializeField] public EventReference BubbleOnBubble { get; private set; }
    [field: SerializeField] public EventReference BubbleOnWall { get; private set; }
    [field: SerializeField] public EventReference BubbleGun { get; private set; }
    [field: SerializeField] public EventReference BubblePop { get; private set; }
    [field: SerializeField] public EventReference Jump { get; private set; }
    [field: SerializeField] public EventReference PlayerDeath { get; private set; }
    [field: SerializeField] public EventReference PinGun { get; private set; }

    [field: Header("Music")]
    [field: SerializeField] public EventReference GameMusic { get; private set; }

    public static FMODEvents instance { get; private set; }

    private void Awake()
    {
        if (instance != null)
        {
            DestroyImmediate(this.gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }
}
