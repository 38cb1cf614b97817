/*
 * Sets the sprite's sorting order every frame from one coordinate of a tracked transform. The
 * coordinate is scaled by a power of ten, optionally negated, then rounded down or up to an
 * integer.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class AutomaticLayerOrdering : MonoBehaviour
{

    [SerializeField]
    private Transform tracker;

    enum Coordinate
    {
        X,
        Y,
        Z,
    }

    [SerializeField]
    private Coordinate coordinateToTrack;

    [SerializeField]
    private bool invertAxis;

    enum RoundMethod
    {
        Floor,
        Ceil,
    }

    [SerializeField]
    private RoundMethod roundMethod;

    [SerializeField]
    [Range(0, 5)]
    private int precision;

    private SpriteRenderer spriteRenderer;

    void Awake()
    {
        UpdateSortingOrder();
    }

    // Update is called once per frame
    void Update()
    {
        UpdateSortingOrder();
    }

    private void UpdateSortingOrder()
    {
        if (spriteRenderer == null)
        {
            spriteRenderer = GetComponent<SpriteRenderer>();
        }

        float value = 0;

        switch (coordinateToTrack)
        {
            case Coordinate.X:
                // Scaling by 10^precision keeps small position differences distinct: with
                // precision 2, y = 1.234 gives 123.4.
                value = tracker.position.x * Mathf.Pow(10, precision);
                break;
            case Coordinate.Y:
                value = tracker.position.y * Mathf.Pow(10, precision);
                break;
            case Coordinate.Z:
                value = tracker.position.z * Mathf.Pow(10, precision);
                break;
        }

        // With inversion a lower coordinate yields a higher sortingOrder, and higher orders draw
        // on top: 123.4 becomes -123.4.
        if (invertAxis)
        {
            value = -value;
        }

        // Floor turns -123.4 into -124, while Ceil gives -123.
        switch (roundMethod)
        {
            case RoundMethod.Floor:
                spriteRenderer.sortingOrder = Mathf.FloorToInt(value);
                break;
            case RoundMethod.Ceil:
                spriteRenderer.sortingOrder = Mathf.CeilToInt(value);
                break;
        }
    }
}
