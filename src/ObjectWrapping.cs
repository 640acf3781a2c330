using UnityEngine;

/// <summary>
/// The play area's bounds. A point that leaves one side comes back in from the opposite side.
/// </summary>
public class ObjectWrapping : MonoBehaviour
{
    public static ObjectWrapping Instance { get; private set; }

    public float minX = -20;
    public float maxX = 20;
    public float minY = -12;
    public float maxY = 12;

    private void Awake()
    {
        // Kept across scene loads; a later copy destroys itself, as AudioManager does.
        if (Instance != null)
        {
            DestroyImmediate(this.gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// z is kept. For example, with maxX 20 and minX -20, x 20.5 comes back as -20.
    /// </summary>
    public Vector3 Wrap(Vector3 position)
    {
        if (position.x > maxX) position.x = minX;
        else if (position.x < minX) position.x = maxX;
        if (position.y > maxY) position.y = minY;
        else if (position.y < minY) position.y = maxY;
        return position;
    }
}
