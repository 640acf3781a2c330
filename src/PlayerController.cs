using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Holds the player's shot modifiers and turns the aim action into the BubbleGun's direction.
/// </summary>
public class PlayerController : MonoBehaviour
{
    public float scaleModifier;
    public float rapidFire;
    public LookDir lookDir;

    BasicBubbleGun gun;

    private void Start()
    {
        gun = transform.Find("BubbleGun").GetComponent<BasicBubbleGun>();
        // Faces right at start.
        Aim(Vector2.right);
    }

    public void OnAim(InputAction.CallbackContext context)
    {
        Vector2 input = context.ReadValue<Vector2>();
        if (context.performed && input.magnitude > 0)
        {
            Aim(input);
        }
    }

    /// <summary>
    /// The stronger axis wins. Left and right mirror the player, so the gun's fixed horizontal
    /// offset stays on the side it faces.
    /// </summary>
    void Aim(Vector2 input)
    {
        if (Mathf.Abs(input.y) > Mathf.Abs(input.x))
        {
            lookDir = input.y > 0 ? LookDir.Up : LookDir.Down;
            gun.SetDirection(new Vector2(0, Mathf.Sign(input.y)));
        }
        else
        {
            lookDir = LookDir.LR;
            Vector3 scale = transform.localScale;
            transform.localScale = new Vector3(Mathf.Sign(input.x) * Mathf.Abs(scale.x), scale.y, scale.z);
            gun.SetDirection(new Vector2(Mathf.Sign(input.x), 0));
        }
    }
}
