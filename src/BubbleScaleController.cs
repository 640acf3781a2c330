/*
 * Copies the scale set by the gun onto localScale when Start first runs.
 */
using UnityEngine;

public class BubbleScaleController : MonoBehaviour
{
    public Vector3 scale { get; set; } = Vector3.one;
    private void Start()
    {

        transform.localScale = scale;

    }




}
