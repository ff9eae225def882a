using UnityEngine;

/// <summary>
/// Unity component that creates a grid in the scene view of the Unity editor
/// </summary>
public class LevelEditorGrid : MonoBehaviour
{
    public bool ShowGrid = false;

    /// <summary>
    /// The width of the tiles
    /// </summary>
    float width = 2;
    /// <summary>
    /// The height of the tiles
    /// </summary>
    float height = 2;

    /// <summary>
    /// The colour of the X grid lines
    /// </summary>
    public Color colorX = Color.white;
    /// <summary>
    /// The colour of the Y grid lines
    /// </summary>
    public Color colorY = Color.white;

    void OnDrawGizmos()
    {
        if (!ShowGrid)
        {
            return;
        }

        // Clamped each draw so the loops below always advance; a zero or negative step would never
        // end.
        width = Mathf.Clamp(width, 0.01f, 2);
        height = Mathf.Clamp(height, 0.01f, 2);
        Vector3 position = Vector3.zero;
        Gizmos.color = this.colorY;
        // Covers only y from -100 to 100 around the origin, with lines spanning x of plus or minus
        // a million.
        for (float y = position.y - 100.0f; y < position.y + 100.0f; y += this.height)
        {
            // Lines sit half a tile off the multiples of the tile size, so they mark tile edges
            // when tiles are centred on grid points.
            Gizmos.DrawLine(new Vector3(-1000000.0f, Mathf.Floor(y / height) * height + 0.5f * height, 0.0f), new Vector3(1000000.0f, Mathf.Floor(y / height) * height + 0.5f * height, 0.0f));
        }
        Gizmos.color = this.colorX;
        for (float x = position.x - 100.0f; x < position.x + 100.0f; x += this.width)
        {
            Gizmos.DrawLine(new Vector3(Mathf.Floor(x / width) * width + 0.5f * width, -1000000.0f, 0.0f), new Vector3(Mathf.Floor(x / width) * width + 0.5f * width, 1000000.0f, 0.0f));
        }
    }
}
